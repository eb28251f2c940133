#region Namespaces

using System;

using RallaLia.PKM.Events;

#endregion

namespace RallaLia.PKM.Framework.Events
{

	/// <summary>
	/// The Event class UpdateLeftIcons is the event that has to be raised
	/// when Left Pane Icons has to be updated.
	/// </summary>
	public class UpdateLeftIcons : IEvent
	{
		/// <summary>
		/// Invokes the internal event delegates
		/// </summary>
		/// <param name="sender">The object raising the event</param>
		/// <param name="eventArgs">An event argument of type <see cref="UpdateLeftIcons.Arguments" /></param>
		public void Invoke(object sender, IEventArgument eventArgs)
		{
			// A listener that throws an ApplicationException is swallowed here, so the listeners
			// after it in the invocation list are skipped without any sign to the raiser. Other
			// exception types still propagate.
			try
			{
				if(m_MethodPointers != null)
				{
					// The cast throws InvalidCastException when the argument is not
					// UpdateLeftIcons.Arguments, and that exception is not caught here. A null
					// argument passes through to the listeners as null.
					m_MethodPointers(sender, (Arguments) eventArgs);
				}
			}
			catch(ApplicationException)
			{
				// DO NOTHING IF A DELEGATE RAISES AN EXCEPTION. THIS ASSUMES THAT THE DELEGATES
				// HANDLE ALL EXCEPTIONAL CASES.
			}
		}

		/// <summary>
		/// Adds an event listener for the event.
		/// </summary>
		/// <param name="delegateObject">The delegate activity</param>
		public void AddListener(System.Delegate delegateObject)
		{
			// A delegate of any other type fails the cast and is silently ignored, so a wrong
			// handler signature registers nothing and reports no error.
			try
			{
				m_MethodPointers += (Delegate) delegateObject;
			}
			catch(InvalidCastException)
			{
			}
		}

		/// <summary>
		/// Removes an event listener from the event.
		/// If the event handler is not hooked into the event, there should be no impact.
		/// </summary>
		/// <param name="delegateObject">The delegate activity to remove.</param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				// Removing a handler that was never added leaves the list unchanged. Removing the
				// last handler sets the field back to null.
				m_MethodPointers -= (Delegate) delegateObject;
			}
			catch(InvalidCastException)
			{
			}
		}

		/// <summary>
		/// This is null while no listeners are attached, which is why Invoke checks it before
		/// calling.
		/// </summary>
		private Delegate m_MethodPointers;

		/// <summary>
		/// Manage the arguments of the event.
		/// </summary>
		public class Arguments : IEventArgument
		{
			object IEventArgument.ValueObject
			{
				get
				{
					return ValueObject;
				}
			}

			/// <summary>
			/// No null check is made here, so listeners may receive null from ValueObject.
			/// </summary>
			public Arguments(Values values)
			{
				m_Values = values;
			}

			public Values ValueObject
			{
				get
				{
					return m_Values;
				}
			}

			/// <summary>
			/// The argument values.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// Initializes the argument values.
				/// </summary>
				public Values()
				{
				}
			}

			private Values m_Values;
		}

		/// <summary>
		/// The delegate method footprint for an overview icon listener.
		/// </summary>
		/// <param name="Sender">The sender of this event.</param>
		/// <param name="args">The event arguments.</param>
		public delegate void Delegate(object Sender, Arguments args);
	}
}
