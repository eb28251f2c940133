using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace RallaLia.Extensibility.Producer.UserInterfaces
{
    /// <summary>
    /// Describes a menu row serparator
    /// </summary>
    public class Separator : ToolStripSeparator, IMenuItem, INotifyRefreshStatus
    {
        #region Private Member Variables

        private string m_ParentMenuName;

        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructor

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public Separator()
        {
            // Required for Windows.Forms Class Composition Designer support
            InitializeComponent();
        }

        /// <summary>
        /// Get or set the name of the parent menu this item will merge into
        /// </summary>
        [Description("Get or set the name of the parent menu this item will merge into")]
        public string ParentMenuName
        {
            get { return m_ParentMenuName; }
            // Blank input is stored as null; other values are kept as given.
            set
            {
                if (value == null || value.Trim() == string.Empty)
                {
                    m_ParentMenuName = null;
                }
                else
                {
                    m_ParentMenuName = value;
                }
            }
        }
        #endregion Constructor

        #region IExtensibleToolStrip Members

        ToolStripItem IMenuItem.Button
        {
            get { return this; }
        }

        #endregion

        #region INotifyRefreshStatus Members

        /// <summary>
        /// Refresh the status of this menu item.
        /// </summary>
        public void RefreshStatus()
        {
            // Separators have no behaviour of their own; refresh only raises the event for
            // subscribers, which may hide or show the row.
            if (NotifyRefreshStatus != null)
            {
                NotifyRefreshStatus(this, EventArgs.Empty);
            }
        }

        #region Event Definitions

        /// <summary>
        /// This event is raised when a RefreshStatus method is called, 
        /// either within the PKM core or by the Auto Refresh method in 
        /// this class. 
        /// Use this event to check the work flow conditions and update the 
        /// Visibility and Enabled states of the menu items.
        /// </summary>
        public event System.EventHandler NotifyRefreshStatus;

        #endregion Event Container

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The components container is created in InitializeComponent and holds nothing else here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion Component Designer generated code
    }
}
