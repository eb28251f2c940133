using RallaLia.Extensibility.Events;
using System;

namespace RallaLia.PKM.Flows.Common
{
    /// <summary>
    /// Values for the current manipulation mode of the flow frame. This in turn changes the state of the flow visualization.
    /// </summary>
    public enum CurrentFlowManipulationState
    {
        /// <summary>
        /// Each state is tied to a fixed number, so casts and stored values depend on these numbers
        /// staying the same.
        /// </summary>
        Unavailable = 0,
        Inactive = 1,
        Active = 2,
        // The names the producer's controllers and tools give the same states.
        None = Unavailable,
        Editing = Active,
        PaletteAndPath = Active,
        FlowManipulation = Active
    }

    /// <summary>
    /// Supplies information about flow manipulation state for a flow frame.
    /// </summary>
    public interface IFlowManipulationState
    {
        /// <summary>
        /// Gets the current flow manipulation state.
        /// </summary>
        CurrentFlowManipulationState Current { get; }

        /// <summary>
        /// Enters the flow manipulation state.
        /// </summary>
        void Enter();

        /// <summary>
        /// Exits the flow manipulation state.
        /// </summary>
        void Exit();

        /// <summary>
        /// Occurs when the flow manipulation state changes.
        /// </summary>
        event EventHandler<EventArgs<CurrentFlowManipulationState, CurrentFlowManipulationState>> CurrentChanged;
    }
}
