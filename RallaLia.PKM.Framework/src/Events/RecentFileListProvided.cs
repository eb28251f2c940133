using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.FileManagement;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Carries the recent-file collection to listeners.
	/// </summary>
	public class RecentFileListProvided : IEvent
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
				// The arguments must be this type's Arguments. Cast failures and listener
				// exceptions reach the raiser.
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
			public class Values
			{
                private RecentFileCollection m_RecentFileCollection;
                public RecentFileCollection RecentFileCollection { get { return m_RecentFileCollection; } }

                public Values(RecentFileCollection collection)
				{
                    // A null collection is rejected. An empty collection is accepted.
                    Precondition.Check(!(collection == null), "RecentFileListProvided: collection object not valid.");

                    // The collection is kept by reference, not copied.
                    m_RecentFileCollection = collection;
				}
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
