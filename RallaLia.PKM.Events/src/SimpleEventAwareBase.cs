using System;
using System.ComponentModel;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Events
{
	/// <summary>
	/// Base class for objects that register with an event hub for event notification.
	/// </summary>
	public abstract class SimpleEventAwareBase : IEventAware
	{
		/// <summary>
		/// Stores the keys for the event hub
		/// </summary>
		private object m_EventHubKey;
		/// <summary>
		/// Stores whether the object has been disposed or not
		/// </summary>
		protected bool m_IsDisposed;		
	
		public bool IsDisposed
		{
			get
			{
				return m_IsDisposed;
			}
		}

		/// <summary>
		/// Gets the event hub key
		/// </summary>
		/// <value>Null if not registered</value>
		/// <exception cref="ObjectDisposedException">If the class is disposed</exception>
		[Browsable(false)]
		public object EventHubKey
		{
			get
			{
				if (m_IsDisposed)
				{
					throw new ObjectDisposedException(string.Empty);
				}

				return m_EventHubKey;
			}
		}

		/// <summary>
		/// Registers for events.  If registered for different key, clears those registrations first.
		/// </summary>
		/// <param name="eventHubKey">the key to register for (at the controller for publication lookup)</param>
		/// <exception cref="ObjectDisposedException">If the class is disposed</exception>
		public virtual void RegisterForEventNotification(object eventHubKey)
		{	
			// before we talk about event hubs, if we're disposed then we can't talk about anything
			if (m_IsDisposed)
			{
				throw new ObjectDisposedException(string.Empty);
			}

			// The old hub is released first so its listeners are not left attached when the key
			// changes.
			if (EventHubKey != null)
			{
				UnregisterForEventNotification(EventHubKey);
			}
			// The key is kept even if it names no hub; OnRegisterEvents is then skipped.
			m_EventHubKey = eventHubKey;
			
			// now.. get hooked up for the events in the new hub 
			EventHub eventHub = EventHubController.Instance[EventHubKey];
			// Null when the key is null or not known to the controller.
			if (eventHub != null)
			{
				OnRegisterEvents(eventHub);
			}
		}

		/// <summary>
		/// Unregisters for events.  
		/// </summary>
		/// <param name="eventHubKey"></param>
		/// <exception cref="ObjectDisposedException">If the class is disposed</exception>
		public virtual void UnregisterForEventNotification(object eventHubKey)
		{	
			// if we're disposed, then there should be no unregistration
			if (m_IsDisposed)
			{
				throw new ObjectDisposedException(string.Empty);
			}

			// ok, first we need to unhook our event subscription
			EventHub eventHub = EventHubController.Instance[EventHubKey];
			if (eventHub != null)
			{
				OnUnregisterEvents(eventHub);
			}
			// Cleared even when no hub was found, so a later register starts fresh.
			m_EventHubKey = null;
		}

		/// <summary>
		/// Unregisters from event notification and stops receiving any events
		/// </summary>
		/// <exception cref="ObjectDisposedException">If this is already disposed</exception>
		public virtual void Dispose()
		{
			if (m_IsDisposed)
			{
				throw (new ObjectDisposedException(string.Empty));
			}
			// This must run before m_IsDisposed is set, since unregistering throws once disposed.
			UnregisterForEventNotification(EventHubKey);
			m_EventHubKey = null;
			// Set last; a second Dispose throws ObjectDisposedException.
			m_IsDisposed = true;
		}
		
		/// <summary>
		/// If the object is disposed this will throw an <c>ObjectDisposedException</c>.  This should be called
		/// at the beginning of any override.
		/// </summary>
		/// <exception cref="ObjectDisposedException">If the class is disposed</exception>
		protected virtual void OnRegisterEvents(EventHub eventHub)
		{
			// Overrides call this first so a disposed object never touches the hub.
			if (m_IsDisposed)
			{
				throw (new ObjectDisposedException(string.Empty));
			}
			Postcondition.Check(eventHub != null, "The eventHub is Null when Registering for Events");
		}

		protected virtual void OnUnregisterEvents(EventHub eventHub)
		{
			if (m_IsDisposed)
			{
				throw (new ObjectDisposedException(string.Empty));
			}
			Postcondition.Check(eventHub != null, "The eventHub is Null when UnRegistering for Events");
		}
	}
}
