using System;
using System.Collections;
using System.ComponentModel;
using System.Xml.Serialization;

namespace RallaLia.PKM.MobilizerTemplate
{
    /// <summary>
    /// Represents a mode in the Mobilizer which is accessible in the Modes panel.
    /// </summary>
    [XmlType(Namespace = "urn:rallalia:pkm:mobilizerTemplate")]
    public class Mode
    {
        private const string MODE_CATEGORY_NAME = "Mode";

        /// <summary>
        /// Backing store for VisibilityChangedHandler; protected so derived classes can reach the
        /// subscribers directly.
        /// </summary>
        protected OnVisibilityChanged m_MethodPointers;

        protected OnModeDataChanged m_HandlerPointers;

        private string m_Name = string.Empty;

        /// <summary>
        /// Defaults to true, so a mode whose XML omits the visible attribute appears in the Modes
        /// panel.
        /// </summary>
        private bool m_Visible = true; // default value

        // Button groups that define the look and feel of the Mobilizer toolbar
        // when the parent mode is active.
        private ToolButtonGroup[] m_ButtonGroups;

        private NonTogglableToolButtonGroup m_NonTogglableToolButtonGroup;

        public Mode()
        {
        }

        public Mode(string name)
        {
            m_Name = name;
        }

        /// <summary>
        /// Name of the mode.
        /// </summary>
        [XmlAttribute]
        [Description("The name of the mode.")]
        [Category(MODE_CATEGORY_NAME)]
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
        /// Toggles the visible attribute of the mode. If visible="false" the mode will not appear in the
        /// Modes panel.
        /// </summary>
        [Category(MODE_CATEGORY_NAME)]
        [Description("Specify whether the mode button will be added to the Mobilizer toolbar.")]
        [XmlAttribute]
        public bool Visible
        {
            get { return m_Visible; }
            set
            {
                m_Visible = value;
                // The name-carrying event fires only when Visible is set to false, even if the
                // mode was already hidden. Setting it to true never raises it.
                if (m_MethodPointers != null && value == false)
                {
                    m_MethodPointers(m_Name);
                }

                // Raised on every assignment, including one that leaves the value unchanged. It
                // runs after the visibility event, so both handlers see the new value.
                if (m_HandlerPointers != null)
                    m_HandlerPointers();

            }
        }

        /// <summary>
        /// An array of toolbar button groups.
        /// </summary>
        [XmlArrayItem(Namespace = "urn:rallalia:pkm:mobilizerTemplate")]
        [Browsable(false)]
        public ToolButtonGroup[] ToolButtonGroups
        {
            get
            {
                return m_ButtonGroups;
            }
            set
            {
                m_ButtonGroups = value;
            }
        }

        /// <summary>
        /// A single toolbutton group which will appear as a group of non-togglable buttons on the toolbar.
        /// </summary>
        [XmlElement(Namespace = "urn:rallalia:pkm:mobilizerTemplate")]
        [Browsable(false)]
        public NonTogglableToolButtonGroup NonTogglableToolButtonGroup
        {
            get
            {
                return m_NonTogglableToolButtonGroup;
            }
            set
            {
                m_NonTogglableToolButtonGroup = value;
            }
        }

        public delegate void OnVisibilityChanged(string name);
        /// <summary>
        /// Subscribing the same handler twice makes it run twice. Removing a handler that was never
        /// added does nothing.
        /// </summary>
        public event OnVisibilityChanged VisibilityChangedHandler
        {
            add
            {
                m_MethodPointers += value;
            }
            remove
            {
                m_MethodPointers -= value;
            }
        }

        public delegate void OnModeDataChanged();
        public event OnModeDataChanged ModeDataChangedHandler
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

        /// <summary>
        /// Creates a Hashtable of the ToolButtons that are within this <c>Mode</c> object, removing duplicate buttons.
        /// </summary>
        /// <returns>Hashtable containing the buttons of the <c>Mode</c> object, keyed by name, without duplicates.</returns>
        public Hashtable GetFlatViewButtons()
        {
            // Always returns a Hashtable, empty when there are no groups or buttons. Its
            // enumeration order is not the order in the XML.
            Hashtable toolButtons = new Hashtable();

            if (m_ButtonGroups != null)
            {
                foreach (ToolButtonGroup group in m_ButtonGroups)
                {
                    if ((group != null) && (group.ToolButtons != null))
                    {
                        foreach (ToolButton button in group.ToolButtons)
                        {
                            // Without this check Add would throw on a repeated name; the first
                            // button seen under a name is kept.
                            if (!toolButtons.Contains(button.Name))
                            {
                                toolButtons.Add(button.Name, button);
                            }
                        }
                    }
                }
            }

            // Read after the toggle groups, so a name already taken there keeps the toggle group's
            // button.
            if (m_NonTogglableToolButtonGroup != null)
            {
                if (m_NonTogglableToolButtonGroup.ToolButtons != null)
                {
                    foreach (ToolButton button in m_NonTogglableToolButtonGroup.ToolButtons)
                    {
                        if (!toolButtons.Contains(button.Name))
                        {
                            toolButtons.Add(button.Name, button);
                        }
                    }
                }
            }

            return toolButtons;
        }
    }
}
