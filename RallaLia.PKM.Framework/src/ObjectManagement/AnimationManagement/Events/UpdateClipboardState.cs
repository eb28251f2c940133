using System;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	/// <summary>
	/// Event, that is raised, when clipboard state is changed.<br/>
	/// <see cref="IEvent">Firing Methods</see><br/>
	/// See also <see cref="IEvent.AddListener"/>, <see cref="IEvent.RemoveListener"/>
	/// </summary>
	public class UpdateClipboardState : IEvent
	{
		/// <summary>
		/// Null until the first listener is added. State changes with no listeners reach no one.
		/// </summary>
		private UpdateClipboardState.Delegate m_MethodPointers;

		public void Invoke(Object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// A wrong argument type throws InvalidCastException to the caller. A null
					// argument reaches listeners as null.
					m_MethodPointers(sender, (UpdateClipboardState.Arguments) arguments);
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
				// Only an UpdateClipboardState.Delegate is accepted. The same handler added twice
				// runs twice.
				m_MethodPointers += (UpdateClipboardState.Delegate) delegateObject;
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
					// Removes the last matching registration. An unregistered handler leaves the
					// list unchanged.
					m_MethodPointers -= (UpdateClipboardState.Delegate) delegateObject;
				}
			}
			catch (InvalidCastException) { throw; }
		}
		/// <summary>
		/// Arguments, that we pass into <see cref="Invoke"/>.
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
			/// Values passed, when clipboard state is changed.
			/// </summary>
			public class Values 
			{
				public bool IsClipboardEmpty 
				{
					get { return m_IsClipboardEmpty; }
				}
				/// <summary>
				/// The constructor always assigns this field, so the true default never survives
				/// construction.
				/// </summary>
				private bool m_IsClipboardEmpty = true;

				public Values(bool isClipboardEmpty) 
				{
					m_IsClipboardEmpty = isClipboardEmpty;
				}
			}
		}
		public delegate void Delegate(Object sender, UpdateClipboardState.Arguments arguments);
	}
}
