/*
 * Contract for the component that runs the undoable commands passed to it.
 */
namespace RallaLia.PKM.Flows.Producer.Commands
{
	public interface IUndoableCommandExecutor
	{
		void Execute(IUndoableCommand undoableCommand);
	}
}
