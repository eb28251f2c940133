using System;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Event that is invoked when the user performs an operation from the toolbar pertaining to manual save of configurations.
	/// </summary>
	public class SaveConfiguration : IEvent
	{
		/// <summary>
		/// Arguments class for <see cref="Delegate">SaveConfiguration delegate</see>.
		/// </summary>
		public class Arguments : IEventArgument
		{
			/// <summary>
			/// Values class for reference in <see cref="IEventArgument.ValueObject"/> class.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// Always overwritten by the constructor with a non-empty string.
				/// </summary>
				private string	m_SourceModelLocation	=	string.Empty;

				/// <summary>
				/// SourceModelLocation parameter.
				/// </summary>
				public string SourceModelLocation
				{
					get
					{
						return m_SourceModelLocation;
					}
				}

				/// <summary>
				/// Initializes a new instance of this class.
				/// </summary>
				/// <param name="sourceModelLocation">Source Model Location.</param>
				/// <exception cref="System.ArgumentException">
				/// Invalid sourceModelLocation string.
				/// </exception>
				public Values(string sourceModelLocation)
				{
					// Null and empty locations are both rejected.
					Precondition.Check(sourceModelLocation != null && sourceModelLocation != string.Empty, "SaveConfiguration: sourceModelLocation string not valid.");

					m_SourceModelLocation	=	sourceModelLocation;
				}
			}

			private Values m_Values;

			/// <summary>
			/// Initializes a new instance of <see cref="Arguments"/> class.
			/// </summary>
			/// <param name="values">Values container of this Arguments object.</param>
			public Arguments(Values values)
			{
				// Not null-checked, so ValueObject may be null.
				m_Values = values;
			}

			object IEventArgument.ValueObject {
				get{ return ValueObject; }
			}
			
			/// <summary>
			/// Values object containing data for SaveConfiguration.
			/// </summary>
			public Values ValueObject
			{
				get{ return m_Values;}
			}
		}

		///<summary>
		///Method pointer delegate to current event.
		///</summary>
		///
		///<param name="sender">Object that raised the event</param>
		///<param name="arguments">Arguments for event.</param>
		///
		///<seealso cref="SaveConfiguration.Arguments"/>
		public delegate void Delegate(object sender, Arguments arguments);

		/// <summary>
		/// Null until the first listener is added, and null again after the last one is removed.
		/// </summary>
		private Delegate m_methodpointers;

		/// <summary>
		/// Method to raise this event.
		/// </summary>
		///
		/// <param name="sender">The object raising this event.</param>
		/// <param name="saveConfigurationEventArgs">Arguments for this event, should be an instance of 
		/// <see cref="Arguments"/>.</param>
		public void Invoke(object sender, IEventArgument saveConfigurationEventArgs)
		{
			// InvalidCastException is swallowed here. A wrong argument type is ignored silently,
			// and so is such an exception from a subscriber, which also skips the subscribers
			// after it.
			try
			{
				if (m_methodpointers != null)
				{
					// Subscribers run in the order they were added.
					m_methodpointers(sender, (Arguments) saveConfigurationEventArgs);
				}
			}
			catch (System.InvalidCastException)
			{
				// WARNING: we don't want to show an error to the User.
			}
		}
		/// <summary>
		/// Add a delegate to be called when this event is raised.
		/// </summary>
		///
		/// <param name="delegateObject">Delegate should be of type SaveConfiguration.Delegate.</param>
		public void AddListener(System.Delegate delegateObject)
		{
			// A delegate of the wrong type is dropped without notice, so a failed subscription
			// cannot be seen by the caller.
			try
			{
				m_methodpointers += (SaveConfiguration.Delegate)delegateObject;
			}
			catch (System.InvalidCastException)
			{
				// WARNING: we don't want to show an error to the User.
			}
		}
        
	    /// <summary>
		/// Remove a delegate from being called when this event is raised.
		/// </summary>
		///
		/// <param name="delegateObject">Delegate should be of type SaveConfiguration.Delegate.</param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				// Removing a delegate from an empty chain or one that was never added does
				// nothing.
				if(m_methodpointers != null)
				{
					m_methodpointers -= (SaveConfiguration.Delegate) delegateObject;
				}
			}
			catch (System.InvalidCastException)
			{
				// WARNING: we don't want to show an error to the User.
			}                   
		}
	}
}
