/*
 * Carries a load-configuration request from a sender to every registered handler through the
 * IEvent interface. Senders build an Arguments around a Values object whose constructor checks the
 * configuration id, source model location and description, then pass it to Invoke. AddListener and
 * RemoveListener combine or strip handlers in one multicast delegate field, and Invoke calls them
 * in the order they were added. An argument or listener of the wrong type raises
 * InvalidCastException, which is caught and dropped without notice.
 */
using System;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{

	/// <summary>
	/// Summary description for LoadConfiguration.
	/// </summary>
	public class LoadConfiguration : IEvent
	{

		/// <summary>
		/// Null until the first AddListener; += on a null delegate just yields the added handler.
		/// </summary>
		private LoadConfiguration.Delegate m_methodpointer;

		public class Arguments : IEventArgument
		{
			public class Values
			{
				public Values(Guid configurationId, string sourceModelLocation, string configurationDescription)
				{
					// Guid.Empty is rejected as an id, and a null or empty source location and a
					// null description are checked likewise, though an empty description passes.
					Precondition.Check(!configurationId.Equals(Guid.Empty), "LoadConfiguration: configurationId cannot be empty.");
					Precondition.Check(sourceModelLocation!=null && sourceModelLocation!=string.Empty, "LoadConfiguration: sourceModelLocation string not valid.");
					Precondition.Check(configurationDescription!=null, "LoadConfiguration: configuartionDescription not valid.");
					m_ConfigurationId = configurationId;
					m_SourceModelLocation = sourceModelLocation;
					m_ConfigurationDescription = configurationDescription;
				}
				
				/// <summary>
				/// Field initializers run before the constructor body, so these defaults are
				/// overwritten on every construction.
				/// </summary>
				private Guid m_ConfigurationId = Guid.Empty;
				private string m_SourceModelLocation = string.Empty;
				private string m_ConfigurationDescription = string.Empty;

				public Guid ConfigurationId
				{ 
					get { return m_ConfigurationId; }
				}

				public string SourceModelLocation
				{
					get { return m_SourceModelLocation; }
				}

				public string ConfigurationDescription
				{
					get { return m_ConfigurationDescription; }
				}
			}

			private Values m_Values;

			public Arguments(Values values)
			{ m_Values = values; }

			object IEventArgument.ValueObject
			{ get { return this.ValueObject; }}

			public Values ValueObject
			{ get { return m_Values; }}	

		}

		public delegate void Delegate(object sender, Arguments arguments);


		/// <summary>
		/// IEvent interface member used to invoke the event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="loadConfigurationEventArgs">The arguments.</param>
		public void Invoke(object sender, IEventArgument loadConfigurationEventArgs)
		{
			try
			{
				// With no listeners the call is skipped, so invoking a fresh event does nothing.
				if (m_methodpointer != null)
				{
					// The cast happens before any handler runs, so a different IEventArgument type
					// throws here, the catch below swallows it, and no handler sees the event. An
					// InvalidCastException thrown inside a handler is swallowed the same way and
					// stops the handlers after it.
					m_methodpointer(sender, (Arguments)loadConfigurationEventArgs);
				}
			}
			catch (InvalidCastException)
			{ }
		}

		/// <summary>
		/// IEvent interface member used to add a handler.
		/// </summary>
		/// <param name="delegateObject">The delegate object.</param>
		public void AddListener(System.Delegate delegateObject)
		{
			// A delegate of another type fails the cast and is ignored, leaving the listener list
			// unchanged.
			try
			{ m_methodpointer += (Delegate)delegateObject; }
			catch (System.InvalidCastException)
			{ }
		}

		/// <summary>
		/// IEvent interface member used to remove a listener.
		/// </summary>
		/// <param name="delegateObject">The delegate object.</param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if (m_methodpointer != null)
				{
					// Removes the last matching occurrence; removing the only handler sets the
					// field back to null.
					m_methodpointer -= (Delegate)delegateObject;
				}
			}
			catch (System.InvalidCastException)
			{ }
		}
	}
}
