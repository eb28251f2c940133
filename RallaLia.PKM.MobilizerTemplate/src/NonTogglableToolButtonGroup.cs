using System.ComponentModel;
using System.Xml.Serialization;

namespace RallaLia.PKM.MobilizerTemplate
{
    /// <summary>
    /// Defines a group of non-togglable buttons which will appear as a single group on the 
    /// Mobilizer toolbar.
    /// </summary>
    [XmlType(Namespace = "urn:rallalia:pkm:mobilizerTemplate")]
    public class NonTogglableToolButtonGroup
    {
        private const string BUTTON_GROUP_CATEGORY_NAME = "Group";

        private ToolButton[] m_Buttons;

        private string m_GroupName;              
        
        // The mode in which this group of non-togglable buttons appears.
        private Mode m_ParentMode;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public NonTogglableToolButtonGroup()
        {
        }

        /// <summary>
        /// Creates a non-togglable button group with a specified name.
        /// </summary>
        /// <param name="name">The name of the group of non-togglable buttons.</param>
        public NonTogglableToolButtonGroup(string name)
        {
            this.Name = name;
        }
        
        /// <summary>
        /// An array of tool buttons.
        /// </summary>
        [Browsable(false)]
        [XmlArrayItem(IsNullable = false, Namespace="urn:rallalia:pkm:mobilizerTemplate")]
        public ToolButton[] ToolButtons
        {
            get
            {
                return m_Buttons;
            }
            set
            {
                m_Buttons = value;
            }
        }

        /// <summary>
        /// The <c>Mode</c> object to which this group of non-togglable buttons belongs.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Mode ParentMode
        {
            get
            {
                return m_ParentMode;
            }
            // Marked XmlIgnore, so after loading from XML this stays null until code assigns the
            // owning mode; nothing in this class sets it.
            set
            {
                m_ParentMode = value;
            }
        }
        
        /// <summary>
        /// The name of this group of non-togglable buttons.
        /// </summary>
        [Description("The name of the group of buttons.")]
        [Category(BUTTON_GROUP_CATEGORY_NAME)]
        [XmlAttribute]
        [ReadOnly(true)]
        public string Name
        {
            get
            {
                return m_GroupName;
            }
            set
            {
                m_GroupName = value;
            }
        }

        /// <summary>
        /// Expects ToolButtons to be set; the result has one slot per button, at the same index.
        /// </summary>
        internal string[] GetButtonNames()
        {
            string[] buttonNames = new string [m_Buttons.Length];
            for(int i=0; i<m_Buttons.Length; i++)
            {
                // A null entry leaves a null name instead of being skipped, so indices still
                // match: buttons {A, null, B} give {"A", null, "B"}.
                if(m_Buttons.GetValue(i)!=null) buttonNames.SetValue(((ToolButton)m_Buttons.GetValue(i)).Name, i);
            }
 
            return buttonNames;
        }
    }
}
