/*
 * Provides the model-edit mode window, where parts are selected and constraints are created,
 * edited or removed. The constructor builds the designer controls and the parts tree explorer, and
 * FinishLoadingForm then creates the ModelFormEventBinder, the two context menus and the docking
 * layout. ShowMode, FileOpened, OnConfigurationLoaded and the click handlers all use that binder,
 * so FinishLoadingForm must run before any of them. BeginModelEdit and EndModelEdit toggle the
 * shared m_ModelEditing flag, swap the selection style and raise the matching events. The refresh
 * methods read that flag, AllControlsDisabled and the workspace state to decide which buttons are
 * enabled.
 */
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.Producer.UserInterfaces;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.JulietApplication.FileManager;
using RallaLia.PKM.JulietApplication.UserInterface.Components.PartsTree;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;
using RallaLia.PKM.UserInterface.Docking.Toolbar;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Configuration = System.Configuration;
using Properties = RallaLia.PKM.JulietApplication.Properties;

namespace RallaLia.PKM.JulietApplication.UserInterface.Windows
{
    /// <summary>
    /// The model mode form used for selecting, adding, editing and removing parts.
    /// </summary>
    internal class ModelModeForm : MainFormBase, IProducerModelWindow
    {
        #region static initializers
        /// <summary>
        /// Base merge index for the parts tree context menu: its first two items are inserted at
        /// positions 10 and 11 of the tree's own menu.
        /// </summary>
        static readonly int AfterHideMenuItem = 10;
        /// <summary>
        /// Application-settings key read by CheckToEnableCustomConstraint to show or hide the
        /// custom constraint tools.
        /// </summary>
        static readonly string EnableCustomConstraintKey = "enableCustomConstraint";
        #endregion

        #region constructor

        /// <summary>
        /// Builds the controls and the parts tree explorer only. Work that needs the event binder
        /// or workspace data is deferred to FinishLoadingForm.
        /// </summary>
        public ModelModeForm(
            SessionManager sessionManager,
            PreferenceManager preferenceManager,
            Producer producerContext,
            object eventHubKey)
            : base(sessionManager, preferenceManager, producerContext, eventHubKey)
        {
            // Constraint items start disabled here, and the custom ones start hidden, until
            // RefreshModelButtons and CheckToEnableCustomConstraint change them.
            InitializeComponent();

            // Created here so that FinishLoadingForm can read its menu bars, merge into its
            // context menu, register it for events and dock it.
            m_PartsTreeExplorer = new PartsTreeExplorer(this);

            // InitializeComponent has just added the part-edit toolbar and the pivot menu item, so
            // they are removed again. RefreshModelButtons still sets their Enabled state.
            TopToolStripPanel.Controls.Remove(PartEditToolstrip);
            editToolStripMenuItem.DropDownItems.Remove(ChangePartPivotPointToolStripMenuItem);
        }
        #endregion

        #region event bindings

        /// <summary>
        /// Backing delegate for ModelEditStarted. It is updated only through the lock-free
        /// accessors below and invoked by OnModelEditStarted.
        /// </summary>
        private EventHandler m_EditStarted;
        /// <summary>
        /// Custom accessors add and remove handlers without a lock. Each read-combine-swap attempt
        /// is retried until no other thread has changed the field in between.
        /// </summary>
        public event EventHandler ModelEditStarted
        {
            add
            {
                EventHandler priorHandler;
                EventHandler currentHandler = m_EditStarted;
                do
                {
                    priorHandler = currentHandler;
                    EventHandler newHandler = (EventHandler)Delegate.Combine(priorHandler, value);
                    // CompareExchange returns the value it found in the field. If that equals
                    // priorHandler, the swap took place and the loop ends; otherwise the loop
                    // retries with the newer list.
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref m_EditStarted, newHandler, priorHandler);
                }
                while (currentHandler != priorHandler);
            }
            remove
            {
                EventHandler priorHandler;
                EventHandler currentHandler = m_EditStarted;
                do
                {
                    priorHandler = currentHandler;
                    // Removing a handler that is not present leaves the list unchanged. Removing
                    // the last remaining handler yields null, which OnModelEditStarted treats as
                    // no subscribers.
                    EventHandler newHandler = (EventHandler)Delegate.Remove(priorHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref m_EditStarted, newHandler, priorHandler);
                }
                while (currentHandler != priorHandler);
            }
        }

        /// <summary>
        /// Backing delegate for ModelEditEnded, updated the same lock-free way and invoked by
        /// OnModelEditEnded.
        /// </summary>
        private EventHandler m_EditEnded;
        /// <summary>
        /// Same compare-exchange retry pattern as ModelEditStarted, applied to m_EditEnded.
        /// </summary>
        public event EventHandler ModelEditEnded
        {
            add
            {
                EventHandler priorHandler;
                EventHandler currentHandler = m_EditEnded;
                do
                {
                    priorHandler = currentHandler;
                    EventHandler newHandler = (EventHandler)Delegate.Combine(priorHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref m_EditEnded, newHandler, priorHandler);
                }
                while (currentHandler != priorHandler);
            }
            remove
            {
                EventHandler priorHandler;
                EventHandler currentHandler = m_EditEnded;
                do
                {
                    priorHandler = currentHandler;
                    EventHandler newHandler = (EventHandler)Delegate.Remove(priorHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref m_EditEnded, newHandler, priorHandler);
                }
                while (currentHandler != priorHandler);
            }
        }

