using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.Extensibility.Producer.UserInterfaces;
using RallaLia.PKM.DialogManagement;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using UpdateLeftIcons = RallaLia.PKM.Framework.Events.UpdateLeftIcons;
using RallaLia.PKM.JulietApplication.UndoRedo.Attachments;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Windows;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using NodeModifier = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.PartsTree
{
    /// <summary>
    /// Class that holds the UI helper operations for the tree view
    /// </summary>
    internal partial class PartsTree
    {
        #region Fields

        /// <summary>
        /// The icons list.
        /// </summary>
        private static ImageList m_IconsList;

        /// <summary>
        /// The number of times part update has been suspended (Suspend handling events
        /// can be re-entrant.)
        /// </summary>
        private int m_UpdateCount;

        /// <summary>
        /// The knowledge object context.
        /// </summary>
        private IKnowledgeObjectContext m_Context;

        /// <summary>
        /// Map of hierarchy nodes to Gui tree nodes.
        /// </summary>
        private Dictionary<IHierarchyPartNode, TreeNode> m_HierarchyNodeMap;
        #endregion Fields

        #region Methods
        /// <summary>
        /// Sets the state of the part context menu items for the current selection.
        /// </summary>
        private void PreparePartContextMenu()
        {
            m_PartContextViewMenuItem.Checked = m_Context.IsInContextView;
            m_LineDrawingViewMenuItem.Checked = m_Context.IsInLineDrawingView;

            bool enableContextView;
            bool enableShow;
            bool enableHide;
            bool enableShowCallout;
            bool enableHideCallout;
            bool disableAll;

            // Evaluates to false when the parent form is not a model form.
            bool isModelInEdit = ParentForm is ModelModeForm
                && (ParentForm as ModelModeForm).IsModelInEdit;

            IHierarchyNodeCollection selectedParts =
                m_Context.HierarchyRoot.Collect(
                    NodeCollector.Selector.SelectedNodes
                    & NodeCollector.Selector.PartNodes);

            // Renaming requires exactly one selected part and no model edit.
            bool canRename = selectedParts.Count == 1 && !isModelInEdit;

            PrepareContextMenuItems(
                out enableContextView,
                out enableShow,
                out enableHide,
                out enableShowCallout,
                out enableHideCallout,
                out disableAll);

            // When any selected part lies outside the target workspace, every item but rename is
            // disabled.
            if (disableAll)
            {
                // Only renaming remains available.
                foreach (ToolStripItem menuItem in m_PartContextMenu.Items)
                {
                    // Separators are included in this loop too and get disabled.
                    menuItem.Enabled = menuItem == m_RenamePartMenuItem && canRename;
                }

                return;
            }

            bool isInConfigMode = ParentForm is ConfigurationModeForm;

            // Set as root shows only outside configuration mode; callout items and line drawing
            // show only inside it.
            m_SetAsRootMenuItem.Visible = !isInConfigMode;
            m_HideCalloutsMenuItem.Visible = m_ShowCalloutsMenuItem.Visible
                = m_ToolStripSeparator4.Visible = m_LineDrawingViewMenuItem.Visible
                = m_ToolStripSeparator3.Visible = isInConfigMode;

            m_PartContextViewMenuItem.Enabled = enableContextView;
            m_PartShowMenuItem.Enabled = enableShow;
            m_PartHideMenuItem.Enabled = enableHide;
            m_HideCalloutsMenuItem.Enabled = enableHideCallout && isInConfigMode;
            m_ShowCalloutsMenuItem.Enabled = enableShowCallout && isInConfigMode;
            m_RenamePartMenuItem.Enabled = canRename;
            // The root part cannot be set as root again.
            m_SetAsRootMenuItem.Enabled = selectedParts.Count == 1
                && !selectedParts.Contains(GetRootNode().ID)
                && !isInConfigMode
                && !isModelInEdit;
            m_PartAttachMenuItem.Enabled =
                Workspace.CanAttachSelection(m_Context, selectedParts);

            // Attach To lists targets for one part only, so it is emptied for any other count.
            if (selectedParts.Count == 1)
            {
                PopulateAttachToMenu();
            }
            else
            {
                m_PartAttachToMenuItem.DropDownItems.Clear();
            }
        }

        /// <summary>
        /// Fills the attach to menu with the unoccupied attachments of the
        /// selected part.
        /// </summary>
        private void PopulateAttachToMenu()
        {
            m_PartAttachToMenuItem.DropDownItems.Clear();

            IHierarchyNodeCollection selectedParts =
                m_Context.HierarchyRoot.Collect(
                    NodeCollector.Selector.SelectedNodes
                    & NodeCollector.Selector.PartNodes);

            // Callers guarantee exactly one selected part.
            Invariant.Check(selectedParts.Count == 1, "wrong number of parts selected");

            IHierarchyPartNode selectedPart = null;
            foreach (IHierarchyPartNode partNode in selectedParts.Values)
            {
                selectedPart = partNode;
                // The chosen part is stored on the menu item so the click handler knows which part
                // to attach.
                m_PartAttachToMenuItem.Tag = partNode;
                break;
            }

            ICollection<IAttachRelationship> relationships = null;
            // A classified part offers the relationships of its classification; otherwise only
            // those naming it as child.
            if (selectedPart.Part.IsClassified)
            {
                relationships = m_Context.AttachRelationships
                    .GetAttachRelationships(selectedPart.Part.Classification);
            }
            else
            {
                relationships = m_Context.AttachRelationships
                    .GetAttachRelationshipsForChild(selectedPart.Part);
            }

            // Only relationships with a free slot are listed.
            ICollection<IAttachRelationship> unoccupiedRelationships =
                m_Context.ActiveAttachments.GetUnoccupiedAttachRelationships(relationships);

            foreach (IAttachRelationship relationship in unoccupiedRelationships)
            {
                string itemText = relationship.Parent.Name;
                // A user-specified location is added to the text, as parent name and location
                // joined by a colon.
                if (relationship.HasUserSpecifiedLocation)
                {
                    itemText = String.Format(
                        AttachToFormatString, itemText, relationship.Location);
                }

                ToolStripItem attachToItem =
                    m_PartAttachToMenuItem.DropDownItems.Add(itemText);
                attachToItem.Tag = relationship;
                attachToItem.Click += new EventHandler(OnAttachToMenuItemClick);
            }

            // Disabled when no free attachment exists.
            m_PartAttachToMenuItem.Enabled =
                m_PartAttachToMenuItem.DropDownItems.Count != 0;
        }

        /// <summary>
        /// Handles the click event of an attach to menu item.
        /// </summary>
        /// <param name="sender">The menu item that was clicked.</param>
        /// <param name="e">The event arguments.</param>
        private void OnAttachToMenuItemClick(object sender, EventArgs e)
        {
            Precondition.Argument(sender is ToolStripItem, "invalid sender");
            Precondition.Argument(
                (sender as ToolStripItem).Tag is IAttachRelationship, "invalid tag");
            Precondition.Check(m_PartAttachToMenuItem.Tag is IHierarchyPartNode,
                "selected Part not populated n the attach to tag");

            m_EventManager.ChangeMouseCursor(Cursors.WaitCursor);

            // Part and relationship come from the tags set in PopulateAttachToMenu.
            AttachToPartAction action = new AttachToPartAction(
                m_Context,
                m_PartAttachToMenuItem.Tag as IHierarchyPartNode,
                (sender as ToolStripItem).Tag as IAttachRelationship);

            action.Commit();
            ParentForm.SessionManager.UndoRedoStack.Push(action);

            // The tag is cleared so a later click cannot reuse an old part.
            m_PartAttachToMenuItem.Tag = null;

            m_EventManager.ChangeMouseCursor(Cursors.Default);
            m_EventManager.ContextModified(m_Context, true);
            m_EventManager.RefreshUserInterface();
        }

        /// <summary>
        /// Determines which context menu items are available for the
        /// selected parts.
        /// </summary>
        /// <param name="enableContextView">Whether context view is available.</param>
        /// <param name="enableShow">Whether show is available.</param>
        /// <param name="enableHide">Whether hide is available.</param>
        /// <param name="enableShowCallout">Whether show callouts is available.</param>
        /// <param name="enableHideCallout">Whether hide callouts is available.</param>
        /// <param name="disableAll">Whether all items must be disabled.</param>
        private void PrepareContextMenuItems(
                out bool enableContextView,
                out bool enableShow,
                out bool enableHide,
                out bool enableShowCallout,
                out bool enableHideCallout,
                out bool disableAll)
        {
            // Everything starts enabled; the scan below narrows it.
            enableContextView = enableShow = enableHide
                = enableShowCallout = enableHideCallout = true;
            disableAll = false;

            bool containsInvisibleNodes = false;
            bool containsVisibleNodes = false;
            bool containsCallouts = false;
            bool containsVisibleCallouts = false;
            bool containsInvisibleCallouts = false;

            // Only selected part nodes are scanned.
            foreach (IHierarchyPartNode partNode in
                m_Context.HierarchyRoot.Enumerate(
                    NodeCollector.Selector.SelectedNodes
                    & NodeCollector.Selector.PartNodes))
            {
                CheckNodeAttributes(
                    partNode,
                    ref containsInvisibleNodes,
                    ref containsVisibleNodes,
                    ref containsCallouts,
                    ref containsVisibleCallouts,
                    ref containsInvisibleCallouts);

                // Parts outside the target workspace cannot be manipulated.
                if (!m_Context.PrimaryCanvas.TargetWorkspace.Contains(partNode.Part))
                {
                    // Returns early, leaving the show, hide and callout flags at true; callers
                    // must check disableAll first.
                    disableAll = true;
                    return;
                }
            }

            // Show and hide of parts are both disabled in context view.
            enableShow = !m_Context.IsInContextView && containsInvisibleNodes;
            enableHide = !m_Context.IsInContextView && containsVisibleNodes;
            // Example: one visible and one hidden callout enables both show and hide callouts.
            enableShowCallout = containsCallouts && containsInvisibleCallouts;
            enableHideCallout = containsCallouts && containsVisibleCallouts;
        }

        /// <summary>
        /// Checks the given node to determine if any of its attributes are
        /// attached, visible, or detached.
        /// </summary>
        /// <param name="node">the node to check attributes on.</param>
        /// <param name="containsInvisibleNodes"><b>true</b> if containsInvisibleNodes
        /// is true or node has invisible attributes, <b>false</b> otherwise.</param>
        /// <param name="containsVisibleNodes"><b>true</b> if containsVisibleNodes
        /// is true or node not invisible attributes, <b>false</b> otherwise.</param>
        /// <param name="containsDetachedNodes"><b>true</b> if containsDetachedNodes
        /// is true or node is detached, <b>false</b> otherwise.</param>
        private void CheckNodeAttributes(IHierarchyPartNode node,
                                         ref bool containsInvisibleNodes,
                                         ref bool containsVisibleNodes,
                                         ref bool containsDetachedNodes)
        {
            Precondition.ArgumentNotNull(node, "node");

            // A node counts as detached when it is not attached.
            containsDetachedNodes = containsDetachedNodes || !node.Attached;

            // Visibility is read only until both a visible and a hidden node have been found.
            if (!containsInvisibleNodes || !containsVisibleNodes)
            {
                IHierarchyPartNode part = node;
                if (part.Visible)
                {
                    containsVisibleNodes = true;
                }
                else
                {
                    containsInvisibleNodes = true;
                }
            }
        }

        /// <summary>
        /// Populate the tree with menu items corresponding to the nodes.
        /// </summary>
        public void FillTree()
        {
            RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(
                m_Context, "m_Context");

            // FillTree requires an activated context.
            IHierarchyBranchNode rootNode = m_Context.HierarchyRoot;
            Invariant.ObjectNotNull(rootNode, "rootNode");

            BeginUpdate();
            // The shared composite icon list replaces the designer image list, so each enum value
            // matches its image index.
            ImageList = GetIconsList();

            m_UpdateCount++;
            // Reset runs inside the update block so the clear and rebuild show as one redraw.
            Reset();

            foreach (IHierarchyPartNode partNodeChild in 
                rootNode.Collect(NodeCollector.Selector.PartNodes).Values)
            {
                // Insertion order does not matter; missing parents are inserted first by
                // recursion.
                InsertNodeToTreeView(partNodeChild);
            }

            //Expand all nodes
            ExpandAll();

            // Sorting uses the tree's current sorter; the comparer class here is not assigned by
            // the shown code.
            Sort();
            m_UpdateCount--;

            EndUpdate();
        }

        /// <summary>
        /// Resets the parts tree by removing all nodes and clearing tree explorer
        /// for garbage collection.
        /// </summary>
        public void Reset()
        {
            if (!this.IsDisposed)
            {
                // Tags are cleared after the nodes are removed, so map nodes no longer hold
                // hierarchy nodes.
                ClearNodes();

                foreach (TreeNode node in m_HierarchyNodeMap.Values)
                {
                    node.Tag = null;
                }

                m_HierarchyNodeMap.Clear();
            }
        }

        /// <summary>
        /// Inserts a hierarchy node to its position in the tree view.
        /// </summary>
        /// <param name="nodeToInsert">Node being inserted.</param>
        private void InsertNodeToTreeView(IHierarchyPartNode nodeToInsert)
        {
            Precondition.ObjectNotNull(nodeToInsert, "nodeToInsert");

            TreeNode nodeToAdd = null;
            bool newPartNode = false;
            // An existing tree node is reused and moved, so each part has exactly one tree node.
            if (m_HierarchyNodeMap.ContainsKey(nodeToInsert))
            {
                nodeToAdd = m_HierarchyNodeMap[nodeToInsert];
            }
            else
            {
                nodeToAdd = new TreeNode(nodeToInsert.Name);
                nodeToAdd.Tag = nodeToInsert;
                newPartNode = true;
                m_HierarchyNodeMap[nodeToInsert] = nodeToAdd;
            }

            // Get parent node
            IHierarchyPartNode parentPartNode = GetPartentPartNode(nodeToInsert);

            // A part with a primary parent goes under that parent's tree node, which is created
            // first if missing.
            if (parentPartNode != null)
            {
                if (!m_HierarchyNodeMap.ContainsKey(parentPartNode))
                {
                    InsertNodeToTreeView(parentPartNode);
                }

                TreeNode parentUiNode = m_HierarchyNodeMap[parentPartNode];
                Invariant.ObjectNotNull(parentUiNode, "parentUiNode");

                // A node that is already under the right parent is left where it is.
                if (nodeToAdd.Parent != parentUiNode)
                {
                    // Othwerwise we are adding a new node or the node already has
                    // its right parent!
                    if (!newPartNode)
                    {
                        // A reused node must leave its old place before being added again.
                        RemoveNode(nodeToAdd);
                    }

                    parentUiNode.Nodes.Add(nodeToAdd);
                    return;
                }
            }
            else if (parentPartNode == null
                && this.Nodes.Count > 0
                && !this.Nodes.Contains(nodeToAdd))
            {
                this.Nodes[0].Nodes.Add(nodeToAdd);
                return;
            }
            else
            {
                // Only an empty tree makes the part top-level; this is how the base part becomes
                // the single top-level node.
                if (!this.Nodes.Contains(nodeToAdd))
                {
                    if (!newPartNode)
                    {
                        RemoveNode(nodeToAdd);
                    }

                    this.Nodes.Add(nodeToAdd);
                }
            }
        }

        /// <summary>
        /// Removes the hierarchy node from the tree view and map.
        /// </summary>
        /// <param name="nodeToRemove">The node to be removed.</param>
        private void RemoveNodeFromTreeView(IHierarchyPartNode nodeToRemove)
        {
            Precondition.ArgumentNotNull(nodeToRemove, "nodeToRemove");
            // The part must be shown; a missing key fails the precondition.
            Precondition.Check(m_HierarchyNodeMap.ContainsKey(nodeToRemove),
                "The removed tree node does not exist.");

            TreeNode nodeUi = m_HierarchyNodeMap[nodeToRemove];
            RemoveNode(nodeUi);

            m_HierarchyNodeMap.Remove(nodeToRemove);

            return;
        }

        /// <summary>
        /// Removes the multiple tree view items explicitly, if such
        /// do not exist, the entire subtree of the nodes is removed.
        /// </summary>
        /// <param name="nodesToRemove">The nodes to remove.</param>
        private void RemoveNodesFromTreeViewExplicitly(
            IHierarchyNodeCollection nodesToRemove)
        {
            Precondition.ArgumentNotNull(nodesToRemove, "nodeToRemove");

            // Get the parent list for the node
            Dictionary<IHierarchyPartNode, IHierarchyNodeCollection> parentNodes
                = new Dictionary<IHierarchyPartNode, IHierarchyNodeCollection>();

            // Every removed part must be shown and have a parent tree node, or these lookups
            // throw.
            foreach (IHierarchyPartNode childNode in nodesToRemove.Values)
            {
                TreeNode uiNode = m_HierarchyNodeMap[childNode];
                TreeNode uiParentNode = uiNode.Parent;

                IHierarchyPartNode parentNode 
                    = GetTreeNodeTag(uiParentNode);
                
                // Removals are grouped by parent so each parent's children are rebuilt once.
                if (!parentNodes.ContainsKey(parentNode))
                {
                    HierarchyNodeCollection childList = 
                        new HierarchyNodeCollection();
                    childList.Add(childNode);
                    parentNodes.Add(parentNode, childList);
                }
                else
                {
                    parentNodes[parentNode].Add(childNode);
                }
            }

            // Nothing is explicitly selected, handling this exceptional cane
            // for now.
            this.ClearSelection();

            // Find relap nodes to all nodes from each of the paretn nodes,
            // if the parents do not exist erase all child nodes.
            foreach (IHierarchyPartNode parentNode in parentNodes.Keys)
            {
                // A parent no longer shown means it was removed too, so its listed children and
                // all their descendants leave the map.
                if (!m_HierarchyNodeMap.ContainsKey(parentNode))
                {
                    foreach (IHierarchyPartNode child
                        in parentNodes[parentNode].Values)
                    {
                        if (m_HierarchyNodeMap.ContainsKey(child))
                        {
                            RemovePartsFromMap(m_HierarchyNodeMap[child]);
                        }
                    }
                }
                else
                {
                    List<TreeNode> newTreeNodes = new List<TreeNode>();
                    TreeNode parentUiNode = m_HierarchyNodeMap[parentNode];
                    
                    foreach (TreeNode child in parentUiNode.Nodes)
                    {
                        newTreeNodes.Add(child);
                    }

                    // Children are cleared and re-added without the removed ones, rather than
                    // removed one by one.
                    parentUiNode.Nodes.Clear();

                    foreach (IHierarchyPartNode childNode 
                        in parentNodes[parentNode].Values)
                    {
                        newTreeNodes.Remove(m_HierarchyNodeMap[childNode]);
                        // Removed nodes leave the map, but their own descendants stay mapped.
                        m_HierarchyNodeMap.Remove(childNode);
                    }

                    foreach(TreeNode child in newTreeNodes)
                    {
                        parentUiNode.Nodes.Add(child);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the parts from map. The parts in this cannot be "restored"
        /// therefore it is OK to remove the entries from the map.
        /// </summary>
        /// <param name="partTreeNode">The part tree node.</param>
        private void RemovePartsFromMap(TreeNode partTreeNode)
        {
            // Descendants are removed depth first, so every node below leaves the map before the
            // node itself.
            while (partTreeNode.Nodes.Count != 0)
            {
                RemovePartsFromMap(partTreeNode.Nodes[0]);
                partTreeNode.Nodes.Remove(partTreeNode.Nodes[0]);
            }

            m_HierarchyNodeMap.Remove(GetTreeNodeTag(partTreeNode));
        }

        /// <summary>
        /// Removes the hierarchy node from the tree view and map.
        /// </summary>
        /// <param name="nodeToRemove">The node to be removed.</param>
        private void RemoveNodeFromTreeViewExplicitly(IHierarchyPartNode nodeToRemove)
        {
            Precondition.ArgumentNotNull(nodeToRemove, "nodeToRemove");

            // Does nothing for a part that is not shown.
            if (m_HierarchyNodeMap.ContainsKey(nodeToRemove))
            {
                TreeNode uiNodeToRemove = m_HierarchyNodeMap[nodeToRemove];

                // Clear selection to avoid treeview errors
                this.ClearSelection();

                Invariant.ObjectNotNull(uiNodeToRemove, "uiNodeToRemove");

                // Create a new list of sibling tree pattern nodes, excluding
                // the node being removed
                List<TreeNode> newTreeNodes = new List<TreeNode>();

                // Throws if the node is top-level, since it then has no parent.
                TreeNode parentTreeNode = uiNodeToRemove.Parent;
                foreach (TreeNode child in parentTreeNode.Nodes)
                {
                    newTreeNodes.Add(child);
                }

                // The removed node stays in the map, so the caller can re-add it elsewhere.
                newTreeNodes.Remove(uiNodeToRemove);

                parentTreeNode.Nodes.Clear();

                // Re-insert ndoes excluding the entry removed.
                foreach (TreeNode child in newTreeNodes)
                {
                    // Siblings are re-inserted through InsertNodeToTreeView, so each lands under
                    // its current primary parent.
                    InsertNodeToTreeView(GetTreeNodeTag(child));
                }
            }

            return;
        }



        /// <summary>
        /// Checks the given node to determine if any of its attributes are
        /// attached, visible, or detached. If there are callouts or links,
        /// the callouts are checked for visibility.
        /// </summary>
        /// <param name="node">the node to check attributes on.</param>
        /// <param name="containsInvisibleNodes"><b>true</b> if containsInvisibleNodes
        /// is true or node has invisible attributes, <b>false</b> otherwise.</param>
        /// <param name="containsVisibleNodes"><b>true</b> if containsVisibleNodes
        /// is true or node not invisible attributes, <b>false</b> otherwise.</param>
        /// <param name="containsCallouts"><b>true</b> if containsCallouts
        /// is true or if node has callouts.</param>
        /// <param name="containsVisibleCallouts"><b>true</b> if containsVisibleCallouts
        /// is true or if node has callouts attached.</param>
        /// <param name="containsInvisibleCallouts"><b>true</b> if 
        /// containsInvisibleCallouts is true or if node has callouts attached.</param>
        private void CheckNodeAttributes(
                IHierarchyPartNode node,
                ref bool containsInvisibleNodes,
                ref bool containsVisibleNodes,
                ref bool containsCallouts,
                ref bool containsVisibleCallouts,
                ref bool containsInvisibleCallouts)
        {
            Precondition.ArgumentNotNull(node, "node");

            // Callouts are scanned only until both visible and hidden ones have been found.
            if (!containsVisibleCallouts
                || !containsInvisibleCallouts)
            {
                foreach (Callout childCallout in node.Details.Callouts)
                {
                    containsCallouts = true;
                    
                    containsVisibleCallouts = 
                        containsVisibleCallouts || childCallout.IsVisible;
                    
                    containsInvisibleCallouts = 
                        containsInvisibleCallouts || !childCallout.IsVisible;
                }
            }

            IHierarchyPartNode part = node;
            
            // Part visibility is read on every call, unlike the callouts above.
            containsInvisibleNodes = containsInvisibleNodes || !part.Visible;
            containsVisibleNodes = containsVisibleNodes || part.Visible;
        }

        /// <summary>
        /// Helper function to get the real node tag from treeNode
        /// </summary>
        /// <param name="node">The tree node.</param>
        /// <returns>The hierarchy part node held by the tree node.</returns>
        private IHierarchyPartNode GetTreeNodeTag(TreeNode node)
        {
            Precondition.ArgumentNotNull(node, "node");

            // A node without a part node tag, such as one cleared by Reset, fails the invariant.
            IHierarchyPartNode treeNodeTag = node.Tag as IHierarchyPartNode;
            Invariant.ObjectNotNull(treeNodeTag, "nodeTag");

            return treeNodeTag;
        }

        /// <summary>
        /// Shows a standard dialog box with OK button and passed in message
        /// </summary>
        /// <param name="message">The message to show.</param>
        private void ShowMessage(string message)
        {
            MessageBox.Show(this,
                message,
                Application.ProductName,
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Display a confirm message box with Yes and No options with the specified
        /// message id
        /// </summary>
        /// <param name="message">Message to show in the message box</param>
        /// <param name="messageId">Message id to identify the no show again message.
        /// </param>
        /// <returns>result of the call</returns>
        private DialogResult ShowConfirmMessageBox(string message, string messageId)
        {
            // The user can suppress this dialog by its message id; Yes is then returned by
            // default.
            return DoNotShowAgainDialog.Show(
                message,
                Application.ProductName,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning,
                DialogResult.Yes,
                messageId);
        }

        /// <summary>
        /// Display a confirm message box with Yes and No options
        /// </summary>
        /// <param name="message">Message to show in the message box</param>
        /// <returns>result of the call</returns>
        private DialogResult ShowConfirmMessageBox(string message)
        {
            return MessageBox.Show(this, message, Application.ProductName,
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Set the appearance of all the nodes in this tree
        /// swithcing between selected and deselected appearance as needed.
        /// </summary>
        private void SetNodesAppearances()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");

            // Push an update count so that these calls do not effect external
            // states or remove the selection.

            m_UpdateCount++;

            foreach (TreeNode uiNode in m_HierarchyNodeMap.Values)
            {
                IHierarchyPartNode treeNodeTag = GetTreeNodeTag(uiNode);

                // Select and highlight if the node is the drop target or someone is 
                // dragging over it,
                // OR node is selected. Otherwise clear the implicit highlight.
                if (uiNode == m_NodeDraggedOver || treeNodeTag.Selected)
                {
                    ImplicitHighlightNode(uiNode);
                }
                else
                {
                    ClearImlicitHighlight(uiNode);
                }
            }

            m_UpdateCount--;
        }

        /// <summary>
        /// Resets the appearance of the node to default.
        /// </summary>
        /// <param name="node">The node.</param>
        private void ClearImlicitHighlight(TreeNode node)
        {
            Precondition.ArgumentNotNull(node, "node");

            // To avoid unnecessary invalidation, update only different values.
            if (node.ForeColor != ForeColor)
            {
                node.ForeColor = ForeColor;
            }

            if (node.BackColor != BackColor)
            {
                node.BackColor = BackColor;
            }
        }



        /// <summary>
        /// Implicitly highlightes the node.
        /// This function is used to differentiate between
        /// actual selection and implicit highlight for drag-and-drop and query.
        /// </summary>
        /// <param name="node">Node to implicitly highlight.</param>
        private void ImplicitHighlightNode(TreeNode node)
        {
            Precondition.ArgumentNotNull(node, "node");

            // To avoid unnecessary invalidation, update only different values.
            if (node.ForeColor != SystemColors.ControlLightLight)
            {
                node.ForeColor = SystemColors.ControlLightLight;
            }

            if (node.BackColor != SystemColors.ControlDarkDark)
            {
                node.BackColor = SystemColors.ControlDarkDark;
            }
        }

        /// <summary>
        /// Applies the tree node selection to the context.
        /// </summary>
        private void ApplyTreeNodeSelection()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");

            IHierarchyNodeCollection selectedNodeCollection = 
                new HierarchyNodeCollection();

            foreach (TreeNode nodeSelected in SelectedNodes)
            {
                IHierarchyPartNode treeNodeTag = GetTreeNodeTag(nodeSelected);
                // In configuration mode a locked part selects its locked assembly root and all
                // parts under it instead.
                if (ParentForm is ConfigurationModeForm
                    && treeNodeTag.IsLocked)
                {
                    IHierarchyBranchNode root = treeNodeTag.LockedAssemblyRoot;
                    // The assembly is added only once even when several of its parts are selected.
                    if (!selectedNodeCollection.Contains(root.ID))
                    {
                        foreach (IHierarchyNode child in
                            root.Collect(
                            NodeCollector.Selector.PartNodes
                            & NodeCollector.Selector.DescendantNodesOnly).Values)
                        {
                            selectedNodeCollection.Add(child);
                        }
                        selectedNodeCollection.Add(root);
                    }
                }
                else
                {
                    selectedNodeCollection.Add(treeNodeTag);
                }
            }

            // Before and after snapshots surround the change, so undo restores the exact
            // selection.
            m_EventManager.SetUndoBeforeAction(
                FrameworkActionData.FillSelectData(m_Context));
            
            // Batching the node changes raises one selection update instead of one per node.
            m_Context.SelectionController.BeginSelectionUpdate();
            selectedNodeCollection.Apply(NodeModifier.Modifier.SelectNodes);
            m_Context.SelectionController.EndSelectionUpdate();
            
            m_EventManager.SetUndoAfterAction(
                FrameworkActionData.FillSelectData(m_Context));
            
            m_EventManager.RefreshUserInterface();
        }

        /// <summary>
        /// Applies type of selection operation on a single node -
        /// from the hierarchy.
        /// </summary>
        /// <param name="nodeToToggle">The node whose selected state is to be toggled.
        /// </param>
        /// <param name="compoundSelect">if set to <c>true</c> [compound select].
        /// </param>
        private void ApplyHierarchySelect(TreeNode nodeToToggle, bool compoundSelect)
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ArgumentNotNull(nodeToToggle, "nodeToToggle");

            IHierarchyPartNode treeNodeTag = GetTreeNodeTag(nodeToToggle);
            m_EventManager.SetUndoBeforeAction(
                FrameworkActionData.FillSelectData(m_Context));
            // With compound select the node is toggled; without it, the selection becomes this
            // node alone.
            m_Context.SelectionController.SelectNode(treeNodeTag, compoundSelect);
            m_EventManager.SetUndoAfterAction(
                FrameworkActionData.FillSelectData(m_Context));
            m_EventManager.RefreshUserInterface();
        }

        /// <summary>
        /// Gets the partent hierarchy node from the primary attachment of the
        /// specified node.
        /// </summary>
        /// <param name="child">Node for which the parent node is required.</param>
        /// <returns>Ansestor of the given node.</returns>
        private IHierarchyPartNode GetPartentPartNode(IHierarchyPartNode child)
        {
            IAttachRelationship primaryRelationship = 
                m_Context.ActiveConfiguration.Workspace
                                             .PrimaryAttachRelationships
                                             .GetPrimaryRelationshipByChild(child.Part);

            // No primary relationship means the part has no parent and is shown at the top.
            if (primaryRelationship != null)
            {
                IPart parentPart = primaryRelationship.Parent as IPart;
                // The parent of a primary relationship must be a part.
                Invariant.ObjectNotNull(parentPart, "parentPart");
                
                return parentPart.AssociatedHierarchyNode;
            }

            return null;
        }

        /// <summary>
		/// Gets the workspace objects that correspond to the hierarchy
		/// nodes.
		/// </summary>
		/// <param name="hierarchyNodes">Node collection</param>
		/// <returns>list of workspace objects that correspond to the supplied
		/// node collection.</returns>
		private IList<IWorkspaceObject> GetWorkspaceObjectsFromNodes(
            ICollection hierarchyNodes)
		{
			IList<IWorkspaceObject> workspaceObjects = 
                new List<IWorkspaceObject>();

			// Each entry must be a part node, or the cast throws.
			foreach (IHierarchyPartNode nodeToDelete in hierarchyNodes)
			{
				workspaceObjects.Add(nodeToDelete.Part);
			}

			return workspaceObjects;
		}

        /// <summary>
		/// Gets the hierarchy nodes that correspond to the workspace
		/// objects.
		/// </summary>
		/// <param name="workspaceObjects">List of workspace objects in context</param>
		/// <returns>list of corresponding hierarchy nodes</returns>
		private ICollection GetNodesFromWorkspaceObjects(
            IList<IWorkspaceObject> workspaceObjects)
		{
			List<IHierarchyNode> hierarchyNodes = new List<IHierarchyNode>();

			// Each object must be a part, or the cast throws.
			foreach (IPart partInContext in workspaceObjects)
			{
				hierarchyNodes.Add(partInContext.AssociatedHierarchyNode);
			}

			return hierarchyNodes;
		}

        /// <summary>
        /// Gets the hierarchy root node.
        /// </summary>
        /// <returns>The hierarchy node of the base part.</returns>
        private IHierarchyPartNode GetRootNode()
        {
            // Throws if the base part is not an IPart, since the result is then null.
            IPart parentPart = m_Context.GetBasePart() as IPart;
            return parentPart.AssociatedHierarchyNode;
        }
        #endregion Methods
    }
}
