using System;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Events
{
	/// <summary>
	/// This class is aimed at providing an event hub and listner model that 
	/// allows publisher to generate event without knowing if any listener has registered
	/// for the event.  This also decouples a listener from the events, allowing the
	/// listener to be unaware of events that it does not consume.
	/// </summary>
	///<remarks>
	/// Any publisher or subscriber can register to an EventHubController by specifying
	/// an unique descriptor.
	/// Publisher publishes events to a EventHub (i.e. registered by a unique descriptor) by
	/// invoking the Events[Type] of the EventHub
	/// Subscribers subscribe to the events published by EventHub (by specifying the unique 
	/// descriptor) by invoking the RegisterAsListenerForEvent()
	/// Subscriber can also remove the listeners by invoking the UnRegisterAsListenerForEvent()
	/// </remarks>
	public class EventHub
	{
		/// <summary>
		/// Stores the Events provided by the publisher
		/// </summary>
		private readonly EventHashtable s_ProvidedEvents = new EventHashtable();

		/// <summary>
		/// Provides Access to the collection of Events Provided.
		/// </summary>
		public EventHashtable Events
		{
			get
			{
				// One table for the hub's lifetime; publishers and subscribers meet through the
				// event instances it holds.
				return s_ProvidedEvents;
			}
		}

		/// <summary>
		/// Registers the Listener for event
		/// </summary>
		/// <param name="typeOfEventAsKey"></param>
		/// <param name="delegateObject"></param>
		public void RegisterAsListenerForEvent(Type typeOfEventAsKey, Delegate delegateObject)
		{
			// A null type would fail inside the dictionary lookup with a less clear error.
			Precondition.Check(typeOfEventAsKey != null, "Registering as listener for null event type.");
			Precondition.Check(delegateObject != null, "Adding null delegate to event.");
			// The event is created on demand, so a listener can register before any publisher has
			// touched this type.
			s_ProvidedEvents[typeOfEventAsKey].AddListener(delegateObject);
		}

		/// <summary>
		/// Unregisters the listener for event 
		/// </summary>
		/// <param name="typeOfEventToUnRegisterAsKey"></param>
		/// <param name="delegateObject"></param>
		public void UnRegisterAsListenerForEvent(Type typeOfEventToUnRegisterAsKey, Delegate delegateObject)
		{
			Precondition.Check(typeOfEventToUnRegisterAsKey != null, "UnRegistering as listener for null event type.");
			// Unregistering from a type never used still creates an empty event for it. The
			// delegate is passed on unchecked.
			s_ProvidedEvents[typeOfEventToUnRegisterAsKey].RemoveListener(delegateObject);
		}
	}
}
