using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// This event is typically triggered when the system has switched an operation mode from a passive to an active mode.
	/// An action on the event will typically trigger an event like 'resumethread'or 'showcontrol' on the other threads/classes.
	/// </summary>
	public class ResumeHandling : IEvent
	{
		/// <summary>
		/// Arguments class for <see cref="Delegate">ResumeHandling delegate</see>.
		/// </summary>
		public class Arguments : IEventArgument
		{
			/// <summary>
			/// Values class for reference in <see cref="IEventArgument.ValueObject"/> class.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// Initializes a new instance of this class.
				/// </summary>
				public Values() {}
			}

			private Values m_Values;

			/// <summary>
			/// Initializes a new instance of <see cref="Arguments"/> class.
			/// </summary>
			/// <param name="values">Values container of this Arguments object.</param>
			/// <exception cref="System.ArgumentException">
			/// Invalid values object.
			/// </exception>
			/// <exception cref="System.ArgumentNullException">
			/// <value>values</value> cannot be null.
			/// </exception>
			public Arguments(Values values)
			{
				// A null values object is rejected here, so ValueObject is never null for
				// Arguments built through this constructor.
				Precondition.Check(! (values == null), "Values cannot be null.");
				m_Values = values;
			}

			object IEventArgument.ValueObject { get { return ValueObject; } }

			/// <summary>
			/// Values object containing data.
			/// </summary>
			public Values ValueObject { get { return m_Values; } }
		}

		///<summary>
		///Method pointer delegate to current event.
		///</summary>
		///
		///<param name="sender">Object that raised the event</param>
		///<param name="arguments">Arguments for event.</param>
		///
		///<seealso cref="Arguments"/>
		public delegate void Delegate(object sender, Arguments arguments);

		/// <summary>
		/// Multicast chain of subscribers; it stays null until the first AddListener and becomes
		/// null again once the last listener is removed.
		/// </summary>
		private Delegate m_MethodPointers;

		/// <summary>
		/// Method to raise this event.
		/// </summary>
		///
		/// <param name="sender">The object raising this event.</param>
		/// <param name="arguments">Arguments for this event, should be a <see cref="Arguments"/> instance.</param>
		public void Invoke(object sender, IEventArgument arguments)
		{
			// With no listeners the field is null, so raising the event does nothing instead of
			// throwing.
			if (m_MethodPointers != null)
			{
				// Subscribers run in the order they were added. An exception in one stops the
				// rest. Arguments of any other IEventArgument type fail this cast with
				// InvalidCastException.
				m_MethodPointers(sender, (Arguments)arguments);
			}
		}

		/// <summary>
		/// Add a delegate to be called when this event is raised.
		/// </summary>
		///
		/// <param name="delegateObject">Delegate should be of type <see cref="Delegate">ResumeHandling.Delegate</see>.</param>
		///
		/// <exception cref="InvalidCastException">
		/// <paramref name="delegateObject"/> is not <see cref="Delegate">ResumeHandling.Delegate</see> type.
		/// </exception>
		public void AddListener(System.Delegate delegateObject)
		{
			// The cast throws InvalidCastException for any other delegate type. A null delegate
			// casts to null and leaves the chain as it is. Adding the same delegate twice makes it
			// run twice per Invoke.
			m_MethodPointers += (ResumeHandling.Delegate) delegateObject;
		}
        
        /// <summary>
		/// To remove a delegate that should be removed from being called when this event is raised.
		/// </summary>
		///
		/// <param name="delegateObject">Delegate should be of type <see cref="Delegate">ResumeHandling.Delegate</see>.</param>
		///
		/// <exception cref="InvalidCastException">
		/// <paramref name="delegateObject"/> is not <see cref="Delegate">ResumeHandling.Delegate</see> type.
		/// </exception>
		public void RemoveListener(System.Delegate delegateObject)
		{
			// Removing from an empty chain does nothing. Removing a delegate that was never added
			// leaves the chain unchanged, and a duplicate is removed one instance at a time.
			if (m_MethodPointers != null)
			{
				m_MethodPointers -= (ResumeHandling.Delegate) delegateObject;
			}
		}
	}
}
