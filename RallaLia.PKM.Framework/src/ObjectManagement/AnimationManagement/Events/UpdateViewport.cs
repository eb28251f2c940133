using System;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	/// <summary>
	/// Event, that is raised, when we need update viewport.<br/>
	/// <see cref="IEvent">Firing Methods</see><br/>
	/// See also <see cref="IEvent.AddListener"/>, <see cref="IEvent.RemoveListener"/>
	/// </summary>
	public class UpdateViewport : IEvent
	{
		/// <summary>
		/// Null until a listener is added. With none registered, Invoke does nothing.
		/// </summary>
		private UpdateViewport.Delegate m_MethodPointers;

		public void Invoke(Object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// A wrong argument type throws InvalidCastException to the caller. A null
					// argument reaches listeners as null.
					m_MethodPointers(sender, (UpdateViewport.Arguments) arguments);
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
				// Only an UpdateViewport.Delegate is accepted. Duplicates each run.
				m_MethodPointers += (UpdateViewport.Delegate) delegateObject;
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
					// Removes the last matching registration. An unknown handler changes nothing.
					m_MethodPointers -= (UpdateViewport.Delegate) delegateObject;
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}
		/// <summary>
		/// Arguments, that we pass into <see cref="IEvent.Invoke"/>.
		/// See <see cref="RallaLia.PKM.Events.IEventArgument"/> for more information.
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
			/// Values passed, when viewport is updated.
			/// </summary>
			public class Values 
			{
				private TimeSpan m_Time;

				public TimeSpan Time 
				{
					get { return m_Time; }
				}
				/// <summary>
				/// The time is stored unchecked, and no value is treated as special here.
				/// </summary>
				public Values(TimeSpan time) 
				{
					m_Time = time;
				}
			}
		}
		public delegate void Delegate(Object sender, UpdateViewport.Arguments arguments);
	}
}
