using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Summary description for OpenLink.
	/// </summary>
	public class OpenLink : IEvent
	{
		// Method pointers to delegates to be called
		public delegate void OpenLinkDelegate(Object Sender, Arguments args);

		/// <summary>
		/// Listeners run in the order they were added.
		/// </summary>
		private event OpenLinkDelegate m_MethodPointers;

		#region IEvent Members

		/// <summary>
		/// Invoke method pointers
		/// </summary>
		/// <param name="sender">Object that sent the event</param>
		/// <param name="eventArgs">Arguments</param>
		public void Invoke(Object sender, IEventArgument eventArgs)
		{
			try
			{
				// An ApplicationException from a listener is swallowed here, and listeners after
				// it are skipped without the raiser knowing. Other exceptions, including a failed
				// cast, still propagate.
				if(m_MethodPointers != null) m_MethodPointers(sender, (Arguments) eventArgs);
			}
            catch (ApplicationException) { }
		}

		/// <summary>
		/// Subscribe a new delegate
		/// </summary>
		/// <param name="delegateObject">New OpenLink Delegate</param>
		public void AddListener(Delegate delegateObject)
		{
			try
			{
				// A delegate of the wrong type is silently ignored and never subscribed, so the
				// caller gets no error.
				m_MethodPointers += (OpenLinkDelegate) delegateObject;
			}
            catch (InvalidCastException) { }
		}

		/// <summary>
		/// Remove a delegate
		/// </summary>
		/// <param name="delegateObject">OpenLink Delegate to remove</param>
		public void RemoveListener(Delegate delegateObject)
		{
			try
			{
				// A delegate of the wrong type, or one not subscribed, is ignored.
				m_MethodPointers -= (OpenLinkDelegate) delegateObject;
			}
            catch (InvalidCastException) { }
		}
		#endregion

		/// <summary>
		/// Arguments to the opened link event.
		/// </summary>
		public class Arguments : IEventArgument
		{
			/// <summary>
			/// Values for the event.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// Constructs a new set of values.
				/// </summary>
				/// <param name="link">Link affected.</param>
				/// <param name="currentWorkingDirectory">Current working directory.</param>
				public Values(ILink link, string currentWorkingDirectory)
				{
					// Neither value is checked, so both the link and the working directory may be
					// null.
					m_Link = link;
					m_CurrentWorkingDirectory = currentWorkingDirectory;
				}

				#region Public Properties

				/// <summary>
				/// Gets the link affected.
				/// </summary>
				public ILink Link
				{
					get { return m_Link; }
				}

				/// <summary>
				/// Gets the current working directory.
				/// </summary>
				public string CurrentWorkingDirectory
				{
					get { return m_CurrentWorkingDirectory; }
				}

				#endregion
				#region Private Data Members

				/// <summary>
				/// The link affected.
				/// </summary>
				private ILink m_Link;

				/// <summary>
				/// The current working directory.
				/// </summary>
				private string m_CurrentWorkingDirectory;

				#endregion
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
