/*
 * Holds a tool-strip item together with shortcut keys and the name of a target tool strip, and
 * lets the host poll status on demand. RefreshStatus raises StatusQueried so that subscribers can
 * update the button. Blank strip names are stored as null. Disposal drops the references to the
 * button and to the subscribers.
 */
using System.Windows.Forms;
using System;
using System.ComponentModel;

namespace RallaLia.Extensibility.Producer.UserInterfaces
{
    /// <summary>
    /// A component that implements the <see cref="IToolItem"/> interface.
    /// </summary>
    public class ToolItemInterfaceImpl : Component, IToolItem
    {
        private System.ComponentModel.IContainer components;

        #region constructors

        public ToolItemInterfaceImpl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adding this component to the container ties its disposal to the container's.
        /// </summary>
        public ToolItemInterfaceImpl(IContainer container)
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            container.Add(this);
            InitializeComponent();
        }
        #endregion

        #region event

        /// <summary>
        /// Backing delegate for the custom event accessors; OnStatusQueried invokes it directly,
        /// and Dispose clears it.
        /// </summary>
        private EventHandler m_StatusQueried;

        public event EventHandler StatusQueried
        {
            add { m_StatusQueried += value; }
            remove { m_StatusQueried -= value; }
        }
		
        #endregion

        #region properties
        /// <summary>
        /// Gets or sets the main button of the tool strip item
        /// </summary>
        [Description("Gets or sets the main button of the tool strip item")]
        [DefaultValue(null)]
        public ToolStripItem Button
        {
            get { return m_Button; }
            set { m_Button = value; }
        }

        /// <summary>
        /// Gets or sets the short cut of the tool strip item
        /// </summary>
        [Description("Gets or sets the short cut of the tool strip item")]
        [DefaultValue(Keys.None)]
        public Keys Shortcut
        {
            // The keys are only stored; nothing in this class applies them to Button.
            get { return m_ShortCut; }
            set { m_ShortCut = value; }
        }

        /// <summary>
        /// Get or set the name of the parent tool strip that this item will merge into.
        /// </summary>
        [Description("Get or set the name of the parent tool strip that this item will merge into.")]
        [DefaultValue(null)]
        public string ToolStripName
        {
            get { return m_ToolStripName; }
            set
            {
                // Whitespace-only input is normalised to null; for example, "  " is stored as
                // null, so callers only need to test null for "no target strip".
                if (value == null || value.Trim() == String.Empty)
                {
                    m_ToolStripName = null;
                }
                else
                {
                    m_ToolStripName = value;
                }
            }
        }
        #endregion

        #region Public method

        /// <summary>
        /// Raises StatusQueried with empty arguments; when there are no subscribers, including
        /// after disposal has cleared them, nothing happens.
        /// </summary>
        public void RefreshStatus()
        {
            OnStatusQueried(EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// Virtual so that a subclass can add work around raising the event; the null check makes
        /// the call a no-op when no handler is attached.
        /// </summary>
        protected virtual void OnStatusQueried(EventArgs args)
        {
            if (m_StatusQueried != null)
            {
                m_StatusQueried(this, args);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            // Releasing the button and handlers drops references to the item and to the subscriber
            // objects; the ToolStripItem itself is not disposed here.
            if (disposing)
            {
                m_Button = null;
                m_StatusQueried = null;
            }

            base.Dispose(disposing);
        }

        #region Private method

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

        #region private fields

        private ToolStripItem m_Button;
        private Keys m_ShortCut;
        private string m_ToolStripName;

        #endregion

    }
}
