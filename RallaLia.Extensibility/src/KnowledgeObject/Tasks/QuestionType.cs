/*
 * Kinds of question; Input is another name for ShortAnswer.
 */
namespace RallaLia.Extensibility.KnowledgeObject.Tasks
{
	public enum QuestionType
	{
		MultipleChoice,
		ShortAnswer,
		Input = ShortAnswer
	}
}
