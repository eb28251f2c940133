using System.ComponentModel;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.Producer.UserInterfaces;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;

namespace RallaLia.PKM.JulietApplication.UserInterface.Windows
{
    internal class ModelModeContextMenu : ExtensibleContextMenuStrip
    {
        private ModelFormEventBinder m_EventBinder;
        private EventRegistrationManager m_EventRegManager;
        private ModelModeForm m_MainForm;

        /// <summary>
        /// Setting this property to <c>true</c> will make the custom constraint creation menu item visible.
        /// </summary>
        internal bool HasCustomConstraint
        { set { this.CustomConstraintMenuItem.Visible = value; } }

        /// <summary>
        /// Constructs a model-form context-menu instance.
        /// </summary>
        public ModelModeContextMenu()
        {
            InitializeComponent();

            this.Items.Remove(this.toolStripSeparator2);
            this.Items.Remove(this.ChangePartPivotPointMenuItem);
        }

        /// <summary>
        /// Initializes the context menu.
        /// </summary>
        /// <param name="eventBinder">The model form's event binder.</param>
        /// <param name="eventHubKey">The model form's event hub key.</param>
        /// <param name="mainForm">The visualization form
        /// associated with the menu.</param>
        public void Initialize(ModelFormEventBinder eventBinder, object eventHubKey, ModelModeForm mainForm)
        {
            Precondition.ArgumentNotNull(eventBinder, "eventBinder");
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
            Precondition.ArgumentNotNull(mainForm, "mainForm");

            m_EventBinder = eventBinder;
            m_EventRegManager = new EventRegistrationManager(eventHubKey);
            m_EventRegManager.ConfigurationLoaded += OnConfigurationLoaded;
            m_EventRegManager.ContextClosed += OnContextClosed;
            m_EventRegManager.NodeSelectionUpdated += OnNodeSelectionUpdated;
            m_EventRegManager.NodeVisibilityChanged += OnNodeVisibilityChanged;
            m_MainForm = mainForm;
            m_MainForm.ModelEditStarted += OnModelEditStarted;
            m_MainForm.ModelEditEnded += OnModelEditEnded;
        }

        #region Private implementation

        private void OnBoltConstraintClick(object sender, System.EventArgs e)
        { m_EventBinder.CreateBoltConstraint(); }

        private void OnCustomConstraintClick(object sender, System.EventArgs e)
        { m_EventBinder.CreateConstraintWithPalette(); }

        private void OnHingeConstraintClick(object sender, System.EventArgs e)
        { m_EventBinder.CreateHingeConstraint(); }

        private void OnMovementConstraintClick(object sender, System.EventArgs e)
        { m_EventBinder.CreateMovementConstraint(); }

        private void OnAnimatedConstraintClick(object sender, System.EventArgs unused)
        { m_EventBinder.CreateOrEditAnimatedConstraint(null); }

        private void OnConfigurationLoaded(object sender, ConfigurationLoaded.Arguments arguments)
        {
            Invariant.ObjectNotNull(m_MainForm, "m_MainForm");
            Invariant.ObjectNotNull(m_MainForm.SessionManager, "m_MainForm.SessionManager");
            SetItemsEnabledState(true);
            m_MainForm.SessionManager.Workspace.EditingConstraintChanged += OnEditingConstraintChanged;
        }

        private void OnContextClosed(object sender, ContextClosed.Arguments arguments)
        {
            Invariant.ObjectNotNull(m_MainForm, "m_MainForm");
            Invariant.ObjectNotNull(m_MainForm.SessionManager, "m_MainForm.SessionManager");
            SetItemsEnabledState(false);
            m_MainForm.SessionManager.Workspace.EditingConstraintChanged -= OnEditingConstraintChanged;
        }

        private void OnNodeSelectionUpdated(object sender, NodeSelectionUpdated.Arguments arguments)
        { RefreshCreateConstraintMenu(); }

        private void OnNodeVisibilityChanged(object sender, NodeVisibilityChanged.Arguments arguments)
        { RefreshCreateConstraintMenu(); }

        private void OnModelEditStarted(object sender, System.EventArgs e)
        { SetItemsEnabledState(false); }

        private void OnModelEditEnded(object sender, System.EventArgs e)
        { SetItemsEnabledState(true); }

        private void OnEditingConstraintChanged(object sender, System.EventArgs unused)
        {
            Invariant.ObjectNotNull(m_MainForm, "m_MainForm");
            Invariant.ObjectNotNull(m_MainForm.SessionManager, "m_MainForm.SessionManager");

            SetItemsEnabledState(m_MainForm.SessionManager.Workspace.ConstraintInEdit == null);
        }

        private void RefreshCreateConstraintMenu()
        {
            Invariant.ObjectNotNull(m_MainForm, "m_MainForm");
            Invariant.ObjectNotNull(m_MainForm.SessionManager, "m_MainForm.SessionManager");
            
            bool isHierarchyLoaded = m_MainForm.SessionManager.Workspace != null && m_MainForm.SessionManager.Workspace.KnowledgeObjectContext != null;
            bool atLeastOnePartSelected = false;

            if(isHierarchyLoaded)
            {
                ConstraintUtility.ShouldEnableConstraintTools(
                    m_MainForm.SessionManager.Workspace.KnowledgeObjectContext.HierarchyRoot,
                    m_MainForm.SessionManager.Workspace.ConstraintInEdit,
                    out isHierarchyLoaded,
                    out atLeastOnePartSelected);
            }

            SetItemsEnabledState(isHierarchyLoaded);
            ChangePartPivotPointMenuItem.Enabled = atLeastOnePartSelected;
        }

