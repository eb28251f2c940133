/*
 * Notifies subscribers that the player's time moved, with the same listener handling as the state
 * event. Handlers are chained into one multicast delegate, and Invoke passes them the cast
 * Arguments. Values carries the old and new TimeSpan together with the PlayerState current at the
 * change.
 */
using System;
using RallaLia.Extensibility;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject.Animations;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	/// <summary>
	/// Event, that is raised, when player proccess time changed.<br/>
	/// <see cref="IEvent">Firing methods</see><br/>
	/// See also <see cref="IEvent.AddListener"/>, <see cref="IEvent.RemoveListener"/>
	/// </summary>
	public class PlayerTimeChanged : IEvent
	{
		/// <summary>
		/// Stays null while nobody listens; Invoke then does nothing.
		/// </summary>
		private PlayerTimeChanged.Delegate m_MethodPointers;

		public void Invoke(Object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Handlers get the typed Arguments. Passing a different IEventArgument type
					// throws InvalidCastException, which the catch rethrows unchanged.
					m_MethodPointers(sender, (PlayerTimeChanged.Arguments) arguments);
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
				m_MethodPointers += (PlayerTimeChanged.Delegate) delegateObject;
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
					// Removes the last matching occurrence. A handler that was never added leaves
					// the list as it is, and removing the final one sets the field back to null.
					m_MethodPointers -= (PlayerTimeChanged.Delegate) delegateObject;
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}
		/// <summary>
		/// Arguments, that we pass into <see cref="Invoke"/>.
		/// See also <see cref="RallaLia.PKM.Events.IEventArgument"/>.
		/// </summary>
		public class Arguments : IEventArgument 
		{
			private Values m_Values;

			public Arguments(Values values) 
			{
				m_Values = values;
			}
			#region attributes & operations
			object IEventArgument.ValueObject 
			{				
				get { return ValueObject; }
			}
			public Values ValueObject 
			{				
				get { return this.m_Values; }
			}
			#endregion IEventArgument Members
			/// <summary>
			/// Values passed, when player proccess time changed.
			/// </summary>
			public class Values 
			{
				/// <summary>
				/// The only constructor always overwrites this Stopped initializer, so callers
				/// never see it.
				/// </summary>
				private PlayerState m_CurrentPlayerState = PlayerState.Stopped;
				private TimeSpan m_OldTime;
				private TimeSpan m_NewTime;
			
				public PlayerState CurrentPlayerState 
				{
					get { return m_CurrentPlayerState; }
				}
				public TimeSpan OldTime
				{
					get { return m_OldTime; }
				}
				public TimeSpan NewTime 
				{
					get { return m_NewTime; }
				}
				/// <summary>
				/// Takes new time, then old time, then state. Both times are TimeSpan, so a swapped
				/// call compiles: a move from 2s to 5s would then read as 5s to 2s.
				/// </summary>
				public Values(TimeSpan newTime, TimeSpan oldTime, PlayerState currentPlayerState) 
				{
					m_NewTime = newTime;
					m_OldTime = oldTime;
					m_CurrentPlayerState = currentPlayerState;
				}
			}
		}
		public delegate void Delegate(Object sender, PlayerTimeChanged.Arguments arguments);
	}
}
