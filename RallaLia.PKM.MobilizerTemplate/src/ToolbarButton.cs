using System.Xml.Serialization;

namespace RallaLia.PKM.MobilizerTemplate
{
	/// <summary>
	/// Callback signature taking the deserialized button as its only argument.
	/// </summary>
	public delegate void ToolbarButtonDeserializedHandler(ToolbarButton toolbarButton);

	/// <summary>
	/// This class represents a tool button within the Mobilizer toolbar.
	/// </summary>
	public class ToolbarButton
	{
		private string m_Name;
		
		#region XML Serialization Functionality

		/// <summary>
		/// Serialized as an XML attribute rather than a child element.
		/// </summary>
		[XmlAttribute]
		public string Name
		{
			get {return m_Name;}
			set {m_Name = value;}
		}

		#endregion
		
		/// <summary>
		/// Shell constructor required by XmlSerializer.
		/// </summary>
		public ToolbarButton()
		{}

		/// <summary>
		/// Constructor method.
		/// </summary>
		public ToolbarButton(string name) 
		{ 
			m_Name = name;
		}
	}
}
