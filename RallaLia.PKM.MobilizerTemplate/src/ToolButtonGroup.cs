/*
 * Holds the buttons of one named toolbar group, the pushed button and the owning Mode;
 * XmlSerializer fills ToolButtons, Name and the Pushed element. Assigning PushedButton also caches
 * the pushed button's name, which ActiveButton returns. When no name is cached, the View and
 * Manipulation groups fall back to Normal View and Move Parts and record that choice. Writing
 * ActiveButton sets the pushed button and then notifies ButtonGroupDataChangedHandler subscribers.
 * Name must be set before PushedButton is assigned null or ActiveButton is read without a cached
 * name, because both call m_GroupName.Equals.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using RallaLia.PKM.UserInterface.PropertyGrid;

namespace RallaLia.PKM.MobilizerTemplate
{
	public delegate void ToolButtonGroupDeserializedHandler(ToolButtonGroup toolButtonGroup);

    /// <summary>
    /// This class represents a group of tool buttons on the Mobilizer toolbar.
    /// </summary>
    public class ToolButtonGroup : GlobalizedPropertyObject
    {
		public delegate void OnButtonGroupDataChanged();

        private const string BUTTON_GROUP_CATEGORY_NAME = "Group";
        private const string VIEW_GROUP = "View";
        private const string MANIPULATION_GROUP = "Manipulation";
		/// <summary>
		/// Fallback pushed-button names for the View and Manipulation groups, used when no pushed
		/// button is given.
		/// </summary>
		private const string NORMAL_VIEW = "Normal View";
		private const string MOVE_PARTS = "Move Parts";

        private ToolButton[] m_Buttons;
		private string m_GroupName;
		private ToolbarPushedButton m_PushedButton;
		private string m_PushedButtonName;
		private Mode m_ParentMode;

		protected OnButtonGroupDataChanged m_HandlerPointers;

        #region XML Serialization Functionality
        [Browsable(false)]
        [XmlArrayItem(IsNullable=false, Namespace="urn:rallalia:pkm:mobilizerTemplate")]
        public ToolButton[] ToolButtons
        {
            get{ return m_Buttons;}
            set{ m_Buttons = value;}
        }

        [ReadOnly(true)]
        [XmlAttribute]
        [GlobalizedDisplayNameAttribute("Name")]
        [GlobalizedCategoryAttribute(BUTTON_GROUP_CATEGORY_NAME)]
        [GlobalizedDescriptionAttribute("The name of the group of buttons.")]
        public string Name
		{
			get{ return m_GroupName;}
			set{ m_GroupName = value;}
		}

		[Browsable(false)]
		[XmlElement(ElementName="Pushed", Namespace="urn:rallalia:pkm:mobilizerTemplate")]
		public ToolbarPushedButton PushedButton
		{
			get{ return m_PushedButton; }
			set
			{
				m_PushedButton = value;
				// A null value clears the pushed object; for groups other than View and
				// Manipulation the previously cached name is left unchanged.
				if(value == null)
				{
					if(m_GroupName.Equals(VIEW_GROUP))
					{
						m_PushedButtonName = NORMAL_VIEW;
					}
					else
					{
						if(m_GroupName.Equals(MANIPULATION_GROUP))
						{
							m_PushedButtonName = MOVE_PARTS;
						}
					}
				}
				else
				{
					// A non-null value must carry a non-null Button, or this dereference throws.
					m_PushedButtonName = m_PushedButton.Button.Name;
				}
			}
		}

        #endregion

		[Browsable(false)]
		[XmlIgnore]
		public Mode ParentMode
		{
			get { return m_ParentMode; }
			set { m_ParentMode = value; }
		}

		[XmlIgnore]
		public string ActiveButton
		{
			// Reading has a side effect: the fallback path calls SetPushedButton, so PushedButton
			// becomes non-null and is written out on the next serialization. Other groups with no
			// cached name get string.Empty.
			get{ 
				string buttonName = string.Empty;
				if(m_PushedButtonName != null)
				{
					buttonName = m_PushedButtonName;
				}
				else
				{
					if(m_GroupName.Equals(VIEW_GROUP))
					{
						buttonName = NORMAL_VIEW;
						SetPushedButton(NORMAL_VIEW);
					}
					else
					{
						if(m_GroupName.Equals(MANIPULATION_GROUP))
						{
							buttonName = MOVE_PARTS;
							SetPushedButton(MOVE_PARTS);
						}
					}
				}
				return buttonName;
			}
			// Only this setter raises the change event; the fallback in the getter and direct
			// PushedButton assignment do not.
			set
			{
				SetPushedButton(value);

				if(m_HandlerPointers != null)
				{
					m_HandlerPointers();
				}
			}
		}
        #region Constructor Methods
        /// <summary>
        /// Shell constructor required by XmlSerializer.
        /// </summary>
        public ToolButtonGroup() : base()
        {}

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ToolButtonGroup(string name) : base()
        {
            m_GroupName = name;
        }
        #endregion

        /// <summary>
        /// Returns names in the same order and length as ToolButtons, leaving null in slots whose
        /// button is null, e.g. [A, null, B] gives ["A", null, "B"]. ToolButtons must not be null.
        /// </summary>
        internal string[] GetButtonNames()
        {
            string[] buttonDisplayValues = new string[m_Buttons.Length];
            for(int i = 0; i < m_Buttons.Length; i++)
            {
                if(m_Buttons.GetValue(i) != null)
                {
                    buttonDisplayValues.SetValue(((ToolButton)m_Buttons.GetValue(i)).Name, i);
                }
            }
            return buttonDisplayValues;
        }

		/// <summary>
		/// Builds a ToolButton carrying only the name and routes it through the PushedButton setter
		/// so the cached name is updated too.
		/// </summary>
		internal void SetPushedButton(string name)
		{
			ToolbarPushedButton toolbarPushedButton = new ToolbarPushedButton();
			toolbarPushedButton.Button = new ToolButton(name);
			PushedButton = toolbarPushedButton;
		}

		/// <summary>
		/// Button Group data changed event handler.
		/// </summary>
		public event OnButtonGroupDataChanged ButtonGroupDataChangedHandler
		{
			add{ m_HandlerPointers += value;}
			remove{ m_HandlerPointers -= value;}
		}
    }
}
