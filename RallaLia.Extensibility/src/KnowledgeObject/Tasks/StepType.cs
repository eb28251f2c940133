/*
 * Whether a step detaches or attaches parts; Detach is zero, so it is the default.
 */
using System;

namespace RallaLia.Extensibility.KnowledgeObject.Tasks
{
	[Serializable]
	public enum StepType
	{
		Detach,
		Attach
	}
}
