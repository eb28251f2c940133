/*
 * Signals, with no payload, that key-frame deletion should begin. Its Values type has no members,
 * so handlers learn only that the event fired and who sent it. Listener management and dispatch
 * work as in the other events of this namespace, through one multicast field.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	using System;
	using System.Collections.Generic;
	using RallaLia.PKM.Events;

	/// <summary>
	/// This event is an request for deleting selected KeyFrames.
	/// </summary>
	public class InitializeDeleteKeyFrame : IEvent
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
				#region Constructor

				/// <summary>
				/// Empty constructor; Arguments still takes a Values instance to wrap.
				/// </summary>
				public Values()
				{
				}

				#endregion
			}

			#endregion
			Values m_Values;
			public Arguments(Values values)
			{
				// Null is accepted here as well, since nothing in this event reads the payload.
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
					// If no listener is registered, the call does nothing.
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
				// A null listener leaves the chain unchanged.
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
