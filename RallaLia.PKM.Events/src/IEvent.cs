using System;

namespace RallaLia.PKM.Events
{
	/// <summary>
	/// Represents an event that listeners can be added to and removed from.
	/// </summary>
	public interface IEvent
	{
		/// <summary>
		/// Invokes all listeners on the event.
		/// </summary>
		void Invoke(object sender, IEventArgument eventArgs);

		/// <summary>
		/// Adds the specified listener to the list of listeners.
		/// </summary>
		/// <param name="delegateObject">Listener to add to the event.</param>
		void AddListener(Delegate delegateObject);

		/// <summary>
		/// Removes the specified listener from the list of listeners.
		/// </summary>
		/// <param name="delegateObject">Listener to remove from the event.</param>
		void RemoveListener(Delegate delegateObject);
	}
}
