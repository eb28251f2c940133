using System;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
{
	/// <summary>
	/// Event, that is raised, when we select animation.<br/>
	/// <see cref="IEvent">Firing Methods</see><br/>
	/// See also <see cref="IEvent.AddListener"/>, <see cref="IEvent.RemoveListener"/>
	/// </summary>
	public class SelectAnimation : IEvent
	{
		/// <summary>
		/// Null until the first listener is added. With none registered, a selection reaches no
		/// one.
		/// </summary>
		private SelectAnimation.Delegate m_MethodPointers;

		public void Invoke(Object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// A null argument reaches listeners as null. Any other wrong type throws
					// InvalidCastException to the caller.
					m_MethodPointers(sender, (SelectAnimation.Arguments) arguments);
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
				// Only a SelectAnimation.Delegate can be added. The same handler added twice is
				// called twice.
				m_MethodPointers += (SelectAnimation.Delegate) delegateObject;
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
					// Removes the last matching registration. Removing an unknown handler is a
					// no-op.
					m_MethodPointers -= (SelectAnimation.Delegate) delegateObject;
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}
		/// <summary>
		/// Arguments, that we pass into <see cref="Invoke"/>.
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
			/// Values passed, when we select animation.
			/// </summary>
			public class Values 
			{
				private KeyFrameDictionary m_SelectedKeyFrameDictionary;

				public KeyFrameDictionary SelectedKeyFrameDictionary 
				{
					get { return this.m_SelectedKeyFrameDictionary; }
				}
				/// <summary>
				/// The dictionary reference is stored as given, with no null check.
				/// </summary>
				public Values(KeyFrameDictionary keyFrameDictionary) 
				{
					this.m_SelectedKeyFrameDictionary = keyFrameDictionary;
				}
			}
		}
		public delegate void Delegate(Object sender, SelectAnimation.Arguments arguments);
	}
}
