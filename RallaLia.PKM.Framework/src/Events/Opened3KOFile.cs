using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	// Event Code Implementation
	public class Opened3KOFile:IEvent
	{
		// Method pointers to delegates to be called
		
		public delegate void Delegate(object sender, Arguments arguments);
				 
		/// <summary>
		/// Multicast field: listeners run in the order they were added, and a listener that throws
		/// stops the ones after it.
		/// </summary>
		private event Delegate m_methodpointers;
		
		#region IEvent Members

		// Invoke method pointers
		public void Invoke(object sender, IEventArgument arguments)
		{
			// A cast failure is rethrown unchanged, so the raiser learns it passed arguments of
			// another event type.
			try
			{
				// With no listeners the field is null and raising does nothing. Any non-null
				// argument object must be this type's Arguments, or the cast throws.
				if(m_methodpointers != null) m_methodpointers(sender, (Arguments) arguments);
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
				// Only delegates of this type's Delegate can be added; any other delegate type
				// throws InvalidCastException to the caller.
				m_methodpointers += (Delegate) delegateObject;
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
				// Removing a delegate that was never added leaves the list unchanged.
				if(m_methodpointers != null) m_methodpointers -= (Delegate) delegateObject;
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
			public class Values
			{
				private string m_3KOFileLocation = string.Empty;
				public string Loaded3KOFileLocation {get {return m_3KOFileLocation;}}
				
				public Values(string fileLocation)
				{
					// Null and empty paths are both rejected, so listeners can rely on a non-empty
					// location.
					Precondition.Check(fileLocation != null && fileLocation != string.Empty, "Opened3KOFile: fileLocation string not valid.");
					
					m_3KOFileLocation = fileLocation;
				}
			}
			
			private Values m_Values; //values member variable storing global arg info
	
			// Constructor for storing the event's values member variable
			public Arguments(Values values)
			{
				// Values is stored as given; null is not checked here.
				this.m_Values = values;
			}
	
			// Method that must be supported for implementing IEventArgument
			object IEventArgument.ValueObject
			{
				// The interface getter hands back the same Values instance as the typed getter,
				// only typed as object.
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
