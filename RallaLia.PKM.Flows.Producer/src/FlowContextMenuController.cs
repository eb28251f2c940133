/*
 * Connects one flow's context-menu view to the operations on that flow. Menu clicks go to the flow
 * manager (delete, duplicate, reverse), the undo executor, the manipulation state (edit path), the
 * flow's Visible property, or the RenameRequested event for outside handling. The enabled state of
 * Show and Hide mirrors the flow's visibility: it is set at construction and refreshed whenever
 * the flow reports VisibleChanged. The constructor subscribes to every view and flow event, and
 * Dispose removes the same handlers.
 */
using System;
using RallaLia.Extensibility;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Common;
using RallaLia.PKM.Flows.Core;
using RallaLia.PKM.Flows.Producer.Commands;

namespace RallaLia.PKM.Flows.Producer
{
    public sealed class FlowContextMenuController : IFlowContextMenuController, IDisposable
    {
        public FlowContextMenuController(
            IFlowManager flowManager,
            IFlowManipulationState flowManipulationState,
            IDuplicator<IFlow> flowDuplicator,
            IReverser<IFlow> flowReverser,
            IUndoableCommandExecutor undoableCommandExecutor,
            IDeleteFlowCommandFactory deleteFlowCommandFactory,
            IFlow flow,
            IFlowContextMenuView flowContextMenuView)
        {
            Precondition.ArgumentNotNull(flowManager, "flowManager");
            Precondition.ArgumentNotNull(flowManipulationState, "flowManipulationState");
            Precondition.ArgumentNotNull(flowDuplicator, "flowDuplicator");
            Precondition.ArgumentNotNull(flowReverser, "flowReverser");
            Precondition.ArgumentNotNull(undoableCommandExecutor, "undoableCommandExecutor");
            Precondition.ArgumentNotNull(deleteFlowCommandFactory, "deleteFlowCommandFactory");
            Precondition.ArgumentNotNull(flow, "flow");
            Precondition.ArgumentNotNull(flowContextMenuView, "flowContextMenuView");

            m_FlowManager = flowManager;
            m_FlowManipulationState = flowManipulationState;
            m_FlowDuplicator = flowDuplicator;
            m_FlowReverser = flowReverser;
            m_UndoableCommandExecutor = undoableCommandExecutor;
            m_DeleteFlowCommandFactory = deleteFlowCommandFactory;
            m_Flow = flow;
            m_FlowContextMenuView = flowContextMenuView;

            // Syncs Show/Hide to the current visibility before subscribing, because VisibleChanged
            // reports only later changes.
            UpdateViewForFlowVisibility(flow.Visible);
            SubscribeToEvents();
        }

        // IFlowContextMenuController Members

        public event EventHandler RenameRequested;

        /// <summary>
        /// Dispose disables show and hide and unsubscribes; not on the view's Closed, which Mono
        /// raises before the item's Click.
        /// </summary>
        public void Dispose()
        {
            m_FlowContextMenuView.ShowFlowEnabled = false;
            m_FlowContextMenuView.HideFlowEnabled = false;
            UnsubscribeFromEvents();
        }

        // Private Members

        private void UpdateViewForFlowVisibility(Boolean visible)
        {
            // Exactly one of the two items is enabled: a visible flow offers Hide, and a hidden
            // one offers Show.
            m_FlowContextMenuView.ShowFlowEnabled = !visible;
            m_FlowContextMenuView.HideFlowEnabled = visible;
        }

        private void SubscribeToEvents()
        {
            m_Flow.VisibleChanged += HandleFlowVisibleChanged;
            m_FlowContextMenuView.DeleteClicked += HandleViewDeleteClicked;
            m_FlowContextMenuView.DuplicateClicked += HandleViewDuplicateClicked;
            m_FlowContextMenuView.RenameClicked += HandleViewRenameClicked;
            m_FlowContextMenuView.ReverseClicked += HandleViewReverseClicked;
            m_FlowContextMenuView.ShowFlowClicked += HandleViewShowFlowClicked;
            m_FlowContextMenuView.HideFlowClicked += HandleViewHideFlowClicked;
            m_FlowContextMenuView.EditPathClicked += HandleViewEditPathClicked;
        }

