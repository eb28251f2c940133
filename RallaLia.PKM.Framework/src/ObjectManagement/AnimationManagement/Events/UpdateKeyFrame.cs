using System;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	/// <summary>
	/// Event, that is raised, when a key frame needs to be updated.<br/>
	/// <see cref="IEvent">Firing Methods</see><br/>
	/// See also <see cref="IEvent.AddListener"/>, <see cref="IEvent.RemoveListener"/>
	/// </summary>
	public class UpdateKeyFrame : IEvent
	{
		/// <summary>
		/// Null until a listener is added, so Invoke with none registered does nothing.
		/// </summary>
		private UpdateKeyFrame.Delegate m_MethodPointers;

		public void Invoke(Object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// A wrong argument type throws InvalidCastException to the caller. An
					// exception from one listener skips the ones after it.
					m_MethodPointers(sender, (UpdateKeyFrame.Arguments) arguments);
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
				// handlers are invoked once per registration.
				m_MethodPointers += (UpdateKeyFrame.Delegate) delegateObject;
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
					// Removes the last matching registration only.
					m_MethodPointers -= (UpdateKeyFrame.Delegate) delegateObject;
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}
		/// <summary>
		/// Arguments, that we pass into <see cref="Invoke"/>.
		/// See also <see cref="IEventArgument"/>.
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
			public class Values 
			{
				private TimeSpan m_Time;

				public TimeSpan Time 
				{
					get { return m_Time; }
				}
				public Values(TimeSpan time) 
				{
					m_Time = time;
				}
			}
		}
		public delegate void Delegate(Object sender, UpdateKeyFrame.Arguments arguments);
	}
}
