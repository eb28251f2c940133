/*
 * A viewer plugin that plays task steps of the type it names. It reports failure, operation
 * results and completion through events, and can stop, suspend and resume.
 */
namespace RallaLia.Viewer.Extensibility.Tasks
{
	using System;
	using RallaLia.Extensibility.KnowledgeObject.Tasks;
	
	public interface ITaskStepPlayer : IViewerPlugin
	{
		string StepType { get; }
		ITaskStep CurrentStep { get; }
	
		event TaskStepPlayerEventHandler StepFailed;
		event TaskStepPlayerEventHandler StepOperationSucceeded;
		event TaskStepPlayerEventHandler StepOperationUnsucceeded;
		event EventHandler StepCompleted;
	
		void PlayStep(ITaskStep step);
		void Stop();
		void Suspend();
		void Resume();
	}
}
