/*
 * Lets the user veto a flow deletion. While it is alive, it handles the manager's
 * CanDeleteFlowRequested event. It shows the view the flow together with the dependency paths that
 * lead to it, and cancels the request when the user does not confirm. Dispose detaches the
 * handler.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Producer.DependencyManagement;

namespace RallaLia.PKM.Flows.Producer
{
    public sealed class FlowDeletionConfirmationController : IDisposable
    {
        public FlowDeletionConfirmationController(
            IFlowManager flowManager,
            IDependencyPathFinder dependencyPathFinder,
            IFlowDeletionConfirmationView view)
        {
            Precondition.ArgumentNotNull(flowManager, "flowManager");
            Precondition.ArgumentNotNull(dependencyPathFinder, "dependencyPathFinder");
            Precondition.ArgumentNotNull(view, "view");

            m_FlowManager = flowManager;
            m_DependencyPathFinder = dependencyPathFinder;
            m_View = view;

            m_FlowManager.CanDeleteFlowRequested += HandleFlowManagerCanDeleteFlowRequested;
        }

        // IDisposable Members

        public void Dispose()
        {
            m_FlowManager.CanDeleteFlowRequested -= HandleFlowManagerCanDeleteFlowRequested;
        }

        // Private Members

        private void HandleFlowManagerCanDeleteFlowRequested(Object sender, RallaLia.Extensibility.Events.CancelEventArgs<IFlow> e)
        {
            var flow = e.Value;

            // The path finder runs on every request, before the view is shown, so the dialog
            // always lists the current dependents.
            if (!m_View.Confirm(flow, m_DependencyPathFinder.FindPathsTo(flow)))
            {
                // Cancel is only ever set to true and never cleared, so a veto from another
                // handler is kept.
                e.Cancel = true;
            }
        }

        private readonly IFlowManager m_FlowManager;
        private readonly IFlowDeletionConfirmationView m_View;
        private readonly IDependencyPathFinder m_DependencyPathFinder;
    }
}
