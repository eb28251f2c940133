using System;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.Producer;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Common;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Flows
{
    /// <summary>
    /// Represents a flow manipulation state guard that protects PKM from entering the flow
    /// manipulation state with incompatible feature flags, closing established feature flag
    /// compliance exception windows, and displaying a message to that effect.
    /// </summary>
    /// <remarks>
    /// To correctly guard out-of-compliance scenarios, clients should not allow feature flags
    /// to change while this type is in use.
    /// </remarks>
    internal class FeatureFlaggedFlowManipulationStateGuard : IDisposable
    {
        /// <summary>
        /// Instantiates a <see cref="FeatureFlaggedFlowManipulationStateGuard"/> for the
        /// specified flow manipulation state and feature flags.
        /// </summary>
        /// <param name="flowManipulationState">
        /// The value to assign to the <see cref="m_FlowManipulationState"/> member.
        /// </param>
        /// <param name="featureFlags">
        /// The value to assign to the <see cref="m_FeatureFlags"/> member.
        /// </param>
        public FeatureFlaggedFlowManipulationStateGuard(
            IFlowManipulationState flowManipulationState, IFeatureFlags featureFlags)
        {
            Precondition.ArgumentNotNull(flowManipulationState, "flowManipulationState");
            Precondition.ArgumentNotNull(featureFlags, "featureFlags");

            m_FlowManipulationState = flowManipulationState;
            m_FeatureFlags = featureFlags;
            // The handler stays subscribed until Dispose; the flags are read on each change, which
            // is why they must not change while the guard is in use.
            m_FlowManipulationState.CurrentChanged +=
                HandleFlowManipulationStateCurrentChanged;
        }

        /// <summary>
        /// Handles changes to the current flow manipulation state.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">The event arguments.</param>
        /// <exception cref="System.InvalidOperationException">
        /// If the current feature flags indicate that we cannot enter the flow manipulation state.
        /// </exception>
        private void HandleFlowManipulationStateCurrentChanged(
            object sender, EventArgs<CurrentFlowManipulationState, CurrentFlowManipulationState> e)
        {
            // Value2 is the new state; a free edition is pushed back out of flow manipulation
            // before the exception is thrown, so the state is not left active.
            if (e.Value2 == CurrentFlowManipulationState.FlowManipulation && m_FeatureFlags.IsFree)
            {
                m_FlowManipulationState.Exit();
                throw new InvalidOperationException(
                    "Cannot activate flow manipulation given current feature flags.");
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes of resources held by the flow manipulation state guard.
        /// </summary>
        public void Dispose()
        {
            m_FlowManipulationState.CurrentChanged -= HandleFlowManipulationStateCurrentChanged;
        }

        #endregion

        /// <summary>
        /// The realizer flow manipulation state guarded.
        /// </summary>
        private readonly IFlowManipulationState m_FlowManipulationState;

        /// <summary>
        /// The feature flags used to determine whether we can guard the flow manipulation state.
        /// </summary>
        private readonly IFeatureFlags m_FeatureFlags;
    }
}
