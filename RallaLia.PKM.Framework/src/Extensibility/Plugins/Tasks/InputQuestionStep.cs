namespace RallaLia.PKM.Framework.Extensibility.Plugins.Tasks
{
	using System;
	using System.Drawing;
	using RallaLia.Extensibility.KnowledgeObject;
	using RallaLia.Extensibility.KnowledgeObject.Tasks;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Framework.Resources.Strings;

	/// <summary>
	/// Input question step
	/// </summary>
	public class InputQuestionStep : TaskStepBase
	{
		#region Constants

		/// <summary>
		/// The step type string.
		/// </summary>
		public static readonly string InputQuestionStepType = "InputQuestion";
		/// <summary>
		/// This is an embedded-resource name. Renaming the image file or its folder breaks the
		/// lookup.
		/// </summary>
		private static readonly string InputQuestionIconResourcePath = "RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Input_Question.Short_Answer_Question.png";

		#endregion

		#region Data members

		private string m_Question;
		private string m_Answer;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the question content.
		/// </summary>
		public string Question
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

				// Null is rejected, but an empty question is allowed.
				Precondition.ArgumentNotNull(value, "value");
				m_Question = value;
			}
		}

		/// <summary>
		/// Gets or sets the answer content.
		/// </summary>
		public string Answer
		{
			get
			{
				if (m_IsDisposed)
				{
					throw new ObjectDisposedException(string.Empty);
				}

				return m_Answer;
			}
			set
			{
				if (m_IsDisposed)
				{
					throw new ObjectDisposedException(string.Empty);
				}

				Precondition.ArgumentNotNull(value, "value");
				m_Answer = value;
			}
		}

		#endregion

		#region Overriden Properties

		/// <summary>
		/// Gets an image icon for this type of step.
		/// </summary>
		/// <seealso cref="TaskStepBase.Icon"/>
		public override Image Icon
		{
			get
			{
				if (m_IsDisposed)
				{
					throw new ObjectDisposedException(string.Empty);
				}

				return GetEmbeddedImage(InputQuestionIconResourcePath);
			}
		}

		/// <summary>
		/// Gets the present participle form of this step type.
		/// </summary>
		/// <seealso cref="TaskStepBase.Verb"/>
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

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="InputQuestionStep"/> class.
		/// </summary>
		/// <param name="context">The knowledge object context where this step applies.</param>
		public InputQuestionStep(IKnowledgeObjectContext context)
			: base(context)
		{
			// This runs after the base constructor, so it only matters if the base can leave the
			// object disposed.
			if (m_IsDisposed)
			{
				throw new ObjectDisposedException(string.Empty);
			}

			m_StepType = InputQuestionStepType;
		}

		/// <summary>
		/// Used only by Clone. It chains to the public constructor so the step type is set before
		/// the text is copied.
		/// </summary>
		private InputQuestionStep(IKnowledgeObjectContext context, string question, string answer)
			: this(context)
		{
			Precondition.ArgumentNotNull(question, "question");
			Precondition.ArgumentNotNull(answer, "answer");
			m_Question = question;
			m_Answer = answer;
		}

		
		#endregion

		#region Overridden Methods

		/// <summary>
		/// Makes a copy of this object.
		/// </summary>
		/// <returns>A copy of this object.</returns>
		public override ITaskStep Clone()
		{
			if (m_IsDisposed)
			{
				throw new ObjectDisposedException(string.Empty);
			}
			Precondition.ObjectNotNull(m_Context, "m_Context");
			// Reading through the properties means a disposed step throws here rather than being
			// cloned. CloneProperties then copies the base-class state onto the copy.
			ITaskStep imageStep = new InputQuestionStep(m_Context, Question, Answer);
			CloneProperties(imageStep);
			return imageStep;
		}

		#endregion
	}
}
