namespace RallaLia.PKM.JulietApplication.FileManager
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;
	using System.Windows.Forms;

	using RallaLia.Extensibility.KnowledgeObject;
	using RallaLia.Extensibility.N3DServices;
	using RallaLia.Extensibility.Plugins;
	using RallaLia.Extensibility.Producer;

	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Framework.DataTransport;
	using RallaLia.PKM.Framework.FileManagement;
	using RallaLia.PKM.Framework.ObjectManagement;
	using RallaLia.PKM.JulietApplication.UserInterface.Components;
	using RallaLia.PKM.JulietApplication.UserInterface.Utility;
	using RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints;
	using RallaLia.PKM.JulietApplication.UserInterface.Utility.Interaction;
	using RallaLia.PKM.N3DServices;

	using Workspace = RallaLia.PKM.JulietApplication.UserInterface.Components.Workspace;

	/// <summary>
	/// Opens a .3ko for the Producer, loads its configurations into the workspace's context and
	/// saves them back. The Producer works on the file itself (the working file is the original
	/// one); Save As copies it to the new path first and carries on there.
	/// </summary>
	internal class ProducerFileManager : IDisposable
	{
		public delegate void ModelLoadedHandler(object sender, EventArgs args);
		public delegate void OnContextActivated(EventArgs args);

		/// <summary>Raised once a file's first configuration has loaded.</summary>
		public event ModelLoadedHandler ModelLoaded;
		/// <summary>Raised when the new context has been given to the workspace.</summary>
		public event OnContextActivated ContextActivated;
		public event EventHandler BeforeSave3KO;
		public event EventHandler AfterSave3KO;

		private static readonly string DKOFileExtension = ".dko";

		private readonly object m_EventHubKey;
		private readonly IProducerHost m_Host;

		private string m_OriginalFilePath = string.Empty;
		private FileFinder m_FileFinder;
		private ModelDataManager m_ModelDataManager;
		private ProducerPartManager m_PartManager;
		private ProducerFileLoader m_FileLoader;
		private ProducerFileSaver m_FileSaver;
		private MobilizerSettings m_MobilizerSettings;
		private Hashtable m_Configurations = new Hashtable();

		public ProducerFileManager(object eventHubKey, IProducerHost host)
		{
			Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
			Precondition.ArgumentNotNull(host, "host");

			m_EventHubKey = eventHubKey;
			m_Host = host;
		}

		/// <summary>The path the user opened or last saved as.</summary>
		public string OriginalFilePath
		{
			get { return m_OriginalFilePath; }
		}

		/// <summary>The file the Producer reads and writes; the original one.</summary>
		public string WorkingFilePath
		{
			get { return m_OriginalFilePath; }
		}

		public FileFinder FileFinder
		{
			get { return m_FileFinder; }
		}

		/// <summary>
		/// Opens the file: reads its configuration list, makes a context over the workspace's
		/// canvas, passes the security check (a locked file asks for its password) and loads the
		/// first configuration. False when the file holds no configuration or the check fails.
		/// </summary>
		public bool Open3KOFile(string fileName, Workspace workspace, MobilizerSettings mobilizerSettings)
		{
			Precondition.ArgumentNotEmpty(fileName, "fileName");
			Precondition.ArgumentNotNull(workspace, "workspace");

			ReleaseLoadResources();
			m_OriginalFilePath = fileName;
			m_MobilizerSettings = mobilizerSettings;
			CreateLoader(fileName);

			m_Configurations = m_FileLoader.GetConfigurationList();
			ConfigurationProperties configuration = FirstConfiguration(m_Configurations);
			if (configuration == null)
			{
				return false;
			}

			SelectionController selectionController = new SelectionController();
			selectionController.RegisterForEventNotification(m_EventHubKey);
			ThreeKOKnowledgeObject knowledgeObject = new ThreeKOKnowledgeObject(m_FileFinder, fileName, m_EventHubKey);
			// Exports, publishing and the animation engine find the file's folder through this.
			knowledgeObject.KnowledgeObjectOriginalLocation = fileName;
			KnowledgeObjectContext context = new KnowledgeObjectContext(workspace.RenderCanvas, m_PartManager, selectionController,
				new ProducerInteractionController(workspace, workspace.RenderCanvas.ExplicitGroupedPartsSelectionEnabled, m_EventHubKey),
				new ProducerPartCollider(m_EventHubKey, workspace), m_EventHubKey, (IHost)m_Host, knowledgeObject, false, false);
			selectionController.KnowledgeObjectContext = context;
			context.ConfigurationsList = m_Configurations;

			Version fileVersion = ConfigurationsListDataLoader.GetMetadataVersion(m_FileFinder);
			if (!m_FileLoader.PerformSecurityCheck(context, fileVersion))
			{
				context.Dispose();
				return false;
			}
			m_FileLoader.Load3KOProperties(context, fileVersion);

			workspace.KnowledgeObjectContext = context;
			if (ContextActivated != null)
			{
				ContextActivated(EventArgs.Empty);
			}

			if (!LoadWithProgress(context, configuration))
			{
				return false;
			}

			if (ModelLoaded != null)
			{
				ModelLoaded(this, EventArgs.Empty);
			}
			return true;
		}

		/// <summary>
		/// Loads the configuration of the given ID into the context; the previous one has been
		/// disposed by the caller.
		/// </summary>
		public void LoadConfiguration(IKnowledgeObjectContext context, Guid configurationID, MobilizerSettings mobilizerSettings)
		{
			Precondition.ArgumentNotNull(context, "context");
			Invariant.ObjectNotNull(m_FileLoader, "m_FileLoader");

			// The list is read again: configurations may have been added or renamed since opening.
			m_Configurations = m_FileLoader.GetConfigurationList();
			ConfigurationProperties configuration = null;
			foreach (ConfigurationProperties candidate in m_Configurations.Values)
			{
				if (candidate.ID == configurationID)
				{
					configuration = candidate;
				}
			}
			Precondition.ObjectNotNull(configuration, "configuration");

			// The previous configuration disposed its part nodes: the knowledge object lets go of them, and the load adds new ones.
			context.KnowledgeObject.AvailableParts.Clear();
			LoadWithProgress(context, configuration);
		}

		/// <summary>Saves the active configuration into the working file.</summary>
		public void Save3KOFile(IKnowledgeObjectContext context)
		{
			Save3KOFile(context, m_FileFinder);
		}

		/// <summary>
		/// Saves the active configuration, the security and about data through the given finder,
		/// and renews the .dko entry that names the knowledge object.
		/// </summary>
		public void Save3KOFile(IKnowledgeObjectContext context, FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");

			KnowledgeObjectContext koContext = (KnowledgeObjectContext)context;
			if (BeforeSave3KO != null)
			{
				BeforeSave3KO(this, EventArgs.Empty);
			}

			ReleaseSaveResources();
			m_FileSaver = new ProducerFileSaver(fileFinder, m_OriginalFilePath, m_MobilizerSettings, m_ModelDataManager, m_PartManager);
			m_FileSaver.RegisterForEventNotification(m_EventHubKey);
			m_FileSaver.SaveConfiguration(koContext, fileFinder);
			m_FileSaver.SaveAboutInformation(fileFinder, koContext);
			DeleteOldDKOFiles(fileFinder, fileFinder.CurrentKOName);
			CreateDKOFile(fileFinder);
			// Last: the security data hold the hash of everything saved before them.
			m_FileSaver.SaveSecurityInformation(fileFinder, koContext);

			if (AfterSave3KO != null)
			{
				AfterSave3KO(this, EventArgs.Empty);
			}
		}

		/// <summary>Lets go of the saver of the last save.</summary>
		public void ReleaseSaveResources()
		{
			if (m_FileSaver != null)
			{
				m_FileSaver.Dispose();
				m_FileSaver = null;
			}
		}

		/// <summary>
		/// Save As: the current file is copied to the new path, which becomes the file the
		/// Producer reads and writes from then on.
		/// </summary>
		public void UpdateOriginalFilePath(string destinationFileName)
		{
			Precondition.ArgumentNotEmpty(destinationFileName, "destinationFileName");

			if (!string.Equals(Path.GetFullPath(destinationFileName), Path.GetFullPath(m_OriginalFilePath), StringComparison.OrdinalIgnoreCase))
			{
				File.Copy(m_OriginalFilePath, destinationFileName, true);
			}
			m_OriginalFilePath = destinationFileName;

			if (m_FileLoader != null)
			{
				m_FileLoader.Dispose();
			}
			CreateLoader(destinationFileName);
		}

		/// <summary>
		/// Writes the .dko entry (named after the knowledge object) that marks the folder or
		/// container as an expanded knowledge object.
		/// </summary>
		public static void CreateDKOFile(FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");

			string content = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<KnowledgeObject name=\"" +
				System.Security.SecurityElement.Escape(fileFinder.CurrentKOName) + "\" />\r\n";
			using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(content)))
			{
				fileFinder.SaveStream(KOFiles.Original, stream);
			}
		}

		/// <summary>
		/// Deletes the .dko entries at the top of the folder that do not belong to the knowledge
		/// object of the given name.
		/// </summary>
		public static void DeleteOldDKOFiles(FileFinder fileFinder, string knowledgeObjectName)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			Precondition.ArgumentNotNull(knowledgeObjectName, "knowledgeObjectName");

			string keep = FileFinder.GetAsciiFilteredString(knowledgeObjectName) + DKOFileExtension;
			foreach (string file in new List<string>(fileFinder.Folder.Files(string.Empty)))
			{
				if (string.Equals(Path.GetExtension(file), DKOFileExtension, StringComparison.OrdinalIgnoreCase) &&
					!string.Equals(Path.GetFileName(file), keep, StringComparison.OrdinalIgnoreCase))
				{
					fileFinder.Folder.Delete(file);
				}
			}
		}

		public void Dispose()
		{
			ReleaseSaveResources();
			ReleaseLoadResources();
		}

		private void CreateLoader(string fileName)
		{
			m_FileFinder = new FileFinder(fileName, string.Empty);
			if (m_ModelDataManager == null)
			{
				m_ModelDataManager = new ModelDataManager();
				m_PartManager = new ProducerPartManager(m_EventHubKey, m_ModelDataManager);
			}
			m_FileLoader = new ProducerFileLoader(m_FileFinder, fileName, m_ModelDataManager, m_PartManager, m_MobilizerSettings);
			m_FileLoader.RegisterForEventNotification(m_EventHubKey);
		}

		private void ReleaseLoadResources()
		{
			if (m_FileLoader != null)
			{
				m_FileLoader.Dispose();
				m_FileLoader = null;
			}
			m_ModelDataManager = null;
			m_PartManager = null;
			m_FileFinder = null;
		}

		/// <summary>
		/// Loads the configuration while the progress window names each kind of data being read;
		/// false when the load failed (the window has reported why).
		/// </summary>
		private bool LoadWithProgress(IKnowledgeObjectContext context, ConfigurationProperties configuration)
		{
			using (FileLoadProgressWindow progressWindow = new FileLoadProgressWindow())
			{
				return progressWindow.ShowDialog((Control)context.PrimaryCanvas, m_FileLoader, (KnowledgeObjectContext)context, configuration);
			}
		}

		/// <summary>The configuration opened first: the first by name.</summary>
		private static ConfigurationProperties FirstConfiguration(Hashtable configurations)
		{
			ConfigurationProperties first = null;
			foreach (ConfigurationProperties configuration in configurations.Values)
			{
				if (first == null || string.Compare(configuration.Name, first.Name, StringComparison.CurrentCulture) < 0)
				{
					first = configuration;
				}
			}
			return first;
		}
	}
}
