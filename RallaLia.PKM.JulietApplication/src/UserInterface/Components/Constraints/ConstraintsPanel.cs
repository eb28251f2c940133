/*
 * Lists the constraints of the open knowledge-object context in a multi-select tree and lets the
 * user filter, enable, disable, show, hide, delete, create and edit them. Framework events drive
 * it: ContextCreated stores the context and subscribes to selection, visibility and constraint
 * changes, ContextClosed unsubscribes and empties the tree, and each change rebuilds the tree from
 * ConstraintManager.AvailableConstraints in the current ShowMode. A dictionary maps each listed
 * constraint to its node, and the panel subscribes to each constraint's EnabledChanged so the node
 * icon follows its state. SetProducerMode and SetWorkspace must be called before the toolbar and
 * context menu are used, because create commands go through the stored event binder and the menu
 * reads the workspace. Bolt, hinge, movement and custom constraints are edited on a clone in a
 * wizard or palette form, and that form's close handler either commits or rolls back before ending
 * the model edit.
 */
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.UserInterfaces;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.UserInterface;
using RallaLia.PKM.JulietApplication.Properties;
using RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards;
using RallaLia.PKM.JulietApplication.UserInterface.PropertiesObject;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;
using RallaLia.PKM.JulietApplication.UserInterface.Windows;
using Producer = RallaLia.PKM.JulietApplication.UserInterface.Windows.Producer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Modes = RallaLia.PKM.JulietApplication.UserInterface.Windows.Producer.Modes;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints
{
    /// <summary>
    /// The panel is disabled while no context is open and while the workspace reports a constraint
    /// in edit, so its commands only run against a live context.
    /// </summary>
    internal class ConstraintsPanel : UserControl
    {
        #region Inner Types

        /// <summary>
        /// Selects how the tree is filled: every available constraint, or only those touching a
        /// currently selected part.
        /// </summary>
        private enum ShowMode 
        { 
            /// <summary>
            /// Lists every constraint from the constraint manager.
            /// </summary>
            All, 
            /// <summary>
            /// Lists only constraints with at least one selected part, and is refilled on every
            /// NodeSelectionUpdated.
            /// </summary>
            ByParts 
        }

        /// <summary>
        /// Each value is the image-list index of a type's enabled icon; the disabled icon sits
        /// right after it, matching the pairs added in SetupTreeImageList.
        /// </summary>
        private enum ConstraintTypeIcon
        {
            // Due to the nature of the image list, these
            // indexes have to be multiple of 2.
            Bolt = 0,
            /// <summary>
            /// Index 2 holds Hinge_Constraint and index 3 holds Hinge_Constraint_Disabled.
            /// </summary>
            Hinge = 2,
            /// <summary>
            /// Index 4 is the linear movement pair.
            /// </summary>
            Movement = 4,
            /// <summary>
            /// Index 6 is the custom pair.
            /// </summary>
            Custom = 6,
            /// <summary>
            /// Index 8 is the animated pair, the last of the ten images.
            /// </summary>
            Animated = 8
        }

        /// <summary>
        /// Offset added to a ConstraintTypeIcon value to pick the enabled or disabled image of the
        /// pair.
        /// </summary>
        private enum EnabledState
        {
            // Due to the nature of the image list, these
            // indexes have to be single and need to match 
            // the absolute locations in the list.
            Enabled = 0,
            /// <summary>
            /// A disabled hinge resolves to 2 + 1 = 3, which is Hinge_Constraint_Disabled.
            /// </summary>
            Disabled = 1
        }

        #endregion

        #region Properties

        // Used by producer to disable state change when a custom constraint kit
        // is found - this the case when it is not the corrct scenario to hide the
        // edit control.
        internal bool HasCustomConstraint
        {
            // Read only by RefreshContextMenu, where it decides whether Edit is offered for a
            // single selected custom constraint.
            set { m_HasCustomConstraint = value; }
        }

        #endregion

        #region Construction / Destruction

        /// <summary>
        /// Builds the controls, loads the icons, hides the create buttons until SetProducerMode
        /// turns them on, and subscribes to the three context-level events for the whole lifetime
        /// of the panel.
        /// </summary>
        public ConstraintsPanel (object eventHubKey, ISession session, IProducerWindow parent)
        {
            // Must run before SetupTreeImageList and SetCreateConstraintButtonsVisible, which use
            // the controls it creates.
            InitializeComponent();
            SetupTreeImageList();
            // Also disables the buttons, because SetCreateConstraintButtonsVisible forwards its
            // value to SetCreateConstraintButtonsEnabled.
            SetCreateConstraintButtonsVisible(false);
            this.Text = "Constraints";

            // The firing manager sends display locks, invalidations, property-explorer updates and
            // context-modified notices on behalf of this panel.
            m_EventFiringManager = new EventFiringManager (this, eventHubKey);
            // The registration manager is the single source of incoming framework events, and
            // Dispose clears it.
            m_EventRegManager = new EventRegistrationManager (eventHubKey);

            m_EventRegManager.ContextClosed += 
                new RallaLia.PKM.Framework.Events.ContextClosed.Delegate(OnContextClosed);

            m_EventRegManager.ContextCreated += 
                new RallaLia.PKM.Framework.Events.ContextCreated.Delegate (OnContextCreated);

            m_EventRegManager.ConfigurationActivated +=
                new RallaLia.PKM.Framework.Events.ConfigurationActivated.Delegate(OnConfigurationActivated);
            // The tree keeps nodes sorted by constraint name, so insertion order in the fill
            // methods does not affect display order.
            m_ConstraintsTreeView.Sorted = true;
            m_Session = session;
            m_ParentWindow = parent;
        }

        // Probably only for visual studio designer
        protected ConstraintsPanel ()
        {
            InitializeComponent();
        }

        #endregion

        #region Public API (not in extensibility interface)

        /// <summary>
        /// Sets which commands exist for the given mode and stores the binder that later create and
        /// animated-edit calls go through.
        /// </summary>
        public void SetProducerMode ( Modes mode, 
            RallaLia.PKM.JulietApplication.UserInterface.Windows.ModelFormEventBinder binder)
        {
            // Only two modes are supported; any other value fails the invariant check.
            switch (mode)
            {
                case Modes.ConfigurationMode:
                     {
                         // Configuration mode hides Edit, Delete and their separators so
                         // constraints can only be enabled, disabled, shown or hidden there.
                         m_EditMenuItem.Visible = m_DeleteMenuItem.Visible = m_HideConstraintMenuSeparator.Visible = m_DisableMenuSeparator.Visible = false;
                         SetCreateConstraintButtonsVisible(false);                         
                     }
                    break;

                case Modes.ModelEditMode:
                     {
                         m_EditMenuItem.Visible = m_DeleteMenuItem.Visible = m_HideConstraintMenuSeparator.Visible = m_DisableMenuSeparator.Visible = true;
                         SetCreateConstraintButtonsVisible(true);
                         // Model edit mode needs a binder, because every create button and
                         // animated edit calls into it.
                         Invariant.ObjectNotNull(binder, "binder");
                     }
                    break;

                default:
                    Invariant.Check(false, "Unsupported mode");
                    break;
            }
           
            // The binder is stored in every mode, so in configuration mode it may be null.
            m_EventBinder = binder;
            m_CurrentMode = mode;
        }

        /// <summary>
        /// Moves the EditingConstraintChanged subscription from the previous workspace to the new
        /// one; passing null only detaches.
        /// </summary>
        public void SetWorkspace( Workspace workspace )
        {
            // Removing with a new delegate works because C# delegate equality compares the target
            // and the method, so the earlier subscription is matched.
            if ( m_CurrentWorkspace != null)
            {
                m_CurrentWorkspace.EditingConstraintChanged -= 
                    new EventHandler(OnEditingConstraintChanged);
            }

            m_CurrentWorkspace = workspace;

            if (m_CurrentWorkspace != null)
            {
                m_CurrentWorkspace.EditingConstraintChanged += 
                    new EventHandler( OnEditingConstraintChanged );
            }
        }

        #endregion

        #region Event Registration

        /// <summary>
        /// Subscribes to the three events that matter only while a context is open; called from
        /// OnContextCreated.
        /// </summary>
        private void RegisterEvents ()
        {
            m_EventRegManager.NodeSelectionUpdated += 
                new RallaLia.PKM.Framework.Events.NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated);

            m_EventRegManager.NodeVisibilityChanged +=
                new RallaLia.PKM.Framework.Events.NodeVisibilityChanged.Delegate(OnNodeVisibilityChanged);

            m_EventRegManager.ConstraintChanged +=
                new RallaLia.PKM.Framework.Events.ConstraintChanged.Delegate(OnConstraintChanged);
        }

        /// <summary>
        /// Reverses RegisterEvents and must receive the same handlers so each removal matches an
        /// earlier addition.
        /// </summary>
        private void UnregisterEvents ()
        {
            m_EventRegManager.NodeSelectionUpdated -= 
                new RallaLia.PKM.Framework.Events.NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated);

            m_EventRegManager.NodeVisibilityChanged -=
                new RallaLia.PKM.Framework.Events.NodeVisibilityChanged.Delegate(OnNodeVisibilityChanged);

            m_EventRegManager.ConstraintChanged -=
                new RallaLia.PKM.Framework.Events.ConstraintChanged.Delegate(OnConstraintChanged);
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// In ByParts mode a new selection changes which constraints qualify, so the tree is
        /// rebuilt; the create buttons are re-evaluated in either mode.
        /// </summary>
        private void OnNodeSelectionUpdated( object sender, RallaLia.PKM.Framework.Events.NodeSelectionUpdated.Arguments arguments )
        {
            // If we are showing constraints by parts then we update it
            if ( m_ConstraintShowMode == ShowMode.ByParts)
            {
                FillConstraintsPartMode();
            }
            RefreshConstraintButtons();
        }

        private void OnNodeVisibilityChanged(object sender, RallaLia.PKM.Framework.Events.NodeVisibilityChanged.Arguments arguments)
        {
            // Visibility changes can change whether constraint tools are allowed, so only the
            // buttons are refreshed, not the tree.
            RefreshConstraintButtons();
        }

        private void OnConfigurationActivated(object sender, RallaLia.PKM.Framework.Events.ConfigurationActivated.Arguments arguments)
        {
            // Activating a configuration can change constraint states, so the tree is rebuilt in
            // the current mode.
            FillContraintsTreeView();
        }

        /// <summary>
        /// Unregistering first keeps a repeated ContextCreated from attaching the three handlers
        /// twice.
        /// </summary>
        private void OnContextCreated( object sender, RallaLia.PKM.Framework.Events.ContextCreated.Arguments arguments )
        {
            // If we were already connected to any context, we unregister
            // from it first.
            UnregisterEvents ();
            m_Context = arguments.ValueObject.KnowledgeObjectContext;
            this.Enabled = true;
            RegisterEvents ();
        }

        /// <summary>
        /// Skips work once the control is disposed, since the handler is still registered on the
        /// hub until Dispose clears it.
        /// </summary>
        private void OnContextClosed( object sender, RallaLia.PKM.Framework.Events.ContextClosed.Arguments arguments )
        {
            if (IsDisposed)
            {
                return;
            }
            // Unsubscribes before clearing the context, so later selection or constraint events
            // cannot reach handlers that read m_Context.
            UnregisterEvents ();
            this.Enabled = false;
            m_Context = null;
            // ClearTree also detaches from each listed constraint's EnabledChanged.
            ClearTree ();
        }

        /// <summary>
        /// Any constraint change causes a full rebuild, because additions, removals and edits all
        /// change the list.
        /// </summary>
        private void OnConstraintChanged(object sender, RallaLia.PKM.Framework.Events.ConstraintChanged.Arguments unused)
        {
            Invariant.ObjectNotNull (m_Context, "m_Context");
            FillContraintsTreeView ();
        }
        #endregion

        #region Tree View Handling

        /// <summary>
        /// Adds ten images as enabled/disabled pairs in the order Bolt, Hinge, Movement, Custom,
        /// Animated; ConstraintTypeIcon and EnabledState depend on this exact order.
        /// </summary>
        private void SetupTreeImageList ()
        {
            m_ConstraintIconsList.TransparentColor = Color.Transparent;

            m_ConstraintIconsList.Images.Add(Properties.Resources.Bolt_Constraint);
            m_ConstraintIconsList.Images.Add(Properties.Resources.Bolt_Constraint_Disabled);
            m_ConstraintIconsList.Images.Add(Properties.Resources.Hinge_Constraint);
            m_ConstraintIconsList.Images.Add(Properties.Resources.Hinge_Constraint_Disabled);
            m_ConstraintIconsList.Images.Add(Properties.Resources.Linear_Movement_Constraint);
            m_ConstraintIconsList.Images.Add(Properties.Resources.Linear_Movement_Constraint_Disabled);
            m_ConstraintIconsList.Images.Add(Properties.Resources.Custom_Constraint);
            m_ConstraintIconsList.Images.Add(Properties.Resources.Custom_Constraint_Disabled);
            m_ConstraintIconsList.Images.Add(Properties.Resources.Animated_Constraint);
            m_ConstraintIconsList.Images.Add(Properties.Resources.Animated_Constraint_Disabled);
        }

        /// <summary>
        /// Visibility and enabled state are set together; RefreshConstraintButtons may later
        /// disable the visible buttons.
        /// </summary>
        private void SetCreateConstraintButtonsVisible(bool visible)
        {
            m_CreateAnimationConstraintButton.Visible = m_CreateBoltConstraintButton.Visible =
                m_CreateHingeConstraintButton.Visible = m_CreateLinearConstraintButton.Visible = visible;

            SetCreateConstraintButtonsEnabled(visible);
        }

        private void SetCreateConstraintButtonsEnabled(bool enabled)
        {
            m_CreateAnimationConstraintButton.Enabled = m_CreateBoltConstraintButton.Enabled =
                m_CreateHingeConstraintButton.Enabled = m_CreateLinearConstraintButton.Enabled = enabled;
        }

        /// <summary>
        /// Outside model edit mode the create buttons are always disabled; inside it
        /// ConstraintUtility decides from the hierarchy root and the constraint in edit.
        /// </summary>
        private void RefreshConstraintButtons()
        {
            bool createConstraintEnabled = m_CurrentMode == Modes.ModelEditMode;

            if (createConstraintEnabled)
            {
                bool constraintInEditEnabled;
                // The utility overwrites createConstraintEnabled through its out argument, and
                // this call reads m_Context, so it requires an open context.
                ConstraintUtility.ShouldEnableConstraintTools(m_Context.HierarchyRoot, m_ConstraintInEdit, out createConstraintEnabled, out constraintInEditEnabled);
            }
            SetCreateConstraintButtonsEnabled(createConstraintEnabled);
        }

        /// <summary>
        /// Detaches from every listed constraint before forgetting the map, so old constraints stop
        /// calling OnConstraintEnabledChanged, whose map lookup would otherwise fail.
        /// </summary>
        private void ClearTree ()
        {
            m_ConstraintsTreeView.ClearNodes ();

            // Remove all event subscriptions from the constraints to the node management
            foreach (IConstraint constraint in m_ConstraintsToTreeNodeMap.Keys)
            {
                constraint.EnabledChanged -= new System.EventHandler<RallaLia.Extensibility.Events.EventArgs<bool>>(OnConstraintEnabledChanged);
            }

            // AddContraintToTreeView rejects constraints already in the map, so every refill must
            // start with this clear.
            m_ConstraintsToTreeNodeMap.Clear ();
        }

        /// <summary>
        /// Dispatches to the fill method for the current mode; both fill methods clear the tree
        /// first.
        /// </summary>
        private void FillContraintsTreeView ()
        {
            switch (m_ConstraintShowMode)
            {
                case ShowMode.All:
                    FillConstraintsAllMode ();
                    break;

                case ShowMode.ByParts:
                    FillConstraintsPartMode ();
                    break;

                default:
                    break;
            }       
        }

        /// <summary>
        /// Rebuilds the tree with every available constraint between BeginUpdate and EndUpdate, so
        /// the control repaints once.
        /// </summary>
        private void FillConstraintsAllMode ()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Invariant.Check (m_ConstraintShowMode == ShowMode.All, "Currently not in show all mode.");

            // Prevent drawing while update the tree
            m_ConstraintsTreeView.BeginUpdate ();

            // Remove all nodes from the tree
            ClearTree ();

            // Each constraint is added once, which satisfies the no-duplicate precondition in
            // AddContraintToTreeView.
            foreach (IConstraint constraint in m_Context.ConstraintManager.AvailableConstraints)
            {
                AddContraintToTreeView (constraint);
            }

            // Restore drawing
            m_ConstraintsTreeView.EndUpdate();
        }

        /// <summary>
        /// Rebuilds the tree with only those constraints that reference at least one selected part.
        /// </summary>
        private void FillConstraintsPartMode ()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Invariant.Check (m_ConstraintShowMode == ShowMode.ByParts, "Currently not in show all mode.");

            // Prevent drawing while update the tree
            m_ConstraintsTreeView.BeginUpdate ();

            // Remove all nodes from the tree
            ClearTree ();
           
            foreach (IConstraint constraint in m_Context.ConstraintManager.AvailableConstraints)
            {
                // A physical constraint qualifies when its original constrained part or its static
                // part is selected.
                if (constraint is IPhysicalConstraint) 
                {
                    PhysicalConstraint physicalConstraint = (PhysicalConstraint) constraint;

                    if (physicalConstraint.OriginalConstrainedPart.Selected
                        || physicalConstraint.StaticPart.Selected)
                    {                    
                        AddContraintToTreeView(constraint);
                    }
                }

                // An animated constraint qualifies when any of its parts is selected.
                if (constraint is IAnimatedConstraint )
                {
                    IAnimatedConstraint animConstraint = (IAnimatedConstraint)constraint;

                    foreach (IHierarchyPartNode part in animConstraint.Parts.Values)
                    {
                        if (part.Selected)
                        {
                            AddContraintToTreeView(constraint);
                            // Stops after the first selected part, so a constraint with three
                            // selected parts is added once and not three times.
                            break;
                        }
                    }                    
                }
            }

            // Restore drawing
            m_ConstraintsTreeView.EndUpdate();
        }

        /// <summary>
        /// Creates a node labelled with the constraint name, tags it with the constraint, sets its
        /// icon, and records it in the map so icon updates can find it.
        /// </summary>
        private TreeNode AddContraintToTreeView (IConstraint constraint)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");
            // A duplicate would leave a second EnabledChanged subscription and overwrite nothing
            // in the map, so it is rejected.
            Precondition.Check(!m_ConstraintsToTreeNodeMap.ContainsKey(constraint), "The constraint is in the tree already.");

            TreeNode node = new TreeNode (constraint.Name);
            // The Tag is how TreeNodeToConstraint recovers the constraint from any selected node.
            node.Tag = constraint;

            // The subscription is removed again in ClearTree.
            constraint.EnabledChanged += new System.EventHandler<RallaLia.Extensibility.Events.EventArgs<bool>>(OnConstraintEnabledChanged);
            UpdateNodeIcon(node);

            m_ConstraintsToTreeNodeMap.Add(constraint, node);
            m_ConstraintsTreeView.Nodes.Add (node);
            return node;
        }

        /// <summary>
        /// Keeps the icon in step when a constraint's Enabled flag changes from anywhere, not just
        /// from this panel's menu.
        /// </summary>
        void OnConstraintEnabledChanged(object sender, RallaLia.Extensibility.Events.EventArgs<bool> e)
        {
            IConstraint constraint = sender as IConstraint;
            Invariant.ObjectNotNull(constraint, "constraint");

            // The sender must still be in the map; ClearTree detaching before clearing keeps this
            // lookup valid.
            UpdateNodeIcon(m_ConstraintsToTreeNodeMap[constraint]);
        }

        /// <summary>
        /// Keeps the two filter buttons mutually exclusive, stores the mode, then rebuilds the
        /// tree.
        /// </summary>
        private void SwitchShowMode (ShowMode mode)
        {
            switch (mode)
            {
                case ShowMode.All:
                    m_ShowAllButton.Checked = true;
                    m_ShowByPartButton.Checked = false;
                    break;

                case ShowMode.ByParts:
                    m_ShowAllButton.Checked = false;
                    m_ShowByPartButton.Checked = true;
                    break;

                default:
                    Invariant.Check(false, "Unsupported mode");
                    break;
            }
            // The mode is stored before filling because each fill method asserts the current mode.
            m_ConstraintShowMode = mode;
            FillContraintsTreeView ();
        }
        
        #endregion

        #region Button Clicks
        private void OnShowAllButtonClick (object sender, EventArgs e)
        {
            SwitchShowMode (ShowMode.All);
        }

        private void OnShowByPartsButtonClick (object sender, EventArgs e)
        {
            SwitchShowMode (ShowMode.ByParts);
        }
        #endregion

        #region Button Clicks
        private void OnCreateAnimationConstraintButtonClick(object sender, EventArgs e)
        {
            // Null asks the binder to create a new animated constraint, while
            // EditAnimatedConstraint passes an existing one.
            m_EventBinder.CreateOrEditAnimatedConstraint(null);
        }

        private void OnCreateBoltConstraintButtonClick(object sender, EventArgs e)
        {
            m_EventBinder.CreateBoltConstraint();
        }

        private void OnCreateHingeConstraintButtonClick(object sender, EventArgs e)
        {
            m_EventBinder.CreateHingeConstraint();
        }

        private void OnCreateLinearConstraintButtonClick(object sender, EventArgs e)
        {
            m_EventBinder.CreateMovementConstraint();
        }

        #endregion

        #region Context menu

        /// <summary>
        /// Enables and shows each menu item from the states of the selected constraints and the
        /// current mode.
        /// </summary>
        private void RefreshContextMenu ()
        {
            // Disable the menu by default, enable it when we get a selected node.
            int selectedNodesCount = m_ConstraintsTreeView.GetSelectedNodesCount();
            // The flags are summed over the whole selection, not per constraint.
            bool hasEnabledConstraints = false, hasDisabledConstraints = false,
                 hasHiddenConstraints = false, hasVisibleConstraints = false,
                 isOnlyNodeSelected = (selectedNodesCount == 1), hasSelectedNodes = false;

            foreach (TreeNode selectedTreeNode in m_ConstraintsTreeView.SelectedNodes)
            {
                hasSelectedNodes = true;
                IConstraint selectedConstraint = TreeNodeToConstraint(selectedTreeNode);
                Invariant.ObjectNotNull(selectedConstraint, "selectedConstraint");

                // With one enabled visible constraint and one disabled hidden constraint selected,
                // all four flags become true, so Enable, Disable, Show and Hide are all enabled.
                if (selectedConstraint.Enabled)
                {
                    hasEnabledConstraints = true;
                }
                else
                {
                    hasDisabledConstraints = true;
                }

                if (selectedConstraint.Visible)
                {
                    hasVisibleConstraints = true;
                }
                else
                {
                    hasHiddenConstraints = true;
                }
            }

            m_EnableMenuItem.Enabled = hasDisabledConstraints;
            m_DisableMenuItem.Enabled = hasEnabledConstraints;
            
            // Any mode other than configuration counts as producer mode here.
            bool isProducerMode = m_CurrentMode != Modes.ConfigurationMode;
            // Reads the workspace, so SetWorkspace must have supplied one before the menu opens.
            bool isProducerModeAndIsEditing = (m_CurrentWorkspace.ConstraintInEdit != null);
            m_ShowConstraintMenuItem.Visible = m_HideConstraintMenuItem.Visible = m_HideConstraintMenuSeparator.Visible = isProducerMode;
            // Show and Hide need at least one enabled constraint in the selection, because
            // disabling also hides a constraint.
            m_ShowConstraintMenuItem.Enabled  = hasHiddenConstraints && hasEnabledConstraints;
            m_HideConstraintMenuItem.Enabled = hasVisibleConstraints && hasEnabledConstraints;
            // Delete is enabled whenever something is selected; OnDeleteMenuItemClick still does
            // nothing outside model edit mode.
            m_DeleteMenuItem.Enabled = hasSelectedNodes;

            bool editVisible = isProducerMode;

            // OnConstraintsContextMenuOpening calls this only after confirming at least one node
            // is selected.
            Invariant.ObjectNotNull(m_ConstraintsTreeView.SelectedNode, "m_ConstraintsTreeView.SelectedNode");

            // Cannot edit custom constraints from producer, and cannot edit if visible to avoid editing changing the constraint state and breaking the declaration.
            if ( isOnlyNodeSelected  && TreeNodeToConstraint(m_ConstraintsTreeView.SelectedNode).Type == ConstraintType.Custom )
            {   
                // A single selected custom constraint gets Edit only when HasCustomConstraint was
                // set.
                editVisible = isProducerMode && m_HasCustomConstraint;
            }

            m_EditMenuItem.Visible = editVisible;
            // Edit needs exactly one node and no constraint already in edit in the workspace.
            m_EditMenuItem.Enabled = isOnlyNodeSelected && !isProducerModeAndIsEditing;
        }

        /// <summary>
        /// Cancels the menu when nothing is selected, so RefreshContextMenu always has a selection.
        /// </summary>
        private void OnConstraintsContextMenuOpening( object sender, System.ComponentModel.CancelEventArgs e )
        {
            int selectedNodesCount = m_ConstraintsTreeView.GetSelectedNodesCount();

            // Disable the menu by default, enable it when we get a selected node.
            if (selectedNodesCount == 0)
            {
                e.Cancel = true;
                return;
            }

            RefreshContextMenu();
        }

        /// <summary>
        /// Every node the panel creates carries its constraint in Tag, so a missing one fails the
        /// invariant.
        /// </summary>
        private IConstraint TreeNodeToConstraint ( TreeNode node )
        {
            Precondition.ArgumentNotNull(node, "node");
            IConstraint selectedConstraint = node.Tag as IConstraint;
            Invariant.ObjectNotNull(selectedConstraint, "selectedConstraint");
            return selectedConstraint;
        }

        /// <summary>
        /// Enables each selected constraint inside a display lock, and the finally block unlocks,
        /// redraws and re-interprets attachments even if one enable throws.
        /// </summary>
        private void OnEnableMenuItemClick( object sender, System.EventArgs e )
        {
            try
            {
                m_EventFiringManager.LockDisplay();
                m_ConstraintsTreeView.SuspendLayout();
                IConstraintManager manager = m_Context.ConstraintManager;
                foreach ( TreeNode node in m_ConstraintsTreeView.SelectedNodes )
                {
                    IConstraint constraint = TreeNodeToConstraint (node);

                    bool wasActive = constraint.Active;

                    // Animated constraints are enabled between SaveEnabledConstraints and
                    // RestoreEnabledConstraints on the manager.
                    if (constraint is IAnimatedConstraint)
                    {
                        manager.SaveEnabledConstraints(constraint);
                    }
                    constraint.Enabled = true;
                    if (constraint is IAnimatedConstraint)
                    {
                        manager.RestoreEnabledConstraints();
                    }

                    // If enabling switched a physical constraint to active, its constrained part
                    // is snapped into place.
                    if ( wasActive != constraint.Active && constraint is IPhysicalConstraint)
                    {
                        IPhysicalConstraint physicalConstraint = constraint as IPhysicalConstraint;
                        physicalConstraint.SnapPart(physicalConstraint.ConstrainedPart, true );
                    }

                    // exact state and visibility state are used in the producer.
                    RestoreConstraintVisibilityOnEnable (constraint); 
                    // Updating here as well as in OnConstraintEnabledChanged keeps the icon right
                    // even if Enabled did not change.
                    UpdateNodeIcon (node);
                }
            }
            finally
            {
                m_ConstraintsTreeView.ResumeLayout();
                m_EventFiringManager.InvalidateRegion (InvalidateRegion.InvalidateAll);
                m_EventFiringManager.UnlockDisplay();
                // Runs after the display is unlocked so attachments use the parts' current
                // locations after any snapping.
                m_Context.ActiveAttachments.InterpretUsingCurrentLocations ();
                m_EventFiringManager.RefreshUserInterface ();
            }
        }

        /// <summary>
        /// Restores the visibility recorded when this panel disabled the constraint; in
        /// configuration mode visibility is left unchanged.
        /// </summary>
        private void RestoreConstraintVisibilityOnEnable (IConstraint constraintToEnable)
        {
            if (m_CurrentMode == Modes.ConfigurationMode)
            {
                return;
            }

            // A constraint with no recorded visibility, one that was not disabled through this
            // panel, becomes hidden.
            bool  visibilityBeforeDisabling = false;

            if (m_DisabledConstraintPreviousVisibilityMap.ContainsKey (constraintToEnable)) 
            {
                visibilityBeforeDisabling = m_DisabledConstraintPreviousVisibilityMap[ constraintToEnable ];
                // The entry is removed so the map only holds constraints disabled through this
                // panel and not yet re-enabled.
                m_DisabledConstraintPreviousVisibilityMap.Remove (constraintToEnable);
            }

            constraintToEnable.Visible = visibilityBeforeDisabling;
        }

        /// <summary>
        /// Disables each selected constraint and hides it, after recording its visibility for
        /// RestoreConstraintVisibilityOnEnable.
        /// </summary>
        private void OnDisableMenuItemClick (object sender, System.EventArgs e)
        {
            m_EventFiringManager.LockDisplay();
            m_ConstraintsTreeView.SuspendLayout();

            foreach (TreeNode node in m_ConstraintsTreeView.SelectedNodes)
            {
                IConstraint constraint = TreeNodeToConstraint (node);
                // The indexer overwrites any older entry, so disabling twice keeps the latest
                // visibility.
                m_DisabledConstraintPreviousVisibilityMap[constraint] = 
                    constraint.Visible;
                // Both flags are cleared, which is why RefreshContextMenu ties Show and Hide to
                // enabled constraints.
                constraint.Enabled = constraint.Visible = false;
                UpdateNodeIcon (node);
            }

            m_ConstraintsTreeView.ResumeLayout();
            m_EventFiringManager.InvalidateRegion (InvalidateRegion.InvalidateAll);
            m_EventFiringManager.UnlockDisplay();

        }

        /// <summary>
        /// Makes every selected constraint visible, then redraws the whole view once.
        /// </summary>
        private void OnShowConstraintMenuItemClick (object sender, System.EventArgs e)
        {
            foreach (TreeNode node in m_ConstraintsTreeView.SelectedNodes)
            {
                // The constraint will be visible if and only if it is enabled
                IConstraint constraint = TreeNodeToConstraint (node);
                constraint.Visible = true;
            }
            
            // We cannot call this on every node (via Model Management constraint event):
            // With a large number of constraints displayed, it takes a long time.
            m_EventFiringManager.InvalidateRegion (InvalidateRegion.InvalidateAll);
        }

        /// <summary>
        /// Hides every selected constraint, then redraws the whole view once, as in the Show
        /// handler.
        /// </summary>
        private void OnHideConstraintMenuItemClick (object sender, System.EventArgs e)
        {
            foreach (TreeNode node in m_ConstraintsTreeView.SelectedNodes)
            {
                IConstraint constraint = TreeNodeToConstraint (node);
                constraint.Visible = false;
            }
            m_EventFiringManager.InvalidateRegion (InvalidateRegion.InvalidateAll);

        }

        /// <summary>
        /// Only model edit mode deletes; the selection is collected first so it is checked and
        /// removed as one batch.
        /// </summary>
        private void OnDeleteMenuItemClick (object sender, System.EventArgs e)
        {            
            if (m_CurrentMode == Modes.ModelEditMode)
            {
                List<IConstraint> constraintsToDelete = new List<IConstraint>();
                foreach (TreeNode node in m_ConstraintsTreeView.SelectedNodes)
                {
                    constraintsToDelete.Add(TreeNodeToConstraint(node));
                }

                // A true result means some constraint is in use and a message was shown, so
                // nothing is removed.
                if (m_Context.ConstraintManager.CheckAndShowConstraintsInUseErrorMessage(constraintsToDelete))
                {
                    return;
                }

                m_Context.ConstraintManager.RemoveConstraints(constraintsToDelete);
                m_EventFiringManager.ContextModified (m_Context, true);
                // The property explorer is cleared because it may still show the deleted
                // constraints.
                m_EventFiringManager.UpdatePropertyExplorer (null);
                m_EventFiringManager.InvalidateRegion (InvalidateRegion.InvalidateAll);
            }
        }

        /// <summary>
        /// Passes every selected constraint to the property explorer as one ConstraintProperties
        /// object, or clears it when nothing is selected.
        /// </summary>
        private void OnConstraintsTreeViewAfterSelect( object sender, System.Windows.Forms.TreeViewEventArgs e )
        {
            List<IConstraint> constraints = new List<IConstraint>();
            foreach ( TreeNode node in m_ConstraintsTreeView.SelectedNodes )
            {
                constraints.Add (TreeNodeToConstraint (node));
            }

            if (constraints.Count > 0)
            {
                m_EventFiringManager.UpdatePropertyExplorer (new ConstraintProperties(constraints,m_Context));
            }
            else
            {
                m_EventFiringManager.UpdatePropertyExplorer (null);
            }
        }

        /// <summary>
        /// Starts editing the single selected constraint unless one is already in edit; the
        /// original is hidden while the edit runs.
        /// </summary>
        private void OnEditMenuItemClick(object sender, EventArgs unused)
        {
            if (m_ConstraintInEdit == null)
            {
                Invariant.Check(m_ParentWindow is IProducerModelWindow,
                    "cannot edit a constraint in configuration mode");
                m_ConstraintInEdit = TreeNodeToConstraint(m_ConstraintsTreeView.SelectedNode);
                // The previous visibility is restored by the wizard or palette close handler.
                m_EditingPreviousVisibility = m_ConstraintInEdit.Visible;
                m_ConstraintInEdit.Visible = false;
                if (m_ConstraintInEdit is IPhysicalConstraint)
                {
                    EditPhysicalConstraint();
                }
                else
                {
                    // Any constraint that is not physical goes to the animated path, which asserts
                    // it is animated.
                    EditAnimatedConstraint();
                }

                // Runs right after the form is shown or the binder returns, before the user
                // confirms anything.
                m_EventFiringManager.ContextModified(m_Context, true);
            }
        }

        /// <summary>
        /// Edits a clone of the physical constraint in a modeless form, so the original is changed
        /// only through EditConstraint when the form closes with OK.
        /// </summary>
        private void EditPhysicalConstraint()
        {
            IProducerModelWindow parentWindow = m_ParentWindow as IProducerModelWindow;
            // Paired with EndModelEdit in OnWizardFormClosed or OnPaletteFormClosed.
            parentWindow.BeginModelEdit();

            Invariant.Check(m_ConstraintsTreeView.GetSelectedNodesCount() == 1,
                "Edit menu item enabled with more than one node selected.");

            ((PhysicalConstraint)m_ConstraintInEdit).SnapConstrainedPartToInitialPosition();
            // The active state is read after snapping and restored if the user cancels.
            m_PreviousActiveState = m_ConstraintInEdit.Active;

            // For bolt and hinge constraints, we allow edit but not enable,
            // nor do we guarantee that the edited constraint will be used if a Cancel
            // is pressed.
            IPhysicalConstraint editConstraint = m_ConstraintInEdit.Clone() as IPhysicalConstraint;
            // The clone's parts point at the clone as their active constraint only while it is
            // active, otherwise at none.
            editConstraint.ConstrainedPart.Part.ActiveConstraint = editConstraint.Active ? editConstraint : null;
            editConstraint.StaticPart.Part.ActiveConstraint = editConstraint.Active ? editConstraint : null;
            // Only the clone is shown during editing, while the original stays hidden.
            editConstraint.Visible = true;
            m_EventFiringManager.LockDisplay();
            m_ConstraintInEdit.Visible = false;
            // Clears the selection, so a ByParts tree refilled by the resulting selection event
            // may change.
            m_Context.SelectionController.DeselectAll();

            if (m_ConstraintInEdit.Type == ConstraintType.Custom)
            {
                // Custom constraints open the palette form, which does not change the part gizmo.
                ConstraintPalette paletteForm = new ConstraintPalette(m_Context, editConstraint, m_CurrentWorkspace, m_Session, true);
                paletteForm.FormClosed += new FormClosedEventHandler(OnPaletteFormClosed);
                paletteForm.Show(this);
            }
            else
            {
                WizardFormBase wizard = null;
                // Each remaining type has its own wizard, all given the clone, the context, the
                // workspace and the session.
                switch (m_ConstraintInEdit.Type)
                {
                    case ConstraintType.Bolt:
                        wizard = new BoltWizard(editConstraint, m_Context, m_CurrentWorkspace, m_Session, true);
                        break;
                    case ConstraintType.Hinge:
                        wizard = new HingeWizard(editConstraint, m_Context, m_CurrentWorkspace, m_Session, true);
                        break;
                    case ConstraintType.Movement:
                        wizard = new MovementWizard(editConstraint, m_Context, m_CurrentWorkspace, m_Session, true);
                        break;
                    default:
                        Invariant.Check(false, "invalid constraint type");
                        break;
                }
                // OnWizardFormClosed commits or rolls back when this wizard closes.
                wizard.FormClosed += new FormClosedEventHandler(OnWizardFormClosed);
                ShowWizard(this, wizard);
            }
            
            // this is when constraints are edited.
            m_EventFiringManager.InvalidateRegion (InvalidateRegion.InvalidateAll);
            m_EventFiringManager.UnlockDisplay();
        }

        /// <summary>
        /// Hands animated constraints to the binder and clears m_ConstraintInEdit in the finally
        /// block, so no close handler is waited on and a later edit can start.
        /// </summary>
        private void EditAnimatedConstraint()
        {
            Invariant.ObjectNotNull(m_EventBinder, "m_EventBinder");

            try
            {
                IAnimatedConstraint constraint = m_ConstraintInEdit as IAnimatedConstraint;
                Invariant.ObjectNotNull (constraint, "constraint");
                m_EventBinder.CreateOrEditAnimatedConstraint(constraint);
            }
            finally
            {
                m_ConstraintInEdit = null;
            }
        }

        /// <summary>
        /// Records the part gizmo state and turns the gizmo off while the wizard is open;
        /// OnWizardFormClosed restores it.
        /// </summary>
        private void ShowWizard(ConstraintsPanel owner, WizardFormBase wizard)
        {
            m_GizmoEnabledBeforeWizard = m_CurrentWorkspace.PartGizmoEnabled;

            if ( m_GizmoEnabledBeforeWizard )
            {
                m_CurrentWorkspace.PartGizmoEnabled = false;
            }
            wizard.Show (owner);
        }

        /// <summary>
        /// Acts only on a user close: OK commits the wizard's clone into the original, anything
        /// else restores the saved visibility and active state.
        /// </summary>
        void OnWizardFormClosed(object sender, FormClosedEventArgs argument)
        {
            Invariant.ObjectNotNull(m_ConstraintInEdit, "constraint in edit");
            Invariant.Check(m_ParentWindow is IProducerModelWindow,
                "cannot edit a constraint in configuration mode");

            WizardFormBase wizard = sender as WizardFormBase;
            Invariant.ObjectNotNull(wizard, "wizard in OnWizardFormClosed");

            if (argument.CloseReason == CloseReason.UserClosing)
            {                
                if (wizard.DialogResult == DialogResult.OK)
                {
                   // EditConstraint receives the original and the clone; the original then gets
                   // back the visibility it had before editing.
                   m_Context.ConstraintManager.EditConstraint(m_ConstraintInEdit, wizard.Constraint);

                    m_ConstraintInEdit.Visible = m_EditingPreviousVisibility;

                    // Update lists that do not depend on display filters
                    FillContraintsTreeView();
                }
                else
                {
                    m_ConstraintInEdit.Visible = m_EditingPreviousVisibility;
                    m_ConstraintInEdit.Active = m_PreviousActiveState;
                    m_EventFiringManager.InvalidateRegion (InvalidateRegion.InvalidateAll);
                }

                // The wizard's constraint is disposed on both the OK and the cancel path.
                wizard.Constraint.Dispose();

                // Restores the gizmo state saved in ShowWizard.
                m_CurrentWorkspace.PartGizmoEnabled = m_GizmoEnabledBeforeWizard;

                m_EventFiringManager.LockDisplay ();
                // Clearing the field inside the display lock lets OnEditMenuItemClick start
                // another edit.
                m_ConstraintInEdit = null;

                IProducerModelWindow parentWindow = m_ParentWindow as IProducerModelWindow;
                parentWindow.EndModelEdit();
                m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
                m_EventFiringManager.UnlockDisplay();
            }
        }

        /// <summary>
        /// Same commit or rollback as OnWizardFormClosed, for custom constraints edited in the
        /// palette; the handler detaches itself first.
        /// </summary>
        private void OnPaletteFormClosed(object sender, FormClosedEventArgs args)
        {
            ConstraintPalette paletteForm = sender as ConstraintPalette;
            Invariant.ObjectNotNull(paletteForm, "palette in ModelModeForm.OnPaletteFormClosed");
            Invariant.Check(m_ParentWindow is IProducerModelWindow,
                "cannot edit a constraint in configuration mode");

            paletteForm.FormClosed -= new FormClosedEventHandler(OnPaletteFormClosed);

            if (args.CloseReason == CloseReason.UserClosing)
            {
                if (paletteForm.DialogResult == DialogResult.OK)
                {
                    m_Context.ConstraintManager.EditConstraint(m_ConstraintInEdit, paletteForm.CurrentConstraint);
                    // On OK the saved visibility is applied to the palette's current constraint.
                    paletteForm.CurrentConstraint.Visible = m_EditingPreviousVisibility;
                    // Update lists that do not depend on display filters
                    FillContraintsTreeView();
                }
                else
                {
                    // Only the cancel path disposes the palette's constraint here.
                    paletteForm.CurrentConstraint.Dispose();

                    m_ConstraintInEdit.Visible = m_EditingPreviousVisibility;
                    m_ConstraintInEdit.Active = m_PreviousActiveState;
                    m_EventFiringManager.InvalidateRegion (InvalidateRegion.InvalidateAll);
                }

                m_EventFiringManager.LockDisplay ();
                m_ConstraintInEdit = null;

                IProducerModelWindow parentWindow = m_ParentWindow as IProducerModelWindow;
                parentWindow.EndModelEdit();
                m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
                m_EventFiringManager.UnlockDisplay();
            }
        }
        #endregion

        #region Event Hander

        // This connect the constraint with it's node in the tree
        // As well as updating the tooltip texts
        private void UpdateNodeIcon (TreeNode node)
        {
            // Picks the image from the constraint type and its Enabled flag and sets it for both
            // normal and selected states.
            IConstraint constraint = TreeNodeToConstraint (node);

            int enabledState = constraint.Enabled ? 
                (int)EnabledState.Enabled : (int)EnabledState.Disabled;

            // The value is replaced by every valid case; an unknown type fails the invariant.
            int typeIcon = 0; // To prevent warning
            switch (constraint.Type)
            {
                case ConstraintType.Animated:
                    typeIcon = (int)ConstraintTypeIcon.Animated;              
                    break;
                case ConstraintType.Bolt:
                    typeIcon = (int)ConstraintTypeIcon.Bolt;
                    break;
                case ConstraintType.Hinge:
                    typeIcon = (int)ConstraintTypeIcon.Hinge;
                    break;
                case ConstraintType.Movement:
                    typeIcon = (int)ConstraintTypeIcon.Movement;
                    break;
                case ConstraintType.Custom:
                    typeIcon = (int)ConstraintTypeIcon.Custom;
                    break;
                default:
                    Invariant.Check (false, "invalid constraint type");
                    break;
            }

            // For example, an enabled movement constraint gives 4 + 0 = 4, and a disabled animated
            // one gives 8 + 1 = 9, the last image.
            node.ImageIndex = node.SelectedImageIndex = typeIcon + enabledState;            
        }

        #endregion


        #region Events

        /// <summary>
        /// Disables the whole panel while the workspace has a constraint in edit and enables it
        /// again when that edit ends.
        /// </summary>
        private void OnEditingConstraintChanged(object sender, EventArgs unused)
        {
            Invariant.ObjectNotNull(m_CurrentWorkspace, "m_CurrentWorkspace");
            this.Enabled = (m_CurrentWorkspace.ConstraintInEdit == null); //disable while editing
        }

        #endregion
        #region IDispose

        /// <summary>
        /// Also clears every hub subscription and drops the manager, so a second Dispose call skips
        /// that step.
        /// </summary>
        protected override void Dispose ( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
      
            if (m_EventRegManager != null)
            {
                m_EventRegManager.ClearAllEvents();
                m_EventRegManager = null;
            }

            base.Dispose( disposing );
        }
        #endregion
        #region Component Designer generated code

        /// <summary>
        /// Designer-built layout; it wires every menu item, toolbar button, tree selection and
        /// menu-opening event to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConstraintsPanel));
            this.m_ConstraintsTreeView = new RallaLia.PKM.Framework.UserInterface.MultiSelectTreeView();
            this.m_ConstraintsContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_EnableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_DisableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_DisableMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.m_ShowConstraintMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_HideConstraintMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_HideConstraintMenuSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.m_EditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_DeleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ConstraintIconsList = new System.Windows.Forms.ImageList(this.components);
            this.m_ToolStrip = new System.Windows.Forms.ToolStrip();
            this.m_ShowAllButton = new System.Windows.Forms.ToolStripButton();
            this.m_ShowByPartButton = new System.Windows.Forms.ToolStripButton();
            this.m_CreateAnimationConstraintButton = new System.Windows.Forms.ToolStripButton();
            this.m_CreateBoltConstraintButton = new System.Windows.Forms.ToolStripButton();
            this.m_CreateHingeConstraintButton = new System.Windows.Forms.ToolStripButton();
            this.m_CreateLinearConstraintButton = new System.Windows.Forms.ToolStripButton();
            this.m_ConstraintsContextMenu.SuspendLayout();
            this.m_ToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ConstraintsTreeView
            // 
            this.m_ConstraintsTreeView.ContextMenuStrip = this.m_ConstraintsContextMenu;
            this.m_ConstraintsTreeView.CursorNode = null;
            resources.ApplyResources(this.m_ConstraintsTreeView, "m_ConstraintsTreeView");
            this.m_ConstraintsTreeView.ImageList = this.m_ConstraintIconsList;
            this.m_ConstraintsTreeView.MultiSelect = true;
            this.m_ConstraintsTreeView.Name = "m_ConstraintsTreeView";
            this.m_ConstraintsTreeView.ShowLines = false;
            this.m_ConstraintsTreeView.ShowPlusMinus = false;
            this.m_ConstraintsTreeView.ShowRootLines = false;
            this.m_ConstraintsTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnConstraintsTreeViewAfterSelect);
            // 
            // m_ConstraintsContextMenu
            // 
            this.m_ConstraintsContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_EnableMenuItem,
            this.m_DisableMenuItem,
            this.m_DisableMenuSeparator,
            this.m_ShowConstraintMenuItem,
            this.m_HideConstraintMenuItem,
            this.m_HideConstraintMenuSeparator,
            this.m_EditMenuItem,
            this.m_DeleteMenuItem});
            this.m_ConstraintsContextMenu.Name = "m_ConstraintsContextMenu";
            resources.ApplyResources(this.m_ConstraintsContextMenu, "m_ConstraintsContextMenu");
            this.m_ConstraintsContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnConstraintsContextMenuOpening);
            // 
            // m_EnableMenuItem
            // 
            this.m_EnableMenuItem.Name = "m_EnableMenuItem";
            resources.ApplyResources(this.m_EnableMenuItem, "m_EnableMenuItem");
            this.m_EnableMenuItem.Click += new System.EventHandler(this.OnEnableMenuItemClick);
            // 
            // m_DisableMenuItem
            // 
            this.m_DisableMenuItem.Name = "m_DisableMenuItem";
            resources.ApplyResources(this.m_DisableMenuItem, "m_DisableMenuItem");
            this.m_DisableMenuItem.Click += new System.EventHandler(this.OnDisableMenuItemClick);
            // 
            // m_DisableMenuSeparator
            // 
            this.m_DisableMenuSeparator.Name = "m_DisableMenuSeparator";
            resources.ApplyResources(this.m_DisableMenuSeparator, "m_DisableMenuSeparator");
            // 
            // m_ShowConstraintMenuItem
            // 
            this.m_ShowConstraintMenuItem.Name = "m_ShowConstraintMenuItem";
            resources.ApplyResources(this.m_ShowConstraintMenuItem, "m_ShowConstraintMenuItem");
            this.m_ShowConstraintMenuItem.Click += new System.EventHandler(this.OnShowConstraintMenuItemClick);
            // 
            // m_HideConstraintMenuItem
            // 
            this.m_HideConstraintMenuItem.Name = "m_HideConstraintMenuItem";
            resources.ApplyResources(this.m_HideConstraintMenuItem, "m_HideConstraintMenuItem");
            this.m_HideConstraintMenuItem.Click += new System.EventHandler(this.OnHideConstraintMenuItemClick);
            // 
            // m_HideConstraintMenuSeparator
            // 
            this.m_HideConstraintMenuSeparator.Name = "m_HideConstraintMenuSeparator";
            resources.ApplyResources(this.m_HideConstraintMenuSeparator, "m_HideConstraintMenuSeparator");
            // 
            // m_EditMenuItem
            // 
            this.m_EditMenuItem.Name = "m_EditMenuItem";
            resources.ApplyResources(this.m_EditMenuItem, "m_EditMenuItem");
            this.m_EditMenuItem.Click += new System.EventHandler(this.OnEditMenuItemClick);
            // 
            // m_DeleteMenuItem
            // 
            this.m_DeleteMenuItem.Name = "m_DeleteMenuItem";
            resources.ApplyResources(this.m_DeleteMenuItem, "m_DeleteMenuItem");
            this.m_DeleteMenuItem.Click += new System.EventHandler(this.OnDeleteMenuItemClick);
            // 
            // m_ConstraintIconsList
            // 
            this.m_ConstraintIconsList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.m_ConstraintIconsList, "m_ConstraintIconsList");
            this.m_ConstraintIconsList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_ToolStrip
            // 
            this.m_ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_ShowAllButton,
            this.m_ShowByPartButton,
            this.m_CreateAnimationConstraintButton,
            this.m_CreateBoltConstraintButton,
            this.m_CreateHingeConstraintButton,
            this.m_CreateLinearConstraintButton});
            resources.ApplyResources(this.m_ToolStrip, "m_ToolStrip");
            this.m_ToolStrip.Name = "m_ToolStrip";
            this.m_ToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_ToolStrip.Stretch = true;
            // 
            // m_ShowAllButton
            // 
            this.m_ShowAllButton.Checked = true;
            this.m_ShowAllButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_ShowAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ShowAllButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Filter_All;
            resources.ApplyResources(this.m_ShowAllButton, "m_ShowAllButton");
            this.m_ShowAllButton.Name = "m_ShowAllButton";
            this.m_ShowAllButton.Padding = new System.Windows.Forms.Padding(3);
            this.m_ShowAllButton.Click += new System.EventHandler(this.OnShowAllButtonClick);
            // 
            // m_ShowByPartButton
            // 
            this.m_ShowByPartButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ShowByPartButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Filter_Selected;
            resources.ApplyResources(this.m_ShowByPartButton, "m_ShowByPartButton");
            this.m_ShowByPartButton.Margin = new System.Windows.Forms.Padding(0, 1, 52, 2);
            this.m_ShowByPartButton.Name = "m_ShowByPartButton";
            this.m_ShowByPartButton.Padding = new System.Windows.Forms.Padding(3);
            this.m_ShowByPartButton.Click += new System.EventHandler(this.OnShowByPartsButtonClick);
            // 
            // m_CreateAnimationConstraintButton
            // 
            this.m_CreateAnimationConstraintButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_CreateAnimationConstraintButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Animated_Constraint;
            this.m_CreateAnimationConstraintButton.Name = "m_CreateAnimationConstraintButton";
            resources.ApplyResources(this.m_CreateAnimationConstraintButton, "m_CreateAnimationConstraintButton");
            this.m_CreateAnimationConstraintButton.Click += new System.EventHandler(this.OnCreateAnimationConstraintButtonClick);
            // 
            // m_CreateBoltConstraintButton
            // 
            this.m_CreateBoltConstraintButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_CreateBoltConstraintButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Bolt_Constraint;
            this.m_CreateBoltConstraintButton.Name = "m_CreateBoltConstraintButton";
            resources.ApplyResources(this.m_CreateBoltConstraintButton, "m_CreateBoltConstraintButton");
            this.m_CreateBoltConstraintButton.Click += new System.EventHandler(this.OnCreateBoltConstraintButtonClick);
            // 
            // m_CreateHingeConstraintButton
            // 
            this.m_CreateHingeConstraintButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_CreateHingeConstraintButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Hinge_Constraint;
            this.m_CreateHingeConstraintButton.Name = "m_CreateHingeConstraintButton";
            resources.ApplyResources(this.m_CreateHingeConstraintButton, "m_CreateHingeConstraintButton");
            this.m_CreateHingeConstraintButton.Click += new System.EventHandler(this.OnCreateHingeConstraintButtonClick);
            // 
            // m_CreateLinearConstraintButton
            // 
            this.m_CreateLinearConstraintButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_CreateLinearConstraintButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Linear_Movement_Constraint;
            this.m_CreateLinearConstraintButton.Name = "m_CreateLinearConstraintButton";
            resources.ApplyResources(this.m_CreateLinearConstraintButton, "m_CreateLinearConstraintButton");
            this.m_CreateLinearConstraintButton.Click += new System.EventHandler(this.OnCreateLinearConstraintButtonClick);
            // 
            // ConstraintsPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.m_ConstraintsTreeView);
            this.Controls.Add(this.m_ToolStrip);
            resources.ApplyResources(this, "$this");
            this.Name = "ConstraintsPanel";
            this.m_ConstraintsContextMenu.ResumeLayout(false);
            this.m_ToolStrip.ResumeLayout(false);
            this.m_ToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Gizmo state saved by ShowWizard and restored when the wizard closes.
        /// </summary>
        private bool m_GizmoEnabledBeforeWizard;
        /// <summary>
        /// Starts as All, matching m_ShowAllButton being checked in InitializeComponent.
        /// </summary>
        private ShowMode m_ConstraintShowMode = ShowMode.All;

        private System.ComponentModel.IContainer components;
        private MultiSelectTreeView m_ConstraintsTreeView;
        /// <summary>
        /// One entry for each node in the tree, and each key has one EnabledChanged subscription
        /// from this panel.
        /// </summary>
        private Dictionary<IConstraint, TreeNode> m_ConstraintsToTreeNodeMap =
            new Dictionary<IConstraint, TreeNode> ();

        private ToolStrip m_ToolStrip;
        private ToolStripButton m_ShowAllButton;
        private ToolStripButton m_ShowByPartButton;
        private ContextMenuStrip m_ConstraintsContextMenu;
        private ToolStripMenuItem m_EnableMenuItem;
        private ToolStripMenuItem m_DisableMenuItem;
        private ToolStripSeparator m_DisableMenuSeparator;
        private ToolStripMenuItem m_ShowConstraintMenuItem;
        private ToolStripMenuItem m_HideConstraintMenuItem;
        private ToolStripSeparator m_HideConstraintMenuSeparator;
        private ToolStripMenuItem m_EditMenuItem;
        private ToolStripMenuItem m_DeleteMenuItem;

        /// <summary>
        /// Visibility recorded when this panel disabled a constraint, consumed when it is
        /// re-enabled.
        /// </summary>
        private Dictionary<IConstraint, bool> m_DisabledConstraintPreviousVisibilityMap =
            new Dictionary<IConstraint, bool> ();
        private EventRegistrationManager m_EventRegManager;
     
        private EventFiringManager m_EventFiringManager;
        /// <summary>
        /// Null while no context is open; set by OnContextCreated and cleared by OnContextClosed.
        /// </summary>
        private IKnowledgeObjectContext m_Context;
        /// <summary>
        /// Non-null while a physical constraint is being edited, and the guard that blocks a second
        /// edit.
        /// </summary>
        private IConstraint m_ConstraintInEdit;
        private Workspace m_CurrentWorkspace;
        /// <summary>
        /// Visibility of the edited constraint before editing hid it.
        /// </summary>
        private bool m_EditingPreviousVisibility;
        /// <summary>
        /// Mode stored by SetProducerMode; RefreshConstraintButtons, RefreshContextMenu and the
        /// delete handler read it.
        /// </summary>
        private Modes m_CurrentMode;
        private ISession m_Session;
        private IProducerWindow m_ParentWindow;
        /// <summary>
        /// Active state of the edited constraint after snapping, restored on cancel.
        /// </summary>
        private bool m_PreviousActiveState;
        private bool m_HasCustomConstraint;

        private ToolStripButton m_CreateAnimationConstraintButton;
        private ToolStripButton m_CreateBoltConstraintButton;
        private ToolStripButton m_CreateHingeConstraintButton;
        private ToolStripButton m_CreateLinearConstraintButton;
        private RallaLia.PKM.JulietApplication.UserInterface.Windows.ModelFormEventBinder m_EventBinder;
        private ImageList m_ConstraintIconsList;

    }
}
