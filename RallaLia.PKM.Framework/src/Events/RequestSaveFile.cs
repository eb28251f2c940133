using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// A data-less save request. Its Values has only a parameterless constructor.
	/// </summary>
	public class RequestSaveFile : IEvent
	{

		// Method pointers to delegates to be called
		public delegate void Delegate(object sender, Arguments arguments);
				 
		/// <summary>
		/// Listeners run in the order they were added.
		/// </summary>
		private event Delegate m_methodpointers;
		
		#region IEvent Members

		/// <summary>
		/// Invoke method pointers
		/// </summary>
		/// <param name="sender">Object that sent the event</param>
		/// <param name="requestSaveFileEventArgs">Arguments</param>
		public void Invoke(object sender, IEventArgument requestSaveFileEventArgs)
		{
			try
			{
				// Passing arguments of another event type is swallowed silently and no listener
				// runs. Exceptions thrown by listeners still reach the raiser.
				if(m_methodpointers != null) m_methodpointers(sender, (Arguments) requestSaveFileEventArgs);
			}
            catch (InvalidCastException) { }
		}

		/// <summary>
		/// Subscribe a new delegate
		/// </summary>
		/// <param name="delegateObject">New RequestSaveFile Delegate</param>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// A delegate of the wrong type is silently not subscribed.
				m_methodpointers += (Delegate) delegateObject;
			}
            catch (InvalidCastException) { }
		}

		/// <summary>
		/// Remove a delegate
		/// </summary>
		/// <param name="delegateObject">RequestSaveFile Delegate to remove</param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				// A wrong-typed or unknown delegate is ignored.
				if(m_methodpointers != null) m_methodpointers -= (Delegate) delegateObject;
			}
            catch (InvalidCastException) { }
		}
		#endregion

		/// <summary>
		/// Arguments to the RequestSaveFile event.
		/// </summary>
		public class Arguments : IEventArgument
		{
			/// <summary>
			/// Values for RequestSaveFile event.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// Constructs a new set of values.
				/// </summary>
				public Values() { }
			}

			/// <summary>
			/// Event's values member variable storing global arg info
			/// </summary>
			private Values m_Values; 
	
			/// <summary>
			/// Constructor for storing the event's values member variable
			/// </summary>
			/// <param name="values">Values to store in this instance.</param>
			public Arguments(Values values) { this.m_Values = values; }
	
			#region IEventArgument Members
			/// <summary>
			/// Method that must be supported for implementing IEventArgument
			/// </summary>
			object IEventArgument.ValueObject { get {return this.ValueObject; } }
	
			/// <summary>
			/// Return and cast our object back to the values structure
			/// </summary>
			public Values ValueObject { get {return this.m_Values; } }
			#endregion
		}
	}
}
