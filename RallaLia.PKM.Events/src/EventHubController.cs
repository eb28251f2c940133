using System;
using System.Collections;
using RallaLia.PKM.AssemblyManagement;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Events
{
	/// <summary>
	/// This class is aimed at providing an event hub and listner model that provides a
	/// blind communication channel for registered publishers and consumers by means of subscription
	/// and consumption of published event.
	/// </summary>
	///<remarks>
	/// Any publisher or subscriber can register to an EventHubController by specifying
	/// an unique descriptor.  This is done using the <c>Instance</c> property by using the indexer
	/// to specify the unique descriptor.
	/// <code>
	/// Instance[descriptor]
	/// </code>
	/// Publisher publishes events to a EventHub (i.e. registered by a unique descriptor) by
	/// invoking the Events[Type] of the EventHub
	/// Subscribers subscribe to the events published by EventHub (by specifying the unique 
	/// descriptor) by invoking the RegisterAsListenerForEvent()
	/// Subscriber can also remove themselves as listeners by invoking the UnRegisterAsListenerForEvent()
	/// </remarks>
	public class EventHubController
	{
		#region Private Fields
		/// <summary>
		/// Stores all the Event Hubs registered
		/// </summary>
		private Hashtable m_EventHubs;
		/// <summary>
		/// Holds the Singleton Instance of this class
		/// </summary>
		private static EventHubController s_Instance;
		#endregion

		#region Public Properties
		/// <summary>
		/// Singleton Instance
		/// For getting access to the EventHubController
		/// </summary>
		/// <value>Always non-null</value>
		public static EventHubController Instance
		{
			get
			{
				// Created on first access. The constructor is public, so a controller built
				// directly keeps its hubs apart from this one.
				if (null == s_Instance)
				{
					s_Instance = new EventHubController();
				}

				return s_Instance;
			}
		}

		/// <summary>
		/// Gets a specific EventHub given its unique key
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		/// <remarks>this indexer will be used by both publisher
		/// and Subscriber
		/// </remarks>
		public EventHub this[object key]
		{
			get
			{
				// Null means "no hub" here instead of an exception from the Hashtable.
				// SimpleEventAwareBase relies on this when it is not registered.
				if (key == null)
				{
					return null;
				}
				// An unknown key also yields null. Boxed ints compare by value, so any int equal
				// to a key from CreateEventHub finds the hub.
				return ((EventHub)m_EventHubs[key]);
			}
		}

		#endregion

		#region Public Constructors

		/// <summary>
		/// The only public constructor
		/// </summary>
		public EventHubController()
		{
			m_EventHubs = new Hashtable();
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Creates a new Event Hub
		/// Stores it in the hashtable by its hashcode
		/// Retruns the hashcode as the key
		/// </summary>
		/// <returns></returns>
		public object CreateEventHub()
		{
			Precondition.Check(m_EventHubs != null, "Null hashtable of event types");

			EventHub eventHub = new EventHub();
			// The key is the hub's hash code, or the next free number where another hub holds it
			// (hash codes repeat under a moving garbage collector).
			int key = eventHub.GetHashCode();
			while (m_EventHubs.ContainsKey(key)) key++;
			m_EventHubs.Add(key, eventHub);
			// This boxed int is the only handle callers get for the indexer.
			return key;
		}

		/// <summary>
		/// Removes a specified EventHub
		/// </summary>
		/// <param name="hub"></param>
		/// <remarks>
		/// The registered listeners will no longer hold a valid key to Event Hub
		/// </remarks>
		public void RemoveEventHub(EventHub hub)
		{
			// Only the lookup entry is removed; listeners already attached to the hub's events
			// stay attached. A null hub throws NullReferenceException.
			if (m_EventHubs.Contains(hub.GetHashCode()))
			{
				m_EventHubs.Remove(hub.GetHashCode());
			}
		}
		#endregion
	}
}
