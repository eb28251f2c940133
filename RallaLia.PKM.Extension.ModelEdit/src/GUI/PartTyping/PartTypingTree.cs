using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.DialogManagement;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.UserInterface;
using RallaLia.PKM.Framework.Events;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using NodeModifier = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;

namespace RallaLia.PKM.Extension.ModelEdit.GUI.PartTyping
{
    /// <summary>
    /// The tree view control contained within the PartTyping ModelEdit tool.
    /// </summary>
    public class PartTypingTree : MultiSelectTreeView, IEventAware, IDisposable
    {
        #region Private Member Fields
        /// <summary>
        /// The current producer session.
        /// </summary>
        private ISession m_ProducerSession;

        /// <summary>
        /// The mapping of parts to tree nodes.
        /// </summary>
        private Dictionary<IPart, TreeNode> m_PartsToTreeNode;

        /// <summary>
        /// Used to keep track of the event hub key.
        /// </summary>
        private object m_EventHubKey;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The top-level context menu.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip m_ContextMenu;

        /// <summary>
        /// The 'Create type' menu.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem m_CreateTypeMenu;

        /// <summary>
        /// The 'Rename type' menu.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem m_RenameTypeMenu;

        /// <summary>
        /// The 'Delete type' menu.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem m_DeleteTypeMenu;

        /// <summary>
        /// The 'Remove part' menu.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem m_RemovePartMenu;

        /// <summary>
        /// The image list of the tree.
        /// </summary>
        private System.Windows.Forms.ImageList m_ImageList;
        #endregion

        #region IEventAware interface Implementation
        /// <summary>
        /// Retrieves the event hub key.
        /// </summary>
        public object EventHubKey
        {
            get { return m_EventHubKey; }
        }

        /// <summary>
        /// Register for notification when events are fired
        /// </summary>
        /// <param name="eventHubKey">A key that subscribes the event hub
        /// to a file with a given key name.</param>
        public void RegisterForEventNotification(object eventHubKey)
        {
            // Listeners on the previous hub are dropped first, so handlers are never registered on
            // two hubs at once.
            if(m_EventHubKey != null)
            {
                UnregisterForEventNotification(m_EventHubKey);
            }

            // The key is kept even when no hub is found for it. In that case no part events reach
            // this tree.
            m_EventHubKey = eventHubKey;
            EventHub eventHub = EventHubController.Instance[m_EventHubKey];
            if(eventHub != null)
            {
                eventHub.RegisterAsListenerForEvent(typeof(NodeNameChanged), new NodeNameChanged.Delegate(OnNodeNameChanged));
                eventHub.RegisterAsListenerForEvent(typeof(PartsInserted), new PartsInserted.Delegate(OnPartsInserted));
                eventHub.RegisterAsListenerForEvent(typeof(PartsDeleted), new PartsDeleted.Delegate(OnPartsDeleted));
            }
        }

        /// <summary>
        /// Unregister for notification when events are fired.
        /// </summary>
        /// <param name="eventHubKey">A key that subscribes the event hub
        /// to a file with a given key name.</param>
        public void UnregisterForEventNotification(object eventHubKey)
        {
            // This only acts when a key is held. The hub is looked up by the argument, but the
            // field is what gets cleared.
            if(m_EventHubKey != null)
            {
                EventHub eventHub = EventHubController.Instance[eventHubKey];
                if(eventHub != null)
                {
                    eventHub.UnRegisterAsListenerForEvent(typeof(NodeNameChanged), new NodeNameChanged.Delegate(OnNodeNameChanged));
                    eventHub.UnRegisterAsListenerForEvent(typeof(PartsInserted), new PartsInserted.Delegate(OnPartsInserted));
                    eventHub.UnRegisterAsListenerForEvent(typeof(PartsDeleted), new PartsDeleted.Delegate(OnPartsDeleted));
                }
                m_EventHubKey = null;
            }
        }

        /// <summary>
        /// Gets whether this control has been disposed.
        /// </summary>
        bool IEventAware.IsDisposed
        {
            get { return base.IsDisposed; }
        }
        #endregion

        #region Public Methods and Operators
        /// <summary>
        ///  The initial new type name format.
        /// </summary>
        private readonly string NewTypeNameFormat = "Type {0}";

        /// <summary>
        /// Initializes a new instance of the <see cref="PartTypingTree"/> class.
        /// </summary>
        public PartTypingTree()
        {
            this.InitializeComponent();
            this.m_PartsToTreeNode = new Dictionary<IPart, TreeNode>();
        }

