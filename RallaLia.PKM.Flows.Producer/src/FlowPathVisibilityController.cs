/*
 * Drives the current flow's path visibility from the manipulation state, showing the path only
 * while the state is PaletteAndPath. Before the manager switches flows, the outgoing flow's path
 * is hidden. After the switch, the incoming flow's path is set from the state at that moment, and
 * a state change reapplies the rule to whichever flow is current. Dispose hides the current path
 * before unsubscribing.
 */
namespace RallaLia.PKM.Flows.Producer
{
    using System;
    using RallaLia.Extensibility.Events;
    using RallaLia.Extensibility.KnowledgeObject.Flows;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Flows.Common;

    public sealed class FlowPathVisibilityController : IDisposable
    {
        private readonly IFlowManager m_FlowManager;
        private readonly IFlowManipulationState m_FlowManipulationState;
        
        public FlowPathVisibilityController(IFlowManager flowManager, IFlowManipulationState flowManipulationState)
        {
            Precondition.ArgumentNotNull(flowManager, "flowManager");
            Precondition.ArgumentNotNull(flowManipulationState, "flowManipulationState");
            
            this.m_FlowManager = flowManager;
            this.m_FlowManipulationState = flowManipulationState;

            this.m_FlowManager.CurrentFlowChanging += this.HandleManagerCurrentFlowChanging;
            this.m_FlowManager.CurrentFlowChanged += this.HandleManagerCurrentFlowChanged;
            this.m_FlowManipulationState.CurrentChanged += this.HandleManipulationStateCurrentChanged;
        }
        
        public void Dispose()
        {
            // The path is hidden before unsubscribing; a null current flow is skipped by
            // SetFlowPathVisibility.
            SetFlowPathVisibility(this.m_FlowManager.CurrentFlow, false);

            this.m_FlowManager.CurrentFlowChanging -= this.HandleManagerCurrentFlowChanging;
            this.m_FlowManager.CurrentFlowChanged -= this.HandleManagerCurrentFlowChanged;
            this.m_FlowManipulationState.CurrentChanged -= this.HandleManipulationStateCurrentChanged;
        }

        private void HandleManagerCurrentFlowChanging(object sender, EventArgs<IFlow, IFlow> e)
        {
            // Value1 is the outgoing flow; hiding it here means a flow that is no longer current
            // keeps no visible path.
            SetFlowPathVisibility(e.Value1, false);
        }

        private void HandleManagerCurrentFlowChanged(object sender, EventArgs<IFlow, IFlow> e)
        {
            CurrentFlowManipulationState flowManipulationState = this.m_FlowManipulationState.Current;
            // The state is read at the moment of the switch, since no state change event
            // accompanies a flow change.
            bool isPathVisible = (flowManipulationState == CurrentFlowManipulationState.PaletteAndPath);
            SetFlowPathVisibility(e.Value2, isPathVisible);
        }

        private void HandleManipulationStateCurrentChanged(object sender, EventArgs<CurrentFlowManipulationState, CurrentFlowManipulationState> e)
        {
            CurrentFlowManipulationState flowManipulationState = e.Value2;
            bool isPathVisible = (flowManipulationState == CurrentFlowManipulationState.PaletteAndPath);
            SetFlowPathVisibility(this.m_FlowManager.CurrentFlow, isPathVisible);
        }
        
        /// <summary>
        /// A null flow is ignored, which covers having no current flow and switching from or to
        /// none.
        /// </summary>
        private static void SetFlowPathVisibility(IFlow currentFlow, bool isPathVisible)
        {
            if (currentFlow != null)
            {
                currentFlow.IsPathVisible = isPathVisible;
            }
        }
    }
}
