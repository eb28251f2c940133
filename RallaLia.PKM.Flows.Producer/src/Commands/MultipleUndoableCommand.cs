/*
 * Runs a list of undoable commands as one command under a single description.
 */
namespace RallaLia.PKM.Flows.Producer.Commands
{
    using System.Collections.Generic;
    using RallaLia.Extensibility;
    using RallaLia.PKM.Diagnostics;

    internal class MultipleUndoableCommand : IUndoableCommand
    {
        public MultipleUndoableCommand(string description, IEnumerable<IUndoableCommand> undoableCommands)
        {
            Precondition.ArgumentNotNull(description, "description");
            Precondition.ArgumentNotNull(undoableCommands, "undoableCommands");
            m_Description = description;
            // The commands are copied into a list, so the order the caller enumerates them in is
            // fixed at construction. A stack's last-in-first-out order is an example.
            m_UndoableCommands = new List<IUndoableCommand>(undoableCommands);
        }

        public string Description
        {
            get{return m_Description;}
        }

        public Action Execute()
        {
            // Undo actions are stacked so the returned action undoes in the reverse of execution
            // order; commands A then B are undone B then A. Each Execute call builds a new undo
            // action.
            var undoActions = new Stack<Action>();
            foreach (var undoableCommand in m_UndoableCommands)
            {
                undoActions.Push(undoableCommand.Execute());
            }

            return () =>
                {
                    foreach (var undoAction in undoActions)
                    {
                        undoAction();
                    }
                               };
        }

        private readonly string m_Description;
        private readonly List<IUndoableCommand> m_UndoableCommands;
    }
}
