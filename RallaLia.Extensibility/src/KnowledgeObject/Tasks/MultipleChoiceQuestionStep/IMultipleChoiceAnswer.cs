/*
 * One answer choice: its text, its feedback text and a checked flag; it can be cloned.
 */
using System;

namespace RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep
{
	public interface IMultipleChoiceAnswer : ICloneable
	{
		bool Checked { get; set; }
		string Text { get; set; }
		string FeedbackText { get; set; }
	}
}
