/*
 * Derives a three-valued state from the flow manager's current flow and the InFlowManipulationMode
 * flag in the context's CurrentState. CurrentChanged is raised, with the old and new values, only
 * when that result changes. Enter and Exit edit the flag and then re-evaluate. The context and
 * flow-manager events also re-evaluate, so flag or flow changes made elsewhere are tracked too.
 * Dispose detaches those two handlers.
 */
using System;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Core.Utilities;

namespace RallaLia.PKM.Flows.Common
{
    /// <summary>
    /// Flow manipulation is the context's flow tool (InFlowManipulationMode): Active while that
    /// tool is on, Inactive while it is off, Unavailable while the flow manager has no current
    /// flow. Entering replaces any other tool; losing the current flow leaves the tool.
    /// </summary>
    public sealed class FlowManipulationState : IFlowManipulationState, IDisposable
    {
        private readonly IKnowledgeObjectContext m_Context;
        private readonly IFlowManager m_FlowManager;
        private CurrentFlowManipulationState m_Current;

        public FlowManipulationState(IKnowledgeObjectContext context, IFlowManager flowManager)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(flowManager, "flowManager");

            m_Context = context;
            m_FlowManager = flowManager;
            // The starting value is computed directly, without raising CurrentChanged.
            m_Current = Evaluate();
            m_Context.CurrentStateChanged += HandleContextCurrentStateChanged;
            m_FlowManager.CurrentFlowChanged += HandleCurrentFlowChanged;
        }

        public CurrentFlowManipulationState Current
        {
            get { return m_Current; }
        }

        /// <summary>
        /// Does nothing while Unavailable.
        /// </summary>
        public void Enter()
        {
            if (m_Current == CurrentFlowManipulationState.Unavailable) return;
            // Clears every bit in KnowledgeObjectContextState.Tools and sets
            // InFlowManipulationMode, leaving any bits outside Tools unchanged.
            m_Context.CurrentState = (m_Context.CurrentState & ~KnowledgeObjectContextState.Tools) | KnowledgeObjectContextState.InFlowManipulationMode;
            // If setting CurrentState has already raised CurrentStateChanged and updated, this
            // Update finds no change, so CurrentChanged is raised only once.
            Update();
        }

        public void Exit()
        {
            // The test skips the write to CurrentState when the flag is already clear.
            if ((m_Context.CurrentState & KnowledgeObjectContextState.InFlowManipulationMode) != 0)
            {
                m_Context.CurrentState &= ~KnowledgeObjectContextState.InFlowManipulationMode;
            }
            Update();
        }

        public event EventHandler<EventArgs<CurrentFlowManipulationState, CurrentFlowManipulationState>> CurrentChanged;

        public void Dispose()
        {
            m_Context.CurrentStateChanged -= HandleContextCurrentStateChanged;
            m_FlowManager.CurrentFlowChanged -= HandleCurrentFlowChanged;
        }

        private CurrentFlowManipulationState Evaluate()
        {
            // Unavailable takes precedence: with no current flow the mode flag is ignored.
            if (m_FlowManager.CurrentFlow == null) return CurrentFlowManipulationState.Unavailable;
            return (m_Context.CurrentState & KnowledgeObjectContextState.InFlowManipulationMode) != 0
                ? CurrentFlowManipulationState.Active
                : CurrentFlowManipulationState.Inactive;
        }

        private void Update()
        {
            CurrentFlowManipulationState old = m_Current;
            m_Current = Evaluate();
            if (old != m_Current)
            {
                Event.Raise(this, CurrentChanged, old, m_Current);
            }
        }

        private void HandleContextCurrentStateChanged(object sender, EventArgs<KnowledgeObjectContextState, KnowledgeObjectContextState> e)
        {
            Update();
        }

        private void HandleCurrentFlowChanged(object sender, EventArgs<IFlow, IFlow> e)
        {
            // A null Value2 is handled as losing the current flow, and then the tool flag is
            // cleared.
            if (e.Value2 == null)
            {
                Exit();
            }
            // Update also runs when a flow is gained, moving Unavailable to Active or Inactive
            // depending on the flag.
            Update();
        }
    }
}
