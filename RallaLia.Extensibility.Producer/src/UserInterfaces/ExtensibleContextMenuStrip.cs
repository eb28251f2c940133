using System.Windows.Forms;

namespace RallaLia.Extensibility.Producer.UserInterfaces
{
    /// <summary>
    /// Describes a context menu strip that can extend other menu strips
    /// </summary>
    public class ExtensibleContextMenuStrip : ContextMenuStrip, IMenuBar
    {
        #region Private Member Variables

        private System.ComponentModel.IContainer components;
        private ExtensibleMenuBarImp m_ExtensibleMenuBarImp;

        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public ExtensibleContextMenuStrip()
        {
            // Required for Windows.Forms Class Composition Designer support
            InitializeComponent();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="container">containter for the components in this context menu strip</param>
        public ExtensibleContextMenuStrip(System.ComponentModel.IContainer container)
        {
            // Adding to the container lets the container dispose this strip along with its other
            // components.
            container.Add(this);

            // Required for Windows.Forms Class Composition Designer support
            InitializeComponent();
        }
        #endregion Constructor

        #region public Methods
        /// <summary>
        /// Merging is delegated to the helper created in InitializeComponent, which holds this
        /// strip as its MenuStrip.
        /// </summary>
        public void InsertMenu(IMenuItem menuItem)
        {
            m_ExtensibleMenuBarImp.InsertMenu(menuItem);
        }
        #endregion
        
        /// <summary>
        /// Passes the refresh on to the helper, which owns the merged items.
        /// </summary>
        public void RefreshStatus()
        {
            m_ExtensibleMenuBarImp.RefreshStatus();
        }

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposing the components container also disposes the menu bar helper that was
            // created inside it.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_ExtensibleMenuBarImp = new ExtensibleMenuBarImp(this.components);
            this.SuspendLayout();
            // 
            // m_ExtensibleMenuBarImp
            // 
            this.m_ExtensibleMenuBarImp.MenuStrip = this;
            // 
            // ExtensibleContextMenuStrip
            // 
            this.ResumeLayout(false);
        }
        #endregion

        #region IMenuBar Members

        /// <summary>
        /// The interface events are forwarded straight to the strip's own Opened and Closed events,
        /// so handlers attached through IMenuBar are removed the same way.
        /// </summary>
        event System.EventHandler IMenuBar.Opened
        {
            add { this.Opened += value; }
            remove { this.Opened -= value; }
        }

        event ToolStripDropDownClosedEventHandler IMenuBar.Closed
        {
            add { this.Closed += value; }
            remove { this.Closed -= value; }
        }

        #endregion
    }
}
