using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.UserInterface {
	/// <summary>
	/// MultiSelectionHierarchyTree is used in all multiselection trees-- 
    /// eg: all stocklist and part list tree controls inherit from this
	/// </summary>
	public class MultiSelectionHierarchyTree : TreeView {
        private bool m_AllowMultipleSelection = true;

        private TreeNodeSelectionHandler treeMultiSelectionChanged;
        private System.Windows.Forms.TreeNode m_ActiveNode;
        private System.Windows.Forms.TreeNode m_LastSelectedNode;
        private TreeNode m_RangeSelectionBeginNode;

        // List of selected nodes
        private ArrayList m_SelectedTreeNodes = new ArrayList();

        // List of nodes for the last selection event
        private ArrayList m_NewSelectionNodes = new ArrayList();
        private static readonly Color DefaultHighlightColor = Color.FromKnownColor(KnownColor.Highlight);
        private static readonly Color DefaultHighlightTextColor = SystemColors.HighlightText;
        private static readonly Color DefaultDisabledHighlightTextColor = SystemColors.HotTrack;

		public MultiSelectionHierarchyTree() {
        }

        /// <summary>
        /// Delegate declaration
        /// </summary>
        public delegate void TreeNodeSelectionHandler(object sender, TreeNodeSelectionArguments treeSelectionArguments);

        /// <summary>
        /// Event for multiple selection
        /// </summary>
        public event TreeNodeSelectionHandler SelectionChanged {
            add {
                treeMultiSelectionChanged += value;
            }
            remove {
                treeMultiSelectionChanged -= value;
            }
        }

        /// <summary>
        /// Setting this flag determines if multiple nodes can be selected
        /// </summary>
        public bool AllowMultipleSelection {
            get {
                return m_AllowMultipleSelection;
            }
            set {
                m_AllowMultipleSelection = value;
            }
        }

        /// <summary>
        /// Returns the treenode with the focus
        /// </summary>
        public TreeNode ActiveNode {
            get {
                return this.m_ActiveNode;
            }
        }
   
        // ---------------------------------------------
        // The public interface
        // ---------------------------------------------

        /// <summary>
        /// This method allows client code to set the selected node. No event
        /// will be raised.
        /// </summary>
        /// <param name="nodesSelected">The list of nodes to highlight as selected</param>
        public void SetNewSelection(TreeNode[] nodesSelected) {
            Precondition.ArgumentNotNull(nodesSelected, "nodes selected in SetNewSelection");
            BeginUpdate();
            ClearSelection();
            // The array is copied into a new list, so later changes to the caller's array do not
            // affect the selection.
            m_SelectedTreeNodes = new ArrayList(nodesSelected);
            Invariant.ObjectNotNull(m_SelectedTreeNodes, "selected tree nodes in SetNewSelection");
            HighlightNodes(nodesSelected);
            if (m_SelectedTreeNodes.Count > 0) {
                this.m_LastSelectedNode = m_SelectedTreeNodes[m_SelectedTreeNodes.Count - 1] as TreeNode;
                Invariant.ObjectNotNull(this.m_LastSelectedNode, "last selected node in SetNewSelection");
            }
            this.EndUpdate();
            // An empty selection on a focused, non-empty tree keeps arrow navigation working by
            // using the first root node as the reference.
            if ((m_SelectedTreeNodes.Count == 0) && (this.Focused && GetNodeCount(false) > 0)) {
                m_LastSelectedNode = Nodes[0];
            }
            // The active node is always null at this point because ClearSelection reset it above.
            // It therefore ends up as the last selected node, or null.
            if (m_ActiveNode == null) {
                m_ActiveNode = m_LastSelectedNode;
            }
        }

        /// <summary>
        /// Reset the highlight on all selected nodes, no event will be raised
        /// </summary>
        public void ClearSelection() {
            Invariant.ObjectNotNull(m_SelectedTreeNodes, "m_SelectedTreeNodes");
            BeginUpdate();
            ClearHighlightedNodesInternal();
            m_SelectedTreeNodes.Clear();
            Postcondition.Check(m_SelectedTreeNodes.Count == 0, "Selected nodes not cleared properly in ClearSelection");
            m_LastSelectedNode = null;
            m_ActiveNode = null;
            EndUpdate();
        }

        /// <summary>
        /// Determine if a node is selected or not
        /// </summary>
        /// <param name="node">The node to check for selection status</param>
        /// <returns>True, if the node is selected, false otherwise</returns>
        public Boolean IsNodeSelected(TreeNode node) {
            Precondition.ArgumentNotNull(node, "node specified in IsNodeSelected");
            Invariant.ObjectNotNull(m_SelectedTreeNodes, "selected nodes in IsNodeSelected");
            return m_SelectedTreeNodes.Contains(node);
        }

        /// <summary>
        /// Make the selected nodes visible 
        /// </summary>
        public void BringSelectionIntoView() {
            Invariant.ObjectNotNull(m_SelectedTreeNodes, "selected nodes in BringSelectionIntoView");
            if (m_SelectedTreeNodes.Count > 0) {
                int top = int.MaxValue;
                TreeNode topNode = null;
                foreach (TreeNode node in m_SelectedTreeNodes) {
                    // The selected node nearest the top of the view is the one scrolled to. Bounds
                    // are relative to the control, so nodes above the view have negative tops and
                    // still count as topmost.
                    if (node.Bounds.Top < top) {
                        top = node.Bounds.Top;
                        topNode = node;
                    }
                }
                if (topNode != null) {
                    topNode.EnsureVisible();                    
                }
            }
        }

        /// <summary>
        /// Raise the selection event if necessary
        /// </summary>
        protected void OnSelectionChanged() {
            OnSelectionChanged(MultiSelectActive(), RangeSelectActive());
        }

        /// <summary>
        /// This ensures a treenode is selected only on mouse down
        /// </summary>
        /// <param name="treeCancelArguments">The cancellation event arguments</param>
        protected override void OnBeforeSelect(TreeViewCancelEventArgs treeCancelArguments) {            
            SuspendLayout();
            // Only mouse selection is cancelled. Mouse clicks are handled entirely in OnMouseDown,
            // so the built-in TreeView selection never competes with the custom highlight.
            if ((treeCancelArguments.Action == TreeViewAction.ByMouse)) {
                this.SelectedNode = null;
                treeCancelArguments.Cancel = true;
            }
            ResumeLayout();
        }

        /// <summary>
        /// Highlight the selected nodes when the enabled state changes to 
        /// keep the impression of a selection on a disabled control
        /// </summary>
        /// <param name="e">The event arguments</param>
        protected override void OnEnabledChanged(EventArgs e) {
            base.OnEnabledChanged(e);
            // Highlights are reapplied so their colours match the new Enabled state, as
            // HighlightNodeInternal picks colours based on Enabled.
            HighlightNodes(this.m_SelectedTreeNodes);
        }

        /// <summary>
        /// This method implements the entire selection logic by overriding 
        /// the default behaviour of TreeView.
        /// </summary>
        /// <param name="mouseArguments">MouseButtonArgs for mouse click</param>
        protected override void OnMouseDown(MouseEventArgs mouseArguments) {
            Boolean changeSelection = false;
            Boolean multiSelectActive = MultiSelectActive();
            Boolean rangeSelectActive = RangeSelectActive();
            if (mouseArguments.Button == MouseButtons.Left) {
                // perform a hit test on the treeview to see what was clicked
                TreeViewHitTestInfo hitTestInfo = HitTest(mouseArguments.Location);
                TreeNode clickedNode = hitTestInfo.Node;

                // determine if the mouse event happened on a valid treenode part
                if (hitTestInfo.Node != null
                    && (hitTestInfo.Location == TreeViewHitTestLocations.Label
                    || hitTestInfo.Location == TreeViewHitTestLocations.Image)) {
                    // A plain click on the node that is already the only selection is ignored. The
                    // click still goes to the base class, but no event is raised.
                    if (this.IsValidSingleSelection(clickedNode, multiSelectActive, rangeSelectActive)) {
                        m_ActiveNode = clickedNode;
                        SelectNode(clickedNode, multiSelectActive, rangeSelectActive);                        
                        changeSelection = true;
                    } else {
                        // a selection should not be raised as it it not a valid operation
                        base.OnMouseDown(mouseArguments);
                        return;
                    }
                }

                // handle the non node part clicks
                else if (hitTestInfo.Location != TreeViewHitTestLocations.PlusMinus) {
                    // clear all of the selected nodes
                    Invariant.ObjectNotNull(m_SelectedTreeNodes, "selected nodes in the MouseDown handler");
                    ClearHighlightedNodesInternal();
                    this.SelectedNode = null;
                    changeSelection = true;
                }
            }

            // raise the selection change event
            if (changeSelection) {
                // The modifier state is read once at the start, so the event reports the keys that
                // were held when the click began.
                OnSelectionChanged(multiSelectActive, rangeSelectActive);
            }

            // always call the base to ensure the base communication occurs
            base.OnMouseDown(mouseArguments);
        }

        /// <summary>
        /// This method is overriden to
        /// - raise treeview selection event
        /// - navigate the nodes when the shift or ctrl keys are pressed.
        /// The selection event is raised if shift or ctrl key is NOT held on.
        /// </summary>
        /// <param name="keyArguments">KeyEventArgs containing the keycode</param>
        protected override void OnKeyDown(KeyEventArgs keyArguments) {
            if (GetNodeCount(false) > 0) {
                Boolean multiSelect = MultiSelectActive();
                Boolean rangeSelect = RangeSelectActive();
                if (keyArguments.KeyCode == Keys.Space) {
                    // The Space key needs an active node. OnGotFocus sets one when the tree has
                    // nodes and nothing was selected before.
                    Invariant.ObjectNotNull(m_ActiveNode, "active node on KeyDown");
                    this.SelectNode(m_ActiveNode, multiSelect, rangeSelect);
                    OnSelectionChanged(multiSelect, rangeSelect);                    
                    keyArguments.Handled = true;              
                } else if (keyArguments.KeyCode == Keys.Up || keyArguments.KeyCode == Keys.Down) {
                    // if multiselection in progress, use active node
                    TreeNode currentRefNode = (keyArguments.Control || keyArguments.Shift) ? m_ActiveNode : m_LastSelectedNode;
                    Invariant.ObjectNotNull(currentRefNode, "current reference node when moving to next visible node");
                    TreeNode nextNode = null;
                    if (keyArguments.KeyCode == Keys.Up) {
                        nextNode = currentRefNode.PrevVisibleNode;
                    } else if (keyArguments.KeyCode == Keys.Down) {
                        nextNode = currentRefNode.NextVisibleNode;
                    }

                    if (nextNode != null) {
                        if (keyArguments.Control || keyArguments.Shift) {
                            Invariant.ObjectNotNull(m_ActiveNode, "active node on KeyDown navigation");
                            // Invalidate the old focus area and refresh before drawing the new
                            // focus rectangle, so only one rectangle shows. The rectangle is drawn
                            // directly and is lost on the next repaint.
                            this.Invalidate(m_ActiveNode.Bounds);
                            m_ActiveNode = nextNode;
                            m_ActiveNode.EnsureVisible();
                            this.Refresh();
                            ControlPaint.DrawFocusRectangle(CreateGraphics(), m_ActiveNode.Bounds);
                        } else {
                            SelectNode(nextNode, multiSelect, rangeSelect);
                            OnSelectionChanged(multiSelect, rangeSelect);
                        }
                    }
                    keyArguments.Handled =  true;
                }
            }
            base.OnKeyDown(keyArguments);
        }

        /// <summary>
        /// Select the first node when the control gets focus
        /// </summary>
        /// <param name="arguments"> EventArguments of the GotFocus event</param>
        protected override void OnGotFocus(EventArgs arguments) {
            base.OnGotFocus(arguments);
            // clear selectednode to eliminate the extra control features-- eg: blue highlighted node
            this.SelectedNode = null;

            if (m_LastSelectedNode == null && GetNodeCount(false) > 0) {
                // On the first focus with nodes present, the first root node becomes active, last
                // selected and range anchor all at once. Keyboard navigation and shift-selection
                // then have a starting point.
                this.m_ActiveNode = this.m_LastSelectedNode = this.m_RangeSelectionBeginNode = this.Nodes[0];
                ControlPaint.DrawFocusRectangle(CreateGraphics(), m_ActiveNode.Bounds);
            }
        }

        /// <summary>
        /// Clear the selected node when the control loses focus
        /// </summary>
        /// <param name="arguments"> EventArguments of the LostFocus event</param>
        protected override void OnLostFocus(EventArgs arguments) {
            base.OnLostFocus(arguments);
            // clear selectednode to eliminate the extra control features-- eg: blue highlighted node
            this.SelectedNode = null;
        }

        /// <summary>
        /// Override the OnDoubleClick method so the node is not changed when ctrl + 
        /// shift + double clicking
        /// </summary>
        /// <param name="eventArguments">The EventArguments object for the DoubleClick event</param>
        protected override void OnDoubleClick(EventArgs eventArguments) {
            // Double clicks are passed on only when a node is active.
            if (m_ActiveNode != null) {
                base.OnDoubleClick(eventArguments);
            }
        }

        // ----------------------------------------
        // Private methods
        // ----------------------------------------

        private void SelectNode(TreeNode node, Boolean multiSelect, Boolean rangeSelect) {
            Precondition.ArgumentNotNull(node, "node to select in SelectNode");
            this.SuspendLayout();
            if (rangeSelect) {
                if (!multiSelect) {
                    // Shift without Ctrl first raises the event with the nodes collected so far.
                    // That empties m_NewSelectionNodes, so only the range nodes go out in the next
                    // event.
                    this.OnSelectionChanged(multiSelect, rangeSelect);
                }
                Invariant.ObjectNotNull(this.m_RangeSelectionBeginNode, "Range Selection Begin Node");
                ArrayList nodesToSelect = GetAllNodesBetweenNodes(this.m_RangeSelectionBeginNode, node);
                foreach (TreeNode nodeInRange in nodesToSelect) {
                    SelectNodeSingle(nodeInRange);
                }
            } else {
                // Always allow selection of leaf nodes.
                // Only allow selection of parents if multiple selection is supported
                // This should prevent the corruption of multiselection events
                if ((node.Nodes.Count == 0) || this.AllowMultipleSelection) {
                    SelectNodeSingle(node);
                }
                // Only a non-range selection moves the range anchor. Repeated shift-clicks
                // therefore all extend from the same starting node.
                this.m_RangeSelectionBeginNode = node;
            }
            this.ResumeLayout();
        }

        private ArrayList GetAllNodesBetweenNodes(TreeNode nodeOne, TreeNode nodeTwo) {
            Precondition.ArgumentNotNull(nodeOne, "nodeOne");
            Precondition.ArgumentNotNull(nodeTwo, "nodeTwo");
            ArrayList nodesInRange = new ArrayList();
            // The order comes from the screen position, so the walk always runs downward whichever
            // end was clicked first. If the two tops are equal, nodeOne counts as the top.
            TreeNode topNode = nodeOne.Bounds.Top <= nodeTwo.Bounds.Top ? nodeOne : nodeTwo;
            TreeNode bottomNode = (topNode == nodeOne) ? nodeTwo : nodeOne;
            bool isNodesSelected = RecursivelyAddPartNodesInBetween(topNode, bottomNode, topNode, nodesInRange);
            // If the walk never reaches the bottom node, the range is empty, not partial. This
            // happens, for example, when no later-sibling chain at any ancestor level leads to the
            // bottom node.
            if (!isNodesSelected) {
                return new ArrayList();
            }
            return nodesInRange;
        }

        private Boolean RecursivelyAddPartNodesInBetween(TreeNode currentNode, TreeNode targetNode, TreeNode recursiveStartNode, ArrayList nodesInRange) {
            Boolean targetNodeReached = currentNode==targetNode;
            // Parent nodes are never added to the range. Only leaves are collected, so
            // shift-selecting across an expanded parent picks its children but not the parent
            // itself.
            if( currentNode.Nodes.Count>0) {
                // After the subtree of the current node, continue with its later siblings until
                // the target is found.
                targetNodeReached = (RecursivelyAddPartNodesInBetween(currentNode.FirstNode, targetNode, recursiveStartNode, nodesInRange)) ? true : targetNodeReached;
            } else {
                nodesInRange.Add(currentNode);
            }
            if( !targetNodeReached && currentNode.NextNode!=null) {
                targetNodeReached = RecursivelyAddPartNodesInBetween(currentNode.NextNode, targetNode, recursiveStartNode, nodesInRange);
            }
            // When a sibling chain runs out without reaching the target, climb to the parent's
            // next sibling and restart the walk there. Only the node a walk started from does
            // this, so the climb happens once per level.
            if( !targetNodeReached && (currentNode == recursiveStartNode) && (recursiveStartNode.Parent!=null) && (recursiveStartNode.Parent.NextNode!=null)) {
                targetNodeReached = RecursivelyAddPartNodesInBetween(recursiveStartNode.Parent.NextNode, targetNode, recursiveStartNode.Parent.NextNode, nodesInRange);
            }
            return targetNodeReached;
        }

        private void SelectNodeSingle(TreeNode node) {
            Precondition.ArgumentNotNull(node, "node to be selected in SelectNodeSingle");
            Invariant.ObjectNotNull(m_NewSelectionNodes, "new selected nodes collection in SelectNodeSingle");

            // update the "last selection made" node to the new selection
            m_NewSelectionNodes.Add(node);
            m_LastSelectedNode = node;
            m_ActiveNode = node;
        }

        private void HighlightNodeInternal(TreeNode node, Boolean enableHighlight) {
            Precondition.ArgumentNotNull(node, "node in HighlightNodeInternal");
            Color backColor = this.BackColor;
            Color foreColor = this.ForeColor;
            if (enableHighlight) {
                if (this.Enabled) {
                    backColor = DefaultHighlightColor;
                    foreColor = DefaultHighlightTextColor;
                } else {
                    // A disabled control keeps the normal back colour and only changes the text
                    // colour. The selection stays visible without the full highlight.
                    foreColor = DefaultDisabledHighlightTextColor;
                }
            } 
            node.BackColor = backColor;
            node.ForeColor = foreColor;
        }

        private void ClearHighlightedNodesInternal() {
            Invariant.ObjectNotNull(m_SelectedTreeNodes, "selected nodes in ClearHighlightedNodesInternal");
            foreach (TreeNode node in m_SelectedTreeNodes) {
                HighlightNodeInternal(node, false);
            }
        }

        private Boolean MultiSelectActive() {
            // Ctrl counts only when multiple selection is allowed. With the flag off, every click
            // behaves as a plain single selection.
            return ((ModifierKeys & Keys.Control) != 0) && (this.m_AllowMultipleSelection);
        }

        private Boolean RangeSelectActive() {
            return ((ModifierKeys & Keys.Shift) != 0) && (this.m_AllowMultipleSelection);
        }

        private void HighlightNodes(System.Collections.ICollection highlightNodes) {
            Precondition.ArgumentNotNull(highlightNodes, "highlightNodes in HighlightNodes");
            foreach (TreeNode node in highlightNodes) {
                HighlightNodeInternal(node, true);
            }
        }

        private Boolean IsValidSingleSelection(TreeNode clickedNode, Boolean multiSelectActive, Boolean rangeSelectActive) {
            Precondition.ArgumentNotNull(clickedNode, "clicked node in IsValidSingleSelection");
            Invariant.ObjectNotNull(this.m_SelectedTreeNodes, "selected tree nodes in IsValidSingleSelection");
            // allow the selection event to occur if 
            // - the control or shift keys are held on
            // - or the selection has changed (not the same as the previous selection)
            // - or more than 1 node is selected
            return multiSelectActive || rangeSelectActive
                || ((!this.m_SelectedTreeNodes.Contains(clickedNode))
                || this.m_SelectedTreeNodes.Count != 1);
        }

        private void OnSelectionChanged(Boolean multiSelectActive, Boolean rangeSelectActive) {
            if (this.treeMultiSelectionChanged != null) {
                Invariant.ObjectNotNull(m_NewSelectionNodes, "the list of affected nodes when invoking the selection event");
                // The list is copied into an array before it is cleared, so handlers keep their
                // array after the clear.
                TreeNode[] selectionList = new TreeNode[m_NewSelectionNodes.Count];
                this.m_NewSelectionNodes.CopyTo(selectionList);
                this.treeMultiSelectionChanged(this, new TreeNodeSelectionArguments(selectionList, multiSelectActive, rangeSelectActive));
                // The clear is inside the null check. With no subscribers, selected nodes keep
                // adding up and all go out with the first event after someone subscribes.
                m_NewSelectionNodes.Clear();
            }
        }
	}
}
