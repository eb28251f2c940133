/*
 * Changes which nodes of the hierarchy tree are selected and reports the result to the property
 * explorer. The public operations (SelectAll, DeselectAll, SelectNode, InvertSelection) wrap their
 * node changes in BeginSelectionUpdate/EndSelectionUpdate. The EndSelectionUpdate override turns
 * the finished selection into an AssemblyProperties or PartProperties object and publishes it
 * through the event hub. In assembly selection mode, SelectNode routes a locked node to its locked
 * assembly root; IsInModelEditMode switches that mode. The private select helpers write a cached
 * last selected part, and LastSelectedPartNode checks it again each time it is read.
 */
using System;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Selection;
using RallaLia.PKM.JulietApplication.UserInterface.PropertiesObject;

using RallaLia.PKM.Events;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using NodeModifier = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility
{
    public class SelectionController : SelectionControllerBase, RallaLia.Extensibility.KnowledgeObject.ISelectionController
    {
        /// <summary>
        /// Assembly selection is the starting mode. Only the IsInModelEditMode setter keeps this
        /// field in step with m_IsInModeEditMode, so writing either field directly would let them
        /// disagree.
        /// </summary>
        private PartsSelectionMode m_CurrentSelectionMode = PartsSelectionMode.AssemblySelection;
        private bool m_IsInModeEditMode = false;
        /// <summary>
        /// Cached part read by LastSelectedPartNode. It can point to a node that has since been
        /// deselected or disposed, and the getter checks for both on each read.
        /// </summary>
        private HierarchyPartNode m_LastSelectedPartNode = null;

        /// <summary>
        /// Used for the property explorer outside edit mode. It matches every selected branch, plus
        /// selected parts that have no selected ancestor, so a part under a selected branch is not
        /// listed twice.
        /// </summary>
        public static NodeCollector.Selector ExplicitlySelectedNodes
        {
            get { return NodeCollector.Selector.Expression(new ExplicitlySelectedNodeSelector()); }
        }

        #region Public Class Methods

        /// <summary>
        /// GetSelectedParentNode gets the node's selected parent node entity.  
        /// </summary>
        public static IHierarchyBranchNode GetSelectedParentNode(IHierarchyNode node)
        {
            Precondition.ArgumentNotNull(node, "node");

            // Starts at the parent, so the node's own Selected flag is ignored. Returns the
            // nearest selected ancestor, or null once the root has been passed.
            for (IHierarchyBranchNode parent = node.Parent; parent != null; parent = parent.Parent)
            {
                if (parent.Selected) return parent;
            }

            return null;
        }

        #endregion

        #region Public Methods

        public void SelectAll()
        {
            // Both values come from the base class and must be set before any selection call;
            // EndSelectionUpdate needs the hub key to publish properties.
            Precondition.ObjectNotNull(KnowledgeObjectContext, "KnowledgeObjectContext");
            Precondition.ObjectNotNull(EventHubKey, "EventHubKey");

            BeginSelectionUpdate();

            // The nodes to be selected is the collection of all nodes, except the part
            //   nodes that are not in the main render canvas
            IHierarchyNodeCollection nodes =
              KnowledgeObjectContext.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes)
              .RemoveNodesNotInMainRenderCanvas(KnowledgeObjectContext.RenderCanvas.TargetWorkspace);

            // But in addition, we also want to select all assembly nodes that are linked
            //   to locked assemblies with details showing

            IHierarchyNodeCollection lockedNodes = nodes.Collect(NodeCollector.Selector.LockedNodes);
            // Roots are checked by ID, so each locked assembly root is added once, however many of
            // its nodes are locked.
            IHierarchyNodeCollection lockedAssemblyRoots = new HierarchyNodeCollection();


            // Both branch and part nodes have locked assembly root, aggregating unique ones
            foreach (IHierarchyNode node in lockedNodes.Values)
            {
                if (!lockedAssemblyRoots.Contains(node.LockedAssemblyRoot.ID))
                {
                    lockedAssemblyRoots.Add(node.LockedAssemblyRoot);
                }
            }

            // Parts are selected first, then every branch in the whole tree is cleared, and only
            // then are the locked roots selected. Swapping the last two steps would clear the
            // roots again.
            nodes.Apply(NodeModifier.Modifier.SelectNodes);
            KnowledgeObjectContext.HierarchyRoot.Apply(NodeModifier.Modifier.DeselectNodes, NodeCollector.Selector.BranchNodes);
            
            // Selecting all the locked assembly roots
            lockedAssemblyRoots.Apply(NodeModifier.Modifier.SelectNodes); 

            EndSelectionUpdate();
        }

        public void DeselectAll()
        {
            Precondition.ObjectNotNull(KnowledgeObjectContext, "KnowledgeObjectContext");
            Precondition.ObjectNotNull(EventHubKey, "EventHubKey");

            BeginSelectionUpdate();

            // Applied from the root, so every node is cleared, branches included.
            KnowledgeObjectContext.HierarchyRoot.Apply(NodeModifier.Modifier.DeselectNodes);

            EndSelectionUpdate();
        }

        public void SelectNode(IHierarchyNode node, bool multiselect)
        {
            Precondition.ObjectNotNull(KnowledgeObjectContext, "KnowledgeObjectContext");
            Precondition.ObjectNotNull(EventHubKey, "EventHubKey");
            Precondition.ArgumentNotNull(node, "node");

            // In assembly selection mode a locked node is not selected on its own: the click goes
            // to its locked assembly root and is handled as a branch click. In part selection mode
            // the node itself is used.
            if (node.IsLocked && m_CurrentSelectionMode == PartsSelectionMode.AssemblySelection)
            {
                SelectBranchNode(node.LockedAssemblyRoot, multiselect);
                return;
            }

            IHierarchyBranchNode branchNode = node as IHierarchyBranchNode;
            if (branchNode != null)
            {
                SelectBranchNode(branchNode, multiselect);
            }
            else
            {
                IHierarchyPartNode partNode = node as IHierarchyPartNode;
                // Any node that is not a branch must be a part, or the invariant check fails.
                Invariant.ObjectNotNull(partNode, "partNode");

                SelectPartNode(partNode, multiselect);
            }
        }

        public void InvertSelection()
        {
            Precondition.ObjectNotNull(KnowledgeObjectContext, "KnowledgeObjectContext");
            Precondition.ObjectNotNull(EventHubKey, "EventHubKey");

            // The unselected parts are gathered before anything is cleared; after the deselect
            // below, every part would look unselected. Only parts are inverted, and previously
            // selected branches all end up cleared. For example, part A selected and part B
            // unselected become A cleared and B selected.
            BeginSelectionUpdate();

            // Nodes getting selected
            IHierarchyNodeCollection nodes =
              KnowledgeObjectContext.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes & !NodeCollector.Selector.SelectedNodes)
              .RemoveNodesNotInMainRenderCanvas(KnowledgeObjectContext.RenderCanvas.TargetWorkspace);

            // First deselect all nodes
            KnowledgeObjectContext.HierarchyRoot.Apply(NodeModifier.Modifier.DeselectNodes);

            // Then select the nodes appropriately
            nodes.Apply(NodeModifier.Modifier.SelectNodes);

            // Select the locked assemblies, if any, to which the selected locked nodes belong
            foreach (IHierarchyNode node in KnowledgeObjectContext.HierarchyRoot.Enumerate(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.LockedNodes))
            {
                // Each newly selected locked node pulls in its locked assembly root. The check
                // skips roots that are already set by an earlier node.
                if (!node.LockedAssemblyRoot.Selected)
                {
                    node.LockedAssemblyRoot.Selected = true;
                }
            } 

            EndSelectionUpdate();
        }

        /// <summary>
        /// Runs the base bookkeeping first. Then, unless SilentMode is on, each call rebuilds the
        /// property explorer content.
        /// </summary>
        public override void EndSelectionUpdate()
        {
            base.EndSelectionUpdate();

            if (!SilentMode)
            {
                // In edit mode the explorer gets every selected part. Otherwise it gets the
                // explicitly selected nodes, so a selected assembly is shown as its branch rather
                // than as its parts.
                if (m_IsInModeEditMode)
                {
                    UpdateProperties(KnowledgeObjectContext.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes));
                }
                else
                {
                    UpdateProperties(KnowledgeObjectContext.HierarchyRoot.Collect(ExplicitlySelectedNodes));
                }
            }
        }

        public HierarchyPartNode LastSelectedPartNode
        {
            get
            {
                // Gathered first so the cached node can be compared with the current selection.
                IHierarchyNodeCollection selectedParts = KnowledgeObjectContext.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes);

                // A disposed cached node is cleared and null is returned at once, even if other
                // parts are still selected; the next read picks the first selected part.
                if (m_LastSelectedPartNode != null && m_LastSelectedPartNode.IsDisposed)
                {
                    m_LastSelectedPartNode = null;
                    return m_LastSelectedPartNode;
                }

                // With no cached node, the first selected part in collection order is taken. If no
                // part is selected, the loop is skipped and null is returned.
                if (m_LastSelectedPartNode == null)
                {
                    foreach (HierarchyPartNode node in selectedParts.Values)
                    {
                        m_LastSelectedPartNode = node;
                        return m_LastSelectedPartNode;
                    }
                }
                else
                {
                    // A cached part that is no longer selected is replaced by the first selected
                    // part. When no part is selected the loop does not run, and the cached node is
                    // returned unchanged.
                    if (selectedParts != null && !selectedParts.Contains(m_LastSelectedPartNode.ID))
                    {
                        foreach (HierarchyPartNode node in selectedParts.Values)
                        {
                            m_LastSelectedPartNode = node;
                            break;
                        }
                    }
                }

                return m_LastSelectedPartNode;

            }
        }

        #endregion

        #region Internal Methods and Properties

        internal bool IsInModelEditMode
        {
            get
            {
                return m_IsInModeEditMode;
            }
            set
            {
                // Edit mode switches to part selection, so SelectNode stops redirecting locked
                // nodes. EndSelectionUpdate then reports all selected parts, and the edit flag is
                // passed to PartProperties.
                m_IsInModeEditMode = value;
                m_CurrentSelectionMode = m_IsInModeEditMode ? PartsSelectionMode.PartSelection : PartsSelectionMode.AssemblySelection;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Handles a branch click in three cases, chosen by the branch's own flag and by whether
        /// one of its ancestors is already selected.
        /// </summary>
        private void SelectBranchNode(IHierarchyBranchNode branchNode, bool multiselect)
        {
            Precondition.ArgumentNotNull(branchNode, "branchNode");

            // Looked up before any change, because the deselect steps below alter ancestor flags.
            IHierarchyBranchNode parent = GetSelectedParentNode(branchNode);

            // De-select the branch node and any selected children
            if (branchNode.Selected)
            {
                // Clicking an already selected branch without multiselect changes nothing and
                // starts no update.
                if (multiselect)
                {
                    BeginSelectionUpdate();

                    branchNode.Apply(NodeModifier.Modifier.DeselectNodes);

                    EndSelectionUpdate();
                }
            }
            // Deselect the node's selected parent node, the branch node
            // and its descendants (for multiselect)
            else if (parent != null)
            {
                // Here the branch lies under a selected ancestor. With multiselect,
                // DeselectParentNode breaks up that ancestor and the branch's subtree is cleared,
                // so the ancestor's other content stays selected. Without multiselect nothing
                // changes, but the update pair still refreshes the properties.
                BeginSelectionUpdate();

                if (multiselect)
                {
                    DeselectParentNode(parent, branchNode);

                    branchNode.Apply(NodeModifier.Modifier.DeselectNodes);
                }

                EndSelectionUpdate();
            }
            // Select the branch node and deselect all previously selected nodes
            // (for non-multiselect)
            else
            {
                BeginSelectionUpdate();

                if (!multiselect)
                {
                    KnowledgeObjectContext.HierarchyRoot.Apply(NodeModifier.Modifier.DeselectNodes);
                }

                // Selects every part under the branch and clears every branch beneath it, so
                // ExplicitlySelectedNodes reports this branch alone for the subtree.
                branchNode.Apply(
                  NodeModifier.Modifier.SelectNodes,
                  NodeCollector.Selector.PartNodes,
                  NodeModifier.Modifier.DeselectNodes,
                  NodeCollector.Selector.BranchNodes & NodeCollector.Selector.DescendantNodesOnly);

                branchNode.Selected = true;

                // The cache becomes the first part found under the branch, or null if the branch
                // has no parts.
                m_LastSelectedPartNode = null;
                foreach (HierarchyPartNode node in branchNode.Enumerate(
                  NodeCollector.Selector.DescendantNodesOnly & NodeCollector.Selector.PartNodes))
                {
                    m_LastSelectedPartNode = node;
                    break;
                }

                EndSelectionUpdate();
            }
        }

        private void SelectPartNode(IHierarchyPartNode partNode, bool multiselect)
        {
            Precondition.ArgumentNotNull(partNode, "partNode");

            // De-select the part node
            if (partNode.Selected)
            {
                // Clicking a selected part without multiselect leaves the tree unchanged, though
                // the cache below is still set.
                if (multiselect)
                {
                    BeginSelectionUpdate();

                    partNode.Selected = false;

                    // Deselect/reselect the node's selected parent node if it exists
                    IHierarchyBranchNode parent = GetSelectedParentNode(partNode);
                    if (parent != null)
                    {
                        // A part that is not locked always breaks up its selected ancestor. A
                        // locked part does so only when no selected part remains under that
                        // ancestor; for example, with locked parts p and q both selected,
                        // deselecting p keeps the ancestor and deselecting q afterwards clears it.
                        if (!partNode.IsLocked || 
                          parent.Collect(NodeCollector.Selector.SelectedNodes
                          & NodeCollector.Selector.DescendantNodesOnly
                          & NodeCollector.Selector.PartNodes).Count == 0)
                        {
                            // Deselect the part node's selected parent node
                            DeselectParentNode(parent, partNode);
                        }
                    }

                    EndSelectionUpdate();
                }
            }
            // Select the part node and deselect previously seleted nodes (for non-multiselect)
            else
            {
                BeginSelectionUpdate();

                if (!multiselect)
                {
                    KnowledgeObjectContext.HierarchyRoot.Apply(NodeModifier.Modifier.DeselectNodes);
                }
                partNode.Selected = true;

                EndSelectionUpdate();
            }

            // Runs in every case, deselection included, so the cache can name a part that is no
            // longer selected until LastSelectedPartNode checks it. A part that is not a
            // HierarchyPartNode sets the cache to null.
            m_LastSelectedPartNode = partNode as HierarchyPartNode;
        }

        /// <summary>
        /// Repeats the last case of SelectBranchNode on a locked assembly root, without checking
        /// the root's own flag or a selected ancestor.
        /// </summary>
        private void SelectLockedAssemblyRootNode(IHierarchyBranchNode lockedAssemblyRootNode, bool multiselect)
        {
            BeginSelectionUpdate();

            if (!multiselect)
            {
                KnowledgeObjectContext.HierarchyRoot.Apply(NodeModifier.Modifier.DeselectNodes);
            }

            lockedAssemblyRootNode.Apply(
              NodeModifier.Modifier.SelectNodes,
              NodeCollector.Selector.PartNodes,
              NodeModifier.Modifier.DeselectNodes,
              NodeCollector.Selector.BranchNodes & NodeCollector.Selector.DescendantNodesOnly);

            lockedAssemblyRootNode.Selected = true;

            m_LastSelectedPartNode = null;
            foreach (HierarchyPartNode node in lockedAssemblyRootNode.Enumerate(
              NodeCollector.Selector.DescendantNodesOnly & NodeCollector.Selector.PartNodes))
            {
                m_LastSelectedPartNode = node;
                break;
            }


            EndSelectionUpdate();
        }

        /// <summary>
        /// Moves the selection held by parent onto its other branches. The branch path leading to
        /// childNode ends up unselected, while content elsewhere under parent stays covered by a
        /// selected branch.
        /// </summary>
        private void DeselectParentNode(IHierarchyBranchNode parent, IHierarchyNode childNode)
        {
            Precondition.ArgumentNotNull(parent, "parent");
            Precondition.ArgumentNotNull(childNode, "childNode");

            // Nodes to remain
            IHierarchyNodeCollection nodes = parent.Collect(
              NodeCollector.Selector.BranchNodes & NodeCollector.Selector.DescendantNodesOnly);
            // Every descendant branch of parent is selected first; parent itself is left out by
            // DescendantNodesOnly.
            nodes.Apply(NodeModifier.Modifier.SelectNodes);


            // Walks up from the child and clears each branch on the path, removing it from the
            // set. The walk stops after clearing the first node not in the set, which is parent.
            for (IHierarchyBranchNode node = childNode.Parent; node != null; node = node.Parent)
            {
                node.Selected = false;
                if (!nodes.Contains(node.ID)) break;

                // No longer need to worry about this one
                nodes.Remove(node);
            }

            // For each remaining branch, only the topmost selected node on its ancestor chain
            // keeps its flag; each lower selected node is cleared when a higher one is found. For
            // example, take parent P with branches A (holding the child) and B, and C under B: A,
            // B and C are selected, the walk clears A and P, then C is cleared because B above it
            // is selected, leaving only B.
            foreach (IHierarchyBranchNode node in nodes.Values)
            {
                IHierarchyBranchNode lastOne = null;
                for (IHierarchyBranchNode p = node; p != null; p = p.Parent)
                {
                    if (p.Selected)
                    {
                        if (lastOne != null)
                        {
                            lastOne.Selected = false;
                        }
                        lastOne = p;
                    }
                }
            }
        }

        private void UpdateProperties(IHierarchyNodeCollection nodes)
        {
            Precondition.ArgumentNotNull(nodes, "nodes");

            object showingProperties = null;

            bool isSelection3D = true;

            // With an empty collection the properties object stays null, and null is published. If
            // any node is a HierarchyPartNode, the part view is used; only an all-branch selection
            // gets AssemblyProperties.
            if (nodes.Values.Count > 0)
            {
                foreach (IHierarchyNode node in nodes.Values)
                {
                    if (node is HierarchyPartNode)
                    {
                        isSelection3D = false;
                        break;
                    }
                }

                if (isSelection3D)
                {
                    showingProperties = new AssemblyProperties(KnowledgeObjectContext, nodes.Values);
                }
                else
                {
                    showingProperties = new PartProperties(KnowledgeObjectContext, nodes.Values, m_IsInModeEditMode);
                }

            }

            RallaLia.PKM.Framework.Events.UpdatePropertyExplorer.Arguments.Values values = new RallaLia.PKM.Framework.Events.UpdatePropertyExplorer.Arguments.Values(showingProperties, typeof(System.Windows.Forms.PropertyGridInternal.PropertiesTab));
            // Publishes through the hub found by EventHubKey, passing the properties tab type
            // along with the object.
            EventHubController.Instance[EventHubKey].Events[typeof(UpdatePropertyExplorer)].Invoke(this, new UpdatePropertyExplorer.Arguments(values));
        }

        #endregion

        #region ISelectionController Members

        /// <summary>
        /// These explicit interface members forward to the base class, so callers going through
        /// ISelectionController and through the class share one state and one set of handlers.
        /// </summary>
        bool RallaLia.Extensibility.KnowledgeObject.ISelectionController.SilentMode
        {
            get { return base.SilentMode; }
            set { base.SilentMode = value; }
        }

        RallaLia.Extensibility.KnowledgeObject.SelectionStyle RallaLia.Extensibility.KnowledgeObject.ISelectionController.SelectionStyle
        {
            get { return base.SelectionStyle; }
            set { base.SelectionStyle = value; }
        }

        event EventHandler RallaLia.Extensibility.KnowledgeObject.ISelectionController.SelectionChanged
        {
            add { base.SelectionChanged += value; }
            remove { base.SelectionChanged -= value; }
        }

        event EventHandler RallaLia.Extensibility.KnowledgeObject.ISelectionController.SelectionStyleChanged
        {
            add { base.SelectionStyleChanged += value; }
            remove { base.SelectionStyleChanged -= value; }
        }

        event EventHandler RallaLia.Extensibility.KnowledgeObject.ISelectionController.SelectionCompleted
        {
            add { base.SelectionCompleted += value; }
            remove { base.SelectionCompleted -= value; }
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Parts under a selected ancestor are left out. Any selected branch is included, even when
        /// one of its own ancestors is also selected.
        /// </summary>
        private class ExplicitlySelectedNodeSelector : IHierarchyNodeSelector
        {
            #region IHierarchyNodeSelector Members

            public bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
            {
                Precondition.ArgumentNotNull(partNode, "partNode");

                return partNode.Selected && GetSelectedParentNode(partNode) == null;
            }

            public bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
            {
                Precondition.ArgumentNotNull(branchNode, "branchNode");

                return branchNode.Selected;
            }

            #endregion
        }

        #endregion
    }
}
