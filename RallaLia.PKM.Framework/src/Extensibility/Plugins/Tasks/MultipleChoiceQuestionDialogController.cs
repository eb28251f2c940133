/*
 * Drives a multiple-choice question dialog for one step. It fills the dialog from the step's
 * question and answers, and reports modeless submit or stop through ShowModelessResult. Step and
 * Dialog must both be set before either show method is called. The Paused flag lets a dialog be
 * shown again without being refilled. PrepareDialog picks the answer feedback mode by comparing
 * the dialog's selected indices with the step's correct indices.
 */
namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using RallaLia.Extensibility.Events;
	using RallaLia.Extensibility.KnowledgeObject.Tasks;
	using RallaLia.PKM.Diagnostics;
	using StepContract = RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep;

	#endregion

	public class MultipleChoiceQuestionDialogController
	{
		private static readonly string DialogTitleFormat = "Step: {0}";

		private MultipleChoiceQuestionStep m_Step;
		private StepContract.IMultipleChoiceQuestionDialog m_Dialog;

		public event ShowModelessHandler ShowModelessResult;

		/// <summary>
		/// Setting a new step resets the completion state to Unattempted and clears Paused, so the
		/// next show refills the dialog from scratch.
		/// </summary>
		public MultipleChoiceQuestionStep Step
		{
			get
			{
				return m_Step;
			}

			set
			{
				Precondition.ArgumentNotNull(value, "Step");

				m_Step = value;
				StepCompletionState = QuestionCompletionState.Unattempted;
				Paused = false;
			}
		}

		public bool Paused { get; set; }
		public StepContract.InlineFeedbackMode FeedbackMode { get; set; }
		public QuestionCompletionState StepCompletionState { get; set; }
		/// <summary>
		/// Handlers are taken off the previous dialog before the new one is wired, so an old
		/// dialog's events no longer reach this controller.
		/// </summary>
		public StepContract.IMultipleChoiceQuestionDialog Dialog
		{
			get
			{
				return m_Dialog;
			}

			set
			{
				Precondition.ArgumentNotNull(value, "Dialog");

				if (m_Dialog != null)
				{
					m_Dialog.ShowModelessSubmitted -= OnShowModelessSubmitted;
					m_Dialog.ShowModelessStopTask -= OnShowModelessStopTask;
					m_Dialog.ShowInlineFeedbackChanged -= OnShowInlineFeedbackChanged;
				}

				m_Dialog = value;
				m_Dialog.ShowModelessSubmitted += OnShowModelessSubmitted;
				m_Dialog.ShowModelessStopTask += OnShowModelessStopTask;
				m_Dialog.ShowInlineFeedbackChanged += OnShowInlineFeedbackChanged;
			}
		}

		public delegate void ShowModelessHandler(DialogResult result);

		public MultipleChoiceQuestionDialogController()
		{
			this.StepCompletionState = QuestionCompletionState.Unattempted;
			this.FeedbackMode = StepContract.InlineFeedbackMode.None;
		}
		/// <summary>
		/// m_Step is set directly rather than through Step, so the state from the parameterless
		/// constructor is kept; the dialog goes through Dialog so its events get hooked.
		/// </summary>
		public MultipleChoiceQuestionDialogController(StepContract.IMultipleChoiceQuestionDialog dialog, MultipleChoiceQuestionStep step)
			: this()
		{
			Precondition.ArgumentNotNull(dialog, "dialog");
			Precondition.ArgumentNotNull(step, "step");

			m_Step = step;
			this.Dialog = dialog;
		}

		/// <summary>
		/// When Paused is set, PrepareDialog is skipped, so the dialog keeps its current contents
		/// and selections. Paused is then cleared, so a later show refills the dialog unless Paused
		/// is set again.
		/// </summary>
		public DialogResult ShowDialog(IWin32Window parent, StepContract.DialogDisplayMode mode)
		{
			Precondition.ArgumentNotNull(parent, "parent");
			Precondition.ObjectNotNull(m_Dialog, "Dialog");
			Precondition.ObjectNotNull(m_Step, "Step");

			if (!Paused)
			{
				PrepareDialog(mode);
			}

			Paused = false;

			return m_Dialog.ShowDialog(parent);
		}
		public void ShowModeless(IWin32Window parent, StepContract.DialogDisplayMode mode)
		{
			Precondition.ArgumentNotNull(parent, "Parent");
			Precondition.ObjectNotNull(m_Dialog, "Dialog");
			Precondition.ObjectNotNull(m_Step, "Step");

			if (!Paused)
			{
				PrepareDialog(mode);
			}

			Paused = false;

			m_Dialog.Show(parent);
		}

		/// <summary>
		/// The dialog's current selections are read before SetAnswers replaces the answers. Answer
		/// feedback is None for an unattempted step or a question preview; otherwise it shows
		/// Correct or Incorrect. Inline feedback is forced to None in question preview and
		/// otherwise follows FeedbackMode.
		/// </summary>
		private void PrepareDialog(StepContract.DialogDisplayMode mode)
		{
			m_Dialog.SetTitle(string.Format(DialogTitleFormat, m_Step.Name));
			m_Dialog.SetDisplayMode(mode);
			m_Dialog.SetQuestion(m_Step.Question);

			bool correct = IsUserSelectionCorrect(m_Dialog.AnsweredIndices, m_Step.CorrectAnswerIndices);

			StepContract.AnswerFeedbackMode answerMode = ((StepCompletionState == QuestionCompletionState.Unattempted) || (mode == StepContract.DialogDisplayMode.PreviewQuestion))
				? StepContract.AnswerFeedbackMode.None
				: (correct ? StepContract.AnswerFeedbackMode.Correct : StepContract.AnswerFeedbackMode.Incorrect);

			m_Dialog.SetAnswerFeedbackMode(answerMode);

			StepContract.InlineFeedbackMode inlineMode = (mode == StepContract.DialogDisplayMode.PreviewQuestion)
																	   ? StepContract.InlineFeedbackMode.None
																	   : FeedbackMode;

			m_Dialog.SetInlineFeedbackMode(inlineMode);

			// Answers are locked only in feedback preview, where they are shown but cannot be
			// changed (the dialog's second argument allows selection).
			bool disableAnswers = (mode == StepContract.DialogDisplayMode.PreviewFeedback);

			m_Dialog.SetAnswers(m_Step.Answers, !disableAnswers);
		}
		private void OnShowModelessSubmitted(object sender, EventArgs e)
		{
			if (ShowModelessResult != null)
			{
				ShowModelessResult(DialogResult.OK);
			}
		}
		private void OnShowModelessStopTask(object sender, EventArgs e)
		{
			if (ShowModelessResult != null)
			{
				ShowModelessResult(DialogResult.Abort);
			}
		}
		/// <summary>
		/// Toggling inline feedback switches between All and None, then reloads the answers with
		/// selection always enabled, even when the dialog was shown as a feedback preview.
		/// </summary>
		private void OnShowInlineFeedbackChanged(object sender, EventArgs<bool> e)
		{
			m_Dialog.SetInlineFeedbackMode(e.Value
										   ? StepContract.InlineFeedbackMode.All
										   : StepContract.InlineFeedbackMode.None);

			m_Dialog.SetAnswers(m_Step.Answers, true);
		}

		public bool IsUserSelectionCorrect(IList<int> answerKey)
		{
			return IsUserSelectionCorrect(m_Dialog.AnsweredIndices, answerKey);
		}
		/// <summary>
		/// The two lists must match in length and hold the same index at every position, so order
		/// matters. For example, [0, 2] against [0, 2] is correct, but [2, 0] against [0, 2] and
		/// [0] against [0, 2] are not.
		/// </summary>
		private bool IsUserSelectionCorrect(IList<int> answeredIndicies, IList<int> answerKey)
		{
			if (answeredIndicies.Count != answerKey.Count)
			{
				return false;
			}

			for (int index = 0; index < answeredIndicies.Count; index++)
			{
				if (answeredIndicies[index] != answerKey[index])
				{
					return false;
				}
			}

			return true;
		}
	}
}
