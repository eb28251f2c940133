/*
 * Keeps the edit-path controls of a view in step with the flow manipulation state and turns their
 * clicks into Enter and Exit calls on that state. State changes arrive through CurrentChanged, and
 * their new value sets the EditPathEnabled and EditPathActive flags. Dispose first resets the view
 * as if no manipulation were possible and then detaches all three handlers.
 */
using System;
using RallaLia.Extensibility;
using RallaLia.Extensibility.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Common;

namespace RallaLia.PKM.Flows.Producer
{
    public sealed class FlowEditModeController : IDisposable
    {
        public FlowEditModeController(IFlowManipulationState flowManipulationState, IFlowEditModeView flowEditModeView)
        {
            Precondition.ArgumentNotNull(flowManipulationState, "flowManipulationState");
            Precondition.ArgumentNotNull(flowEditModeView, "flowEditModeView");

            m_FlowManipulationState = flowManipulationState;
            m_FlowEditModeView = flowEditModeView;

            m_FlowManipulationState.CurrentChanged += HandleManipulationStateCurrentChanged;
            m_FlowEditModeView.BeginEditPathClicked += HandleViewBeginEditPathClicked;
            m_FlowEditModeView.EndEditPathClicked += HandleViewEndEditPathClicked;
        }

        // IDisposable Members

        public void Dispose()
        {
            // This resets the view before unsubscribing, leaving the edit controls disabled and
            // inactive after disposal.
            UpdateViewForNewFlowManipulationState(CurrentFlowManipulationState.None);

            m_FlowManipulationState.CurrentChanged -= HandleManipulationStateCurrentChanged;
            m_FlowEditModeView.BeginEditPathClicked -= HandleViewBeginEditPathClicked;
            m_FlowEditModeView.EndEditPathClicked -= HandleViewEndEditPathClicked;
        }

        // Private Members

        private void HandleManipulationStateCurrentChanged(
            Object sender,
            EventArgs<CurrentFlowManipulationState, CurrentFlowManipulationState> e)
        {
            // Value2 is used as the new state and passed on as such.
            UpdateViewForNewFlowManipulationState(e.Value2);
        }

        private void UpdateViewForNewFlowManipulationState(CurrentFlowManipulationState newFlowManipulationState)
        {
            // None disables both flags, Editing sets both, and any other state enables the control
            // without marking it active.
            var editPathEnabled = newFlowManipulationState != CurrentFlowManipulationState.None;
            var editPathActive = newFlowManipulationState == CurrentFlowManipulationState.Editing;
            m_FlowEditModeView.EditPathEnabled = editPathEnabled;
            m_FlowEditModeView.EditPathActive = editPathActive;
        }

        private void HandleViewBeginEditPathClicked(Object sender, EventArgs e)
        {
            // Only asks the state to enter; the view flags change later, through CurrentChanged.
            m_FlowManipulationState.Enter();
        }

        private void HandleViewEndEditPathClicked(Object sender, EventArgs e)
        {
            // The view flags are not set here either; they also update through CurrentChanged.
            m_FlowManipulationState.Exit();
        }

        private readonly IFlowEditModeView m_FlowEditModeView;
        private readonly IFlowManipulationState m_FlowManipulationState;
    }
}
