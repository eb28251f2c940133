using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	// Event Code Implementation
	public class Opening3KOFile:IEvent
	{
		// Method pointers to delegates to be called
		
		public delegate void Delegate(object sender, Arguments arguments);
				 
		/// <summary>
		/// Listeners run in the order they were added, and one that throws stops the rest.
		/// </summary>
		private event Delegate m_methodpointers;
		
		#region IEvent Members

		// Invoke method pointers
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				// With no listeners nothing happens. The arguments must be this type's Arguments,
				// otherwise the cast failure reaches the raiser.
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
				// A delegate of any other type throws InvalidCastException to the caller.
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
				// Removing an absent delegate changes nothing.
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
				public string Desired3KOFileLocation { get { return m_3KOFileLocation; } }
                /// <summary>
                /// Set only through the constructor and not checked; it says whether the open came
                /// from the start page.
                /// </summary>
                private bool m_IsFromStartPage;
                public bool IsFromStartPage { get { return m_IsFromStartPage; } }

                public Values(string fileLocation, bool isFromStartPage)
				{
                    // Null and empty paths are rejected; the flag has no check.
                    Precondition.Check(fileLocation != null && fileLocation != string.Empty, "Opening3KOFile: fileLocation string not valid.");

                    this.m_3KOFileLocation = fileLocation;
                    this.m_IsFromStartPage = isFromStartPage;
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
