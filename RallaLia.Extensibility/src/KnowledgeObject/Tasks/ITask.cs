using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.Plugins.Tasks;

namespace RallaLia.Extensibility.KnowledgeObject.Tasks
{
	/// <summary>
	/// Defines the value for the final completion level of the task when all steps have been complete but the initial
	/// Parts Bin has not been emptied. 
	/// </summary>
      public enum TaskStepCompletionRequiredOption
	{
		/// <summary>
		/// The learner can advance to the next task when the last step in the list has been completed.
		/// </summary>
		TheLastStep,

		/// <summary>
		/// The learner can advance to the next task when all steps have been completed.
		/// </summary>
		AllSteps,

		// Names other parts use for the options above: the task ends on the last listed step
		// (024 TaskPlayer waits for every step unless the option is None), or waits for all
		// steps (019 TaskDataLoader sets Disabled for legacy tasks that could not end early).
		LastStep = TheLastStep,
		None = TheLastStep,
		Disabled = AllSteps
	}

	/// <summary>
	/// A guided task: its ordered steps, start state and parts-bin setup. IComparable goes with
	/// Order.
	/// </summary>
	public interface ITask : IAcceptTaskActionVisitors, IDisposable, IComparable
	{
	    /// <summary>
	    /// Indicates the name value given by the end user has been changed.
	    /// </summary>
	    event EventHandler NameChanged;

	    /// <summary>
	    /// Indicates that a task property has changed
	    /// </summary>
	    event EventHandler TaskPropertyChange;

	    /// <summary>
	    /// Indicates that a step property already in the steps list has changed
	    /// </summary>
	    event EventHandler StepPropertyChange;

	    /// <summary>
	    /// Indicates that the initial number of parts displayed in the parts bin has changed.
	    /// </summary>
	    event EventHandler InitialPartsBinWidthChanged;

        /// <summary>
        /// Indicates that the <see cref="CompleteStepsInAnyOrder"/> property has changed.
        /// </summary>
        event EventHandler<EventArgs<bool>> CompleteStepsInAnyOrderChanged;

        /// <summary>
        /// Indicates that the <see cref="AllowUsersToRedoSteps"/> has changed.
        /// </summary>
        event EventHandler<EventArgs<bool>> AllowUsersToRedoStepsChanged;

        /// <summary>
        /// Unlike most other IDs here, this one is settable.
        /// </summary>
        string ID { get; set; }
		string Name { get; set; }
		string Description { get; set; }
        IStepCollection StepList { get; }
		/// <summary>
		/// The scene at the start of the task; each step has its own start state too.
		/// </summary>
		IKeyFrame StartState { get; set; }
        ICollection<ITaskPartsBinData> InitialPartsBinState { get; set; }
	    IEnumerable<string> InitialLockedAssemblies { get; set; }
	    uint Order { get; set; }
	    /// <summary>
	    /// Read-only because it is derived from the task's content.
	    /// </summary>
	    bool UsesPartsBin { get; }
	    bool ScreenTipsVisible { get; set; }
	    bool PartsBinScreenTipsVisible { get; set; }
        bool CompleteStepsInAnyOrder { get; set; }
	    bool AllowUsersToRedoSteps { get; set; }

		/// <summary>
		/// Gets and sets the value of the setting defining when this task can be considered "complete".
		/// </summary>
		TaskStepCompletionRequiredOption FinishTaskWhenLastListedStepCompleted { get; set; }

		/// <summary>
		/// The initial number of parts to display in a parts bin if the task uses one.  This
		/// value must be specified such that it can be customized to individual mouse configurations 
		/// such that manipulation of the cartoon part is not retarted by too many mouse tracking events.
		/// This can be calculated based on resolution and mouse driver on each machine learning units
		/// are played on.
		/// </summary>
	    int InitialPartsBinWidth { get; set; }

		/// <summary>
		/// Keep a copy of StepList as StepPlaylist so that players can randomize the ordering, contents of the plaulist.
		/// It also allow us to record back the "true" step completion order in the task history.
		/// </summary>
		IStepCollection StepPlaylist { get; }

		/// <summary>
		/// A task that is randomized allows us to map the index in the playlist to its original place in StepList
		/// so that we can display back the true step sequence index in the steplist . 
		/// </summary>
		/// <param name="stepIndex">Index of a certain step in the playlist</param>
		/// <returns>The "true" index of the same step in StepList</returns>
		int GetStepPlaylistIndex(int stepIndex);

        /// <summary>
        /// Indicates if animated constraints can automatically attached parts when passed within a certain tolerance
        /// to the position the part was in at the start of the animation.
        /// </summary>
        bool IsAutomaticPartAttachmentAllowed { get; set; }

        /// <summary>
        /// The overload with an index inserts at that position instead of appending.
        /// </summary>
        void AddStep(ITaskStep step);
	    void AddStep(ITaskStep step, int index);
        void RemoveStep(ITaskStep step);
		void ClearSteps();
		/// <summary>
		/// Settable count linked to failures.
		/// </summary>
		int LevelOfFailures { get; set; }
		ITask Clone();

        /// <summary>
        /// Retargets go-to references from oldStep to newStep, for example after a step is
        /// replaced.
        /// </summary>
        void SwitchGoToActionReference(ITaskStep oldStep, ITaskStep newStep);

        /// <summary>
        /// Indicate whether or not to re-arrange the order of the steps in the original playlist will be played linearly
        /// or randomly.
        /// </summary>
        bool RandomizeStepOrder { get; set; }

        /// <summary>
        /// Indicate how many steps in the playlist to be displayed. If any numbers of RandomlyPickedSteps
        /// is set to zero, it means all the steps. 
        /// </summary>
        int NumberOfStepsToDisplay { get; set; }
    }
}
