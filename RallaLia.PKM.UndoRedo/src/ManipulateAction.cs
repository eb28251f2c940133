/*
 * Takes a snapshot of the relative transforms of the selected part nodes, and of the active
 * animated constraint times, before and after a move, then bundles both snapshots into an undoable
 * command. OnBefore stores the "before" snapshot in fields and OnAfter reads those fields, so
 * OnBefore must run first on the same instance. OnAfter takes the "after" snapshot and builds the
 * command. Undo and Redo apply one snapshot or the other to the nodes in the order given by
 * AttachmentSorter.SortByLevel. They do this between LockDisplay and UnlockDisplay events on the
 * context's event hub, then reset the constraints and call UpdateContext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.Framework.Events;
using System.Collections.Specialized;

namespace RallaLia.PKM.UndoRedo
{
    public class ManipulateAction : BaseAction
    {
        #region Members

        /// <summary>
        /// These two fields carry the "before" state from OnBefore to OnAfter; until OnBefore runs
        /// they are null and OnAfter would pass null into the command.
        /// </summary>
        private Dictionary<IHierarchyPartNode, IMatrix4x4> m_BeforeMoveMatrices;
        private Dictionary<string, TimeSpan> m_BeforeConstraints;

        #endregion

        #region Override methods

        public override IUndoRedoOperation OnBefore(object sender, EventArgs e)
        {
            m_KnowledgeObjectContext = ((UndoableActionArgs)e).CurrentKnowledgeObjectContext;

            // Get the relative transform of the concerned selectedNodes nodes
            m_BeforeMoveMatrices = new Dictionary<IHierarchyPartNode, IMatrix4x4>();
            foreach (IHierarchyPartNode node in m_KnowledgeObjectContext.HierarchyRoot.Enumerate(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes))
            {
                // Each snapshot is built in a new factory matrix with AddTransform. The dictionary
                // therefore holds a separate matrix object, not the part's own RelativeTransform
                // object.
                IMatrix4x4 transformationMatrix = m_N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                transformationMatrix.AddTransform(node.Part.RelativeTransform);

                m_BeforeMoveMatrices.Add(node, transformationMatrix);
            }

            // Constraint times are recorded here so Undo can return animated constraints to the
            // state they had before the move.
            m_BeforeConstraints = m_KnowledgeObjectContext.ConstraintManager.GetActiveAnimatedConstraints();

            // Returns null so nothing is recorded yet; the undoable command is only created in
            // OnAfter, once the "after" state exists.
            return null;
        }

        public override IUndoRedoOperation OnAfter(object sender, EventArgs e)
        {
            m_KnowledgeObjectContext = ((UndoableActionArgs)e).CurrentKnowledgeObjectContext;

            Dictionary<IHierarchyPartNode, IMatrix4x4> afterMoveMatrices = new Dictionary<IHierarchyPartNode, IMatrix4x4>();
            // This uses the same selector as OnBefore. Undo and Redo index both dictionaries with
            // the nodes of the command's own sorted selection, so each of those nodes needs an
            // entry in both snapshots.
            foreach (IHierarchyPartNode node in m_KnowledgeObjectContext.HierarchyRoot.Enumerate(NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes))
            {
                IMatrix4x4 transformationMatrix = m_N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                transformationMatrix.AddTransform(node.Part.RelativeTransform);

                afterMoveMatrices.Add(node, transformationMatrix);
            }

            // Insert the undo command to the stack
            IUndoRedoOperation result = new UndoableCommand(m_KnowledgeObjectContext, m_BeforeMoveMatrices, m_BeforeConstraints, afterMoveMatrices, m_KnowledgeObjectContext.ConstraintManager.GetActiveAnimatedConstraints());
            // Valid is false when there are no selected nodes and no anchor nodes, or when the
            // context is null. In that case null is returned and no move is recorded.
            if (!result.Valid)
            {
                return null;
            }

            return result;
        }

        #endregion

        #region Inner classes

        public class UndoableCommand : BaseUndoableInteraction
        {
            #region Constructor

            public UndoableCommand(IKnowledgeObjectContext context, Dictionary<IHierarchyPartNode, IMatrix4x4> beforeMoveMatrices, Dictionary<string, TimeSpan> beforeAnimatedConstraints, Dictionary<IHierarchyPartNode, IMatrix4x4> afterMoveMatrices, Dictionary<string, TimeSpan> afterAnimatedConstraints)
                : base(context)
            {
                m_SelectedNodes = new ArrayList();
                m_SelectedAnchorNodes = new ArrayList();

                // Save selected nodes
                OrganizeSelectedNodes(m_SelectedNodes, m_SelectedAnchorNodes);

                // To maintain the right order for the transforms we
                // need to organize the nodes from top to bottom
                AttachmentSorter sorter = new AttachmentSorter(m_KnowledgeObjectContext.PrimaryAttachRelationships);
                // The sorted list is computed once here. Undo and Redo assign relative transforms
                // in this order.
                m_SortedNodes = sorter.SortByLevel(m_SelectedNodes);

                // Organize the selected anchor nodes from the highest level to the lowest level
                m_SelectedAnchorNodes.Sort(new HierarchyLevelSortComparer());

                // Set the matricies
                m_BeforeMoveTransformationMatrix = beforeMoveMatrices;

                // Set the matricies
                m_AfterMoveTransformationMatrix = afterMoveMatrices;

                m_BeforeConstraints = beforeAnimatedConstraints;
                m_AfterConstraints = afterAnimatedConstraints;
            }

            #endregion

            #region Protected methods

            protected override void RefreshSelectedNodes()
            {
                // IDs are collected anchors first, then selected nodes. StringCollection accepts
                // duplicates, so a node in both lists appears twice.
                StringCollection selectedNodes = new StringCollection();

                // Add the selected achor nodes
                foreach (IHierarchyPartNode node in m_SelectedAnchorNodes)
                {
                    selectedNodes.Add(node.ID);
                }

                // Add the selected nodes
                foreach (IHierarchyPartNode node in m_SelectedNodes)
                {
                    selectedNodes.Add(node.ID);
                }

                // Select the concerned nodes
                m_KnowledgeObjectContext.RefreshSelectedNodes(selectedNodes);
            }

            #endregion

            #region Public Properties

            public override string Description
            {
                get { return "Move Parts"; }
            }

            public override bool Valid
            {
                // An empty selection gives an invalid command, and OnAfter then discards it.
                get { return (m_SelectedNodes.Count > 0 || m_SelectedAnchorNodes.Count > 0) && m_KnowledgeObjectContext != null; }
            }

            private readonly Dictionary<IHierarchyPartNode, IMatrix4x4> m_BeforeMoveTransformationMatrix = null;
            private readonly Dictionary<IHierarchyPartNode, IMatrix4x4> m_AfterMoveTransformationMatrix = null;
            private readonly ArrayList m_SelectedNodes;
            private readonly ArrayList m_SelectedAnchorNodes;
            private readonly IList<IHierarchyPartNode> m_SortedNodes;
            private readonly Dictionary<string, TimeSpan> m_BeforeConstraints;
            private readonly Dictionary<string, TimeSpan> m_AfterConstraints;

            #endregion

            #region Public methods

            /// <summary>
            /// Отмена перемещения деталей
            /// </summary>
            public override void Undo()
            {
                // The selection recorded at construction is restored before any transform changes.
                RefreshSelectedNodes();

                Invariant.Check(m_KnowledgeObjectContext is KnowledgeObjectContext, "Unsupported type");
                EventHub hub = EventHubController.Instance[m_KnowledgeObjectContext.EventHubKey];

                // With no hub for the context's key, the lock and unlock events are skipped and
                // the transforms are still restored.
                if (hub != null)
                {
                    hub.Events[typeof (LockDisplay)].Invoke(this, null);
                }
                // Set the context's selected pieces transform back to the previous transformation state
                foreach (IHierarchyPartNode node in m_SortedNodes)
                {
                    // The stored snapshot matrix is assigned directly as the part's relative
                    // transform.
                    node.Part.RelativeTransform = m_BeforeMoveTransformationMatrix[node];
                }

                // Constraints are reset only after every node has its transform back.
                m_KnowledgeObjectContext.ConstraintManager.SetConstraintsToTime(m_BeforeConstraints);

                if (hub != null)
                {
                    hub.Events[typeof (UnlockDisplay)].Invoke(this, null);
                }

                // UpdateContext runs after UnlockDisplay, once both transforms and constraints are
                // in their final state.
                UpdateContext();
            }

            /// <summary>
            /// Повтор перемещения деталей
            /// </summary>
            public override void Redo()
            {
                RefreshSelectedNodes();
                Invariant.Check(m_KnowledgeObjectContext is KnowledgeObjectContext, "Unsupported type");

                EventHub hub = EventHubController.Instance[m_KnowledgeObjectContext.EventHubKey];

                if (hub != null)
                {
                    hub.Events[typeof (LockDisplay)].Invoke(this, null);
                }
                // Set the context's selected pieces transform to the transformation state after the move

                foreach (IHierarchyPartNode node in m_SortedNodes)
                {
                    // This mirrors Undo, applying the "after" snapshot in the same top-down order.
                    node.Part.RelativeTransform = m_AfterMoveTransformationMatrix[node];
                }

                // Constraint times return to the values read in OnAfter once the move had
                // finished.
                m_KnowledgeObjectContext.ConstraintManager.SetConstraintsToTime(m_AfterConstraints);

                if (hub != null)
                {
                    hub.Events[typeof (UnlockDisplay)].Invoke(this, null);
                }

                UpdateContext();
            }

            #endregion
        }

        #endregion
    }
}
