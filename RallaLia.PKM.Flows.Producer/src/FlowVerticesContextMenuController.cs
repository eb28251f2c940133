/*
 * Connects a vertex context menu view to one flow. The constructor sets the enabled state of the
 * insert and select-all items from the flow and subscribes to the view's click events. Delete and
 * insert clicks each ask their factory for a command built from the flow and its selected
 * vertices, and run that command through the undoable command executor. Select-all acts on the
 * flow directly. Dispose detaches the handlers again.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Producer.Commands;

namespace RallaLia.PKM.Flows.Producer
{
    public sealed class FlowVerticesContextMenuController : IDisposable
    {
        /// <summary>
        /// Every dependency is null-checked in the constructor and never reassigned, so the
        /// handlers can use them without checks.
        /// </summary>
        readonly IFlow m_Flow;
        readonly IFlowVertexContextMenuView m_FlowVertexContextMenuView;
        readonly IUndoableCommandExecutor m_UndoableCommandExecutor;
        readonly IDeleteFlowVerticesCommandFactory m_DeleteFlowVerticesCommandFactory;
        readonly IInsertFlowVerticesBeforeFlowVerticesCommandFactory m_InsertFlowVerticesBeforeFlowVerticesCommandFactory;
        readonly IInsertFlowVerticesAfterFlowVerticesCommandFactory m_InsertFlowVerticesAfterFlowVerticesCommandFactory;

        public FlowVerticesContextMenuController(IFlow flow, IFlowVertexContextMenuView flowVertexContextMenuView, IUndoableCommandExecutor undoableCommandExecutor, IDeleteFlowVerticesCommandFactory deleteFlowVerticesCommandFactory, IInsertFlowVerticesBeforeFlowVerticesCommandFactory insertFlowVerticesBeforeFlowVerticesCommandFactory, IInsertFlowVerticesAfterFlowVerticesCommandFactory insertFlowVerticesAfterFlowVerticesCommandFactory)
        {
            Precondition.ArgumentNotNull(flow, "flow");
            Precondition.ArgumentNotNull(flowVertexContextMenuView, "flowVertexContextMenuView");
            Precondition.ArgumentNotNull(undoableCommandExecutor, "undoableCommandExecutor");
            Precondition.ArgumentNotNull(deleteFlowVerticesCommandFactory, "deleteFlowVerticesCommandFactory");
            Precondition.ArgumentNotNull(insertFlowVerticesBeforeFlowVerticesCommandFactory, "insertFlowVerticesBeforeFlowVerticesCommandFactory");
            Precondition.ArgumentNotNull(insertFlowVerticesAfterFlowVerticesCommandFactory, "insertFlowVerticesAfterFlowVerticesCommandFactory");
            m_Flow = flow;
            m_FlowVertexContextMenuView = flowVertexContextMenuView;
            m_UndoableCommandExecutor = undoableCommandExecutor;
            m_DeleteFlowVerticesCommandFactory = deleteFlowVerticesCommandFactory;
            m_InsertFlowVerticesBeforeFlowVerticesCommandFactory = insertFlowVerticesBeforeFlowVerticesCommandFactory;
            m_InsertFlowVerticesAfterFlowVerticesCommandFactory = insertFlowVerticesAfterFlowVerticesCommandFactory;

            // Both insert items share one flag and are enabled only when the flow has at least one
            // edge. These flags are read once here and are not refreshed later by this class. The
            // delete item's enabled state is not set here.
            m_FlowVertexContextMenuView.InsertVertexBeforeEnabled = m_FlowVertexContextMenuView.InsertVertexAfterEnabled = m_Flow.HasOneOrMoreEdges;
            m_FlowVertexContextMenuView.SelectAllVerticesEnabled = m_Flow.CanSelectAllVertices;

            // These subscriptions tie this controller to the view's lifetime until Dispose removes
            // them. Until then, clicks keep creating and executing commands.
            m_FlowVertexContextMenuView.DeleteVertexClicked += HandleViewDeleteVertexClicked;
            m_FlowVertexContextMenuView.InsertVertexBeforeClicked += HandleViewInsertVertexBeforeClicked;
            m_FlowVertexContextMenuView.InsertVertexAfterClicked += HandleViewInsertVertexAfterClicked;
            m_FlowVertexContextMenuView.SelectAllVerticesClicked += HandleViewSelectAllVerticesClicked;
        }

        public void Dispose()
        {
            m_FlowVertexContextMenuView.DeleteVertexClicked -= HandleViewDeleteVertexClicked;
            m_FlowVertexContextMenuView.InsertVertexBeforeClicked -= HandleViewInsertVertexBeforeClicked;
            m_FlowVertexContextMenuView.InsertVertexAfterClicked -= HandleViewInsertVertexAfterClicked;
            m_FlowVertexContextMenuView.SelectAllVerticesClicked -= HandleViewSelectAllVerticesClicked;
        }

        void HandleViewDeleteVertexClicked(object sender, EventArgs e)
        {
            // GetSelectedVertices is deferred, so the selection is read only when the factory or
            // its command enumerates the sequence, not at the moment of the click.
            m_UndoableCommandExecutor.Execute(m_DeleteFlowVerticesCommandFactory.Create(m_Flow, GetSelectedVertices()));
        }

        void HandleViewInsertVertexBeforeClicked(object sender, EventArgs e)
        {
            m_UndoableCommandExecutor.Execute(m_InsertFlowVerticesBeforeFlowVerticesCommandFactory.Create(m_Flow, GetSelectedVertices()));
        }

        void HandleViewInsertVertexAfterClicked(object sender, EventArgs e)
        {
            m_UndoableCommandExecutor.Execute(m_InsertFlowVerticesAfterFlowVerticesCommandFactory.Create(m_Flow, GetSelectedVertices()));
        }

        /// <summary>
        /// Returns the selected vertices lazily. An empty selection still yields an empty sequence,
        /// which is passed on to the factory unchanged.
        /// </summary>
        IEnumerable<IFlowVertex> GetSelectedVertices()
        {
            // Iterates over a copy of the vertex collection, so changes to the flow's vertices
            // while the result is being enumerated do not disturb this loop. Each new enumeration
            // takes a fresh copy.
            foreach (IFlowVertex currentFlowVertex in new List<IFlowVertex>(m_Flow.Vertices))
                if (currentFlowVertex.IsSelected)
                    yield return currentFlowVertex;
        }

        void HandleViewSelectAllVerticesClicked(object sender, EventArgs e)
        {
            // Unlike the other items, this change does not pass through the undoable command
            // executor.
            m_Flow.SelectAllVertices();
        }
    }
}
