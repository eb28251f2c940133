#region Using directives

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

using RallaLia.PKM.Diagnostics;

#endregion
namespace RallaLia.PKM.Framework.UserInterface
{
    /// <summary>
    /// Custom TreeView, allowing multiple selection.
    /// </summary>
    public class MultiSelectTreeView : TreeView
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern int SendMessage(IntPtr hWnd, int wMsg, int wParam, int lParam);

        private static class NativeAPI
        {
            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref TVITEM lParam);

            [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Pack = 8)]
            public struct TVITEM
            {
                public TVIF mask;
                public IntPtr hItem;
                public TVIS state;
                public TVIS stateMask;
                [MarshalAs(UnmanagedType.LPTStr)]
                public string pszText;
                public int cchTextMax;
                public int iImage;
                public int iSelectedImage;
                public int cChildren;
                public IntPtr lParam;
            }

            [Flags]
            public enum TVIF : uint
            {
                Text = 0x0001,
                Image = 0x0002,
                Param = 0x0004,
                State = 0x0008,
                Handle = 0x0010,
                SelectedImage = 0x0020,
                Children = 0x0040,
            }

            [Flags]
            public enum TVIS : uint
            {
                None = 0x0000,
                Selected = 0x0002,
            }

            public enum TVM : int
            {
                GetItem = 0x110C /*TV_FIRST + 12*/,
                GetItemUnicode = 0x113E,
                SetItem = 0x110D /*TV_FIRST + 13*/,
                SetItemUnicode = 0x113F,
            }
        }


        private static int WM_PAINT = 0x000F;
        private const int WM_SETTEXT = 0x000C;
        private const int TVM_GETEDITCONTROL = 0x110F;
        private static readonly int WM_SCROLL = 277;
		private static readonly int ScrollDown = 1;
        private static readonly int ScrollUp = 0;
        private static readonly int ScrollBuffer = 20;
        #region Private members
        NodeSelectionEventHandler m_UserSelectionChangingEvent;
        /// <summary>
        /// The <see cref="TreeNode"/> which represents the cursor.
        /// </summary>
        TreeNode m_FocusNode;
        /// <summary>
        /// The last <see cref="TreeNode"/> the user has selected.
        /// </summary>
        TreeNode m_RubberBandSelectNode;
        /// <summary>
        /// <see cref="SelectedNodes"/> are kept in a dictionary rather than a collection
        /// so that membership checks avoid linear lookups.
        /// </summary>
        Dictionary<TreeNode, object> m_SelectedNodes = new Dictionary<TreeNode, object>();
        private bool m_MultiSelect;
        #endregion
        #region Public Events

        /// <summary>
        /// Occurs when the user changes the selection,
        /// either by direct mouse clicking, or by 
        /// keyboard navigation.
        /// </summary>
        [Category("Property Changed"), Description("Occurs when the user performs an action that causes selection changes")]
        public event NodeSelectionEventHandler UserSelectionChanging
        {
            // The handler field is updated in a compare-and-swap loop, so an add that races with
            // another add or remove is retried and neither change is lost.
            add
            {
                NodeSelectionEventHandler prevHandler;
                NodeSelectionEventHandler newHandler = m_UserSelectionChangingEvent;
                do
                {
                    prevHandler = newHandler;
                    NodeSelectionEventHandler combinedHandler = (NodeSelectionEventHandler)Delegate.Combine(prevHandler, value);
                    newHandler = System.Threading.Interlocked.CompareExchange(ref m_UserSelectionChangingEvent, combinedHandler, prevHandler);
                }
                while (newHandler != prevHandler);
            }
            remove
            {
                NodeSelectionEventHandler prevHandler;
                NodeSelectionEventHandler newHandler = m_UserSelectionChangingEvent;
                do
                {
                    prevHandler = newHandler;
                    NodeSelectionEventHandler combinedHandler = (NodeSelectionEventHandler)Delegate.Remove(prevHandler, value);
                    newHandler = System.Threading.Interlocked.CompareExchange(ref m_UserSelectionChangingEvent, combinedHandler, prevHandler);
                }
                while (newHandler != prevHandler);
            }
        }
        #endregion
        #region Public Properties

        [Category("Behavior"), DefaultValue(false), Description("Whether to allow multi-selection in the tree.")]
        public bool MultiSelect
        {
            get { return m_MultiSelect; }
            set { m_MultiSelect = value; }
        }

        /// <summary>
        /// Get the collection of selected nodes.
        /// </summary>
        [Browsable(false)]
        public ICollection<TreeNode> SelectedNodes
        {
            get
            {
                // Returns a copy of the keys, so callers, including loops in this class that
                // change the selection while iterating, never enumerate the live dictionary.
                return new List<TreeNode>(m_SelectedNodes.Keys);
            }
        }

        /// <summary>
        /// Gets or sets the first selected node.
        /// </summary>
        /// <remarks>
        /// The selected node is the same as the cursor node only if the cursor
        /// is actually a selected node.  Unlike the normal <see cref="TreeView.SelectedNode"/>
        /// get property, this property returns <code>null</code> when:
        /// <list type="bullet">
        /// <item><description>There are zero selected nodes.</description></item>
        /// <item><description>There are more than one selected nodes.</description></item>
        /// </list>
        /// If this is more than you ever need to know about MultiSelectTreeView, don't worry about it.
        /// Just set this property in code and don't try to get its value at all, or simply use it
        /// the same way you would use <see cref="TreeView.SelectedNode"/>, and you'll be fine.
        /// </remarks>
        [Browsable(false)]
        public new TreeNode SelectedNode
        {
            get
            {
                // The focus node wins when it is selected. Otherwise a value is returned only when
                // exactly one node is selected.
                if (FocusNode != null && m_SelectedNodes.ContainsKey(FocusNode))
                {
                    return CursorNode;
                }
                if (m_SelectedNodes.Count == 1)
                {
                    foreach (TreeNode node in m_SelectedNodes.Keys)
                    {
                        return node;
                    }
                }

                return null;
            }
            
            set { SelectNode(value); }
        }

        /// <summary>
        /// Gets or sets the node which contains focus and represents the cursor.
        /// </summary>
        /// <remarks>
        /// In some cases, such as when the MultiSelectTreeView has focus, the cursor
        /// node shows up as a selected node.  However, some selection
        /// can be made with both SHIFT and CTRL keys held down, such that the last
        /// selected node does not contain the cursor.  This property allows you to
        /// access the correct node for calling <see cref="TreeNode.EnsureVisible" />
        /// or any other method used to change node style/behavior.
        /// </remarks>
        [Browsable(false)]
        public TreeNode CursorNode
        {
            get
            { return FocusNode; }
            set
            {
                // The native selection is set before FocusNode, so the native control moves its
                // selected item before the focus outline is repainted.
                if (value != null)
                {
                    Precondition.Check(value.TreeView == this, "The given node doesn't belong to the tree.");

                    // Force Windows to select the node.
                    base.SelectedNode = value;
                    FocusNode = value;
                    m_RubberBandSelectNode = value;

                    if (!value.IsVisible)
                    {
                        value.EnsureVisible();
                    }
                }
                else
                {
                    base.SelectedNode = null;
                    // A null cursor falls back to the range anchor, which may also be null.
                    FocusNode = m_RubberBandSelectNode;
                }
            }
        }

        TreeNode FocusNode
        {
            get { return m_FocusNode; }
            set
            {
                // Returning early on an unchanged node avoids a needless repaint. Both the old and
                // the new node rectangles are invalidated so the focus outline is erased from one
                // and drawn on the other.
                if (value == m_FocusNode)
                {
                    return;
                }

                TreeNode oldFocusNode = CursorNode;
                m_FocusNode = value;

                Rectangle updateRect = Rectangle.Empty;

                if (oldFocusNode != null)
                {
                    updateRect = RectangleUnion(updateRect, oldFocusNode.Bounds);
                }

                TreeNode newFocusNode = CursorNode;
                if (newFocusNode != null)
                {
                    updateRect = RectangleUnion(updateRect, newFocusNode.Bounds);
                }

                if (!updateRect.IsEmpty)
                {
                    Invalidate(updateRect, false);
                }
            }
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Clear all the tree nodes from the tree, leaving it empty.
        /// </summary>
        public virtual void ClearNodes()
        {
            Nodes.Clear();

            m_FocusNode = null;
            m_RubberBandSelectNode = null;
            m_SelectedNodes.Clear();
        }

        /// <summary>
        /// Removes the given tree node from this tree.
        /// </summary>
        /// <param name="nodeToRemove">The tree node to remove.</param>
        public virtual void RemoveNode(TreeNode nodeToRemove)
        {
            Precondition.ArgumentNotNull(nodeToRemove, "nodeToRemove");

            DeselectNode(nodeToRemove);
            nodeToRemove.Remove();
        }

        /// <summary>
        /// Select the nodes.
        /// </summary>
        /// <param name="nodesToSelect">The nodes to select.</param>
        /// <param name="keepCurrentSelection">Whether to keep the current selection.</param>
        public void SelectNodes(IEnumerable<TreeNode> nodesToSelect, bool keepCurrentSelection)
        {
            List<TreeNode> list = new List<TreeNode>(nodesToSelect);
            SelectNodesInternal(list, keepCurrentSelection);
            OnSelectionChanged(new TreeViewEventArgs(SelectedNode, TreeViewAction.Unknown));
        }

		public int GetSelectedNodesCount()
		{
			return m_SelectedNodes.Count;
		}

        /// <summary>
        /// Selects the given node.
        /// </summary>
        /// <param name="nodeToSelect">The node to select.</param>
        public void SelectNode(TreeNode nodeToSelect)
        {
            if (nodeToSelect == null)
            {
                ClearSelection();
                return;
            }

            Precondition.Argument(nodeToSelect.TreeView == this, "The node doesn't belong to this tree.");
            SelectNodes(new TreeNode[] { nodeToSelect }, false);
            m_RubberBandSelectNode = nodeToSelect;
            FocusNode = nodeToSelect;
            base.SelectedNode = nodeToSelect;
        }


        /// <summary>
        /// Deselect the given nodes.
        /// </summary>
        /// <param name="nodesToDeselect">The nodes to deselect.</param>
        public void DeselectNodes(IEnumerable<TreeNode> nodesToDeselect)
        {
            DeselectNodes(nodesToDeselect, false);
        }

        /// <summary>
        /// Clears the selection of all selected nodes.
        /// </summary>
        /// <param name="suppressEvent">Suppress clear selection event or not.</param>
        public void ClearSelection(bool suppressEvent)
        {
            ClearSelectionInternal(suppressEvent);
            if (!suppressEvent)
            {
                OnSelectionChanged(new TreeViewEventArgs(SelectedNode, TreeViewAction.Unknown));
            }
        }

        /// <summary>
        /// Clears the selection of all selected nodes.
        /// </summary>
        public void ClearSelection()
        {
            ClearSelection(false);
        }
        #endregion
        #region Event Handlers and Protected Methods

        public void SetControlEditText(string text)
        {
            // Only has an effect while a label is being edited. Outside of editing the
            // edit-control handle is zero and the text message goes nowhere. The unmanaged string
            // is freed right after the synchronous send returns.
            IntPtr handle = SendMessage(this.Handle, TVM_GETEDITCONTROL, IntPtr.Zero, IntPtr.Zero);
            IntPtr str = Marshal.StringToHGlobalAuto(text);
            SendMessage(handle, WM_SETTEXT, IntPtr.Zero, str);
            if (str != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(str);
            }
        }
        /// <exclude />
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected sealed override void OnAfterSelect(TreeViewEventArgs e)
        {
            // The native selection change can repaint other nodes as unselected, so every selected
            // node is styled again and the area covering all of them is repainted.
            bool selected = m_SelectedNodes.ContainsKey(e.Node);
            SetNodeSelectionStyle(e.Node, selected);

            // reset the look of the already selected nodes
            foreach (TreeNode node in SelectedNodes)
            {
                SetNodeSelectionStyle(node, true);
            }

            // invalidate the rectangle enclosing all the selected nodes
            {
                Rectangle selNodesRectangle = GetInclusiveRectangle(Rectangle.Empty, SelectedNodes);

                if (!selNodesRectangle.IsEmpty)
                {
                    Invalidate(selNodesRectangle, false);
                }
            }
        }

        /// <exclude />
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected sealed override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            // A null target is cancelled. For keyboard moves the selection is updated here, while
            // the native selection goes ahead; mouse changes are handled in OnMouseDown instead.
            if (e.Node == null)
            {
                e.Cancel = true;
                return;
            }

            if (e.Action == TreeViewAction.ByKeyboard)
            {
                bool raiseIdleEvents = false;

                // if a single node was selected we, then we need to raise the TreeNodeClicked 
                // event. It doesn't matter if its really an single click, or a shift select.

                FocusNode = e.Node;

                if ((ModifierKeys & Keys.Shift) == Keys.Shift && MultiSelect)
                {
                    raiseIdleEvents = RubberBandSelect(e.Node, (ModifierKeys & Keys.Control) == Keys.Control);
                }
                else if ((ModifierKeys & Keys.Control) == Keys.Control && MultiSelect)
                {
                    // ctrl + key, no selection occurred, thus this selection becomes new
                    // anchor point for subsequent shift selections.
                    m_RubberBandSelectNode = e.Node;
                }
                else
                {
                    raiseIdleEvents = UserSelectNodes(new TreeNode[] { e.Node }, false);
                    m_RubberBandSelectNode = e.Node;
                    OnTreeNodeClicked(new TreeNodeClickedEventArgs(e.Node, null,
                        (ModifierKeys & Keys.Control) != 0));
                }

                e.Node.EnsureVisible();

                if (raiseIdleEvents)
                    OnSelectionChanged(new TreeViewEventArgs(SelectedNode, TreeViewAction.ByKeyboard));
            }
        }

        /// <summary>
        /// Occurs when a node in the tree has been clicked on either by
        /// the user, or by code.
        /// </summary>
        /// <param name="args">The clicked node, the most recently selected node and whether CTRL was held.</param>
        protected virtual void OnTreeNodeClicked(TreeNodeClickedEventArgs args)
        {
        }

        /// <summary>
        /// Sends the event to any listeners.
        /// </summary>
        /// <param name="args">The event sorces with the listeners.</param>
        protected virtual void OnUserSelectionChanging(NodeSelectionEventArgs args)
        {
            if (m_UserSelectionChangingEvent != null)
            {
                m_UserSelectionChangingEvent(this, args);
            }
        }

        /// <exclude />
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            bool leftButton = (e.Button & MouseButtons.Left) != 0;
            bool rightButton = (e.Button & MouseButtons.Right) != 0;
            bool controlKey = ((ModifierKeys & Keys.Control) != 0) && MultiSelect;
            bool shiftKey = ((ModifierKeys & Keys.Shift) != 0) && MultiSelect;

            // Get node at mouse position
            TreeViewHitTestInfo hitTestInfo = HitTest(e.Location);

            // Pressing both buttons together is ignored, so the selection is left unchanged.
            if ((leftButton) && (rightButton))
            {
                return;
            }

            if (hitTestInfo.Node != null)
            {
                FocusNode = hitTestInfo.Node;
            }

            // selection done with right click does not change current node ...
            if (rightButton)
            {
                // however, we need to update the native selected node so we can check properties, etc ...
                base.SelectedNode = hitTestInfo.Node;
            }

            if (hitTestInfo.Node != null)
            {
                // only clicked on a part of the node that means something ...
                if (hitTestInfo.Location == TreeViewHitTestLocations.Label || hitTestInfo.Location == TreeViewHitTestLocations.Image)
                {
                    bool raiseEventsOnMouseUp = false;

                    if (shiftKey)
                    {
                        raiseEventsOnMouseUp = RubberBandSelect(hitTestInfo.Node, controlKey);

                        // need to remove the heavy-border on the node
                        // that has focus since nothing should really end
                        // up having focus when it is a rubber-band selection.
                        base.SelectedNode = null;
                    }
                    else if (controlKey && leftButton)
                    {
                        if (m_SelectedNodes.ContainsKey(hitTestInfo.Node))
                        {
                            raiseEventsOnMouseUp = UserDeselectNodes(new TreeNode[] { hitTestInfo.Node });
                        }
                        else
                        {
                            raiseEventsOnMouseUp = UserSelectNodes(new TreeNode[] { hitTestInfo.Node }, MultiSelect);
                        }

                        OnTreeNodeClicked(new TreeNodeClickedEventArgs(hitTestInfo.Node, null, controlKey));

                        // This should be the last selection made with both
                        // a range and a multi selection.
                        m_RubberBandSelectNode = hitTestInfo.Node;
                        FocusNode = hitTestInfo.Node;
                        base.SelectedNode = null;
                    }
                    else if (!controlKey) // both right and left mouse clicks are done here
                    {
                        if (m_SelectedNodes.ContainsKey(hitTestInfo.Node))
                            base.SelectedNode = hitTestInfo.Node;
                        else
                            base.SelectedNode = null;

                        if (leftButton || !m_SelectedNodes.ContainsKey(hitTestInfo.Node))
                        {
                            raiseEventsOnMouseUp = UserSelectNodes(new TreeNode[] { hitTestInfo.Node }, false);
                            m_RubberBandSelectNode = hitTestInfo.Node;
                            OnTreeNodeClicked(new TreeNodeClickedEventArgs(hitTestInfo.Node, null, controlKey));
                        }
                    }

                    if (raiseEventsOnMouseUp)
                    {
                        OnSelectionChanged(
                            new TreeViewEventArgs(SelectedNode, TreeViewAction.ByMouse));
                    }

                    return;
                }
            }

            // They clicked outside of a node or on the +/- expansion markers, or didn't ctrl+click on something we care about, so clear the selection
            if ((hitTestInfo.Location != TreeViewHitTestLocations.PlusMinus) && !controlKey)
            {
                // This is always true, so the event below depends only on whether a selected node
                // is still reported.
                bool hasRemovedSelection = true;

                if (m_SelectedNodes.Count > 0)
                {
                    UserDeselectNodes(SelectedNodes);
                }

                if (hasRemovedSelection && SelectedNode != null)
                {
                    base.SelectedNode = null;

                    OnSelectionChanged(
                        new TreeViewEventArgs(SelectedNode, TreeViewAction.ByMouse));
                }

                OnTreeNodeClicked(new TreeNodeClickedEventArgs(null, null,
                    (ModifierKeys & Keys.Control) != 0));
            }
        }

        /// <exclude />
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Control)
            {
                // These are flag tests on KeyData, so a key whose value shares bits with Up or
                // Down also passes. The Left and Right test screens out some of those keys.
                if ((e.KeyData & Keys.Up) == Keys.Up || (e.KeyData & Keys.Down) == Keys.Down)
                {
                    if ((e.KeyData & Keys.Left) != Keys.Left && (e.KeyData & Keys.Right) != Keys.Right)
                    {
                        HandleCtrlArrowKeyDown(e);
                    }
                }
            }

            bool raiseIdleEvents = false;

            if (e.KeyCode == Keys.Space)
            {
                raiseIdleEvents = HandleSpaceKeyDown(e);
            }

            // Space is handled before the base call so that Handled can stop the native check
            // toggle. The change event is raised after the native key handling has finished.
            base.OnKeyDown(e);

            if (raiseIdleEvents)
            {
                OnSelectionChanged(new TreeViewEventArgs(SelectedNode, TreeViewAction.ByKeyboard));
            }
        }

        /// <exclude />
        protected override void WndProc(ref Message m)
        {
            // The selected state is applied again to every node before the native paint, because
            // the native control can reset that bit on its own selected item. The focus rectangle
            // is drawn afterwards so it sits on top of what the native paint produced.
            if (m.Msg == WM_PAINT)
            {
                foreach (TreeNode node in SelectedNodes)
                {
                    SetNodeSelectionStyle(node, true);
                }

                // Draw selected nodes.
                base.WndProc(ref m);

                // The focus outline is drawn only while this control or one of its children has
                // focus, and not over a node whose label is being edited.
                if (!ContainsFocus)
                {
                    return;
                }

                TreeNode cursor = CursorNode;
                if (cursor == null || cursor.IsEditing)
                {
                    return;
                }

                // Draw the focus rectangle around the cursor node.
                using (Graphics graphics = CreateGraphics())
                {
                    bool selected = cursor.IsSelected;

                    ControlPaint.DrawFocusRectangle(
                        graphics,
                        cursor.Bounds,
                        selected == true ? SystemColors.HighlightText : cursor.ForeColor,
                        selected == true ? SystemColors.Highlight : cursor.BackColor);
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// Handles a change in the tree selection.
        /// </summary>
        /// <param name="args">
        /// Corresponds to both the <see cref="TreeView">TreeViews</see> 
        /// OnAfterselect, and this control's OnUserSelectionChanging.
        /// </param>
        /// <remarks>
        /// This method handles the change in selection by rendering it,
        /// and if necessary raising a selection changed event.
        /// </remarks>
        protected virtual void OnSelectionChanged(TreeViewEventArgs args)
        {
            base.OnAfterSelect(args);
        }

        /// <exclude />
        protected override void OnLostFocus(EventArgs e)
        {
            Rectangle selNodesRectangle = GetInclusiveRectangle(Rectangle.Empty, SelectedNodes);

            if (!selNodesRectangle.IsEmpty)
            {
                Invalidate(selNodesRectangle, false);
            }

            base.OnLostFocus(e);
        }

        /// <exclude />
        protected override void OnGotFocus(EventArgs e)
        {
            Rectangle selNodesRectangle = GetInclusiveRectangle(Rectangle.Empty, SelectedNodes);

            if (!selNodesRectangle.IsEmpty)
            {
                Invalidate(selNodesRectangle, false);
            }

            base.OnGotFocus(e);
        }

        protected virtual void DoScroll()
        {
            System.Drawing.Point pt = PointToClient(Cursor.Position);

            // Scrolls when the cursor is within ScrollBuffer pixels of the top or bottom edge. For
            // example, with Height 200 the view scrolls down once Y goes past 180.
            if (pt.Y + ScrollBuffer > Height)
            {
                // Scroll down
                SendMessage(Handle, WM_SCROLL, ScrollDown, 0);
            }
            else if (pt.Y < ScrollBuffer)
            {
                // Scroll up
                SendMessage(Handle, WM_SCROLL, ScrollUp, 0);
            }
        }
        #endregion
        #region Private Methods

        private static Rectangle RectangleUnion(Rectangle rec1, Rectangle rec2)
        {
            if (rec1.IsEmpty)
                return rec2;
            if (rec2.IsEmpty)
                return rec1;

            return Rectangle.Union(rec1, rec2);
        }

        private static Rectangle GetInclusiveRectangle(Rectangle currentRectangle, IEnumerable<TreeNode> nodesList)
        {
            Precondition.ArgumentNotNull(nodesList, "nodesList");

            Rectangle inclusiveRec = currentRectangle;

            foreach (TreeNode node in nodesList)
            {
                inclusiveRec = RectangleUnion(inclusiveRec, node.Bounds);
            }

            return inclusiveRec;
        }

        private bool UserSelectNodes(IEnumerable<TreeNode> nodesToSelect, bool keepCurrentSelection)
        {
            Precondition.ArgumentNotNull(nodesToSelect, "nodesToSelect");

            List<TreeNode> mergedList = new List<TreeNode>(nodesToSelect);

            // Without multi-select only the last node in the list is kept. For a range of five
            // nodes, RemoveRange(0, 4) leaves just the node the user ended on.
            if (!MultiSelect && mergedList.Count > 0)
            {
                // if more than one node being selected and 
                // not allowing multiple selections, remove 
                // the extra nodes ...
                mergedList.RemoveRange(0, mergedList.Count - 1);
            }

            // The current selection is added to the list passed to listeners, so handlers see the
            // whole resulting selection and not only the nodes being added.
            if (MultiSelect)
            {
                if (keepCurrentSelection)
                {
                    mergedList.AddRange(SelectedNodes);
                }
            }

            NodeSelectionEventArgs eventInfo = new NodeSelectionEventArgs(mergedList);
            OnUserSelectionChanging(eventInfo);

            if (eventInfo.Cancel)
            {
                return false;
            }

            SelectNodesInternal(mergedList, keepCurrentSelection);
            return true;
        }

        private bool UserDeselectNodes(IEnumerable<TreeNode> nodesToDeselect)
        {
            Precondition.ArgumentNotNull(nodesToDeselect, "nodeToDeselect");

            List<TreeNode> toDeselect = new List<TreeNode>(nodesToDeselect);
            Precondition.Argument(toDeselect.TrueForAll(
                    delegate(TreeNode node)
                    {
                        return node != null;
                    }), "All nodes must be non-null");

            // Listeners receive the selection that would remain after the removal, not the nodes
            // being removed. That matches what UserSelectNodes passes, so a handler always sees
            // the proposed final selection.
            List<TreeNode> everySelectedNode = new List<TreeNode>(SelectedNodes);
            ListRemoveAll(everySelectedNode, toDeselect);

            NodeSelectionEventArgs eventInfo = new NodeSelectionEventArgs(everySelectedNode);

            OnUserSelectionChanging(eventInfo);
            if (eventInfo.Cancel)
            {
                return false;
            }

            // Update the selection display.
            SelectNodes(everySelectedNode, false);
            return true;
        }

        private bool IsNodeValidForTree(TreeNode node)
        {
            return node != null
                && node.TreeView == this
                && IsMemberOrDescendent(Nodes, node);

        }

        private void ListRemoveAll(List<TreeNode> baseList, List<TreeNode> elementsToRemove)
        {
            Precondition.ArgumentNotNull(baseList, "baseList");
            Precondition.ArgumentNotNull(elementsToRemove, "elementsToRemove");
            baseList.RemoveAll(new Predicate<TreeNode>(elementsToRemove.Contains));
        }

        protected void SelectNodesInternal(IEnumerable<TreeNode> nodesToSelect, bool keepCurrentSelection)
        {
            Precondition.ArgumentNotNull(nodesToSelect, "nodesToSelect");

            List<TreeNode> checkedSelection = new List<TreeNode>(nodesToSelect);
            Precondition.Argument(checkedSelection.TrueForAll(
                new Predicate<TreeNode>(IsNodeValidForTree)),
                "One or more of the nodes are null or do not belong to the treeview.");

            // When keeping the selection, nodes already selected are dropped so their style is not
            // sent to the native control again. Otherwise every node that is not in the new list
            // is deselected first, which also clears the anchor or focus if either pointed at one
            // of those nodes.
            if (keepCurrentSelection)
            {
                // remove already-selected nodes from the to-be-selected list
                List<TreeNode> alreadySelected = new List<TreeNode>(SelectedNodes);
                ListRemoveAll(checkedSelection, alreadySelected);
            }
            else
            {
                // deselect any nodes not going to be selected
                List<TreeNode> nonCommonNodes = new List<TreeNode>(SelectedNodes);

                ListRemoveAll(nonCommonNodes, checkedSelection);
                DeselectNodesInternal(nonCommonNodes);
            }

            // The dictionary check stops duplicate keys in the list from throwing when Add is
            // called.
            foreach (TreeNode node in checkedSelection)
            {
                if (!m_SelectedNodes.ContainsKey(node))
                {
                    m_SelectedNodes.Add(node, null);
                    SetNodeSelectionStyle(node, true);
                }
            }
        }

        private void DeselectNodesInternal(IEnumerable<TreeNode> nodesToDeselect)
        {
            Precondition.ArgumentNotNull(nodesToDeselect, "nodesToDeselect");

            foreach (TreeNode node in nodesToDeselect)
            {
                if (node != null)
                {
                    DeselectNode(node);
                }
            }
        }

        private void DeselectNode(TreeNode node)
        {
            Precondition.ArgumentNotNull(node, "node");

            // The anchor must never point at a deselected node, or the next Shift range would
            // start from a node that no longer belongs to the selection.
            if (m_RubberBandSelectNode == node)
            {
                m_RubberBandSelectNode = null;
            }

            m_SelectedNodes.Remove(node);

            // When the node is the native selected node, clearing the native selection repaints
            // it. Otherwise the selected state bit is cleared by hand.
            if (base.SelectedNode == node)
            {
                base.SelectedNode = null;
            }
            else
            {
                SetNodeSelectionStyle(node, false);
            }

            if (FocusNode == node)
            {
                FocusNode = null;
            }
        }

        private void ClearSelectionInternal(bool suppressEvent)
        {
            // Deselection raises its own event unless suppressed. FocusNode and the native
            // selection are cleared after that, so a handler running during the event still sees
            // them set.
            DeselectNodes(SelectedNodes, suppressEvent);

            FocusNode = null;
            base.SelectedNode = null;
        }

        private bool RubberBandSelect(TreeNode endNode, bool keepCurrentSelection)
        {
            Precondition.ArgumentNotNull(endNode, "endNode");
            Precondition.Argument(endNode.TreeView == this, "The endNode doesn't belong to this tree.");

            // The endNode is the one provided by user input.

            // The startNode is the node where we previously ended a selection, 
            // or a leaf in the treeview.
            if (m_RubberBandSelectNode == null)
                m_RubberBandSelectNode = Nodes[0];

            TreeNode startNode = m_RubberBandSelectNode;

            // if start node has been deleted, abort.
            if (startNode == null || startNode.Bounds == Rectangle.Empty)
                startNode = Nodes[0];

            IEnumerable<TreeNode> toBeSelectedNodes = GetBetweenVisibleNodes(startNode, endNode);

            bool ret = UserSelectNodes(toBeSelectedNodes, keepCurrentSelection);

            OnTreeNodeClicked(new TreeNodeClickedEventArgs(
                endNode, startNode, (ModifierKeys & Keys.Control) != 0));

            return ret;
        }

        /// <summary>
        /// Changes node's visual look based on whether it is selected or not.
        /// </summary>
        private void SetNodeSelectionStyle(TreeNode node, bool selected)
        {
            Precondition.ArgumentNotNull(node, "node");

            // The TVITEM message needs a window handle. Before the handle exists the style is
            // skipped, and the WM_PAINT pass applies it again later.
            if (!this.IsHandleCreated)
            {
                return;
            }

            // Ignore nodes that don't support displaying selection state.
            if (node.TreeView == null)
            {
                return;
            }

            Invariant.Check(node.TreeView == this, "Node must be a member of this tree");

            if (node.Handle == IntPtr.Zero)
            {
                return;
            }

            // Node might be collapsed or not a member of this tree.
            if (!IsMemberOrDescendent(Nodes, node))
            {
                return;
            }

            // Only the Selected bit is written. The stateMask keeps every other state bit of the
            // item unchanged.
            NativeAPI.TVITEM native = new NativeAPI.TVITEM();

            native.hItem = node.Handle;
            native.mask = NativeAPI.TVIF.State;
            native.stateMask = NativeAPI.TVIS.Selected;
            native.state = selected ? NativeAPI.TVIS.Selected : NativeAPI.TVIS.None;

            // The Unicode set-item message is always sent. With only the State mask set, the text
            // field of the struct is not read.
            NativeAPI.SendMessage(
                this.Handle,
                (int)NativeAPI.TVM.SetItemUnicode,
                IntPtr.Zero,
                ref native);
        }

        private static bool IsMemberOrDescendent(System.Collections.IEnumerable treeNodeCollection, TreeNode seekedNode)
        {
            // O(n^2) lookup alert!  IsMemberOrDescendent is used when calling
            // NodeAPI.SendMessage.
            foreach (TreeNode node in treeNodeCollection)
            {
                if (node == seekedNode)
                {
                    return true;
                }

                if (IsMemberOrDescendent(node.Nodes, seekedNode))
                {
                    return true;
                }
            }

            return false;
        }

        private void HandleCtrlArrowKeyDown(KeyEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");
            // Handle the ctrl+[up|down] key
            if (args.Control)
            {
                if ((args.KeyData & Keys.Up) == Keys.Up || (args.KeyData & Keys.Down) == Keys.Down)
                {
                    if ((args.KeyData & Keys.Left) != Keys.Left && (args.KeyData & Keys.Right) != Keys.Right)
                    {
                        // the key combo is correct, manually move selection around
                        bool searchDown = true;
                        if ((args.KeyData & Keys.Up) == Keys.Up)
                        {
                            searchDown = false;
                        }

                        TreeNode cursorNode = CursorNode;
                        TreeNode nextNode = null;

                        // When no cursor is set, the first root node is used. When the tree is
                        // empty, the key is still marked handled and nothing moves.
                        if (CursorNode == null && Nodes.Count > 0)
                        {
                            nextNode = Nodes[0];
                        }
                        else if (cursorNode != null)
                        {
                            nextNode = GetNextVisibleTreeNode(cursorNode, searchDown);
                        }

                        if (nextNode != null)
                        {
                            // Ctrl+arrow moves only the cursor and the anchor. The node selection
                            // is left unchanged, so Space or Shift can act on the new position
                            // afterwards.
                            base.SelectedNode = nextNode;
                            FocusNode = nextNode;
                            m_RubberBandSelectNode = nextNode;
                        }

                        args.Handled = true;
                    }
                }
            }
        }

        private bool HandleSpaceKeyDown(KeyEventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");
            Precondition.Check(args.KeyCode == Keys.Space, "This method only handles space key");

            bool raiseUIEvents = false;

            // if we are doing a multiselect, or a standard checkbox
            // select, we want to do nothing.  We want to only handle the space
            // case when checkboxes are available. 
            TreeNode cursorNode = CursorNode;

            if (cursorNode == null && Nodes.Count > 0)
            {
                cursorNode = Nodes[0];
                FocusNode = cursorNode;
            }

            if (cursorNode != null)
            {
                // With checkboxes shown, Space on its own is left to the native checkbox toggle.
                // Only Ctrl+Space changes the selection.
                if (((CheckBoxes && args.Control) || !CheckBoxes))
                {
                    if (!m_SelectedNodes.ContainsKey(cursorNode))
                    {
                        // Without multi-select this replaces the selection. A selected node can
                        // only be deselected with Ctrl held.
                        raiseUIEvents = UserSelectNodes(new TreeNode[] { cursorNode }, MultiSelect);
                        args.Handled = true;
                        OnTreeNodeClicked(new TreeNodeClickedEventArgs(
                                              cursorNode, null, (ModifierKeys & Keys.Control) != 0));
                    }
                    else if (args.Control)
                    {
                        raiseUIEvents = UserDeselectNodes(new TreeNode[] { cursorNode });
                        args.Handled = true;
                        OnTreeNodeClicked(new TreeNodeClickedEventArgs(
                                              cursorNode, null, (ModifierKeys & Keys.Control) != 0));
                    }
                }
            }

            return raiseUIEvents;
        }

        private void DeselectNodes(IEnumerable<TreeNode> nodesToDeselect, bool suppressEvents)
        {

            DeselectNodesInternal(nodesToDeselect);

            if (!suppressEvents)
            {
                OnSelectionChanged(new TreeViewEventArgs(SelectedNode, TreeViewAction.Unknown));
            }
        }

        /// <summary>
        /// Uses a startNode and an endNode to create a selection of visible 
        /// nodes as close to a rectangle as possible.  Since nodes in the 
        /// treeview are indented to different levels, the rectangle is not
        /// compulsory.
        /// </summary>
        /// <param name="startNode"></param>
        /// <param name="endNode"></param>
        private static IEnumerable<TreeNode> GetBetweenVisibleNodes(TreeNode startNode, TreeNode endNode)
        {
            Precondition.ArgumentNotNull(startNode, "startNode");
            Precondition.ArgumentNotNull(endNode, "endNode");
            Precondition.ObjectNotNull(startNode.TreeView, "startNode.TreeView");
            Precondition.Argument(startNode.TreeView == endNode.TreeView, "The nodes do not belong to the same tree.");

            List<TreeNode> nodeCollection = new List<TreeNode>();

            TreeNode currentNode = startNode;
            nodeCollection.Add(currentNode);

            bool searchDown = IsNodeAfter(startNode, endNode);

            // Walks one visible row at a time from start to end; the direction comes from
            // comparing the rows' Y positions, so both nodes must be visible for the walk to reach
            // endNode. If a step returns null before endNode, the loop keeps going with a null
            // node and the next step fails its not-null precondition.
            while (currentNode != endNode)
            {
                currentNode = GetNextVisibleTreeNode(currentNode, searchDown);
                nodeCollection.Add(currentNode);
            }

            return nodeCollection;
        }

        private static TreeNode GetNextVisibleTreeNode(TreeNode currentTreeNode, bool searchDown)
        {
            Precondition.ArgumentNotNull(currentTreeNode, "currentTreeNode");

            if (searchDown)
            {
                return currentTreeNode.NextVisibleNode;
            }

            return currentTreeNode.PrevVisibleNode;
        }

        /// <summary>
        /// Compares 2 tree nodes, and sees if one is after another based 
        /// on find order in the tree.   Specifically this.
        ///   IsAfter(Left, Right) == true for
        ///   Left
        ///     Right
        ///      
        ///   IsAfter(Left, Right) == false for
        ///   Right
        ///     Left
        ///      
        /// </summary>
        /// <param name="baseNode"></param>
        /// <param name="nodeToCompare"></param>
        /// <returns></returns>
        private static bool IsNodeAfter(TreeNode baseNode, TreeNode nodeToCompare)
        {
            Precondition.ArgumentNotNull(baseNode, "baseNode");
            Precondition.ArgumentNotNull(nodeToCompare, "nodeToCompare");
            Precondition.ObjectNotNull(baseNode.TreeView, "baseNode.TreeView");
            Precondition.Argument(baseNode.TreeView == nodeToCompare.TreeView,
                                  "The nodes do not belong to the same tree.");

            Rectangle baseRect = baseNode.Bounds;
            Rectangle cmpRect = nodeToCompare.Bounds;
            // Only the top edges are compared, so a node on the same row as itself counts as "not
            // after" and the walk goes upward. Example: base at Y=40 and compare at Y=80 gives
            // true, so the search runs down.
            return (baseRect.Y < cmpRect.Y);
        }
        #endregion
    }
}
