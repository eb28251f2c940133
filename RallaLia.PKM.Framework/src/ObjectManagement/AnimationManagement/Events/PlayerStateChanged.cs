/*
 * Delivers a change of animation player state to subscribers. AddListener and RemoveListener keep
 * handlers in one multicast delegate, and Invoke casts its argument to Arguments and calls each
 * handler in the order added. The payload is a Values pair of old and new PlayerState.
 */
using System;
using RallaLia.Extensibility;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject.Animations;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	/// <summary>
	/// Event, that is raised, when state of animation player was changed.<br/>
	/// <see cref="IEvent">Firing Methods</see><br/>
	/// See also <see cref="IEvent.AddListener"/>, <see cref="IEvent.RemoveListener"/>
	/// </summary>
	public class PlayerStateChanged : IEvent
	{
		/// <summary>
		/// Null until the first AddListener, and null again once the last handler is removed, so
		/// Invoke and RemoveListener check it first.
		/// </summary>
		private PlayerStateChanged.Delegate m_MethodPointers;

		public void Invoke(Object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// A null argument passes the cast and reaches handlers as null. Any other
					// IEventArgument type throws InvalidCastException. An exception in one handler
					// stops the remaining ones.
					m_MethodPointers(sender, (PlayerStateChanged.Arguments) arguments);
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
				// Adding the same handler twice makes it run twice per Invoke.
				m_MethodPointers += (PlayerStateChanged.Delegate) delegateObject;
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
					m_MethodPointers -= (PlayerStateChanged.Delegate) delegateObject;
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}
		/// <summary>
		/// Arguments, that we pass into <see cref="Invoke"/>.
		/// See also <see cref="RallaLia.PKM.Events.IEventArgument"/>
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
			public Values ValueObject {				
				get { return this.m_Values; }
			}
			#endregion IEventArgument Members
			public class Values 
			{
				private PlayerState m_OldState;
				private PlayerState m_NewState;

				public RallaLia.Extensibility.KnowledgeObject.Animations.PlayerState OldState 
				{
					get { return m_OldState; }
				}
				public RallaLia.Extensibility.KnowledgeObject.Animations.PlayerState NewState 
				{
					get { return m_NewState; }
				}

				/// <summary>
				/// Takes the new state before the old one, so swapped arguments silently invert the
				/// transition.
				/// </summary>
				public Values(RallaLia.Extensibility.KnowledgeObject.Animations.PlayerState newState, RallaLia.Extensibility.KnowledgeObject.Animations.PlayerState oldState) 
				{
					m_NewState = newState;
					m_OldState = oldState;
				}
			}
		}
		public delegate void Delegate(Object sender, Arguments arguments);
	}
}
