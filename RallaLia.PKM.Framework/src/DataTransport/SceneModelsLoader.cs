/*
 * Listens on the event hub for LoadSceneModels events and, for events that carry its own knowledge
 * object context, opens the named file as a knowledge object. The constructor stores the context
 * and registers with the hub, which calls OnRegisterEvents to hook LoadSceneModel, and
 * OnUnregisterEvents detaches that handler again. The loaded object is kept in KnowledgeObject,
 * and each successful load replaces the previous one.
 */
using System;
using System.Windows.Forms;
using System.IO;

using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;

using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.AssemblyManagement;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework;

using RallaLia.PKM.ErrorManagement;



namespace RallaLia.PKM.Framework.DataTransport
{
	public class SceneModelsLoader : SimpleEventAwareBase
	{
		private IKnowledgeObjectContext m_KnowledgeObjectContext = null;
		private KnowledgeObject m_KnowledgeObject = null;
		public KnowledgeObject KnowledgeObject
		{
			get { return m_KnowledgeObject; }
		}

		public SceneModelsLoader(object eventHubKey, IKnowledgeObjectContext context)
		{
			
			Precondition.Check(context != null, "SceneModelsLoader Constructor: context is not valid.");
			this.m_KnowledgeObjectContext = context;
			RegisterForEventNotification(eventHubKey);

		}

		protected override void OnRegisterEvents(EventHub eventHub)
		{
			base.OnRegisterEvents(eventHub);
			eventHub.RegisterAsListenerForEvent(typeof(LoadSceneModels), new LoadSceneModels.Delegate(LoadSceneModel));
		}

		protected override void OnUnregisterEvents(EventHub eventHub)
		{
			base.OnUnregisterEvents(eventHub);
			eventHub.UnRegisterAsListenerForEvent(typeof(LoadSceneModels), new LoadSceneModels.Delegate(LoadSceneModel));
		}

		private void LoadSceneModel(object sender, LoadSceneModels.Arguments arguments)
		{
			// Events for other contexts are ignored, and this comparison is by reference, so only
			// the very context passed to the constructor matches.
			if (arguments.ValueObject.Context == this.m_KnowledgeObjectContext)
			{
				string filePath = arguments.ValueObject.SourceModelLocation;
				if (File.Exists(filePath))
				{
					try
					{
						// Uppercasing makes the match case-insensitive; for example "car.3ko"
						// yields ".3KO" and takes the first case.
						string extension = Path.GetExtension(filePath).ToUpper();
						switch (extension)
						{
							case (".3KO"):
								{
									m_KnowledgeObject = new ThreeKOKnowledgeObject(null, filePath, base.EventHubKey);
									break;
								}
							default:
								{
									Invariant.Check(false, "Invalid file type");
									break;
								}
						}

					}
					catch (ArgumentException ex)
					{
						// Only an ArgumentException becomes a message box here; any other
						// exception, and the FileNotFoundException below, leaves this handler.
						MessageBox.Show("LoadSceneModel: " + ex.Message);
					}

				}
				else
				{
					throw new FileNotFoundException("The specified file, " + filePath + ", does not exist.");
				}
			}
		}
		

	}
}