        private void SetItemsEnabledState(bool enabled)
        {
            this.CreateConstraintMenuItemList.Enabled = CreateConstraintMenuItemList.Enabled =
                HingeConstraintMenuItem.Enabled =
                BoltConstraintMenuItem.Enabled =
                MovementConstraintMenuItem.Enabled =
                CustomConstraintMenuItem.Enabled =
                ChangePartPivotPointMenuItem.Enabled =
                enabled;
        }

        private void OnChangePartPivotPointClicked(object sender, System.EventArgs unused)
        {
            Invariant.ObjectNotNull(m_EventBinder, "m_EventBinder");
            Invariant.ObjectNotNull(m_MainForm, "m_MainForm");

            var context = m_MainForm.SessionManager.Workspace.KnowledgeObjectContext;
            Invariant.Check(context.SelectedNodesIDList().Count == 1, "Invalid number of selected nodes");

            var part = context.KnowledgeObject.AvailableParts[context.SelectedNodesIDList()[0]] as IHierarchyPartNode;
            Invariant.ObjectNotNull(part, "part");
            m_EventBinder.ChangePartPivotPoint(part);
        }
        #endregion Private implementation

        #region Component class methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            if (m_EventRegManager != null) { m_EventRegManager.ClearAllEvents(); m_EventRegManager = null; }
            m_EventBinder = null;
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ModelModeContextMenu));
            this.CreateConstraintMenuItemList = new ToolStripMenuItem();
            this.AnimatedConstraintMenuItem = new ToolStripMenuItem();
            this.BoltConstraintMenuItem = new ToolStripMenuItem();
            this.HingeConstraintMenuItem = new ToolStripMenuItem();
            this.MovementConstraintMenuItem = new ToolStripMenuItem();
            this.CustomConstraintMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.ChangePartPivotPointMenuItem = new ToolStripMenuItem();
            this.SuspendLayout();
            // 
            // CreateConstraintMenuItemList
            // 
            this.CreateConstraintMenuItemList.DropDownItems.AddRange(new ToolStripItem[]
            {
                this.AnimatedConstraintMenuItem,
                this.BoltConstraintMenuItem,
                this.HingeConstraintMenuItem,
                this.MovementConstraintMenuItem,
                this.CustomConstraintMenuItem
            });
            this.CreateConstraintMenuItemList.Name = "CreateConstraintMenuItemList";
            resources.ApplyResources(this.CreateConstraintMenuItemList, "CreateConstraintMenuItemList");
            // 
            // AnimatedConstraintMenuItem
            // 
            this.AnimatedConstraintMenuItem.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Animated_Constraint;
            this.AnimatedConstraintMenuItem.Name = "AnimatedConstraintMenuItem";
            resources.ApplyResources(this.AnimatedConstraintMenuItem, "AnimatedConstraintMenuItem");
            this.AnimatedConstraintMenuItem.Click += OnAnimatedConstraintClick;
            // 
            // BoltConstraintMenuItem
            // 
            this.BoltConstraintMenuItem.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Bolt_Constraint;
            this.BoltConstraintMenuItem.Name = "BoltConstraintMenuItem";
            resources.ApplyResources(this.BoltConstraintMenuItem, "BoltConstraintMenuItem");
            this.BoltConstraintMenuItem.Click += OnBoltConstraintClick;
            //
            // HingeConstraintMenuItem
            //
            this.HingeConstraintMenuItem.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Hinge_Constraint;
            this.HingeConstraintMenuItem.Name = "HingeConstraintMenuItem";
            resources.ApplyResources(this.HingeConstraintMenuItem, "HingeConstraintMenuItem");
            this.HingeConstraintMenuItem.Click += OnHingeConstraintClick;
            //
            // MovementConstraintMenuItem
            //
            this.MovementConstraintMenuItem.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Linear_Movement_Constraint;
            this.MovementConstraintMenuItem.Name = "MovementConstraintMenuItem";
            resources.ApplyResources(this.MovementConstraintMenuItem, "MovementConstraintMenuItem");
            this.MovementConstraintMenuItem.Click += OnMovementConstraintClick;
            //
            // CustomConstraintMenuItem
            //
            resources.ApplyResources(this.CustomConstraintMenuItem, "CustomConstraintMenuItem");
            this.CustomConstraintMenuItem.Name = "CustomConstraintMenuItem";
            this.CustomConstraintMenuItem.Click += OnCustomConstraintClick;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // ChangePartPivotPointMenuItem
            // 
            resources.ApplyResources(this.ChangePartPivotPointMenuItem, "ChangePartPivotPointMenuItem");
            this.ChangePartPivotPointMenuItem.Name = "ChangePartPivotPointMenuItem";
            this.ChangePartPivotPointMenuItem.Click += OnChangePartPivotPointClicked;
            // 
            // ModelModeContextMenu
            // 
            this.Items.AddRange(new ToolStripItem[]
            {
                this.toolStripSeparator1,
                this.CreateConstraintMenuItemList,
                this.toolStripSeparator2,
                this.ChangePartPivotPointMenuItem
            });
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }
        #endregion Component Designer generated code
        
        private ToolStripMenuItem CreateConstraintMenuItemList;
        private ToolStripMenuItem HingeConstraintMenuItem;
        private ToolStripMenuItem BoltConstraintMenuItem;
        private ToolStripMenuItem MovementConstraintMenuItem;
        private ToolStripMenuItem CustomConstraintMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem ChangePartPivotPointMenuItem;
        private ToolStripMenuItem AnimatedConstraintMenuItem;
        private IContainer components = null;
        #endregion Component class methods
    }
}
