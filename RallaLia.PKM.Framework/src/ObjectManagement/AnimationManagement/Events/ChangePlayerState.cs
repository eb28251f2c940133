/*
 * Asks listeners to switch the player to a new PlayerState, passed inside Values and wrapped by
 * Arguments. Unlike the other events here, it adds and removes handlers with the += and -=
 * operators after casting the incoming System.Delegate to its own Delegate type.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	using System;
	using RallaLia.PKM.Events;
	using RallaLia.Extensibility.KnowledgeObject.Animations;

	public class ChangePlayerState : IEvent
	{
		#region Arguments

		public class Arguments : IEventArgument
		{
			public class Values
			{
				PlayerState m_PlayerState;

				/// <summary>
				/// The setter lets one handler replace the state, and later handlers and the
				/// sender, which share this Values instance, then see the new value.
				/// </summary>
				public PlayerState PlayerState
				{
					get { return m_PlayerState; }
					set { m_PlayerState = value; }
				}

				#region constructor

				public Values(PlayerState newState)
				{
					m_PlayerState = newState;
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
		/// <summary>
		/// Null until the first listener is added; Invoke checks for that.
		/// </summary>
		private Delegate m_methodpointer;

		#region IEvent Members

		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				if (m_methodpointer != null)
				{
					m_methodpointer(sender, (Arguments) arguments);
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
				// The cast runs first, so a listener of any other delegate type fails with
				// InvalidCastException before the chain changes, and a null listener leaves the
				// chain unchanged.
				m_methodpointer += (Delegate) delegateObject;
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
				if (m_methodpointer != null)
				{
					// Removes the last matching occurrence; an unknown handler leaves the chain
					// unchanged, and removing the final one sets the field back to null.
					m_methodpointer -= (Delegate) delegateObject;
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
