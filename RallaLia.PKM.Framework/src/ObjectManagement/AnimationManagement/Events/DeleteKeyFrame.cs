/*
 * Requests deletion of the key frames at a list of times. The list travels in Values, wrapped by
 * Arguments, and Invoke casts the argument back and calls each handler registered through
 * AddListener. RemoveListener takes handlers out of the same multicast field.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	using System;
	using System.Collections.Generic;
	using RallaLia.PKM.Events;

	/// <summary>
	/// This event is an request for deleting selected KeyFrames.
	/// </summary>
	public class DeleteKeyFrame : IEvent
	{
		#region members

		private Delegate m_MethodPointers;

		#endregion

		#region Arguments

		public class Arguments : IEventArgument
		{
			#region Values

			public class Values
			{
				#region TimeToBeDeleted

				/// <summary>
				/// The constructor replaces this initial empty list with whatever it receives,
				/// including null.
				/// </summary>
				List<TimeSpan> m_TimeToBeDeleted = new List<TimeSpan>();
				/// <summary>
				/// TimeSpans at which keyframes are to be deleted
				/// </summary>
				public List<TimeSpan> TimeSpansToBeDeleted
				{
					// Returns the caller's own list, so a handler that edits it changes what the
					// sender and later handlers see.
					get { return m_TimeToBeDeleted; }
				}

				#endregion

				#region Constructor

				public Values(List<TimeSpan> timeSpansToBeDeleted)
				{
					m_TimeToBeDeleted = timeSpansToBeDeleted;
				}

				#endregion
			}

			#endregion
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

		#region IEvent Members

		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Handlers run in registration order on the calling thread; if one throws, the
					// rest are skipped.
					m_MethodPointers(sender, (Arguments) arguments);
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
				// Combine appends the listener even if it is already registered, so it would then
				// run twice per Invoke.
				m_MethodPointers = (Delegate) Delegate.Combine(m_MethodPointers, delegateObject);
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
					// The guard skips Remove when no handler is registered.
					m_MethodPointers = (Delegate) Delegate.Remove(m_MethodPointers, delegateObject);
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
