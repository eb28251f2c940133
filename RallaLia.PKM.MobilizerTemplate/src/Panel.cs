using System.ComponentModel;
using System.Xml.Serialization;

namespace RallaLia.PKM.MobilizerTemplate
{
    /// <summary>
    /// Represents a panel in the Mobilizer which can be accessed from the Mobilizer menu.
    /// </summary>
    [XmlType(Namespace = "urn:rallalia:pkm:mobilizerTemplate")]
    public class Panel
    {
        private const string PANEL_CATEGORY_NAME = "Panel";

        /// <summary>
        /// Backing store for PanelDataChangedHandler; protected so derived classes can reach the
        /// subscribers directly.
        /// </summary>
        protected OnPanelDataChanged m_HandlerPointers;

        private string m_Text;
        private string m_Name;
        /// <summary>
        /// Defaults to false, unlike Mode.Visible. A panel whose XML omits visible, or one built
        /// with the name/text constructor, stays hidden.
        /// </summary>
        private bool m_Visible;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Panel()
        {

        }

        /// <summary>
        /// Creates a panel with the passed name and text.
        /// </summary>
        /// <param name="name">Name of the panel.</param>
        /// <param name="text">Text which is displayed in the Mobilizer toolstrip's Panels menu.</param>
        public Panel(string name, string text)
        {
            this.m_Text = text;
            this.m_Name = name;
        }

        /// <summary>
        /// Text which is displayed in the Mobilizer toolstrip's Panels menu.
        /// </summary>
        [XmlAttribute]
        [Browsable(false)]
        public string Text
        {
            get
            {
                return m_Text;
            }
            set
            {
                m_Text = value;
            }

        }

        /// <summary>
        /// Name of the panel.
        /// </summary>
        [XmlAttribute]
        [Category(PANEL_CATEGORY_NAME)]
        [Description("The name of the panel.")]
        [ReadOnly(true)]
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }

        }

        /// <summary>
        /// Toggles the visible attribute of the panel. If visible="false" the panel will not appear in the
        /// Mobilizer's main menu.
        /// </summary>
        [Category(PANEL_CATEGORY_NAME)]
        [XmlAttribute]
        [Description("Specify whether the panel will be added to the Mobilizer window.")]
        public bool Visible
        {
            get { return m_Visible; }
            set
            {
                m_Visible = value;

                // Raised on every assignment, even one that leaves the value unchanged. Unlike
                // Mode, no name is passed, so handlers cannot tell hiding from showing.
                if (m_HandlerPointers != null)
                    m_HandlerPointers();
            }
        }


        public delegate void OnPanelDataChanged();
        /// <summary>
        /// Subscribing the same handler twice makes it run twice for each Visible assignment.
        /// </summary>
        public event OnPanelDataChanged PanelDataChangedHandler
        {
            add
            {
                m_HandlerPointers += value;
            }
            remove
            {
                m_HandlerPointers -= value;
            }
        }

    }
}