        /// <summary>
        /// Dispose of this object
        /// </summary>
        /// <param name="disposing">Whether or not to dispose managed resources
        /// as well as unmanaged resources</param>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribe before the base dispose, so the hub stops calling handlers on a disposed
            // control.
            if(m_EventHubKey != null)
            {
                UnregisterForEventNotification(m_EventHubKey);
            }
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Changes the session on which the tree view is working
        /// </summary>
        /// <param name="producerSession">The new producer session.</param>
        public void SetSession(ISession producerSession)
        {
            this.m_ProducerSession = producerSession;
            // The tree and the map are cleared before the null check, so a null session leaves an
            // empty tree.
            this.ClearNodes();
            this.m_PartsToTreeNode.Clear();
            if(producerSession == null)
            {
                this.UnregisterForEventNotification(this.m_EventHubKey);
                return;
            }

            // Registering replaces any earlier hub subscription before the tree is rebuilt.
            this.RegisterForEventNotification(producerSession.Context.EventHubKey);
            this.FillTree();
        }

        /// <summary>
        /// Create a type with a default name in the tree view - the user is placed
        /// in edit mode to name the new type immediately.
        /// </summary>
        public void CreateNewType()
        {
            int count = 1;
            this.BeginUpdate();
            string name;

            do
            {
                // This yields the first free name. With "Type 1" and "Type 2" present, the loop
                // stops at "Type 3".
                name = string.Format(this.NewTypeNameFormat, count.ToString());
                count++;
            } while(this.Nodes.ContainsKey(name));

            // The name serves as both key and text. The new type has no parts, so no
            // classification changes until parts are dropped on it. The user's edit is validated
            // in OnAfterLabelEdit.
            TreeNode newTypeNode = this.Nodes.Add(name, name);
            this.EndUpdate();
            newTypeNode.BeginEdit();
        } 
        #endregion

        #region Overridden MultiSelectTreeView Methods

        /// <summary>
        /// This method is called when a label edit has finished.
        /// </summary>
        /// <param name="args">The node label edit event args.</param>
        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs args)
        {
            if(args.Node == null || args.Label == null)
            {
                return;
            }

            string newText = args.Label;
            string previousText = args.Node.Text;
            // The label is copied into Text and the edit is cancelled, so the control never
            // applies the label itself. Every path below sets the final Text and Name explicitly.
            args.Node.Text = newText;
            args.CancelEdit = true;

            base.OnAfterLabelEdit(args);

            // An empty name is rejected. Text is restored, and Name gets the lowercased old text
            // so the key stays in the form the duplicate check expects.
            if(newText.Equals(string.Empty))
            {
                this.DisplayError(Resources.Strings.ErrorMessages.PartTypingNameEmpty);
                args.Node.Text = previousText;
                args.Node.Name = previousText.ToLower();
                return;
            }

            // Keys are compared against the lowercased label. A node may keep its own name, so
            // renaming "Type 1" to "type 1" finds the same node and passes.
            if(this.Nodes.ContainsKey(newText.ToLower()) && this.Nodes[newText.ToLower()] != args.Node)
            {
                this.DisplayError(Resources.Strings.ErrorMessages.PartTypingNameAlreadyExist);
                args.Node.Text = previousText;
                args.Node.Name = previousText.ToLower();
                return;
            }

            args.Node.BeginEdit();
            if(args.Node.Text != newText)
            {
                args.Node.Text = newText;
            }

            // Every part under the type is reclassified with the label exactly as typed. Only the
            // node's Name holds the lowercased form.
            foreach(TreeNode partNode in args.Node.Nodes)
            {
                IPart part = partNode.Tag as IPart;
                this.m_ProducerSession.Context.PartClassifications.SetClassification(part, newText);
            }

            args.Node.Name = newText.ToLower();
            args.Node.EndEdit(true);
            args.Node.EnsureVisible();

            // Sorting can change which node is selected, so the selection is captured and restored
            // after reordering.
            TreeNode selectedNode = this.SelectedNode;
            this.Sort();
            this.SelectNode(selectedNode);
            this.MakeContextDirtyAndUpdateUI();
        }

