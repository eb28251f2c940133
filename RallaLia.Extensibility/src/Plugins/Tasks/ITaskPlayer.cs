using System;
using System.Collections.ObjectModel;

using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// Provides the basic task play mechanism expected of a task player.
    /// </summary>
    public interface ITaskPlayer : IDisposable
    {
        /// <summary>
        /// CurrentTask and CurrentTaskStep describe what is playing now.
        /// </summary>
        ITask CurrentTask { get; }
        ITaskStep CurrentTaskStep { get; }
        /// <summary>
        /// CurrentStepIndex is the index of the current step within CurrentTask and is settable.
        /// </summary>
        int CurrentStepIndex { get; set;}

        /// <summary>
        /// Gets a list of all steps in the currently playing 
        /// as to whether they're currently being performed,
        /// failed perform, or have already performed.
        /// </summary>
        ReadOnlyCollection<StepCompletionState> StepsProgress { get; }

        /// <summary>
        /// Determines whether animations should be shown or just skipped from beginning to end
        /// </summary>
        bool ShowAnimations { get; set;}

        /// <summary>
        /// Occurs when the complete task has been finished.
        /// </summary>
        event TaskEventHandler TaskCompleted;

        /// <summary>
        /// Occurs when a new task step has begun being performed
        /// </summary>
        event TaskStepEventHandler TaskStepStarted;

        /// <summary>
        /// Occurs when a task step has failed to meet its criteria.
        /// </summary>
        event TaskStepEventHandler TaskStepFailed;

        /// <summary>
        /// Occurs when a task step has met its criteria
        /// </summary>
        event TaskStepEventHandler TaskStepOperationSucceeded;

        /// <summary>
        /// Occurs when a task step operation has not met its criteria
        /// </summary>
        event TaskStepEventHandler TaskStepOperationUnsucceeded;

        /// <summary>
        /// Occurs when a task step has completed
        /// </summary>
        event EventHandler TaskStepCompleted;

        /// <summary>
        /// Occurs when a task has been stopped before completion.
        /// </summary>
        event TaskEventHandler TaskStopped;

        /// <summary>
        /// Occurs when a task step action has completed
        /// </summary>
        event TaskStepEventHandler TaskStepActionCompleted;

        /// <summary>
        /// Occurs when a task step action has failed but the task player
        /// is allowing the task to proceed beyond
        /// </summary>
        event TaskStepEventHandler TaskStepProceededOnFailure;

        /// <summary>
        /// Occurs right before performing a step action
        /// </summary>
        event TaskStepEventHandler TaskStepBeforeStartActionStarted;
        /// <summary>
        /// Starts the playing of a specified task at step zero.
        /// </summary>
        /// <param name="task">The task to perform</param>
        void Play(ITask task);

        /// <summary>
        /// Starts the playing of a specified task at specified step.
        /// </summary>
        /// <param name="task">The task to perform</param>
        /// <param name="startStep">The index of the step at which to start playing the task</param>
        /// <param name="jump">Is called for jumping to a specific step, as opposed to performing through the steps</param>
        void Play(ITask task, int startStep, bool jump);
        
        /// <summary>
        /// Starts the playing of a specified task at specified step.
        /// </summary>
        /// <param name="task">The task to perform</param>
        /// <param name="startStep">The index of the step at which to start playing the task</param>
        void Play(ITask task, int startStep);

        /// <summary>
        /// Gets a copy of the task player state
        /// </summary>
        object GetTaskState ();

        /// <summary>
        /// Pauses the playing of a task
        /// </summary>
        object Pause();

        /// <summary>
        /// Resumes the playing of a given task at a given step
        /// </summary>
        /// <param name="fullRestore"> Determines whether a full state  should be restored.
        /// A partial restore is useful if the restored state will be used to play its corresponding
        /// step from the beginning as opposed to continuing from where it had been paused
        /// </param>
        void Resume(ITask task, int stepIndex, object taskPlayerState, bool fullRestore);

        /// <summary>
        /// Stops the animation of a task step
        /// </summary>
        void Stop();
    }

    /// <summary>
    /// Represents a delegate for task event handling.
    /// </summary>
    public delegate void TaskEventHandler(object sender, ITask task);
}
