/*
 * Keeps show and hide buttons in step with the visibility of the flow manager's current flow, and
 * sets that visibility when a button is clicked. A single VisibleChanged subscription follows the
 * current flow: the manager's change event removes it from the previous flow and adds it to the
 * new one. Dispose releases the subscriptions made in the constructor and disables both buttons.
 */
namespace RallaLia.PKM.Flows.Producer
{
    using System;
    using RallaLia.Extensibility.KnowledgeObject.Flows;
    using RallaLia.Extensibility.Events;

    public sealed class CurrentFlowVisibilityController : IDisposable
    {
        public CurrentFlowVisibilityController(IFlowManager flowManager, ICurrentFlowVisibilityView view)
        {
            m_FlowManager = flowManager;
            m_View = view;
            m_FlowManager.CurrentFlowChanged += HandleManagerCurrentFlowChanged;
            m_View.HideClicked += HandleViewHideClicked;
            m_View.ShowClicked += HandleViewShowClicked;
        }

        public void Dispose()
        {
            m_FlowManager.CurrentFlowChanged -= HandleManagerCurrentFlowChanged;
            // Only the current flow carries the VisibleChanged subscription, so it is the only
            // flow to unsubscribe from.
            var currentFlow = m_FlowManager.CurrentFlow;
            if (currentFlow != null)
            {
                currentFlow.VisibleChanged -= HandleCurrentFlowVisibleChanged;
            }
            m_View.HideClicked -= HandleViewHideClicked;
            m_View.ShowClicked -= HandleViewShowClicked;
            m_View.HideEnabled = false;
            m_View.ShowEnabled = false;
        }

        private void HandleManagerCurrentFlowChanged(object sender, EventArgs<IFlow, IFlow> e)
        {
            var previousCurrentFlow = e.Value1;
            if (previousCurrentFlow != null)
            {
                previousCurrentFlow.VisibleChanged -= HandleCurrentFlowVisibleChanged;
            }

            var currentFlow = e.Value2;
            // With no current flow there is nothing to show or hide, so both buttons are disabled.
            if (currentFlow == null)
            {
                m_View.ShowEnabled = false;
                m_View.HideEnabled = false;
            }
            else
            {
                // The view is set from the new flow's state before subscribing, because the event
                // reports only later changes.
                UpdateView(currentFlow.Visible);
                currentFlow.VisibleChanged += HandleCurrentFlowVisibleChanged;
            }
        }

        private void HandleCurrentFlowVisibleChanged(object sender, EventArgs<bool> e)
        {
            UpdateView(e.Value);
        }

        private void UpdateView(bool visible)
        {
            m_View.ShowEnabled = !visible;
            // The two buttons are always opposite: a visible flow enables only hide, a hidden one
            // enables only show.
            m_View.HideEnabled = visible;
        }

        private void HandleViewHideClicked(object sender, EventArgs e)
        {
            UpdateModel(false);
        }

        private void HandleViewShowClicked(object sender, EventArgs e)
        {
            UpdateModel(true);
        }

        private void UpdateModel(bool visible)
        {
            // This expects a current flow to be set. The controller disables both buttons whenever
            // the current flow becomes null.
            m_FlowManager.CurrentFlow.Visible = visible;
        }

        private readonly IFlowManager m_FlowManager;
        private readonly ICurrentFlowVisibilityView m_View;
    }
}
