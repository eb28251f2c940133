using System;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	/// <summary>
	/// Event, that is raised, when we select a track.<br/>
	/// <see cref="IEvent">Firing Methods</see><br/>
	/// See also <see cref="IEvent.AddListener"/>, <see cref="IEvent.RemoveListener"/>
	/// </summary>
	public class TrackSelect : IEvent
	{
		/// <summary>
		/// Null until a listener is added. Invoke with no listeners does nothing.
		/// </summary>
		private TrackSelect.Delegate m_MethodPointers;

		public void Invoke(Object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Anything that is not TrackSelect.Arguments or null throws
					// InvalidCastException. Listeners run in the order they were added.
					m_MethodPointers(sender, (TrackSelect.Arguments) arguments);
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
				// A handler of another delegate type throws InvalidCastException. Duplicate
				// registrations are each invoked.
				m_MethodPointers += (TrackSelect.Delegate) delegateObject;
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
					// Only the last matching registration is removed. Unknown handlers leave the
					// list unchanged.
					m_MethodPointers -= (TrackSelect.Delegate) delegateObject;
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}
		/// <summary>
		/// Arguments, that we pass into <see cref="IEvent.Invoke"/>.
		/// See also <see cref="RallaLia.PKM.Events.IEventArgument"/>.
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
			public Values ValueObject 
			{				
				get { return this.m_Values; }
			}
			#endregion IEventArgument Members
			/// <summary>
			/// Values passed, when a track is selected.
			/// </summary>
			public class Values 
			{
				private TimeSpan m_StartTime;

				public TimeSpan StartTime 
				{
					get { return m_StartTime; }
				}
				/// <summary>
				/// Any TimeSpan is accepted, including negative values.
				/// </summary>
				public Values(TimeSpan startTime) 
				{
					m_StartTime = startTime;
				}
			}
		}
		public delegate void Delegate(Object sender, TrackSelect.Arguments arguments);
	}
}
