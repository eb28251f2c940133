using System.ComponentModel;
using System.Xml.Serialization;

namespace RallaLia.PKM.MobilizerTemplate
{
	public delegate void ToolButtonDeserializedHandler(ToolButton toolButton);

	/// <summary>
	/// This class represents an individual tool button in the Mobilizer toolbar.
	/// </summary>
	public class ToolButton
	{
		/// <summary>
		/// Receives the button name and its new visibility.
		/// </summary>
		public delegate void OnVisibilityChanged(string name, bool newValue);
		public delegate void OnButtonDataChanged();

		private const string BUTTON_CATEGORY_NAME = "Button";

		protected OnVisibilityChanged m_MethodPointers;
		protected OnButtonDataChanged m_HandlerPointers;
		
		private string m_Name;
		/// <summary>
		/// Buttons start visible; this value is not serialized, so a deserialized button is always
		/// visible until set.
		/// </summary>
		private bool m_Visible = true;

		/// <summary>
		/// Visibility changed event handler.
		/// </summary>
		public event OnVisibilityChanged VisibilityChangedHandler
		{
			add{ m_MethodPointers += value;}
			remove{ m_MethodPointers -= value;}
		}

		/// <summary>
		/// Button data changed event handler.
		/// </summary>
		public event OnButtonDataChanged ButtonDataChangedHandler
		{
			add{ m_HandlerPointers += value;}
			remove{ m_HandlerPointers -= value;}
		}

		#region XML Serialization Functionality
		[Description("The name of the interface element.")]
		[ReadOnly(true)]
		[XmlAttribute]
		[Category(BUTTON_CATEGORY_NAME)]
		public string Name
		{
			get {return m_Name;}
			set {m_Name = value;}
		}

		[Description("Specify whether the interface element will be added to the Mobilizer toolbar.")]
		[XmlIgnore]
		[Category(BUTTON_CATEGORY_NAME)]
		public bool Visible
		{
			get{ return m_Visible;}
			set
			{ 
				// The field is updated before both callbacks run, so handlers reading Visible see
				// the new value.
				m_Visible = value;

				// Raised on every assignment, even when the value is unchanged.
				if(m_MethodPointers != null)
				{
					m_MethodPointers(m_Name,m_Visible);
				}

				if(m_HandlerPointers != null)
				{
					m_HandlerPointers();
				}
			}
		}
		#endregion

		/// <summary>
		/// Shell Constructor required by XmlSerializer.
		/// </summary>
		public ToolButton() 
		{
		}

		/// <summary>
		/// Constructor method.
		/// </summary>
		public ToolButton(string name) 
		{ 
			m_Name = name;
		}
	}
}
