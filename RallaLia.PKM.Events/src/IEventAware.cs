using System;

namespace RallaLia.PKM.Events
{
	/// <summary>
	///   <para>Defines an object that can Register and Unregister for Events similar to that of the PKM Flexible Client Architecture</para>
	/// </summary>
	/// <seealso cref="IDisposable"/>
	public interface IEventAware : IDisposable
	{
		/// <summary>
		/// The key used with EventHubController's indexer. SimpleEventAwareBase returns null when
		/// not registered and throws once disposed.
		/// </summary>
		object EventHubKey
		{
			get;
		}
		
		/// <summary>
		/// Returns information that shows if the object has been disposed.
		/// </summary>
		/// <value>False unless the object has been disposed</value>
		bool IsDisposed
		{
			// SimpleEventAwareBase sets this only at the end of Dispose, after unregistering.
			get;
		}

		/// <summary>
		/// Registers an event hub for both publication and consumption of events.
		/// </summary>
		/// <param name="eventHubKey">The key of the event hub</param>
		void RegisterForEventNotification(object eventHubKey);

		/// <summary>
		/// Unregisters an event hub for both publication and consumption of events.
		/// </summary>
		/// <param name="eventHubKey">The key of the event hub</param>
		void UnregisterForEventNotification(object eventHubKey);
	}
}
