using System;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	/// <summary>
	/// Event, that is raised, when we need update all panels: timeline, curve window, status panels etc.<br/>
	/// <see cref="IEvent">Firing Methods</see><br/>
	/// See also <see cref="IEvent.AddListener"/>, <see cref="IEvent.RemoveListener"/>
	/// </summary>
	public class UpdatePropertiesPanel : IEvent
	{
		/// <summary>
		/// Null until the first listener is added. A refresh with no listeners does nothing.
		/// </summary>
		private UpdatePropertiesPanel.Delegate m_MethodPointers;

		public void Invoke(Object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// A wrong argument type throws InvalidCastException. Listeners run in the
					// order they were added.
					m_MethodPointers(sender, (UpdatePropertiesPanel.Arguments) arguments);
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
				// Only an UpdatePropertiesPanel.Delegate can be added. Adding the same handler
				// twice runs it twice.
				m_MethodPointers += (UpdatePropertiesPanel.Delegate) delegateObject;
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
					// Removes the last matching registration. An unknown handler is a no-op.
					m_MethodPointers -= (UpdatePropertiesPanel.Delegate) delegateObject;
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
			/// Values passed, when panel is updated.
			/// </summary>
			public class Values 
			{
				/// <summary>
				/// This value is checked at OnUpdatePropertiesPanel. Timeline will be changed on "value",
				/// if value != System.TimeSpan.MaxValue.
				/// </summary>
				public TimeSpan Time 
				{
					get { return m_Time; }
				}
				/// <summary>
				/// The constructor always overwrites this initializer, so callers must pass
				/// TimeSpan.MaxValue themselves to keep the timeline where it is.
				/// </summary>
				private TimeSpan m_Time = TimeSpan.MaxValue;
				public Values(TimeSpan time) 
				{
					m_Time = time;
				}
			}
		}
		public delegate void Delegate(Object sender, UpdatePropertiesPanel.Arguments arguments);
	}
}