        /// <summary>
        /// This must stay the mirror of SubscribeToEvents, or a disposed controller keeps reacting
        /// to the flow or view.
        /// </summary>
        private void UnsubscribeFromEvents()
        {
            m_Flow.VisibleChanged -= HandleFlowVisibleChanged;
            m_FlowContextMenuView.DeleteClicked -= HandleViewDeleteClicked;
            m_FlowContextMenuView.DuplicateClicked -= HandleViewDuplicateClicked;
            m_FlowContextMenuView.RenameClicked -= HandleViewRenameClicked;
            m_FlowContextMenuView.ReverseClicked -= HandleViewReverseClicked;
            m_FlowContextMenuView.ShowFlowClicked -= HandleViewShowFlowClicked;
            m_FlowContextMenuView.HideFlowClicked -= HandleViewHideFlowClicked;
            m_FlowContextMenuView.EditPathClicked -= HandleViewEditPathClicked;
        }

        private void HandleFlowVisibleChanged(Object sender, EventArgs<Boolean> e)
        {
            // The event's value is taken as the new visibility, so the menu never has to read the
            // flow again.
            UpdateViewForFlowVisibility(e.Value);
        }

        private void HandleViewDeleteClicked(Object sender, EventArgs e)
        {
            // Asks the manager first, and when it refuses, no command is created or executed at
            // all.
            if (!m_FlowManager.CanDeleteFlow(m_Flow))
            {
                return;
            }

            // Deletion goes through the undo executor as a command built for this manager and
            // flow, so it can be undone.
            m_UndoableCommandExecutor.Execute(m_DeleteFlowCommandFactory.Create(m_FlowManager, m_Flow));
        }

        private void HandleViewDuplicateClicked(Object sender, EventArgs e)
        {
            // The manager gets a delegate rather than a ready flow, so the copy of m_Flow is made
            // only when the manager invokes it.
            m_FlowManager.CreateFlow(() => m_FlowDuplicator.Duplicate(m_Flow));
        }

        private void HandleViewRenameClicked(Object sender, EventArgs e)
        {
            // Rename is not handled here; it is passed on to whoever subscribes to
            // RenameRequested.
            Core.Utilities.Event.Raise(this, RenameRequested);
        }

        /// <summary>
        /// Works like duplicate, but the delegate builds a reversed copy of m_Flow.
        /// </summary>
        private void HandleViewReverseClicked(Object sender, EventArgs e)
        {
            m_FlowManager.CreateFlow(() => m_FlowReverser.Reverse(m_Flow));
        }

        private void HandleViewShowFlowClicked(Object sender, EventArgs e)
        {
            // The menu is not updated here; it follows when the flow raises VisibleChanged.
            m_Flow.Visible = true;
        }

        private void HandleViewHideFlowClicked(Object sender, EventArgs e)
        {
            m_Flow.Visible = false;
        }

        private void HandleViewEditPathClicked(Object sender, EventArgs e)
        {
            // Enters path editing, the same call that FlowEditModeController makes for its begin
            // button.
            m_FlowManipulationState.Enter();
        }

        private readonly IFlowManager m_FlowManager;
        private readonly IFlowManipulationState m_FlowManipulationState;
        private readonly IDuplicator<IFlow> m_FlowDuplicator;
        private readonly IReverser<IFlow> m_FlowReverser;
        private readonly IUndoableCommandExecutor m_UndoableCommandExecutor;
        private readonly IDeleteFlowCommandFactory m_DeleteFlowCommandFactory;
        private readonly IFlow m_Flow;
        private readonly IFlowContextMenuView m_FlowContextMenuView;
    }
}
