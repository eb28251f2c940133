using System.Xml.Serialization;

namespace RallaLia.PKM.MobilizerTemplate
{
	/// <summary>
	/// Callback signature taking the deserialized pushed button as its only argument.
	/// </summary>
	public delegate void ToolbarPushedButtonDeserializedHandler(ToolbarPushedButton toolbarPushedButton);

	/// <summary>
	/// This class represents the pushed tool button of a button group.
	/// </summary>
	public class ToolbarPushedButton
	{
		#region Class Members
		private ToolButton m_PushedButton;
		#endregion

		public ToolbarPushedButton()
		{}

		#region XML Serialization Functionality
		/// <summary>
		/// The pushed button is written as a ToolButton element in the template namespace, so
		/// documents using another element name or namespace leave this null.
		/// </summary>
		[XmlElement(ElementName="ToolButton", Namespace="urn:rallalia:pkm:mobilizerTemplate")]
		public ToolButton Button
		{
			get { return m_PushedButton; }
			set { m_PushedButton = value; }
		}
		#endregion
	}
}
