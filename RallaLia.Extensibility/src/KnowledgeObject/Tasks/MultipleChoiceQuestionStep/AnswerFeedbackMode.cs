/*
 * Feedback shown for an answer; None is zero, so it is the default value.
 */
using System;

namespace RallaLia.Extensibility.KnowledgeObject.Tasks.MultipleChoiceQuestionStep
{
	[Serializable]
    public enum AnswerFeedbackMode
    {
        None = 0,
        Incorrect,
        Correct
    }
}