        /// <summary>
        /// While the form is not showing, toggle requests are ignored entirely.
        /// </summary>
        public override void ToggleAllControls(bool enable)
        {
            if (IsShowing)
            {
                base.ToggleAllControls(enable);
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// The order matters here. The binder must exist before both context menus are initialised,
        /// because their Initialize calls assert it is non-null. CheckToEnableCustomConstraint must
        /// come after both menus, because it writes HasCustomConstraint on each of them.
        /// </summary>
        protected internal override void FinishLoadingForm()
        {
            base.FinishLoadingForm();
            // Throws through the invariant check if the explorer supplies a menu bar name that is
            // already registered.
            AddExtensibleManuBars(m_PartsTreeExplorer.GetMenuBars());
            m_EventBinder = new ModelFormEventBinder(this, m_EventHubKey);
            InitializeContextMenu();
            InitializePartsTreeContextMenu();
            CheckToEnableCustomConstraint();

            InitializeEventAwareControls();

            DockExplorers();

            ConstraintsPanel.SetProducerMode(Producer.Modes.ModelEditMode, m_EventBinder);
        }

        /// <summary> 
        /// Sets a flag that enables editing of parts of the model.
        /// </summary>
        public void BeginModelEdit()
        {
            // Edits do not nest: calling this twice without EndModelEdit fails the invariant. The
            // current selection style is saved so EndModelEdit can restore it.
            Invariant.Check(!m_ModelEditing, "model already in edit");
            m_ModelEditing = true;
            ISelectionController selectionController = SessionManager.Workspace.KnowledgeObjectContext.SelectionController;
            m_SavedSelectionStyle = selectionController.SelectionStyle;
            selectionController.SelectionStyle = SelectionStyle.EditStyle;

            // The refresh runs after the flag is set, so RefreshModelButtons and
            // RefreshFileButtons already see editing as on. Listeners are notified last.
            RefreshAll();
            OnModelEditStarted();
        }

        /// <summary>
        /// Sets a flag that prevents editing of parts of the model.
        /// </summary>
        public void EndModelEdit()
        {
            // Must pair with a prior BeginModelEdit, otherwise the invariant fails.
            Invariant.Check(m_ModelEditing, "model was not in edit");
            m_ModelEditing = false;

            // Puts back the style captured by BeginModelEdit, whatever it was.
            SessionManager.Workspace.KnowledgeObjectContext.SelectionController.SelectionStyle = m_SavedSelectionStyle;

            RefreshAll();
            OnModelEditEnded();
        }

        /// <summary>
        /// True only between BeginModelEdit and EndModelEdit.
        /// </summary>
        public bool IsModelInEdit
        {
            get { return m_ModelEditing; }
        }

        /// <summary> 
        /// Carries out all initialization that relies on data that has not been defined by the constructor.
        /// </summary>
        public override void ShowMode(bool isUndo)
        {
            // With no workspace, the mode-specific setup is skipped and only the base ShowMode
            // runs.
            if (SessionManager.Workspace != null)
            {
                Invariant.ObjectNotNull(SessionManager.Workspace.KnowledgeObjectContext, "context in workspace");
                m_EventBinder.SetBackgroundImage();
                m_EventBinder.RestoreModelModeData();
                // Constraints are made visible every time this mode is shown.
                SessionManager.Workspace.KnowledgeObjectContext.ConstraintManager.ConstraintsVisible = true;
                UpdateCurrentMode();
            }
            base.ShowMode(isUndo);
        }

        /// <summary>
        /// After the base handling, the binder resets the model state, reapplies the background
        /// image and disables constraints for the newly opened file.
        /// </summary>
        internal override void FileOpened()
        {
            base.FileOpened();

            m_EventBinder.ResetModelStartupState();
            m_EventBinder.SetBackgroundImage();
            m_EventBinder.DisableConstraints();
        }

        protected override void InitializeMergedControls()
        {
            // The form's menu is registered as a merge child of MainMenu before the base merge
            // step runs.
            m_ToolStripLayout.SetMergeParent(ModelFormMainMenu, MainMenu);
            base.InitializeMergedControls();
        }

        /// <summary>
        /// Subscribes to constraint-edit changes so the constraint buttons follow the workspace.
        /// OnContextClosed removes this subscription.
        /// </summary>
        protected override void OnConfigurationLoaded(object sender, PKM.Framework.Events.ConfigurationLoaded.Arguments arguments)
        {
            base.OnConfigurationLoaded(sender, arguments);
            m_EventBinder.OnConfigurationLoaded();

            // Add a listener to the workspace "EditingConstraintChanged" event
            SessionManager.Workspace.EditingConstraintChanged += OnEditingConstraintChanged;
        }

        protected override void OnContextClosed(object sender, PKM.Framework.Events.ContextClosed.Arguments arguments)
        {
            base.OnContextClosed(sender, arguments);
            // Remove listener
            SessionManager.Workspace.EditingConstraintChanged -= OnEditingConstraintChanged;
        }

        /// <summary>
        /// Nothing is refreshed while hidden. When showing, the model buttons are recomputed after
        /// the base refresh.
        /// </summary>
        public override void RefreshAll()
        {
            if (IsShowing)
            {
                base.RefreshAll();
                RefreshModelButtons();
            }
        }

        /// <summary>
        /// The attached-and-constrained selection button is enabled only with a loaded context,
        /// controls not disabled, and no model edit in progress.
        /// </summary>
        protected override void RefreshExtensiveSelectionModeButtons()
        {
            base.RefreshExtensiveSelectionModeButtons();
            SelectAttachedAndConstrainedPartsButton.Enabled = SelectAttachedAndConstrainedPartsToolStripButton.Enabled = SessionManager != null
                && SessionManager.Workspace != null
                && SessionManager.Workspace.KnowledgeObjectContext != null
                && !AllControlsDisabled
                && !m_ModelEditing;
        }

        /// <summary>
        /// After the base sets the file buttons, an active model edit forces open, close, save,
        /// save-as and exit off.
        /// </summary>
        public override void RefreshFileButtons(bool contextModified)
        {
            if (IsShowing)
            {
                base.RefreshFileButtons(contextModified);
                if (m_ModelEditing)
                {
                    OpenCommandButton.Enabled = CloseCommandButton.Enabled = SaveCommandButton.Enabled
                        = SaveAsCommandButton.Enabled = OpenToolStripButton.Enabled = SaveToolStripButton.Enabled
                        = ExitCommandButton.Enabled = false;
                }
            }
        }

        #endregion

        #region Private methods
        /// <summary>
        /// The properties explorer is docked first because the next two calls dock relative to it.
        /// The parts tree and then the constraints panel are placed on its top side.
        /// </summary>
        protected override void DockExplorers()
        {
            MainDockContainer.DockControls(new Control[] { m_PropertiesExplorer }, m_PropertiesExplorer, DockStyle.Right);
            MainDockContainer.DockControls(new Control[] { m_PartsTreeExplorer }, m_PartsTreeExplorer, m_PropertiesExplorer, DockStyle.Top);
            MainDockContainer.DockControls(new Control[] { ConstraintsPanel }, ConstraintsPanel, m_PropertiesExplorer, DockStyle.Top);
        }

        /// <summary>
        /// Recomputes constraint and pivot button states whenever the workspace's edited constraint
        /// changes.
        /// </summary>
        private void OnEditingConstraintChanged(object sender, EventArgs e)
        {
            RefreshModelButtons();
        }

        /// <summary>
        /// Copies each menu bar into ExtensibleMenuBars. A null dictionary fails the precondition,
        /// a duplicate name fails the invariant, and an empty one adds nothing.
        /// </summary>
        private void AddExtensibleManuBars(IDictionary<string, IMenuBar> menus)
        {
            Precondition.ArgumentNotNull(menus, "menus");
            foreach (string key in menus.Keys)
            {
                Invariant.Check(!ExtensibleMenuBars.ContainsKey(key), "The menu bar of the same name already exists in the menu collection.");
                ExtensibleMenuBars.Add(key, menus[key]);
            }
        }

        private void InitializeEventAwareControls()
        {
            // Hooks the parts tree to the same event hub key that this form uses.
            m_PartsTreeExplorer.RegisterForEventNotification(EventHubKey);
        }

        /// <summary>
        /// With no context, disabled controls or an active edit, initEnabled is false, so every
        /// constraint tool and the pivot button end up disabled. Otherwise ConstraintUtility
        /// decides both flags from the hierarchy root and the constraint in edit.
        /// </summary>
        private void RefreshModelButtons()
        {
            ConfigurationModeMenuItem.Enabled = ConfigurationModeCommandButton.Enabled = !m_ModelEditing;

            bool initEnabled = SessionManager != null
                        && SessionManager.Workspace != null
                        && SessionManager.Workspace.KnowledgeObjectContext != null
                        && !AllControlsDisabled
                        && !m_ModelEditing;

            bool isPivotPart = false;
            bool enabled = initEnabled;
            if (initEnabled)
            {
                ConstraintUtility.ShouldEnableConstraintTools(SessionManager.Workspace.KnowledgeObjectContext.HierarchyRoot,
                                                              SessionManager.Workspace.ConstraintInEdit,
                                                              out enabled,
                                                              out isPivotPart);
            }
            AnimatedConstraintMenuItem.Enabled = AnimatedConstraintToolStripItem.Enabled
                          = HingeConstraintMenuItem.Enabled = BoltConstraintMenuItem.Enabled
                          = MovementConstraintMenuItem.Enabled = CustomConstraintMenuItem.Enabled
                          = HingeConstraintToolStripItem.Enabled = BoltConstraintToolStripItem.Enabled
                          = MovementConstraintToolStripItem.Enabled = CustomConstraintToolStripItem.Enabled
                          = enabled;

            // Equivalent to enabled && isPivotPart. For example, enabled=true and
            // isPivotPart=false gives false.
            ChangePartPivotPointButton.Enabled = ChangePartPivotPointToolStripMenuItem.Enabled = (!enabled) ? false : isPivotPart;
        }

        /// <summary>
        /// Runs when the create-constraint submenu opens. It requires a workspace, a context and an
        /// active configuration, then enables its items only when controls are enabled and no model
        /// edit is active.
        /// </summary>
        private void WorkspaceConstraintMenuOpening(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(SessionManager.Workspace, "workspace");
            Invariant.ObjectNotNull(SessionManager.Workspace.KnowledgeObjectContext, "context");
            Invariant.ObjectNotNull(SessionManager.Workspace.KnowledgeObjectContext.ActiveConfiguration, "active configuration");


            ConfigurationModeCommandButton.Enabled
                = ConfigurationModeMenuItem.Enabled
                = HingeToolStripMenuItem.Enabled
                = BoltToolStripMenuItem.Enabled
                = MovementToolStripMenuItem.Enabled
                = CustomToolStripMenuItem.Enabled
                = !AllControlsDisabled && !m_ModelEditing;
        }

        /// <summary>
        /// Raises ModelEditStarted with this form as sender. With no subscribers, it does nothing.
        /// </summary>
        private void OnModelEditStarted()
        {
            if (m_EditStarted != null)
            {
                m_EditStarted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises ModelEditEnded with this form as sender. With no subscribers, it does nothing.
        /// </summary>
        private void OnModelEditEnded()
        {
            if (m_EditEnded != null)
            {
                m_EditEnded(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// If the setting is missing or not a boolean (for example "yes"), the method returns and
        /// the custom tools keep their designer state, which is hidden. "true" shows them and
        /// "false" hides them.
        /// </summary>
        private void CheckToEnableCustomConstraint()
        {
            string customConstraintFlag = Configuration.ConfigurationManager.AppSettings[EnableCustomConstraintKey];

            bool isEnable;
            // If "enableCustomConstraint" setting does not exist, return and do nothing.
            if (customConstraintFlag == null || (!Boolean.TryParse(customConstraintFlag.ToLower(), out isEnable)))
            {
                return;
            }

            // Hide the custom constraint tool if the flag is set to false.
            CustomConstraintMenuItem.Visible =
            CustomConstraintToolStripItem.Visible =
            ConstraintsPanel.HasCustomConstraint =
            m_PartsTreeConstraintMenu.HasCustomConstraint =
            ModelFormContextMenu.HasCustomConstraint =
            isEnable;
        }
        #endregion

        #region Event handling
        /// <summary>
        /// Both the right-aligned button and the Edit menu item lead here.
        /// </summary>
        private void OnConfigurationCommandButtonClick(object sender, EventArgs e)
        {
            m_EventBinder.SwitchToConfigModeAtomic();
        }

        private void OnPartsPanelClick(object sender, EventArgs e)
        {
            // Brings the parts tree explorer into view inside the dock container.
            MainDockContainer.ShowControl(m_PartsTreeExplorer);
        }

        private void OnCustomConstraintMenuItemClick(object sender, EventArgs unused)
        {
            m_EventBinder.CreateConstraintWithPalette();
        }

        private void OnHingeConstraintClick(object sender, EventArgs e)
        {
            m_EventBinder.CreateHingeConstraint();
        }

        private void OnBoltConstraintClick(object sender, EventArgs e)
        {
            m_EventBinder.CreateBoltConstraint();
        }

        private void OnMovementConstraintClick(object sender, EventArgs e)
        {
            m_EventBinder.CreateMovementConstraint();
        }

        /// <summary>
        /// Both the event hub key and the binder must already exist. The initialised menu becomes
        /// the workspace's context menu.
        /// </summary>
        private void InitializeContextMenu()
        {
            Invariant.ObjectNotNull(m_EventHubKey, "m_EventHubKey");
            Invariant.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ModelFormContextMenu.Initialize(m_EventBinder, m_EventHubKey, this);
            WorkspaceContextMenu = ModelFormContextMenu;
        }

        /// <summary>
        /// Builds a second model context menu and merges it into the parts tree's menu. This menu
        /// must contain at least two items, because items 0 and 1 are indexed directly.
        /// </summary>
        private void InitializePartsTreeContextMenu()
        {
            Invariant.ObjectNotNull(m_EventHubKey, "m_EventHubKey");
            Invariant.ObjectNotNull(m_EventBinder, "m_EventBinder");
            Invariant.ObjectNotNull(m_PartsTreeExplorer, "m_PartsTreeExplorer");
            m_PartsTreeConstraintMenu = new ModelModeContextMenu();
            m_PartsTreeConstraintMenu.Initialize(m_EventBinder, m_EventHubKey, this);
            m_PartsTreeConstraintMenu.Items[0].MergeAction = MergeAction.Insert;
            m_PartsTreeConstraintMenu.Items[0].MergeIndex = AfterHideMenuItem;
            m_PartsTreeConstraintMenu.Items[1].MergeAction = MergeAction.Insert;
            m_PartsTreeConstraintMenu.Items[1].MergeIndex = AfterHideMenuItem + 1;
            // With MergeAction.Insert, each item lands at its MergeIndex in the tree menu, which
            // is 10 and 11 here.
            ToolStripManager.Merge(m_PartsTreeConstraintMenu, m_PartsTreeExplorer.TreeContextMenu);
        }

        /// <summary>
        /// Requires exactly one selected node. Its ID is looked up in AvailableParts, and the
        /// result must be an IHierarchyPartNode, otherwise the invariant fails before the binder is
        /// called.
        /// </summary>
        private void OnChangePartPivotPointClicked(object sender, EventArgs unused)
        {
            Invariant.ObjectNotNull(m_EventBinder, "m_EventBinder");
            Invariant.ObjectNotNull(SessionManager, "SessionManager");
            IKnowledgeObjectContext sessionManagerContext = SessionManager.Workspace.KnowledgeObjectContext;
            Invariant.Check(sessionManagerContext.SelectedNodesIDList().Count == 1, "Invalid number of selected nodes");

            IHierarchyPartNode part = sessionManagerContext.KnowledgeObject.AvailableParts[sessionManagerContext.SelectedNodesIDList()[0]] as IHierarchyPartNode;

            Invariant.ObjectNotNull(part, "part");
            m_EventBinder.ChangePartPivotPoint(part);
        }

        private void OnAnimatedConstraintCreationClick(object sender, EventArgs unused)
        {
            // Passes null rather than an existing constraint.
            m_EventBinder.CreateOrEditAnimatedConstraint(null);
        }

        #endregion

        #region Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when called from Dispose() and it exists. Base
            // disposal always runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModelModeForm));
            this.ModelFormMainMenu = new System.Windows.Forms.MenuStrip();
            this.ConfigurationModeCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ChangePartPivotPointToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ConfigurationModeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PanelsItem = new System.Windows.Forms.ToolStripMenuItem();
            this.partsPanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ConstraintMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.AnimatedConstraintMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.BoltConstraintMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HingeConstraintMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MovementConstraintMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CustomConstraintMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ModelFormContextMenu = new RallaLia.PKM.JulietApplication.UserInterface.Windows.ModelModeContextMenu();
            this.CreateConstraintToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AnimatedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.BoltToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HingeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MovementToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CustomToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DisplayFrameCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.panelsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.PartsManagerCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator20 = new System.Windows.Forms.ToolStripSeparator();
            this.ConstraintToolStrip = new RallaLia.PKM.UserInterface.Docking.Toolbar.DockableToolStrip();
            this.AnimatedConstraintToolStripItem = new System.Windows.Forms.ToolStripButton();
            this.BoltConstraintToolStripItem = new System.Windows.Forms.ToolStripButton();
            this.HingeConstraintToolStripItem = new System.Windows.Forms.ToolStripButton();
            this.MovementConstraintToolStripItem = new System.Windows.Forms.ToolStripButton();
            this.CustomConstraintToolStripItem = new System.Windows.Forms.ToolStripButton();
            this.PartEditToolstrip = new RallaLia.PKM.UserInterface.Docking.Toolbar.DockableToolStrip();
            this.ChangePartPivotPointButton = new System.Windows.Forms.ToolStripButton();
            this.TopToolStripPanel.SuspendLayout();
            this.ModelFormMainMenu.SuspendLayout();
            this.ConstraintToolStrip.SuspendLayout();
            this.PartEditToolstrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainDockContainer
            // 
            this.MainDockContainer.Location = new System.Drawing.Point(24, 109);
            this.MainDockContainer.Size = new System.Drawing.Size(819, 455);
            // 
            // TopToolStripPanel
            // 
            this.TopToolStripPanel.Controls.Add(this.ModelFormMainMenu);
            this.TopToolStripPanel.Controls.Add(this.PartEditToolstrip);
            this.TopToolStripPanel.Controls.Add(this.ConstraintToolStrip);
            this.TopToolStripPanel.Size = new System.Drawing.Size(843, 109);
            this.ToolStripDockingDesigner.SetSupportToolbarDocking(this.TopToolStripPanel, true);
            this.TopToolStripPanel.Controls.SetChildIndex(this.ConstraintToolStrip, 0);
            this.TopToolStripPanel.Controls.SetChildIndex(this.PartEditToolstrip, 0);
            this.TopToolStripPanel.Controls.SetChildIndex(this.ModelFormMainMenu, 0);
            // 
            // LeftToolStripPanel
            // 
            this.LeftToolStripPanel.Location = new System.Drawing.Point(0, 109);
            this.LeftToolStripPanel.Size = new System.Drawing.Size(24, 455);
            this.ToolStripDockingDesigner.SetSupportToolbarDocking(this.LeftToolStripPanel, true);
            // 
            // RightToolStripPanel
            // 
            this.RightToolStripPanel.Location = new System.Drawing.Point(843, 109);
            this.RightToolStripPanel.Size = new System.Drawing.Size(0, 455);
            this.ToolStripDockingDesigner.SetSupportToolbarDocking(this.RightToolStripPanel, true);
            // 
            // BottomToolStripPanel
            // 
            this.ToolStripDockingDesigner.SetSupportToolbarDocking(this.BottomToolStripPanel, false);
            // 
            // ModelFormMainMenu
            // 
            this.ModelFormMainMenu.Dock = System.Windows.Forms.DockStyle.None;
            this.ModelFormMainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ConfigurationModeCommandButton,
            this.editToolStripMenuItem,
            this.ViewToolStripMenuItem,
            this.ConstraintMenu});
            this.ModelFormMainMenu.Location = new System.Drawing.Point(0, 0);
            this.ModelFormMainMenu.Name = "ModelFormMainMenu";
            this.ModelFormMainMenu.Size = new System.Drawing.Size(843, 28);
            this.ModelFormMainMenu.TabIndex = 7;
            this.ModelFormMainMenu.Text = "menuStrip1";
            // 
            // ConfigurationModeCommandButton
            // 
            this.ConfigurationModeCommandButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.ConfigurationModeCommandButton.AutoSize = false;
            this.ConfigurationModeCommandButton.BackColor = System.Drawing.SystemColors.Control;
            this.ConfigurationModeCommandButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ConfigurationModeCommandButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ConfigurationModeCommandButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ConfigurationModeCommandButton.ForeColor = System.Drawing.Color.Black;
            this.ConfigurationModeCommandButton.Image = ((System.Drawing.Image)(resources.GetObject("ConfigurationModeCommandButton.Image")));
            this.ConfigurationModeCommandButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ConfigurationModeCommandButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.ConfigurationModeCommandButton.Name = "ConfigurationModeCommandButton";
            this.ConfigurationModeCommandButton.Size = new System.Drawing.Size(262, 22);
            this.ConfigurationModeCommandButton.Click += new System.EventHandler(this.OnConfigurationCommandButtonClick);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ChangePartPivotPointToolStripMenuItem,
            this.ConfigurationModeMenuItem});
            this.editToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(47, 24);
            this.editToolStripMenuItem.Text = "&Edit";
            // 
            // ChangePartPivotPointToolStripMenuItem
            // 
            this.ChangePartPivotPointToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("ChangePartPivotPointToolStripMenuItem.Image")));
            this.ChangePartPivotPointToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.ChangePartPivotPointToolStripMenuItem.MergeIndex = 12;
            this.ChangePartPivotPointToolStripMenuItem.Name = "ChangePartPivotPointToolStripMenuItem";
            this.ChangePartPivotPointToolStripMenuItem.Size = new System.Drawing.Size(294, 24);
            this.ChangePartPivotPointToolStripMenuItem.Text = "Cha&nge Part Pivot Point";
            this.ChangePartPivotPointToolStripMenuItem.Click += new System.EventHandler(this.OnChangePartPivotPointClicked);
            // 
            // ConfigurationModeMenuItem
            // 
            this.ConfigurationModeMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.ConfigurationModeMenuItem.MergeIndex = 16;
            this.ConfigurationModeMenuItem.Name = "ConfigurationModeMenuItem";
            this.ConfigurationModeMenuItem.Size = new System.Drawing.Size(294, 24);
            this.ConfigurationModeMenuItem.Text = "Return to &Knowledge Production";
            this.ConfigurationModeMenuItem.Click += new System.EventHandler(this.OnConfigurationCommandButtonClick);
            // 
            // ViewToolStripMenuItem
            // 
            this.ViewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PanelsItem});
            this.ViewToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.ViewToolStripMenuItem.Name = "ViewToolStripMenuItem";
            this.ViewToolStripMenuItem.Size = new System.Drawing.Size(53, 24);
            this.ViewToolStripMenuItem.Text = "&View";
            // 
            // PanelsItem
            // 
            this.PanelsItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.partsPanelToolStripMenuItem});
            this.PanelsItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.PanelsItem.Name = "PanelsItem";
            this.PanelsItem.Size = new System.Drawing.Size(120, 24);
            this.PanelsItem.Text = "Pa&nels";
            // 
            // partsPanelToolStripMenuItem
            // 
            this.partsPanelToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.partsPanelToolStripMenuItem.MergeIndex = 0;
            this.partsPanelToolStripMenuItem.Name = "partsPanelToolStripMenuItem";
            this.partsPanelToolStripMenuItem.Size = new System.Drawing.Size(161, 24);
            this.partsPanelToolStripMenuItem.Text = "&Attachments";
            this.partsPanelToolStripMenuItem.Click += new System.EventHandler(this.OnPartsPanelClick);
            // 
            // ConstraintMenu
            // 
            this.ConstraintMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AnimatedConstraintMenuItem,
            this.BoltConstraintMenuItem,
            this.HingeConstraintMenuItem,
            this.MovementConstraintMenuItem,
            this.CustomConstraintMenuItem});
            this.ConstraintMenu.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.ConstraintMenu.MergeIndex = 3;
            this.ConstraintMenu.Name = "ConstraintMenu";
            this.ConstraintMenu.Size = new System.Drawing.Size(88, 24);
            this.ConstraintMenu.Text = "&Constraint";
            // 
            // AnimatedConstraintMenuItem
            // 
            this.AnimatedConstraintMenuItem.Enabled = false;
            this.AnimatedConstraintMenuItem.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Animated_Constraint;
            this.AnimatedConstraintMenuItem.Name = "AnimatedConstraintMenuItem";
            this.AnimatedConstraintMenuItem.Size = new System.Drawing.Size(193, 24);
            this.AnimatedConstraintMenuItem.Text = "Animated";
            this.AnimatedConstraintMenuItem.Click += new System.EventHandler(this.OnAnimatedConstraintCreationClick);
            // 
            // BoltConstraintMenuItem
            // 
            this.BoltConstraintMenuItem.Enabled = false;
            this.BoltConstraintMenuItem.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Bolt_Constraint;
            this.BoltConstraintMenuItem.Name = "BoltConstraintMenuItem";
            this.BoltConstraintMenuItem.Size = new System.Drawing.Size(193, 24);
            this.BoltConstraintMenuItem.Text = "&Bolt";
            this.BoltConstraintMenuItem.Click += new System.EventHandler(this.OnBoltConstraintClick);
            // 
            // HingeConstraintMenuItem
            // 
            this.HingeConstraintMenuItem.Enabled = false;
            this.HingeConstraintMenuItem.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Hinge_Constraint;
            this.HingeConstraintMenuItem.Name = "HingeConstraintMenuItem";
            this.HingeConstraintMenuItem.Size = new System.Drawing.Size(193, 24);
            this.HingeConstraintMenuItem.Text = "&Hinge";
            this.HingeConstraintMenuItem.Click += new System.EventHandler(this.OnHingeConstraintClick);
            // 
            // MovementConstraintMenuItem
            // 
            this.MovementConstraintMenuItem.Enabled = false;
            this.MovementConstraintMenuItem.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Linear_Movement_Constraint;
            this.MovementConstraintMenuItem.Name = "MovementConstraintMenuItem";
            this.MovementConstraintMenuItem.Size = new System.Drawing.Size(193, 24);
            this.MovementConstraintMenuItem.Text = "&Linear Movement";
            this.MovementConstraintMenuItem.Click += new System.EventHandler(this.OnMovementConstraintClick);
            // 
            // CustomConstraintMenuItem
            // 
            this.CustomConstraintMenuItem.Enabled = false;
            this.CustomConstraintMenuItem.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Custom_Constraint;
            this.CustomConstraintMenuItem.Name = "CustomConstraintMenuItem";
            this.CustomConstraintMenuItem.Size = new System.Drawing.Size(193, 24);
            this.CustomConstraintMenuItem.Text = "&Custom";
            this.CustomConstraintMenuItem.Visible = false;
            this.CustomConstraintMenuItem.Click += new System.EventHandler(this.OnCustomConstraintMenuItemClick);
            // 
            // ModelFormContextMenu
            // 
            this.ModelFormContextMenu.Name = "ConstraintContextMenu";
            this.ModelFormContextMenu.Size = new System.Drawing.Size(193, 34);
            // 
            // CreateConstraintToolStripMenuItem
            // 
            this.CreateConstraintToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AnimatedToolStripMenuItem,
            this.BoltToolStripMenuItem,
            this.HingeToolStripMenuItem,
            this.MovementToolStripMenuItem,
            this.CustomToolStripMenuItem});
            this.CreateConstraintToolStripMenuItem.Name = "CreateConstraintToolStripMenuItem";
            this.CreateConstraintToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.CreateConstraintToolStripMenuItem.Text = "Create constraint";
            this.CreateConstraintToolStripMenuItem.DropDownOpening += new System.EventHandler(this.WorkspaceConstraintMenuOpening);
            // 
            // AnimatedToolStripMenuItem
            // 
            this.AnimatedToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("AnimatedToolStripMenuItem.Image")));
            this.AnimatedToolStripMenuItem.Name = "AnimatedToolStripMenuItem";
            this.AnimatedToolStripMenuItem.Size = new System.Drawing.Size(211, 24);
            this.AnimatedToolStripMenuItem.Text = "toolStripMenuItem1";
            // 
            // BoltToolStripMenuItem
            // 
            this.BoltToolStripMenuItem.Name = "BoltToolStripMenuItem";
            this.BoltToolStripMenuItem.Size = new System.Drawing.Size(211, 24);
            this.BoltToolStripMenuItem.Text = "Bolt";
            this.BoltToolStripMenuItem.Click += new System.EventHandler(this.OnBoltConstraintClick);
            // 
            // HingeToolStripMenuItem
            // 
            this.HingeToolStripMenuItem.Name = "HingeToolStripMenuItem";
            this.HingeToolStripMenuItem.Size = new System.Drawing.Size(211, 24);
            this.HingeToolStripMenuItem.Text = "Hinge";
            this.HingeToolStripMenuItem.Click += new System.EventHandler(this.OnHingeConstraintClick);
            // 
            // MovementToolStripMenuItem
            // 
            this.MovementToolStripMenuItem.Name = "MovementToolStripMenuItem";
            this.MovementToolStripMenuItem.Size = new System.Drawing.Size(211, 24);
            this.MovementToolStripMenuItem.Text = "Movement";
            this.MovementToolStripMenuItem.Click += new System.EventHandler(this.OnMovementConstraintClick);
            // 
            // CustomToolStripMenuItem
            // 
            this.CustomToolStripMenuItem.Name = "CustomToolStripMenuItem";
            this.CustomToolStripMenuItem.Size = new System.Drawing.Size(211, 24);
            this.CustomToolStripMenuItem.Text = "Custom";
            this.CustomToolStripMenuItem.Click += new System.EventHandler(this.OnCustomConstraintMenuItemClick);
            // 
            // DisplayFrameCommandButton
            // 
            this.DisplayFrameCommandButton.CheckOnClick = true;
            this.DisplayFrameCommandButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.DisplayFrameCommandButton.MergeIndex = 10;
            this.DisplayFrameCommandButton.Name = "DisplayFrameCommandButton";
            this.DisplayFrameCommandButton.Size = new System.Drawing.Size(180, 22);
            this.DisplayFrameCommandButton.Text = "&Display Frame";
            // 
            // panelsToolStripMenuItem1
            // 
            this.panelsToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PartsManagerCommandButton});
            this.panelsToolStripMenuItem1.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.panelsToolStripMenuItem1.Name = "panelsToolStripMenuItem1";
            this.panelsToolStripMenuItem1.Size = new System.Drawing.Size(180, 22);
            this.panelsToolStripMenuItem1.Text = "Pa&nels";
            // 
            // PartsManagerCommandButton
            // 
            this.PartsManagerCommandButton.Image = ((System.Drawing.Image)(resources.GetObject("PartsManagerCommandButton.Image")));
            this.PartsManagerCommandButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.PartsManagerCommandButton.MergeIndex = 1;
            this.PartsManagerCommandButton.Name = "PartsManagerCommandButton";
            this.PartsManagerCommandButton.Size = new System.Drawing.Size(110, 24);
            this.PartsManagerCommandButton.Text = "&Parts";
            // 
            // toolStripSeparator20
            // 
            this.toolStripSeparator20.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripSeparator20.MergeIndex = 16;
            this.toolStripSeparator20.Name = "toolStripSeparator20";
            this.toolStripSeparator20.Size = new System.Drawing.Size(177, 6);
            // 
            // ConstraintToolStrip
            // 
            this.ToolStripDockingDesigner.SetCanDock(this.ConstraintToolStrip, false);
            this.m_ToolStripLayout.SetCellIndex(this.ConstraintToolStrip, 50);
            this.ConstraintToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.ConstraintToolStrip.Dockable = true;
            this.ConstraintToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AnimatedConstraintToolStripItem,
            this.BoltConstraintToolStripItem,
            this.HingeConstraintToolStripItem,
            this.MovementConstraintToolStripItem,
            this.CustomConstraintToolStripItem});
            this.ConstraintToolStrip.Location = new System.Drawing.Point(287, 28);
            this.ConstraintToolStrip.Name = "ConstraintToolStrip";
            this.m_ToolStripLayout.SetRowIndex(this.ConstraintToolStrip, 1);
            this.ConstraintToolStrip.Size = new System.Drawing.Size(104, 25);
            this.ConstraintToolStrip.TabIndex = 8;
            this.ConstraintToolStrip.Text = "Constraint";
            // 
            // AnimatedConstraintToolStripItem
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.AnimatedConstraintToolStripItem, System.Windows.Forms.Keys.None);
            this.AnimatedConstraintToolStripItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.AnimatedConstraintToolStripItem.Enabled = false;
            this.AnimatedConstraintToolStripItem.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Animated_Constraint;
            this.AnimatedConstraintToolStripItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.AnimatedConstraintToolStripItem.Name = "AnimatedConstraintToolStripItem";
            this.AnimatedConstraintToolStripItem.Size = new System.Drawing.Size(23, 22);
            this.AnimatedConstraintToolStripItem.Text = "Animated Constraint";
            this.AnimatedConstraintToolStripItem.Click += new System.EventHandler(this.OnAnimatedConstraintCreationClick);
            // 
            // BoltConstraintToolStripItem
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.BoltConstraintToolStripItem, System.Windows.Forms.Keys.None);
            this.BoltConstraintToolStripItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BoltConstraintToolStripItem.Enabled = false;
            this.BoltConstraintToolStripItem.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Bolt_Constraint;
            this.BoltConstraintToolStripItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BoltConstraintToolStripItem.Name = "BoltConstraintToolStripItem";
            this.BoltConstraintToolStripItem.Size = new System.Drawing.Size(23, 22);
            this.BoltConstraintToolStripItem.Text = "Bolt Constraint";
            this.BoltConstraintToolStripItem.Click += new System.EventHandler(this.OnBoltConstraintClick);
            // 
            // HingeConstraintToolStripItem
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.HingeConstraintToolStripItem, System.Windows.Forms.Keys.None);
            this.HingeConstraintToolStripItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.HingeConstraintToolStripItem.Enabled = false;
            this.HingeConstraintToolStripItem.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Hinge_Constraint;
            this.HingeConstraintToolStripItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.HingeConstraintToolStripItem.Name = "HingeConstraintToolStripItem";
            this.HingeConstraintToolStripItem.Size = new System.Drawing.Size(23, 22);
            this.HingeConstraintToolStripItem.Text = "Hinge Constraint";
            this.HingeConstraintToolStripItem.Click += new System.EventHandler(this.OnHingeConstraintClick);
            // 
            // MovementConstraintToolStripItem
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.MovementConstraintToolStripItem, System.Windows.Forms.Keys.None);
            this.MovementConstraintToolStripItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.MovementConstraintToolStripItem.Enabled = false;
            this.MovementConstraintToolStripItem.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Linear_Movement_Constraint;
            this.MovementConstraintToolStripItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.MovementConstraintToolStripItem.Name = "MovementConstraintToolStripItem";
            this.MovementConstraintToolStripItem.Size = new System.Drawing.Size(23, 22);
            this.MovementConstraintToolStripItem.Text = "Linear Movement Constraint";
            this.MovementConstraintToolStripItem.Click += new System.EventHandler(this.OnMovementConstraintClick);
            // 
            // CustomConstraintToolStripItem
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.CustomConstraintToolStripItem, System.Windows.Forms.Keys.None);
            this.CustomConstraintToolStripItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.CustomConstraintToolStripItem.Enabled = false;
            this.CustomConstraintToolStripItem.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Custom_Constraint;
            this.CustomConstraintToolStripItem.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.CustomConstraintToolStripItem.Name = "CustomConstraintToolStripItem";
            this.CustomConstraintToolStripItem.Size = new System.Drawing.Size(23, 22);
            this.CustomConstraintToolStripItem.Text = "Custom Constraint";
            this.CustomConstraintToolStripItem.Visible = false;
            this.CustomConstraintToolStripItem.Click += new System.EventHandler(this.OnCustomConstraintMenuItemClick);
            // 
            // PartEditToolstrip
            // 
            this.ToolStripDockingDesigner.SetCanDock(this.PartEditToolstrip, false);
            this.m_ToolStripLayout.SetCellIndex(this.PartEditToolstrip, 40);
            this.PartEditToolstrip.Dock = System.Windows.Forms.DockStyle.None;
            this.PartEditToolstrip.Dockable = true;
            this.PartEditToolstrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ChangePartPivotPointButton});
            this.PartEditToolstrip.Location = new System.Drawing.Point(252, 28);
            this.PartEditToolstrip.Name = "PartEditToolstrip";
            this.m_ToolStripLayout.SetRowIndex(this.PartEditToolstrip, 1);
            this.PartEditToolstrip.Size = new System.Drawing.Size(35, 25);
            this.PartEditToolstrip.TabIndex = 9;
            this.PartEditToolstrip.Text = "Part Editing";
            // 
            // ChangePartPivotPointButton
            // 
            this.ToolStripShortcutDesigner.SetButtonShortcut(this.ChangePartPivotPointButton, System.Windows.Forms.Keys.None);
            this.ChangePartPivotPointButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ChangePartPivotPointButton.Image = ((System.Drawing.Image)(resources.GetObject("ChangePartPivotPointButton.Image")));
            this.ChangePartPivotPointButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ChangePartPivotPointButton.Name = "ChangePartPivotPointButton";
            this.ChangePartPivotPointButton.Size = new System.Drawing.Size(23, 22);
            this.ChangePartPivotPointButton.Text = "Change Part Pivot Point";
            this.ChangePartPivotPointButton.ToolTipText = "Change Part Pivot Point";
            this.ChangePartPivotPointButton.Click += new System.EventHandler(this.OnChangePartPivotPointClicked);
            // 
            // ModelModeForm
            // 
            this.Name = "ModelModeForm";
            this.Controls.SetChildIndex(this.TopToolStripPanel, 0);
            this.Controls.SetChildIndex(this.BottomToolStripPanel, 0);
            this.Controls.SetChildIndex(this.LeftToolStripPanel, 0);
            this.Controls.SetChildIndex(this.RightToolStripPanel, 0);
            this.Controls.SetChildIndex(this.MainDockContainer, 0);
            this.TopToolStripPanel.ResumeLayout(false);
            this.TopToolStripPanel.PerformLayout();
            this.ModelFormMainMenu.ResumeLayout(false);
            this.ModelFormMainMenu.PerformLayout();
            this.ConstraintToolStrip.ResumeLayout(false);
            this.ConstraintToolStrip.PerformLayout();
            this.PartEditToolstrip.ResumeLayout(false);
            this.PartEditToolstrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Private Members

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.MenuStrip ModelFormMainMenu;
        private System.Windows.Forms.ToolStripMenuItem ConfigurationModeCommandButton;
        private ModelModeContextMenu ModelFormContextMenu;
        private ToolStripMenuItem DisplayFrameCommandButton;
        private ToolStripMenuItem panelsToolStripMenuItem1;
        private ToolStripMenuItem PartsManagerCommandButton;
        private ToolStripSeparator toolStripSeparator20;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem ViewToolStripMenuItem;
        private ToolStripMenuItem PanelsItem;
        private ToolStripMenuItem partsPanelToolStripMenuItem;
        private ToolStripMenuItem ConstraintMenu;
        private ToolStripMenuItem ConfigurationModeMenuItem;
        private ToolStripMenuItem CreateConstraintToolStripMenuItem;
        private ToolStripMenuItem HingeToolStripMenuItem;
        private ToolStripMenuItem BoltToolStripMenuItem;
        private ToolStripMenuItem MovementToolStripMenuItem;
        private ToolStripMenuItem CustomToolStripMenuItem;
        private ToolStripMenuItem HingeConstraintMenuItem;
        private ToolStripMenuItem BoltConstraintMenuItem;
        private ToolStripMenuItem MovementConstraintMenuItem;
        private ToolStripMenuItem CustomConstraintMenuItem;
        private DockableToolStrip ConstraintToolStrip;
        private ToolStripButton HingeConstraintToolStripItem;
        private ToolStripButton BoltConstraintToolStripItem;
        private ToolStripButton MovementConstraintToolStripItem;
        private ToolStripButton CustomConstraintToolStripItem;
        private ToolStripMenuItem ChangePartPivotPointToolStripMenuItem;
        private DockableToolStrip PartEditToolstrip;
        private ToolStripButton ChangePartPivotPointButton;
        private ToolStripMenuItem AnimatedConstraintMenuItem;
        private ToolStripButton AnimatedConstraintToolStripItem;
        private ToolStripMenuItem AnimatedToolStripMenuItem;

        /// <summary>
        /// Created in InitializePartsTreeContextMenu; it is null until FinishLoadingForm runs.
        /// </summary>
        ModelModeContextMenu m_PartsTreeConstraintMenu;
        /// <summary>
        /// Set once in the constructor and used by loading, docking and the parts panel menu item.
        /// </summary>
        readonly PartsTreeExplorer m_PartsTreeExplorer;
        /// <summary>
        /// Model edit flag shared by the refresh methods and the menu-opening handler to disable
        /// tools during an edit.
        /// </summary>
        private bool m_ModelEditing;
        /// <summary>
        /// Selection style saved at BeginModelEdit and restored at EndModelEdit.
        /// </summary>
        private SelectionStyle m_SavedSelectionStyle;
        /// <summary>
        /// Created in FinishLoadingForm. Members that call it need that method to have run first.
        /// </summary>
        private ModelFormEventBinder m_EventBinder;
        #endregion

    }
}
