namespace RallaLia.PKM.JulietApplication.FileManager
{
	using System;
	using System.IO;
	using System.Windows.Forms;

	using RallaLia.Extensibility.KnowledgeObject;
	using RallaLia.Extensibility.N3D;
	using RallaLia.Extensibility.N3DServices;

	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Events;
	using RallaLia.PKM.Framework.DataTransport;
	using RallaLia.PKM.Framework.Events;
	using RallaLia.PKM.Framework.FileManagement;
	using RallaLia.PKM.Framework.FileManagement.FileLoading;
	using RallaLia.PKM.Framework.ObjectManagement;
	using RallaLia.PKM.Framework.ObjectManagement.Attachments;
	using RallaLia.PKM.Framework.ObjectManagement.GuideManagement;
	using RallaLia.PKM.Framework.ObjectManagement.SecurityManagement;
	using RallaLia.PKM.JulietApplication.UserInterface.Components;
	using RallaLia.PKM.N3DServices;

	using Quaranor;

	/// <summary>
	/// Provides the means to load data for a Producer knowledge object from an
	/// existing location such as a directory or a file.
	/// </summary>
	/// 
	/// <threadsafety static="true" instance="false"/>
	public class ProducerFileLoader : FileLoaderBase
	{
		/// <summary>
		/// The loader keeps one guide loader at a time; LoadConfiguration replaces it and Dispose
		/// releases it.
		/// </summary>
		private ModelDataManager m_ModelDataManager;
		private ProducerPartManager m_PartManager;
		private GuideDataLoader m_GuideDataLoader;
		private MobilizerSettings m_MobilizerSetting;

		/// <summary>
		/// The constructor
		/// </summary>
		/// <param name="fileFinder">File finder object for Juliet's producer</param>
		/// <param name="fullPath">The path to the source knowledge object</param>
		/// <param name="modelDataManager">The model data manager</param>
		/// <param name="partManager">Manages parts for Juliet's producer</param>
		public ProducerFileLoader(FileFinder fileFinder, string fullPath, ModelDataManager modelDataManager, ProducerPartManager partManager, MobilizerSettings mobilizerSettings)
			: base(partManager)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			Precondition.ArgumentNotNull(fullPath, "fullPath");
			Precondition.ArgumentNotEmpty(fullPath, "fullPath");
			Precondition.ArgumentNotNull(modelDataManager, "modelDataManager");
			Precondition.ArgumentNotNull(partManager, "partManager");

