using RallaLia.Extensibility.KnowledgeObject.Animations;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine
{
    /// <summary>
    /// Command class that represents a command that will be invoked by a key frame.
    /// </summary>
    public class Command : ICommand
    {
        private readonly IEvent m_Event;
        private readonly IEventArgument m_EventArguments;

        /// <summary>
        /// Command constructor.
        /// </summary>
        /// <param name="commandEvent">event associated with the command</param>
        /// <param name="commandEventArguments">arguments associated with the command</param>
        public Command(IEvent commandEvent, IEventArgument commandEventArguments)
        {
            // Only the event is required; the arguments may be null and are passed to the event as
            // they are.
            Precondition.Check(commandEvent != null, "commandEvent cannot equal null");
            
            m_Event = commandEvent;
            m_EventArguments = commandEventArguments;

            Postcondition.Check(m_Event != null, "m_Event cannot be null");
        }

        #region ICommand Members

        /// <summary>
        /// Method to execute the command.
        /// </summary>
        public void Invoke()
        {
            Invariant.Check(m_Event != null, "m_Event cannot be null");

            // The command itself is passed as the sender, so handlers receive this Command rather
            // than the key frame.
            m_Event.Invoke(this, m_EventArguments);
        }

        #endregion

    }
}
