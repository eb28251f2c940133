using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using System.Collections.Generic;

namespace RallaLia.Extensibility.KnowledgeObject.Tasks
{
    /// <summary>
    /// This interface should be implemented by any code that wishes to act as a CreationProvider meaing
    /// that they can create and return a new ITaskStep for inclusion in a task.  This interface defines the mechanism 
    /// that should be used to manage creation of such data objects and how they are associated with
    /// capabilities being exposed by plugins.
    /// 
    /// This interface would handle information about a general set of properties required by the code
    /// that actually creates the task step as well as the way that the ITaskStepCreator would retain
    /// information about the ITask step.
    /// </summary>
    public interface ITaskStepCreator : IPlugin, System.IDisposable
    {
        /// <summary>
        /// Builds a step from the given start and end states, plus the start and end parts-bin
        /// contents.
        /// </summary>
        ITaskStep CreateStep(IKeyFrame startState, IKeyFrame endState, ICollection<ITaskPartsBinData> startPartsBinState, ICollection<ITaskPartsBinData> endPartsBinState);
    }
}
