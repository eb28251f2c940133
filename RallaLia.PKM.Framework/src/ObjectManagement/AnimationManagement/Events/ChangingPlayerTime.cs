/*
 * Describes a player time change as it happens: the time before, the time after and the player
 * state at that moment, packed in Values and wrapped by Arguments. A sender builds these and calls
 * Invoke, which casts the argument back to this event's Arguments. Invoke then calls each handler
 * in the order AddListener registered them.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	using System;
	using System.Collections.Generic;
	using RallaLia.PKM.Events;
	using RallaLia.Extensibility.KnowledgeObject.Animations;

	public class ChangingPlayerTime : IEvent
	{
		#region members

		private Delegate m_MethodPointers;

		#endregion

		#region Arguments

		public class Arguments : IEventArgument
		{
			public class Values
			{
				TimeSpan m_OldTime;
				public TimeSpan OldTime
				{
					get { return m_OldTime; }
				}

				/// <summary>
				/// A value captured at construction; unlike ChangePlayerState's Values, it has no
				/// setter.
				/// </summary>
				PlayerState m_CurrentState;
				public PlayerState CurrentState
				{
					get
					{
						return m_CurrentState;
					}
				}
				TimeSpan m_NewTime;

				public TimeSpan NewTime
				{
					get { return m_NewTime; }
				}

				#region constructor

				/// <summary>
				/// Parameter order is old time, new time, state, and swapping the two TimeSpans
				/// still compiles. For example, (00:00:02, 00:00:05, s) describes a move forward by
				/// three seconds, and swapping them describes a move back.
				/// </summary>
				public Values(TimeSpan oldTime, TimeSpan newTime, PlayerState currentState)
				{
					m_OldTime = oldTime;
					m_NewTime = newTime;
					m_CurrentState = currentState;
				}

				#endregion
			}

			Values m_Values;
			public Arguments(Values values)
			{
				m_Values = values;
			}

			#region IEventArgument Members

			object IEventArgument.ValueObject
			{
				get { return ValueObject; }
			}

			public Values ValueObject
			{
				get { return m_Values; }
			}

			#endregion
		}

		#endregion

		public delegate void Delegate(object sender, Arguments arguments);

		#region IEvent Members

		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Handlers run one after another on the calling thread.
					m_MethodPointers(sender, (Arguments) arguments);
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// With an empty chain, Combine returns the listener itself, and the cast then
				// rejects listeners of other delegate types with InvalidCastException.
				m_MethodPointers = (Delegate) Delegate.Combine(m_MethodPointers, delegateObject);
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// The null guard skips the call when nothing is registered.
					m_MethodPointers = (Delegate) Delegate.Remove(m_MethodPointers, delegateObject);
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		#endregion
	}
}
