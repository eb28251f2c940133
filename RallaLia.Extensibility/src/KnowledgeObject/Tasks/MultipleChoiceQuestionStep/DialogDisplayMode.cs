using System;

namespace RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep
{
	/// <summary>
	/// Indicates the possible modes used to display the 
	/// </summary>
	[Serializable]
	public enum DialogDisplayMode
	{
		/// <summary>
		/// Let the user preview the question was well as see the correct feedback associated with a correct answer.
		/// </summary>
		Preview,

		/// <summary>
		/// Displays the question in a manner that is appropriate during task playback mode, but not user feedback
		/// is shown
		/// </summary>
		TaskPlayback,

		/// <summary>
		/// Displays the question in a manner that is both appropriate for task playback mode and gives immediate user
		/// feedback through inline dialog boxes.
		/// </summary>
		InlineFeedback,

		/// <summary>
		/// Lets the author preview the question alone: no answer is marked and no feedback is shown.
		/// </summary>
		PreviewQuestion,

		// Names other parts use for the modes above.
		PreviewFeedback = Preview,
		Initial = PreviewQuestion,
		ShowOnAllPages = TaskPlayback,
		AsSubmissionResponseSingleAnswer = InlineFeedback
    }

}
