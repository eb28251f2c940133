/*
 * Shows the knowledge object's hierarchy of parts and assemblies in a multi-select Windows Forms
 * tree. It keeps a map from each hierarchy node to its TreeNode and updates that map from events
 * received on an event hub. RegisterForEventNotification must run first: it subscribes the
 * handlers and creates the EventFiringManager that user actions rely on, and a later
 * ConfigurationLoaded event supplies the context and fills the tree. Clicks, label edits,
 * drag-drop and context-menu commands become calls on the context's selection controller or
 * hierarchy data manager, usually wrapped in before and after undo records. The hub events these
 * calls raise come back to the tree's handlers, which rebuild tree nodes, icons and highlight
 * colours. Branches whose descendants are locked appear as single nodes without children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.PKM.Events;
using RallaLia.PKM.DialogManagement;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Framework.UserInterface;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.Framework.Utility;

using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UndoRedo.Attachments;
using RallaLia.PKM.Flows.Producer;
using RallaLia.PKM.Diagnostics;
    using RallaLia.Extensibility;
    using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.Extensibility.KnowledgeObject.Attachments;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
    using RallaLia.Extensibility.KnowledgeObject.Parts;
    using RallaLia.Extensibility.N3DServices;
    using RallaLia.Extensibility.Plugins.Tasks;
    using RallaLia.Extensibility.Producer;
using RallaLia.PKM.JulietApplication.UserInterface.Components;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using NodeModifier = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.HierarchyTree
{
    /// <summary>
    /// The tree view of the hierarchy.
    /// </summary>
    [CLSCompliant(false)]
    internal class HierarchyTreeView : RallaLia.PKM.Framework.UserInterface.MultiSelectTreeView, IEventAware
    {
        #region AvailableActionsChanged Event

        /// <summary>
        /// Occurs when the available actions in this tree view change.
        /// </summary>
        public event EventHandler AvailableActionsChanged;

        #endregion // AvailableActionsChanged Event

        #region Member Variables

        /// <summary>
        /// Owns the two context menus and the two image lists created in InitializeComponent, so
        /// that Dispose can release them together.
        /// </summary>
        private Container components = null;
        /// <summary>
        /// Shown when a branch node is right-clicked. PrepareAssemblyContextMenu stores the clicked
        /// TreeNode in its Tag, the menu handlers read it back through GetAssemblyMenuTag, and
        /// Reset clears it.
        /// </summary>
        private ContextMenuStrip m_AssemblyContextMenu;
        private ToolStripMenuItem m_CreateAssemblyMenuItem;
        private ToolStripMenuItem m_DeleteAssemblyMenuItem;
        private ToolStripMenuItem m_RenameAssemblyMenuItem;
        /// <summary>
        /// The lock and unlock items are enabled from CanLockOrUnlockBranches each time the
        /// assembly menu is prepared, so both can be enabled at once for a mixed selection.
        /// </summary>
        private ToolStripMenuItem m_LockAssemblyMenuItem;
        private ToolStripMenuItem m_UnlockAssemblyMenuItem;
        /// <summary>
        /// The three display items act as a radio group. ChangeLockedAssemblyDisplayCheckState
        /// checks at most one of them, to match the tooltip type of the selected locked branches.
        /// </summary>
        private ToolStripMenuItem m_DisplayAssemblyMenuItem;
        private ToolStripMenuItem m_DisplayPartMenuItem;
        private ToolStripMenuItem m_DisplayBothMenuItem;
        private ToolStripSeparator m_ToolStripMenuItem3;
        private ToolStripMenuItem m_ContextViewMenuItem;
        private ToolStripMenuItem m_LineDrawMenuItem;
        private ToolStripSeparator m_ToolStripMenuItem4;
        private ToolStripMenuItem m_AttachMenuItem;
        private ToolStripSeparator m_ToolStripMenuItem6;
        private ToolStripMenuItem m_ShowMenuItem;
        private ToolStripMenuItem m_HideMenuItem;

        /// <summary>
        /// Shown when a part node is right-clicked. PreparePartContextMenu stores the clicked
        /// TreeNode in its Tag and enables or disables the items before the menu appears.
        /// </summary>
        private ContextMenuStrip m_PartContextMenu;
        private ToolStripMenuItem m_PartsContextViewMenuItem;
        private ToolStripMenuItem m_PartsLineDrawingMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem m_PartsAttachMenuItem;
        /// <summary>
        /// Has no click handler of its own. PopulateAttachToMenu rebuilds its drop-down items and
        /// stores the single selected part node in its Tag, and OnAttachToMenuItemClick reads that
        /// Tag and then sets it back to null.
        /// </summary>
        private ToolStripMenuItem m_PartsAttachToMenuItem;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem m_PartsShowMenuItem;
        private ToolStripMenuItem m_PartsHideMenuItem;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem m_ShowCalloutMenuItem;
        private ToolStripMenuItem m_HideCalloutMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem m_CenterAssemblyMenuItem;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem m_CenterPartsMenuItem;
        /// <summary>
        /// This item and its counterpart in the part menu share OnShowHideToggleMenuItemClick,
        /// which calls the context's ToggleVisible.
        /// </summary>
        private ToolStripMenuItem m_ShowHideToggleMenuItem;
        private ToolStripMenuItem m_PartsShowHideToggleMenuItem;

        /// <summary>
        /// Main node icons. LoadImageLists adds the images in an order that must match the
        /// ObjectImageIndex constants below. The designer also assigns this list to ImageList.
        /// </summary>
        private ImageList m_ObjectImageList;
        /// <summary>
        /// State icons drawn beside the main icon. They are indexed by the ObjectStateImageIndex
        /// constants, in the order LoadImageLists adds them.
        /// </summary>
        private ImageList m_ObjectStateImageList;

        /// <summary>
        /// True from a Playing player state until a Stopped one. While it is set, hub selection
        /// updates do not resync the tree.
        /// </summary>
        private bool m_IsAnimationPlaying = false;
        /// <summary>
        /// Running suffix used by RenameBranches; it is post-incremented once per renamed branch.
        /// BuildTree resets it to 1 before renaming, so after renaming three branches it holds 4.
        /// </summary>
        private int m_AssemblyNameCount = 1;

        /// <summary>
        /// Nesting depth of SuspendHandling and ResumeHandling hub events. UpdateNodeSelection does
        /// nothing while it is above zero. For example, two suspends followed by one resume leave
        /// it at 1, and selection sync stays off.
        /// </summary>
        private int m_SuspendHandlingCount = 0;
        /// <summary>
        /// Key of the hub this view is currently registered with, or null when it is not
        /// registered.
        /// </summary>
        private object m_EventHubKey;

        /// <summary>
        /// TreeNode accepted as the current drop target. It is highlighted by UpdateNodeAppearance
        /// and lets OnDragOver skip re-validation while the pointer stays over the same target.
        /// </summary>
        private TreeNode m_NodeDraggedOver;
        /// <summary>
        /// Null before the first ConfigurationLoaded and after ContextClosed. Some handlers check
        /// for null; others assume a context is loaded.
        /// </summary>
        private IKnowledgeObjectContext m_Context;

        /// <summary>
        /// Holds an entry for each hierarchy node that currently has a TreeNode in the control.
        /// Nodes inside locked branches have none. InsertNodeToTreeView and RemoveNodeFromTreeView
        /// keep it in step with the control, and many lookups index it directly, assuming the key
        /// is present.
        /// </summary>
        private readonly Dictionary<IHierarchyNode, TreeNode> m_HierarchyNodeMap;

        /// <summary>
        /// Incremented and decremented in pairs around batch tree updates such as FillTree,
        /// UpdateNodeSelection and the delete or move handlers.
        /// </summary>
        private int m_UpdateCount;

        /// <summary>
        /// Created per hub key in RegisterForEventNotification and set to null on unregistration.
        /// Undo records, display locking, refreshes and status-bar text all go through it, so user
        /// actions need registration first.
        /// </summary>
        private EventFiringManager m_EventManager;

        /// <summary>
        /// Tree nodes this class has recoloured as highlighted. ClearImplicitHighlight restores
        /// colours only for nodes in this set, and membership also prevents repainting nodes that
        /// are already highlighted.
        /// </summary>
        private RallaLia.PKM.Framework.Utility.Set<TreeNode> m_ImplicitlyHighlightedTreeNodes = new RallaLia.PKM.Framework.Utility.Set<TreeNode>();

        #endregion // Member Variables

        #region Image Index Constants

        /// <summary>
        /// Positions in m_ObjectImageList. Each _Hidden variant is chosen when IsNodeVisible
        /// returns false for the node.
        /// </summary>
        private readonly int ObjectImageIndex_Empty = 0;
        private readonly int ObjectImageIndex_Part = 1;
        private readonly int ObjectImageIndex_Part_Hidden = 2;
        private readonly int ObjectImageIndex_Assembly = 3;
        private readonly int ObjectImageIndex_Assembly_Hidden = 4;
        private readonly int ObjectImageIndex_AssemblyLocked = 5;
        private readonly int ObjectImageIndex_AssemblyLocked_Hidden = 6;
        /// <summary>
        /// The model (root) icon sits at position 7, which LoadImageLists fills with the attach_all
        /// resource.
        /// </summary>
        private readonly int ObjectImageIndex_Model = 7;
        private readonly int ObjectImageIndex_Model_Hidden = 8;

        /// <summary>
        /// Empty is returned only when no context is loaded. A node with no callouts and no links
        /// gets EmptyDash instead.
        /// </summary>
        private readonly int ObjectStateImageIndex_Empty = 0;
        /// <summary>
        /// EmptyDash, Callout, Link and CalloutLink are picked by GetNodeIconStateIndex from
        /// whether the node has callouts, links, or both.
        /// </summary>
        private readonly int ObjectStateImageIndex_EmptyDash = 1;
        private readonly int ObjectStateImageIndex_Callout = 2;
        private readonly int ObjectStateImageIndex_Link = 3;
        private readonly int ObjectStateImageIndex_CalloutLink = 4;

        #endregion // Image Index Constants

        #region Constants

        /// <summary>
        /// Label for an attach-to item whose location the user specified. A parent named Frame at
        /// location Left gives "Frame: Left".
        /// </summary>
        private static readonly string AttachToFormatString = "{0}: {1}";

        /// <summary>
        /// Appends a two-digit counter to an existing name. BuildTree names new assemblies
        /// "Assembly " with a trailing space, so with a count of 3 the result is "Assembly  03",
        /// with two spaces.
        /// </summary>
        private static readonly string AutoGenAssemblyName = "{0} {1:D2}";

        /// <summary>
        /// Win32 window message numbers for receiving focus (7) and losing it (8).
        /// </summary>
        private static readonly int WM_SETFOCUS = 7;
        private static readonly int WM_KILLFOCUS = 8;
        /// <summary>
        /// Key passed to DoNotShowAgainDialog, so that a "do not show again" choice applies only to
        /// the part-rename warning.
        /// </summary>
        private static readonly string PartNameChangeMessageId = "PartNameChangeWarningDialog";

        #endregion // Constants

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public HierarchyTreeView()
            : base()
        {
            // Must run before LoadImageLists, because it creates the image lists that
            // LoadImageLists fills.
            this.InitializeComponent();

            // create the map of hierarchy nodes to tree view nodes
            this.m_HierarchyNodeMap = new Dictionary<IHierarchyNode, TreeNode>();

            // Editing starts switched off. OnMouseDown and CreateAssembly turn it on only for
            // non-root branch nodes, so parts and the model cannot be renamed by clicking their
            // labels.
            this.LabelEdit = false;
            // With Sorted set, the control positions every inserted node by this comparer:
            // branches before parts, then by name, then by ID.
            this.TreeViewNodeSorter = new TreeViewNodeComparer();
            this.Sorted = true;

            // load the image lists
            this.LoadImageLists();
        }

        #endregion // Constructor

        #region Methods

        /// <summary>
        /// Null until RegisterForEventNotification runs, and again after the matching
        /// UnregisterForEventNotification.
        /// </summary>
        public object EventHubKey
        {
            get
            {
                return m_EventHubKey;
            }
        }

        /// <summary>
        /// Registering again with any key first unregisters from the current hub, so handlers are
        /// not subscribed twice. If the hub controller has no hub for the key, the key and a new
        /// EventFiringManager are still stored, but no handlers are subscribed.
        /// </summary>
        public void RegisterForEventNotification(Object eventHubKey)
        {
            // check if none already registered for event hub key
            if (m_EventHubKey != null)
            {
                // Also sets m_EventManager and m_EventHubKey to null, which is why both are
                // assigned again afterwards.
                this.UnregisterForEventNotification(m_EventHubKey);
            }

            m_EventHubKey = eventHubKey;
            // Built before the subscriptions, because handlers that fire undo records and
            // refreshes use it as soon as events arrive.
            m_EventManager = new EventFiringManager(this, eventHubKey);

            // register for event notifications
            EventHub hub = EventHubController.Instance[m_EventHubKey];
            // Each call pairs a hub event type with the handler for it.
            // UnregisterForEventNotification must list the same pairs to remove them all.
            if (hub != null)
            {
                hub.RegisterAsListenerForEvent(typeof(Framework.Events.ConfigurationLoaded), new Framework.Events.ConfigurationLoaded.Delegate(OnConfigurationLoaded));
                hub.RegisterAsListenerForEvent(typeof(Framework.Events.ContextClosed), new Framework.Events.ContextClosed.Delegate(OnContextClosed));
                hub.RegisterAsListenerForEvent(typeof(Framework.Events.NodeSelectionUpdated), new Framework.Events.NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated));
                hub.RegisterAsListenerForEvent(typeof(Framework.Events.NodeNameChanged), new Framework.Events.NodeNameChanged.Delegate(OnNodeNameChanged));
                hub.RegisterAsListenerForEvent(typeof(Framework.Events.CalloutCreated), new Framework.Events.CalloutCreated.Delegate(OnCalloutCreated));
                hub.RegisterAsListenerForEvent(typeof(Framework.Events.CalloutDeleted), new Framework.Events.CalloutDeleted.Delegate(OnCalloutDeleted));
                hub.RegisterAsListenerForEvent(typeof(Framework.Events.BranchGrouped), new Framework.Events.BranchGrouped.Delegate(OnBranchGrouped));
                hub.RegisterAsListenerForEvent(typeof(Framework.Events.BranchUngrouped), new Framework.Events.BranchUngrouped.Delegate(OnBranchUngrouped));
                hub.RegisterAsListenerForEvent(typeof(Framework.Events.BranchesDeleted), new Framework.Events.BranchesDeleted.Delegate(OnBranchesDeleted));
                hub.RegisterAsListenerForEvent(typeof(Framework.Events.BranchesUndeleted), new Framework.Events.BranchesUndeleted.Delegate(OnBranchesUndeleted));
                hub.RegisterAsListenerForEvent(typeof(Framework.Events.PartsDeleted), new Framework.Events.PartsDeleted.Delegate(OnPartsDeleted));
                hub.RegisterAsListenerForEvent(typeof(Framework.Events.PartsInserted), new Framework.Events.PartsInserted.Delegate(OnPartsInserted));
                hub.RegisterAsListenerForEvent(typeof(Framework.Events.ViewerTreeNodeMoved), new Framework.Events.ViewerTreeNodeMoved.Delegate(OnViwerTreeNodeMoved));
                hub.RegisterAsListenerForEvent(typeof(Framework.Events.UpdateLeftIcons), new Framework.Events.UpdateLeftIcons.Delegate(OnUpdateLeftIcons));
                hub.RegisterAsListenerForEvent(typeof(Framework.Events.SuspendHandling), new Framework.Events.SuspendHandling.Delegate(this.OnSuspendHandling));
                hub.RegisterAsListenerForEvent(typeof(Framework.Events.ResumeHandling), new Framework.Events.ResumeHandling.Delegate(this.OnResumeHandling));
                hub.RegisterAsListenerForEvent(typeof(Framework.Events.SetCollapsedNodes), new Framework.Events.SetCollapsedNodes.Delegate(this.OnSetCollapsedNodes));
                hub.RegisterAsListenerForEvent(typeof(Framework.ObjectManagement.AnimationManagement.Events.ChangePlayerState), new Framework.ObjectManagement.AnimationManagement.Events.ChangePlayerState.Delegate(this.OnPlayerStateChange));
            }
        }

        /// <summary>
        /// Ignored unless the key is the one currently registered, so a stale key leaves the
        /// current registration in place.
        /// </summary>
        public void UnregisterForEventNotification(Object eventHubKey)
        {
            // The comparison is by reference on object, so a boxed or otherwise distinct but equal
            // key does not match.
            if (eventHubKey == m_EventHubKey)
            {
                EventHub hub = EventHubController.Instance[eventHubKey];
                // Cleared before the listeners are removed. Any handler running after this point
                // finds no event manager.
                m_EventManager = null;
                // unregister for event notifications
                if (hub != null)
                {
                    hub.UnRegisterAsListenerForEvent(typeof(Framework.Events.ConfigurationLoaded), new Framework.Events.ConfigurationLoaded.Delegate(OnConfigurationLoaded));
                    hub.UnRegisterAsListenerForEvent(typeof(Framework.Events.ContextClosed), new Framework.Events.ContextClosed.Delegate(OnContextClosed));
                    hub.UnRegisterAsListenerForEvent(typeof(Framework.Events.NodeSelectionUpdated), new Framework.Events.NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated));
                    hub.UnRegisterAsListenerForEvent(typeof(Framework.Events.NodeNameChanged), new Framework.Events.NodeNameChanged.Delegate(OnNodeNameChanged));
                    hub.UnRegisterAsListenerForEvent(typeof(Framework.Events.CalloutCreated), new Framework.Events.CalloutCreated.Delegate(OnCalloutCreated));
                    hub.UnRegisterAsListenerForEvent(typeof(Framework.Events.CalloutDeleted), new Framework.Events.CalloutDeleted.Delegate(OnCalloutDeleted));
                    hub.UnRegisterAsListenerForEvent(typeof(Framework.Events.BranchGrouped), new Framework.Events.BranchGrouped.Delegate(OnBranchGrouped));
                    hub.UnRegisterAsListenerForEvent(typeof(Framework.Events.BranchUngrouped), new Framework.Events.BranchUngrouped.Delegate(OnBranchUngrouped));
                    hub.UnRegisterAsListenerForEvent(typeof(Framework.Events.BranchesDeleted), new Framework.Events.BranchesDeleted.Delegate(OnBranchesDeleted));
                    hub.UnRegisterAsListenerForEvent(typeof(Framework.Events.BranchesUndeleted), new Framework.Events.BranchesUndeleted.Delegate(OnBranchesUndeleted));
                    hub.UnRegisterAsListenerForEvent(typeof(Framework.Events.PartsDeleted), new Framework.Events.PartsDeleted.Delegate(OnPartsDeleted));
                    hub.UnRegisterAsListenerForEvent(typeof(Framework.Events.PartsInserted), new Framework.Events.PartsInserted.Delegate(OnPartsInserted));
                    hub.UnRegisterAsListenerForEvent(typeof(Framework.Events.ViewerTreeNodeMoved), new Framework.Events.ViewerTreeNodeMoved.Delegate(OnViwerTreeNodeMoved));
                    hub.UnRegisterAsListenerForEvent(typeof(Framework.Events.UpdateLeftIcons), new Framework.Events.UpdateLeftIcons.Delegate(OnUpdateLeftIcons));
                    hub.UnRegisterAsListenerForEvent(typeof(Framework.Events.SuspendHandling), new Framework.Events.SuspendHandling.Delegate(OnSuspendHandling));
                    hub.UnRegisterAsListenerForEvent(typeof(Framework.Events.ResumeHandling), new Framework.Events.ResumeHandling.Delegate(OnResumeHandling));
                    hub.UnRegisterAsListenerForEvent(typeof(Framework.Events.SetCollapsedNodes), new Framework.Events.SetCollapsedNodes.Delegate(OnSetCollapsedNodes));
                    hub.UnRegisterAsListenerForEvent(typeof(Framework.ObjectManagement.AnimationManagement.Events.ChangePlayerState), new Framework.ObjectManagement.AnimationManagement.Events.ChangePlayerState.Delegate(OnPlayerStateChange));
                }

                m_EventHubKey = null;
            }
        }

        /// <summary>
        /// Collapsed branches, used when saving expansion state. Only nodes present in the map are
        /// scanned, so branches hidden inside locked assemblies are never reported, and the root is
        /// included when its node is collapsed. Returns an empty collection when every mapped
        /// branch is expanded.
        /// </summary>
        internal IHierarchyNodeCollection GetCollapsedNodes()
        {
            IHierarchyNodeCollection collapsedNodes = new HierarchyNodeCollection();

            // check the map for collapsed branches
            foreach (IHierarchyNode node in m_HierarchyNodeMap.Keys)
            {
                // Part nodes are skipped, since only branches can be expanded or collapsed.
                if (node is IHierarchyBranchNode)
                {
                    // did we find a tree node that is not expanded
                    TreeNode treeNode = m_HierarchyNodeMap[node];
                    if (treeNode.IsExpanded == false)
                    {
                        // add node to  collection
                        collapsedNodes.Add(node);
                    }
                }
            }

            return collapsedNodes;
        }

        #endregion // Methods

        #region Protected Methods

        /// <summary>
        /// Disposes the unmanaged resources hold by the object.
        /// </summary>
        /// <param name="disposing">A boolean value indicating whether to release managed resources or not.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the menus and image lists through the container, then lets the base class
            // dispose its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion // Protected Methods

        #region Component Designer generated code

        /// <summary>
        /// Creates the two context menus, their items and the image lists. Texts and layout come
        /// from the class resources, and each item's Click is wired to a handler. The part and
        /// assembly menus share the handlers for context view, line drawing, centring, attaching
        /// and show/hide, while the attach-to item gets handlers only on the drop-down entries
        /// PopulateAttachToMenu creates.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ToolStripSeparator toolStripMenuItem1;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(HierarchyTreeView));
            this.m_AssemblyContextMenu = new ContextMenuStrip(this.components);
            this.m_CreateAssemblyMenuItem = new ToolStripMenuItem();
            this.m_DeleteAssemblyMenuItem = new ToolStripMenuItem();
            this.m_RenameAssemblyMenuItem = new ToolStripMenuItem();
            this.m_LockAssemblyMenuItem = new ToolStripMenuItem();
            this.m_UnlockAssemblyMenuItem = new ToolStripMenuItem();
            this.m_DisplayAssemblyMenuItem = new ToolStripMenuItem();
            this.m_DisplayPartMenuItem = new ToolStripMenuItem();
            this.m_DisplayBothMenuItem = new ToolStripMenuItem();
            this.m_ToolStripMenuItem3 = new ToolStripSeparator();
            this.m_ContextViewMenuItem = new ToolStripMenuItem();
            this.m_LineDrawMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.m_CenterAssemblyMenuItem = new ToolStripMenuItem();
            this.m_ToolStripMenuItem4 = new ToolStripSeparator();
            this.m_AttachMenuItem = new ToolStripMenuItem();
            this.m_ToolStripMenuItem6 = new ToolStripSeparator();
            this.m_ShowHideToggleMenuItem = new ToolStripMenuItem();
            this.m_ShowMenuItem = new ToolStripMenuItem();
            this.m_HideMenuItem = new ToolStripMenuItem();
            this.m_PartContextMenu = new ContextMenuStrip(this.components);
            this.m_PartsContextViewMenuItem = new ToolStripMenuItem();
            this.m_PartsLineDrawingMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.m_CenterPartsMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.m_PartsAttachMenuItem = new ToolStripMenuItem();
            this.m_PartsAttachToMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.m_PartsShowHideToggleMenuItem = new ToolStripMenuItem();
            this.m_PartsShowMenuItem = new ToolStripMenuItem();
            this.m_PartsHideMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.m_ShowCalloutMenuItem = new ToolStripMenuItem();
            this.m_HideCalloutMenuItem = new ToolStripMenuItem();
            this.m_ObjectImageList = new ImageList(this.components);
            this.m_ObjectStateImageList = new ImageList(this.components);
            toolStripMenuItem1 = new ToolStripSeparator();
            ToolStripSeparator toolStripMenuItem2 = new ToolStripSeparator();
            this.m_AssemblyContextMenu.SuspendLayout();
            this.m_PartContextMenu.SuspendLayout();
            this.SuspendLayout();
            //
            // toolStripMenuItem1
            //
            toolStripMenuItem1.Name = "m_ToolStripMenuItem1";
            resources.ApplyResources(toolStripMenuItem1, "m_ToolStripMenuItem1");
            //
            // toolStripMenuItem2
            //
            toolStripMenuItem2.Name = "m_ToolStripMenuItem2";
            resources.ApplyResources(toolStripMenuItem2, "m_ToolStripMenuItem2");
            //
            // m_AssemblyContextMenu
            //
            this.m_AssemblyContextMenu.Items.AddRange(new ToolStripItem[] {
                this.m_CreateAssemblyMenuItem,
                this.m_DeleteAssemblyMenuItem,
                this.m_RenameAssemblyMenuItem,
                toolStripMenuItem1,
                this.m_LockAssemblyMenuItem,
                this.m_UnlockAssemblyMenuItem,
                toolStripMenuItem2,
                this.m_DisplayAssemblyMenuItem,
                this.m_DisplayPartMenuItem,
                this.m_DisplayBothMenuItem,
                this.m_ToolStripMenuItem3,
                this.m_ContextViewMenuItem,
                this.m_LineDrawMenuItem,
                this.toolStripSeparator2,
                this.m_CenterAssemblyMenuItem,
                this.m_ToolStripMenuItem4,
                this.m_AttachMenuItem,
                this.m_ToolStripMenuItem6,
                this.m_ShowHideToggleMenuItem,
                this.m_ShowMenuItem,
                this.m_HideMenuItem});
            this.m_AssemblyContextMenu.Name = "m_AssemblyContextMenu";
            resources.ApplyResources(this.m_AssemblyContextMenu, "m_AssemblyContextMenu");
            //
            // m_CreateAssemblyMenuItem
            //
            resources.ApplyResources(this.m_CreateAssemblyMenuItem, "m_CreateAssemblyMenuItem");
            this.m_CreateAssemblyMenuItem.Name = "m_CreateAssemblyMenuItem";
            this.m_CreateAssemblyMenuItem.Click += new EventHandler(this.OnCreateAssemblyMenuItemClick);
            //
            // m_DeleteAssemblyMenuItem
            //
            this.m_DeleteAssemblyMenuItem.Name = "m_DeleteAssemblyMenuItem";
            resources.ApplyResources(this.m_DeleteAssemblyMenuItem, "m_DeleteAssemblyMenuItem");
            this.m_DeleteAssemblyMenuItem.Click += new EventHandler(this.OnDeleteAssemblyMenuItemClick);
            //
            // m_RenameAssemblyMenuItem
            //
            this.m_RenameAssemblyMenuItem.Name = "m_RenameAssemblyMenuItem";
            resources.ApplyResources(this.m_RenameAssemblyMenuItem, "m_RenameAssemblyMenuItem");
            this.m_RenameAssemblyMenuItem.Click += new EventHandler(this.OnRenameAssemblyMenuItemClick);
            //
            // m_LockAssemblyMenuItem
            //
            resources.ApplyResources(this.m_LockAssemblyMenuItem, "m_LockAssemblyMenuItem");
            this.m_LockAssemblyMenuItem.Name = "m_LockAssemblyMenuItem";
            this.m_LockAssemblyMenuItem.Click += new EventHandler(this.OnLockAssemblyMenuItemClick);
            //
            // m_UnlockAssemblyMenuItem
            //
            resources.ApplyResources(this.m_UnlockAssemblyMenuItem, "m_UnlockAssemblyMenuItem");
            this.m_UnlockAssemblyMenuItem.Name = "m_UnlockAssemblyMenuItem";
            this.m_UnlockAssemblyMenuItem.Click += new EventHandler(this.OnUnlockAssemblyMenuItemClick);
            //
            // m_DisplayAssemblyMenuItem
            //
            this.m_DisplayAssemblyMenuItem.Checked = true;
            this.m_DisplayAssemblyMenuItem.CheckState = CheckState.Checked;
            this.m_DisplayAssemblyMenuItem.Name = "m_DisplayAssemblyMenuItem";
            resources.ApplyResources(this.m_DisplayAssemblyMenuItem, "m_DisplayAssemblyMenuItem");
            this.m_DisplayAssemblyMenuItem.Click += new EventHandler(this.OnDisplayAssemblyClicked);
            //
            // m_DisplayPartMenuItem
            //
            this.m_DisplayPartMenuItem.Name = "m_DisplayPartMenuItem";
            resources.ApplyResources(this.m_DisplayPartMenuItem, "m_DisplayPartMenuItem");
            this.m_DisplayPartMenuItem.Click += new EventHandler(this.OnDisplayPartClicked);
            //
            // m_DisplayBothMenuItem
            //
            this.m_DisplayBothMenuItem.Name = "m_DisplayBothMenuItem";
            resources.ApplyResources(this.m_DisplayBothMenuItem, "m_DisplayBothMenuItem");
            this.m_DisplayBothMenuItem.Click += new EventHandler(this.OnDisplayBothClicked);
            //
            // m_ToolStripMenuItem3
            //
            this.m_ToolStripMenuItem3.Name = "m_ToolStripMenuItem3";
            resources.ApplyResources(this.m_ToolStripMenuItem3, "m_ToolStripMenuItem3");
            //
            // m_ContextViewMenuItem
            //
            this.m_ContextViewMenuItem.Image = RallaLia.PKM.JulietApplication.Properties.Resources.context_view;
            this.m_ContextViewMenuItem.Name = "m_ContextViewMenuItem";
            resources.ApplyResources(this.m_ContextViewMenuItem, "m_ContextViewMenuItem");
            this.m_ContextViewMenuItem.Click += new EventHandler(this.OnContextMenuItemClick);
            //
            // m_LineDrawMenuItem
            //
            this.m_LineDrawMenuItem.Image = RallaLia.PKM.JulietApplication.Properties.Resources.line_drawing;
            this.m_LineDrawMenuItem.Name = "m_LineDrawMenuItem";
            resources.ApplyResources(this.m_LineDrawMenuItem, "m_LineDrawMenuItem");
            this.m_LineDrawMenuItem.Click += new EventHandler(this.OnLineDrawingMenuItemClick);
            //
            // toolStripSeparator2
            //
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            //
            // m_CenterAssemblyMenuItem
            //
            this.m_CenterAssemblyMenuItem.Image = RallaLia.PKM.JulietApplication.Properties.Resources.Center;
            this.m_CenterAssemblyMenuItem.Name = "m_CenterAssemblyMenuItem";
            resources.ApplyResources(this.m_CenterAssemblyMenuItem, "m_CenterAssemblyMenuItem");
            this.m_CenterAssemblyMenuItem.Click += new EventHandler(this.OnCenterMenuItemClick);
            //
            // m_ToolStripMenuItem4
            //
            this.m_ToolStripMenuItem4.Name = "m_ToolStripMenuItem4";
            resources.ApplyResources(this.m_ToolStripMenuItem4, "m_ToolStripMenuItem4");
            //
            // m_AttachMenuItem
            //
            this.m_AttachMenuItem.Image = RallaLia.PKM.JulietApplication.Properties.Resources.attach;
            this.m_AttachMenuItem.Name = "m_AttachMenuItem";
            resources.ApplyResources(this.m_AttachMenuItem, "m_AttachMenuItem");
            this.m_AttachMenuItem.Click += new EventHandler(this.OnAttachMenuItemClick);
            //
            // m_ToolStripMenuItem6
            //
            this.m_ToolStripMenuItem6.Name = "m_ToolStripMenuItem6";
            resources.ApplyResources(this.m_ToolStripMenuItem6, "m_ToolStripMenuItem6");
            //
            // m_ShowHideToggleMenuItem
            //
            this.m_ShowHideToggleMenuItem.Name = "m_ShowHideToggleMenuItem";
            resources.ApplyResources(this.m_ShowHideToggleMenuItem, "m_ShowHideToggleMenuItem");
            this.m_ShowHideToggleMenuItem.Click += new EventHandler(this.OnShowHideToggleMenuItemClick);
            //
            // m_ShowMenuItem
            //
            this.m_ShowMenuItem.Name = "m_ShowMenuItem";
            resources.ApplyResources(this.m_ShowMenuItem, "m_ShowMenuItem");
            this.m_ShowMenuItem.Click += new EventHandler(this.OnShowMenuItemClick);
            //
            // m_HideMenuItem
            //
            this.m_HideMenuItem.Name = "m_HideMenuItem";
            resources.ApplyResources(this.m_HideMenuItem, "m_HideMenuItem");
            this.m_HideMenuItem.Click += new EventHandler(this.OnHideMenuItemClick);
            //
            // m_PartContextMenu
            //
            this.m_PartContextMenu.Items.AddRange(new ToolStripItem[] {
                this.m_PartsContextViewMenuItem,
                this.m_PartsLineDrawingMenuItem,
                this.toolStripSeparator5,
                this.m_CenterPartsMenuItem,
                this.toolStripSeparator1,
                this.m_PartsAttachMenuItem,
                this.m_PartsAttachToMenuItem,
                this.toolStripSeparator3,
                this.m_PartsShowHideToggleMenuItem,
                this.m_PartsShowMenuItem,
                this.m_PartsHideMenuItem,
                this.toolStripSeparator4,
                this.m_ShowCalloutMenuItem,
                this.m_HideCalloutMenuItem});
            this.m_PartContextMenu.Name = "m_PartContextMenu";
            resources.ApplyResources(this.m_PartContextMenu, "m_PartContextMenu");
            //
            // m_PartsContextViewMenuItem
            //
            this.m_PartsContextViewMenuItem.Image = RallaLia.PKM.JulietApplication.Properties.Resources.context_view;
            this.m_PartsContextViewMenuItem.Name = "m_PartsContextViewMenuItem";
            resources.ApplyResources(this.m_PartsContextViewMenuItem, "m_PartsContextViewMenuItem");
            this.m_PartsContextViewMenuItem.Click += new EventHandler(this.OnContextMenuItemClick);
            //
            // m_PartsLineDrawingMenuItem
            //
            this.m_PartsLineDrawingMenuItem.Image = RallaLia.PKM.JulietApplication.Properties.Resources.line_drawing;
            this.m_PartsLineDrawingMenuItem.Name = "m_PartsLineDrawingMenuItem";
            resources.ApplyResources(this.m_PartsLineDrawingMenuItem, "m_PartsLineDrawingMenuItem");
            this.m_PartsLineDrawingMenuItem.Click += new EventHandler(this.OnLineDrawingMenuItemClick);
            //
            // toolStripSeparator5
            //
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            //
            // m_CenterPartsMenuItem
            //
            this.m_CenterPartsMenuItem.Image = RallaLia.PKM.JulietApplication.Properties.Resources.Center;
            this.m_CenterPartsMenuItem.Name = "m_CenterPartsMenuItem";
            resources.ApplyResources(this.m_CenterPartsMenuItem, "m_CenterPartsMenuItem");
            this.m_CenterPartsMenuItem.Click += new EventHandler(this.OnCenterMenuItemClick);
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            //
            // m_PartsAttachMenuItem
            //
            this.m_PartsAttachMenuItem.Image = RallaLia.PKM.JulietApplication.Properties.Resources.attach;
            this.m_PartsAttachMenuItem.Name = "m_PartsAttachMenuItem";
            resources.ApplyResources(this.m_PartsAttachMenuItem, "m_PartsAttachMenuItem");
            this.m_PartsAttachMenuItem.Click += new EventHandler(this.OnAttachMenuItemClick);
            //
            // m_PartsAttachToMenuItem
            //
            this.m_PartsAttachToMenuItem.Name = "m_PartsAttachToMenuItem";
            resources.ApplyResources(this.m_PartsAttachToMenuItem, "m_PartsAttachToMenuItem");
            //
            // toolStripSeparator3
            //
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            //
            // m_PartsShowHideToggleMenuItem
            //
            this.m_PartsShowHideToggleMenuItem.Name = "m_PartsShowHideToggleMenuItem";
            resources.ApplyResources(this.m_PartsShowHideToggleMenuItem, "m_PartsShowHideToggleMenuItem");
            this.m_PartsShowHideToggleMenuItem.Click += new EventHandler(this.OnShowHideToggleMenuItemClick);
            //
            // m_PartsShowMenuItem
            //
            this.m_PartsShowMenuItem.Name = "m_PartsShowMenuItem";
            resources.ApplyResources(this.m_PartsShowMenuItem, "m_PartsShowMenuItem");
            this.m_PartsShowMenuItem.Click += new EventHandler(this.OnShowMenuItemClick);
            //
            // m_PartsHideMenuItem
            //
            this.m_PartsHideMenuItem.Name = "m_PartsHideMenuItem";
            resources.ApplyResources(this.m_PartsHideMenuItem, "m_PartsHideMenuItem");
            this.m_PartsHideMenuItem.Click += new EventHandler(this.OnHideMenuItemClick);
            //
            // toolStripSeparator4
            //
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            //
            // m_ShowCalloutMenuItem
            //
            this.m_ShowCalloutMenuItem.Name = "m_ShowCalloutMenuItem";
            resources.ApplyResources(this.m_ShowCalloutMenuItem, "m_ShowCalloutMenuItem");
            this.m_ShowCalloutMenuItem.Click += new EventHandler(this.OnShowCalloutsMenuItemClick);
            //
            // m_HideCalloutMenuItem
            //
            this.m_HideCalloutMenuItem.Name = "m_HideCalloutMenuItem";
            resources.ApplyResources(this.m_HideCalloutMenuItem, "m_HideCalloutMenuItem");
            this.m_HideCalloutMenuItem.Click += new EventHandler(this.OnHideCalloutsMenuItemClick);
            //
            // m_ObjectImageList
            //
            this.m_ObjectImageList.ColorDepth = ColorDepth.Depth32Bit;
            resources.ApplyResources(this.m_ObjectImageList, "m_ObjectImageList");
            this.m_ObjectImageList.TransparentColor = Color.Transparent;
            //
            // m_ObjectStateImageList
            //
            this.m_ObjectStateImageList.ColorDepth = ColorDepth.Depth32Bit;
            resources.ApplyResources(this.m_ObjectStateImageList, "m_ObjectStateImageList");
            this.m_ObjectStateImageList.TransparentColor = Color.Transparent;
            //
            // HierarchyTreeView
            //
            resources.ApplyResources(this, "$this");
            this.ImageList = this.m_ObjectImageList;
            this.LineColor = Color.Black;
            this.StateImageList = this.m_ObjectStateImageList;
            this.m_AssemblyContextMenu.ResumeLayout(false);
            this.m_PartContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion // Component Designer generated code

        #region Internal Methods

        /// <summary>
        /// Builds the entire tree.
        /// </summary>
        internal void BuildTree()
        {
            //firstly collect all the part nodes and clear the tree
            List<HierarchyPartNode> allPartNode = new List<HierarchyPartNode>();
            // Rebuilds the assembly structure from the workspace's primary attach relationships,
            // processed in list order. Each parent part gets its own assembly containing the
            // parent and its children, and nesting follows the chain of relationships.
            IPrimaryAttachRelationships attachRelation = m_Context.ActiveConfiguration.Workspace.PrimaryAttachRelationships;
            List<IAttachRelationship> attachRelationList = attachRelation.GetAllPrimaryRelationships();
            List<string> ParentIDList = new List<string>();
            // Hierarchy node of the base part. Only the assembly headed by this node is hung
            // directly under the root.
            IHierarchyPartNode unassignNode = (m_Context.GetBasePart() as IPart).AssociatedHierarchyNode;
            // Each descendant's TreeNode is removed from the view (the hierarchy itself is not
            // changed), and part nodes are kept for re-parenting. Old branches are dropped when
            // the root's children are cleared just after.
            foreach (HierarchyNodeBase node in m_Context.HierarchyRoot.Enumerate(NodeCollector.Selector.DescendantNodesOnly))
            {
                if (node is HierarchyPartNode)
                {
                    allPartNode.Add(node as HierarchyPartNode);
                }
                this.RemoveNodeFromTreeView(node);
            }
            // After this, each part's Parent points at the root, but none are root children yet.
            // They get placed under assemblies as the relationships are processed.
            m_Context.HierarchyRoot.Children.Clear();
            foreach (IHierarchyPartNode node in allPartNode)
            {
                // Assigning Parent does not add the part to the root's Children, so parts only
                // appear in the hierarchy once placed under an assembly or re-added below.
                node.Parent = m_Context.HierarchyRoot;
            }

            // build all the assemblies
            foreach (IAttachRelationship relation in attachRelationList)
            {
                IHierarchyPartNode childNode = (relation.Child as Part).AssociatedHierarchyNode;
                IHierarchyPartNode parentNode = (relation.Parent as Part).AssociatedHierarchyNode;

                // A parent part that has not headed an assembly yet gets a new one. Otherwise the
                // parent already sits at the top of an assembly, and the child, or the child's own
                // assembly, is appended to it.
                if (!(ParentIDList.Contains(parentNode.ID)))
                {
                    bool oldParentReserved = false;
                    IHierarchyBranchNode oldParent = null;
                    // A parent part already placed under another part's assembly is pulled out.
                    // Its new assembly is then nested in that old assembly, where the part used to
                    // be.
                    if (parentNode.Parent != m_Context.HierarchyRoot)
                    {
                        oldParentReserved = true;
                        parentNode.Parent.Children.Remove(parentNode);
                        oldParent = parentNode.Parent;
                    }
                    // The fixed name is a placeholder that RenameBranches later completes with a
                    // counter. The root's label names are copied with empty values, so the new
                    // assembly carries the same label set.
                    HierarchyBranchNode assemblyNode = new HierarchyBranchNode(Guid.NewGuid().ToString(), "Assembly ", null, false, m_EventHubKey, m_Context);
                    foreach (string label in m_Context.HierarchyRoot.Details.Labels.GetLabelNames())
                    {
                        assemblyNode.Details.Labels.Add(label, string.Empty);
                    }
                    // The parent part is added first, so it heads the assembly's child list.
                    assemblyNode.Children.Add(parentNode);
                    parentNode.Parent = assemblyNode;

                    // If the child part already heads an assembly, that whole assembly is nested
                    // here instead of the bare part.
                    if (!(ParentIDList.Contains(childNode.ID)))
                    {
                        assemblyNode.Children.Add(childNode);
                        childNode.Parent = assemblyNode;
                    }
                    else
                    {
                        // The child's assembly must still be free. If it already has a parent, the
                        // invariant check fails rather than moving the assembly a second time.
                        Invariant.Check(childNode.Parent.Parent == null, "The child part's assembly already has a parent.");
                        parentNode.Parent.Children.Add(childNode.Parent);
                        (childNode.Parent as IHierarchyNode).Parent = parentNode.Parent;
                    }

                    // Only the base part's assembly is attached to the root. Other assemblies stay
                    // unattached until a later relationship nests them.
                    if (parentNode == unassignNode)
                    {
                        assemblyNode.Parent = m_Context.HierarchyRoot;
                        m_Context.HierarchyRoot.Children.Add(assemblyNode);
                    }

                    // Puts the new assembly in the old assembly's child list, where the parent
                    // part was removed from earlier.
                    if (oldParentReserved)
                    {
                        parentNode.Parent.Parent = oldParent;
                        oldParent.Children.Add(parentNode.Parent);
                    }
                }
                // add new part node to the exist assembly
                else if (ParentIDList.Contains(childNode.ID))
                {
                    // The child heads its own assembly, so that assembly is moved under the
                    // parent's assembly, provided it has no parent yet.
                    Invariant.Check(childNode.Parent.Parent == null, "The child part's assembly already has a parent.");
                    parentNode.Parent.Children.Add(childNode.Parent);
                    (childNode.Parent as IHierarchyNode).Parent = parentNode.Parent;
                }
                //add a part to the end of the assembly
                else
                {
                    // A plain child part joins the assembly its parent heads.
                    parentNode.Parent.Children.Add(childNode);
                    childNode.Parent = parentNode.Parent;
                }
                // Recorded on every pass, so repeated parents are added more than once; duplicates
                // do not affect the Contains checks.
                ParentIDList.Add(parentNode.ID);
            }

            //remove the top assembly, which add in the last operation, and move all the child up
            if (attachRelationList.Count > 0)
            {
                // Example: relationships A→B then B→C, with A the base part. The first creates an
                // assembly X holding A and B under the root. The second pulls B out of X into a
                // new assembly Y with C and nests Y in X. X is then taken here, its children A and
                // Y move up to the root, and renaming gives Y the name "Assembly  01".
                IHierarchyBranchNode topNode = null;
                foreach (IHierarchyBranchNode node in m_Context.HierarchyRoot.Children.Values)
                {
                    topNode = node;
                    break;
                }

                // Each child of the top assembly is re-parented to the root before the now-empty
                // top assembly is removed and disposed.
                IHierarchyNodeCollection topNodeChildren = topNode.Children;
                foreach (IHierarchyNode node in topNodeChildren.Values)
                {
                    m_Context.HierarchyRoot.Children.Add(node);
                    node.Parent = m_Context.HierarchyRoot;
                }
                m_Context.HierarchyRoot.Children.Remove(topNode);
                // Disposed only after its children have been moved to the root.
                topNode.Dispose();

                //insert all new tree node to the treeview
                foreach (IHierarchyNode node in m_Context.HierarchyRoot.Children.Values)
                {
                    // Each root child is inserted with its subtree. InsertNodeToTreeView adds a
                    // missing root TreeNode first if needed. The assembly counter is then reset
                    // and RenameBranches numbers every branch depth-first.
                    InsertNodeToTreeView(node, true);
                }
                UpdateNodeSelection();

                //set the auto asssemble name count
                m_AssemblyNameCount = 1;
                // rename assembly
                RenameBranches(m_Context.HierarchyRoot);
            }
            else
            {
                // With no attach relationships, only the first collected part is added back under
                // the root and shown.
                m_Context.HierarchyRoot.Children.Add(allPartNode[0]);
                InsertNodeToTreeView(allPartNode[0], true);
                UpdateNodeSelection();
            }
        }

        /// <summary>
        /// Determines whether a new assembly can be created for the currently selected nodes.
        /// </summary>
        /// <returns>true if a new assembly can be created for the currently selected nodes; false otherwise.</returns>
        internal Boolean CanCreateNewAssembly()
        {
            // Returns false with no context. It also returns false unless exactly one branch is
            // selected anywhere in the tree and no explicitly selected node is a part, a locked
            // branch, or a branch with locked descendants. Two selected assemblies, for example,
            // give a count of 2 and false.
            if (m_Context == null)
            {
                return false;
            }

            // check if selection is not one branch node
            int count = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.BranchNodes).Count;
            // The count covers all selected branches in the hierarchy, not only those picked
            // explicitly.
            if (count != 1)
            {
                return false;
            }

            // check if any of the selected nodes is a part node or a locked branch
            foreach (HierarchyNodeBase node in m_Context.HierarchyRoot.Enumerate(SelectionController.ExplicitlySelectedNodes))
            {
                // A single selected part, or a branch that is locked or has locked descendants,
                // rules out creating an assembly.
                if ((node is HierarchyPartNode) || ((node is HierarchyBranchNode) && ((node.IsLocked == true) || (node as HierarchyBranchNode).DescendantNodesLocked)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether the selected branches can be locked or unlocked.
        /// </summary>
        /// <param name="canLock">If true the branches can be locked.</param>
        /// <param name="canUnlock">If true the branches can be unlocked.</param>
        internal void CanLockOrUnlockBranches(out Boolean canLock, out Boolean canUnlock)
        {
            // Both outputs start false and are ORed across the selected nodes, so a selection with
            // one locked and one unlocked assembly, both within one workspace, enables both. Any
            // disqualifying node met later sets both back to false and stops the scan.
            canLock = canUnlock = false;

            if (m_Context == null)
            {
                return;
            }

            // let the caller know if we have a locked or unlocked branch
            foreach (HierarchyNodeBase node in m_Context.HierarchyRoot.Enumerate(NodeCollector.Selector.SelectedNodes))
            {
                // skip locked individual parts
                if ((node is IHierarchyPartNode) && (node.IsLocked == true))
                {
                    // A locked part belongs to a locked assembly, whose branch node decides the
                    // outcome, so the part itself is skipped.
                    continue;
                }
                // if any part is not locked and has no selected parent or is the root node, disable this check
                else if (((node is IHierarchyPartNode) && (node.IsLocked == false) && (SelectionController.GetSelectedParentNode(node) == null)) ||
                        (node.IsRoot == true))
                {
                    // An unlocked top-level part, or the model root, cannot take part in grouping,
                    // so both actions are disabled for the whole selection.
                    canLock = canUnlock = false;
                    break;
                }

                IHierarchyBranchNode branch = node as IHierarchyBranchNode;
                if (branch != null)
                {
                    // if the branch has no descendant part nodes - skip it
                    if (branch.Collect(NodeCollector.Selector.PartNodes).Count == 0)
                    {
                        // A branch with no parts beneath it has nothing to lock, so both actions
                        // are disabled.
                        canLock = canUnlock = false;
                        break;
                    }

                    // Lock and unlock are only offered when all of the branch's parts lie in one
                    // workspace, either the primary canvas or a single parts bin.
                    bool allPartsInOneWorkspace = IsAssemblyPartsInOneWorkspace(branch);
                    // A branch with locked descendants contributes to unlock, and one without them
                    // contributes to lock.
                    canUnlock |= (allPartsInOneWorkspace && (branch.DescendantNodesLocked == true));
                    canLock |= (allPartsInOneWorkspace && (branch.DescendantNodesLocked == false));
                }
            }
        }

        /// <summary>
        /// Creates a new assembly from the currently selected nodes.
        /// </summary>
        internal void CreateAssembly()
        {
            // The precondition guarantees exactly one selected branch, which becomes the parent of
            // the new assembly.
            Precondition.Check(this.CanCreateNewAssembly() == true, "Cannot create new assemblies with given selected nodes");

            // The collection is copied into an ArrayList only to index its single element.
            ArrayList selectedBranches = new ArrayList(m_Context.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.BranchNodes).Values);
            this.CreateAssembly(selectedBranches[0] as HierarchyBranchNode);
        }

        /// <summary>
        /// Locks the branches currently selected in the hierarchy tree view.
        /// </summary>
        public void GroupSelectedBranches()
        {
            // change the branches' lock to true
            ChangeBranchesGrouping(true);
        }

        /// <summary>
        /// Unlocks the branches currently selected in the hierarchy tree view.
        /// </summary>
        public void UngroupSelectedBranches()
        {
            // change the branches' lock to false
            ChangeBranchesGrouping(false);
        }

        /// <summary>
        /// Updates the name of the model (root node of hierarchy).
        /// </summary>
        internal void UpdateModelName()
        {
            // Reuses the name-change handler with the root. That handler shows the model name from
            // AboutInformation, re-sorts, and skips reselection because the node is the root.
            this.OnNodeNameChanged(this, new Framework.Events.NodeNameChanged.Arguments(new Framework.Events.NodeNameChanged.Arguments.Values(m_Context.HierarchyRoot)));
        }

        #endregion // Internal Methods

        #region Event Handlers

        /// <summary>
        /// Occurs when the avalable actions of this tree view changes.
        /// </summary>
        /// <param name="args">An EventArgs that contains the event data.</param>
        private void OnAvailableActionsChanged(EventArgs args)
        {
            // Raised after selection, grouping and deletion changes, so that listeners can
            // re-query methods such as CanCreateNewAssembly.
            if (AvailableActionsChanged != null)
            {
                AvailableActionsChanged(this, args);
            }
        }

        /// <summary>
        /// Occurs when the state of the animation player changes.
        /// </summary>
        /// <param name="sender">The object that fires the event.</param>
        /// <param name="arguments">An object containing the arguments passed to the handler by the event handling object.</param>
        private void OnPlayerStateChange(object sender, Framework.ObjectManagement.AnimationManagement.Events.ChangePlayerState.Arguments arguments)
        {
            // When playback starts, the hierarchy selection is cleared and hub selection updates
            // are ignored until a Stopped state arrives. Any other player state leaves the flag
            // unchanged.
            if (arguments.ValueObject.PlayerState == RallaLia.Extensibility.KnowledgeObject.Animations.PlayerState.Playing)
            {
                m_Context.SelectionController.DeselectAll();
                m_IsAnimationPlaying = true;
            }
            else if (arguments.ValueObject.PlayerState == RallaLia.Extensibility.KnowledgeObject.Animations.PlayerState.Stopped)
            {
                // The flag is cleared before UpdateNodeSelection, which would otherwise be skipped
                // by the handler's guard path, so the tree catches up with selection changes made
                // during playback.
                m_IsAnimationPlaying = false;
                UpdateNodeSelection();
            }
        }

        /// <summary>
        /// Every message other than WM_KILLFOCUS is passed to the base window procedure.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // TreeNodes do not maintain focus rects and the underlying TreeView appears to be calling
            // WM_KILLFOCUS just before using them, leading to some oddness in label editing.
            // Ignoring WM_KILLFOCUS while label editing seems to resolve the problem.
            if (m.Msg != WM_KILLFOCUS)
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Raises the HandleCreated event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            // The base call comes first so the window handle exists before the synthetic message
            // is sent.
            base.OnHandleCreated(e);

            // send a setfocus message to repair focus-related problems that
            // occur when HierarchyExplorer loads before the application
            // window is created
            Message msg = new Message();
            // The message is handed straight to DefWndProc, so it bypasses this class's WndProc
            // override and reaches the default window procedure only.
            msg.HWnd = this.Handle;
            msg.Msg = WM_SETFOCUS;

            this.DefWndProc(ref msg);
        }

        /// <summary>
        /// Only nodes reachable through NextVisibleNode from TopNode are touched, so nodes inside
        /// collapsed branches keep their colours. Enabling reapplies the highlight rules, and
        /// disabling resets each node's foreground to the control's colour.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            // The base event is raised only after the node colours have been updated.
            for (TreeNode node = TopNode; node != null; node = node.NextVisibleNode)
            {
                if (this.Enabled)
                {
                    this.UpdateNodeAppearance(node);
                }
                else
                {
                    node.ForeColor = ForeColor;
                }
            }

            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// Handles three cases: a click on empty space deselects everything, a click that ends a
        /// range selects that range, and a single click selects one node. Each path records undo
        /// before and after the selection change, and the status bar then shows the number of
        /// selected parts.
        /// </summary>
        protected override void OnTreeNodeClicked(Framework.UserInterface.TreeNodeClickedEventArgs args)
        {
            // A null node means the click hit no node; that is recorded as an undoable
            // deselect-all.
            if (args.TreeNodeClicked == null)
            {
                m_EventManager.SetUndoBeforeAction(UndoRedoType.SelectAction, new Framework.UndoRedo.UndoableActionArgs(m_Context));

                // deselect all
                m_Context.SelectionController.DeselectAll();

                m_EventManager.SetUndoAfterAction(UndoRedoType.SelectAction, new Framework.UndoRedo.UndoableActionArgs(m_Context));

                m_EventManager.RefreshUserInterface();
            }
            // in multi-select mode, select the DAG of nodes between the start node stored in args and
            // the node that was clicked
            else if (args.StartOfNodeRange != null)
            {
                // SelectNodeRange records its own undo pair, so none is recorded here.
                SelectNodeRange(args.StartOfNodeRange, args.TreeNodeClicked, args.MultiselectMode);
            }
            else
            {
                // Undo recording starts before any selection change, so the snapshot holds the
                // selection as it was.
                m_EventManager.SetUndoBeforeAction(UndoRedoType.SelectAction, new Framework.UndoRedo.UndoableActionArgs(m_Context));

                HierarchyNodeBase hierarchyNodeClicked = args.TreeNodeClicked.Tag as HierarchyNodeBase;
                Invariant.ObjectNotNull(hierarchyNodeClicked, "hierarchyNodeClicked");

                // When the clicked node lies under a selected branch whose descendants are not
                // locked, a plain click narrows the selection to the clicked node rather than
                // adding to the branch selection.
                IHierarchyBranchNode selectedParent = SelectionController.GetSelectedParentNode(hierarchyNodeClicked);
                if (args.MultiselectMode == false && selectedParent != null && selectedParent.DescendantNodesLocked == false)
                {
                    m_Context.SelectionController.BeginSelectionUpdate();

                    // 1. Deselect the entire tree
                    m_Context.HierarchyRoot.Apply(NodeModifier.Modifier.DeselectNodes);

                    // 2. if the clicked node is a branch, select its sub-parts
                    HierarchyBranchNode branchNodeClicked = hierarchyNodeClicked as HierarchyBranchNode;
                    if (branchNodeClicked != null)
                    {
                        // Selects every part under the clicked branch and clears selection on its
                        // descendant branches, so only the clicked branch stays selected at branch
                        // level.
                        branchNodeClicked.Apply(NodeModifier.Modifier.SelectNodes, NodeCollector.Selector.PartNodes,
                                                NodeModifier.Modifier.DeselectNodes, NodeCollector.Selector.BranchNodes & NodeCollector.Selector.DescendantNodesOnly);
                    }

                    // 3. Select the clicked node
                    hierarchyNodeClicked.Selected = true;

                    // Closes the batch opened above, so the selection controller sees the three
                    // steps as one change.
                    m_Context.SelectionController.EndSelectionUpdate();
                }
                else
                {
                    // select or deselect the clicked node according to the multiselect mode
                    m_Context.SelectionController.SelectNode(hierarchyNodeClicked, args.MultiselectMode);
                }

                m_EventManager.SetUndoAfterAction(UndoRedoType.SelectAction, new Framework.UndoRedo.UndoableActionArgs(m_Context));

                m_EventManager.RefreshUserInterface();
            }

            // Counted after whichever path ran. With three parts selected, the
            // NumberOfPartsSelected text is formatted with "3".
            int selectedPartCount = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes).Count;
            m_EventManager.UpdateStatusBar(string.Format(RallaLia.PKM.JulietApplication.Resources.Strings.JulietApplicationStrings.NumberOfPartsSelected, selectedPartCount.ToString()));
        }

        /// <summary>
        /// The base is not called; the control's selection is always re-derived from the hierarchy
        /// selection.
        /// </summary>
        protected override void OnSelectionChanged(TreeViewEventArgs args)
        {
            UpdateNodeSelection();
        }

        /// <summary>
        /// Runs the base first, so SelectedNode reflects the click before label editing is allowed
        /// or blocked.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Editing is allowed only for a non-root branch. Part names and the model name cannot
            // be edited from a mouse click.
            if (SelectedNode != null && SelectedNode.Tag is HierarchyBranchNode && SelectedNode.Tag != m_Context.HierarchyRoot)
            {
                LabelEdit = true;
            }
            else
            {
                LabelEdit = false;
            }
        }

        /// <summary>
        /// Raises the NodeMouseClick event and shows the context menu on a right click.
        /// </summary>
        /// <param name="e">An EventArgs object that contains the event data.</param>
        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            // Only a single right-click on a node's label or icon opens a menu. Clicks on the
            // expander, the indentation or empty space are ignored.
            base.OnNodeMouseClick(e);

            // do not show menu if the node is expanded with mouse
            if ((e.Clicks != 1) || (e.Button != MouseButtons.Right))
            {
                return;
            }
            // The hit test separates label and icon hits from the expander glyph and the row
            // margins.
            TreeViewHitTestInfo info = HitTest(e.Location);
            if ((info.Node == null) || ((info.Location != TreeViewHitTestLocations.Label) && (info.Location != TreeViewHitTestLocations.Image)))
            {
                return;
            }

            // Branches, the root included, get the assembly menu. Anything else must be a part
            // node, or the invariant check fails.
            if (e.Node.Tag is HierarchyBranchNode)
            {
                this.PrepareAssemblyContextMenu(e.Node);
                m_AssemblyContextMenu.Show(this, e.Location);
            }
            else
            {
                // The menu is prepared for the clicked node and shown at the click point.
                Invariant.Check(e.Node.Tag is HierarchyPartNode, "The tree node does not contain a part node nor a branch node.");
                this.PreparePartContextMenu(e.Node);
                m_PartContextMenu.Show(this, e.Location);
            }
        }

        /// <summary>
        /// Raises the BeforeLabelEdit event.
        /// </summary>
        /// <param name="e">A NodeLabelEditEventArgs that contains the event data.</param>
        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            // Fails before the base raises BeforeLabelEdit if the event carries no node.
            Precondition.ArgumentNotNull(e.Node, "e.Node");
            base.OnBeforeLabelEdit(e);
        }

        /// <summary>
        /// F2 is the rename key; this override lets it edit assemblies only.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // F2 opens the editor only when exactly one non-root branch is selected. BeginEdit
            // needs LabelEdit to be true, which OnMouseDown sets for a selected non-root branch.
            if (e.KeyData == Keys.F2 && SelectedNode != null && SelectedNode.Tag is IHierarchyBranchNode
                && SelectedNode.Tag != m_Context.HierarchyRoot && this.GetSelectedNodesCount() == 1)
            {
                e.Handled = true;
                SelectedNode.BeginEdit();
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Raises the AfterLabelEdit event.
        /// </summary>
        /// <param name="e">A NodeLabelEditEventArgs that contains the event data.</param>
        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            // A null label means the edit was cancelled or left unchanged, so nothing is validated
            // or renamed.
            if (e.Node == null || e.Label == null)
            {
                base.OnAfterLabelEdit(e);
                return;
            }

            String newLabel = e.Label;
            String oldLabel = e.Node.Text;

            // The new text is shown at once, and the edit is then cancelled so that the control
            // does not apply the label itself. The lines below either commit the name to the
            // hierarchy or restore the old text.
            e.Node.Text = newLabel;
            IHierarchyNode hiNode = this.GetTreeNodeTag(e.Node);

            // Cancelling before calling the base keeps the control from overwriting the node text
            // after this method decides the outcome.
            e.CancelEdit = true;

            base.OnAfterLabelEdit(e);

            // Blank or whitespace-only names are rejected with a message matching the node kind,
            // and the old text returns.
            if (newLabel.Trim() == String.Empty)
            {
                String dummyMessage = (hiNode is HierarchyBranchNode) ? RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.BlankAssemblyNameMessage : RallaLia.PKM.JulietApplication.Resources.Strings.ErrorMessages.BlankPartNameMessage;
                this.ShowMessage(dummyMessage);
                e.Node.Text = oldLabel;
            }
            else if (newLabel != hiNode.Name)
            {
                // Assemblies are renamed without asking. Parts need confirmation through a dialog
                // the user can suppress with "do not show again".
                DialogResult result = DialogResult.Yes;
                if (hiNode is HierarchyPartNode)
                {
                    // When the user has suppressed the dialog, its stored answer is returned
                    // instead of asking again.
                    result = this.ShowConfirmMessageBox(RallaLia.PKM.JulietApplication.Resources.Strings.WarningMessages.PartNameChangeMessage, PartNameChangeMessageId);
                }

                if (result == DialogResult.Yes)
                {
                    // The hierarchy name is set between BeginEdit and a cancelling EndEdit. Any
                    // AfterLabelEdit this raises with a null label leaves through the first check
                    // above.
                    e.Node.BeginEdit();
                    hiNode.Name = newLabel;
                    e.Node.EndEdit(true);
                    e.Node.EnsureVisible();
                }
                else
                {
                    e.Node.Text = oldLabel;
                }
            }
        }

        /// <summary>
        /// Every selection change started by the base control is cancelled. Selection flows only
        /// through OnTreeNodeClicked, the selection controller and UpdateNodeSelection.
        /// </summary>
        protected override void OnUserSelectionChanging(NodeSelectionEventArgs args)
        {
            args.Cancel = true;
            base.OnUserSelectionChanging(args);
        }

        /// <summary>
        /// Leaving the control drops the drop-target highlight.
        /// </summary>
        protected override void OnDragLeave(EventArgs e)
        {
            m_NodeDraggedOver = null;
            this.SetNodesAppearances();

            base.OnDragLeave(e);
        }

        /// <summary>
        /// Starts a drag on any TreeNode; the control's own drag state plays no further part.
        /// </summary>
        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            if (e.Item is TreeNode)
            {
                // Only left-button drags start. The payload is the set of explicitly selected
                // hierarchy nodes, not the TreeNode under the pointer, and no drag starts when
                // that set is empty.
                if (e.Button == MouseButtons.Left)
                {
                    // need this since after draging in another window the nodes still stored but with out any knowledge about multiple selections
                    IHierarchyNodeCollection selectedNodes = m_Context.HierarchyRoot.Collect(SelectionController.ExplicitlySelectedNodes);
                    if (selectedNodes.Count > 0)
                    {
                        DoDragDrop(selectedNodes, DragDropEffects.Move);
                    }
                }
            }

            base.OnItemDrag(e);
        }

        /// <summary>
        /// Decides on each pointer move whether the hovered node can receive the dragged nodes,
        /// sets the effect to match, and refreshes the highlights.
        /// </summary>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            Point pt = PointToClient(new Point(drgevent.X, drgevent.Y));
            TreeNode dropNode = HitTest(pt).Node;

            // Drags from elsewhere, or hovering over empty space, show no drop effect and clear
            // the target highlight.
            if (drgevent.Data.GetDataPresent(typeof(HierarchyNodeCollection)) == false || dropNode == null)
            {
                drgevent.Effect = DragDropEffects.None;
                m_NodeDraggedOver = null;

                this.SetNodesAppearances();
                base.OnDragOver(drgevent);
                return;
            }

            // ensure that the target node is always within the visible area
            if (dropNode.PrevVisibleNode != null && dropNode.PrevVisibleNode.IsVisible == false)
            {
                // Bringing the neighbouring rows into view scrolls the tree while the pointer sits
                // near its top or bottom edge.
                dropNode.PrevVisibleNode.EnsureVisible();
            }

            if (dropNode.NextVisibleNode != null && dropNode.NextVisibleNode.IsVisible == false)
            {
                dropNode.NextVisibleNode.EnsureVisible();
            }

            // The dragged nodes come from the drag payload built in OnItemDrag.
            ICollection source = (drgevent.Data.GetData(typeof(HierarchyNodeCollection)) as HierarchyNodeCollection).Values;
            IHierarchyNode target = this.GetTreeNodeTag(dropNode);

            // part nodes cannot contain anything, so drag-dropping something onto a part node is the same as drag-dropping it onto its parent node.
            if (target is HierarchyPartNode)
            {
                // A part target is replaced by its parent branch, both in the hierarchy and in the
                // tree, so the tree highlights the branch that would receive the drop.
                target = target.Parent;
                dropNode = dropNode.Parent;
            }

            // The target was already validated on an earlier move, so the move effect is set
            // without rechecking.
            if (dropNode == m_NodeDraggedOver)
            {
                drgevent.Effect = DragDropEffects.Move;
                base.OnDragOver(drgevent);
                return;
            }

            // Stored before validation and cleared again on rejection, so a rejected target is
            // rechecked on every move.
            m_NodeDraggedOver = dropNode;
            bool moveAllowed = true;
            foreach (HierarchyNodeBase node in source)
            {
                // it is not allowed to move a node to the same parent.
                // it is not allowed to move a node into itself.
                // it is not allowed to put a branch node into one of its descendants.
                // it is not allowed to drop a branch into a locked branch
                if (node.Parent == target || node == target || (node is HierarchyBranchNode && target.IsDescendantOf(node as HierarchyBranchNode))
                    || target.DescendantNodesLocked == true)
                {
                    // One invalid node rejects the whole drag. For example, dragging assembly X
                    // onto a part inside X's child assembly Y targets Y, and Y is a descendant of
                    // X.
                    moveAllowed = false;
                    break;
                }
            }

            // The highlight refresh after this test shows an accepted target and clears a rejected
            // one.
            if (moveAllowed == true)
            {
                drgevent.Effect = DragDropEffects.Move;
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
                m_NodeDraggedOver = null;
            }

            // this is the place to descide which nodes should be highlighted
            this.SetNodesAppearances();

            base.OnDragOver(drgevent);
        }

        /// <summary>
        /// Moves the dropped nodes under the target branch and rebuilds their tree nodes. Expansion
        /// state, undo records and highlights are restored around the move.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            Point pt = PointToClient(new Point(drgevent.X, drgevent.Y));
            TreeNode dropNode = HitTest(pt).Node;

            m_NodeDraggedOver = null;

            // The locked test looks at the node under the pointer before a part is replaced by its
            // parent branch.
            if (drgevent.Data.GetDataPresent(typeof(HierarchyNodeCollection)) == false || dropNode == null || (dropNode.Tag as HierarchyNodeBase).DescendantNodesLocked)
            {
                this.SetNodesAppearances();

                m_NodeDraggedOver = null;
                base.OnDragDrop(drgevent);
                return;
            }

            // Reads the same payload as OnDragOver, but checks only the locked case again.
            ICollection source = (drgevent.Data.GetData(typeof(HierarchyNodeCollection)) as HierarchyNodeCollection).Values;
            IHierarchyNode target = this.GetTreeNodeTag(dropNode);

            // part nodes cannot contain anything, so drag-dropping something onto a part node is the same as drag-dropping it onto its parent node.
            if (target is HierarchyPartNode)
            {
                // As during the hover, a part target means its parent branch.
                target = target.Parent;
                dropNode = dropNode.Parent;
            }
            HierarchyBranchNode parentBranch = target as HierarchyBranchNode;

            // Repainting is suspended both in the control and through the event manager until the
            // move is finished.
            m_EventManager.LockDisplay();
            BeginUpdate();

            // Expansion state is recorded for each dragged branch and for its unlocked descendants
            // without locked children, because those are the ones that have tree nodes to restore.
            HierarchyNodeCollection nodesToMove = new HierarchyNodeCollection();
            Dictionary<HierarchyNodeBase, bool> expanded = new Dictionary<HierarchyNodeBase, bool>();
            foreach (HierarchyNodeBase nodeToMove in source)
            {
                nodesToMove.Add(nodeToMove);
                if (nodeToMove is HierarchyBranchNode)
                {
                    // Indexing assumes every dragged branch has a tree node.
                    expanded[nodeToMove] = m_HierarchyNodeMap[nodeToMove].IsExpanded;
                    HierarchyBranchNode draggedBranchNode = nodeToMove as HierarchyBranchNode;
                    Invariant.ObjectNotNull(draggedBranchNode, "draggedBranchNode");
                    if (!draggedBranchNode.DescendantNodesLocked)
                    {
                        // Descendants of a branch with locked descendants are skipped, because
                        // they have no tree nodes.
                        foreach (HierarchyNodeBase descendant in draggedBranchNode.Enumerate(NodeCollector.Selector.DescendantNodesOnly & NodeCollector.Selector.UnlockedNodes & !NodeCollector.Selector.NodesWithDescendantsLocked))
                        {
                            expanded[descendant] = m_HierarchyNodeMap[descendant].IsExpanded;
                        }
                    }
                }
            }

            // The undo snapshot is taken before anything moves, with the nodes and their
            // destination.
            m_EventManager.SetUndoBeforeAction(UndoRedoType.MoveHierarchyNodesAction, new Framework.UndoRedo.UndoableActionArgs(m_Context, nodesToMove, parentBranch));

            // remove nodes from the tree (must be done before modifying the hierarchy)
            foreach (HierarchyNodeBase node in source)
            {
                this.RemoveNodeFromTreeView(node);
            }

            // The final argument is passed as true; the returned collection is what the after-undo
            // record stores.
            IHierarchyNodeCollection movedNodes = m_Context.ActiveConfiguration.HierarchyDataManager.MoveHierarchyNodes(nodesToMove, parentBranch, true);
            TreeNode lastMoved = dropNode;
            foreach (HierarchyNodeBase node in source)
            {
                // Nodes that already have tree nodes again when the move returns are left alone.
                // The rest are inserted with their subtrees.
                if (m_HierarchyNodeMap.ContainsKey(node) == false)
                {
                    InsertNodeToTreeView(node, true);
                }
                // Ends as the tree node of the last dragged node, which is scrolled into view at
                // the end.
                lastMoved = m_HierarchyNodeMap[node];
            }
            // Toggle is used only where the new tree node's state differs from the recorded one,
            // returning each branch to how it was before the drop.
            foreach (HierarchyNodeBase node in expanded.Keys)
            {
                TreeNode treeNode = m_HierarchyNodeMap[node];
                if (treeNode.IsExpanded != expanded[node])
                {
                    treeNode.Toggle();
                }
            }

            // Closes the undo pair with the nodes the data manager reports as moved.
            m_EventManager.SetUndoAfterAction(UndoRedoType.MoveHierarchyNodesAction, new Framework.UndoRedo.UndoableActionArgs(m_Context, movedNodes));

            m_EventManager.RefreshUserInterface();

            // Repainting resumes only after the tree and the undo records are complete, then the
            // whole display is invalidated.
            EndUpdate();
            m_EventManager.UnlockDisplay();
            m_EventManager.InvalidateRegion(Framework.Events.InvalidateRegion.InvalidateAll);

            UpdateNodeSelection();

            base.OnDragDrop(drgevent);

            // Runs after the base DragDrop and is followed by a second refresh, so the view ends
            // on the last moved node.
            lastMoved.EnsureVisible();
            m_EventManager.RefreshUserInterface();
        }

        /// <summary>
        /// Clicking the item that is already checked does nothing; the display types cannot be
        /// unchecked from the menu.
        /// </summary>
        private void OnDisplayAssemblyClicked(object sender, EventArgs e)
        {
            if (m_DisplayAssemblyMenuItem.Checked == false)
            {
                ChangeLockedAssemblyDisplayType(LockedAssemblyToolTipTypes.DisplayAssemblyMetadata);
            }
        }

        private void OnDisplayBothClicked(object sender, EventArgs e)
        {
            if (m_DisplayBothMenuItem.Checked == false)
            {
                ChangeLockedAssemblyDisplayType(LockedAssemblyToolTipTypes.DisplayBoth);
            }
        }

        private void OnDisplayPartClicked(object sender, EventArgs e)
        {
            if (m_DisplayPartMenuItem.Checked == false)
            {
                ChangeLockedAssemblyDisplayType(LockedAssemblyToolTipTypes.DisplayPartMetadata);
            }
        }

        /// <summary>
        /// Collapses the listed branches and expands every other unlocked non-root branch, so the
        /// tree matches a saved collapse list. For branches A, B and C and the list [B], B
        /// collapses while A and C expand. IDs matching no such branch are ignored, and the root is
        /// not touched.
        /// </summary>
        private void OnSetCollapsedNodes(object sender, Framework.Events.SetCollapsedNodes.Arguments args)
        {
            // get all non root branch nodes that are no locked
            IHierarchyNodeCollection collapsible = m_Context.HierarchyRoot.Collect(!NodeCollector.Selector.Root & NodeCollector.Selector.BranchNodes & NodeCollector.Selector.UnlockedNodes);

            // collapse all tree nodes except the ones we got from the collection
            foreach (string treeViewNodeId in args.ValueObject.NodeIds)
            {
                // the branch should be collapsed
                if (collapsible.Contains(treeViewNodeId))
                {
                    // The map is indexed without a containment test, so each listed collapsible
                    // branch is expected to have a tree node.
                    TreeNode toCollapse = m_HierarchyNodeMap[collapsible[treeViewNodeId]];
                    // Removing the branch from the candidate set leaves only the branches still to
                    // be expanded.
                    collapsible.Remove(m_Context.ActiveConfiguration.HierarchyDataManager.FindNode(treeViewNodeId));

                    if (toCollapse.IsExpanded == true)
                    {
                        toCollapse.Collapse();
                    }
                }
            }

            // expand all the other nodes
            foreach (IHierarchyBranchNode branch in collapsible.Values)
            {
                // Branches without tree nodes are skipped here.
                if (m_HierarchyNodeMap.ContainsKey(branch))
                {
                    TreeNode toExpand = m_HierarchyNodeMap[branch];
                    if (toExpand.IsExpanded == false)
                    {
                        toExpand.Expand();
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when a configuration has been selected in the hierarchy explorer. Clears the tree from the previous
        /// configuration and fills it with the new configuration.
        /// </summary>
        /// <param name="sender">The object that fires the event.</param>
        /// <param name="args">An object containing the arguments passed to the handler by the event handling object.</param>
        private void OnConfigurationLoaded(object sender, Framework.Events.ConfigurationLoaded.Arguments args)
        {
            // The context is stored first, because FillTree reads it through Reset and
            // InsertNodeToTreeView.
            m_Context = args.ValueObject.Context;
            // FillTree calls Reset again itself, so the tree ends up holding only the new
            // configuration.
            this.Reset();
            this.FillTree();
        }

        /// <summary>
        /// Occurs when the context is closed. Cleares this tree view from all its elements.
        /// </summary>
        /// <param name="sender">The object that fires the event.</param>
        /// <param name="arguments">An object containing the arguments passed to the handler by the event handling object.</param>
        private void OnContextClosed(object sender, Framework.Events.ContextClosed.Arguments arguments)
        {
            // Cleared before Reset. Afterwards, methods such as CanCreateNewAssembly and
            // UpdateNodeSelection return early, while menu handlers still expect a context.
            m_Context = null;
            this.Reset();
        }

        /// <summary>
        /// Occurs when the selection of nodes is changed. Updatess the display of nodes.
        /// </summary>
        /// <param name="sender">The object that fires the event.</param>
        /// <param name="args">An object containing the arguments passed to the handler by the event handling object.</param>
        private void OnNodeSelectionUpdated(object sender, Framework.Events.NodeSelectionUpdated.Arguments args)
        {
            // update node selection is currently disabled during animations.
            if (m_IsAnimationPlaying == false)
            {
                // Resyncs the tree from the hierarchy selection, unless the animation player is
                // running.
                UpdateNodeSelection();
            }
        }

        /// <summary>
        /// Occurs when a node name has changed. Updates the displayed name of a node.
        /// </summary>
        /// <param name="sender">The object that fires the event.</param>
        /// <param name="arguments">An object containing the arguments passed to the handler by the event handling object.</param>
        private void OnNodeNameChanged(object sender, Framework.Events.NodeNameChanged.Arguments arguments)
        {
            // Null arguments fail these precondition checks before any tree state changes.
            Precondition.ArgumentNotNull(arguments, "arguments");
            Precondition.ObjectNotNull(arguments.ValueObject, "arguments.ValueObject");
            Precondition.ObjectNotNull(arguments.ValueObject.NodeChanged, "arguments.ValueObject.NodeChanged");

            IHierarchyNode changedNode = arguments.ValueObject.NodeChanged;
            // Nodes without a tree node, such as parts inside locked assemblies, are ignored.
            if (m_HierarchyNodeMap.ContainsKey(changedNode) == false)
            {
                return;
            }

            TreeNode uiNodeToChange = m_HierarchyNodeMap[changedNode];
            Invariant.ObjectNotNull(uiNodeToChange, "uiNodeToChange");

            BeginUpdate();
            ++m_UpdateCount;

            Invariant.ObjectNotNull((m_Context as KnowledgeObjectContext).AboutInformation, "AboutInformation");
            // The root always shows the model name from AboutInformation, not its own node name.
            uiNodeToChange.Text = changedNode.IsRoot ? (m_Context as KnowledgeObjectContext).AboutInformation.ModelName : changedNode.Name;
            // The name is part of the sort key, so the siblings are re-sorted after the text
            // changes.
            Sort();

            --m_UpdateCount;
            EndUpdate();

            if (!changedNode.IsRoot)
            {
                // A renamed non-root node is passed to SelectNodesInternal after the sort.
                SelectNodesInternal(new TreeNode[] { uiNodeToChange }, true);
            }
        }

        /// <summary>
        /// Occurs when a callout is created. Updates the icons of the relevant tree nodes.
        /// </summary>
        /// <param name="sender">The object that fires the event.</param>
        /// <param name="args">An object containing the arguments passed to the handler by the event handling object.</param>
        private void OnCalloutCreated(object sender, Framework.Events.CalloutCreated.Arguments args)
        {
            // A callout on a node without a tree node is ignored. For one with a tree node, the
            // state icon moves from EmptyDash to Callout, or to CalloutLink if the node also has
            // links.
            if (m_Context != null && m_HierarchyNodeMap.ContainsKey(args.ValueObject.Node))
            {
                IHierarchyNode node = args.ValueObject.Node;
                Invariant.Check(m_HierarchyNodeMap.ContainsKey(node), "The callout node is not in the tree.");
                TreeNode calloutUiNode = m_HierarchyNodeMap[node];
                Invariant.ObjectNotNull(calloutUiNode, "calloutUiNode");

                // Only the icons of this one node are recomputed.
                this.UpdateNodeIcon(calloutUiNode);
            }
        }

        /// <summary>
        /// Occurs when a callout is deleted. Updates the icons of the relevant tree nodes.
        /// </summary>
        /// <param name="sender">The object that fires the event.</param>
        /// <param name="args">An object containing the arguments passed to the handler by the event handling object.</param>
        private void OnCalloutDeleted(object sender, Framework.Events.CalloutDeleted.Arguments args)
        {
            // The icon is recomputed after deletion, so a node whose last callout is gone drops
            // back to Link or EmptyDash.
            if (m_Context != null)
            {
                IHierarchyNode node = args.ValueObject.Node;
                if (m_HierarchyNodeMap.ContainsKey(node))
                {
                    TreeNode calloutUiNode = m_HierarchyNodeMap[node];
                    Invariant.ObjectNotNull(calloutUiNode, "calloutUiNode");

                    this.UpdateNodeIcon(calloutUiNode);
                }
            }
        }

        /// <summary>
        /// Occurs when a branch node is grouped. Updates the icon of the grouped brach.
        /// </summary>
        /// <param name="sender">The object that fires the event.</param>
        /// <param name="args">An object containing the arguments passed to the handler by the event handling object.</param>
        private void OnBranchGrouped(object sender, Framework.Events.BranchGrouped.Arguments args)
        {
            // Only unlocked branches and roots of locked assemblies are updated; other branches
            // inside the group have no tree nodes of their own to change.
            foreach (HierarchyBranchNode branch in args.ValueObject.BranchesGrouped.Values)
            {
                // Such a branch must have a tree node, or the invariant check fails.
                if (branch.IsLocked == false || branch.IsRootOfLockedAssembly == true)
                {
                    Invariant.Check(m_HierarchyNodeMap.ContainsKey(branch), "The callout node is not in the tree.");
                    TreeNode branchUiNode = m_HierarchyNodeMap[branch];
                    Invariant.ObjectNotNull(branchUiNode, "branchUiNode");

                    this.UpdateNodeIcon(branchUiNode);

                    // The root of a locked assembly is shown as a single node, so its children's
                    // tree nodes are removed.
                    if (branch.IsRootOfLockedAssembly == true)
                    {
                        foreach (IHierarchyNode node in branch.Children.Values)
                        {
                            this.RemoveNodeFromTreeView(node);
                        }
                    }
                }
            }

            // The handler ends by telling listeners which actions are now available.
            this.EndUpdate();

            // update availabe actions
            this.OnAvailableActionsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when a branch node is ungrouped. Updates the icons of the relevant tree nodes.
        /// </summary>
        /// <param name="sender">The object that fires the event.</param>
        /// <param name="args">An object containing the arguments passed to the handler by the event handling object.</param>
        private void OnBranchUngrouped(object sender, Framework.Events.BranchUngrouped.Arguments args)
        {
            // Runs the same filter as grouping, but rebuilds children instead of removing them.
            this.BeginUpdate();
            foreach (HierarchyBranchNode branch in args.ValueObject.BranchesUngrouped.Values)
            {
                if (branch.IsLocked == false || branch.IsRootOfLockedAssembly == true)
                {
                    Invariant.Check(m_HierarchyNodeMap.ContainsKey(branch), "The callout node is not in the tree.");
                    TreeNode branchUiNode = m_HierarchyNodeMap[branch];
                    Invariant.ObjectNotNull(branchUiNode, "branchUiNode");

                    // Refreshes the branch's existing subtree icons first, since they now use
                    // unlocked images.
                    this.UpdateNodeDescendantIcons(branchUiNode);

                    // add new tree nodes
                    foreach (IHierarchyNode node in branch.Children.Values)
                    {
                        // The children were removed when the branch was grouped, so they are
                        // inserted again with their subtrees. Insertion fails its precondition if
                        // a child still has a tree node.
                        this.InsertNodeToTreeView(node, true);
                    }
                }
            }
            this.EndUpdate();

            // update availabe actions
            this.OnAvailableActionsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when a branch is deleted. Removes the branch nodes from the tree.
        /// </summary>
        /// <param name="sender">The object that fires the event.</param>
        /// <param name="arguments">An object containing the arguments passed to the handler by the event handling object.</param>
        private void OnBranchesDeleted(object sender, Framework.Events.BranchesDeleted.Arguments arguments)
        {
            // Null arguments fail these precondition checks before the tree changes.
            Precondition.ArgumentNotNull(arguments, "arguments");
            Precondition.ObjectNotNull(arguments.ValueObject, "arguments.ValueObject");
            Precondition.ObjectNotNull(arguments.ValueObject.DeletedNodes, "arguments.ValueObject.DeletedNodes");

            this.BeginUpdate();
            ++m_UpdateCount;

            Invariant.ObjectNotNull(m_Context, "Context");
            foreach (HierarchyBranchNode branchNode in arguments.ValueObject.DeletedNodes.Values)
            {
                // Descendants come out before the branch. RemoveNodeFromTreeView also recurses, so
                // nodes already gone are skipped by its containment check.
                foreach (HierarchyNodeBase node in branchNode.Enumerate(NodeCollector.Selector.DescendantNodesOnly))
                {
                    this.RemoveNodeFromTreeView(node);
                }

                // The branch's own tree node and map entry go last.
                this.RemoveNodeFromTreeView(branchNode);
            }

            this.OnAvailableActionsChanged(new EventArgs());

            // Branch icons depend on their children through IsNodeVisible, so every icon is
            // recomputed after deletion.
            UpdateAllIcons();
            --m_UpdateCount;

            this.EndUpdate();
        }

        /// <summary>
        /// Occurs when a branch is undeleted. Reinserts the branch nodes into the tree.
        /// </summary>
        /// <param name="sender">The object that fires the event.</param>
        /// <param name="arguments">An object containing the arguments passed to the handler by the event handling object.</param>
        private void OnBranchesUndeleted(object sender, Framework.Events.BranchesUndeleted.Arguments arguments)
        {
            // Null arguments fail these precondition checks, and a missing context fails the
            // invariant below.
            Precondition.ArgumentNotNull(arguments, "arguments");
            Precondition.ObjectNotNull(arguments.ValueObject, "arguments.ValueObject");
            Precondition.ObjectNotNull(arguments.ValueObject.UndeletedNodes, "arguments.ValueObject.UndeletedNodes");

            Invariant.ObjectNotNull(m_Context, "Context");

            this.BeginUpdate();
            foreach (HierarchyBranchNode branchNode in arguments.ValueObject.UndeletedNodes.Values)
            {
                // Any leftover tree nodes are removed first, so the inserts below do not fail
                // their precondition.
                if (m_HierarchyNodeMap.ContainsKey(branchNode))
                {
                    foreach (HierarchyNodeBase node in branchNode.Enumerate(NodeCollector.Selector.DescendantNodesOnly))
                    {
                        this.RemoveNodeFromTreeView(node);
                    }
                    this.RemoveNodeFromTreeView(branchNode);
                }
            }

            // Each branch is inserted with its subtree, and a missing ancestor gets a tree node of
            // its own.
            foreach (HierarchyBranchNode branchNode in arguments.ValueObject.UndeletedNodes.Values)
            {
                this.InsertNodeToTreeView(branchNode, true);
            }
            this.EndUpdate();
        }

        /// <summary>
        /// Occurs when a part is deleted. Removes the part nodes from the tree.
        /// </summary>
        /// <param name="sender">The object that fires the event.</param>
        /// <param name="arguments">An object containing the arguments passed to the handler by the event handling object.</param>
        private void OnPartsDeleted(object sender, Framework.Events.PartsDeleted.Arguments arguments)
        {
            // Null arguments fail these precondition checks before the tree changes.
            Precondition.ArgumentNotNull(arguments, "arguments");
            Precondition.ObjectNotNull(arguments.ValueObject, "arguments.ValueObject");
            Precondition.ObjectNotNull(arguments.ValueObject.DeletedNodes, "arguments.ValueObject.DeletedNodes");

            this.BeginUpdate();
            m_UpdateCount++;

            // The explicit variant clears the control's selection and rebuilds the parent's child
            // list without the part.
            foreach (HierarchyPartNode partNode in arguments.ValueObject.DeletedNodes.Values)
            {
                this.RemoveNodeFromTreeViewExplicitly(partNode);
            }

            // Branch icons are recomputed afterwards, because visibility and callout state may now
            // differ.
            UpdateAllIcons();
            m_UpdateCount--;

            this.EndUpdate();
        }

        /// <summary>
        /// Occurs when a part is inserted. Inserts the part node to the tree.
        /// </summary>
        /// <param name="sender">The object that fires the event.</param>
        /// <param name="arguments">An object containing the arguments passed to the handler by the event handling object.</param>
        private void OnPartsInserted(object sender, Framework.Events.PartsInserted.Arguments arguments)
        {
            // InsertedNodes is read by its keys.
            Precondition.ArgumentNotNull(arguments, "arguments");
            Precondition.ObjectNotNull(arguments.ValueObject, "arguments.ValueObject");
            Precondition.ObjectNotNull(arguments.ValueObject.InsertedNodes, "arguments.ValueObject.UndeletedNodes");

            this.BeginUpdate();

            // remove to make sure no node will be in the list twice
            foreach (IHierarchyPartNode node in arguments.ValueObject.InsertedNodes.Keys)
            {
                // Parts already shown are removed first, so insertion does not meet an existing
                // entry and each part appears once.
                if (m_HierarchyNodeMap.ContainsKey(node))
                {
                    this.RemoveNodeFromTreeView(node);
                }
            }

            foreach (HierarchyPartNode partNode in arguments.ValueObject.InsertedNodes.Keys)
            {
                this.InsertNodeToTreeView(partNode, true);
            }

            this.EndUpdate();
        }

        /// <summary>
        /// Occurs when the node tree is moved. Removes the moved branch nodes from the old location and inserts them to the new location.
        /// </summary>
        /// <param name="sender">The object that fires the event.</param>
        /// <param name="arguments">An object containing the arguments passed to the handler by the event handling object.</param>
        private void OnViwerTreeNodeMoved(object sender, Framework.Events.ViewerTreeNodeMoved.Arguments arguments)
        {
            // Removes each moved node's tree nodes and inserts them again at their new places,
            // keeping the expanded branches open.
            Precondition.ArgumentNotNull(arguments, "arguments");
            Precondition.ObjectNotNull(arguments.ValueObject, "arguments.ValueObject");
            Precondition.ObjectNotNull(arguments.ValueObject.NodesMoved, "arguments.ValueObject.NodesMoved");

            // remember the expanded state of branches that'll be moved
            Dictionary<IHierarchyNode, bool> expanded = new Dictionary<IHierarchyNode, bool>();

            this.BeginUpdate();
            ++m_UpdateCount;

            // remove tree nodes from the tree (to be inserted again later)
            foreach (HierarchyNodeBase hiNode in arguments.ValueObject.NodesMoved.Values)
            {
                // Expansion state is read before removal, while the tree nodes still exist.
                if (hiNode is HierarchyBranchNode)
                {
                    expanded.Add(hiNode, m_HierarchyNodeMap[hiNode].IsExpanded);

                    // remember the expanded state of descendants as well
                    foreach (HierarchyNodeBase descendant in
                        GetNodesSortedByLevel((hiNode as HierarchyBranchNode).Collect(!NodeCollector.Selector.Node(hiNode)).Values))
                    {
                        // Descendants are visited deepest first, so children are removed before
                        // their parents. Levels 2, 4 and 3 come in the order 4, 3, 2.
                        if (descendant is HierarchyBranchNode && m_HierarchyNodeMap.ContainsKey(descendant))
                        {
                            expanded.Add(descendant, m_HierarchyNodeMap[descendant].IsExpanded);
                        }
                        // Descendants without tree nodes pass harmlessly, since removal checks the
                        // map first.
                        this.RemoveNodeFromTreeView(descendant);
                    }
                }
                this.RemoveNodeFromTreeView(hiNode);
            }

            // now insert all tree nodes
            foreach (HierarchyNodeBase hiNode in arguments.ValueObject.NodesMoved.Values)
            {
                // Reinserting each moved node rebuilds its whole subtree beneath the new parent.
                this.InsertNodeToTreeView(hiNode, true);
            }

            // restore expanded state
            foreach (IHierarchyNode node in expanded.Keys)
            {
                // New tree nodes start collapsed, so only branches recorded as expanded need
                // action.
                if (expanded[node])
                {
                    m_HierarchyNodeMap[node].Expand();
                }
            }

            --m_UpdateCount;
            // Icons and selection are refreshed after the rebuild.
            this.UpdateAllIcons();
            this.EndUpdate();

            this.UpdateNodeSelection();
        }

        /// <summary>
        /// Recomputes every icon when a context is loaded.
        /// </summary>
        private void OnUpdateLeftIcons(object sender, Framework.Events.UpdateLeftIcons.Arguments none)
        {
            if (m_Context != null)
            {
                this.UpdateAllIcons();
            }
        }

        /// <summary>
        /// Checked before the increment, so a count that has already gone negative fails the
        /// invariant check.
        /// </summary>
        private void OnSuspendHandling(object sender, Framework.Events.SuspendHandling.Arguments unused)
        {
            Invariant.Check(m_SuspendHandlingCount >= 0, "Suspend handling count is smaller than zero.");
            m_SuspendHandlingCount++;
        }

        /// <summary>
        /// Decrements before checking, so a resume without a matching suspend fails the invariant
        /// check.
        /// </summary>
        private void OnResumeHandling(object sender, Framework.Events.ResumeHandling.Arguments args)
        {
            // Nested suspends need the same number of resumes before UpdateNodeSelection runs
            // again.
            m_SuspendHandlingCount--;
            Invariant.Check(m_SuspendHandlingCount >= 0, "Suspend handling count is smaller than zero.");
        }

        /// <summary>
        /// Event handler. Invoked when user selects the new assembly menu item. Creates a new assembly.
        /// </summary>
        /// <param name="sender">The origin of the event.</param>
        /// <param name="e">A EventArgs that contains the event data.</param>
        private void OnCreateAssemblyMenuItemClick(object sender, EventArgs e)
        {
            // Uses the node the menu was opened on, not the selection. Unlike the public
            // CreateAssembly overload, it skips the CanCreateNewAssembly precondition; the menu's
            // enabled state decides instead.
            TreeNode node = this.GetAssemblyMenuTag();
            IHierarchyNode hiNode = this.GetTreeNodeTag(node);
            Invariant.Check(hiNode is HierarchyBranchNode, "The clicked node is not a branch node");

            // Creates the assembly under the clicked branch and opens its name for editing.
            this.CreateAssembly(hiNode as HierarchyBranchNode);
        }

        /// <summary>
        /// Event handler. Invoked when user selects the delete assembly menu item. Deletes the assembly.
        /// </summary>
        /// <param name="sender">The origin of the event.</param>
        /// <param name="e">A EventArgs that contains the event data.</param>
        private void OnDeleteAssemblyMenuItemClick(object sender, EventArgs e)
        {
            // Every selected branch is deleted, however it was selected. Selected parts are left
            // out.
            HierarchyNodeCollection nodesToDelete = new HierarchyNodeCollection();
            foreach (HierarchyNodeBase node in m_Context.HierarchyRoot.Enumerate(NodeCollector.Selector.SelectedNodes))
            {
                if (node is HierarchyBranchNode)
                {
                    nodesToDelete.Add(node);
                }
            }
            // The deselect undo pair is nested inside the delete pair, so undoing the deletion
            // also restores the selection that existed before.
            m_EventManager.SetUndoBeforeAction(UndoRedoType.DeleteBranchesAction, new Framework.UndoRedo.UndoableActionArgs(m_Context, nodesToDelete));
            m_EventManager.SetUndoBeforeAction(UndoRedoType.SelectAction, new Framework.UndoRedo.UndoableActionArgs(m_Context));

            // deselect all
            m_Context.SelectionController.DeselectAll();

            m_EventManager.SetUndoAfterAction(UndoRedoType.SelectAction, new Framework.UndoRedo.UndoableActionArgs(m_Context));

            // The data manager removes the branches. Tree nodes are removed when its
            // BranchesDeleted event reaches this view.
            this.m_Context.ActiveConfiguration.HierarchyDataManager.DeleteBranches(nodesToDelete);

            m_EventManager.SetUndoAfterAction(UndoRedoType.DeleteBranchesAction, new Framework.UndoRedo.UndoableActionArgs(m_Context, nodesToDelete));
            m_EventManager.ContextModified(m_Context, true);
        }

        /// <summary>
        /// Event handler. Invoked when user selects the rename assembly menu item. Placed the assembly in the edit node mode.
        /// </summary>
        /// <param name="sender">The origin of the event.</param>
        /// <param name="e">A EventArgs that contains the event data.</param>
        private void OnRenameAssemblyMenuItemClick(object sender, EventArgs e)
        {
            // Opens the label editor on the node the assembly menu was opened on.
            TreeNode node = this.GetAssemblyMenuTag();
            node.BeginEdit();
        }

        /// <summary>
        /// Event handler. Invoked when user selects the lock attachments assembly menu item. Locks the attachment assemblies.
        /// </summary>
        /// <param name="sender">The origin of the event.</param>
        /// <param name="e">A EventArgs that contains the event data.</param>
        private void OnLockAssemblyMenuItemClick(object sender, EventArgs e)
        {
            this.GroupSelectedBranches();
        }

        /// <summary>
        /// Event handler. Invoked when user selects the unlock attachments menu item. Unlocks the attachment assemblies.
        /// </summary>
        /// <param name="sender">The origin of the event.</param>
        /// <param name="e">A EventArgs that contains the event data.</param>
        private void OnUnlockAssemblyMenuItemClick(object sender, EventArgs e)
        {
            this.UngroupSelectedBranches();
        }

        /// <summary>
        /// Attaches the selected parts through an undoable action, then marks the context modified.
        /// </summary>
        private void OnAttachMenuItemClick(object sender, EventArgs e)
        {
            m_EventManager.ChangeMouseCursor(Cursors.WaitCursor);

            // Only selected part nodes are passed; selected branches are left out.
            AttachPartsAction action = new AttachPartsAction(m_Context, m_Context.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes));
            // The action is committed here and then pushed onto the owning HierarchyExplorer's
            // undo stack. This assumes the control's Parent is a HierarchyExplorer.
            action.Commit();
            (Parent as HierarchyExplorer).OwnerForm.SessionManager.UndoRedoStack.Push(action);

            m_EventManager.ChangeMouseCursor(Cursors.Default);
            m_EventManager.ContextModified(m_Context, true);
            m_EventManager.RefreshUserInterface();
        }

        /// <summary>
        /// The sender is a drop-down item created by PopulateAttachToMenu, and its Tag carries the
        /// chosen relationship.
        /// </summary>
        private void OnAttachToMenuItemClick(object sender, EventArgs e)
        {
            Precondition.Argument(sender is ToolStripItem, "invalid sender");
            Precondition.Argument((sender as ToolStripItem).Tag is IAttachRelationship, "invalid tag");
            Precondition.Check(m_PartsAttachToMenuItem.Tag is IHierarchyPartNode, "selected Part not populated n the attach to tag");

            m_EventManager.ChangeMouseCursor(Cursors.WaitCursor);

            // Attaches the part stored in the Attach To item's Tag to the chosen relationship.
            AttachToPartAction action = new AttachToPartAction(m_Context, m_PartsAttachToMenuItem.Tag as IHierarchyPartNode, (sender as ToolStripItem).Tag as IAttachRelationship);
            action.Commit();
            (Parent as HierarchyExplorer).OwnerForm.SessionManager.UndoRedoStack.Push(action);

            // The stored part is cleared, so a stale tag is not reused the next time the menu
            // opens.
            m_PartsAttachToMenuItem.Tag = null;
            m_EventManager.ChangeMouseCursor(Cursors.Default);
            m_EventManager.ContextModified(m_Context, true);
            m_EventManager.RefreshUserInterface();
        }

        /// <summary>
        /// Visibility changes are left to the context; the tree picks them up through the refresh
        /// and later icon events.
        /// </summary>
        private void OnShowHideToggleMenuItemClick(object sender, EventArgs e)
        {
            m_Context.ToggleVisible();
            m_EventManager.RefreshUserInterface();
        }

        private void OnShowMenuItemClick(object sender, EventArgs e)
        {
            m_Context.MakeVisible();
            m_EventManager.RefreshUserInterface();
        }

        private void OnHideMenuItemClick(object sender, EventArgs e)
        {
            m_Context.MakeInvisible();
            m_EventManager.RefreshUserInterface();
        }

        /// <summary>
        /// Shows the callouts of the selected nodes in one step, with an undo snapshot of the
        /// affected callouts.
        /// </summary>
        private void OnShowCalloutsMenuItemClick(object sender, EventArgs e)
        {
            m_EventManager.LockDisplay();
            // Suspending handling keeps UpdateNodeSelection from running for each intermediate
            // event while callouts change.
            m_EventManager.SuspendHandling();

            CalloutCollection calloutCollection = new CalloutCollection();
            // Despite its name, the collection holds every selected node, parts and branches
            // alike, and all of them are passed to ShowPartCallouts.
            ICollection selectedBranches = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes).Values;
            foreach (IHierarchyPartNode node in m_Context.HierarchyRoot.Enumerate(NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes))
            {
                foreach (Callout callout in node.Details.Callouts)
                {
                    calloutCollection.Add(callout);
                }
            }

            // Only callouts of selected parts go into the undo record, with true as the visibility
            // being applied.
            m_EventManager.SetUndoBeforeAction(UndoRedoType.SetVisibilityOfCalloutsAction, new Framework.UndoRedo.UndoableActionArgs(m_Context, calloutCollection, true));
            // After the change, icons are recomputed, then display and handling resume in reverse
            // order and the UI refreshes.
            m_EventManager.ShowPartCallouts(selectedBranches, true);
            UpdateAllIcons();
            m_EventManager.UnlockDisplay();
            m_EventManager.ResumeHandling();
            m_EventManager.RefreshUserInterface();
        }

        private void OnHideCalloutsMenuItemClick(object sender, EventArgs e)
        {
            m_EventManager.LockDisplay();
            m_EventManager.SuspendHandling();

            CalloutCollection calloutCollection = new CalloutCollection();
            ICollection selectedBranches = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes).Values;
            foreach (HierarchyNodeBase node in m_Context.HierarchyRoot.Enumerate(NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes))
            {
                foreach (Callout callout in node.Details.Callouts)
                {
                    calloutCollection.Add(callout);
                }
            }

            m_EventManager.SetUndoBeforeAction(UndoRedoType.SetVisibilityOfCalloutsAction, new Framework.UndoRedo.UndoableActionArgs(m_Context, calloutCollection, false));
            m_EventManager.ShowPartCallouts(selectedBranches, false);
            UpdateAllIcons();
            m_EventManager.UnlockDisplay();
            m_EventManager.ResumeHandling();
            m_EventManager.RefreshUserInterface();
        }

        /// <summary>
        /// Toggles context view on or off. Any callout, animation and part-select modes are left at
        /// the same time.
        /// </summary>
        private void OnContextMenuItemClick(object sender, EventArgs e)
        {
            KnowledgeObjectContextState currentState = m_Context.CurrentState;

            KnowledgeObjectContextState newState = currentState;
            // These three bits are cleared whichever way the view goes. A state of AnimationMode
            // outside context view becomes ViewingInContext, and other bits are kept.
            newState &= ~KnowledgeObjectContextState.CalloutMode;
            newState &= ~KnowledgeObjectContextState.AnimationMode;
            newState &= ~KnowledgeObjectContextState.PartSelect; // always clear part select bit for starters

            // The current view is read from IsInContextView, not from the flag in CurrentState,
            // and the flag is set to its opposite.
            if (m_Context.IsInContextView)
            {
                newState &= ~KnowledgeObjectContextState.ViewingInContext;
            }
            else // is not in context view
            {
                newState |= KnowledgeObjectContextState.ViewingInContext;
            }

            m_Context.CurrentState = newState;
            m_EventManager.RefreshUserInterface();
        }

        /// <summary>
        /// Same pattern as the context-view handler, but toggling LineDrawingMode according to
        /// IsInLineDrawingView.
        /// </summary>
        private void OnLineDrawingMenuItemClick(object sender, EventArgs e)
        {
            KnowledgeObjectContextState currentState = m_Context.CurrentState;

            KnowledgeObjectContextState newState = currentState;
            newState &= ~KnowledgeObjectContextState.CalloutMode;
            newState &= ~KnowledgeObjectContextState.AnimationMode;
            newState &= ~KnowledgeObjectContextState.PartSelect; // always clear part select bit for starters

            // The other mode bits were already cleared above, so this only flips the line-drawing
            // flag.
            if (m_Context.IsInLineDrawingView)
            {
                newState &= ~KnowledgeObjectContextState.LineDrawingMode;
            }
            else // is not in line drawing view
            {
                newState |= KnowledgeObjectContextState.LineDrawingMode;
            }

            m_Context.CurrentState = newState;
            m_EventManager.RefreshUserInterface();
        }

        /// <summary>
        /// Centres the primary camera on the selected part nodes; selected branches contribute
        /// through their parts only if those are selected too.
        /// </summary>
        private void OnCenterMenuItemClick(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");
            m_Context.PrimaryViewport.ActiveCamera.CenterParts(m_Context, m_Context.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes));
        }
        #endregion // Event Handlers

        #region Private Methods

        /// <summary>
        /// Fills the image lists with the node icons and the node state icons.
        /// </summary>
        private void LoadImageLists()
        {
            // Only the object list is cleared before filling. The order of the Add calls defines
            // the image index constants.
            m_ObjectImageList.Images.Clear();
            m_ObjectImageList.Images.Add(RallaLia.PKM.JulietApplication.Properties.Resources.Empty16x16);
            m_ObjectImageList.Images.Add(RallaLia.PKM.JulietApplication.Properties.Resources.Part_Part);
            m_ObjectImageList.Images.Add(RallaLia.PKM.JulietApplication.Properties.Resources.Part_Part_Hidden);
            m_ObjectImageList.Images.Add(RallaLia.PKM.JulietApplication.Properties.Resources.Part_Assembly);
            m_ObjectImageList.Images.Add(RallaLia.PKM.JulietApplication.Properties.Resources.Part_Assembly_Hidden);
            m_ObjectImageList.Images.Add(RallaLia.PKM.JulietApplication.Properties.Resources.Part_Assembly_Locked);
            m_ObjectImageList.Images.Add(RallaLia.PKM.JulietApplication.Properties.Resources.Part_Assembly_Locked_Hidden);
            // Position 7 holds the model icon used by ObjectImageIndex_Model.
            m_ObjectImageList.Images.Add(RallaLia.PKM.JulietApplication.Properties.Resources.attach_all);
            m_ObjectImageList.Images.Add(RallaLia.PKM.JulietApplication.Properties.Resources.part_model_hidden);

            // State icons, in ObjectStateImageIndex order: empty, dash, callout, link, callout
            // with link.
            m_ObjectStateImageList.Images.Add(RallaLia.PKM.JulietApplication.Properties.Resources.Empty16x16);
            m_ObjectStateImageList.Images.Add(RallaLia.PKM.JulietApplication.Properties.Resources.Empty_Dash);
            m_ObjectStateImageList.Images.Add(RallaLia.PKM.JulietApplication.Properties.Resources.Part_State_Callout);
            m_ObjectStateImageList.Images.Add(RallaLia.PKM.JulietApplication.Properties.Resources.Part_State_Link);
            m_ObjectStateImageList.Images.Add(RallaLia.PKM.JulietApplication.Properties.Resources.Part_State_CalloutLink);
        }

        /// <summary>
        /// Copies the collection and sorts it deepest level first, so removing in this order
        /// handles children before parents.
        /// </summary>
        private ICollection GetNodesSortedByLevel(ICollection listToSort)
        {
            ArrayList sortedList = new ArrayList(listToSort);
            // NodeLevelComparator orders by descending Level.
            sortedList.Sort(new NodeLevelComparator());
            return sortedList;
        }

        /// <summary>
        /// Rename all of the descendant branch nodes with auto gen assembly name.
        /// </summary>
        private void RenameBranches(IHierarchyBranchNode branchNode)
        {
            // Numbers branches depth-first in pre-order: each branch gets its number before its
            // children. For root children A (holding B) and C, visited in that order, the numbers
            // are 01, 02 and 03.
            foreach (IHierarchyNode node in branchNode.Children.Values)
            {
                IHierarchyBranchNode childNode = node as IHierarchyBranchNode;
                if (childNode != null)
                {
                    // Appends the counter to the current name and advances it, so every branch
                    // gets a distinct suffix within one pass.
                    childNode.Name = String.Format(AutoGenAssemblyName, childNode.Name, m_AssemblyNameCount++);
                    this.RenameBranches(childNode);
                }
            }
        }

        /**
         * Initializes the tree.
         */
        private void FillTree()
        {
            // Needs a loaded context; the root comes from the active configuration's hierarchy
            // data manager.
            Precondition.ObjectNotNull(m_Context, "m_Context");

            IHierarchyBranchNode rootNode = m_Context.ActiveConfiguration.HierarchyDataManager.HierarchyRoot;
            Invariant.ObjectNotNull(rootNode, "rootNode");

            this.BeginUpdate();
            ++m_UpdateCount;

            // Clears any previous tree before inserting the root with its whole subtree.
            Reset();
            InsertNodeToTreeView(rootNode, true);

            // Starts fully expanded, then sorts with TreeViewNodeComparer.
            ExpandAll();
            Sort();

            --m_UpdateCount;
            this.EndUpdate();
        }

        /// <summary>
        /// Updates the icons in the tree.
        /// </summary>
        private void UpdateAllIcons()
        {
            // A disabled tree keeps its icons until it is enabled and refreshed again.
            if (Enabled == false)
            {
                return;
            }

            // The finally block restores layout even if an icon lookup throws partway through.
            this.SuspendLayout();
            try
            {
                foreach (HierarchyNodeBase node in m_HierarchyNodeMap.Keys)
                {
                    UpdateNodeIcon(m_HierarchyNodeMap[node]);
                }
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Updates the icon of the given node.
        /// </summary>
        /// <param name="node">The node to update.</param>
        private void UpdateNodeIcon(TreeNode node)
        {
            // The selected image is always set to the main icon, so a node looks the same whether
            // selected or not.
            Precondition.ObjectNotNull(node, "node");

            // update main icon
            int newIndex = node.SelectedImageIndex = GetNodeIconIndex(GetTreeNodeTag(node));
            // ImageIndex is assigned only when it changes, so nodes whose icon is unchanged are
            // not touched.
            if (node.ImageIndex != newIndex)
            {
                node.ImageIndex = newIndex;
            }

            // update state icon
            int newStateIndex = GetNodeIconStateIndex(GetTreeNodeTag(node));
            // The state icon follows the same compare-then-assign rule.
            if (node.StateImageIndex != newStateIndex)
            {
                node.StateImageIndex = newStateIndex;
            }
        }

        /// <summary>
        /// Recurses the tree updating the icon of the given node and all its descendants.
        /// </summary>
        /// <param name="node">The root of the tree to update.</param>
        private void UpdateNodeDescendantIcons(TreeNode node)
        {
            // Walks the TreeNode children, so nodes hidden inside locked branches are not visited.
            Precondition.ObjectNotNull(node, "node");

            UpdateNodeIcon(node);
            // Recurses through the control's node tree, not the hierarchy.
            foreach (TreeNode child in node.Nodes)
            {
                this.UpdateNodeDescendantIcons(child);
            }
        }

        /// <summary>
        /// Determines the index of the main icon for the given node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>The index.</returns>
        private int GetNodeIconIndex(IHierarchyNode node)
        {
            // Without a context every node gets the empty icon.
            Precondition.ObjectNotNull(node, "node");

            if (m_Context == null)
            {
                return ObjectImageIndex_Empty;
            }

            int iconIndex = ObjectImageIndex_Empty;

            // Root, locked assembly, plain assembly and part each have a visible and a hidden
            // icon. A locked assembly whose parts are all hidden gets AssemblyLocked_Hidden, index
            // 6.
            if (node is HierarchyBranchNode)
            {
                if (node.IsRoot == true)
                {
                    iconIndex = this.IsNodeVisible(node) ? ObjectImageIndex_Model : ObjectImageIndex_Model_Hidden;
                }
                else if (node.IsLocked || (node as HierarchyBranchNode).DescendantNodesLocked)
                {
                    // A branch counts as locked if it is locked itself or if its descendants are
                    // locked.
                    iconIndex = this.IsNodeVisible(node) ? ObjectImageIndex_AssemblyLocked : ObjectImageIndex_AssemblyLocked_Hidden;
                }
                else
                {
                    iconIndex = this.IsNodeVisible(node) ? ObjectImageIndex_Assembly : ObjectImageIndex_Assembly_Hidden;
                }
            }
            else
            {
                iconIndex = this.IsNodeVisible(node) ? ObjectImageIndex_Part : ObjectImageIndex_Part_Hidden;
            }

            return iconIndex;
        }

        /// <summary>
        /// Determines the index of the state icon for the given node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>The index.</returns>
        private int GetNodeIconStateIndex(IHierarchyNode node)
        {
            // Without a context every node gets the empty state icon.
            Precondition.ObjectNotNull(node, "node");

            if (m_Context == null)
            {
                return ObjectStateImageIndex_Empty;
            }

            int stateIconIndex = ObjectStateImageIndex_Empty;

            ICalloutCollection callouts = node.Details.Callouts;
            ILinkCollection links = node.Details.Links;

            // Callouts are ignored on the root, while links count on any node. The root with links
            // shows Link; a part with both shows CalloutLink.
            bool hasCallouts = (node.IsRoot == false && callouts != null && callouts.Count != 0);
            bool hasLinks = (links != null && links.Count != 0);
            // With neither callouts nor links, the dash icon is chosen rather than the blank one.
            if (hasCallouts == true)
            {
                if (hasLinks == true)
                {
                    stateIconIndex = ObjectStateImageIndex_CalloutLink;
                }
                else
                {
                    stateIconIndex = ObjectStateImageIndex_Callout;
                }
            }
            else if (hasLinks == true)
            {
                stateIconIndex = ObjectStateImageIndex_Link;
            }
            else
            {
                stateIconIndex = ObjectStateImageIndex_EmptyDash;
            }

            return stateIconIndex;
        }

        /**
         * Checks if the node is visible. A branch node is visible if any of its parts is visible.
         */
        private bool IsNodeVisible(IHierarchyNode node)
        {
            // A part uses its own Visible flag. A branch is visible when it has no children or
            // when any child is visible, checked recursively. A branch with two hidden parts and
            // one empty sub-assembly therefore counts as visible.
            if (node is HierarchyPartNode)
            {
                return node.Visible;
            }
            else
            {
                // A branch whose Children is null counts as hidden.
                IHierarchyNodeCollection children = (node as HierarchyBranchNode).Children;
                if (children != null)
                {
                    // An empty branch counts as visible, so a new assembly shows the visible icon.
                    if (children.Count == 0)
                    {
                        // empty node is visible
                        return true;
                    }

                    // do not call property to get the 3dobject,
                    // in order to avpoid heavy chain of calling to match the attching topology
                    // assembly with parts (or child assemblies) attached.
                    foreach (HierarchyNodeBase child in children.Values)
                    {
                        // Returns at the first visible child, so only part of the subtree may be
                        // examined.
                        if (IsNodeVisible(child) == true)
                        {
                            return true;
                        }
                    }

                    return false;
                }
                return false;
            }
        }

        /**
         * Removes all elements from the tree.
         */
        private void Reset()
        {
            // Does nothing once the control is disposed.
            if (IsDisposed == false)
            {
                // ClearNodes removes every tree node; the map and the highlight set are then
                // emptied to match.
                this.ClearNodes();
                // The tree view frees up the tag of its tree nodes, so we need to clear the tags of all tree nodes we freed.
                // (this is different from behavior in wx, where the tag is just copied)
                foreach (TreeNode uiNode in m_HierarchyNodeMap.Values)
                {
                    // Tags of the removed nodes are cleared, so later code reading them gets null
                    // rather than a hierarchy node.
                    uiNode.Tag = null;
                }

                m_HierarchyNodeMap.Clear();

                // Drops the menu's reference to the previous clicked node.
                m_AssemblyContextMenu.Tag = null;

                // we need this, because otherwise, the nodes that are selected/that are above selected nodes in the tree remain highlighted
                // although they are no longer there.
                m_ImplicitlyHighlightedTreeNodes.Clear();
            }
        }

        /// <summary>
        /// Selects a range of tree nodes. Selects the DAG of nodes between the first
        /// and the last node. The order in which the nodes are given is unimportant.
        /// </summary>
        /// <param name="firstTreeNode">The first node of the range. Can be null.</param>
        /// <param name="lastTreeNode">The last node of the range. Can be null.</param>
        /// <param name="multiselectMode">True, if the mode of multiple selections is active.</param>
        private void SelectNodeRange(TreeNode firstTreeNode, TreeNode lastTreeNode, Boolean multiselectMode)
        {
            // Both ends are required, and undo is recorded around the whole change.
            Precondition.ArgumentNotNull(firstTreeNode, "firstTreeNode");
            Precondition.ArgumentNotNull(lastTreeNode, "lastTreeNode");

            m_EventManager.SetUndoBeforeAction(UndoRedoType.SelectAction, new Framework.UndoRedo.UndoableActionArgs(m_Context));

            // All selection changes below form one batch for the selection controller.
            m_Context.SelectionController.BeginSelectionUpdate();

            // unselect all nodes, if shift or ctrl is not pressed
            if (multiselectMode == false)
            {
                // Without multiselect, the range replaces the current selection; with it, the
                // range is added.
                m_Context.HierarchyRoot.Apply(NodeModifier.Modifier.DeselectNodes);
            }

            // get all nodes between start and end
            List<TreeNode> rangedTreeNodes = new List<TreeNode>();
            this.CollectRangedTreeNodes(firstTreeNode, lastTreeNode, ref rangedTreeNodes);

            // add each node to the selection controller
            foreach (TreeNode treeNode in rangedTreeNodes)
            {
                HierarchyNodeBase hiNode = (HierarchyNodeBase)treeNode.Tag;
                hiNode.Selected = true;
            }

            // select all parts that are descendants of the clicked node (if it is a branch)
            HierarchyNodeBase lastHiNode = rangedTreeNodes[rangedTreeNodes.Count - 1].Tag as HierarchyNodeBase;
            // The last collected node is whichever end comes later in display order, not
            // necessarily the clicked one. If it is a branch, its parts are selected; if it is a
            // part, all its ancestors are deselected.
            HierarchyBranchNode branchNodeClicked = lastHiNode as HierarchyBranchNode;
            // Selects every part beneath the branch.
            if (branchNodeClicked != null)
            {
                branchNodeClicked.Apply(NodeModifier.Modifier.SelectNodes, NodeCollector.Selector.PartNodes);
            }
            else // deselect parents of a clicked part node
            {
                HierarchyPartNode partNodeClicked = lastHiNode as HierarchyPartNode;
                if (partNodeClicked != null)
                {
                    // Walks up to the root, deselecting each ancestor branch.
                    for (IHierarchyBranchNode parentNode = partNodeClicked.Parent; parentNode != null; parentNode = parentNode.Parent)
                    {
                        parentNode.Selected = false;
                    }
                }
            }

            // update each branch node (if a branch was selected, all selected parts in that branch were selected as well)
            foreach (TreeNode treeNode in rangedTreeNodes)
            {
                // Each branch in the range is checked against its ancestors.
                HierarchyNodeBase hiNode = (HierarchyNodeBase)treeNode.Tag;
                HierarchyBranchNode branchHiNode = hiNode as HierarchyBranchNode;
                if (branchHiNode != null)
                {
                    // Along each path to the root, only the topmost selected branch stays
                    // selected. With A and its child B both selected, B is deselected.
                    ValidateBranchSelection(branchHiNode);
                }
            }

            // Ends the batch, so the controller reports one selection change.
            m_Context.SelectionController.EndSelectionUpdate();

            m_EventManager.SetUndoAfterAction(UndoRedoType.SelectAction, new Framework.UndoRedo.UndoableActionArgs(m_Context));
            m_EventManager.RefreshUserInterface();
        }

        /// <summary>
        /// Flattens the tree in display order, then copies from the first of the two ends it meets
        /// through the other. For the order R, A, P1, P2, B with ends P2 and A, it yields A, P1 and
        /// P2.
        /// </summary>
        private void CollectRangedTreeNodes(TreeNode firstNode, TreeNode lastNode, ref List<TreeNode> rangedNodes)
        {
            List<TreeNode> nodeList = new List<TreeNode>();
            this.CollectAllTreeNodes(Nodes, ref nodeList);

            // Collecting starts at whichever end appears first; the loop stops at the next node
            // matching either end.
            bool collect = false;
            foreach (TreeNode treeNode in nodeList)
            {
                if (collect == true)
                {
                    rangedNodes.Add(treeNode);
                    if (treeNode == firstNode)
                    {
                        break;
                    }
                    else if (treeNode == lastNode)
                    {
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }

                // Both the starting end and the nodes between are added, so the result includes
                // both ends.
                if (treeNode == firstNode || treeNode == lastNode)
                {
                    rangedNodes.Add(treeNode);
                    collect = true;
                }
            }
        }

        /// <summary>
        /// Pre-order walk: each node is listed before its children.
        /// </summary>
        private void CollectAllTreeNodes(TreeNodeCollection nodes, ref List<TreeNode> nodeList)
        {
            foreach (TreeNode treeNode in nodes)
            {
                nodeList.Add(treeNode);

                HierarchyBranchNode branchNode = treeNode.Tag as HierarchyBranchNode;
                if (branchNode != null)
                {
                    if (branchNode.DescendantNodesLocked == true)
                    {
                        AddAllDescendantNodesToList(branchNode, ref nodeList);
                    }
                }

                // For locked branches this finds no children, because none were inserted.
                CollectAllTreeNodes(treeNode.Nodes, ref nodeList);
            }
        }

        /// <summary>
        /// Lists the parts beneath a locked assembly, each wrapped in a new TreeNode.
        /// </summary>
        private void AddAllDescendantNodesToList(HierarchyBranchNode node, ref List<TreeNode> nodeList)
        {
            foreach (HierarchyPartNode childNode in node.Enumerate(NodeCollector.Selector.DescendantNodesOnly & NodeCollector.Selector.PartNodes))
            {
                TreeNode tempNode = new TreeNode();
                tempNode.Tag = childNode;
                nodeList.Add(tempNode);
            }
        }

        /// <summary>
        /// Ensures that all parent nodes of a branch node are not selected
        /// </summary>
        private void ValidateBranchSelection(IHierarchyBranchNode branchNode)
        {
            // Walks from the branch up to the root. Each time a selected node is found, the
            // previously found lower one is deselected, so only the highest selected node on the
            // path remains.
            IHierarchyBranchNode draggedBranchNode = null;
            for (IHierarchyBranchNode node = branchNode; node != null; node = node.Parent)
            {
                // Nodes that are not selected are passed over.
                if (node.Selected)
                {
                    if (draggedBranchNode != null)
                    {
                        draggedBranchNode.Selected = false;
                    }
                    draggedBranchNode = node;
                }
            }
        }

        /// <summary>
        /// Builds a TreeNode for a hierarchy node, adding it under its parent's TreeNode and
        /// recursing into children when asked. It returns the new TreeNode even when the node was
        /// not added.
        /// </summary>
        private TreeNode InsertNodeToTreeView(IHierarchyNode nodeToInsert, Boolean shouldInsertChildren)
        {
            Precondition.ObjectNotNull(nodeToInsert, "nodeToInsert");
            // The node must not already have a tree node, so callers remove existing ones first.
            Precondition.Check(m_HierarchyNodeMap.ContainsKey(nodeToInsert) == false, "The hierarchy node is already in the tree view.");

            TreeNode newUiNode = null;
            Invariant.ObjectNotNull((m_Context as KnowledgeObjectContext).AboutInformation, "AboutInformation");

            // The root is labelled with the model name, every other node with its own name.
            newUiNode = new TreeNode(nodeToInsert.IsRoot ? (m_Context as KnowledgeObjectContext).AboutInformation.ModelName : nodeToInsert.Name);
            newUiNode.Tag = nodeToInsert;
            // The icon is computed before the node is added, so it appears with the right image.
            this.UpdateNodeIcon(newUiNode);

            // The root becomes a top-level node; every other node goes under its parent's tree
            // node.
            if (nodeToInsert.IsRoot == true)
            {
                this.Nodes.Add(newUiNode);
                m_HierarchyNodeMap[nodeToInsert] = newUiNode;
            }
            else
            {
                IHierarchyBranchNode parentNode = nodeToInsert.Parent;
                Invariant.ObjectNotNull(parentNode, "parentNode");

                // A locked non-root node gets a TreeNode that is neither added nor mapped; it is
                // returned only so the caller has a value.
                if (nodeToInsert.IsLocked == true)
                {
                    return newUiNode;
                }

                // A parent without a tree node is inserted first, without its children, which also
                // handles missing ancestors further up.
                if (m_HierarchyNodeMap.ContainsKey(parentNode) == false)
                {
                    this.InsertNodeToTreeView(parentNode, false);
                }

                TreeNode parentUiNode = m_HierarchyNodeMap[parentNode];
                Invariant.ObjectNotNull(parentUiNode, "parentUiNode");

                parentUiNode.Nodes.Add(newUiNode);
                m_HierarchyNodeMap[nodeToInsert] = newUiNode;
            }

            // insert children too
            if (shouldInsertChildren == true && nodeToInsert is HierarchyBranchNode)
            {
                // Children are inserted with their own subtrees, unless the branch's descendants
                // are locked.
                foreach (HierarchyNodeBase child in (nodeToInsert as HierarchyBranchNode).Children.Values)
                {
                    // The check is the same on every pass, so either all children are inserted or
                    // none.
                    if ((nodeToInsert as HierarchyBranchNode).DescendantNodesLocked == true)
                    {
                        break;
                    }

                    this.InsertNodeToTreeView(child, true);
                }
            }

            return newUiNode;
        }

        /// <summary>
        /// Removes the TreeNode of a hierarchy node and of all its descendants, plus their map
        /// entries. The hierarchy itself is not changed, and nodes without tree nodes are ignored.
        /// </summary>
        private void RemoveNodeFromTreeView(IHierarchyNode nodeToRemove)
        {
            Precondition.ArgumentNotNull(nodeToRemove, "nodeToRemove");

            if (m_HierarchyNodeMap.ContainsKey(nodeToRemove))
            {
                TreeNode uiNodeToRemove = m_HierarchyNodeMap[nodeToRemove];
                // The children are copied first, because removing them changes the collection
                // being walked.
                ArrayList children = new ArrayList(uiNodeToRemove.Nodes);
                foreach (TreeNode childNode in children)
                {
                    IHierarchyNode hierarchyNodeToRemove = this.GetTreeNodeTag(childNode);
                    this.RemoveNodeFromTreeView(hierarchyNodeToRemove);
                }

                Invariant.ObjectNotNull(uiNodeToRemove, "uiNodeToRemove");
                // RemoveNode is the base class's removal, used in place of Remove on the TreeNode.
                this.RemoveNode(uiNodeToRemove);

                m_HierarchyNodeMap.Remove(nodeToRemove);
            }
        }

        /// <summary>
        /// Like RemoveNodeFromTreeView, but the control's selection is cleared first and the node
        /// is detached by rebuilding its parent's child list. The tree node is assumed to have a
        /// parent TreeNode.
        /// </summary>
        private void RemoveNodeFromTreeViewExplicitly(IHierarchyNode nodeToRemove)
        {
            Precondition.ArgumentNotNull(nodeToRemove, "nodeToRemove");

            if (m_HierarchyNodeMap.ContainsKey(nodeToRemove))
            {
                TreeNode uiNodeToRemove = m_HierarchyNodeMap[nodeToRemove];
                // The control's selection is cleared before the tree changes.
                this.ClearSelection();

                // first remove the children (recursively)
                ArrayList children = new ArrayList(uiNodeToRemove.Nodes);
                // Children are removed depth-first before the node itself.
                foreach (TreeNode childNode in children)
                {
                    IHierarchyNode hierarchyNodeToRemove = this.GetTreeNodeTag(childNode);
                    this.RemoveNodeFromTreeViewExplicitly(hierarchyNodeToRemove);
                }

                Invariant.ObjectNotNull(uiNodeToRemove, "uiNodeToRemove");

                // then rebuild the parent's child list without the node itself
                List<TreeNode> childList = new List<TreeNode>();

                // The parent's children are copied, the removed node is taken out, and the rest
                // are added back in the same order.
                TreeNode parentNode = uiNodeToRemove.Parent;
                foreach (TreeNode node in parentNode.Nodes)
                {
                    childList.Add(node);
                }
                childList.Remove(uiNodeToRemove);

                // Clearing and re-adding detaches the removed node. With Sorted on, the control
                // places the re-added nodes again by the comparer.
                parentNode.Nodes.Clear();

                foreach (TreeNode node in childList)
                {
                    parentNode.Nodes.Add(node);
                }

                m_HierarchyNodeMap.Remove(nodeToRemove);
            }
        }

        /// <summary>
        /// Checks the node for its attribute, according to the attributes to adjust context menu item's status
        /// </summary>
        /// <param name="node">Node to be checked</param>
        /// <param name="containsInvisibleNodes">node contains invisible node</param>
        /// <param name="containsVisibleNodes">node contains visible node</param>
        /// <param name="containsDetachedNodes">node contains detached node</param>
        /// <param name="disableAll">node doesn't belongs to context</param>
        /// <returns>None</returns>
        private void CheckNodeAttributes(IHierarchyNode node, ref bool containsInvisibleNodes, ref bool containsVisibleNodes, ref bool containsDetachedNodes, ref bool disableAll)
        {
            // Folds one node's state into the caller's flags: any hidden, any visible, any
            // detached, and whether the node falls outside the current workspace. Flags are only
            // ORed upward, so the caller can accumulate over many nodes. Branches are searched
            // recursively unless locked.
            Precondition.ArgumentNotNull(node, "node");
            // A node counts as detached when it is not disposed and its Attached flag is false.
            containsDetachedNodes |= (node.IsDisposed == false && node.Attached == false);

            // if a node is a single part:
            if (node is HierarchyPartNode)
            {
                HierarchyPartNode partNode = node as HierarchyPartNode;
                containsInvisibleNodes |= !partNode.Visible;
                containsVisibleNodes |= partNode.Visible;

                // check if the selected part belongs to the current context
                if (m_Context.PrimaryCanvas.TargetWorkspace.Contains(partNode.Part) == false)
                {
                    // A part outside the primary canvas's workspace disables every menu item, and
                    // the search stops.
                    disableAll = true;
                    return;
                }
            }
            // a node is a branch
            else
            {
                // Any node that is not a part is treated as a branch.
                HierarchyBranchNode branchNode = node as HierarchyBranchNode;

                // if a node is a locked branch:
                if (branchNode.DescendantNodesLocked == true)
                {
                    containsInvisibleNodes |= (!branchNode.Visible);
                    containsVisibleNodes |= branchNode.Visible;
                    // A locked assembly reports its own visibility and checks only its direct
                    // child parts against the workspace.
                    foreach (HierarchyNodeBase child in branchNode.Children.Values)
                    {
                        // this branch can not be recursed into because all of the childs will be the same as above.
                        HierarchyPartNode childPartNode = child as HierarchyPartNode;
                        // check if the selected part belongs to the current context
                        if (childPartNode != null && m_Context.PrimaryCanvas.TargetWorkspace.Contains(childPartNode.Part) == false)
                        {
                            disableAll = true;
                            return;
                        }
                    }
                }
                else
                {
                    // Unlocked branches are searched recursively, stopping as soon as disableAll
                    // becomes true.
                    foreach (HierarchyNodeBase child in branchNode.Children.Values)
                    {
                        this.CheckNodeAttributes(child, ref containsInvisibleNodes, ref containsVisibleNodes, ref containsDetachedNodes, ref disableAll);

                        if (disableAll == true)
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check all selected nodes' attributes, then adjust corresponding "Show, Hide, AttachTo, Attach"
        /// menu item's status
        /// </summary>
        /// <param name="clickedNode">The node that is clicked</param>
        /// <param name="enableViews">indicate if view options should be enabled</param>
        /// <param name="enableShow">indicate if show items should be enabled</param>
        /// <param name="enableHide">indicate if hide items should be enabled</param>
        /// <param name="enableAttach">indicate if attach items should be enabled</param>
        /// <param name="disableAll">indicates if all options in menu should be disabled</param>
        private void PrepareCommonMenuItems(TreeNode clickedNode, out bool enableViews, out bool enableShow, out bool enableHide, out bool enableAttach, out bool disableAll)
        {
            // Turns the attributes of the explicitly selected nodes into enabled states shared by
            // both context menus.
            Precondition.ArgumentNotNull(clickedNode, "clickedNode");

            // All outputs start enabled, and disableAll starts false.
            enableViews = enableShow = enableHide = enableAttach = true;
            disableAll = false;

            // have the selected nodes any hidden node?
            bool haveInvisible = false;

            // have the selected nodes any visible node?
            bool haveVisible = false;

            // have any detached nodes been selected
            bool haveDetached = false;

            // iterating the selected nodes
            foreach (HierarchyNodeBase hiNode in m_Context.HierarchyRoot.Enumerate(SelectionController.ExplicitlySelectedNodes))
            {
                // disableAll is passed by reference, so once a node sets it, it stays true for the
                // rest of the loop.
                CheckNodeAttributes(hiNode, ref haveInvisible, ref haveVisible, ref haveDetached, ref disableAll);
            }

            // View modes need every selected node visible. Attaching needs at least one detached
            // node.
            enableViews = !haveInvisible;
            enableAttach = haveDetached;
            // Context view disables show and hide. Otherwise they follow the flags, so a selection
            // with one hidden and one visible part enables both.
            enableShow = (m_Context.IsInContextView) ? false : haveInvisible;
            enableHide = (m_Context.IsInContextView) ? false : haveVisible;
        }

        /// <summary>
        /// Fills the part menu for the clicked node: shared view and visibility items, callout
        /// items and the attach submenus.
        /// </summary>
        private void PreparePartContextMenu(TreeNode nodeClicked)
        {
            Precondition.ArgumentNotNull(nodeClicked, "nodeClicked");

            HierarchyPartNode partNode = this.GetTreeNodeTag(nodeClicked) as HierarchyPartNode;
            Invariant.ObjectNotNull(partNode, "tagHiNode");

            // Stored so the menu's handlers can find the clicked node.
            m_PartContextMenu.Tag = nodeClicked;
            foreach (ToolStripItem item in m_PartContextMenu.Items)
            {
                item.Enabled = true;
            }

            bool enableViews, enableShow, enableHide, enableAttach, disableAll;
            this.PrepareCommonMenuItems(nodeClicked, out enableViews, out enableShow, out enableHide, out enableAttach, out disableAll);

            // When the selection reaches outside the workspace, only show and hide keep their
            // computed states; everything else is disabled.
            if (disableAll)
            {
                foreach (ToolStripItem item in m_PartContextMenu.Items)
                {
                    item.Enabled = false;
                }

                m_PartsShowMenuItem.Enabled = enableShow;
                m_PartsHideMenuItem.Enabled = enableHide;

                return;
            }

            // Check marks mirror the context's current view modes.
            m_PartsContextViewMenuItem.Checked = m_Context.IsInContextView;
            m_PartsLineDrawingMenuItem.Checked = m_Context.IsInLineDrawingView;
            m_PartsContextViewMenuItem.Enabled = m_PartsLineDrawingMenuItem.Enabled = enableViews;
            m_PartsShowMenuItem.Enabled = enableShow;
            m_PartsHideMenuItem.Enabled = enableHide;

            // Add sub-menu for callouts
            this.PopulateCalloutsMenu();

            IHierarchyNodeCollection selectedParts = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes);
            // Attach also requires the workspace to accept the selected parts.
            m_PartsAttachMenuItem.Enabled = enableAttach && Workspace.CanAttachSelection(m_Context, selectedParts);
            // Attach To is only filled for a single selected part; with any other count, its
            // submenu is emptied.
            if (selectedParts.Count == 1)
            {
                this.PopulateAttachToMenu();
            }
            else
            {
                m_PartsAttachToMenuItem.DropDownItems.Clear();
            }
        }

        /// <summary>
        /// Enables Show Callouts when any callout of a selected part is hidden, and Hide Callouts
        /// when any is visible. Parts with one hidden and one visible callout enable both; with no
        /// callouts, both are disabled.
        /// </summary>
        private void PopulateCalloutsMenu()
        {
            bool anyCallouts = false;
            bool anyShowing = false;
            bool anyHidden = false;

            IHierarchyNodeCollection selectedPartsCollection = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes);
            foreach (IHierarchyPartNode node in selectedPartsCollection.Values)
            {
                // Once both states have been seen, scanning further cannot change the result.
                if (anyShowing == true && anyHidden == true)
                {
                    break;
                }

                foreach (Callout callout in node.Details.Callouts)
                {
                    anyCallouts = true;

                    anyShowing |= callout.IsVisible;
                    anyHidden |= (callout.IsVisible == false);
                }
            }

            // Without callouts, both items are disabled whatever the flags say.
            m_ShowCalloutMenuItem.Enabled = (anyCallouts == false) ? false : anyHidden;
            m_HideCalloutMenuItem.Enabled = (anyCallouts == false) ? false : anyShowing;
        }

        /// <summary>
        /// Rebuilds the Attach To submenu for the single selected part, listing only relationships
        /// that are not yet occupied.
        /// </summary>
        private void PopulateAttachToMenu()
        {
            // Old entries are removed on every build, so the submenu reflects the current
            // selection.
            m_PartsAttachToMenuItem.DropDownItems.Clear();

            IHierarchyNodeCollection partNodes = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes);
            Invariant.Check(partNodes.Count == 1, "wrong number of parts selected");

            // cylce through the single part node
            IHierarchyPartNode partNode = null;
            foreach (IHierarchyPartNode node in partNodes.Values)
            {
                partNode = node;
                m_PartsAttachToMenuItem.Tag = node;
                break;
            }

            ICollection<IAttachRelationship> relationships = null;
            // Classified parts use the relationships of their classification; other parts use
            // those naming the part as child.
            if (partNode.Part.IsClassified == true)
            {
                relationships = m_Context.AttachRelationships.GetAttachRelationships(partNode.Part.Classification);
            }
            else
            {
                relationships = m_Context.AttachRelationships.GetAttachRelationshipsForChild(partNode.Part);
            }

            // Only relationships whose slot is still free are listed.
            ICollection<IAttachRelationship> unoccupiedRelationships = m_Context.ActiveAttachments.GetUnoccupiedAttachRelationships(relationships);
            foreach (IAttachRelationship relationship in unoccupiedRelationships)
            {
                String attachToString = relationship.Parent.Name;

                if (relationship.HasUserSpecifiedLocation == true)
                {
                    attachToString = String.Format(AttachToFormatString, attachToString, relationship.Location);
                }

                // The entry is labelled with the parent's name, plus its location when the user
                // specified one. Its Tag carries the relationship, and clicking it runs
                // OnAttachToMenuItemClick.
                ToolStripItem item = m_PartsAttachToMenuItem.DropDownItems.Add(attachToString);
                item.Tag = relationship;
                item.Click += new EventHandler(OnAttachToMenuItemClick);
            }

            // The submenu is disabled when no relationship is free.
            m_PartsAttachToMenuItem.Enabled = (m_PartsAttachToMenuItem.DropDownItems.Count == 0) ? false : true;
        }

        /// <summary>
        /// Fills the assembly menu from the clicked branch and the current selection, covering
        /// create, delete, rename, lock, display type and the shared items.
        /// </summary>
        private void PrepareAssemblyContextMenu(TreeNode nodeClicked)
        {
            Precondition.ArgumentNotNull(nodeClicked, "nodeClicked");

            HierarchyBranchNode branchNode = this.GetTreeNodeTag(nodeClicked) as HierarchyBranchNode;
            Invariant.ObjectNotNull(branchNode, "tagHiNode");

            // Stored for GetAssemblyMenuTag, which the create and rename handlers use.
            m_AssemblyContextMenu.Tag = nodeClicked;
            foreach (ToolStripItem item in m_AssemblyContextMenu.Items)
            {
                item.Enabled = true;
            }

            bool enableViews, enableShow, enableHide, enableAttach, disableAll;

            this.PrepareCommonMenuItems(nodeClicked, out enableViews, out enableShow, out enableHide, out enableAttach, out disableAll);
            IHierarchyNodeCollection selectedNodes = m_Context.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes);

            // When the selection reaches outside the workspace, only lock, unlock, show and hide
            // keep computed states.
            if (disableAll)
            {
                foreach (ToolStripItem item in m_AssemblyContextMenu.Items)
                {
                    item.Enabled = false;
                }

                // check if branch nodes can be locked or unlocked
                Boolean canLock, canUnlock;
                this.CanLockOrUnlockBranches(out canLock, out canUnlock);

                m_LockAssemblyMenuItem.Enabled = canLock;
                m_UnlockAssemblyMenuItem.Enabled = canUnlock;

                m_ShowMenuItem.Enabled = enableShow;
                m_HideMenuItem.Enabled = enableHide;

                return;
            }

            m_ContextViewMenuItem.Checked = m_Context.IsInContextView;
            m_LineDrawMenuItem.Checked = m_Context.IsInLineDrawingView;
            m_ContextViewMenuItem.Enabled = m_LineDrawMenuItem.Enabled = enableViews;
            m_ShowMenuItem.Enabled = enableShow;
            m_HideMenuItem.Enabled = enableHide;
            m_AttachMenuItem.Enabled = enableAttach;

            // New assemblies cannot be created inside a branch whose descendants are locked.
            if (nodeClicked.Tag is HierarchyBranchNode && (nodeClicked.Tag as HierarchyBranchNode).DescendantNodesLocked == true)
            {
                m_CreateAssemblyMenuItem.Enabled = false;
            }

            // Delete needs an empty non-root branch; the model root and any branch with children
            // keep it disabled.
            m_DeleteAssemblyMenuItem.Enabled = (branchNode.Children.Count != 0 || branchNode.Parent == null) ? false : true;
            // Only the model root cannot be renamed.
            m_RenameAssemblyMenuItem.Enabled = (branchNode.Parent == null) ? false : true;

            // Enable "Display Assembly Name" only when name is different from parts
            Boolean enableDisplay = true;
            LockedAssemblyToolTipTypes type = LockedAssemblyToolTipTypes.None;
            Boolean first = true;
            // change display type when more than one node were selected
            foreach (HierarchyNodeBase node in selectedNodes.Values)
            {
                // disable the delete and display menu items when a top-level part or the root is selected
                if (((node is HierarchyPartNode) && SelectionController.GetSelectedParentNode(node) == null) || node.IsRoot)
                {
                    // A selected top-level part or the root turns off delete and all display
                    // items, clears their checks, and ends the scan.
                    m_DeleteAssemblyMenuItem.Enabled = m_DisplayAssemblyMenuItem.Enabled = m_DisplayBothMenuItem.Enabled = m_DisplayPartMenuItem.Enabled = false;
                    this.ChangeLockedAssemblyDisplayCheckState(LockedAssemblyToolTipTypes.None);
                    break;
                }

                // check whether the selected branches is empty
                if (node is HierarchyBranchNode)
                {
                    // A branch containing parts keeps the display items only if it is locked, and
                    // blocks deletion.
                    HierarchyBranchNode branch = node as HierarchyBranchNode;
                    if (branch.Collect(NodeCollector.Selector.PartNodes).Count > 0)
                    {
                        // enableDisplay can only go from true to false during the scan.
                        enableDisplay &= (branch.DescendantNodesLocked == true);
                        m_DeleteAssemblyMenuItem.Enabled = false;
                    }
                    else if (branch.Children.Count > 0)
                    {
                        m_DeleteAssemblyMenuItem.Enabled = false;
                    }
                }

                // The current enableDisplay is applied here, before the lock checks for the same
                // node further down.
                m_DisplayAssemblyMenuItem.Enabled = m_DisplayBothMenuItem.Enabled = m_DisplayPartMenuItem.Enabled = enableDisplay;

                // check if branch nodes can be locked or unlocked
                Boolean canLock, canUnlock;
                // The lock states depend on the whole selection, so every pass gets the same
                // answer.
                this.CanLockOrUnlockBranches(out canLock, out canUnlock);

                m_LockAssemblyMenuItem.Enabled = canLock;
                m_UnlockAssemblyMenuItem.Enabled = canUnlock;

                // when multi selected or multi locked assembly display type can only beBoth or AssemblyName or PartName
                if (node.DescendantNodesLocked == true && first == true)
                {
                    // The first locked branch sets the type to check. A later locked branch with a
                    // different type, or display being disabled, clears all checks and stops
                    // further type checks through the first flag.
                    LockedAssemblyToolTipTypes destType = (node as HierarchyBranchNode).ToolTipType;
                    // inorder to put here after, the multi assembly selection should be same as last one
                    if (type != LockedAssemblyToolTipTypes.None && type != destType || enableDisplay == false)
                    {
                        // Turning off first means later locked branches no longer change the
                        // checks.
                        first = false;
                        this.ChangeLockedAssemblyDisplayCheckState(LockedAssemblyToolTipTypes.None);
                    }
                    else
                    {
                        // Remembers the type for comparison with later locked branches and checks
                        // the matching item.
                        type = destType;
                        this.ChangeLockedAssemblyDisplayCheckState((node as HierarchyBranchNode).ToolTipType);
                    }
                }
                else if (node.IsLocked == false)
                {
                    // An unlocked node turns off the display items from the next pass on and
                    // clears their checks.
                    enableDisplay = false;
                    this.ChangeLockedAssemblyDisplayCheckState(LockedAssemblyToolTipTypes.None);
                }
            }
        }

        /// <summary>
        /// True when all parts beneath the assembly belong to the primary canvas's workspace, or
        /// all belong to one parts bin's workspace.
        /// </summary>
        private Boolean IsAssemblyPartsInOneWorkspace(IHierarchyBranchNode assembly)
        {
            Precondition.ArgumentNotNull(assembly, "assembly");

            List<IWorkspaceObject> parts = new List<IWorkspaceObject>();
            foreach (IHierarchyPartNode part in assembly.Enumerate(NodeCollector.Selector.DescendantNodesOnly & NodeCollector.Selector.PartNodes))
            {
                parts.Add(part.Part);
            }

            // The primary canvas is checked first, then each parts bin in turn; parts split across
            // two places return false.
            if (m_Context.PrimaryCanvas.TargetWorkspace.ContainsRange(parts) == true)
            {
                return true;
            }

            // The host is cast to IProducerHost to reach the current session's parts bins.
            foreach (ITaskPartsBin partsBin in (m_Context.Host as IProducerHost).CurrentSession.PartBins)
            {
                if (partsBin.PartsBinCanvas.TargetWorkspace.ContainsRange(parts) == true)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Updates the check marks, writes the tooltip type to the selected branches, and marks the
        /// context modified.
        /// </summary>
        private void ChangeLockedAssemblyDisplayType(LockedAssemblyToolTipTypes type)
        {
            this.ChangeLockedAssemblyDisplayCheckState(type);
            this.ChangeLockedAssemblyToolTipProperty(type);

            // The context is marked modified, since the tooltip type is part of the saved data.
            m_EventManager.ContextModified(m_Context, true);
        }

        /// <summary>
        /// Checks the matching item and clears the other two; None clears all three.
        /// </summary>
        private void ChangeLockedAssemblyDisplayCheckState(LockedAssemblyToolTipTypes type)
        {
            m_DisplayAssemblyMenuItem.Checked = type == LockedAssemblyToolTipTypes.DisplayAssemblyMetadata ? true : false;
            m_DisplayBothMenuItem.Checked = type == LockedAssemblyToolTipTypes.DisplayBoth ? true : false;
            m_DisplayPartMenuItem.Checked = type == LockedAssemblyToolTipTypes.DisplayPartMetadata ? true : false;
        }

        /*
         * Decides whether the delete part feature in hierarchy tree should be enabled or not. Part can
         * only be deleted in current part tree.
         */
        private Boolean ShouldEnablePartDeletion()
        {
            // True only when every selected node is an unlocked part. An empty selection also
            // gives true.
            foreach (HierarchyNodeBase hiNode in m_Context.HierarchyRoot.Enumerate(NodeCollector.Selector.SelectedNodes))
            {
                HierarchyPartNode hiPartNode = hiNode as HierarchyPartNode;
                if (hiPartNode == null)
                {
                    return false;
                }

                if (hiPartNode.IsLocked == true)
                {
                    return false;
                }
            }

            // Reached only when no selected node failed either test.
            return true;
        }

        /// <summary>
        /// Returns the node stored by PrepareAssemblyContextMenu; the invariant check fails if none
        /// was stored.
        /// </summary>
        private TreeNode GetAssemblyMenuTag()
        {
            TreeNode node = m_AssemblyContextMenu.Tag as TreeNode;
            Invariant.ObjectNotNull(node, "assemblyTag");
            return node;
        }

        /// <summary>
        /// Gets hierarchy node from the tree node tag.
        /// If the tree node has no tag or tag is not of type IHierarchyNode exception is dispatched.
        /// If tree node has tag of type IHierarchyBranhNode branch node is cast and returned, othervise
        /// node is cast to IHierarchyPartNode and returned.
        /// </summary>
        /// <param name="node">Tree node that holds IHierarchyNode as tag.</param>
        /// <returns>Hierarchy node.</returns>
        private IHierarchyNode GetTreeNodeTag(TreeNode node)
        {
            Precondition.ArgumentNotNull(node, "node");

            // The tag is cast to HierarchyNodeBase and returned through the interface type.
            HierarchyNodeBase tag = node.Tag as HierarchyNodeBase;
            Invariant.ObjectNotNull(tag, "nodeTag");
            return tag;
        }

        /// <summary>
        /// An information box owned by this control, titled with the application's product name.
        /// </summary>
        private void ShowMessage(String message)
        {
            MessageBox.Show(this, message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Yes is the default answer, and messageId lets the dialog remember a suppressed warning.
        /// </summary>
        private DialogResult ShowConfirmMessageBox(String message, String messageId)
        {
            return DoNotShowAgainDialog.Show(message, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, DialogResult.Yes, messageId);
        }

        /// <summary>
        /// A plain Yes/No warning with no option to suppress it.
        /// </summary>
        private DialogResult ShowConfirmMessageBox(String message)
        {
            return MessageBox.Show(this, message, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// True when any hierarchy ancestor of the node has its TreeNode in the given list. Every
        /// ancestor is expected to have a tree node.
        /// </summary>
        private Boolean IsNodeAncestorSelected(TreeNode node, IList<TreeNode> selection)
        {
            Precondition.ArgumentNotNull(selection, "selection");
            Precondition.ArgumentNotNull(node, "node");

            IHierarchyNode hiNode = this.GetTreeNodeTag(node);
            // Walks the hierarchy parents, not TreeNode parents, and looks each one up in the map.
            for (IHierarchyBranchNode parent = hiNode.Parent; parent != null; parent = parent.Parent)
            {
                TreeNode uiParent = m_HierarchyNodeMap[parent];
                if (selection.Contains(uiParent))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Mirrors the hierarchy selection into the control, then refreshes highlights and tells
        /// listeners which actions are available.
        /// </summary>
        private void UpdateNodeSelection()
        {
            if (m_Context == null)
            {
                return;
            }

            // Skipped while hub handling is suspended; callers run it again after resuming.
            if (m_SuspendHandlingCount > 0) // active? do not process
            {
                return;
            }

            // The update count is raised while the control's selection is rewritten.
            ++m_UpdateCount;

            List<TreeNode> nodesToSelect = new List<TreeNode>();
            foreach (HierarchyNodeBase hiNode in m_Context.HierarchyRoot.Enumerate(NodeCollector.Selector.SelectedNodes))
            {
                // Selected nodes without tree nodes, such as parts inside locked assemblies, are
                // skipped.
                if (m_HierarchyNodeMap.ContainsKey(hiNode))
                {
                    TreeNode uiNode = m_HierarchyNodeMap[hiNode];
                    Invariant.ObjectNotNull(uiNode, "uiNode");

                    bool isBranch = hiNode is HierarchyBranchNode;
                    // Branches are always shown as selected, and parts only when no selected
                    // branch covers them. With assembly A and both its parts selected, only A's
                    // tree node is selected.
                    if (isBranch == true || SelectionController.GetSelectedParentNode(hiNode) == null)
                    {
                        nodesToSelect.Add(uiNode);

                        // Collapsed ancestors are expanded, so every selected node can be seen.
                        for (TreeNode parent = uiNode.Parent; parent != null; parent = parent.Parent)
                        {
                            if (parent.IsExpanded == false)
                            {
                                parent.Expand();
                            }
                        }
                    }
                }
            }

            // select tree nodes, but try to avoid unnecessary highlighting separately
            SelectNodesInternal(nodesToSelect, false);

            // ensure that at least one node is selected (key board focus)
            if (nodesToSelect.Count > 0 && !ContainsFocus)
            {
                // Without focus in the control, the cursor moves to the first selected node unless
                // it already rests on a selected one.
                if (CursorNode == null || CursorNode.IsSelected == false)
                {
                    CursorNode = nodesToSelect[0];
                }
            }

            // Highlights are refreshed afterwards, so implicitly highlighted branches match the
            // new selection.
            SetNodesAppearances();

            --m_UpdateCount;

            // Listeners are told which actions are now available.
            OnAvailableActionsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Reapplies the highlight rule to every node that has a tree node; a context must be
        /// loaded.
        /// </summary>
        private void SetNodesAppearances()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");

            ++m_UpdateCount;

            foreach (TreeNode uiNode in m_HierarchyNodeMap.Values)
            {
                UpdateNodeAppearance(uiNode);
            }

            --m_UpdateCount;
        }

        /// <summary>
        /// A node is highlighted when it is selected, when it is a branch under a selected branch,
        /// or when it is the current drop target. Otherwise its highlight is cleared.
        /// </summary>
        private void UpdateNodeAppearance(TreeNode uiNode)
        {
            Precondition.ObjectNotNull(uiNode, "uiNode");

            IHierarchyNode hiNode = this.GetTreeNodeTag(uiNode);

            // Only branches are highlighted through a selected ancestor; parts under a selected
            // branch are not.
            bool forceHighlight = hiNode is HierarchyBranchNode && SelectionController.GetSelectedParentNode(hiNode) != null;
            if (hiNode.Selected || forceHighlight || uiNode == m_NodeDraggedOver)
            {
                this.ImplicitHighlightNode(uiNode);
            }
            else
            {
                this.ClearImplicitHighlight(uiNode);
            }
        }

        /// <summary>
        /// Restores the control's colours, but only for nodes this class highlighted.
        /// </summary>
        private void ClearImplicitHighlight(TreeNode node)
        {
            Precondition.ArgumentNotNull(node, "node");

            if (m_ImplicitlyHighlightedTreeNodes.Contains(node))
            {
                // The node is dropped from the set, so it can be highlighted again later.
                node.ForeColor = this.ForeColor;
                node.BackColor = BackColor;
                m_ImplicitlyHighlightedTreeNodes.Remove(node);
            }
        }

        /// <summary>
        /// Recolours a node the first time it is highlighted; repeat calls leave it alone.
        /// </summary>
        private void ImplicitHighlightNode(TreeNode node)
        {
            Precondition.ArgumentNotNull(node, "node");

            if (!m_ImplicitlyHighlightedTreeNodes.Contains(node))
            {
                // Grey text colour for the background with highlight text on top, distinct from
                // the control's own selection colours.
                node.BackColor = SystemColors.GrayText;
                node.ForeColor = SystemColors.HighlightText;
                m_ImplicitlyHighlightedTreeNodes.Add(node);
            }
        }

        /// <summary>
        /// Creates a new empty assembly under the given branch with the first unused default name.
        /// It then selects the assembly and opens its label for editing.
        /// </summary>
        private void CreateAssembly(HierarchyBranchNode parentBranch)
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ArgumentNotNull(parentBranch, "parentBranch");

            // create a list of existing node names
            IHierarchyNodeCollection branches = m_Context.HierarchyRoot.Collect(!NodeCollector.Selector.Root & NodeCollector.Selector.BranchNodes);
            // Existing non-root branch names are stored lower-cased, so name comparison ignores
            // case.
            Dictionary<String, Object> existingNames = new Dictionary<String, Object>();
            foreach (HierarchyBranchNode branch in branches.Values)
            {
                existingNames[branch.Name.ToLower()] = null;
            }

            // create the assembly name
            int assemblyIndex = 0;
            String name = String.Empty;
            // Indexes count up from 1 until the formatted name is free. If the names for indexes 1
            // and 2 already exist in any letter case, index 3 is used.
            do
            {
                ++assemblyIndex;
                name = String.Format(Resources.Strings.JulietApplicationStrings.DefaultAssemblyName, assemblyIndex.ToString());
            }
            while (existingNames.ContainsKey(name.ToLower()) == true);

            // create the assembly
            HierarchyBranchNode assemblyNode = new HierarchyBranchNode(Guid.NewGuid().ToString(), name, parentBranch, false, m_EventHubKey, m_Context);
            // The new assembly gets the parent's label names with empty values.
            foreach (string label in parentBranch.Details.Labels.GetLabelNames())
            {
                assemblyNode.Details.Labels.Add(label, string.Empty);
            }
            // The node is added to its parent's children before its tree node is built.
            parentBranch.Children.Add(assemblyNode);

            // InsertNodeToTreeView returns the tree node used for scrolling and editing below.
            TreeNode addedTreeNode = InsertNodeToTreeView(assemblyNode, true);
            Invariant.ObjectNotNull(addedTreeNode, "addedTreeNode");

            // Only the selection change is recorded for undo, not the creation.
            m_EventManager.SetUndoBeforeAction(UndoRedoType.SelectAction, new Framework.UndoRedo.UndoableActionArgs(m_Context));
            m_Context.SelectionController.SelectNode(assemblyNode, false);
            m_EventManager.SetUndoAfterAction(UndoRedoType.SelectAction, new Framework.UndoRedo.UndoableActionArgs(m_Context));

            m_EventManager.RefreshUserInterface();
            m_EventManager.ContextModified(m_Context, true);

            addedTreeNode.EnsureVisible();

            // the name is edable all the time, but the user should not be able to change the name of the model so this
            // property is set to false by default and is changed to true iff there is a node in edit mode. it will be
            // set back to false when the edit mode ends
            if (LabelEdit == false)
            {
                // BeginEdit needs LabelEdit enabled.
                LabelEdit = true;
            }
            // The user can type a name at once; OnAfterLabelEdit validates and stores it.
            addedTreeNode.BeginEdit();
        }

        /// <summary>
        /// Changes the grouping of the selected branches.
        /// </summary>
        /// <param name="toGroup">If true, the branches will be grouped. Otherwise they will be ungrouped.</param>
        private void ChangeBranchesGrouping(Boolean toGroup)
        {
            // Locks or unlocks the explicitly selected branches through the data manager. Display
            // and hub handling stay suspended for the duration.
            m_EventManager.ChangeMouseCursor(Cursors.WaitCursor);
            m_EventManager.LockDisplay();
            m_EventManager.SuspendHandling();

            // collect the branches whose grouping changes
            HierarchyNodeCollection nodesToChange = new HierarchyNodeCollection();

            // Stays true only if none of the explicitly selected nodes is visible according to
            // IsNodeVisible.
            Boolean allCollapsed = true;
            foreach (HierarchyNodeBase node in m_Context.HierarchyRoot.Enumerate(SelectionController.ExplicitlySelectedNodes))
            {
                HierarchyBranchNode branch = node as HierarchyBranchNode;
                // Only branches not already in the requested state change. Grouping two branches,
                // one already locked, changes only the other.
                if (branch != null && toGroup != branch.DescendantNodesLocked)
                {
                    nodesToChange.Add(branch);
                }

                // Every selected node counts here, parts included.
                allCollapsed = IsNodeVisible(node) == true ? false : allCollapsed;
            }
            // With nothing to change, only the resume and refresh steps run.
            if (nodesToChange.Count > 0)
            {
                if (toGroup == true)
                {
                    m_Context.ActiveConfiguration.HierarchyDataManager.GroupBranches(nodesToChange, true, true);
                    // grouped bhrances’ tooltips collapsed when its assembly icon expanded
                    if (allCollapsed == false)
                    {
                        // After grouping, if any selected node was visible, all selected nodes are
                        // made visible.
                        m_Context.ActiveConfiguration.HierarchyDataManager.SetNodesVisibility(m_Context.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes).Values, true, true);
                    }
                }
                else
                {
                    // Ungrouping passes the same two flags, true and true.
                    m_Context.ActiveConfiguration.HierarchyDataManager.UngroupBranches(nodesToChange, true, true);
                }
            }

            // Handling resumes before the refresh and UpdateNodeSelection, which does nothing
            // while the suspend count is above zero.
            m_EventManager.ResumeHandling();
            m_EventManager.UnlockDisplay();
            m_EventManager.RefreshUserInterface();

            // The cursor is restored last, after the tree has been resynced.
            UpdateNodeSelection();
            m_EventManager.ChangeMouseCursor(Cursors.Default);
        }

        /// <summary>
        /// Applies the chosen tooltip type to each explicitly selected branch; parts are ignored.
        /// </summary>
        private void ChangeLockedAssemblyToolTipProperty(LockedAssemblyToolTipTypes type)
        {
            // change the tooltip type of the selected branches
            foreach (HierarchyNodeBase node in m_Context.HierarchyRoot.Enumerate(SelectionController.ExplicitlySelectedNodes))
            {
                HierarchyBranchNode branch = node as HierarchyBranchNode;
                if (branch != null)
                {
                    // The display type is stored on the branch itself.
                    branch.ToolTipType = type;
                }
            }
        }

        /// <summary>
        /// Exposes the control's disposed state through IEventAware.
        /// </summary>
        bool IEventAware.IsDisposed
        {
            get
            {
                return IsDisposed;
            }
        }

        #endregion // Private Methods

        #region Private Types

        /// <summary>
        /// Orders hierarchy nodes by descending Level, so deeper nodes come first.
        /// </summary>
        private class NodeLevelComparator : IComparer
        {
            int IComparer.Compare(Object x, Object y)
            {
                // The arguments are swapped in the comparison to give the descending order; both
                // must be hierarchy nodes.
                return (y as HierarchyNodeBase).Level.CompareTo((x as HierarchyNodeBase).Level);
            }
        }

        /// <summary>
        /// Sorter for the control: null tree nodes go first, then the order of the tagged hierarchy
        /// nodes applies.
        /// </summary>
        internal class TreeViewNodeComparer : IComparer
        {
            public int Compare(Object x, Object y)
            {
                // handle trivial cases first
                TreeNode treeNodeA = x as TreeNode;
                TreeNode treeNodeB = y as TreeNode;

                // Identical references, including two nulls, compare equal.
                if (treeNodeA == treeNodeB)
                {
                    return 0;
                }
                else if (treeNodeA == null || treeNodeB == null)
                {
                    // Null sorts before any node.
                    return treeNodeA != null ? 1 : -1;
                }

                // The tags are read as hierarchy nodes, and the static overload fails its
                // precondition if either is missing.
                HierarchyNodeBase nodeA = treeNodeA.Tag as HierarchyNodeBase;
                HierarchyNodeBase nodeB = treeNodeB.Tag as HierarchyNodeBase;

                return Compare(nodeA, nodeB);
            }

            /// <summary>
            /// Branches come before parts. Same-kind nodes are ordered by name, and by ID when the
            /// names match, so distinct nodes compare equal only if both are the same.
            /// </summary>
            internal static int Compare(IHierarchyNode nodeA, IHierarchyNode nodeB)
            {
                Precondition.ArgumentNotNull(nodeA, "nodeA");
                Precondition.ArgumentNotNull(nodeB, "nodeB");

                // branch nodes are before part nodes on same level. if compared branch and part are not
                // on the same level, then the first ( branch ) must be in some of the branches that comes
                // after the branch that includes the second ( part ) node. therefore assembly node comes
                // before part.
                if ((nodeA is HierarchyPartNode && nodeB is HierarchyBranchNode) || (nodeA is HierarchyBranchNode && nodeB is HierarchyPartNode))
                {
                    // A part named Bolt and an assembly named Zeta put the assembly first,
                    // whatever the names.
                    return nodeA is HierarchyBranchNode ? -1 : 1;
                }

                // String.CompareTo compares using the current culture, so the order may vary with
                // locale.
                int result = nodeA.Name.CompareTo(nodeB.Name);
                if (result == 0)
                {
                    // Two assemblies both named Frame are ordered by their IDs.
                    result = nodeA.ID.CompareTo(nodeB.ID);
                }

                return result;
            }
        }

        #endregion // Private Types
    }
}
