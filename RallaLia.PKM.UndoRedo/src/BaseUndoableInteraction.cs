/*
 * Captures the state of a user interaction when an undo entry is built: the context, the active
 * interaction tool's first and last mouse points, and the IDs of the selected part nodes. Valid
 * uses the points and IDs to decide whether the entry is worth keeping. Subclasses override Undo
 * and Redo and call RefreshSelectedNodes first to put the recorded selection back.
 * OrganizeSelectedNodes fills caller-supplied lists from the live selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using RallaLia.PKM.Framework.UndoRedo;
using System.Collections;

namespace RallaLia.PKM.UndoRedo
{
    public abstract class BaseUndoableInteraction : BaseUndoRedoOperation
    {
        protected IInteractionController m_InteractionController;
        protected IInteractionTool m_InteractionTool;
        protected StringCollection m_SelectedNodesID;
        protected IKnowledgeObjectContext m_KnowledgeObjectContext;
        protected Point m_BeginPoint = new Point();
        protected Point m_EndPoint = new Point();

        /// <summary>
        /// The interaction controller must be present, or its tool lookup fails. A null tool leaves
        /// both points at (0,0).
        /// </summary>
        protected BaseUndoableInteraction(IKnowledgeObjectContext context)
        {
            m_KnowledgeObjectContext = context;
            // The context and its RenderCanvas must both be non-null, or these lookups throw
            // before any state is captured.
            m_InteractionController = context.RenderCanvas.CurrentInteractionController;
            m_InteractionTool = m_InteractionController.Tool;

            // With a null tool both points are (0,0), so the base Valid check fails. Subclasses
            // that override Valid, such as the attach commands, can still produce an entry.
            this.m_BeginPoint = this.m_InteractionTool == null ? new Point() : this.m_InteractionTool.InitialMousePoint;
            this.m_EndPoint = this.m_InteractionTool == null ? new Point() : this.m_InteractionTool.LastMousePoint;
            m_SelectedNodesID = new StringCollection();

            // Records only the selected part nodes, by ID, as they stand when the command is
            // created.
            foreach (HierarchyPartNode node in context.HierarchyRoot.Enumerate(NodeCollector.Selector.PartNodes & NodeCollector.Selector.SelectedNodes))
                m_SelectedNodesID.Add(node.ID);
        }

        /// <summary>
        /// Shared matrix factory, read once when this type is first used.
        /// </summary>
        protected static I3DFactory m_N3DFactory = KnowledgeObjectContext.N3DFactory;

        public override bool Valid
        {
            // A drag that ends where it began, or acts on nothing selected, gives no undo entry.
            get { return m_BeginPoint != m_EndPoint && m_SelectedNodesID.Count != 0; }
        }

        public abstract override String Description { get; }

        /// <summary>
        /// The context ID is used as the stack ID, so every entry made for one context reports the
        /// same value.
        /// </summary>
        public override String StackID
        {
            get { return m_KnowledgeObjectContext.ID; }
        }

        public override void Undo()
        {
        }

        public override void Redo()
        {
        }

        /// <summary>
        /// Restores the selection from the IDs captured in the constructor. Overrides can pass
        /// their own ID list, for example one with anchors first.
        /// </summary>
        protected virtual void RefreshSelectedNodes()
        {
            m_KnowledgeObjectContext.RefreshSelectedNodes(m_SelectedNodesID);
        }

        protected void UpdateContext()
        {
        }

        /// <summary>
        /// Nodes are appended to the lists and the lists are never cleared. Passing a list that
        /// already holds two nodes, with three nodes selected, leaves five entries in it.
        /// </summary>
        protected void OrganizeSelectedNodes(ArrayList selectedNonAnchorNodesList, ArrayList selectedAnchorNodesList)
        {
            Precondition.ArgumentNotNull(selectedNonAnchorNodesList, "selectedNonAnchorNodesList");
            Precondition.ArgumentNotNull(selectedAnchorNodesList, "selectedAnchorNodesList");
            // The root is excluded, and every node goes to the non-anchor list. The anchor list
            // passed in stays as it is.
            foreach (HierarchyPartNode node in this.m_KnowledgeObjectContext.HierarchyRoot.Enumerate(!NodeCollector.Selector.Root & NodeCollector.Selector.SelectedNodes & NodeCollector.Selector.PartNodes))
                this.InsertNodeBasedOnAnchorStatus(node, selectedNonAnchorNodesList, selectedAnchorNodesList);
        }

        /// <summary>
        /// Each node is added to the end of the list, so the list keeps the order in which the
        /// enumeration yields the nodes.
        /// </summary>
        private void InsertNodeBasedOnAnchorStatus(
            HierarchyNodeBase node,
            ArrayList selectedNonAnchorNodesList,
            ArrayList selectedAnchorNodesList)
        {
            Precondition.ArgumentNotNull(node, "node");
            Precondition.ArgumentNotNull(selectedNonAnchorNodesList, "selectedNonAnchorNodesList");
            selectedNonAnchorNodesList.Add(node);
        }
    }
}