        /// <summary>
        /// This method is called to drag an item from the tree.
        /// </summary>
        /// <param name="e">The item drag event args.</param>
        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            // Only left-button drags start a drag. Only part nodes go into the payload, so type
            // nodes in the selection are ignored.
            if(e.Item is TreeNode && e.Button == MouseButtons.Left)
            {
                IHierarchyNodeCollection collection = new HierarchyNodeCollection();

                foreach(TreeNode node in this.SelectedNodes)
                {
                    if(node.Tag is IPart)
                    {
                        collection.Add((node.Tag as IPart).AssociatedHierarchyNode);
                    }
                }

                if(collection.Count > 0)
                {
                    // The payload is stored under its runtime type, HierarchyNodeCollection, which
                    // is the format OnTreeDragEnter and OnTreeDragDrop look for.
                    this.DoDragDrop(collection, DragDropEffects.Move);
                }
            }

            base.OnItemDrag(e);
        }

        /// <summary>
        /// Traps an over drag event to trigger support scrolling.
        /// </summary>
        /// <param name="drgevent">The drag event.</param>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            // Check if we need to scroll
            this.DoScroll();

            // Keep going down the drag over chain
            base.OnDragOver(drgevent);
        } 
        #endregion

        /// <summary>
        /// Adjusts the visibility of context menu items before showing them
        /// to the user.
        /// </summary>
        /// <param name="sender">The object that initiated the event.</param>
        /// <param name="e">The cancel event args, not used.</param>
        private void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            this.m_CreateTypeMenu.Visible = this.SelectedNode == null;
            // Tag is the rule that tells the two node kinds apart. Top-level type nodes always
            // have a null Tag, and part nodes carry their IPart. The menu items, key handling,
            // drag and drop, and label editing all rely on this.
            this.m_DeleteTypeMenu.Visible = this.m_RenameTypeMenu.Visible = (this.SelectedNode != null && this.SelectedNode.Tag == null);
            this.m_RemovePartMenu.Visible = (this.SelectedNode != null && this.SelectedNode.Tag != null);
        }

        /// <summary>
        /// Call a locally defined method to create a type.
        /// </summary>
        /// <param name="sender">The object that initiated the event.</param>
        /// <param name="e">The event args, not used.</param>
        private void OnCreateTypeMenuClick(object sender, EventArgs e)
        {
            this.CreateNewType();
            this.MakeContextDirtyAndUpdateUI();
        }

        /// <summary>
        /// Puts the selected node into edit mode.
        /// </summary>
        /// <param name="sender">The object that initiated the event.</param>
        /// <param name="e">The event args, not used.</param>
        private void OnRenameTypeMenuClick(object sender, EventArgs e)
        {
            this.SelectedNode.BeginEdit();
        }

        /// <summary>
        /// Deletes a selected type.
        /// </summary>
        /// <param name="sender">The object that initiated the event.</param>
        /// <param name="e">The event args, not used.</param>
        private void OnDeleteTypeMenuClick(object sender, EventArgs e)
        {
            this.DeleteSelectedType();
            this.MakeContextDirtyAndUpdateUI();
        }

        /// <summary>
        /// Removes a part from it's type.
        /// </summary>
        /// <param name="sender">The object that initiated the event.</param>
        /// <param name="e">The event args, not used.</param>
        private void OnRemovePartMenuClick(object sender, EventArgs e)
        {
            TreeNode selectedNode = this.SelectedNode;
            // The menu item is shown only for part nodes (see OnContextMenuOpening), so the
            // selection here is expected to be a part.
            Invariant.Check((selectedNode.Tag is IPart), "removed part is not a a part");
            this.RemovePartTreeNode(selectedNode);
            this.MakeContextDirtyAndUpdateUI();
        }

        /// <summary>
        /// Handle the drop action.
        /// </summary>
        /// <param name="sender">The object that initiated the event.</param>
        /// <param name="e">The drag event args.</param>
        private void OnTreeDragDrop(object sender, DragEventArgs e)
        {
            // e.X and e.Y are screen coordinates, and GetParentTypeNode converts them. A drop
            // outside any node does nothing.
            TreeNode overNode = this.GetParentTypeNode(e.X, e.Y);
            if(overNode != null)
            {
                HierarchyNodeCollection nodes = (HierarchyNodeCollection)e.Data.GetData(typeof(HierarchyNodeCollection));
                // Non-part nodes in the payload are discarded. If no parts remain, the drop is
                // ignored silently.
                IHierarchyNodeCollection partNodes = nodes.Collect(NodeCollector.Selector.PartNodes);

                if(partNodes.Count == 0)
                {
                    return;
                }

                IPart basePart = this.m_ProducerSession.Context.GetBasePart() as IPart;
                // If the base part is anywhere in the selection, the whole drop is rejected, not
                // just that part.
                if(partNodes.Contains(basePart.AssociatedHierarchyNode.ID))
                {
                    this.DisplayError(Resources.Strings.ErrorMessages.PartTypingRootPartInSelection);
                    return;
                }

                List<IPart> parts = new List<IPart>();
                foreach(IHierarchyPartNode node in partNodes.Values)
                {
                    parts.Add(node.Part);
                }

                // The prompt appears once if any dropped part already has a type, even when that
                // type is the drop target. Answering No cancels the drop for all parts.
                bool show = false;
                foreach(IPart part in parts)
                {
                    if(this.m_PartsToTreeNode.ContainsKey(part))
                    {
                        show = true;
                        break;
                    }
                }

                DialogResult result = DialogResult.Yes;
                if(show)
                {
                    result = MessageBox.Show(
                                             this,
                                             Resources.Strings.WarningMessages.PartTypingPartInAnotherType,
                                             Application.ProductName,
                                             MessageBoxButtons.YesNo,
                                             MessageBoxIcon.Asterisk);
                }

                if(result == DialogResult.Yes)
                {
                    this.AddPartsToType(overNode, parts);
                    this.MakeContextDirtyAndUpdateUI();
                }
            }
        }

        /// <summary>
        /// Override the dragEnter mechanism triggered from the base class.
        /// </summary>
        /// <param name="sender">The object that initiated the event.</param>
        /// <param name="e">The drag event args.</param>
        private void OnTreeDragEnter(object sender, DragEventArgs e)
        {
            Invariant.ObjectNotNull(this.m_ProducerSession, "producer session");

            // Only HierarchyNodeCollection payloads are accepted, matching what OnItemDrag
            // produces.
            if(e.Data.GetDataPresent(typeof(HierarchyNodeCollection)))
            {
                e.Effect = DragDropEffects.Move;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Handle a selection event by selecting the associated hierarchy node
        /// stored inside the tag of the tree node.
        /// </summary>
        /// <param name="sender">The object that initiated the event.</param>
        /// <param name="e">The tree view event args.</param>
        private void OnAfterSelect(object sender, TreeViewEventArgs e)
        {
            Invariant.ObjectNotNull(this.m_ProducerSession, "producer session");
            if(this.SelectedNode != null)
            {
                IHierarchyNodeCollection nodes = this.m_ProducerSession.Context.ActiveConfiguration.HierarchyDataManager.CreateHierarchyCollection();

                // A part node selects its own part. A type node selects all of its child parts.
                if(this.SelectedNode.Tag is IPart)
                {
                    nodes.Add((this.SelectedNode.Tag as IPart).AssociatedHierarchyNode);
                }
                else
                {
                    foreach(TreeNode node in this.SelectedNode.Nodes)
                    {
                        Invariant.Check((node.Tag is IPart), "child node is not a part");
                        nodes.Add((node.Tag as IPart).AssociatedHierarchyNode);
                    }
                }

                // For an empty type, the model selection is left untouched and no undo entry is
                // recorded.
                if(nodes.Count > 0)
                {
                    // Store undo on current selection

                    this.m_ProducerSession.UndoRedoStack.SaveBeforeState(FrameworkActionData.FillSelectData(this.m_ProducerSession.Context));
                    // The before state is saved prior to deselecting and the after state once the
                    // update ends, so a single undo restores the previous selection. The changes
                    // in between are batched by Begin/EndSelectionUpdate.
                    this.m_ProducerSession.Context.SelectionController.BeginSelectionUpdate();
                    this.m_ProducerSession.Context.SelectionController.DeselectAll();
                    nodes.Apply(NodeModifier.Modifier.SelectNodes);
                    this.m_ProducerSession.Context.SelectionController.EndSelectionUpdate();
                    this.m_ProducerSession.UndoRedoStack.SaveAfterState(FrameworkActionData.FillSelectData(this.m_ProducerSession.Context));
                }
            }
        }

        /// <summary>
        /// Overrides the OnKeyDown method based on tree operations.
        /// </summary>
        /// <param name="e">A key event args.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Delete and F2 act only when exactly one type node is selected. Any other key, and
            // any key on a part node, passes to the base class unhandled.
            if(this.GetSelectedNodesCount() == 1)
            {
                if(this.SelectedNode.Tag == null)
                {
                    switch(e.KeyData)
                    {
                        case Keys.Delete:
                            e.Handled = true;
                            this.DeleteSelectedType();
                            this.MakeContextDirtyAndUpdateUI();
                            break;
                        case Keys.F2:
                            e.Handled = true;
                            this.SelectedNode.BeginEdit();
                            break;
                    }
                }
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Event called before label editing starts.
        /// </summary>
        /// <param name="e">The node label edit event args.</param>
        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            // If it's a part - it can't really be renamed
            if(e.Node.Tag != null)
            {
                e.CancelEdit = true;
            }

            base.OnBeforeLabelEdit(e);
        }

        /// <summary>
        /// Respond to the node name changed event by changing the display
        /// name of the underlying part node.
        /// </summary>
        /// <param name="sender">The component that fired the event.</param>
        /// <param name="arguments">The name changed arguments.</param>
        private void OnNodeNameChanged(object sender, NodeNameChanged.Arguments arguments)
        {
            IHierarchyPartNode partNode = arguments.ValueObject.NodeChanged as IHierarchyPartNode;
            // Only parts shown in this tree are updated. Name follows Text so key lookups by the
            // part's name stay valid, and the list is re-sorted.
            if(partNode != null && this.m_PartsToTreeNode.ContainsKey(partNode.Part))
            {
                this.m_PartsToTreeNode[partNode.Part].Name = this.m_PartsToTreeNode[partNode.Part].Text = partNode.Name;
                this.Sort();
            }
        }

        /// <summary>
        /// Respond to the parts inserted event by adding the parts to the list
        /// of available parts to type.
        /// </summary>
        /// <param name="sender">The component that fired the event.</param>
        /// <param name="arguments">The parts inserted arguments.</param>
        private void OnPartsInserted(object sender, PartsInserted.Arguments arguments)
        {
            foreach(IHierarchyPartNode hierarchyNode in arguments.ValueObject.InsertedNodes.Keys)
            {
                IPart part = hierarchyNode.Part;

                // Unclassified parts and parts already shown are skipped, so the map's Add never
                // receives a duplicate key.
                if(part.IsClassified && !this.m_PartsToTreeNode.ContainsKey(part))
                {
                    // Type nodes are created on demand, using the classification string as both
                    // key and text.
                    if(!this.Nodes.ContainsKey(part.Classification))
                    {
                        this.Nodes.Add(part.Classification, part.Classification);
                    }

                    TreeNode addNode = this.Nodes[part.Classification].Nodes.Add(part.Name, part.Name);
                    this.m_PartsToTreeNode.Add(part, addNode);
                    addNode.Tag = part;
                }
            }
        }

        /// <summary>
        /// Respond to the parts deleted event by deleting associated tree view nodes.
        /// </summary>
        /// <param name="sender">The component that fired the event.</param>
        /// <param name="arguments">The parts deleted arguments.</param>
        private void OnPartsDeleted(object sender, PartsDeleted.Arguments arguments)
        {
            foreach(IHierarchyPartNode hierarchyNode in arguments.ValueObject.DeletedNodes.Values)
            {
                IPart part = hierarchyNode.Part;

                // The search runs inside the type node keyed by the part's classification. The
                // first child whose Tag matches is removed together with its map entry.
                if(this.m_PartsToTreeNode.ContainsKey(part) && part.IsClassified)
                {
                    foreach(TreeNode node in this.Nodes[part.Classification].Nodes)
                    {
                        if(node.Tag.Equals(part))
                        {
                            node.Remove();
                            this.m_PartsToTreeNode.Remove(part);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get relationships for all parts.
        /// </summary>
        /// <param name="childParts">The list of parts.</param>
        /// <returns>A list of all part relationships.</returns>
        private List<IAttachRelationship> GetAllRelationshipsForParts(List<IPart> childParts)
        {
            Precondition.ArgumentNotNull(childParts, "The list of parts is null.");
            List<IAttachRelationship> relationships = new List<IAttachRelationship>();
            foreach(IPart part in childParts)
            {
                relationships.AddRange(this.m_ProducerSession.Context.AttachRelationships.GetAttachRelationshipsForChild(part));
            }

            return relationships;
        }

        /// <summary>
        /// Remove the currently selected type.
        /// </summary>
        private void DeleteSelectedType()
        {
            TreeNode selectedNode = this.SelectedNode;
            // Only a type node may be deleted this way.
            Invariant.Check((selectedNode.Tag == null), "removed node is not a type");
            this.RemoveNode(selectedNode);

            // The children are read from the removed node. Each part loses its map entry, its
            // classification and its typed constraint.
            foreach(TreeNode partNode in selectedNode.Nodes)
            {
                Invariant.Check((partNode.Tag is IPart), "Removed part is not a workspace part");
                IPart part = partNode.Tag as IPart;
                this.m_PartsToTreeNode.Remove(part);
                this.m_ProducerSession.Context.PartClassifications.ResetClassification(part);
                this.m_ProducerSession.Context.ConstraintManager.ResetTypedConstraint(part.AssociatedHierarchyNode);
            }
        }

        /// <summary>
        /// Build the tree contents based on all of the available workspace parts.
        /// </summary>
        private void FillTree()
        {
            this.BeginUpdate();

            IEnumerator enumerator = this.m_ProducerSession.Context.PartManager.GetEnumerator();

            while(enumerator.MoveNext())
            {
                IPart part = enumerator.Current as IPart;
                // Every entry from the part manager must be an IPart. Only classified parts appear
                // in the tree.
                Invariant.ObjectNotNull(part, "part");
                if(part.IsClassified)
                {
                    if(!this.Nodes.ContainsKey(part.Classification))
                    {
                        this.Nodes.Add(part.Classification, part.Classification);
                    }

                    // A part node's key and text are the part's workspace name, the same form
                    // OnPartsInserted and OnNodeNameChanged use.
                    TreeNode addNode = this.Nodes[part.Classification].Nodes.Add(part.Name, part.Name);
                    addNode.Tag = part;
                    this.m_PartsToTreeNode.Add(part, addNode);
                }
            }

            this.EndUpdate();
        }

        /// <summary>
        /// Remove the specified part node.
        /// </summary>
        /// <param name="nodeToRemove">The node to remove.</param>
        private void RemovePartTreeNode(TreeNode nodeToRemove)
        {
            // The caller must pass a part node. This call clears the map entry, the classification
            // and the typed constraint.
            this.RemoveNode(nodeToRemove);
            IPart part = nodeToRemove.Tag as IPart;
            this.m_PartsToTreeNode.Remove(part);
            this.m_ProducerSession.Context.PartClassifications.ResetClassification(part);
            this.m_ProducerSession.Context.ConstraintManager.ResetTypedConstraint(part.AssociatedHierarchyNode);
        }

        /// <summary>
        /// Get the parent of the node which the user dropped based on Mouse location.
        /// </summary>
        /// <param name="x">Mouse X coordinate.</param>
        /// <param name="y">Mouse Y coordinate.</param>
        /// <returns>The parent node.</returns>
        private TreeNode GetParentTypeNode(int x, int y)
        {
            Point point = this.PointToClient(new Point(x, y));

            // Get the node that the dragged node is over
            TreeViewHitTestInfo overNode = this.HitTest(point);
            TreeNode parentNode = overNode.Node;

            // If it has a tag - it's a part node - not a type node. So move to the parent
            if(parentNode != null && parentNode.Tag != null)
            {
                // A drop on a part targets the type that holds it. Top-level nodes have a null Tag
                // and are returned unchanged.
                parentNode = parentNode.Parent;
            }

            return parentNode;
        }

        /// <summary>
        /// Add the given parts to the specified tree node based on the drop action.
        /// </summary>
        /// <param name="overNode">The parent tree node.</param>
        /// <param name="partNodes">The parts to add.</param>
        private void AddPartsToType(TreeNode overNode, List<IPart> partNodes)
        {
            Precondition.Argument((overNode.Tag == null), "over node is not a type");
            TreeNode treeNode;
            foreach(IPart part in partNodes)
            {
                treeNode = null;
                // For a part that already has a type, RemovePartTreeNode resets its classification
                // and removes its map entry. The same TreeNode is then re-parented, so the Add
                // below does not hit a duplicate key.
                if(this.m_PartsToTreeNode.ContainsKey(part))
                {
                    // Remove this one first
                    treeNode = this.m_PartsToTreeNode[part];
                    this.RemovePartTreeNode(treeNode);
                }

                if(treeNode == null)
                {
                    treeNode = overNode.Nodes.Add(part.Name, part.Name);
                    treeNode.Tag = part;
                }
                else
                {
                    overNode.Nodes.Add(treeNode);
                }

                // The classification uses the type's display Text, not its lowercased Name.
                this.m_ProducerSession.Context.PartClassifications.SetClassification(part, overNode.Text);
                this.m_PartsToTreeNode.Add(part, treeNode);
            }

            // Sorting once after all parts are moved keeps the order alphabetic. The target is
            // expanded so the dropped parts are visible.
            this.Sort();
            overNode.Expand();
        }

        /// <summary>
        /// Convenience function for displaying a message box about errors.
        /// </summary>
        /// <param name="message">The message to display.</param>
        private void DisplayError(string message)
        {
            MessageBox.Show(this, message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Handles the process of firing invalidation events when the tree
        /// makes a context change.
        /// </summary>
        private void MakeContextDirtyAndUpdateUI()
        {
            // This needs a session and a hub registered under the current key. ContextModified is
            // raised first, then RefreshUserInterface.
            Invariant.ObjectNotNull(this.m_ProducerSession, "m_ProducerSession");
            EventHub eventHub = EventHubController.Instance[this.EventHubKey];
            Invariant.ObjectNotNull(eventHub, "eventHub");
            eventHub.Events[typeof(ContextModified)].Invoke(this, new ContextModified.Arguments(new ContextModified.Arguments.Values(this.m_ProducerSession.Context, true)));
            eventHub.Events[typeof(RefreshUserInterface)].Invoke(this, new RefreshUserInterface.Arguments(new RefreshUserInterface.Arguments.Values()));
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PartTypingTree));
            this.m_ContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_CreateTypeMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_RenameTypeMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_DeleteTypeMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_RemovePartMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_ContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ContextMenu
            // 
            this.m_ContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_CreateTypeMenu,
            this.m_RenameTypeMenu,
            this.m_DeleteTypeMenu,
            this.m_RemovePartMenu});
            this.m_ContextMenu.Name = "m_ContextMenu";
            this.m_ContextMenu.Size = new System.Drawing.Size(141, 92);
            this.m_ContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.OnContextMenuOpening);
            // 
            // m_CreateTypeMenu
            // 
            this.m_CreateTypeMenu.Name = "m_CreateTypeMenu";
            this.m_CreateTypeMenu.Size = new System.Drawing.Size(140, 22);
            this.m_CreateTypeMenu.Text = "Create Type";
            this.m_CreateTypeMenu.Click += new System.EventHandler(this.OnCreateTypeMenuClick);
            // 
            // m_RenameTypeMenu
            // 
            this.m_RenameTypeMenu.Name = "m_RenameTypeMenu";
            this.m_RenameTypeMenu.Size = new System.Drawing.Size(140, 22);
            this.m_RenameTypeMenu.Text = "&Rename Type";
            this.m_RenameTypeMenu.Click += new System.EventHandler(this.OnRenameTypeMenuClick);
            // 
            // m_DeleteTypeMenu
            // 
            this.m_DeleteTypeMenu.Name = "m_DeleteTypeMenu";
            this.m_DeleteTypeMenu.Size = new System.Drawing.Size(140, 22);
            this.m_DeleteTypeMenu.Text = "&Delete Type";
            this.m_DeleteTypeMenu.Click += new System.EventHandler(this.OnDeleteTypeMenuClick);
            // 
            // m_RemovePartMenu
            // 
            this.m_RemovePartMenu.Name = "m_RemovePartMenu";
            this.m_RemovePartMenu.Size = new System.Drawing.Size(140, 22);
            this.m_RemovePartMenu.Text = "&Remove Part";
            this.m_RemovePartMenu.Click += new System.EventHandler(this.OnRemovePartMenuClick);
            // 
            // m_ImageList
            // 
            this.m_ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ImageList.ImageStream")));
            this.m_ImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_ImageList.Images.SetKeyName(0, "Task.gif");
            this.m_ImageList.Images.SetKeyName(1, "part.ico");
            // 
            // PartTypingTree
            // 
            this.AllowDrop = true;
            this.ContextMenuStrip = this.m_ContextMenu;
            this.LabelEdit = true;
            this.LineColor = System.Drawing.Color.Black;
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnTreeDragDrop);
            this.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnAfterSelect);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnTreeDragEnter);
            this.m_ContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
