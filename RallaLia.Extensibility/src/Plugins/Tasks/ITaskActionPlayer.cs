using System;

using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.Plugin.Tasks;

namespace RallaLia.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// Handler signature for action events; the second argument is the action involved.
    /// </summary>
    public delegate void TaskActionEventHandler(object sender, ITaskAction action);

    /// <summary>
    /// With this interface, each task action can have its own way to play itself.
    /// </summary>
    public interface ITaskActionPlayer : IPlugin, IDisposable
    {
        /// <summary>
        /// The action type will be the unique key to match different task action player.
        /// </summary>
        string ActionType { get; }

        /// <summary>
        /// Used to notify the task player that the task action has completed.
        /// </summary>
        event TaskActionEventHandler ActionCompleted;

        /// <summary>
        /// Used to notify the task player that the task action, which is a blocking one,
        /// has completed. Only after receiving this notification, the task player is able
        /// to perform the next blocking action.
        /// </summary>
        event TaskActionEventHandler BlockingOperationCompleted;

        /// <summary>
        /// Used to start playing the specified task action.
        /// </summary>
        /// <param name="action">The task action instance.</param>
        void PerformAction(ITaskAction action);

        /// <summary>
        /// Performs the action starting from a saved step state instead of the current one.
        /// </summary>
        void PerformAction(ITaskAction action, IStepPerformableState state);

        /// <summary>
        /// The workspace key frame reached once the action finishes. This lets a step be jumped to
        /// without playing it.
        /// </summary>
        IKeyFrame GetFinalState(ITaskAction action);

        /// <summary>
        /// Stops an ongoing animation
        /// </summary>
        void Stop();

        /// <summary>
        /// GetCurrentState and ResumeAction are used together to pause an action and continue it
        /// later.
        /// </summary>
        ITaskActionPlayerState GetCurrentState();

        void ResumeAction(ITaskActionPlayerState playerState);
    }
}