			m_MobilizerSetting = mobilizerSettings;
			m_ModelDataManager = modelDataManager;
			m_PartManager = partManager;
			this.Initialize(fullPath, fileFinder);
		}
		/// <summary>
		/// Performs a security check for a Producer knowledge object by determining
		/// if the document is 3ko-locked, and if so, attempts to unlock the knowledge object.
		/// </summary>
		/// <param name="context">The knowledge object context.</param>
		/// <param name="fileVersion">Current file version</param>
		/// <returns>True if the check succeeds, false if something goes wrong during the check.</returns>
		/// <remarks>This method assumes that the file finder has been initialized.</remarks>
		public bool PerformSecurityCheck(KnowledgeObjectContext context, Version fileVersion)
		{
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(fileVersion, "fileVersion");
			Invariant.ObjectNotNull(this.FileFinder, "FileFinder");

			// Content older than version 4.1 carries no security data, so it receives an empty
			// SecurityInfo and passes without any check.
			if (fileVersion >= FileVersion41)
			{
				try
				{
					this.LoadSecurityData(context);

					// From 4.2 onward the content hash is always compared; for 4.1 it is compared
					// only when the content is locked.
					if (fileVersion >= FileVersion42 || context.SecurityInformation.Is3koLocked)
					{
						string currentHashCode = SecurityEngine.GetCurrentContentHashCode(this.FileFinder);
						if (context.SecurityInformation.ContentHashCode != currentHashCode)
						{
							// A hash mismatch only warns the user; loading still goes ahead.
							MessageBox.Show(
								Resources.Strings.JulietApplicationStrings.InvalidContentHashWarning,
								Resources.Strings.JulietApplicationStrings.SecurityMessageBoxTitle,
								MessageBoxButtons.OK,
								MessageBoxIcon.Warning);
						}
					}

					if (context.SecurityInformation.Is3koLocked)
					{
						using (PasswordEntryDialog passwordDialog = new PasswordEntryDialog(context.SecurityInformation, this.FileFinder))
						{
							if (passwordDialog.ShowDialog() != DialogResult.OK)
							{
								// Cancelling the password dialog stops the load.
								return false;
							}
							else if (passwordDialog.IsDefaultPasswordUsed)
							{
								// With the default password the lock is cleared by replacing the
								// security data with an empty SecurityInfo.
								context.SecurityInformation = new SecurityInfo();
							}
						}
					}
				}
				catch (Exception)
				{
					MessageBox.Show(Resources.Strings.JulietApplicationStrings.InvalidSecurityDataError,
						Resources.Strings.JulietApplicationStrings.SecurityMessageBoxTitle,
						MessageBoxButtons.OK,
						MessageBoxIcon.Error);
					return false;
				}

			}
			else
			{
				context.SecurityInformation = new SecurityInfo();
			}

			// Every successful path leaves SecurityInformation non-null.
			Postcondition.ObjectNotNull(context.SecurityInformation, "SecurityInformation");
			return true;
		}
		/// <summary>
		/// Loads data from the source knowledge object.
		/// </summary>
		/// <param name="configuration">Active configuration.</param>
		/// <param name="context">Knowledge object context.</param>
		/// <returns>true if the loading was successful, otherwise false.</returns>
		/// <remarks>This method assumes that the file finder has been initialized.</remarks>
		public override bool LoadConfiguration(
			ConfigurationProperties configuration,
			IKnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull(configuration, "configuration");
			Precondition.ObjectNotNull(this.FileFinder, "m_FileFinder");
			Precondition.Check(this.IsVersionSupported(configuration), "The version of the configuration is not supported");
			Precondition.ObjectNotNull(m_ModelDataManager, "m_ModelDataManager");
			Precondition.ObjectNotNull(m_PartManager, "m_PartManager");

			// The flag stays set while the steps below run and is cleared only at the end; an
			// exception part way through leaves it set.
			context.ConfigurationLoading = true;

			// The configuration is prepared for loading before any files are read, with a
			// Producer-specific manager for excluded nodes.
			this.PrepareLoading(context, configuration, new ProducerExcludedNodesManager());

			string configurationListVersionString = ConfigurationsListDataLoader.GetConfigurationsListMetadataVersion(this.FileFinder);
			Version configurationListVersion = new Version(configurationListVersionString);
			// The Mobilizer template files are copied into the workspace before loading starts, so
			// the steps below can find them.
			if (this.FileFinder.FileExists(KOFiles.MobilizerTemplate))
			{
				// load files from Mobilizer template to Producer workspace (temp directory)
				this.FileFinder.PopulateMobilizerTemplate();
			}

			// Any guide loader left over from an earlier load is disposed before a new one is
			// created.
			if (m_GuideDataLoader != null)
			{
				m_GuideDataLoader.Dispose();
			}
			m_GuideDataLoader = new GuideDataLoader(this.EventHubKey, context);

			// The |= keeps a resave flag already set; content older than the current data version
			// also forces the model to be saved again.
			context.KnowledgeObject.ResaveModel |= !IsFileVersionCurrent();

			(context as KnowledgeObjectContext).AboutInformation.IsEvalVersion = false;
			base.LoadCameraData(context, configuration, configurationListVersion);

			base.LoadStartUpData(context, configuration, false, true, false);

			// load model
			this.NotifyMetadataLoadStarting(KOFiles.TransformMatrix);

			// The model is loaded first. Parts, attachments and the flat tree below depend on the
			// scene it fills.
			m_ModelDataManager.Load(this.FileFinder.Folder, configurationListVersion, null, context.ActiveConfiguration.Workspace.Pixel3Scene);
			
			// load parts
			this.NotifyMetadataLoadStarting(KOFiles.PartsListMetadata);

			m_PartManager.LoadParts(this.FileFinder);
			// Parts are added to the workspace before attach relationships are loaded, since those
			// relationships refer to the parts.
			foreach (IWorkspaceObject wsItem in m_PartManager)
			{
				context.ActiveConfiguration.Workspace.Insert(wsItem);
			}

			AttachRelationships attachRelationships = context.ActiveConfiguration.Workspace.AttachRelationships as AttachRelationships;
			Invariant.ObjectNotNull(attachRelationships, "Invalid attach relationships");
			attachRelationships.Load(this.FileFinder, m_PartManager);
			context.ActiveAttachments.InterpretUsingCurrentLocations();

			KnowledgeObject knowledgeObject = context.KnowledgeObject as KnowledgeObject;
			Invariant.ObjectNotNull(knowledgeObject, "knowledgeObject");

			// The flat tree is built from both the model and the parts, so it must come after both
			// are loaded.
			knowledgeObject.LoadFlatTree(m_ModelDataManager, m_PartManager);
			this.RefreshScene();

			this.LoadHierarchyData(context, configuration);
			this.FinishHierarchyLoad(context);

			base.LoadLinksData(context, configuration, configurationListVersion);
			base.LoadLabelsData(context, configuration);
			base.LoadCalloutsData(context, configuration, configurationListVersion, false);

			// Constraint settings are applied before constraints load, and animation settings
			// before animations, so the loaded items pick them up.
			context.ConstraintManager.ShowAnimatedConstraintTooltips = true;
			base.LoadConstraintsData(context, configurationListVersion);
			this.LoadGuides(context, configuration);
			base.LoadFlowsData(context);

			context.ActiveConfiguration.AnimationManager.AlwaysDelayLoad = true;
			base.LoadAnimationsData(context, configuration, configurationListVersion);
			base.TaskDataLoader.ShowAnimationMissingWarning = true;
			// Tasks load after animations, so a task that refers to an animation that is missing
			// can raise a warning.
			base.LoadTasksData(context, configuration, configurationListVersion);
			base.LoadSnapshotData(context, configuration, configurationListVersion);

			if (m_MobilizerSetting != null)
			{
				m_MobilizerSetting.LoadConfiguration(configuration, this.FileFinder);
			}

			// The ConfigurationLoaded event fires only after the flag is cleared, so handlers see
			// a finished load.
			context.ConfigurationLoading = false;
			
			EventHub hub = EventHubController.Instance[this.EventHubKey];
			Invariant.ObjectNotNull(hub, "hub");
			hub.Events[typeof(ConfigurationLoaded)].Invoke(this, new ConfigurationLoaded.Arguments(new ConfigurationLoaded.Arguments.Values(context.ActiveConfiguration, context)));

			return true;
		}
		/// <summary>
		/// Cleans up any remaining resources used by the class.
		/// </summary>
		public override void Dispose()
		{
			// The guide loader is disposed separately after the base class, and the field is set
			// to null so a second Dispose does nothing.
			base.Dispose();

			if (m_GuideDataLoader != null)
			{
				m_GuideDataLoader.Dispose();
				m_GuideDataLoader = null;
			}
		}
		/// <summary>
		/// Stops the flow of data from the object to the specified event hub.
		/// </summary>
		/// <param name="eventHubKey">The key to the event hub.</param>
		public override void UnregisterForEventNotification(object eventHubKey)
		{
			Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

			base.UnregisterForEventNotification(eventHubKey);

			if (m_GuideDataLoader != null)
			{
				m_GuideDataLoader.UnregisterForEventNotification(eventHubKey);
			}
		}
		/// <summary>
		/// Loads the guide data of the knowledge object.
		/// </summary>
		/// <param name="context">The object that houses the configuration and its objects.</param>
		/// <param name="configuration">The configuration from which to load the data.</param>
		/// <remarks>This method assumes that the file finder has been initialized.</remarks>
		private void LoadGuides(IKnowledgeObjectContext context, ConfigurationProperties configuration)
		{
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(configuration, "configuration");
			Precondition.ObjectNotNull(this.FileFinder, "FileFinder");

			base.NotifyMetadataLoadStarting(KOFiles.Guides);
			// A missing guides file is not an error; the configuration then simply has no guides.
			if (this.FileFinder.FileExists(KOFiles.Guides))
			{
				using (Stream stream = this.FileFinder.GetStream(KOFiles.Guides))
				{
					m_GuideDataLoader.LoadData(stream, context.ActiveConfiguration as KnowledgeObjectConfiguration, configuration, String.Empty);
				}
			}
		}
		private void RefreshScene()
		{
			EventHub hub = EventHubController.Instance[this.EventHubKey];
			Invariant.ObjectNotNull(hub, "hub");
			hub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
		}
		/// <summary>
		/// True when the data version stored in the configurations list is at least the current
		/// data version.
		/// </summary>
		private bool IsFileVersionCurrent()
		{
			Precondition.ObjectNotNull(this.FileFinder, "FileFinder");

			string versionString = ConfigurationsListDataLoader.GetConfigurationsListMetadataVersion(this.FileFinder);
			Version version = new Version(versionString);
			Version currentVersion = new Version(ThreeKOKnowledgeObject.CurrentDataVersion);

			return version >= currentVersion;
		}
	}
}
