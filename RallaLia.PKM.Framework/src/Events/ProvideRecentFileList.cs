using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// A request event that carries no data. Its Values type has no members.
	/// </summary>
	public class ProvideRecentFileList : IEvent
	{
		// Method pointers to delegates to be called
		
		public delegate void Delegate(object sender, Arguments arguments);
				 
		private event Delegate m_MethodPointers;
		
		#region IEvent Members

		// Invoke method pointers
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				// With no listeners the request goes unanswered, and nothing signals that.
				if(m_MethodPointers != null) m_MethodPointers(sender, (Arguments) arguments);
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		// Subscribe a new delegate
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// Other delegate types throw InvalidCastException.
				m_MethodPointers += (Delegate) delegateObject;
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		// Remove a delegate
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if(m_MethodPointers != null) m_MethodPointers -= (Delegate) delegateObject;
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}
		
		#endregion
	
		// Helper class for common arguments
		public class Arguments : IEventArgument
		{
			/// <summary>
			/// Empty on purpose: the event itself is the whole message. Arguments may hold null
			/// here, since nothing is read from it.
			/// </summary>
			public class Values
			{
			}
			
			private Values m_Values; //values member variable storing global arg info
	
			// Constructor for storing the event's values member variable
			public Arguments(Values values)
			{
				this.m_Values = values;
			}
	
			// Method that must be supported for implementing IEventArgument
			object IEventArgument.ValueObject
			{
				get {return this.ValueObject;}
			}
	
			// Return and cast our object back to the values structure
			public Values ValueObject
			{
				get {return this.m_Values;}
			}
		}
	}
}
