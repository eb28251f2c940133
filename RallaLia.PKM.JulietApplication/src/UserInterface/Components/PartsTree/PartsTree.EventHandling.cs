using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using ChangeMouseCursor = RallaLia.PKM.Framework.Events.ChangeMouseCursor;
using CalloutCreated = RallaLia.PKM.Framework.Events.CalloutCreated;
using CalloutDeleted = RallaLia.PKM.Framework.Events.CalloutDeleted;
using ConfigurationLoaded = RallaLia.PKM.Framework.Events.ConfigurationLoaded;
using ContextActivated = RallaLia.PKM.Framework.Events.ContextActivated;
using ContextClosed = RallaLia.PKM.Framework.Events.ContextClosed;
using DefaultAttachmentChanged = RallaLia.PKM.Framework.Events.DefaultAttachmentChanged;
using NodeNameChanged = RallaLia.PKM.Framework.Events.NodeNameChanged;
using NodeSelectionUpdated = RallaLia.PKM.Framework.Events.NodeSelectionUpdated;
using PartsDeleted = RallaLia.PKM.Framework.Events.PartsDeleted;
using PartsInserted = RallaLia.PKM.Framework.Events.PartsInserted;
using ResumeHandling = RallaLia.PKM.Framework.Events.ResumeHandling;
using SuspendHandling = RallaLia.PKM.Framework.Events.SuspendHandling;
using ToggleAllControls = RallaLia.PKM.Framework.Events.ToggleAllControls;
using UpdateLeftIcons = RallaLia.PKM.Framework.Events.UpdateLeftIcons;
using RallaLia.PKM.Framework.ObjectManagement;
using ChangePlayerState = RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.ChangePlayerState;
using RallaLia.PKM.Framework.UserInterface;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Windows;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.JulietApplication.Properties;
using RallaLia.PKM.JulietApplication.Resources.Icons;
using RallaLia.PKM.JulietApplication.UndoRedo.Attachments;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using RallaLia.Extensibility.Producer.UserInterfaces;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.PartsTree
{
    /// <summary>
    /// Parts Tree class that dispalys and manipulates the Parts structure.
    /// </summary>
    internal partial class PartsTree
    {
        #region Events

        /// <summary>
        /// Classes that raises normal and TreeviewautoCompute events 
        /// and supports Undo and Redo operations.
        /// </summary>
        private EventFiringManager m_EventManager;

        /// <summary>
        /// The event registration manager. This manages the registration of events 
        /// for this control with an event hub. The event hub is typically the 
        /// main workspace view where it takes care of all the major activities.
        /// </summary>
        private EventRegistrationManager m_EventRegistrationManager;

        #endregion Events

        #region Constants

        /// <summary>
        /// The size of the node icons for parts tree.
        /// </summary>
        private static readonly Size ImageSize = new Size(24, 12);

        /// <summary>
        /// The tag for the cross cursor mode.
        /// </summary>
        private static readonly string CrossCursorTag = "InsertPartsCrossHair";

        /// <summary>
        /// The warning message identifier for part name changes.
        /// </summary>
        private static readonly string PartNameChangeMessageId = 
            "PartNameChangeWarningDialog";

        /// <summary>
        /// The format string for attach to context menu items.
        /// </summary>
        private static readonly string AttachToFormatString = "{0}: {1}";

        /// <summary>
        /// The format string for the message that says how many parts are selected.
        /// </summary>
        private static readonly string NumberOfPartsSelected =
            "Parts selected: {0}";

        #endregion Constants

        #region Fields
        /// <summary>
        /// Is the animation playing.
        /// </summary>
        private bool m_IsAnimationPlaying;

        /// <summary>
        /// The number of times handling has been suspended (Suspend handling events
        /// can be re-entrant.)
        /// </summary>
        private int m_SuspendHandlingCount;

        /// <summary>
        /// The node that is being dragged over and is probably the drop
        /// target.
        /// </summary>
        private TreeNode m_NodeDraggedOver;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initialize the tree view and set up tree view propeties.
        /// </summary>
        public PartsTree()
        {
            // Designer setup must run first so the context menu and image list exist before the
            // properties below are applied.
            InitializeComponent();
			
            // Built before anything can call Reset or FillTree, which both assume the map exists.
            m_HierarchyNodeMap = new Dictionary<IHierarchyPartNode, TreeNode>();
            this.LabelEdit = true;
            this.MultiSelect = true;
            this.Sorted = true;
            // Stays disabled until a configuration is loaded; OnConfigurationLoaded enables it.
            this.Enabled = false;
        }

        #endregion Constructors

        #region Properties
        /// <summary>
        /// Gets the context menu for the tree view.
        /// </summary>
        internal ExtensibleContextMenuStrip TreeContextMenu
        {
            get { return m_PartContextMenu; }
        }

        /// <summary>
        /// Fires when available actions have changed.
        /// </summary>
        public event EventHandler AvailableActionsChanged;


        /// <summary>
        /// Throws if the control is not hosted directly in a PartsTreeExplorer, since the cast
        /// yields null and OwnerForm is then read from it.
        /// </summary>
        private MainFormBase ParentForm
        {
            get
            {
                return (Parent as PartsTreeExplorer).OwnerForm;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Registers for events that are raised by the view manager.
        /// </summary>
        /// <param name="eventHubKey">The event hub that raises the events.</param>
        public void RegisterForEventNotification(object eventHubKey)
        {
            //  clear the current registered events

            if (m_EventRegistrationManager != null)
            {
                // Old subscriptions are dropped first so handlers are not attached twice when
                // registering again, even for the same hub.
                m_EventRegistrationManager.ClearAllEvents();
            }

            // The firing manager is replaced on every registration, so events raised afterwards go
            // to the new hub.
            m_EventManager = new EventFiringManager(this, eventHubKey);

            m_EventRegistrationManager = new EventRegistrationManager(eventHubKey);

            m_EventRegistrationManager.ContextActivated +=
                new RallaLia.PKM.Framework.Events.ContextActivated.Delegate(OnContextActivated);
            m_EventRegistrationManager.ConfigurationLoaded +=
                new RallaLia.PKM.Framework.Events.ConfigurationLoaded.Delegate(OnConfigurationLoaded);
            m_EventRegistrationManager.ContextClosed +=
                new RallaLia.PKM.Framework.Events.ContextClosed.Delegate(OnContextClosed);
            m_EventRegistrationManager.NodeSelectionUpdated +=
                new RallaLia.PKM.Framework.Events.NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated);
            m_EventRegistrationManager.PartsDeleted +=
                new RallaLia.PKM.Framework.Events.PartsDeleted.Delegate(OnPartsDeleted);
            m_EventRegistrationManager.PartsInserted +=
                new RallaLia.PKM.Framework.Events.PartsInserted.Delegate(OnPartsInserted);
            m_EventRegistrationManager.DefaultAttachmentChanged +=
                new RallaLia.PKM.Framework.Events.DefaultAttachmentChanged.Delegate(OnDefaultAttachmentChanged);
            m_EventRegistrationManager.UpdateLeftIcons +=
                new RallaLia.PKM.Framework.Events.UpdateLeftIcons.Delegate(this.OnUpdateLeftIcons);
            m_EventRegistrationManager.SuspendHandling +=
                new RallaLia.PKM.Framework.Events.SuspendHandling.Delegate(this.OnSuspendHandling);
            m_EventRegistrationManager.ResumeHandling +=
                new RallaLia.PKM.Framework.Events.ResumeHandling.Delegate(this.OnResumeHandling);
            m_EventRegistrationManager.ToggleAllControls +=
                new RallaLia.PKM.Framework.Events.ToggleAllControls.Delegate(this.OnToggleAllControls);
            m_EventRegistrationManager.NodeNameChanged +=
                new RallaLia.PKM.Framework.Events.NodeNameChanged.Delegate(this.OnNodeNameChanged);
            m_EventRegistrationManager.ChangeMouseCursor +=
                new RallaLia.PKM.Framework.Events.ChangeMouseCursor.Delegate(this.OnChangeCursor);
            m_EventRegistrationManager.CalloutCreated +=
                new RallaLia.PKM.Framework.Events.CalloutCreated.Delegate(this.OnCalloutCreated);
            m_EventRegistrationManager.CalloutDeleted +=
                new RallaLia.PKM.Framework.Events.CalloutDeleted.Delegate(this.OnCalloutDeleted);
            m_EventRegistrationManager.ChangePlayerState +=
                new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.ChangePlayerState.Delegate(
                    this.OnPlayerStateChange);
        }

        /// <summary>
        /// Deregisters from events that are raised on the specified event hub.
        /// </summary>
        /// <param name="eventHubKey">Event hub</param>
        public void UnregisterForEventNotification(object eventHubKey)
        {
            // Safe to call repeatedly; the second call finds a null manager and does nothing. The
            // firing manager is kept.
            if (m_EventRegistrationManager != null)
            {
                m_EventRegistrationManager.ClearAllEvents();
                m_EventRegistrationManager = null;
            }
        }

        #region Event Handlers


        #region Win32 Event Handlers

        /// <summary>
        /// Handles the invalidation event of the tree view.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            // make sure that the tree view is not displayed blank
            // update count is only updated if the tree is already
            // blank when an update is done.
            if (m_UpdateCount <= 0)
            {
                // Clamps a negative count back to zero, so unbalanced decrements elsewhere cannot
                // leave the count below zero.
                m_UpdateCount = 0;
            }

            base.OnInvalidated(e);
        }

        /// <summary>
        /// Window procedure that overrides the default one.
        /// </summary>
        /// <param name="m">The window message.</param>
        protected override void WndProc(ref Message m)
        {
            // Dropping WM_KILLFOCUS keeps the control from processing focus loss, so selected
            // nodes keep their focused highlight after focus moves away.
            if (m.Msg != Constants.WM_KILLFOCUS)
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Fired when the handle of the tree view is created.
        /// </summary>
        /// <param name="e">The event argument.</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            // The base call must come first so the native handle exists before the message is sent
            // to it.
            base.OnHandleCreated(e);

            // This is a fix for a treenodes loosing their highlighted
            // appearnance when deselected.

            Message msg = new Message();
            // Sending WM_SETFOCUS straight to the default window procedure makes the native tree
            // draw selection as focused from the start without actually taking focus.
            msg.HWnd = this.Handle;
            msg.Msg = Constants.WM_SETFOCUS;
            this.DefWndProc(ref msg);
        }

        /// <summary>
        /// Handles the selection changed event of the part tree draws the layout for
        /// the selected parts.
        /// </summary>
        /// <param name="args">The tree view event argument.</param>
        protected override void OnSelectionChanged(TreeViewEventArgs args)
        {
            // Unknown actions come from programmatic selection, such as UpdateSelection; pushing
            // those back into the context would loop and record spurious undo steps.
            if (args.Action != TreeViewAction.Unknown)
            {
                ApplyTreeNodeSelection();
            }

            base.OnSelectionChanged(args);
        }

        /// <summary>
        /// Fired before the label edit state.
        /// </summary>
        /// <param name="e">The event argument.</param>
        protected override void OnBeforeLabelEdit(
            NodeLabelEditEventArgs e)
        {
            // Renaming is blocked while the model is being edited, and for any selection of more
            // than one node.
            if (ParentForm is ModelModeForm
                && (ParentForm as ModelModeForm).IsModelInEdit == true)
            {
                // Disable renaming in while in insert mode
                e.CancelEdit = true;
            }

            if (this.GetSelectedNodesCount() > 1)
            {
                // Disable renaming when multiple parts are selected
                e.CancelEdit = true;
            }

            base.OnBeforeLabelEdit(e);
        }

        /// <summary>
        /// Handles the after label edit event.
        /// </summary>
        /// <param name="args">The event argument for the after label edit event.</param>
        protected override void OnAfterLabelEdit(
            NodeLabelEditEventArgs args)
        {
            // A null label means the user cancelled or left the text unchanged, so there is
            // nothing to apply.
            if (args.Node == null || args.Label == null)
            {
                base.OnAfterLabelEdit(args);
                return;
            }

            string nodeNameAfter = args.Label;
            string nodeNameBefore = args.Node.Text;

            // The new text is shown at once so the node does not flicker back to the old name
            // while the confirmation dialog is open.
            args.Node.Text = nodeNameAfter;

            // Read before the checks below because it throws if the node carries no part node.
            IHierarchyPartNode treeNodeTag = GetTreeNodeTag(args.Node);

            // Cancel the edit to avoid display errors.
            // The edit will be resumed later.
            args.CancelEdit = true;
            // CancelEdit stops the control from committing the label itself; the text is set by
            // hand below only once the name is accepted.
            base.OnAfterLabelEdit(args);

            // A whitespace-only name is rejected and the old text is restored; the model name is
            // never touched.
            if (nodeNameAfter.Trim() == String.Empty)
            {
                string message = ErrorMessages.BlankPartNameMessage;
                ShowMessage(message);
                args.Node.Text = nodeNameBefore;
                return;
            }
            else if (nodeNameAfter != treeNodeTag.Name)
            {
                // The dialog can be suppressed by the user through its message id, in which case
                // Yes is returned by default.
                DialogResult result = ShowConfirmMessageBox(
                    WarningMessages.PartNameChangeMessage, 
                    PartNameChangeMessageId);

                // If the typed text equals the current model name, neither branch runs and the
                // node keeps the text set above.
                if (result == DialogResult.Yes)
                {
                    args.Node.BeginEdit();
                    // Setting Name raises NodeNameChanged, which rewrites the node text from the
                    // model.
                    treeNodeTag.Name = nodeNameAfter;
                    args.Node.EndEdit(true);
                    args.Node.EnsureVisible();
                }
                else
                {
                    args.Node.Text = nodeNameBefore;
                }
            }
        }

        /// <summary>
        /// Selection is always cancelled here and then driven through the context, so the visible
        /// selection only follows what the selection controller accepts.
        /// </summary>
        protected override void OnUserSelectionChanging(
            NodeSelectionEventArgs args)
        {
            // We have conrol over what gets selected
            args.Cancel = true;

            base.OnUserSelectionChanging(args);

            // If a no-select action is taking place, we should
            // clear the selection
            bool controlSelected = (ModifierKeys & Keys.Control) == Keys.Control;
            bool shiftSelected = (ModifierKeys & Keys.Shift) == Keys.Shift;

            // Compound or range select is taking place
            if (shiftSelected)
            {
                // Shift keeps the range the control computed, then pushes the whole tree selection
                // into the context at once.
                SelectNodes(args.NewSelection, false);
                ApplyTreeNodeSelection();
            }
            // If no nodes are selected and this is a nomral mouse select
            // we just clear the selection
            else if (controlSelected == false && args.NewSelection.Count == 0)
            {
                // Clearing the selection is recorded as one undoable step, with the state captured
                // before and after.
                m_EventManager.SetUndoBeforeAction(
                    UndoRedoType.SelectAction,
                    new UndoableActionArgs(m_Context));
                
                m_Context.SelectionController.DeselectAll();
                
                m_EventManager.SetUndoAfterAction(
                    UndoRedoType.SelectAction,
                    new UndoableActionArgs(m_Context));
                
                m_EventManager.RefreshUserInterface();
            }
            // The new selection has changed, but this can be a compound select
            // as well as normal. Either we have highlighted a node (new selection)
            // or we have non-highlighted a node (unapply what is in the selected
            // node collection but not in the new selection).
            else
            {
                // The new selection minus nodes already selected leaves what was just clicked; the
                // old selection minus the new one leaves what was just unselected.
                List<TreeNode> newlySelectNodes =
                    new List<TreeNode>(args.NewSelection);
                List<TreeNode> newlyDeselectedNodes =
                    new List<TreeNode>(this.SelectedNodes);
                
                newlySelectNodes.RemoveAll(
                    delegate(TreeNode node) { return node.IsSelected; });

                newlyDeselectedNodes.RemoveAll(
                    delegate(TreeNode node) { return args.NewSelection.Contains(node); });

                // A plain or Ctrl click can change at most one node, so more than one newly
                // selected node means the control behaved unexpectedly.
                Invariant.Check(newlySelectNodes.Count <= 1,
                    "Normal or control select should only highlight 1 or 0 nodes");

                if (newlySelectNodes.Count == 1)
                {
                    // Adding a node takes priority; a deselected node is only applied when nothing
                    // was newly selected.
                    ApplyHierarchySelect(newlySelectNodes[0], controlSelected);
                }
                else if (newlyDeselectedNodes.Count == 1)
                {
                    ApplyHierarchySelect(newlyDeselectedNodes[0], controlSelected);
                }
            }

            //This can cause a status bar change
            m_EventManager.UpdateStatusBar(
                String.Format(NumberOfPartsSelected,
                    m_Context.HierarchyRoot.Collect(
                        NodeCollector.Selector.SelectedNodes
                        & NodeCollector.Selector.PartNodes).Count.ToString()));
        }

        /// <summary>
        /// Handles fired event when mouse leaves control in a drag operation.
        /// </summary>
        /// <param name="e">The event argument.</param>
        protected override void OnDragLeave(EventArgs e)
        {
            
            // Dropping the hover target before repainting removes the drop highlight when the drag
            // leaves the control.
            m_NodeDraggedOver = null;
            SetNodesAppearances();
            base.OnDragLeave(e);
        }

        /// <summary>
        /// Handles fired event when mouse enters control in a drag operation.
        /// </summary>
        /// <param name="drgevent">The event argument.</param>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            
            // Only drags carrying a context, over a model form that is not in edit mode, are
            // accepted; otherwise the effect is left unchanged.
            if (ParentForm != null
                && ParentForm is ModelModeForm
                && drgevent.Data.GetDataPresent(typeof(KnowledgeObjectContext))
                && (ParentForm as ModelModeForm).IsModelInEdit == false)
            {
                // Retain the type of data
                drgevent.Effect = DragDropEffects.Move;
                
                // Store the part nodes as the dragged data only if not already present
                // in the drag data.
                if (!drgevent.Data.GetDataPresent(typeof(IHierarchyNodeCollection)))
                {
                    // Drags from elsewhere get the explicitly selected nodes attached, so a later
                    // drop has a node collection to read.
                    IHierarchyNodeCollection draggedNodes = 
                            new HierarchyNodeCollection();
                    
                    foreach (IHierarchyPartNode partNode in
                        m_Context.HierarchyRoot.Enumerate(
                            SelectionController.ExplicitlySelectedNodes))
                    {
                        draggedNodes.Add(partNode as IHierarchyNode);
                    }

                    drgevent.Data.SetData(draggedNodes);
                }
            }

            base.OnDragEnter(drgevent);
        }

        /// <summary>
        /// Handles the item drag event for Part tree view.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            
            // Only left-button drags of a tree node start a move.
            if (e.Item is TreeNode && e.Button == MouseButtons.Left)
            {
                // Create HierarchyNodeCollection and insert dragged node
                HierarchyNodeCollection draggedNode = 
                    new HierarchyNodeCollection();
                
                // Only insert explicitly selected nodes in the drag and drop collection.
                foreach (IHierarchyPartNode partNode in
                    m_Context.HierarchyRoot.Enumerate(
                        NodeCollector.Selector.PartNodes 
                        & NodeCollector.Selector.SelectedNodes))
                {
                    // The collection holds every selected part node, not just the dragged item.
                    draggedNode.Add(partNode);
                }

                // Exceptional cane where parts are not selected when item is dragged.
                // The dragged item may be a detached part.
                if (draggedNode.Count > 0)
                {
                    // Call DoDragDrop on the current tree view 
                    DoDragDrop(draggedNode, DragDropEffects.Move); 
                }
            }

            // The base handler runs after DoDragDrop returns, which happens only once the whole
            // drag has ended.
            base.OnItemDrag(e);
        }

        /// <summary>
        /// Handles the drag over event for Part tree view.
        /// </summary>
        /// <param name="drgevent">The event arguments.</param>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            // Get the TreeNode at the current mouse position.
            Point pt = base.PointToClient(new Point(drgevent.X, drgevent.Y));
            // HitTest takes client coordinates, while drag events report screen coordinates, hence
            // the conversion above.
            TreeNode nodeDraggedOver = HitTest(pt).Node;

            // Nothing can be dropped where there is no node.
            if (nodeDraggedOver == null)
            {
                // The hover target is cleared so no stale drop highlight remains over empty space.
                drgevent.Effect = DragDropEffects.None;
                m_NodeDraggedOver = null;
                SetNodesAppearances();
                base.OnDragOver(drgevent);
                return;
            }

            // Ensure that the previous and next nodes are visible
            if (nodeDraggedOver.PrevVisibleNode != null 
                && nodeDraggedOver.PrevVisibleNode.IsVisible == false)
            {
                // Revealing the neighbours scrolls the tree while the user drags near its top or
                // bottom edge.
                nodeDraggedOver.PrevVisibleNode.EnsureVisible();
            }
            if (nodeDraggedOver.NextVisibleNode != null 
                && nodeDraggedOver.NextVisibleNode.IsVisible == false)
            {
                nodeDraggedOver.NextVisibleNode.EnsureVisible();
            }

            // Get the HierarchyNodeCollection
            HierarchyNodeCollection nodesToMove = 
                (HierarchyNodeCollection) drgevent.Data.GetData(
                    typeof(HierarchyNodeCollection));
            
            // Throws if the hovered node has no part node in its Tag.
            IHierarchyPartNode treeNodeToDragDroppedOver =
                GetTreeNodeTag(nodeDraggedOver);

            // Retain the type of data
            drgevent.Effect = DragDropEffects.Move;

            // If node being dragged over is different from the last node dragged over
            // reset the attachment appearence to default foreground and background
            // and set the new node that is being dragged over to selected.
            // The active attachment undergoes a cannabalize algorithm and the highlight
            // gets added to the real, selected node.
            if (nodeDraggedOver != m_NodeDraggedOver)
            {
                // Checks run only when the hovered node changes, so an effect set to None stays in
                // force while the cursor remains over the same node.
                m_NodeDraggedOver = nodeDraggedOver;

                bool allow = true;

                // If control is in cross cursor mode or the dragged over node is same
                // as the node being dragged,
                // prevent drag and drop
                if (ParentForm is ConfigurationModeForm
                    || (ParentForm as ModelModeForm).IsModelInEdit
                    || nodesToMove == null)
                {
                    drgevent.Effect = DragDropEffects.None;
                    m_NodeDraggedOver = null;
                    SetNodesAppearances();
                    base.OnDragOver(drgevent);
                    return;
                }

                // Check if the node to drag over is a child of the node(s) being dragged
                // or if the node that is dragged over is the same as
                // the source node.
                // If the drop target is the root node, that is also not allowed.
                foreach (IHierarchyPartNode nodeBeingDragged in nodesToMove.Values)
                {
                    // The second argument is taken to include all nodes attached under the dragged
                    // part, so a part cannot be dropped onto its own descendants.
                    IList<IWorkspaceObject> attachedPart =
                            m_Context.ActiveConfiguration.Workspace
                                .PrimaryAttachRelationships
                                .GetAttachedNodes(
                                    nodeBeingDragged.Part, true);

                    // Dropping onto itself, onto one of its descendants, or dragging the base part
                    // itself is refused.
                    if (attachedPart.Contains(treeNodeToDragDroppedOver.Part)
                        || nodeBeingDragged == treeNodeToDragDroppedOver
                        || nodeBeingDragged == GetRootNode())
                    {
                        allow = false;
                        break;
                    }
                }
                if (allow)
                {
                    drgevent.Effect = DragDropEffects.Move;
                }
                else
                {
                    drgevent.Effect = DragDropEffects.None;
                    // Clearing the target stops the refused node from being highlighted as a drop
                    // target.
                    m_NodeDraggedOver = null;
                }

                SetNodesAppearances();
            }

            base.OnDragOver(drgevent);
        }

        /// <summary>
        /// Handles the drag drop event for Part tree view.
        /// </summary>
        /// <param name="drgevent">The event arguments.</param>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            // HitTest takes client coordinates, while drag events report screen coordinates, hence
            // the conversion above.
            Point pt = base.PointToClient(new Point(drgevent.X, drgevent.Y));
            TreeNode nodeDroppedOver = HitTest(pt).Node;

            m_NodeDraggedOver = null;

            // Get the HierarchyNodeCollection
            if (!drgevent.Data.GetDataPresent(typeof(HierarchyNodeCollection))
                || !(ParentForm is ModelModeForm)
                || (ParentForm as ModelModeForm).IsModelInEdit
                || nodeDroppedOver == null)
            {
                // Any failed condition restores node appearance and ends without moving anything.
                SetNodesAppearances();
                m_NodeDraggedOver = null;
                base.OnDragDrop(drgevent);
                return;
            }

            // Reads the collection set by OnItemDrag or OnDragEnter; the refusal rules from
            // OnDragOver are not repeated here.
            HierarchyNodeCollection nodesToMove =
                (HierarchyNodeCollection)drgevent.Data.GetData(
                    typeof(HierarchyNodeCollection));

            IHierarchyPartNode treeNodeToDragDroppedOver =
                GetTreeNodeTag(nodeDroppedOver);

            // Display and tree updates are frozen around the move so both redraw once, after the
            // attachment change and its events.
            m_Context.Display.LockDisplay();
            this.BeginUpdate();

            MoveNodes(nodesToMove, treeNodeToDragDroppedOver);

            this.EndUpdate();
            m_Context.Display.UnlockDisplay();
            m_Context.Display.Invalidate();

            SetNodesAppearances();
            base.OnDragDrop(drgevent);
            // The move is already on the undo stack by now, so the refresh shows the final state.
            m_EventManager.RefreshUserInterface();

            // Note: nodeDragAndDropCollection might have only one node, since dragging
            // may have selected other parts only temporarily. Select and perform
            // "EnsureVisible" for the visible dragged node alone.
            foreach (IHierarchyPartNode partNode in nodesToMove.Values)
            {
                // Only the first dragged node is scrolled into view; throws if the move left it
                // out of the map.
                TreeNode visibilityNode = m_HierarchyNodeMap[partNode];
                visibilityNode.EnsureVisible();
                break;
            }
        }

        #endregion Win32 Event Handlers

        #endregion Event Handlers

        #region Methods
        #region Menu Bar Controller

        /// <summary>
        /// Handles the show all Callouts menu item click event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnShowCalloutsMenuItemClick(object sender, EventArgs e)
        {
            // Handling is suspended so selection events raised by the change do not rebuild the
            // tree mid-operation; it must be resumed in the same order.
            m_EventManager.LockDisplay();
            m_EventManager.SuspendHandling();

            // get the list of callouts for undo

            CalloutCollection calloutsAffected = new CalloutCollection();
            // This collection holds every selected node, branches included; only the part nodes
            // below feed the undo data.
            ICollection partNodes = m_Context.HierarchyRoot.Collect(
                      NodeCollector.Selector.SelectedNodes).Values;
            foreach (IHierarchyPartNode selectedPartNode 
                in m_Context.HierarchyRoot.Enumerate(
                NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes))
            {
                // The callouts of all selected parts are recorded so undo can restore their
                // visibility.
                foreach (Callout childCallout in selectedPartNode.Details.Callouts)
                {
                    calloutsAffected.Add(childCallout);
                }
            }

            // store the undo data

            m_EventManager.SetUndoBeforeAction(
                UndoRedoType.SetVisibilityOfCalloutsAction,
                new UndoableActionArgs(m_Context, calloutsAffected, true));

            // execute the action

            m_EventManager.ShowPartCallouts(partNodes, true);
            UpdateAllIcons();
            m_EventManager.UnlockDisplay();
            m_EventManager.ResumeHandling();
            m_EventManager.RefreshUserInterface();

        }

        /// <summary>
        /// Handles the hide all Callouts menu item click event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnHideCalloutsMenuItemClick(object sender, EventArgs e)
        {
            m_EventManager.LockDisplay();
            m_EventManager.SuspendHandling();

            // get the list of Callouts for undo

            CalloutCollection calloutsAffected = new CalloutCollection();
            // This collection holds every selected node, branches included; only the part nodes
            // below feed the undo data.
            ICollection partNodes =
                        m_Context.HierarchyRoot.Collect(
                        NodeCollector.Selector.SelectedNodes).Values;
            foreach (HierarchyNodeBase selectedPartNode
                in m_Context.HierarchyRoot.Enumerate(
                NodeCollector.Selector.SelectedNodes
                & NodeCollector.Selector.PartNodes))
            {
                // The callouts of all selected parts are recorded so undo can restore their
                // visibility.
                foreach (Callout childCallout in selectedPartNode.Details.Callouts)
                {
                    calloutsAffected.Add(childCallout);
                }
            }

            // store the undo data

            m_EventManager.SetUndoBeforeAction(
                UndoRedoType.SetVisibilityOfCalloutsAction,
                new UndoableActionArgs(m_Context, calloutsAffected, false));

            // execute the action

            m_EventManager.ShowPartCallouts(partNodes, false);
            UpdateAllIcons();
            m_EventManager.UnlockDisplay();
            m_EventManager.ResumeHandling();
            m_EventManager.RefreshUserInterface();
        }

        /// <summary>
        /// Handles Line Drawing menu item click.
        /// </summary>
        /// <param name="sender">Object that sends the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnLineDrawingMenuItemClick(object sender, EventArgs e)
        {
            // Turning line drawing on or off also leaves close-up, isolated and ghost views, since
            // these states are cleared whatever the current one is.
            KnowledgeObjectContextState newState = m_Context.CurrentState;
            newState &= ~(KnowledgeObjectContextState.InCloseUpView);
            newState &= ~(KnowledgeObjectContextState.InIsolatedView);
            newState &= ~(KnowledgeObjectContextState.InGhostView);

            if (m_Context.IsInLineDrawingView)
            {
                newState &= ~(KnowledgeObjectContextState.InLineDrawingView);
            }
            else
            {
                newState |= KnowledgeObjectContextState.InLineDrawingView;
            }

            m_Context.CurrentState = newState;
            m_EventManager.RefreshUserInterface();
        }

        #endregion

        #region Event Raisers

        #region Win32 Event Handlers

        /// <summary>
        /// Handles the node mouse click event for Part tree view.
        /// When the right button is clicked, context Menu is displayed
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            // The base handler runs first so selection handling has finished before the menu is
            // prepared.
            base.OnNodeMouseClick(e);

            // Determine which parts of the node were hit, if none 
            // of the to the right, return
            TreeViewHitTestInfo hitInfo = HitTest(e.Location);
            // Clicks on the expander, the indent or blank space are ignored; only the label or
            // icon opens the menu or completes the selection.
            if (hitInfo.Node == null
                || (hitInfo.Location != TreeViewHitTestLocations.Label
                    && hitInfo.Location != TreeViewHitTestLocations.Image))
            {
                return;
            }

            if (e.Button == MouseButtons.Right)
            {
                // Popup the ContextMenu
                PreparePartContextMenu();
                m_PartContextMenu.Show(this, e.Location);
            }
            else if (e.Button == MouseButtons.Left)
            {
                // Commits the selection built during the mouse press.
                m_Context.SelectionController.CompleteSelection();
                
            }
        }

        /// <summary>
        /// Handles the drop down click event for situation display.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnContextMenuItemClick(object sender, EventArgs e)
        {
            // Turning context view on or off also leaves close-up, isolated and ghost views, since
            // these states are cleared whatever the current one is.
            KnowledgeObjectContextState newState = m_Context.CurrentState;
            newState &= ~(KnowledgeObjectContextState.InCloseUpView);
            newState &= ~(KnowledgeObjectContextState.InIsolatedView);
            newState &= ~(KnowledgeObjectContextState.InGhostView);

            if (m_Context.IsInContextView)
            {
                newState &= ~(KnowledgeObjectContextState.InContextView);
            }
            else
            {
                newState |= KnowledgeObjectContextState.InContextView;
            }

            m_Context.CurrentState = newState;
            m_EventManager.RefreshUserInterface();
        }

        /// <summary>
        /// Handles the attach menu item click event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnAttachMenuItemClick(object sender, EventArgs e)
        {
            m_EventManager.ChangeMouseCursor(Cursors.WaitCursor);

            // Only selected part nodes are attached; selected branches are left out.
            IHierarchyNodeCollection nodesToAttach = 
                m_Context.HierarchyRoot.Collect(
                    NodeCollector.Selector.SelectedNodes 
                    & NodeCollector.Selector.PartNodes);
            
            AttachPartsAction action = new AttachPartsAction(m_Context, nodesToAttach);

            // Commit runs before the push, so only an action that did not throw lands on the undo
            // stack.
            action.Commit();
            ParentForm.SessionManager.UndoRedoStack.Push(action);

            m_EventManager.ChangeMouseCursor(Cursors.Default);
            // Marks the context modified, then refreshes so the tree shows the new attachments.
            m_EventManager.ContextModified(m_Context, true);
            m_EventManager.RefreshUserInterface();
        }

        /// <summary>
        /// Handles the set as root clicked event for Part tree view.
        /// The selected node is set as the root, changes the appearance of the
        /// tree and initiates a database call to update the hierarchy.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnSetAsRootClicked(object sender, EventArgs e)
        {
            // The current base part is captured before any change so undo can restore it.
            IWorkspaceObject oldBasePart = m_Context.GetBasePart();
            ICollection partNodes =
                        m_Context.HierarchyRoot.Collect(
                        NodeCollector.Selector.SelectedNodes
                        & NodeCollector.Selector.PartNodes).Values;
            IHierarchyPartNode selectedPart = null;
            // Only the first selected part is used; the menu item is enabled only for a single
            // selection.
            foreach (IHierarchyPartNode partNode in partNodes)
            {
                selectedPart = partNode;
                break;
            }
            Invariant.ObjectNotNull(selectedPart, "No part is selected.");

            // A classified part cannot become the root.
            if (selectedPart.Part.IsClassified)
            {
                ShowMessage(
                    JulietApplicationStrings
                        .PartTypedAndSetAsRootConflict);
                return;
            }

            // A part with more than one attach relationship as a child cannot become the root.
            if (m_Context.AttachRelationships
                .GetAttachRelationshipsForChild(
                    selectedPart.Part).Count > 1)
            {
                ShowMessage(
                    JulietApplicationStrings
                        .AdditionalAttachmentAndSetAsRootConflict);
                return;
            }

            IWorkspaceObject selectedPartObject = selectedPart.Part;

            // store undo information
            SetAsRootAction action = 
                        new SetAsRootAction(
                                m_Context, 
                                oldBasePart, 
                                selectedPartObject);

            // perform the action
            action.Commit();

            //  save for undo later
            ParentForm.SessionManager.UndoRedoStack.Push(action);
        }

        /// <summary>
        /// Handles the context show all menu item click event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnShowMenuItemClick(object sender, EventArgs e)
        {
            m_Context.MakeVisible();
            m_EventManager.RefreshUserInterface();
        }

        /// <summary>
        /// Handles the context hide all menu item click event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnHideMenuItemClick(object sender, EventArgs e)
        {
            m_Context.MakeInvisible();
            m_EventManager.RefreshUserInterface();
        }

        /// <summary>
        /// Handles the show and hide toggle context menu item click event.
        /// If the majority of the nodes are hidden, all nodes shown is passed to the
        /// KnowledgeObjectContext. Otherwise all nodes hidden is passed to the 
        /// KnowledgeObjectContext.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnShowHideToggleMenuItemClick(object sender, EventArgs e)
        {
            m_Context.ToggleVisible();
            m_EventManager.RefreshUserInterface();
        }

        #endregion Win32 Event Handlers



        /// <summary>
        /// Moves group of nodes under a target node.
        /// </summary>
        /// <param name="nodesToMove">Group of nodes being reordered.</param>
        /// <param name="targetNode">Node to which the group will be attached.</param>
        private void MoveNodes(
            IHierarchyNodeCollection nodesToMove, 
            IHierarchyPartNode targetNode)
        {
            // Every node in the collection must be a part node; the conversion below casts each
            // one.
            Precondition.ArgumentNotNull(nodesToMove, "nodesToMove");
            Precondition.ArgumentNotNull(targetNode, "tartgetNode");

            // The part nodes are being dragged, we need to user the first part node.           
            ChangeDefaultAttachmentAction action =
                        new ChangeDefaultAttachmentAction(
                            m_Context,
                            targetNode.Part,
                            GetWorkspaceObjectsFromNodes(nodesToMove.Values));

            action.Commit();

            ParentForm.SessionManager.UndoRedoStack.Push(action);
        }

        /// <summary>
        /// Updates all the icons for the parts.
        /// </summary>
        private void UpdateAllIcons()
        {
            Precondition.ObjectNotNull(m_HierarchyNodeMap, "m_HierarchyNodeMap");

            // Callout and link overlays are drawn only in configuration mode.
            bool isInConfigMode = this.ParentForm is ConfigurationModeForm;
            foreach (TreeNode nodeToUpdate in m_HierarchyNodeMap.Values)
            {
                UpdateNodeIcon(nodeToUpdate, isInConfigMode);
            }
        }

        /// <summary>
        /// Updates the icon for the tree view node.
        /// </summary>
        /// <param name="nodeToUpdate">The tree node to update.</param>
        /// <param name="includeCalloutsAndLinks">if set to <c>true</c> the 
        /// icons should include
        /// callout and link information.</param>
        private void UpdateNodeIcon(TreeNode nodeToUpdate, bool includeCalloutsAndLinks)
        {
            // The enum value doubles as the image index, matching the order in which GetIconsList
            // adds images.
            int currentIconState = (int)GetNodeIconState(
                                            GetTreeNodeTag(nodeToUpdate),
                                            includeCalloutsAndLinks);

            // Assigning only on change avoids repainting every node on each refresh.
            if (nodeToUpdate.ImageIndex != currentIconState
                || nodeToUpdate.SelectedImageIndex != currentIconState)
            {
                nodeToUpdate.ImageIndex = nodeToUpdate.SelectedImageIndex
                                            = currentIconState;
            }
        }

        /// <summary>
        /// Handles the callout created event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="RallaLia.PKM.Framework.Events.CalloutCreated.Arguments"/> instance containing the event data.</param>
        private void OnCalloutCreated(object sender, RallaLia.PKM.Framework.Events.CalloutCreated.Arguments args)
        {
            UpdateCalloutIcon(args.ValueObject.Node);
        }

        /// <summary>
        /// Updates the callout icon for the specified node.
        /// </summary>
        /// <param name="node">Node to update.</param>
        private void UpdateCalloutIcon(IHierarchyNode node)
        {
            // Callout icons are only refreshed in configuration mode, for nodes that are currently
            // shown.
            if (m_Context != null
                && ParentForm is ConfigurationModeForm
                && node is IHierarchyPartNode)
            {
                IHierarchyPartNode partNode = node as IHierarchyPartNode;
                if (m_HierarchyNodeMap.ContainsKey(partNode))
                {
                    TreeNode calloutUiNode = m_HierarchyNodeMap[partNode];

                    Invariant.ObjectNotNull(calloutUiNode, "calloutUiNode");

                    UpdateNodeIcon(calloutUiNode, 
                        this.ParentForm is ConfigurationModeForm);
                }
            }
        }

        /// <summary>
        /// Handles the callout deleted event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="RallaLia.PKM.Framework.Events.CalloutDeleted.Arguments"/> instance containing the event data.</param>
        private void OnCalloutDeleted(object sender, RallaLia.PKM.Framework.Events.CalloutDeleted.Arguments args)
        {
            UpdateCalloutIcon(args.ValueObject.Node);
        }

        /// <summary>
        /// Gets the node icon state.
        /// </summary>
        /// <param name="node">The node to get the state for.</param>
        /// <returns>The icon state for the specified node.</returns>
        private NodeIconState GetNodeIconState(IHierarchyPartNode node,
                                                bool includeCalloutsAndLinks)
        {
            Precondition.ObjectNotNull(node, "node");

            // With no context, every node shows the plain icon.
            if (m_Context == null)
            {
                return NodeIconState.None;
            }

            NodeIconState iconState = NodeIconState.None;

            // Example: hidden with a callout and a link gives 1 | 2 | 4 = 7, the last image in the
            // list.
            if (node.Visible == false)
            {
                iconState |= NodeIconState.Hidden;
            }

            if (includeCalloutsAndLinks)
            {
                RallaLia.Extensibility.KnowledgeObject.Parts.IPartDetails nodeDetails =
                    node.Details;
                RallaLia.Extensibility.KnowledgeObject.ICalloutCollection callouts =
                    nodeDetails.Callouts;
                // A null callout or link collection counts as empty.
                if (callouts != null && callouts.Count != 0)
                {
                    iconState |= NodeIconState.WithCallout;
                }
                RallaLia.Extensibility.KnowledgeObject.ILinkCollection links =
                    nodeDetails.Links;
                if (links != null && links.Count != 0)
                {
                    iconState |= NodeIconState.WithLink;
                }
            }

            return iconState;
        }

        /// <summary>
        /// Gets the main icon for the given properties.
        /// </summary>
        /// <param name="propeties">The icon state of the node.</param>
        /// <returns>The main icon for the state.</returns>
        private static Icon GetMainIcon(NodeIconState propeties)
        {
            // strip off everyhing else
            NodeIconState oldProperties = propeties 
                & ~(NodeIconState.WithCallout | NodeIconState.WithLink);

            switch (oldProperties)
            {
                case NodeIconState.None:
                    return global::RallaLia.PKM.JulietApplication.Resources.Icons.
                        PartsTreeIcons.Part_Attachments;
                case NodeIconState.Hidden:
                    return global::RallaLia.PKM.JulietApplication.Resources.Icons.PartsTreeIcons.
                        Part_Attachments_Hidden;
                default:
                    Invariant.Check(false, "HNodeProperties definition is corrupted");
                    return null;
            }
        }

        /// <summary>
        /// Gets the attached icon for the given properties.
        /// </summary>
        /// <param name="properties">The icon state of the node.</param>
        /// <returns>The callout and link icon for the state.</returns>
        private static Icon GetAttachedIcon(NodeIconState properties)
        {
            // Example: state 6 leaves WithCallout | WithLink and picks the combined overlay.
            NodeIconState calloutlinkState = properties & (
                 NodeIconState.WithCallout
                 | NodeIconState.WithLink);

                switch (calloutlinkState)
                {
                    case NodeIconState.WithCallout:
                        return PartsTreeIcons.Callout;
                    case NodeIconState.WithLink:
                        return PartsTreeIcons.Link;
                    case NodeIconState.WithCallout | NodeIconState.WithLink:
                        return PartsTreeIcons.CalloutLink;
                    default:
                        return PartsTreeIcons.Empty;
                        
                }
        }

        /// <summary>
        /// Holds the node state for hierarchy nodes.  
        /// Each of these should be 1^N were none is zero.
        /// </summary>
        [Flags]
        internal enum NodeIconState : int
        {
            /// <summary>
            /// No state specified.
            /// </summary>
            None = 0,

            /// <summary>
            /// a node with no Callout or link icon attached.
            /// </summary>
            Part = 0,

            /// <summary>
            /// node is hidden.
            /// </summary>
            Hidden = 1,

            /// <summary>
            /// node with a Callout icon attached.
            /// </summary>
            WithCallout = 2,

            /// <summary>
            /// node with a link icon attached.
            /// </summary>
            WithLink = 4,

            /// <summary>
            /// All the flags combined.
            /// </summary>
            Full = Part | Hidden | WithCallout | WithLink,
        } ;

        /// <summary>
        /// get the image for the parts tree icons
        /// </summary>
        /// <returns>The list of icons for this tree view.</returns>
        internal static ImageList GetIconsList()
        {
            // The list is static, built once and shared by every instance.
            if (m_IconsList != null) { return m_IconsList; }

            m_IconsList = new ImageList();
            m_IconsList.ImageSize = ImageSize;

            // Loops over 0 through Full (7), one image per flag combination, so image index equals
            // state value.
            for (int i = 0; i <= (int)NodeIconState.Full; ++i)
            {

                Icon mainIcon = GetMainIcon((NodeIconState)i);
                Invariant.ObjectNotNull(mainIcon, "mainIcon");

                Icon attachedIcon = GetAttachedIcon((NodeIconState)i);
                Invariant.ObjectNotNull(attachedIcon, "attachedIcon");

                // Each image holds the main icon on the left and the overlay to its right, so the
                // width is twice the 12-pixel height used for each icon.
                Bitmap iconBitmap = new Bitmap(24, ImageSize.Height); // width of double
                using (Graphics gr = Graphics.FromImage(iconBitmap))
                {
                    gr.DrawIcon(mainIcon, 0, 0);
                    gr.DrawIcon(attachedIcon, mainIcon.Width, 0);
                }
                
                // Item indices are set to equal image index, hence they are added in order.
                m_IconsList.Images.Add(iconBitmap);
            }

            return m_IconsList;
        }

        /// <summary>
        /// Starts renaming the selected part when F2 is pressed.
        /// </summary>
        /// <param name="e">The key event arguments.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // F2 edits only a single selected node, and never the node tagged with the hierarchy
            // root.
            if (e.KeyData == Keys.F2
                && this.GetSelectedNodesCount() == 1
                && this.SelectedNode.Tag != (object)m_Context.HierarchyRoot)
            {
                e.Handled = true;
                this.SelectedNode.BeginEdit();
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Handles the event when the cursor changes
        /// </summary>
        /// <param name="sender">sender must be the MainWorkspaceView</param>
        /// <param name="arguments">event argument</param>
        private void OnChangeCursor(object sender,
                                    RallaLia.PKM.Framework.Events.ChangeMouseCursor.Arguments arguments)
        {
            // Only the insert-parts tag switches to the part selection cursor; any other cursor
            // resets to the default.
            if ((string)arguments.ValueObject.MouseCursor.Tag == CrossCursorTag)
            {
                Cursor = ProducerCursors.SelectPart;
            }
            else
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Handles the event when a node name changes
        /// Name changes are handled natively because they do not need to re-create the tree.
        /// </summary>
        /// <param name="sender">sender must be MainWorkspaceController</param>
        /// <param name="arguments">event argument</param>
        /// <exception cref="ArgumentNullException">
        /// arguments is null -or- arguments.ValueObject is null
        /// -or- arguments.ValueObject.NodeChanged is null.</exception>
        private void OnNodeNameChanged(
                        object sender,
                        RallaLia.PKM.Framework.Events.NodeNameChanged.Arguments arguments)
        {
            Precondition.ArgumentNotNull(arguments, "arguments");
            Precondition.ObjectNotNull(arguments.ValueObject, "arguments.ValueObject");
            Precondition.ObjectNotNull(
                arguments.ValueObject.NodeChanged, "arguments.ValueObject.NodeChanged");

            IHierarchyPartNode hierarchyNodeChanged =
                            arguments.ValueObject.NodeChanged as IHierarchyPartNode;

            // Ignores non-part nodes and nodes not shown in this tree.
            if (hierarchyNodeChanged == null
                || !m_HierarchyNodeMap.ContainsKey(hierarchyNodeChanged))
            {
                return;
            }

            TreeNode uiNodeToChange = m_HierarchyNodeMap[hierarchyNodeChanged];

            RallaLia.PKM.Diagnostics.Invariant.ObjectNotNull(
                uiNodeToChange, "uiNodeToChange");

            this.BeginUpdate();
            // Raising the count marks this as an internal change, not a user edit.
            m_UpdateCount++; // Suppress edit events.

            // Change the name.
            uiNodeToChange.Text = hierarchyNodeChanged.Name;

            m_UpdateCount--;
            this.EndUpdate();
        }

        /// <summary>
        /// Handles the event when the rename part menu item is clicked.
        /// </summary>
        /// <param name="sender">event maker.</param>
        /// <param name="e">event argument.</param>
        private void OnRenamePartMenuItemClick(object sender, EventArgs e)
        {
            // Throws if no node is under the cursor; the menu enables rename only for a single
            // selected part.
            SelectedNode.BeginEdit();
        }

        /// <summary>
        /// Called to update left icon state because user requested an update, 
        /// or model/config state changed.
        /// </summary>
        /// <param name="Sender">The object that fired the event.</param>
        /// <param name="args">Update left icons event argument.</param>
        private void OnUpdateLeftIcons(
                                object Sender,
                                RallaLia.PKM.Framework.Events.UpdateLeftIcons.Arguments args)
        {
            if (m_Context == null)
            {
                return;
            }

            UpdateAllIcons();
        }

        /// <summary>
        /// Handles the player state change event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="arguments">The arguments.</param>
        private void OnPlayerStateChange(
                    object sender,
                    RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.
                        ChangePlayerState.Arguments arguments)
        {
            // While playing, selection is cleared and later selection events are ignored; stopping
            // restores the tree selection from the context.
            if (arguments.ValueObject.PlayerState == PlayerState.Playing)
            {
                m_Context.SelectionController.DeselectAll();
                m_IsAnimationPlaying = true;
            }
            else if (arguments.ValueObject.PlayerState == PlayerState.Stopped)
            {
                m_IsAnimationPlaying = false;
                UpdateSelection();
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handles the context closed event to set up the specified view state transitions.
        /// </summary>
        /// <param name="sender">Object that sends the event.</param>
        /// <param name="arguments">The context closed event arguments.</param>
        private void OnContextClosed(
            object sender, RallaLia.PKM.Framework.Events.ContextClosed.Arguments arguments)
        {
            // The context is cleared before Reset so nothing that runs during the reset uses the
            // closed context.
            m_Context = null;
            Reset();
            this.Enabled = false;
        }

        /// <summary>
        /// Handles the configuration loaded event.
        /// </summary>
        /// <param name="sender">Object that sends the event.</param>
        /// <param name="arguments">The configuration loaded event arguments.</param>
        private void OnConfigurationLoaded(
            object sender, 
            RallaLia.PKM.Framework.Events.ConfigurationLoaded.Arguments arguments)
        {
            // Requires that a context was activated earlier; FillTree fails on a null context.
            Reset();
            FillTree();
            this.Enabled = true;
        }

        /// <summary>
        /// Handles the context activated event to set up the specified view state
        /// transitions.
        /// </summary>
        /// <param name="sender">Object that sends the event.</param>
        /// <param name="arguments">The context activated event arguments.</param>
        private void OnContextActivated(
            object sender,
            RallaLia.PKM.Framework.Events.ContextActivated.Arguments arguments)
        {
            m_Context = arguments.ValueObject.NewContext;
        }

        /// <summary>
        /// Handles the toggle all controls event.
        /// </summary>
        /// <param name="sender">Object that sends the event.</param>
        /// <param name="arguments">The toggle all controls event arguments.</param>
        private void OnToggleAllControls(
            object sender,
            RallaLia.PKM.Framework.Events.ToggleAllControls.Arguments arguments)
        {
            this.Enabled = arguments.ValueObject.AllControlsEnabled;
        }

        /// <summary>
        /// Handles the node selection updated event
        /// Does nothing if handling events is suspended.
        /// </summary>
        /// <param name="sender">sender must be Partsats ChooseParts or ChangeClassification</param>
        /// <param name="args">arguments of the event</param>
        private void OnNodeSelectionUpdated(
                    object sender,
                    RallaLia.PKM.Framework.Events.NodeSelectionUpdated.Arguments args)
        {
            // Nested suspends and playback both block updates; the first resume to zero does not
            // replay missed events.
            if (m_SuspendHandlingCount > 0 || m_IsAnimationPlaying)
            {
                return;
            }

            UpdateSelection();
            OnAvailableActionsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Updates the selection.
        /// </summary>
        private void UpdateSelection()
        {
            // The raised count marks the highlight changes below as internal.
            m_UpdateCount++;
            List<TreeNode> newSelection = new List<TreeNode>();

            foreach (IHierarchyPartNode partNode in
                m_Context.HierarchyRoot.Enumerate(
                NodeCollector.Selector.PartNodes
                & NodeCollector.Selector.SelectedNodes))
            {
                // Selected parts that have no tree node are skipped.
                if (m_HierarchyNodeMap.ContainsKey(partNode))
                {
                    TreeNode nodeToHighlight = m_HierarchyNodeMap[partNode];
                    Invariant.ObjectNotNull(nodeToHighlight, "uiNode");
                    newSelection.Add(nodeToHighlight);

                    // Expand the nodes above the parent node if they are not
                    // already expanded.
                    for (TreeNode temp = nodeToHighlight.Parent;
                        temp != null; temp = temp.Parent)
                    {
                        if (!temp.IsExpanded)
                        {
                            temp.Expand();
                        }
                    }
                }
            }

            SelectNodes(newSelection, false);

            // Move the cursor to a sensible spot
            // Notes: This is specifically so the context menu will hilight
            //  the selected node.
            if (newSelection.Count > 0 && !this.ContainsFocus)
            {
                if (this.CursorNode == null
                    || this.CursorNode.IsSelected == false)
                {
                    this.CursorNode = newSelection[0];
                }
            }

            // SetNodesAppearances updatcount is already at the needed level
            // SetNodeAppearances call must be between update count changes.
            SetNodesAppearances();

            m_UpdateCount--;
        }

        /// <summary>
        /// Handles the parts deleted event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="arguments">The arguments for parts deletion event.</param>
        private void OnPartsDeleted(object sender, 
                        RallaLia.PKM.Framework.Events.PartsDeleted.Arguments arguments)
        {
            this.BeginUpdate();
            m_UpdateCount++;
            // Runs inside BeginUpdate so the tree redraws once after all removals.
            RemoveNodesFromTreeViewExplicitly(arguments.ValueObject.DeletedNodes);
            UpdateAllIcons();
            m_UpdateCount--;
            this.EndUpdate();
        }

        /// <summary>
        /// Handles the parts inserted event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="arguments">The arguments for part insertion event.</param>
        private void OnPartsInserted(
            object sender, 
            RallaLia.PKM.Framework.Events.PartsInserted.Arguments arguments)
        {
            this.BeginUpdate();
            foreach (IHierarchyPartNode nodeToAdd
                    in arguments.ValueObject.InsertedNodes.Keys)
            {
                // Parts already shown are not inserted again; InsertNodeToTreeView would move
                // them.
                if (!m_HierarchyNodeMap.ContainsKey(nodeToAdd))
                {
                    InsertNodeToTreeView(nodeToAdd);
                }
            }

            UpdateSelection();
            this.EndUpdate();
        }

        /// <summary>
        /// Handles the default attachment changed event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="arguments">The default part attachment changed event 
        /// arguments.</param>
        private void OnDefaultAttachmentChanged(object sender,
            RallaLia.PKM.Framework.Events.DefaultAttachmentChanged.Arguments arguments)
        {
            Dictionary<TreeNode, TreeNode> changedNodes 
                = new Dictionary<TreeNode, TreeNode>();
            
            // Despite its name, the Key is the child part and the Value is its new parent.
            foreach (KeyValuePair<IWorkspaceObject, IWorkspaceObject> parentChild
                in arguments.ValueObject.ChildToParent)
            {
                // Throws if either object is not an IPart.
                IHierarchyPartNode hierarchyPartNode 
                    = (parentChild.Key as IPart).AssociatedHierarchyNode;
                TreeNode uiPartNodeToChange = null;
                
                if (m_HierarchyNodeMap.ContainsKey(hierarchyPartNode))
                {
                    uiPartNodeToChange = m_HierarchyNodeMap[hierarchyPartNode];
                }
                else
                {
                    // A child not yet shown gets a new tree node registered in the map, so it can
                    // be placed below.
                    uiPartNodeToChange = new TreeNode(hierarchyPartNode.Name);
                    uiPartNodeToChange.Tag = hierarchyPartNode;
                    m_HierarchyNodeMap[hierarchyPartNode] = uiPartNodeToChange;
                }
                
                IHierarchyPartNode parentHierarchyPartNode
                    = (parentChild.Value as IPart).AssociatedHierarchyNode;
                // The parent must already be shown, or this lookup throws.
                TreeNode uiParentNode 
                    = m_HierarchyNodeMap[parentHierarchyPartNode];
                
                changedNodes.Add(uiPartNodeToChange, uiParentNode);
            }

            this.BeginUpdate();

            foreach (TreeNode uiChildToChange in changedNodes.Keys)
            {
                // A child with a parent has its siblings rebuilt without it; a top-level child is
                // removed directly.
                if (uiChildToChange.Parent != null)
                {
                    RemoveNodeFromTreeViewExplicitly(
                        GetTreeNodeTag(uiChildToChange));
                }
                else
                {
                    RemoveNode(uiChildToChange);
                }

                // Ensures the new parent is placed in the tree before the child is added under it.
                InsertNodeToTreeView(
                    GetTreeNodeTag(changedNodes[uiChildToChange]));

                changedNodes[uiChildToChange].Nodes.Add(uiChildToChange);
                changedNodes[uiChildToChange].Expand();
            }
            
            UpdateSelection();
            this.EndUpdate();
        }
        #endregion

        #region Event Firers

        #region Available Actions Changed event firer

        /// <summary>
        /// Fires the AvailableActionsChanged event.
        /// </summary>
        /// <param name="args">Arguments for this event.</param>
        private void OnAvailableActionsChanged(EventArgs args)
        {
            // Copy not needed in this single-threaded UI; a null handler list means no
            // subscribers.
            if (AvailableActionsChanged != null)
            {
                AvailableActionsChanged(this, args);
            }
        }
        #endregion

        #region Suspend Handling
        /// <summary>
        /// Supends handling to stop events from being raised.
        /// </summary>
        /// <param name="sender">Object that sends the event.</param>
        /// <param name="unused">unused.</param>
        private void OnSuspendHandling(object sender, 
            RallaLia.PKM.Framework.Events.SuspendHandling.Arguments unused)
        {
            RallaLia.PKM.Diagnostics.Invariant.Check(
                m_SuspendHandlingCount >= 0,
                "Suspend handling count is smaller than zero.");

            // Disable the partstree to stop handling mouseevents.
            if (m_SuspendHandlingCount == 0)
            {
                this.Enabled = false;
            }

            // usage counter to allow for behavior where the event is 
            // raised more than once.
            m_SuspendHandlingCount++;
        }

        /// <summary>
        /// Resumes handling events.
        /// </summary>
        /// <param name="sender">sender of the event.</param>
        /// <param name="args">Events arguments.</param>
        private void OnResumeHandling(object sender, 
            RallaLia.PKM.Framework.Events.ResumeHandling.Arguments args)
        {
            // Decremented before the check so an unpaired resume is caught as a negative count.
            m_SuspendHandlingCount--;
            RallaLia.PKM.Diagnostics.Invariant.Check(
                m_SuspendHandlingCount >= 0,
                "Suspend handling count is smaller than zero.");

            // Only the last matching resume enables the control again.
            if (m_SuspendHandlingCount == 0)
            {
                this.Enabled = true;
            }
        }
        #endregion

        #endregion
        #endregion
        #endregion
    }
}
