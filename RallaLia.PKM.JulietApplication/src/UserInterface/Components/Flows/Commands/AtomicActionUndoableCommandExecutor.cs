using System;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.UndoActions;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Producer.Commands;
using Action=RallaLia.Extensibility.Action;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Flows.Commands
{
    /// <summary>
    /// Represents an <see cref="IUndoableCommandExecutor"/> that performs the execution of
    /// an undoable command as an atomic action with its undo action.
    /// </summary>
    internal class AtomicActionUndoableCommandExecutor : IUndoableCommandExecutor
    {
        /// <summary>
        /// Instantiates an <see cref="AtomicActionUndoableCommandExecutor"/> for the specified session.
        /// </summary>
        /// <param name="session">The value to assign to the <see cref="m_Session"/> member.</param>
        /// <exception cref="System.ArgumentNullException">If session is null.</exception>
        public AtomicActionUndoableCommandExecutor(ISession session)
        {
            Precondition.ArgumentNotNull(session, "session");

            m_Session = session;
        }

        /// <summary>
        /// Executes the atomic action that encapsulates the execution of the specified
        /// undoable command using an undo stack containing the atomic action that the
        /// session obtains from the undo/redo feature.
        /// </summary>
        /// <param name="undoableCommand">The undoable command to execute.</param>
        /// <exception cref="System.ArgumentNullException">If undoableCommand is null.</exception>
        public void Execute(IUndoableCommand undoableCommand)
        {
            Precondition.ArgumentNotNull(undoableCommand, "undoableCommand");

            // The command runs before anything reaches the undo stack, so if Execute throws or
            // returns no undo action, nothing is pushed and the stack never holds an action that
            // cannot be rolled back.
            AtomicAction atomicAction = new AtomicAction(undoableCommand);

            // Commit is called here directly rather than by the undo stack; the stack only
            // receives an action that has already been committed.
            atomicAction.Commit();

            IUndoStack undoStack = m_Session.UndoRedoStack;

            // The session's undo stack is read only after the command has run, so a null stack is
            // reported after the change has already been applied.
            Precondition.ObjectNotNull(undoStack, "undoStack");

            undoStack.Push(atomicAction);
        }

        /// <summary>
        /// Represents an <see cref="IAtomicAction"/> that performs an undoable action.
        /// </summary>
        private class AtomicAction : IAtomicAction
        {
            /// <summary>
            /// Instantiates an <see cref="AtomicAction"/> from the specified undoable command.
            /// </summary>
            /// <param name="undoableCommand">The value to assign to the <see cref="m_UndoableCommand"/> member.</param>
            /// <exception cref="System.ArgumentNullException">If undoableCommand is null.</exception>
            public AtomicAction(IUndoableCommand undoableCommand)
            {
                Precondition.ArgumentNotNull(undoableCommand, "undoableCommand");

                m_UndoableCommand = undoableCommand;
            }

            /// <summary>
            /// If this atomic action can be executed (i.e. <see cref="Commit"/> can be invoked),
            /// true; otherwise, false.
            /// </summary>
            /// <value>
            /// True if this atomic action can be executed; otherwise, false.
            /// </value>
            public bool CanCommit
            {
                get
                {
                    // The undo action doubles as the state flag: null means not yet run or already
                    // rolled back, and non-null means committed and undoable.
                    return m_UndoAction == null;
                }
            }

            /// <summary>
            /// If this atomic action can be rolled back (i.e. <see cref="Rollback"/> can be invoked),
            /// true; otherwise, false.
            /// </summary>
            /// <value>
            /// True if this atomic action can be rolled back; otherwise, false.
            /// </value>
            public bool CanRollback
            {
                get
                {
                    return !CanCommit;
                }
            }

            /// <summary>
            /// Gets a description of this atomic action.
            /// </summary>
            /// <value>
            /// The description used in a user interface element that names the action,
            /// such as a command or a drop-down list.
            /// </value>
            public string Description
            {
                get
                {
                    return m_UndoableCommand.Description;
                }
            }

            /// <summary>
            /// Commits (i.e. executes) this atomic action.
            /// </summary>
            public void Commit()
            {
                // Redo calls Commit again, which re-executes the command and replaces the undo
                // action with the new one it returns.
                m_UndoAction = m_UndoableCommand.Execute();

                // A command that returns no undo action fails here, so CanRollback is never true
                // with a null undo action.
                Postcondition.ObjectNotNull(m_UndoAction, "m_UndoAction");
            }

            /// <summary>
            /// Rolls back (i.e. undoes) this atomic action.
            /// </summary>
            public void Rollback()
            {
                try
                {
                    m_UndoAction();
                }
                finally
                {
                    // The undo action is cleared even when it throws, so after a failed undo the
                    // action reports CanCommit rather than offering to roll back again.
                    m_UndoAction = null;
                }
            }

            /// <summary>
            /// The undoable command to execute and undo.
            /// </summary>
            private readonly IUndoableCommand m_UndoableCommand;

            /// <summary>
            /// The undo action returned from executing the undoable command.
            /// </summary>
            private Action m_UndoAction;
        }

        /// <summary>
        /// The session whose undo/redo feature executes this orchestrator's atomic action.
        /// </summary>
        private readonly ISession m_Session;
    }
}
