/*
 * Wraps one delegate that makes a change and returns the action that reverts it, under a fixed
 * description.
 */
namespace RallaLia.PKM.Flows.Producer.Commands
{
    using RallaLia.Extensibility;
    using RallaLia.PKM.Diagnostics;

    public class SingleUndoableCommand : IUndoableCommand
    {
        public SingleUndoableCommand(string description, Func<Action> doAndReturnUndoAction)
        {
            Precondition.ArgumentNotNull(description, "description");
            Precondition.ArgumentNotNull(doAndReturnUndoAction, "doAndReturnUndoAction");

            m_Description = description;
            m_DoAndReturnUndoAction = doAndReturnUndoAction;
        }

        public string Description
        {
            get { return m_Description; }
        }

        public Action Execute()
        {
            // The delegate runs on every call, so each execution, including a redo, repeats the
            // change and yields a new undo action.
            return m_DoAndReturnUndoAction();
        }

        private readonly string m_Description;
        private readonly Func<Action> m_DoAndReturnUndoAction;
    }
}
