using System;
using System.Collections.Generic;
using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.Plugins.Tasks;

namespace RallaLia.Extensibility.KnowledgeObject.Tasks
{

	/// <summary>
	/// One step of a task, with its actions, start and end states, and parts-bin states.
	/// </summary>
	public interface ITaskStep : IAcceptTaskActionVisitors, IDisposable
	{
        /// <summary>
        /// Indicates the name value given by the end user has been changed.
        /// </summary>
        event EventHandler NameChanged;

        /// <summary>
        /// Indicates any values that can be set via an editor have been updated.
        /// </summary>
        event EventHandler TaskStepUpdated;

        /// <summary>
        /// Indicates a task step action has been updated.
        /// </summary>
        event EventHandler TaskStepActionUpdated;
		
		/// <summary>
		/// StepType is the key used to pick a step loader and saver in ITaskDataManager.
		/// </summary>
		string StepType { get; }
		bool IsUsingPartsBin { get; }
		string Instruction { get; set;}

		string Name { get; set;}
		IHierarchyNodeCollection Parts { get; set; }
		ITaskAction StartAction { get; set; }
		ITaskAction SuccessAction { get; set; }
		/// <summary>
		/// Several failure actions, but only one success action.
		/// </summary>
		List<ITaskAction> FailureActions { get; set; }
		IKeyFrame StartState { get; set;}
		IKeyFrame EndState { get; set;}
        ICollection<ITaskPartsBinData> EndPartsBinState { get; set; }
        ICollection<ITaskPartsBinData> StartPartsBinState { get; set; }
		ITaskStep Clone();
		Image Icon { get; }
		string LearnerResponse { get; set; }
		string Verb { get; }
		/// <summary>
		/// Check this before using a stored step.
		/// </summary>
		bool IsDisposed { get; }
	    /// <summary>
	    /// Read-only and kept apart from EndState.
	    /// </summary>
	    IKeyFrame FinalState { get; }
	    IEnumerable<string> LockedAssemblies { get; set; }

        /// <summary>
        /// The duration, in seconds, of the automatic animation used to place the constrained part.
        /// </summary>
        double AutomaticAnimationDuration { get; set; }
    }
}
