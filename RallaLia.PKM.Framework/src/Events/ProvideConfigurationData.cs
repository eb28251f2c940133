using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement;

namespace RallaLia.PKM.Framework.Events
{
	// Event Code Implementation
	public class ProvideConfigurationData:IEvent
	{
        #region IEvent Members

        #region Private Data Members

        // Method pointers to delegates to be called
        public delegate void Delegate(object sender, Arguments arguments);
         
        /// <summary>
        /// Listeners run in the order they were added, and a throwing listener stops later ones.
        /// </summary>
        private event Delegate m_methodpointers;
        #endregion

		// Invoke method pointers
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				// The arguments must be this type's Arguments. Cast failures and listener
				// exceptions reach the raiser.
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
				// Other delegate types throw InvalidCastException.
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
                /// <summary>
                /// Not validated, so null or empty are both accepted. Listeners should treat it as
                /// possibly empty.
                /// </summary>
                private string m_DataReferenceType;
                public string DataReferenceType { get { return m_DataReferenceType; } }
                
                private KnowledgeObjectContext m_KOContext;
                public KnowledgeObjectContext Context { get { return m_KOContext; } }
                
                public Values(string dataReferenceType, KnowledgeObjectContext context)
				{
                    // Only the context is required to be non-null.
                    Precondition.Check(context != null, "ProvideConfigurationData: context object not valid.");

                    m_DataReferenceType = dataReferenceType;
                    // Holds the concrete KnowledgeObjectContext, not an interface, so listeners
                    // get the full class.
                    m_KOContext = context;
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
