using System.ComponentModel;

namespace RallaLia.Extensibility.Producer.UserInterfaces
{
    /// <summary>
    /// A component that implements the <see cref="IGuiControl"/> interface.
    /// </summary>
    public class GuiControlImpl : Component, IGuiControl
    {
        /// <summary>
        /// Mirrors the DefaultValue on DockingLocation; neither sets the field, which starts at the
        /// enum's zero value.
        /// </summary>
        public const DockAreaLocation DefaultDockAreaLocation = DockAreaLocation.Left;

        #region constructors

        public GuiControlImpl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adding to the container lets it dispose this component along with its owner.
        /// </summary>
        public GuiControlImpl(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }
        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the parent control that the control docks to, if any.
        /// </summary>
        [DefaultValue(null)]
        [Description("Gets or sets the parent control that the control docks to, if any.")]
        public string ParentControl
        {
            get { return m_ParentControl; }
            set { m_ParentControl = value; }
        }

        /// <summary>
        /// Get or set the docking Location of the control.
        /// </summary>
        [Description("Get or set the docking Location of the control.")]
        [DefaultValue(DockAreaLocation.Left)]
        public DockAreaLocation DockingLocation
        {
            get { return m_DockingLocation; }
            set { m_DockingLocation = value; }
        }

        /// <summary>
        /// Gets or sets the main control of the IGuiControl interface.
        /// </summary>
        [DefaultValue(null)]
        [Description("Gets or sets the main control of the IGuiControl interface.")]
        public System.Windows.Forms.Control Control
        {
            get { return m_Control; }
            set { m_Control = value; }
        }
        #endregion

        /// <summary>
        /// Only the internal container is disposed; Control is not disposed here and stays with
        /// whoever hosts it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Private method

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion

        #region private fields

        private string m_ParentControl;
        private DockAreaLocation m_DockingLocation;
        private System.Windows.Forms.Control m_Control;
        private System.ComponentModel.IContainer components;

        #endregion
    }
}
