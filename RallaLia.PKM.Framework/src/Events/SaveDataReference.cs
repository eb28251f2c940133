using System;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Summary description for SaveDataReference.
	/// </summary>
	public class SaveDataReference : IEvent
	{
		public class Arguments : IEventArgument
		{
			public class Values
			{
				private KnowledgeObjectContext m_KOContext;
				/// <summary>
				/// Always set to a non-empty string by the constructor.
				/// </summary>
				private string	m_DestinationLocation		=	string.Empty;

				public KnowledgeObjectContext Context
				{
					get{ return m_KOContext; }
				}
				public string DestinationLocation
				{
					get{ return m_DestinationLocation; }
				}
				public Values(string destinationLocation, KnowledgeObjectContext context)
				{
					// The destination and the context are both required. Null or empty input
					// throws before any field is set.
					Precondition.Check(destinationLocation != null && destinationLocation != string.Empty, "SaveDataReference: destination location not valid.");
					Precondition.Check(context != null, "SaveDataReference: context object not valid.");

					m_DestinationLocation	=	destinationLocation;
					m_KOContext				=	context;
				}
			}

			private Values m_Values;

			public Arguments(Values values)
			{
				// Not null-checked, so ValueObject may be null.
				m_Values = values;
			}
			object IEventArgument.ValueObject {
				get{ return ValueObject; }
			}
			public Values ValueObject
			{
				get{ return m_Values;}
			}
		}

        
		/// <summary>
		/// Method pointer delegate to current event.
		/// </summary>
		///
		/// <param name="sender">Object that raised the event</param>
		/// <param name="arguments">Arguments for event.</param>
		///
		/// <seealso cref="Arguments"/>
		public delegate void Delegate(object sender, Arguments arguments);

        private Delegate m_methodpointers;

		public void Invoke(object sender, IEventArgument arguments)
		{
			try 
			{
				// Raising the event with no listeners does nothing.
				if (m_methodpointers != null)
				{
					m_methodpointers(sender, (Arguments) arguments);
				}
			}
			catch (System.InvalidCastException)
			{
				// The rethrow keeps the stack trace, and it also covers cast failures inside
				// subscribers.
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}
		}
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// The cast fails for any other delegate type, and the chain is then unchanged.
				m_methodpointers += (SaveDataReference.Delegate) delegateObject;
			}
			catch (System.InvalidCastException)
			{
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}
		}
        
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if(m_methodpointers != null)
				{
					// A delegate that was never added leaves the chain unchanged.
					m_methodpointers -= (SaveDataReference.Delegate)delegateObject;
				}
			}
			catch (System.InvalidCastException)
			{
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}                   
		}
	}
}
