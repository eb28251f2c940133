/*
 * Passes a knowledge object context with a new and an old state to subscribed handlers. It uses
 * the same Values layout as ContextStateChanged but is a separate event type, so handlers
 * subscribe to each one independently. AddListener and RemoveListener maintain one multicast
 * delegate, and Invoke casts the argument to this event's own Arguments type before calling it. A
 * ContextStateChanged.Arguments object is a different type, so passing it here fails the cast once
 * a handler is registered, and the InvalidCastException is rethrown.
 */
#region Directives
using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement;
#endregion

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Event indicating that the state of a knowledge object context changes.
	/// </summary>
	/// <remarks>
	/// <p>The <see cref="ContextStateChanging"/> event carries the event arguments 
	/// of <see cref="ContextStateChanging.Arguments"/> type.
	/// </p>
	/// </remarks>
	[Serializable]
	public class ContextStateChanging : IEvent
	{
		#region IEvent Implementation

		#region Invoke

		public void Invoke(Object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
					m_MethodPointers(sender, (Arguments)arguments);
			}
			catch (System.InvalidCastException)
			{
				throw;
			}
		}
		#endregion

		#region AddListener
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// The cast requires this class's own Delegate type. A ContextStateChanged.Delegate
				// with the same signature still fails, because distinct delegate types are not
				// interchangeable.
				m_MethodPointers += (Delegate)delegateObject;
			}
			catch (System.InvalidCastException)
			{
				throw;
			}
		}
		#endregion

		#region RemoveListener

		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// The null check means an empty list skips the cast entirely, so removal from
					// an empty event never throws.
					m_MethodPointers -= (Delegate)(delegateObject);
				}
			}
			catch (System.InvalidCastException)
			{
				throw;
			}
		}
		#endregion
		#endregion

		#region Delegate and Arguments
		#region Delegate
		/// <summary>
		/// See <see cref="Framework.Events.ContextStateChanging"/>
		/// </summary>
		public delegate void Delegate(Object sender, Arguments arguments);
        
		#endregion
        
		#region Arguments
        
		/// <summary>
		/// Class Arguments
		/// </summary>
		public class Arguments : IEventArgument
		{
			#region Constructors
			/// <summary>
			/// Class Constructor
			/// </summary>
			/// <param name="values"></param>
			public Arguments(Values values)
			{
				m_Values = values;
			}
			#endregion

			#region Interface Implementation

			#region Get Event Values

		    object IEventArgument.ValueObject { get { return ValueObject; } }

		    public Values ValueObject { get { return m_Values; } }

		    #endregion

			#endregion
			#region Values
            
			/// <summary>
			/// Class Values
			/// </summary>
			public class Values
			{
				#region Constructors

				/// <summary>
				/// Class Constructor
				/// </summary>
				/// <param name="context"></param>
				/// <param name="newState"></param>
				/// <param name="oldState"></param>
				public Values(KnowledgeObjectContext context, KnowledgeObjectContextState newState, KnowledgeObjectContextState oldState)
				{
					m_Context = context;
					// The new state comes before the old state in the parameter list. Both share
					// one enum type, so the compiler cannot catch a swapped call.
					m_NewState = newState;
					m_OldState = oldState;
				}
				#endregion

				#region References

				public KnowledgeObjectContext Context
				{
					get { return m_Context; }
				}

				public KnowledgeObjectContextState OldState
				{
					get { return m_OldState; }
				}

				public KnowledgeObjectContextState NewState
				{
					get { return m_NewState; }
				}
				#endregion


				#region Private Fields
				private KnowledgeObjectContext m_Context = null;
				private KnowledgeObjectContextState m_NewState;
				private KnowledgeObjectContextState m_OldState;
				#endregion
			}
			#endregion

			#region Private Fields

			/// <summary>
			/// Set once in the constructor and never reassigned, so ValueObject returns the same
			/// Values for every handler.
			/// </summary>
			Values m_Values = null;

			#endregion
		}
		#endregion
		#endregion

		#region Private Fields
		Delegate m_MethodPointers = null;
		#endregion
	}
}
