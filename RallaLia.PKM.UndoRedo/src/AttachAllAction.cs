/*
 * Records every part node's relative transform before an attach-all and packages the result into
 * an undoable command. OnBefore walks all part nodes under the hierarchy root and snapshots each
 * transform. OnAfter hands those snapshots to UndoableCommand, which also captures the current
 * selection by ID. Undo writes the snapshots back into the parts. Redo sends the whole hierarchy
 * home and reinterprets the active attachments from the current locations. OnBefore has to run
 * before OnAfter, because OnAfter passes on the dictionaries that OnBefore creates; without them
 * the constructor's foreach over the anchor keys throws NullReferenceException.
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
    public class AttachAllAction : BaseAction
    {
        private Dictionary<IHierarchyPartNode, IMatrix4x4> m_BeforeMoveMatricesAnchor;
        /// <summary>
        /// Snapshot of each part node's relative transform, taken in OnBefore. Undo writes these
        /// back, so there is one entry per part node found at that moment.
        /// </summary>
        private Dictionary<IHierarchyPartNode, IMatrix4x4> m_BeforeMoveMatricesNonAnchor;

        /// <summary>
        /// Both dictionaries are replaced on every call, so a second OnBefore discards the earlier
        /// snapshot. It returns null because the command is built only after the action, in
        /// OnAfter.
        /// </summary>
        public override IUndoRedoOperation OnBefore(
            object sender,
            EventArgs arguments)
        {
            // The cast throws InvalidCastException when the arguments are not UndoableActionArgs,
            // and a null argument throws NullReferenceException.
            this.m_KnowledgeObjectContext = ((UndoableActionArgs)arguments).CurrentKnowledgeObjectContext;
            this.m_BeforeMoveMatricesAnchor = new Dictionary<IHierarchyPartNode, IMatrix4x4>();
            this.m_BeforeMoveMatricesNonAnchor = new Dictionary<IHierarchyPartNode, IMatrix4x4>();
            IHierarchyBranchNode hierarchyRoot = this.m_KnowledgeObjectContext.HierarchyRoot;

            // Every part node under the root is enumerated, not just the selected ones.
            // Dictionary.Add throws ArgumentException if the enumeration yields the same node
            // twice.
            foreach (IHierarchyPartNode nodeMove in hierarchyRoot.Enumerate(NodeCollector.Selector.PartNodes))
            {
                // A new matrix from the factory receives the part's current transform, so the
                // dictionary stores this matrix rather than the part's own transform object.
                IMatrix4x4 matrix4x4 = BaseAction.m_N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                matrix4x4.AddTransform(nodeMove.Part.RelativeTransform);
                this.m_BeforeMoveMatricesNonAnchor.Add(nodeMove, matrix4x4);
            }
            return null;
        }

        public override IUndoRedoOperation OnAfter(
            object sender,
            EventArgs arguments)
        {
            // The context is read again from the after-action arguments, and the command is built
            // against it together with the snapshots from OnBefore.
            this.m_KnowledgeObjectContext = ((UndoableActionArgs)arguments).CurrentKnowledgeObjectContext;
            string id = this.m_KnowledgeObjectContext.ID;
            IUndoRedoOperation undoRedoOperation = new AttachAllAction.UndoableCommand(this.m_KnowledgeObjectContext, this.m_BeforeMoveMatricesAnchor, this.m_BeforeMoveMatricesNonAnchor);
            // Valid needs only a non-null context, so a command is returned even when no parts
            // were recorded. A null return gives the caller no operation.
            if (undoRedoOperation.Valid)
            {
                return undoRedoOperation;
            }
            return null;
        }

        /// <summary>
        /// Undo restores the stored transforms. Redo repeats the attach by sending the hierarchy
        /// home and reinterpreting attachments.
        /// </summary>
        public class UndoableCommand : BaseUndoableInteraction
        {
            private Dictionary<IHierarchyPartNode, IMatrix4x4> m_BeforeMoveTransformationMatrixAnchor;
            /// <summary>
            /// Holds the keys of the anchor dictionary, ordered by HierarchyLevelSortComparer.
            /// </summary>
            private ArrayList m_SortedAnchorNodesDetached;
            private Dictionary<IHierarchyPartNode, IMatrix4x4> m_BeforeMoveTransformationMatrixNonAnchor;
            /// <summary>
            /// Selection is kept as IDs rather than node references and is handed to the context so
            /// it can be set again on Undo and Redo.
            /// </summary>
            private StringCollection m_SelectedNodes;

            public override string Description
            {
                get
                {
                    return "Attach All";
                }
            }

            public override bool Valid
            {
                get
                {
                    return this.m_KnowledgeObjectContext != null;
                }
            }

            public UndoableCommand(IKnowledgeObjectContext context, Dictionary<IHierarchyPartNode, IMatrix4x4> beforeMoveMatricesAnchor, Dictionary<IHierarchyPartNode, IMatrix4x4> beforeMoveMatricesNonAnchor)
                : base(context)
            {
                this.m_SelectedNodes = new StringCollection();
                // Selection is captured at construction time, which in OnAfter is after the action
                // has run.
                foreach (HierarchyNodeBase hierarchyNodeBase in context.HierarchyRoot.Enumerate(NodeCollector.Selector.SelectedNodes))
                    this.m_SelectedNodes.Add(hierarchyNodeBase.ID);
                this.m_BeforeMoveTransformationMatrixAnchor = beforeMoveMatricesAnchor;
                this.m_BeforeMoveTransformationMatrixNonAnchor = beforeMoveMatricesNonAnchor;
                this.m_SortedAnchorNodesDetached = new ArrayList();
                foreach (IHierarchyPartNode hierarchyPartNode in this.m_BeforeMoveTransformationMatrixAnchor.Keys)
                    this.m_SortedAnchorNodesDetached.Add(hierarchyPartNode);
                this.m_SortedAnchorNodesDetached.Sort(new HierarchyLevelSortComparer());
            }

            protected override void RefreshSelectedNodes()
            {
                this.m_KnowledgeObjectContext.RefreshSelectedNodes(this.m_SelectedNodes);
            }

            public override void Undo()
            {
                // The saved selection is restored before any transform is touched.
                this.RefreshSelectedNodes();
                // This fails for any IKnowledgeObjectContext implementation other than
                // KnowledgeObjectContext.
                Invariant.Check(this.m_KnowledgeObjectContext is KnowledgeObjectContext, "Unsupported type");
                EventHub eventHub = EventHubController.Instance[this.m_KnowledgeObjectContext.EventHubKey];
                // LockDisplay and UnlockDisplay bracket the changes, and each is raised only when
                // a hub is registered for the context's key. Without a hub the transforms still
                // change.
                if (eventHub != null)
                    eventHub.Events[typeof(RallaLia.PKM.Framework.Events.LockDisplay)].Invoke(this, null);
                IHierarchyPartNode partNode = null;
                // Each part's RelativeTransform is set to the saved matrix itself, and the check
                // that follows confirms the part holds a non-null transform after the assignment.
                foreach (KeyValuePair<IHierarchyPartNode, IMatrix4x4> keyValuePair in this.m_BeforeMoveTransformationMatrixNonAnchor)
                {
                    partNode = keyValuePair.Key;
                    partNode.Part.RelativeTransform = keyValuePair.Value;
                    Invariant.ObjectNotNull(partNode.Part.RelativeTransform, "RelativeTransform");
                    
                }
               
                if (eventHub != null)
                {
                    // The whole region is invalidated because the loop may have moved any part in
                    // the hierarchy.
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
                // Sends the active configuration's hierarchy root home first, so that
                // InterpretUsingCurrentLocations then reads the home locations rather than the
                // pre-home ones.
                this.m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.HierarchyRoot.ReturnToHome();
                this.m_KnowledgeObjectContext.ActiveAttachments.InterpretUsingCurrentLocations();
                if (eventHub != null)
                    eventHub.Events[typeof(RallaLia.PKM.Framework.Events.UnlockDisplay)].Invoke(this, null);
                this.UpdateContext();
            }
        }
    }
}
