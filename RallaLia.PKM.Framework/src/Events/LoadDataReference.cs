/*
 * Broadcasts a request to load a data reference, bundling its type, path, knowledge-object
 * context, configuration and the version to load into a Values object. Senders wrap Values in
 * Arguments and call Invoke, which casts the argument and runs each handler registered through
 * AddListener in the order added; RemoveListener strips one. Unlike LoadConfiguration, a cast
 * failure here is rethrown with its stack trace intact, so a wrong argument or listener type
 * reaches the caller.
 */
using System;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Summary description for LoadDataReference.
	/// </summary>
	public class LoadDataReference : IEvent
	{

		private LoadDataReference.Delegate m_methodpointer;

		public class Arguments : IEventArgument
		{
			public class Values
			{
				/// <summary>
				/// Not checked by the constructor, so this may be null.
				/// </summary>
				private string m_DataReferenceType;
				private string m_DataReferencePath = string.Empty;
				private IKnowledgeObjectContext m_KOContext;
				/// <summary>
				/// Also passed through unchecked, so Configuration may be null while Context may
				/// not.
				/// </summary>
				private IKnowledgeObjectConfiguration m_KOConfiguration;
				private Version m_VersionToBeLoaded;

				public Values(string dataReferenceType,
					string dataReferencePath,
					IKnowledgeObjectContext context,
					IKnowledgeObjectConfiguration configuration,
					Version versionToBeLoaded)
				{
					Precondition.Check(dataReferencePath!=null || dataReferencePath!=string.Empty, "LoadDataReference: dataReferencePath string not valid.");
					// Context and version must be non-null; type and configuration are stored as
					// given.
					Precondition.Check(context!=null,	"LoadDataReference: context object not valid.");
					Precondition.Check(versionToBeLoaded!=null, "LoadDataReference: invalid version to be loaded.");
					
					m_DataReferenceType = dataReferenceType;
					m_DataReferencePath = dataReferencePath;
					m_KOContext = context;
					m_KOConfiguration = configuration;
					m_VersionToBeLoaded = versionToBeLoaded;
				}

				public string DataReferenceType
				{
					get{return m_DataReferenceType;}
				}

				public string DataReferencePath
				{
					get {return m_DataReferencePath;}
				}

				public IKnowledgeObjectContext Context
				{
					get {return m_KOContext;}
				}

				public IKnowledgeObjectConfiguration Configuration
				{
					get {return m_KOConfiguration;}
				}

				public Version VersionToBeLoaded
				{
					get {return m_VersionToBeLoaded;}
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

		/// <summary>
		/// Handlers receive the concrete Arguments, so they read ValueObject without casting.
		/// </summary>
		public delegate void Delegate(object sender, Arguments arguments);

		/// <summary>
		/// IEvent interface member used to invoke the event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="arguments">The arguments.</param>
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				// With no listeners nothing runs and no cast is attempted, so a wrong argument
				// type goes unnoticed until someone subscribes.
				if (m_methodpointer != null)
				{
					m_methodpointer(sender, (Arguments)arguments);
				}
			}
			catch (InvalidCastException ex)
			{ throw; }
		}

		/// <summary>
		/// IEvent interface member used to add a handler.
		/// </summary>
		/// <param name="delegateObject"></param>
		public void AddListener(System.Delegate delegateObject)
		{
			// A non-matching delegate throws InvalidCastException to the caller and the list is
			// left unchanged.
			try
			{ m_methodpointer += (Delegate)delegateObject; }
			catch (System.InvalidCastException ex)
			{ throw; }
		}

		/// <summary>
		/// IEvent interface member used to remove a listener.
		/// </summary>
		/// <param name="delegateObject">The delegate object.</param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				// The null guard skips removal when nothing is registered; removing a handler that
				// was never added leaves the list as it was.
				if (m_methodpointer != null)
				{
					m_methodpointer -= (Delegate)delegateObject;
				}
			}
			catch (System.InvalidCastException ex)
			{ throw; }
		}
	}
}
