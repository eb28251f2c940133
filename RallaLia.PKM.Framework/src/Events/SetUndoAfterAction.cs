/*
 * Passes an undo/redo action type and its undoable action arguments to listeners on a multicast
 * delegate. A caller builds Values, wraps it in Arguments and calls Invoke, while AddListener and
 * RemoveListener change which listeners Invoke reaches. Cast failures are caught and rethrown with
 * a bare throw, which keeps the original stack trace.
 */
using System;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.UndoRedo;

namespace RallaLia.PKM.Framework.Events 
{
	/// <summary>
	/// Summary description for SetUndoAfterAction.
	/// </summary>
	public class SetUndoAfterAction : IEvent 
	{
		public class Arguments : IEventArgument 
		{
			public class Values
			{
				private	UndoRedoType			m_UndoActionType;
				private	UndoableActionArgs	m_UndoableActionArguments;

				public UndoRedoType UndoActionType 
				{
					get { return m_UndoActionType; }
				}
				public UndoableActionArgs UndoableActionArguments 
				{
					get { return m_UndoableActionArguments; }
				}

				public Values(UndoRedoType undoActionType, UndoableActionArgs undoableActionArguments) 
				{
					// Only the arguments object is checked; the action type is stored as given.
					Precondition.Check(undoableActionArguments != null, "SetUndoAfterAction: undoable action arguments not valid.");

					m_UndoActionType			=	undoActionType;
					m_UndoableActionArguments	=	undoableActionArguments;
				}
			}
			private Values m_Values;

			public Arguments(Values values) 
			{
				// The Values reference is stored without a null check, so ValueObject can return
				// null.
				m_Values = values;
			}
			object IEventArgument.ValueObject 
			{
				get{ return ValueObject; }
			}
			public Values ValueObject
			{
				get{ return m_Values;}
			}
		}

		/// <seealso cref="Arguments"/>
		public delegate void Delegate(object sender, Arguments arguments);

		private Delegate m_methodpointers;

		public void Invoke(object sender, IEventArgument arguments)
		{
			try 
			{
				if (m_methodpointers != null)
				{
					// A wrong argument type, or an InvalidCastException from a listener, leaves
					// this method, and listeners after the failing one are not called.
					m_methodpointers(sender, (Arguments) arguments);
				}
			}
			catch (System.InvalidCastException)
			{
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}
		}
		public void AddListener(System.Delegate delegateObject) 
		{
			try 
			{
				m_methodpointers += (SetUndoAfterAction.Delegate)delegateObject;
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
				// When there are no listeners the guard skips the cast, so a delegate of the wrong
				// type passed at that time raises nothing.
				if (m_methodpointers != null)
				{
					m_methodpointers -= (SetUndoAfterAction.Delegate) delegateObject;
				}
			}
			catch (System.InvalidCastException)
			{
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}
		}
	}
}
