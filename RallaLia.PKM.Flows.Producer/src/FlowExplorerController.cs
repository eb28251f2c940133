/*
 * Keeps a flow explorer view and a flow manager in step in both directions. Manager events
 * (current flow changed, created, deleted, renamed, visibility changed) update the view, and view
 * events (create, delete, select, rename, context menu) call into the manager. Deletes go through
 * an undoable command executor. At most one container scope, built for a flow and its context
 * menu, is held at a time. The constructor subscribes to both sides and fills the view, and
 * Dispose empties the view, releases the scope and removes every subscription.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.Producer;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.Flows.Common;
using RallaLia.PKM.Flows.Producer.Commands;
using RallaLia.PKM.Flows.Producer.ViewModels;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Producer
{
    /// <summary>
    /// Lives from construction to Dispose, and must be disposed so the manager and the view stop
    /// calling back into it.
    /// </summary>
    public sealed class FlowExplorerController : IDisposable
    {
        /// <summary>
        /// These are injected collaborators, fixed after construction; Dispose only unsubscribes
        /// from them and never disposes them.
        /// </summary>
        private readonly IFlowManager m_FlowManager;
        private readonly IFlowManipulationState m_FlowManipulationState;
        private readonly IUndoableCommandExecutor m_UndoableCommandExecutor;
        private readonly IDeleteFlowCommandFactory m_DeleteFlowCommandFactory;
        private readonly IContainerScopeFactory<IFlow, IFlowContextMenuView> m_FlowAndFlowContextMenuContainerScopeFactory;
        private readonly IFlowExplorerView m_FlowExplorerView;

        /// <summary>
        /// Holds the scope for the most recently opened flow context menu, or null. It is replaced
        /// when another menu opens and released when the current flow changes or on Dispose.
        /// </summary>
        private IContainerInstance m_FlowAndFlowContextMenuContainerScope;

        /// <summary>
        /// All arguments are null-checked before anything is stored or subscribed. featureFlags is
        /// read only inside PopulateAndEnableView and is not kept, so later flag changes do not
        /// reach the view.
        /// </summary>
        public FlowExplorerController(IFlowManager flowManager, IFlowManipulationState flowManipulationState, IUndoableCommandExecutor undoableCommandExecutor, IDeleteFlowCommandFactory deleteFlowCommandFactory, IContainerScopeFactory<IFlow, IFlowContextMenuView> flowAndFlowContextMenuContainerScopeFactory, IFeatureFlags featureFlags, IFlowExplorerView flowExplorerView)
        {
            Precondition.ArgumentNotNull(flowManager, "flowManager");
            Precondition.ArgumentNotNull(flowManipulationState, "flowManipulationState");
            Precondition.ArgumentNotNull(undoableCommandExecutor, "undoableCommandExecutor");
            Precondition.ArgumentNotNull(deleteFlowCommandFactory, "deleteFlowCommandFactory");
            Precondition.ArgumentNotNull(flowAndFlowContextMenuContainerScopeFactory, "flowAndFlowContextMenuContainerScopeFactory");
            Precondition.ArgumentNotNull(featureFlags, "featureFlags");
            Precondition.ArgumentNotNull(flowExplorerView, "flowExplorerView");

            m_FlowManager = flowManager;
            m_FlowManipulationState = flowManipulationState;
            m_UndoableCommandExecutor = undoableCommandExecutor;
            m_DeleteFlowCommandFactory = deleteFlowCommandFactory;
            m_FlowAndFlowContextMenuContainerScopeFactory = flowAndFlowContextMenuContainerScopeFactory;
            m_FlowExplorerView = flowExplorerView;

            // Listen to changes in the flow manager
            m_FlowManager.CurrentFlowChanged += HandleManagerCurrentFlowChanged;
            m_FlowManager.FlowCreated += HandleManagerFlowCreated;
            m_FlowManager.FlowDeleted += HandleManagerFlowDeleted;
            m_FlowManager.FlowRenamed += HandleManagerFlowRenamed;
            m_FlowManager.FlowVisibleChanged += HandleManagerFlowVisibleChanged;

            // Listen to events in the view
            m_FlowExplorerView.CreateFlowClicked += HandleViewCreateFlowClicked;
            m_FlowExplorerView.DeleteCurrentFlowClicked += HandleViewDeleteCurrentFlowClicked;
            m_FlowExplorerView.SelectedFlowChanged += HandleViewSelectedFlowChanged;
            m_FlowExplorerView.FlowContextMenuOpening += HandleViewFlowContextMenuOpening;
            m_FlowExplorerView.FlowRenamed += HandleViewFlowRenamed;

            // The view is filled and enabled only after both sets of handlers are attached.
            PopulateAndEnableView(featureFlags);
        }

        #region IDisposable

        /// <summary>
        /// The view is disabled and cleared before the handlers are removed. The scope release is
        /// null-guarded, so that step does nothing when no context menu was opened.
        /// </summary>
        public void Dispose()
        {
            DisableAndDepopulateView();
            DisposeAnyFlowAndFlowContextMenuContainerScope();

            // Stop listening to changes in the flow manager
            m_FlowManager.CurrentFlowChanged -= HandleManagerCurrentFlowChanged;
            m_FlowManager.FlowCreated -= HandleManagerFlowCreated;
            m_FlowManager.FlowDeleted -= HandleManagerFlowDeleted;
            m_FlowManager.FlowRenamed -= HandleManagerFlowRenamed;
            m_FlowManager.FlowVisibleChanged -= HandleManagerFlowVisibleChanged;

            // Stop listening to events in the view
            m_FlowExplorerView.CreateFlowClicked -= HandleViewCreateFlowClicked;
            m_FlowExplorerView.DeleteCurrentFlowClicked -= HandleViewDeleteCurrentFlowClicked;
            m_FlowExplorerView.SelectedFlowChanged -= HandleViewSelectedFlowChanged;
            m_FlowExplorerView.FlowContextMenuOpening -= HandleViewFlowContextMenuOpening;
            m_FlowExplorerView.FlowRenamed -= HandleViewFlowRenamed;
        }

        #endregion

        #region Utilities

        private void PopulateAndEnableView(IFeatureFlags featureFlags)
        {
            // Entries are keyed by flow Id; Dictionary.Add throws ArgumentException if the manager
            // lists two flows with the same Id.
            Dictionary<Guid, FlowViewModel> flows = new Dictionary<Guid, FlowViewModel>();
            foreach (IFlow flow in m_FlowManager.Flows)
            {
                flows.Add(flow.Id, new FlowViewModel(flow.Name, flow.Visible));
            }

            m_FlowExplorerView.SetFlows(flows);

            m_FlowExplorerView.InlineRenameEnabled = !featureFlags.IsFree; // this is False for Free builds

            // DeleteCurrentFlowEnabled is not set here; it changes only when the manager raises
            // CurrentFlowChanged.
            m_FlowExplorerView.Enabled = true;
        }

        private void DisableAndDepopulateView()
        {
            // All three switches are turned off, not just Enabled, so no delete or inline rename
            // stays available on the emptied view.
            m_FlowExplorerView.Enabled = false;
            m_FlowExplorerView.DeleteCurrentFlowEnabled = false;
            m_FlowExplorerView.InlineRenameEnabled = false;
            m_FlowExplorerView.ClearFlows();
        }

        private void DisposeAnyFlowAndFlowContextMenuContainerScope()
        {
            if (m_FlowAndFlowContextMenuContainerScope != null)
            {
                m_FlowAndFlowContextMenuContainerScope.Dispose();
                m_FlowAndFlowContextMenuContainerScope = null;
            }
        }

        #endregion

        #region FlowManager Event Handlers

        /// <summary>
        /// Only Value2 is read. The menu scope was built for a particular flow, so it is released
        /// whenever the current flow changes.
        /// </summary>
        private void HandleManagerCurrentFlowChanged(object sender, EventArgs<IFlow, IFlow> e)
        {
            DisposeAnyFlowAndFlowContextMenuContainerScope();

            IFlow currentFlow = e.Value2;

            // A null current flow gives SelectFlow(null) and disables delete. A non-null one
            // selects its Id and enables delete.
            Guid? id = (currentFlow != null) ? currentFlow.Id : (Guid?)null;
            m_FlowExplorerView.SelectFlow(id);

            bool deleteEnabled = currentFlow != null;
            m_FlowExplorerView.DeleteCurrentFlowEnabled = deleteEnabled;
        }

        private void HandleManagerFlowCreated(object sender, EventArgs<IFlow> e)
        {
            IFlow flow = e.Value;

            // The new flow is added, then selected and revealed, so it ends up both selected and
            // revealed in the view.
            m_FlowExplorerView.AddFlow(flow.Id, new FlowViewModel(flow.Name, flow.Visible));
            m_FlowExplorerView.SelectFlow(flow.Id);
            m_FlowExplorerView.Reveal();
        }

        private void HandleManagerFlowDeleted(object sender, EventArgs<Guid> e)
        {
            // Only the Id arrives here, so removal needs no flow object.
            m_FlowExplorerView.RemoveFlow(e.Value);
        }

        private void HandleManagerFlowRenamed(object sender, EventArgs<IFlow> e)
        {
            IFlow flow = e.Value;
            m_FlowExplorerView.SetFlowName(flow.Id, flow.Name);
        }

        private void HandleManagerFlowVisibleChanged(object sender, EventArgs<IFlow> e)
        {
            IFlow flow = e.Value;
            m_FlowExplorerView.SetFlowVisible(flow.Id, flow.Visible);
        }

        #endregion

        #region FlowExplorerView Event Handlers

        /// <summary>
        /// Enter runs only after CreateFlow returns. If CreateFlow throws, the manipulation state
        /// is never entered.
        /// </summary>
        private void HandleViewCreateFlowClicked(object sender, EventArgs e)
        {
            m_FlowManager.CreateFlow();

            m_FlowManipulationState.Enter();
        }

        private void HandleViewDeleteCurrentFlowClicked(object sender, EventArgs e)
        {
            // The target is the manager's current flow, not anything the view reports. If
            // CanDeleteFlow refuses, the click is dropped without any feedback.
            IFlow currentFlow = m_FlowManager.CurrentFlow;
            if (!m_FlowManager.CanDeleteFlow(currentFlow))
            {
                return;
            }

            // The command runs through the undoable executor. This handler never touches the view;
            // the row disappears only when the manager raises FlowDeleted.
            m_UndoableCommandExecutor.Execute(m_DeleteFlowCommandFactory.Create(m_FlowManager, currentFlow));
        }

        private void HandleViewSelectedFlowChanged(object sender, EventArgs<Guid?> e)
        {
            Guid? id = e.Value;
            // A null id clears the manager's current flow. An id the manager cannot find makes
            // GetFlowFromManager throw instead of setting CurrentFlow to null.
            m_FlowManager.CurrentFlow = !id.HasValue ? null : GetFlowFromManager(id.Value);
        }

        /// <summary>
        /// Never returns null: either Find yields a flow or InvalidOperationException is thrown, so
        /// callers can use the result directly.
        /// </summary>
        private IFlow GetFlowFromManager(Guid id)
        {
            IFlow flow = m_FlowManager.Find(id);
            if (flow != null)
            {
                return flow;
            }

            throw new InvalidOperationException("GetFlowFromManager did not find the requested flow, suggesting that the Flow Explorer controller/view pair has somehow reached an invalid state before this call.");
        }

        private void HandleViewFlowContextMenuOpening(object sender, EventArgs<Guid, IFlowContextMenuView> e)
        {
            Guid id = e.Value1;
            // The flow is looked up first, so an unknown id throws before the existing scope is
            // released or replaced.
            IFlow flow = GetFlowFromManager(id);

            IFlowContextMenuView menu = e.Value2;

            // The old scope is released before the new one is created, keeping at most one alive
            // at a time.
            DisposeAnyFlowAndFlowContextMenuContainerScope();
            m_FlowAndFlowContextMenuContainerScope = m_FlowAndFlowContextMenuContainerScopeFactory.CreateScope(flow, menu);

            // The controller is resolved from the new scope, so it is built for this flow and
            // menu, and its rename requests are routed back to the view's inline rename.
            IFlowContextMenuController controller = m_FlowAndFlowContextMenuContainerScope.Resolve<IFlowContextMenuController>();
            controller.RenameRequested += HandleFlowContextMenuRenameRequested;
        }

        private void HandleFlowContextMenuRenameRequested(object sender, EventArgs e)
        {
            // We'll always rename the flow currently shown in the FlowExplorerView because the context menu was presumably constructed based
            // on this information; by design, the Controller does NOT maintain this state information.
            m_FlowExplorerView.StartRename();
        }

        /// <summary>
        /// The name from the view is assigned to the flow unchanged; this handler does no empty or
        /// duplicate check and does not update the view itself.
        /// </summary>
        private void HandleViewFlowRenamed(object sender, EventArgs<Guid, string> e)
        {
            Guid id = e.Value1;
            string name = e.Value2;

            IFlow flow = GetFlowFromManager(id);
            flow.Name = name;
        }

        #endregion
    }
}
