using System;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.UndoRedo;

namespace RallaLia.PKM.Framework.Events
{
	public class SetUndoBeforeAction : IEvent
	{
		public class Arguments : IEventArgument
		{
			public class Values
			{
				private	UndoRedoType			m_UndoActionType;
				private	UndoableActionArgs	m_UndoableActionArguments;

				public UndoRedoType UndoActionType
				{
					get{ return m_UndoActionType; }
				}
				public UndoableActionArgs UndoableActionArguments
				{
					get{ return m_UndoableActionArguments; }
				}

				public Values(UndoRedoType undoActionType, UndoableActionArgs undoableActionArguments)
				{
					// A null action argument is rejected, so UndoableActionArguments is never
					// null.
					Precondition.Check(undoableActionArguments != null, "SetUndoBeforeAction: undoable action arguments not valid.");

					m_UndoActionType			=	undoActionType;
					m_UndoableActionArguments	=	undoableActionArguments;
				}
			}
            #region members
            private Values m_Values;
            #endregion
            #region constructors
            public Arguments(Values values)
			{
				// Not null-checked, so ValueObject may be null.
				m_Values = values;
			}
            #endregion
            #region properties
            object IEventArgument.ValueObject
			{
				get{ return ValueObject; }
			}
			public Values ValueObject
			{
				get{ return m_Values;}
			}
            #endregion
        }

		///<summary>
		///Method pointer delegate to current event.
		///</summary>
		///
		///<param name="sender">Object that raised the event</param>
		///<param name="arguments">Arguments for event.</param>
		///
		///<seealso cref="Arguments"/>
		public delegate void Delegate(object sender, Arguments arguments);

		private Delegate m_methodpointers;
        #region public methods
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				// Raising the event with no listeners does nothing.
				if (m_methodpointers != null)
				{
					// Subscribers run in the order they were added. An argument that is not
					// Arguments fails this cast.
					m_methodpointers(sender, (Arguments) arguments);
				}
			}
			catch (System.InvalidCastException)
			{
				// The rethrow keeps the stack trace, and it also covers cast failures inside
				// subscribers.
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}
		}
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// The cast fails for any other delegate type, and the chain is then unchanged.
				m_methodpointers += (SetUndoBeforeAction.Delegate)delegateObject;
			}
			catch (System.InvalidCastException)
			{
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}
		}
        
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if (m_methodpointers != null)
				{
					// Removes one instance of a delegate that was added more than once.
					m_methodpointers -= (SetUndoBeforeAction.Delegate)delegateObject;
				}
			}
			catch (System.InvalidCastException)
			{
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}
		}
        #endregion
    }
}
