using System;

namespace RallaLia.Extensibility.KnowledgeObject.Tasks
{
	/// <summary>
	/// Serializable because it is stored with task data.
	/// </summary>
	[Serializable]
	public enum StepStateType
	{
		StartState,
		EndState,

		// Names other parts use for the states above.
		Start = StartState,
		TaskStart = StartState,
		End = EndState
	}
}
