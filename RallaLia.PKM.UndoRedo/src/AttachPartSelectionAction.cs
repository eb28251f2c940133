/*
 * Snapshots the relative transforms of the nodes picked by the combined selected-and-part selector
 * before an attach, then builds an undoable command for the attached selection. OnBefore fills the
 * snapshot dictionary, and OnAfter hands it to UndoableCommand. The command splits the current
 * selection into plain selected nodes and anchor nodes through OrganizeSelectedNodes and sorts the
 * anchors by hierarchy level. Undo writes saved transforms back into the plain selected nodes.
 * Redo sends anchors and then the other nodes home before reinterpreting attachments for each
 * group. The snapshot must exist before OnAfter, because Undo looks up every plain selected node
 * in it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework;
using System.Collections.Specialized;

namespace RallaLia.PKM.UndoRedo
{
    public class AttachPartSelectionAction : BaseAction
    {
        /// <summary>
        /// Filled by OnBefore and passed unchanged to the command, where Undo indexes it by node.
        /// </summary>
        private Dictionary<IHierarchyPartNode, IMatrix4x4> m_BeforeMoveMatrices;

        public override IUndoRedoOperation OnBefore(
            object sender,
            EventArgs arguments)
        {
            this.m_KnowledgeObjectContext = ((UndoableActionArgs)arguments).CurrentKnowledgeObjectContext;
            this.m_BeforeMoveMatrices = new Dictionary<IHierarchyPartNode, IMatrix4x4>();
            // The two selector flags are combined with bitwise AND before enumeration. The foreach
            // casts each item to the concrete HierarchyPartNode and throws InvalidCastException
            // for any other node type.
            foreach (HierarchyPartNode nodeMove in this.m_KnowledgeObjectContext.HierarchyRoot.Enumerate(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes))
            {
                // The current transform is copied into a new factory matrix, so the stored value
                // is not the part's own transform object.
                IMatrix4x4 matrix4x4 = BaseAction.m_N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                matrix4x4.AddTransform(nodeMove.Part.RelativeTransform);
                this.m_BeforeMoveMatrices.Add(nodeMove, matrix4x4);
            }
            return null;
        }

        public override IUndoRedoOperation OnAfter(
            object sender,
            EventArgs arguments)
        {
            this.m_KnowledgeObjectContext = ((UndoableActionArgs)arguments).CurrentKnowledgeObjectContext;
            string id = this.m_KnowledgeObjectContext.ID;
            // Here the command takes its node lists from the current selection, not from the
            // snapshot's keys.
            IUndoRedoOperation undoRedoOperation = new AttachPartSelectionAction.UndoableCommand(this.m_KnowledgeObjectContext, this.m_BeforeMoveMatrices);
            if (undoRedoOperation.Valid)
            {
                return undoRedoOperation;
            }
            return null;
        }

        public class UndoableCommand : BaseUndoableInteraction
        {
            private Dictionary<IHierarchyPartNode, IMatrix4x4> m_BeforeMoveTransformationMatrix;
            /// <summary>
            /// Both lists are filled by OrganizeSelectedNodes. The anchors are sorted once in the
            /// constructor, and RefreshSelectedNodes and Redo reuse that order.
            /// </summary>
            private ArrayList m_SelectedNodes;
            private ArrayList m_SelectedAnchorNodes;

            public override string Description
            {
                get
                {
                    return "Attach Parts";
                }
            }

            public override bool Valid
            {
                get
                {
                    // At least one node must be selected: one anchor and zero plain nodes passes,
                    // while both lists empty fails. The context must also be non-null.
                    return (this.m_SelectedNodes.Count > 0 || this.m_SelectedAnchorNodes.Count > 0) && this.m_KnowledgeObjectContext != null;
                }
            }

            public UndoableCommand(IKnowledgeObjectContext context, Dictionary<IHierarchyPartNode, IMatrix4x4> beforeMoveMatrices)
                : base(context)
            {
                this.m_SelectedNodes = new ArrayList();
                this.m_SelectedAnchorNodes = new ArrayList();
                this.OrganizeSelectedNodes(this.m_SelectedNodes, this.m_SelectedAnchorNodes);
                this.m_SelectedAnchorNodes.Sort(new HierarchyLevelSortComparer());
                this.m_BeforeMoveTransformationMatrix = beforeMoveMatrices;
            }

            protected override void RefreshSelectedNodes()
            {
                // Anchor IDs go first, in hierarchy-level order, followed by the other selected
                // nodes, so the context receives the selection in that fixed order.
                StringCollection selectedNodesOrdered = new StringCollection();
                foreach (HierarchyNodeBase anchorNode in this.m_SelectedAnchorNodes)
                    selectedNodesOrdered.Add(anchorNode.ID);
                foreach (HierarchyNodeBase selectedNode in this.m_SelectedNodes)
                    selectedNodesOrdered.Add(selectedNode.ID);
                this.m_KnowledgeObjectContext.RefreshSelectedNodes(selectedNodesOrdered);
            }

            public override void Undo()
            {
                this.RefreshSelectedNodes();
                Invariant.Check(this.m_KnowledgeObjectContext is KnowledgeObjectContext, "Unsupported type");
                EventHub eventHub = EventHubController.Instance[this.m_KnowledgeObjectContext.EventHubKey];
                if (eventHub != null)
                    eventHub.Events[typeof(RallaLia.PKM.Framework.Events.LockDisplay)].Invoke(this, null);

                // Only nodes in m_SelectedNodes are restored. The indexer throws
                // KeyNotFoundException for any node that OnBefore did not snapshot.
                foreach (HierarchyPartNode hierarchyPartNode in this.m_SelectedNodes)
                    hierarchyPartNode.Part.RelativeTransform = this.m_BeforeMoveTransformationMatrix[hierarchyPartNode];
                if (eventHub != null)
                {
                    eventHub.Events[typeof(RallaLia.PKM.Framework.Events.InvalidateRegion)].Invoke(this, RallaLia.PKM.Framework.Events.InvalidateRegion.InvalidateAll);
                    eventHub.Events[typeof(RallaLia.PKM.Framework.Events.UnlockDisplay)].Invoke(this, null);
                }
                this.UpdateContext();
            }

            public override void Redo()
            {
                this.RefreshSelectedNodes();
                Invariant.Check(this.m_KnowledgeObjectContext is KnowledgeObjectContext, "Unsupported type");
                EventHub eventHub = EventHubController.Instance[this.m_KnowledgeObjectContext.EventHubKey];
                if (eventHub != null)
                    eventHub.Events[typeof(RallaLia.PKM.Framework.Events.LockDisplay)].Invoke(this, null);
                // Anchors are processed in the hierarchy-level order set by the constructor.
                foreach (RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.HierarchyPartNode hierarchyPartNode in this.m_SelectedAnchorNodes)
                {
                    // If the anchor's snap-to node is itself one of the selected anchors and is
                    // not attached, it goes home before the anchor. The && short-circuit means
                    // Attached is read only for a node found in the list.
                    IHierarchyPartNode snapToNode = hierarchyPartNode.Part.GetSnapToNode();
                    if (this.m_SelectedAnchorNodes.Contains(snapToNode) && !snapToNode.Attached)
                        snapToNode.ReturnToHome();
                    hierarchyPartNode.ReturnToHome();
                }
                // Plain selected nodes go home only after all anchors have.
                foreach (HierarchyNodeBase hierarchyNodeBase in this.m_SelectedNodes)
                    hierarchyNodeBase.ReturnToHome();
                // Attachments are reinterpreted for the anchors first and then for the plain
                // nodes, each from the locations left by the ReturnToHome calls above.
                this.m_KnowledgeObjectContext.ActiveAttachments.InterpretUsingCurrentLocationsForHierarchyNodes(this.m_SelectedAnchorNodes);
                this.m_KnowledgeObjectContext.ActiveAttachments.InterpretUsingCurrentLocationsForHierarchyNodes(this.m_SelectedNodes);
                if (eventHub != null)
                    eventHub.Events[typeof(RallaLia.PKM.Framework.Events.UnlockDisplay)].Invoke(this, null);
                this.UpdateContext();
            }
        }
    }
}
