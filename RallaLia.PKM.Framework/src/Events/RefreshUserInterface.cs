using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Event requesting a refresh of the user interface.
	/// </summary>
	public class RefreshUserInterface : IEvent
	{
		#region IEvent Members

		/// <summary>
		/// Invoke method pointers
		/// </summary>
		/// <param name="sender">Object that sent the event</param>
		/// <param name="RefreshUserInterfaceEventArgs">Arguments</param>
		public void Invoke(object sender, IEventArgument RefreshUserInterfaceEventArgs)
		{
			try
			{
				// A wrong argument type is swallowed silently and no listener runs. Exceptions
				// thrown by listeners still propagate.
				if(m_methodpointer != null) m_methodpointer(sender, (Arguments) RefreshUserInterfaceEventArgs);
			}
            catch (InvalidCastException) { }
		}

		/// <summary>
		/// Subscribe a new delegate
		/// </summary>
		/// <param name="delegateObject">Delegate that will handle this event invocation.</param>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// A delegate of the wrong type is silently not subscribed.
				m_methodpointer += (Delegate) delegateObject;
			}
            catch (InvalidCastException) { }
		}

		/// <summary>
		/// Remove a delegate
		/// </summary>
		/// <param name="delegateObject">Delegate that will no longer handle this event invocation.</param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				// A wrong-typed or unknown delegate is ignored.
				if(m_methodpointer != null) m_methodpointer -= (Delegate) delegateObject;
			}
            catch (InvalidCastException) { }
		}
		#endregion

		/// <summary>
		/// Arguments to the refresh user interface event.
		/// </summary>
		public class Arguments : IEventArgument
		{
			/// <summary>
			/// Values for refresh user interface event.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// Constructs a new set of values.
				/// </summary>
				public Values() { }
			}

			/// <summary>
			/// Arguments and values for the event.
			/// </summary>
			private Values m_Values; //values member variable storing global arg info
	
			// Constructor for storing the event's values member variable
			public Arguments(Values values)
			{
				// No data is carried, so a null Values is harmless to listeners that ignore it.
				this.m_Values = values;
			}
	
			#region IEventArgument Members
			/// <summary>
			/// Casts the arguments as IEventArgument
			/// </summary>
			object IEventArgument.ValueObject
			{
				get {return this.ValueObject;}
			}
	
			/// <summary>
			/// Return and cast our object back to the values structure
			/// </summary>
			public Values ValueObject
			{
				get {return this.m_Values;}
			}

			#endregion
		}

		// Method pointers to delegates to be called
		public delegate void Delegate(object sender, Arguments arguments);
				 
		/// <summary>
		/// Declared after its uses; member order does not matter in C#.
		/// </summary>
		private event Delegate m_methodpointer;
	}
}
