/*
 * Completes an inline feedback action at once. Before that, if the multiple-choice question dialog
 * is showing the action's step, it marks that step as attempted and chooses whether feedback
 * covers all answers or only the selected ones. The dialog controller is reached through the
 * viewer host's task controller. The host must therefore be an IViewerHost whose viewer's
 * TaskController is a TaskController.
 */
using System;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Mobilizer.API.Tasks;
using RallaLia.Viewer.Extensibility;

namespace RallaLia.PKM.Mobilizer.UserInterface.Tasks.ActionPlayers
{
	/// <summary>
	/// Plays the inline feedback of a failed multiple-choice question: the question counts as attempted, so
	/// that the question's player, starting the step again, keeps the learner's answers and shows the feedback
	/// of the chosen answers (or of all answers) in the question's window.
	/// </summary>
	public class InlineFeedbackActionPlayer : PluginBase, ITaskActionPlayer
	{
		public event TaskActionEventHandler ActionCompleted;

		public event TaskActionEventHandler BlockingOperationCompleted;

		private IHost m_Host;

		public string ActionType
		{
			get { return InlineFeedbackAction.InlineFeedbackActionType; }
		}

		public override void Initialize(IHost host)
		{
			Precondition.ArgumentNotNull(host, "host");
			m_Host = host;
		}

		public void PerformAction(ITaskAction action)
		{
			PerformAction(action, null);
		}

		public void PerformAction(ITaskAction action, RallaLia.Extensibility.Plugin.Tasks.IStepPerformableState stepPerformableState)
		{
			Precondition.ArgumentNotNull(action, "action");
			Precondition.Check(action is InlineFeedbackAction, "Invalid action");
			Precondition.ObjectNotNull(m_Host, "m_Host");

			MultipleChoiceQuestionDialogController controller =
				((TaskController)((IViewerHost)m_Host).Viewer.TaskController).TaskManager.DialogController;
			// When the dialog holds another step, nothing is changed, yet the action still
			// completes below.
			if (controller.Step == action.Step)
			{
				controller.StepCompletionState = QuestionCompletionState.Attempted;
				controller.FeedbackMode = ((InlineFeedbackAction)action).AllAnswers
					? RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.InlineFeedbackMode.All
					: RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.InlineFeedbackMode.OnlySelected;
			}

			// Both events fire synchronously inside PerformAction, the blocking one first;
			// stepPerformableState is not used.
			if (BlockingOperationCompleted != null)
			{
				BlockingOperationCompleted(this, action);
			}
			if (ActionCompleted != null)
			{
				ActionCompleted(this, action);
			}
		}

		public RallaLia.Extensibility.KnowledgeObject.Animations.IKeyFrame GetFinalState(ITaskAction action)
		{
			return null;
		}

		/// <summary>
		/// There is nothing to stop, because the action finishes before PerformAction returns.
		/// </summary>
		public void Stop()
		{
		}

		public ITaskActionPlayerState GetCurrentState()
		{
			// There is no state to resume, since this player never leaves an action in progress.
			return null;
		}

		public void ResumeAction(ITaskActionPlayerState playerState)
		{
		}

		public void Dispose()
		{
			m_Host = null;
		}
	}
}
