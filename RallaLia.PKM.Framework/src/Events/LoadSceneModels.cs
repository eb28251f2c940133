using System;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Summary description for LoadSceneModels.
	/// </summary>
	public class LoadSceneModels : IEvent
	{
		private LoadSceneModels.Delegate m_methodpointers;
		
		public class Arguments : IEventArgument
		{
			public class Values
			{
				private string m_SourceModelLocation = string.Empty;
				private KnowledgeObjectContext m_KOContext;
				
				public Values(string sourceModelLocation, KnowledgeObjectContext context)
				{
					// The location must be non-empty, and the context must be non-null. Unlike
					// LoadDataReference, the context here is the concrete KnowledgeObjectContext.
					Precondition.Check(sourceModelLocation!=null && sourceModelLocation!=string.Empty, "LoadSceneModels: sourceModelLocation string not valid.");
					Precondition.Check(context!=null,	"LoadSceneModels: context object not valid.");
					m_SourceModelLocation = sourceModelLocation;
					// The context is held by reference, so handlers act on the caller's object.
					m_KOContext = context;
				}

				public string SourceModelLocation
				{
					get{return m_SourceModelLocation;}
				}

				public KnowledgeObjectContext Context
				{
					get {return m_KOContext;}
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
		/// <param name="loadSceneModelsEventArgs">The arguments.</param>
		public void Invoke(object sender, IEventArgument loadSceneModelsEventArgs)
		{
			try
			{
				if (m_methodpointers != null)
				{
					// A cast failure is swallowed below. Handlers added before a throwing handler
					// have already run.
					m_methodpointers(sender, (Arguments)loadSceneModelsEventArgs);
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
			try
			{ m_methodpointers += (Delegate)delegateObject; }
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
				if (m_methodpointers != null)
				{
					m_methodpointers -= (Delegate)delegateObject;
				}
			}
			catch (System.InvalidCastException)
			{ }
		}
	}
}
