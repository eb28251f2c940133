using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.LinkManagement;
using RallaLia.PKM.Framework.UserInterface.Links;
using RallaLia.PKM.JulietApplication.Properties;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using ToolTip = System.Windows.Forms.ToolTip;
using RallaLia.Extensibility.Producer.UserInterfaces;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    #region Class LinkExplorer

    /// <summary>
    /// A user interface class which enumerates links.  Also, when a single link is selected, the LinkExplorer displays the link's
    /// properties in the propety explorer.
    /// </summary>
    internal class LinkExplorer : UserControl, IEventAware, ISpecifyTabText
    {
        #region Fields

        private IKnowledgeObjectContext m_Context;
        private object m_EventHubKey;
        private LinkListBox m_LinksListBox;
        private IContainer components;
        private ToolStripButton m_ShowAllButton;
        private ToolStripButton m_ShowSelectedButton;
        private ToolStripButton m_NewLinkButton;
        private ToolStripButton m_EditLinkButton;
        private ToolStripButton m_DeleteLinkButton;
        private ToolStripButton m_MoveUp;
        private ToolStripButton m_MoveDown;
        private ToolStripButton m_ShowPartButton;
        private ToolStrip m_ToolStrip;
        private ToolTip ListBoxToolTip;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripSeparator toolStripSeparator1;

        #endregion Fields

		#region methods

        #region Constructor

        internal LinkExplorer()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region IEventAware

        public object EventHubKey { get { return m_EventHubKey; } }

        bool IEventAware.IsDisposed { get { return IsDisposed; } }

        /// <summary>
        /// Listen for these events when the <see cref="EventHub"/> for the key specified by either: the param <see cref="eventHub"/>, or the already set Key value, 
        /// is published, then the event will be received.
        /// </summary>
        /// <remarks>If a key already exists, and a value is passed in for the param <see cref="eventHub"/>, then we unregister for that
        /// hub, and register for the new hub published with the newly passed in key</remarks>
        public void RegisterForEventNotification(object eventHub)
        {
            // Any previous hub is unregistered first, so handlers are never registered on two hubs
            // at once.
            eventHub = eventHub ?? m_EventHubKey;
            if (m_EventHubKey != null)
            {
                UnregisterForEventNotification(m_EventHubKey);
            }

            // Passing null keeps the current key. The key was taken into the argument above,
            // before the unregister call set the field to null.
            if (eventHub != null)
            {
                m_EventHubKey = eventHub;
            }

            eventHub = EventHubController.Instance[m_EventHubKey];
            EventHub hub = eventHub as EventHub;
            Invariant.ObjectNotNull(hub, "EventHub should not be null");

            //Register the events for context modified updates
            hub.RegisterAsListenerForEvent(typeof(ContextActivated), new ContextActivated.Delegate(OnContextActivated));
            hub.RegisterAsListenerForEvent(typeof(ContextClosed), new ContextClosed.Delegate(OnContextClosed));

            // register to toggle link controls
            hub.RegisterAsListenerForEvent(typeof(ToggleAllControls), new ToggleAllControls.Delegate(OnToggleAllControls));

            // Register to receive configuration loaded event
            hub.RegisterAsListenerForEvent(typeof(ConfigurationLoaded), new ConfigurationLoaded.Delegate(OnConfigurationLoaded));

            // Register selection updated event
            hub.RegisterAsListenerForEvent(typeof(NodeSelectionUpdated), new NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated));

            // Validate linkPartsList based on selected parts
            hub.RegisterAsListenerForEvent(typeof(BranchesDeleted), new BranchesDeleted.Delegate(OnPartsAndNodesChanged));
            hub.RegisterAsListenerForEvent(typeof(BranchesUndeleted), new BranchesUndeleted.Delegate(OnPartsAndNodesChanged));
            hub.RegisterAsListenerForEvent(typeof(BranchGrouped), new BranchGrouped.Delegate(OnPartsAndNodesChanged));
            hub.RegisterAsListenerForEvent(typeof(BranchUngrouped), new BranchUngrouped.Delegate(OnPartsAndNodesChanged));
            hub.RegisterAsListenerForEvent(typeof(NodeNameChanged), new NodeNameChanged.Delegate(OnPartsAndNodesChanged));
            hub.RegisterAsListenerForEvent(typeof(PartsDeleted), new PartsDeleted.Delegate(OnPartsAndNodesChanged));
            hub.RegisterAsListenerForEvent(typeof(PartsInserted), new PartsInserted.Delegate(OnPartsAndNodesChanged));

            // Register for changes in the links list
            hub.RegisterAsListenerForEvent(typeof(LinksDeleted), new LinksDeleted.Delegate(OnLinksDeleted));
        }

        /// <summary>
        /// Stop listening for events that were registered for with the RegisterForEventNotification method.
        /// </summary>
        public void UnregisterForEventNotification(object unused)
        {
            // Handlers are removed with new delegate instances built over the same methods as in
            // RegisterForEventNotification. The two method lists must stay in step, or a handler
            // stays registered.
            EventHub hub = GetEventHub();

            hub.UnRegisterAsListenerForEvent(typeof(ContextActivated), new ContextActivated.Delegate(OnContextActivated));
            hub.UnRegisterAsListenerForEvent(typeof(ContextClosed), new ContextClosed.Delegate(OnContextClosed));
            hub.UnRegisterAsListenerForEvent(typeof(ToggleAllControls), new ToggleAllControls.Delegate(OnToggleAllControls));
            hub.UnRegisterAsListenerForEvent(typeof(ConfigurationLoaded), new ConfigurationLoaded.Delegate(OnConfigurationLoaded));
            hub.UnRegisterAsListenerForEvent(typeof(NodeSelectionUpdated), new NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated));
            hub.UnRegisterAsListenerForEvent(typeof(BranchesDeleted), new BranchesDeleted.Delegate(OnPartsAndNodesChanged));
            hub.UnRegisterAsListenerForEvent(typeof(BranchesUndeleted), new BranchesUndeleted.Delegate(OnPartsAndNodesChanged));
            hub.UnRegisterAsListenerForEvent(typeof(BranchGrouped), new BranchGrouped.Delegate(OnPartsAndNodesChanged));
            hub.UnRegisterAsListenerForEvent(typeof(BranchUngrouped), new BranchUngrouped.Delegate(OnPartsAndNodesChanged));
            hub.UnRegisterAsListenerForEvent(typeof(NodeNameChanged), new NodeNameChanged.Delegate(OnPartsAndNodesChanged));
            hub.UnRegisterAsListenerForEvent(typeof(PartsDeleted), new PartsDeleted.Delegate(OnPartsAndNodesChanged));
            hub.UnRegisterAsListenerForEvent(typeof(PartsInserted), new PartsInserted.Delegate(OnPartsAndNodesChanged));
            hub.UnRegisterAsListenerForEvent(typeof(LinksDeleted), new LinksDeleted.Delegate(OnLinksDeleted));
            // Clearing the key makes any later GetEventHub call fail its precondition until the
            // control registers again.
            m_EventHubKey = null;
        }

        #endregion EventHub

        #region ISpecifyTabText

        #region Properties

        public string TabText { get; set; }

        #endregion Properties

        #endregion ISpecifyTabText

        #region Events

        /// <summary>
        /// Update the linkPartsList when the parts are deleted
        /// </summary>
        private void OnPartsAndNodesChanged(object sender, BranchesDeleted.Arguments unused)
        {
            UpdateList();
        }

        /// <summary>
        /// Update the linkPartsList when the parts are undeleted
        /// </summary>
        private void OnPartsAndNodesChanged(object sender,BranchesUndeleted.Arguments unused)
        {
            UpdateList();
        }

        /// <summary>
        /// Update the linkPartsList when the branches are grouped
        /// </summary>
        private void OnPartsAndNodesChanged(object sender, BranchGrouped.Arguments unused)
        {
            UpdateList();
        }

        /// <summary>
        /// Update the linkPartsList when the branches are ungrouped
        /// </summary>
        private void OnPartsAndNodesChanged(object sender, BranchUngrouped.Arguments unused)
        {
            UpdateList();
        }

        /// <summary>
        /// Update the linkPartsList when the node names are changed
        /// </summary>
        private void OnPartsAndNodesChanged(object sender, NodeNameChanged.Arguments unused)
        {
            UpdateList();
        }

        /// <summary>
        /// Update the linkPartsList when the parts are deleted
        /// </summary>
        private void OnPartsAndNodesChanged(object sender, PartsDeleted.Arguments unsued)
        {
            UpdateList();
        }

        /// <summary>
        /// Update the linkPartsList when the parts are inserted
        /// </summary>
        private void OnPartsAndNodesChanged(object sender, PartsInserted.Arguments unused)
        {
            UpdateList();
        }

        /// <summary>
        /// Update the linkPartsList list when links are deleted
        /// </summary>
        private void OnLinksDeleted(object sender, LinksDeleted.Arguments linkDeleted)
        {
            UpdateList();
            // An empty list after a delete gets the placeholder message. The property explorer is
            // cleared by sending it a null object, since no selection change will do it.
            if (m_LinksListBox.Items.Count == 0)
            {
                SetNoLinksMessage();
            }

            if ((m_LinksListBox.Items[0] as LinkListItem).Link == null)
            {
                // We have to unfortunately clear the property explorer if no links are in the listbox, this doesn't work in the
                // normal flow of the update property explorer event
                UpdatePropertyExplorer.Arguments.Values values = new UpdatePropertyExplorer.Arguments.Values(null, typeof(System.Windows.Forms.PropertyGridInternal.PropertiesTab));
                UpdatePropertyExplorer.Arguments args = new UpdatePropertyExplorer.Arguments(values);
                GetEventHub().Events[typeof(UpdatePropertyExplorer)].Invoke(this, args);
            }

            // Selects the first row, which is either the first link or the placeholder, so the
            // selection handler refreshes the buttons and the property explorer.
            m_LinksListBox.SelectedIndex = 0;
            SendUpdateLeftIconsEvent();
            SendContextModifiedAndRefreshUIEvents();
        }

        /// <summary>
        /// Disables or enables all group box controls
        /// </summary>
        private void OnToggleAllControls(object sender, ToggleAllControls.Arguments arguments)
        {
            Enabled = arguments.ValueObject.AllControlsEnabled;
        }


        private void OnContextActivated(object sender, ContextActivated.Arguments arguments)
        {
            m_Context = arguments.ValueObject.NewContext;
            Enabled = true;
        }


        private void OnContextClosed(object sender, ContextClosed.Arguments arguments)
        {
            // Context-closed can arrive after the control has been disposed, and touching its
            // child controls then would throw.
            if (IsDisposed)
                return;

            Enabled = false;
            m_Context = null;
            m_LinksListBox.Items.Clear();
        }

        /// <summary>
        /// Updates the linkPartsList based on the selected nodes
        /// </summary>
        private void OnNodeSelectionUpdated(object sender, NodeSelectionUpdated.Arguments e)
        {
            // "Add Link" is allowed only when exactly one node, other than the root, is explicitly
            // selected.
            m_NewLinkButton.Enabled = IsOneNodeSelected();
            // In "show all" mode a selection change leaves the list alone and only updates the Add
            // button.
            if (m_ShowSelectedButton.Checked)
            {
                ListLinksOnSelectedParts(e.ValueObject.HierarchyRootNode);
            }
        }

        private void OnEditLinksButtonClick(object sender, System.EventArgs e)
        {
            ShowEditLinkDialog();
        }

        private void OnNewLinkButtonClick(object sender, System.EventArgs e)
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");

            // new links need to be added to the top and able to move to any spot, so when they are selected we
            // only show the new link for that particular part and nothing else, this way you are guarenteed to
            // be able to edit it, and nothing will confuse you.
            Invariant.Check(IsOneNodeSelected(), "New links can only be added one part at a time");

            LinkEditor le = new LinkEditor(Path.GetDirectoryName(m_Context.KnowledgeObject.KnowledgeObjectOriginalLocation), m_Context.ActiveConfiguration.AnimationManager.GetAnimationIdsToAnimationNames(),
                                           m_Context.ActiveConfiguration.SnapshotManager.GetSnapshotIdsToSnapshotNames());
            // Cancel leaves the model and the list untouched.
            if (le.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }

            // IsOneNodeSelected has already confirmed exactly one explicitly selected node, so the
            // first entry of the collection is the target node.
            IHierarchyNodeCollection nodeCollection = m_Context.HierarchyRoot.Collect(SelectionController.ExplicitlySelectedNodes);
            
            IDictionaryEnumerator enumerator = nodeCollection.GetEnumerator();
            enumerator.MoveNext();
            IHierarchyNode node = enumerator.Entry.Value as IHierarchyNode;

            // A new link is appended to the end of the node's list, so its Interaction equals the
            // old count; for example, a node with 2 links gives the new one Interaction 2.
            le.CurrentLink.Interaction = node.Details.Links.Count;
            le.CurrentLink.NodeReference = new HierarchyNodeReference(node.ID);
            node.Details.Links.Add(le.CurrentLink);

            // If there is only one selected item and it is the link message, replace that item. 
            if ((m_LinksListBox.Items[0] as LinkListItem).Link == null)
            {
                m_LinksListBox.Items.RemoveAt(0);
            }

            m_LinksListBox.AddItem(new LinkListItem(le.CurrentLink));

            SendUpdateLeftIconsEvent();
            SendContextModifiedAndRefreshUIEvents();
        }

        private void OnDeleteButtonClick(object sender, System.EventArgs e)
        {
            Invariant.Check(m_LinksListBox.SelectedItem is LinkListItem, "Selected item is not an linkLIstItem object");

            if (MessageBox.Show(JulietApplicationStrings.ConfirmLinksDeletion, Application.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
            {
                return;
            }

            ListBox.SelectedIndexCollection indexCollection = m_LinksListBox.SelectedIndices;
            List<ILink> linksToDelete = new List<ILink>(indexCollection.Count);

            for (int i = 0; i < indexCollection.Count; i++)
            {
                linksToDelete.Add((m_LinksListBox.Items[indexCollection[i]] as LinkListItem).Link);
            }

            // The actual removal is done by LinkDataManager. The list is rebuilt in OnLinksDeleted
            // when the LinksDeleted event arrives.
            LinkDataManager.DeletePartLinks(linksToDelete, m_Context, GetEventHub(), this);
        }

        private void OnShowAllLinksButtonClick(object sender, System.EventArgs e)
        {
            ActivateShowAllButton();
        }

        private void OnShowSelectedLinksButtonClick(object sender, System.EventArgs e)
        {
            ActivateShowSelectedButton();
        }

        /// <summary>
        /// When a configuration has been loaded
        /// </summary>
        private void OnConfigurationLoaded(object sender, ConfigurationLoaded.Arguments onfigurationLoadedArguments)
        {
            m_Context = onfigurationLoadedArguments.ValueObject.Context;
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Reset();
            // The list is rebuilt from the whole hierarchy, and the view switches to "show all" on
            // every configuration load.
            PopulateLinksFromPartRecursively(m_Context.ActiveConfiguration.HierarchyDataManager.HierarchyRoot.Children, true);
            if (m_LinksListBox.Items.Count == 0)
            {
                SetNoLinksMessage();
            }

            // Show all buttons should be checked and show selected button unchecked on a config loaded
            m_ShowAllButton.Checked = true;
            m_ShowSelectedButton.Checked = false;
        }

        private void OnMoveDownClicked(object sender, System.EventArgs e)
        {
            Invariant.Check(m_LinksListBox.SelectedItem is LinkListItem, "all items must be linkListItems");

            // All the arrows should be disabled when not using valid options (multiple items selected, show all selected, etc).
            // so we don't need to check those things, we just need to move it
            int selectedIndex = m_LinksListBox.SelectedIndex;
            ILink selectedLink = (m_LinksListBox.SelectedItem as LinkListItem).Link;
            Invariant.Check(selectedIndex < m_LinksListBox.Items.Count - 1, "can't move a out of range index down");
            Invariant.ObjectNotNull(selectedLink, "Can't move a null object");

            // update the listbox
            m_LinksListBox.Items.RemoveAt(selectedIndex);
            m_LinksListBox.InsertItem(selectedIndex + 1, new LinkListItem(selectedLink));

            // update the link list in the hierarchy node.
            IHierarchyNode hierarchyNode = GetNode(selectedLink);
            hierarchyNode.Details.Links.RemoveAt(selectedIndex);
            // Interaction is kept equal to the link's position in the node's list; for example,
            // moving the link at index 2 down gives it Interaction 3. The neighbour that swaps
            // places is renumbered by the collection's RemoveAt and Insert.
            selectedLink.Interaction = selectedIndex + 1;
            hierarchyNode.Details.Links.Insert(selectedIndex + 1, selectedLink);

            SendContextModifiedAndRefreshUIEvents();

            // select the link that we moved, referencing the old "selectedLink" variable won't work since it no
            // longer is in the listbox since we removed and reinserted it.
            m_LinksListBox.SelectedIndex = selectedIndex + 1;
        }

        private void OnMoveUpClicked(object sender, System.EventArgs e)
        {
            Invariant.Check(m_LinksListBox.SelectedItem is LinkListItem, "all items must be linkListItems");

            // All the arrows should be disabled when not using valid options (multiple items selected, show all selected, etc).
            // so we don't need to check those things, we just need to move it
            int selectedIndex = m_LinksListBox.SelectedIndex;
            ILink selectedLink = (m_LinksListBox.SelectedItem as LinkListItem).Link;
            Invariant.Check(selectedIndex > 0, "can't move index=0 up");
            Invariant.ObjectNotNull(selectedLink, "Can't move a null object");

            // update the listbox
            m_LinksListBox.Items.RemoveAt(selectedIndex);
            m_LinksListBox.InsertItem(selectedIndex - 1, new LinkListItem(selectedLink));

            // update the link list in the hierarchy node.
            IHierarchyNode hierarchyNode = GetNode(selectedLink);
            hierarchyNode.Details.Links.RemoveAt(selectedIndex);
            // For example, moving the link at index 3 up gives it Interaction 2.
            selectedLink.Interaction = selectedIndex - 1;
            hierarchyNode.Details.Links.Insert(selectedIndex - 1, selectedLink);

            SendContextModifiedAndRefreshUIEvents();

            // select the link that we moved, referencing the old "selectedLink" variable won't work since it no
            // longer is in the listbox since we removed and reinserted it.
            m_LinksListBox.SelectedIndex = selectedIndex - 1;
        }

        private void OnFindLinkedPartsClicked(object sender, System.EventArgs e)
        {
            Invariant.Check(m_LinksListBox.SelectedItems.Count > 0, "Must select a link to find a part");

            // The selected items are copied before DeselectAll. In "show selected" mode a
            // selection change rebuilds the list through OnNodeSelectionUpdated, and that rebuild
            // clears the list box's selection.
            object[] selectedItems = new object[m_LinksListBox.SelectedItems.Count];
            m_LinksListBox.SelectedItems.CopyTo(selectedItems, 0);

            // Clear everything up
            m_Context.SelectionController.DeselectAll();

            LinkListItem selectedItem = null;
            string nodeID;
            IHierarchyNode linkedNode;

            // Find all of the nodes and select them if they are not already selected.
            foreach (object selected in selectedItems)
            {
                selectedItem = selected as LinkListItem;

                // Don't do anything for separators which have no links in them.
                if (selectedItem.Link == null)
                {
                    continue;
                }

                nodeID = selectedItem.Link.NodeReference.ReferenceID;

                // Several selected links can point at the same node. Each node is selected only
                // once, and the selection is added to instead of replaced.
                if (!m_Context.SelectedNodesIDList().Contains(nodeID))
                {
                    linkedNode = LinkDataManager.GetNode(nodeID, m_Context);
                    m_Context.SelectionController.SelectNode(linkedNode, true);
                }
            }
        }

        private void OnSelectionIndexChanged(object sender, System.EventArgs e)
        {
            bool multipleItems = m_LinksListBox.SelectedItems.Count > 1;
            LinkListItem listItem = m_LinksListBox.SelectedItem as LinkListItem;

            // No selection, or the placeholder message selected, disables every button that acts
            // on a link.
            if (listItem == null || listItem.Link == null)
            {
                m_EditLinkButton.Enabled = false;
                m_DeleteLinkButton.Enabled = false;
                m_ShowPartButton.Enabled = false;
                return;
            }

            ILink selectedLink = listItem.Link;
            // The property explorer shows a link only when exactly one item is selected. With
            // several selected it keeps its previous content.
            if (!multipleItems && selectedLink != null)
            {
                IHierarchyNode node = GetNode(selectedLink);

                string animationName = string.Empty;
                string snapshotName = string.Empty;

                // Get proper ID name combination instead of just supplying the ID
                if (selectedLink.Type == LinkType.Animation)
                {
                    Invariant.Check(m_Context.ActiveConfiguration.AnimationManager.KeyFrameDictionaries.ContainsKey(selectedLink.FileName), string.Format("Animation {0} does not exist", selectedLink.FileName));

                    animationName = m_Context.ActiveConfiguration.AnimationManager.KeyFrameDictionaries[selectedLink.FileName].Name;
                }
                else if (selectedLink.Type == LinkType.Snapshot)
                {
                    snapshotName = m_Context.ActiveConfiguration.SnapshotManager.GetSnapshotName(selectedLink.FileName);
                    Invariant.ObjectNotNull(snapshotName, string.Format("Snapshot {0} does not exist", selectedLink.FileName));
                }

                LinkProperties linkPropertiesPackage = new LinkProperties(selectedLink, node.Name, animationName, snapshotName);
                UpdatePropertyExplorer.Arguments.Values values = new UpdatePropertyExplorer.Arguments.Values(linkPropertiesPackage, typeof(System.Windows.Forms.PropertyGridInternal.PropertiesTab));
                UpdatePropertyExplorer.Arguments @as =  new UpdatePropertyExplorer.Arguments(values);
                GetEventHub().Events[typeof(UpdatePropertyExplorer)].Invoke(this, @as);
            }

            SetLinkButtonsEnabled(selectedLink != null, multipleItems);
        }

        private void OnLinksListDoubleClicked(object sender, MouseEventArgs e)
        {
            LinkListItem selectedItem = m_LinksListBox.SelectedItem as LinkListItem;
            Invariant.ObjectNotNull(selectedItem, "selectedItem");

            // A separator is just a link list item with no link in it.
            if (selectedItem.Link != null)
            {
                ShowEditLinkDialog();
            }
        }

        /// <summary>
        /// Shows the tool tip of the link under the mouse, or hides it when there is none
        /// </summary>
        private void OnListBoxMouseMove(object sender, MouseEventArgs e)
        {
            // The row under the cursor is computed from the fixed item height; for example, Y = 40
            // with ItemHeight 17 and TopIndex 3 gives row 40 / 17 + 3 = 5. An ItemHeight of 0
            // leaves the index at -1, which hides the tool tip.
            int index = -1;
            if (m_LinksListBox.ItemHeight != 0)
            {
                index = e.Y / m_LinksListBox.ItemHeight;
                index += m_LinksListBox.TopIndex;
            }

            if (index >= 0 && index < m_LinksListBox.Items.Count)
            {
                // The placeholder message item has a null Link, so it gets no tool tip.
                ILink link = (m_LinksListBox.Items[index] as LinkListItem).Link;
                if (link != null)
                {
                    // The tool tip is set only when its text changes, so it is not reset on every
                    // mouse move.
                    if (!ListBoxToolTip.GetToolTip(m_LinksListBox).Equals(GetToolTip(link)))
                    {
                        ListBoxToolTip.SetToolTip(m_LinksListBox, GetToolTip(link));
                    }

                    return;
                }
            }

            ListBoxToolTip.Hide(m_LinksListBox);
        }

        #endregion Events

        #region UI methods

        /// <summary>
        /// Updates the controls based on the selected parts.
        /// </summary>
        public void UpdateList()
        {
            // UpdateList is only valid while a context is open. Without a hierarchy root there is
            // nothing to list.
            Invariant.ObjectNotNull(m_Context, "m_Context");
            if (m_Context.HierarchyRoot == null)
            {
                return;
            }

            // The list is rebuilt in whichever view mode is currently active.
            if (m_ShowAllButton.Checked)
            {
                ActivateShowAllButton();
            }
            else
            {
                ActivateShowSelectedButton();
            }
        }

        /// <summary> Returns true if only 1 node is selected</summary>
        private bool IsOneNodeSelected()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");
            IHierarchyNodeCollection selectedNodes = m_Context.HierarchyRoot.Collect(SelectionController.ExplicitlySelectedNodes);
            // The hierarchy root by itself does not count as a single selected node, so links can
            // never be added to the root.
            if (selectedNodes.Count == 1 && selectedNodes.Contains(m_Context.HierarchyRoot.ID))
            {
                return false;
            }

            return selectedNodes.Count == 1;
        }

        #endregion UI methods

        #region Private

        #region Methods

        private void ActivateShowSelectedButton()
        {
            m_ShowSelectedButton.Checked = true;
            m_ShowAllButton.Checked = false;
            Reset();
            // The list is left unsorted only when a single part or locked assembly is shown, so
            // its rows follow the stored link order that the move and edit code rely on. In every
            // other case it is sorted.
            m_LinksListBox.Sorted = !IsSinglePartOrLockedAssembly() ? true : false;
            ListLinksOnSelectedParts(m_Context.HierarchyRoot);
        }

        private void ActivateShowAllButton()
        {
            m_ShowSelectedButton.Checked = false;
            m_ShowAllButton.Checked = true;
            Reset();
            m_LinksListBox.Sorted = true;
            PopulateLinksFromPartRecursively(m_Context.HierarchyRoot.Children, true);
            if (m_LinksListBox.Items.Count == 0)
            {
                SetNoLinksMessage();
            }

            // Reordering is meaningless across several nodes in a sorted list, so the arrows are
            // always off in "show all" mode.
            m_MoveDown.Enabled = false;
            m_MoveUp.Enabled = false;
        }


        private void ShowEditLinkDialog()
        {
            LinkEditor le = new LinkEditor(Path.GetDirectoryName(m_Context.KnowledgeObject.KnowledgeObjectOriginalLocation), m_Context.ActiveConfiguration.AnimationManager.GetAnimationIdsToAnimationNames(),
                                           m_Context.ActiveConfiguration.SnapshotManager.GetSnapshotIdsToSnapshotNames());
            ILink originalLink = (m_LinksListBox.SelectedItem as LinkListItem).Link;

            le.SetUpLink(originalLink);
            le.ShowDialog();
            if (le.CurrentLink != null)
            {
                int selectedIndex = m_LinksListBox.SelectedIndex;
                // The edited link inherits the original's position and owning node so the
                // replacement lands in the same place and still points at the same part.
                le.CurrentLink.Interaction = originalLink.Interaction;
                le.CurrentLink.NodeReference = originalLink.NodeReference;

                IHierarchyNode hierarchyNode = GetNode(originalLink);

                // The link's Interaction value is used as its position in the node's Links list,
                // so the edited copy replaces the original in the same slot and keeps the authored
                // order.
                hierarchyNode.Details.Links.RemoveAt(originalLink.Interaction);
                hierarchyNode.Details.Links.Insert(originalLink.Interaction, le.CurrentLink);

                m_LinksListBox.Items.RemoveAt(selectedIndex);
                m_LinksListBox.InsertItem(selectedIndex, new LinkListItem(le.CurrentLink));

                // reselect the item in the listbox, this way the property explorer gets updated also using the selection event change.
                m_LinksListBox.SelectedIndex = selectedIndex;

                SendContextModifiedAndRefreshUIEvents();
            }
        }

        /// <summary>
        /// Lists links on selected parts including hierarchy node names they are linked to
        /// </summary>
        /// <param name="rootNode"></param>
        private void ListLinksOnSelectedParts(IHierarchyBranchNode rootNode)
        {
            Precondition.ArgumentNotNull(rootNode, "rootNode");

            Reset();
            // Only explicitly selected nodes count. Their descendants are still walked by the
            // recursive call.
            IHierarchyNodeCollection selectedNodes = rootNode.Collect(SelectionController.ExplicitlySelectedNodes);
            if (selectedNodes.Count != 0)
            {
                PopulateLinksFromPartRecursively(selectedNodes, true);
            }

            if (m_LinksListBox.Items.Count == 0)
            {
                SetNoLinksMessage();
            }
        }

        /// <summary>
        /// Recursively finds link objects in all hierarchy nodes
        /// </summary>
        /// <param name="collection"></param>
        private void PopulateLinksFromPartRecursively(IHierarchyNodeCollection collection, bool recursion)
        {
            IHierarchyNode node = null;
            IHierarchyBranchNode branchNode = null;

            // Every value in the collection is assumed to be an IHierarchyNode.
            foreach (DictionaryEntry dictEntry in collection)
            {
                node = dictEntry.Value as IHierarchyNode;
                // Links on locked nodes are never listed, but a locked node's children are still
                // visited unless it is the root of a locked assembly.
                if (!node.IsLocked && node.Details.Links.Count > 0)
                {
                    for (int ii = 0; ii < node.Details.Links.Count; ii++)
                    {
                        m_LinksListBox.AddItem(new LinkListItem(node.Details.Links[ii]));
                    }
                }

                if (dictEntry.Value is IHierarchyBranchNode)
                {
                    if (recursion)
                    {
                        branchNode = dictEntry.Value as IHierarchyBranchNode;
                        // Children of a locked assembly root duplicate what is in the assembly
                        // file. Skipping them stops their links from appearing twice.
                        if (!branchNode.IsRootOfLockedAssembly)
                        {
                            PopulateLinksFromPartRecursively(branchNode.Children, recursion);
                        }
                    }

                    // We don't want to include the children of the locked assembly. Since
                    // these children are duplicates of whats actually in the assembly file.
                    // By excluding these we prevent these nodes from showing up twice in the 
                    // Links listbox.
                }
            }
        }

        private IHierarchyNode GetNode(ILink selectedLink)
        {
            Precondition.ArgumentNotNull(selectedLink, "ILink: selectedLink");

            return LinkDataManager.GetNode(selectedLink.NodeReference.ReferenceID, m_Context);   
        }

        #endregion Methods

        #region Predicates

        /// <summary>
        /// Determines whether the hierarchy node is just a single part or a locked assembly.
        /// Ie. a single node that no other nodes depend on.
        /// </summary>
        private bool IsSinglePartOrLockedAssembly()
        {
            bool result = false;

            // True only for exactly one explicitly selected node that is a part or whose
            // descendants are locked. Zero or several selected nodes give false.
            IHierarchyNodeCollection selectedNodes = m_Context.HierarchyRoot.Collect(SelectionController.ExplicitlySelectedNodes);
            if (selectedNodes.Count == 1)
            {
                IEnumerator enumerator = selectedNodes.Values.GetEnumerator();
                enumerator.MoveNext();
                IHierarchyNode node = enumerator.Current as IHierarchyNode;

                result = node is IHierarchyPartNode || node.DescendantNodesLocked;
            }

            return result;
        }

        #endregion Predicates

        #region QueryCommand

        private void SetLinkButtonsEnabled(bool enable, bool multipleItemsSelected)
        {
            // Edit and Find Part need a single link, but Delete works on any number of links.
            m_EditLinkButton.Enabled = enable && !multipleItemsSelected;
            m_DeleteLinkButton.Enabled = enable;
            m_ShowPartButton.Enabled = enable && !multipleItemsSelected;

            // The arrows stay on only for one selected link, in "show selected" mode, on a single
            // part or locked assembly. Below, Up is turned off on the first row and Down on the
            // last.
            if (multipleItemsSelected || !IsSinglePartOrLockedAssembly())
            {
                m_MoveDown.Enabled = false;
                m_MoveUp.Enabled = false;
                return;
            }

            if (m_ShowSelectedButton.Checked)
            {
                m_MoveDown.Enabled = enable;
                m_MoveUp.Enabled = enable;
            }

            if (m_LinksListBox.SelectedIndex == 0)
            {
                if (enable && m_ShowSelectedButton.Checked)
                {
                    m_MoveUp.Enabled = false;
                }
            }

            if (m_LinksListBox.SelectedIndex == m_LinksListBox.Items.Count - 1)
            {
                if (enable && m_ShowSelectedButton.Checked)
                {
                    m_MoveDown.Enabled = false;
                }
            }
        }

        #endregion QueryCommand

        #region Command

        private void OnToolStripClick(object sender, System.EventArgs e)
        {
            m_ToolStrip.Focus();
        }

        /// <summary>
        /// Resets controls
        /// </summary>
        private void Reset()
        {
            // Clearing the list does not raise a selection event that disables the buttons, so
            // they are reset explicitly.
            m_LinksListBox.Items.Clear();
            SetLinkButtonsEnabled(false, false);
        }

        #endregion Command

        #region EventHub

        private EventHub GetEventHub()
        {
            // A key exists only between RegisterForEventNotification and
            // UnregisterForEventNotification. Calls outside that window fail here.
            Precondition.ObjectNotNull(m_EventHubKey, "m_EventHubKey");

            EventHub hub = EventHubController.Instance[m_EventHubKey];

            Postcondition.ObjectNotNull(hub, "hub");
            return hub;
        }

        /// <summary>
        /// Notifies document designer that context has modified and it must be saved, and that the UI should be refreshed
        /// </summary>
        private void SendContextModifiedAndRefreshUIEvents()
        {
            EventHub hub = GetEventHub();
            // The true flag is passed with the context on the ContextModified event, followed by a
            // UI refresh.
            hub.Events[typeof(ContextModified)].Invoke(this, new ContextModified.Arguments(new ContextModified.Arguments.Values(m_Context, true)));
            hub.Events[typeof(RefreshUserInterface)].Invoke(this, new RefreshUserInterface.Arguments(new RefreshUserInterface.Arguments.Values()));
        }

        /// <summary>
        /// Notifies the user interface that links have either been added, modified, or deleted and the update arrows and question mark
        /// libraries should be refreshed
        /// </summary>
        private void SendUpdateLeftIconsEvent()
        {
            EventHub hub = GetEventHub();
            hub.Events[typeof(UpdateLeftIcons)].Invoke(this, null);
        }

        #endregion EventHub

        private void SetNoLinksMessage()
        {
            // The placeholder text depends on the view mode. It is added as a LinkListItem with no
            // link, which other handlers detect by its null Link.
            if (m_ShowAllButton.Checked)
            {
                m_LinksListBox.AddItem(new LinkListItem(JulietApplicationStrings.NoLinksOnAnyParts));
            }
            else
            {
                m_LinksListBox.AddItem(new LinkListItem(JulietApplicationStrings.NoLinksOnSelectedPart));
            }
        }

        private string GetToolTip(ILink link)
        {
            switch (link.Type)
            {
                case LinkType.Snapshot:
                    return m_Context.ActiveConfiguration.SnapshotManager.GetSnapshotName(link.FileName);
                case LinkType.Animation:
                    // An animation ID missing from the dictionary throws here, unlike the
                    // selection handler, which checks for it first.
                    return m_Context.ActiveConfiguration.AnimationManager.KeyFrameDictionaries[link.FileName].Name;
                default:
                    return link.FileName;
            }
        }

        #endregion Private

        #endregion methods

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new Container();
            this.m_ToolStrip = new ToolStrip();
            this.m_ShowAllButton = new ToolStripButton();
            this.m_ShowSelectedButton = new ToolStripButton();
            this.m_MoveDown = new ToolStripButton();
            this.m_MoveUp = new ToolStripButton();
            this.m_DeleteLinkButton = new ToolStripButton();
            this.m_ShowPartButton = new ToolStripButton();
            this.m_EditLinkButton = new ToolStripButton();
            this.m_NewLinkButton = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.ListBoxToolTip = new ToolTip(this.components);
            this.m_LinksListBox = new LinkListBox();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.m_ToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ToolStrip
            // 
            this.m_ToolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.m_ToolStrip.Items.AddRange(new ToolStripItem[] {
                this.m_ShowAllButton,
                this.m_ShowSelectedButton,
                this.toolStripSeparator3,
                this.m_NewLinkButton,
                this.m_EditLinkButton,
                this.m_ShowPartButton,
                this.toolStripSeparator4,
                this.m_DeleteLinkButton,
                this.m_MoveDown,
                this.m_MoveUp});
            this.m_ToolStrip.Location = new Point(1, 1);
            this.m_ToolStrip.Name = "m_ToolStrip";
            this.m_ToolStrip.Padding = new Padding(0);
            this.m_ToolStrip.RenderMode = ToolStripRenderMode.System;
            this.m_ToolStrip.Size = new Size(242, 29);
            this.m_ToolStrip.Stretch = true;
            this.m_ToolStrip.TabIndex = 4;
            this.m_ToolStrip.Click += new System.EventHandler(this.OnToolStripClick);
            // 
            // m_ShowAllButton
            // 
            this.m_ShowAllButton.AutoSize = false;
            this.m_ShowAllButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_ShowAllButton.Image = Properties.Resources.Filter_All;
            this.m_ShowAllButton.ImageTransparentColor = Color.Magenta;
            this.m_ShowAllButton.Name = "m_ShowAllButton";
            this.m_ShowAllButton.Size = new Size(26, 26);
            this.m_ShowAllButton.Text = "List All Links";
            this.m_ShowAllButton.Click += new System.EventHandler(this.OnShowAllLinksButtonClick);
            // 
            // m_ShowSelectedButton
            // 
            this.m_ShowSelectedButton.AutoSize = false;
            this.m_ShowSelectedButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_ShowSelectedButton.Image = Properties.Resources.Filter_Selected;
            this.m_ShowSelectedButton.ImageTransparentColor = Color.Magenta;
            this.m_ShowSelectedButton.Name = "m_ShowSelectedButton";
            this.m_ShowSelectedButton.Size = new Size(26, 26);
            this.m_ShowSelectedButton.Text = "List Links of Selected Parts";
            this.m_ShowSelectedButton.Click += new System.EventHandler(this.OnShowSelectedLinksButtonClick);
            // 
            // m_MoveDown
            // 
            this.m_MoveDown.Alignment = ToolStripItemAlignment.Right;
            this.m_MoveDown.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_MoveDown.Enabled = false;
            this.m_MoveDown.Image = Properties.Resources.MoveDown;
            this.m_MoveDown.ImageTransparentColor = Color.Magenta;
            this.m_MoveDown.Name = "m_MoveDown";
            this.m_MoveDown.Size = new Size(23, 26);
            this.m_MoveDown.Text = "Move Down";
            this.m_MoveDown.Click += new System.EventHandler(this.OnMoveDownClicked);
            // 
            // m_MoveUp
            // 
            this.m_MoveUp.Alignment = ToolStripItemAlignment.Right;
            this.m_MoveUp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_MoveUp.Enabled = false;
            this.m_MoveUp.Image = Properties.Resources.MoveUp;
            this.m_MoveUp.ImageTransparentColor = Color.Magenta;
            this.m_MoveUp.Name = "m_MoveUp";
            this.m_MoveUp.Size = new Size(23, 26);
            this.m_MoveUp.Text = "Move Up";
            this.m_MoveUp.Click += new System.EventHandler(this.OnMoveUpClicked);
            // 
            // m_DeleteLinkButton
            // 
            this.m_DeleteLinkButton.AutoSize = false;
            this.m_DeleteLinkButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_DeleteLinkButton.Enabled = false;
            this.m_DeleteLinkButton.Image = Properties.Resources.Link_Delete;
            this.m_DeleteLinkButton.ImageTransparentColor = Color.Magenta;
            this.m_DeleteLinkButton.Name = "m_DeleteLinkButton";
            this.m_DeleteLinkButton.Size = new Size(26, 26);
            this.m_DeleteLinkButton.Text = "Delete Link";
            this.m_DeleteLinkButton.Click += new System.EventHandler(this.OnDeleteButtonClick);
            // 
            // m_ShowPartButton
            // 
            this.m_ShowPartButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_ShowPartButton.Enabled = false;
            this.m_ShowPartButton.Image = Properties.Resources.Link_ShowPart;
            this.m_ShowPartButton.ImageTransparentColor = Color.Magenta;
            this.m_ShowPartButton.Name = "m_ShowPartButton";
            this.m_ShowPartButton.Size = new Size(23, 26);
            this.m_ShowPartButton.Text = "Find Part";
            this.m_ShowPartButton.Click += new System.EventHandler(this.OnFindLinkedPartsClicked);
            // 
            // m_EditLinkButton
            // 
            this.m_EditLinkButton.AutoSize = false;
            this.m_EditLinkButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_EditLinkButton.Enabled = false;
            this.m_EditLinkButton.Image = Properties.Resources.Link_Edit;
            this.m_EditLinkButton.ImageTransparentColor = Color.Magenta;
            this.m_EditLinkButton.Name = "m_EditLinkButton";
            this.m_EditLinkButton.Size = new Size(26, 26);
            this.m_EditLinkButton.Text = "Edit Link";
            this.m_EditLinkButton.Click += new System.EventHandler(this.OnEditLinksButtonClick);
            // 
            // m_NewLinkButton
            // 
            this.m_NewLinkButton.AutoSize = false;
            this.m_NewLinkButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.m_NewLinkButton.Enabled = false;
            this.m_NewLinkButton.Image = Properties.Resources.Link_Add;
            this.m_NewLinkButton.ImageTransparentColor = Color.Magenta;
            this.m_NewLinkButton.Name = "m_NewLinkButton";
            this.m_NewLinkButton.Size = new Size(26, 26);
            this.m_NewLinkButton.Text = "Add Link";
            this.m_NewLinkButton.Click += new System.EventHandler(this.OnNewLinkButtonClick);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(186, 6);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(186, 6);
            // 
            // m_LinksListBox
            // 
            this.m_LinksListBox.Dock = DockStyle.Fill;
            this.m_LinksListBox.DrawMode = DrawMode.OwnerDrawFixed;
            this.m_LinksListBox.ItemHeight = 17;
            this.m_LinksListBox.Location = new Point(1, 30);
            this.m_LinksListBox.Name = "m_LinksListBox";
            this.m_LinksListBox.SelectionMode = SelectionMode.MultiExtended;
            this.m_LinksListBox.Size = new Size(242, 336);
            this.m_LinksListBox.Sorted = true;
            this.m_LinksListBox.TabIndex = 3;
            this.m_LinksListBox.SelectedIndexChanged += new System.EventHandler(this.OnSelectionIndexChanged);
            this.m_LinksListBox.MouseDoubleClick += new MouseEventHandler(this.OnLinksListDoubleClicked);
            this.m_LinksListBox.MouseMove += new MouseEventHandler(this.OnListBoxMouseMove);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(6, 29);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new Size(6, 29);
            // 
            // LinkExplorer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.m_LinksListBox);
            this.Controls.Add(this.m_ToolStrip);
            this.Enabled = false;
            this.Name = "LinkExplorer";
            this.Padding = new Padding(1, 1, 1, 2);
            this.Size = new Size(244, 368);
            this.m_ToolStrip.ResumeLayout(false);
            this.m_ToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Component Designer generated code
    }

    #endregion Class LinkExplorer
}
