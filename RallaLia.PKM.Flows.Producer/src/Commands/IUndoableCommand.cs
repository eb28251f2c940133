/*
 * A command with a text description, whose Execute runs it and returns an Action.
 */
using RallaLia.Extensibility;

namespace RallaLia.PKM.Flows.Producer.Commands
{
	public interface IUndoableCommand
	{
		string Description { get; }

		Action Execute();
	}
}
