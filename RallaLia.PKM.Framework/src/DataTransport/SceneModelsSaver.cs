/*
 * Listens on the event hub for SaveSceneModels events and acts only on those that carry its own
 * knowledge object context. The constructor registers through RegisterForEventNotification, which
 * leads OnRegisterEvents to hook SaveSceneModel. Dispose runs the base cleanup before it drops the
 * context reference.
 */
using System;
using System.Windows.Forms;
using System.IO;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;

using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement;

using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Events;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework;

using RallaLia.PKM.ErrorManagement;


namespace RallaLia.PKM.Framework.DataTransport
{
	public class SceneModelsSaver : SimpleEventAwareBase
	{
		private KnowledgeObjectContext m_KnowledgeObjectContext = null;
		public SceneModelsSaver(object eventHubKey, KnowledgeObjectContext context)
		{

			Precondition.Check(context != null, "SceneModelsLoader Constructor: context is not valid.");
			this.m_KnowledgeObjectContext = context;
			RegisterForEventNotification(eventHubKey);

		}

		public override void Dispose()
		{
			base.Dispose();
			m_KnowledgeObjectContext = null;
		}

		protected override void OnRegisterEvents(EventHub eventHub)
		{
			base.OnRegisterEvents(eventHub);
			eventHub.RegisterAsListenerForEvent(typeof(SaveSceneModels), new SaveSceneModels.Delegate(SaveSceneModel));
		}

		protected override void OnUnregisterEvents(EventHub eventHub)
		{
			base.OnUnregisterEvents(eventHub);
			eventHub.UnRegisterAsListenerForEvent(typeof(SaveSceneModels), new SaveSceneModels.Delegate(SaveSceneModel));
		}

		private void SaveSceneModel(object sender, SaveSceneModels.Arguments arguments)
		{
			if (arguments.ValueObject.Context == this.m_KnowledgeObjectContext)
			{
				// The path is read from the context's current knowledge object, not from the event
				// arguments.
				string filePath = this.m_KnowledgeObjectContext.KnowledgeObject.KnowledgeObjectFilePath;
				// A missing file ends in a FileNotFoundException that this handler does not catch;
				// only an ArgumentException from the block below is shown in a message box.
				if (File.Exists(filePath))
				{
					try
					{
						// ToUpper makes the match case-insensitive, so "plant.3ko" and "PLANT.3KO"
						// both take the first case; any other extension falls to default and does
						// nothing.
						string extension = Path.GetExtension(filePath).ToUpper();
						switch (extension)
						{
							case (".3KO"):
								{
									KnowledgeObject kObj = (KnowledgeObject)m_KnowledgeObjectContext.KnowledgeObject;
									break;
								}
							default:
								break;
						}

					}
					catch (ArgumentException ex)
					{
						MessageBox.Show("SaveSceneModel: " + ex.Message);
					}

				}
				else
				{
					throw new FileNotFoundException("SceneModelsSaver: The specified file, " + filePath + ", does not exist.");
				}
			}

		}


	}
}
