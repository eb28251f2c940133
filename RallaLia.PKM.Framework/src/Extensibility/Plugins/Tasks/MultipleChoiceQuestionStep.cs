/*
 * Defines the multiple-choice task step: a question, an ordered list of answers, and the dialog
 * layout settings saved with it. Every public member throws ObjectDisposedException once the base
 * reports the step disposed. The correct answers are not stored apart; CorrectAnswerIndices works
 * them out from each answer's Checked flag, so the order of Answers is what the dialog controller
 * compares against. Clone builds a separate step with copied question and answers.
 */
namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
	#region Using Directives

	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using RallaLia.Extensibility.KnowledgeObject;
	using RallaLia.Extensibility.KnowledgeObject.Tasks;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Framework.Resources.Strings;
	using IMultipleChoiceAnswer = RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.IMultipleChoiceAnswer;
	using IMultipleChoiceQuestion = RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep.IMultipleChoiceQuestion;

	#endregion

	public class MultipleChoiceQuestionStep : TaskStepBase
	{
		public static readonly string MultipleChoiceQuestionStepType = "MultipleChoiceQuestion";
		private static readonly string MultipleChoiceQuestionIconResourcePath = typeof(MultipleChoiceQuestionStep).Namespace + ".Multiple_Choice_Question.Multiple_Choice_Question.png";
		/// <summary>
		/// Default dialog size is 393 by 402 and default splitter distance is 116, used until the
		/// loader or a setter replaces them.
		/// </summary>
		private static readonly Size DefaultDialogSize = new Size(393, 402);
		private static readonly int DefaultSplitterDistance = 116;
		private static readonly bool DefaultEnsureCorrectNumberSelected = true;

		private bool m_EnsureCorrectNumberSelected = DefaultEnsureCorrectNumberSelected;
		private Size m_DialogSize = DefaultDialogSize;
		private int m_DialogSplitterDistance = DefaultSplitterDistance;

		private IMultipleChoiceQuestion m_Question = new MultipleChoiceQuestion();
		private List<IMultipleChoiceAnswer> m_Answers = new List<IMultipleChoiceAnswer>();

		public List<IMultipleChoiceAnswer> Answers
		{
			get
			{
				if (m_IsDisposed)
				{
					throw new ObjectDisposedException(string.Empty);
				}
				return m_Answers;
			}

			set
			{
				if (m_IsDisposed)
				{
					throw new ObjectDisposedException(string.Empty);
				}
				Precondition.ArgumentNotNull(value, "value");
				m_Answers = value;
			}
		}
		public IMultipleChoiceQuestion Question
		{
			get
			{
				if (m_IsDisposed)
				{
					throw new ObjectDisposedException(string.Empty);
				}
				return m_Question;
			}
			set
			{
				if (m_IsDisposed)
				{
					throw new ObjectDisposedException(string.Empty);
				}
				Precondition.ArgumentNotNull(value, "value");
				m_Question = value;
			}
		}
		public bool EnsureCorrectNumberSelected
		{
			get
			{
				if (m_IsDisposed)
				{
					throw new ObjectDisposedException(string.Empty);
				}
				return m_EnsureCorrectNumberSelected;
			}
			set
			{
				if (m_IsDisposed)
				{
					throw new ObjectDisposedException(string.Empty);
				}
				m_EnsureCorrectNumberSelected = value;
			}
		}
		public Size DialogSize
		{
			get
			{
				if (m_IsDisposed)
				{
					throw new ObjectDisposedException(string.Empty);
				}
				return m_DialogSize;
			}
			set
			{
				if (m_IsDisposed)
				{
					throw new ObjectDisposedException(string.Empty);
				}
				// Only Size.Empty (0 by 0) is rejected; other sizes, such as a width of zero with
				// a nonzero height, are accepted.
				Precondition.Argument(value != Size.Empty, "Size is empty");
				m_DialogSize = value;
			}
		}
		public int DialogSplitterDistance
		{
			get
			{
				if (m_IsDisposed)
				{
					throw new ObjectDisposedException(string.Empty);
				}
				return m_DialogSplitterDistance;
			}
			set
			{
				if (m_IsDisposed)
				{
					throw new ObjectDisposedException(string.Empty);
				}
				Precondition.ArgumentRange(value >= 0, "value < 0");
				m_DialogSplitterDistance = value;
			}
		}
		/// <summary>
		/// Builds a new list on every call from the positions of the checked answers. For example,
		/// answers flagged false, true, true give [1, 2], and no checked answers give an empty
		/// list. Each entry is cast to MultipleChoiceAnswer as it is read.
		/// </summary>
		public IList<int> CorrectAnswerIndices
		{
			get
			{
				if (m_IsDisposed)
				{
					throw new ObjectDisposedException(string.Empty);
				}
				int index = 0;
				List<int> correctIndices = new List<int>();

				foreach (MultipleChoiceAnswer answer in m_Answers)
				{
					if (answer.Checked)
					{
						correctIndices.Add(index);
					}
					index++;
				}

				return correctIndices;
			}
		}
		public override Image Icon
		{
			get
			{
				if (m_IsDisposed)
				{
					throw new ObjectDisposedException(string.Empty);
				}
				// Reads the embedded PNG resource anew on every access.
				return GetEmbeddedImage(MultipleChoiceQuestionIconResourcePath);
			}
		}

		public override string Verb
		{
			get
			{
				if (m_IsDisposed)
				{
					throw new ObjectDisposedException(string.Empty);
				}
				return StringsResources.QuestionStepVerb;
			}
		}

		public MultipleChoiceQuestionStep(IKnowledgeObjectContext context)
			: base(context)
		{
			if (m_IsDisposed)
			{
				throw new ObjectDisposedException(string.Empty);
			}
			m_StepType = MultipleChoiceQuestionStepType;
		}

		/// <summary>
		/// The question and each answer are copied through their ICloneable Clone, so both must
		/// implement it. The new answers are added to the clone's own fresh list, so the two steps
		/// do not share a list. Base-class properties are copied last through CloneProperties.
		/// </summary>
		public override ITaskStep Clone()
		{
			if (m_IsDisposed)
			{
				throw new ObjectDisposedException(string.Empty);
			}
			Precondition.ObjectNotNull(m_Context, "m_Context");

			MultipleChoiceQuestionStep clone = new MultipleChoiceQuestionStep(m_Context);
			clone.EnsureCorrectNumberSelected = this.EnsureCorrectNumberSelected;
			clone.DialogSize = this.DialogSize;
			clone.DialogSplitterDistance = this.DialogSplitterDistance;
			clone.Question = (IMultipleChoiceQuestion)((ICloneable)this.Question).Clone();

			for (int i = 0; i < this.Answers.Count; i++)
			{
				clone.Answers.Add((IMultipleChoiceAnswer)((ICloneable)this.Answers[i]).Clone());
			}
			CloneProperties(clone);

			return clone;
		}
	}
}
