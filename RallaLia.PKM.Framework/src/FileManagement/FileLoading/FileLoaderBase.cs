using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Drawing;
using System.Windows.Forms;
using Mvp.Xml.Common.XPath;
using Quaranor;
using Quaranor.Exceptions;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.ErrorManagement;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Framework.ObjectManagement.CameraManagement;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.ObjectManagement.FileInfoManagement.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.FileInfoManagement.FileInfo;
using RallaLia.PKM.Framework.ObjectManagement.FlowManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.LabelManagement;
using RallaLia.PKM.Framework.ObjectManagement.LinkManagement;
using RallaLia.PKM.Framework.ObjectManagement.SecurityManagement.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.SnapshotManagement;
using RallaLia.PKM.Framework.ObjectManagement.StartUpManagement;
using RallaLia.PKM.Framework.ObjectManagement.TaskManagement;
using RallaLia.PKM.Framework.Resources.Strings;

namespace RallaLia.PKM.Framework.FileManagement.FileLoading
{
	/// <summary>
	/// Implements the common logic when loading a 3KO file content.
	/// </summary>
	public abstract class FileLoaderBase : SimpleEventAwareBase
	{
		#region types ...

		/// <summary>
		/// This delegate is used when notifying about the start of a file loading.
		/// </summary>
		public delegate void MetadataLoadingHandler(object sender, MetadataLoadingEventArgs args);

		/// <summary>
		/// Represents the arguments of a metadata loading start notification.
		/// </summary>
		public class MetadataLoadingEventArgs
		{
			#region members ...

            /// <summary>
            /// Fixed at construction; the args carry no way to change or cancel the file.
            /// </summary>
            private KOFiles m_KOFile;

			#endregion // members

			#region properties ...

			/// <summary>
			/// The file about to be loaded.
			/// </summary>
			public KOFiles KOFile
			{
				get { return m_KOFile; }
			}

			#endregion // properties

			#region constructors ...

			/// <summary>
			/// Creates an instance of this class with the specified settings.
			/// </summary>
            public MetadataLoadingEventArgs(KOFiles koFile)
			{
				m_KOFile = koFile;
			}

			#endregion // constructors
		}

		#endregion // types

		#region public events ...

		/// <summary>
		/// Raised when a metadata file is about to be loaded.
		/// </summary>
		public event MetadataLoadingHandler MetadataLoadingStarting;

		#endregion // public events

		#region constants ...

		// The minimum version number for which load can be canceled
        protected static readonly int MinCancelableMajorVersion = 3;

		// The name of the embedded Hierarchy metadata schema.
		private static readonly string HIERARCHY_SCHEMA_LOCATION = "RallaLia.PKM.Framework.Resources.Schemas.Hierarchy.hierarchy12.xsd";
		// The namespace prefix of the Hierarchy file.
		private static readonly string HIERARCHY_NAMESPACE_PREFIX = "hierarchy";
		// The namespace URI of the Hierarchy file.
		private static readonly string HIERARCHY_NAMESPACE_URI = "urn:rallalia:pkm:hierarchy";
		// XPath query that selects the NGN attributes of the document.
		private static readonly string XPATH_SELECT_NGN_ATTRIBUTES = "//@ngn";

		// 3KO Data version numbers
		//
		// Note. Keep in mind than when new versions are defined we need to update the Clone functionality
		// in the DataLoaderBase class to work also for new versions.
        protected static readonly Version FileVersion50 = new Version(7, 0);
        /// <summary>
        /// Versions are compared with &gt;= against these thresholds, so a file of 6.5 counts as
        /// 6.0 or later but not as 7.0 or later.
        /// </summary>
        protected static readonly Version FileVersion42 = new Version(6, 0);
        protected static readonly Version FileVersion41 = new Version(5, 0);
        protected static readonly Version FileVersion40 = new Version(4, 0);

		#endregion // constants

		#region members ...

		// The Ko file finder
		//
		private FileFinder m_FileFinder;
		// The 3ko file path
		//
		private string m_KOPath;
		// The 3ko directory
		//
		private string m_KODirectory;
		// The local path of the 3ko file.
		//
		private string m_LocalKOPath;
		// The model file name
		//
		private string m_ModelFile;
		// Configuration
		//
		private ConfigurationProperties m_Configuration;
		//
		// Data Loaders
		//
		private ConfigurationDataLoader m_ConfigurationDataLoader;
		private HierarchyDataLoader m_HierarchyDataLoader;
		private LabelDataLoader m_LabelDataLoader;
		private LinkDataLoader m_LinkDataLoader;
		private TaskDataLoader m_TaskLoader;
		private StartUpDataLoader m_StartUpDataLoader;
		private CalloutDataLoader m_CalloutDataLoader;
		private CameraDataLoader m_CameraDataLoader;
		private AnimationDataLoader m_AnimationDataLoader;
		private ConstraintDataLoader m_ConstraintDataLoader;
		private SnapshotDataLoader m_SnapshotDataLoader;
		// The part manager.
		private PartManager m_PartManger;
		// Indicator of whether or not this 3ko file contains Parts information.
		private bool m_ContainsPartsFile;

		#endregion // members

		#region properties ...

		/// <summary>
		/// The path to the 3KO file being loaded.
		/// </summary>
		public string KOPath
		{
			get { return m_KOPath; }
		}

		/// <summary>
		/// The local path of the 3ko file.
		/// </summary>
		public string LocalKOPath
		{
			get { return m_LocalKOPath; }
		}

		/// <summary>
		/// The configuration
		/// </summary>
		public ConfigurationProperties Configuration
		{
			get { return m_Configuration; }
			protected set { m_Configuration = value; }
		}

		/// <summary>
		/// Retrieves the path to the model file (.jt) being loaded.
		/// </summary>
		/// <returns></returns>
		[CLSCompliant(false)]
		public string ModelFile
		{
			get
			{
				// Lazy: the model name is read from the hierarchy only when no Parts file was
				// found at Initialize; otherwise it stays null until GetConfigurationList sets it
				// from the configuration list.
				if (m_ModelFile == null && ! m_ContainsPartsFile)
				{
					LoadModelNameFromHierarchy();
				}

				return m_ModelFile;
			}
		}

		/// <summary>
		/// The 3KO directory 
		/// </summary>
		protected string KODirectory
		{
			get { return m_KODirectory; }
		}
		/// <summary>
		/// The file finder
		/// </summary>
		protected FileFinder FileFinder
		{
			get { return m_FileFinder; }
		}
		/// <summary>
		/// The animations data loader.
		/// </summary>
		protected AnimationDataLoader AnimationDataLoader
		{
			get { return m_AnimationDataLoader; }
		}
		/// <summary>
		/// The configuration data loader.
		/// </summary>
		protected ConfigurationDataLoader ConfigurationDataLoader
		{
			get { return m_ConfigurationDataLoader; }
		}
		/// <summary>
		/// The hierarchy data loader.
		/// </summary>
		protected HierarchyDataLoader HierarchyDataLoader
		{
			get { return m_HierarchyDataLoader; }
		}
		/// <summary>
		/// The labels data loader.
		/// </summary>
		protected LabelDataLoader LabelDataLoader
		{
			get { return m_LabelDataLoader; }
		}
		/// <summary>
		/// The links data loader.
		/// </summary>
		protected LinkDataLoader LinkDataLoader
		{
			get { return m_LinkDataLoader; }
		}
		/// <summary>
		/// The tasks data loader.
		/// </summary>
		protected TaskDataLoader TaskDataLoader
		{
			get { return m_TaskLoader; }
		}
		/// <summary>
		/// The start-up data loader.
		/// </summary>
		protected StartUpDataLoader StartUpDataLoader
		{
			get { return m_StartUpDataLoader; }
		}
		/// <summary>
		/// The callouts data loader.
		/// </summary>
		protected CalloutDataLoader CalloutDataLoader
		{
			get { return m_CalloutDataLoader; }
		}
		/// <summary>
		/// The cameras data loader.
		/// </summary>
		protected CameraDataLoader CameraDataLoader
		{
			get { return m_CameraDataLoader; }
		}
		/// <summary>
		/// The constraints data loader.
		/// </summary>
		protected ConstraintDataLoader ConstraintDataLoader
		{
			get { return m_ConstraintDataLoader; }
		}
		/// <summary>
		/// The snapshots data loader.
		/// </summary>
		protected SnapshotDataLoader SnapshotDataLoader
		{
			get { return m_SnapshotDataLoader; }
		}

		#endregion // properties

		#region constructors ...

		/// <summary>
		/// Creates an instance of this class with the specified part manager.
		/// </summary>
		/// <param name="partManager">The part manager.</param>
		protected FileLoaderBase(PartManager partManager)
		{
			// Stored only; loaders get their data from the context and file finder instead.
			m_PartManger = partManager;
		}

		#endregion // constructors

		#region public methods ...

		/// <summary>
		/// Loads the specified configuration into the given context.
		/// </summary>
		/// <param name="configuration">The configuration to load.</param>
		/// <param name="context">The context to load the configuration in.</param>
		/// <returns>True if loading succeeds, false otherwise.</returns>
		public abstract bool LoadConfiguration(ConfigurationProperties configuration,
			IKnowledgeObjectContext context);
	
		/// <summary>
		/// Retrieves the list of configurations defined in the specified file
		/// </summary>
		/// <returns></returns>
		public virtual Hashtable GetConfigurationList()
		{
			// Initialize must have been called first.
			Precondition.ObjectNotNull(m_FileFinder, "m_FileFinder");

			Hashtable entries;

			using (Stream stream = (m_FileFinder.GetStream(KOFiles.ConfigurationsList)))
			{
				XPathDocument document = ConfigurationsListDataLoader.GetConfigurationListDataXPathDocument(stream);
				// Reading the configuration list also caches the model name, which makes the
				// ModelFile getter skip the hierarchy lookup.
				m_ModelFile = ConfigurationsListDataLoader.GetModelName(document);
				entries = ConfigurationsListDataLoader.GetConfigurationsProperties(document);
			}

			return entries;
		}
		/// <summary>
		/// Determines whether or not the 3KO version of the configuration is supported by
		/// the current database version.
		/// </summary>
		/// <param name="configuration">The configuration to check.</param>
		/// <returns>True if newer, False otherwise</returns>
		public bool IsVersionSupported(ConfigurationProperties configuration)
		{
			Version threeKODataVersion = new Version(ThreeKOKnowledgeObject.CurrentDataVersion);

			// If the configuration was saved in a new Major Version, then we don't know how to load it.
			if (configuration.Version.Major > threeKODataVersion.Major)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		/// <summary>
		/// Registers the specified event hub key with this object's configuration data
		/// </summary>
		/// <param name="eventHubKey">The key to register</param>
		public override void RegisterForEventNotification(object eventHubKey)
		{
			Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

			base.RegisterForEventNotification(eventHubKey);

			// Only six of the loaders are registered here; task, start-up, animation, constraint
			// and snapshot loaders keep whatever key they got at creation.
			if (m_ConfigurationDataLoader != null)
			{
				m_ConfigurationDataLoader.RegisterForEventNotification(eventHubKey);
			}
			if (m_HierarchyDataLoader != null)
			{
				m_HierarchyDataLoader.RegisterForEventNotification(eventHubKey);
			}
			if (m_LabelDataLoader != null)
			{
				m_LabelDataLoader.RegisterForEventNotification(eventHubKey);
			}
			if (m_LinkDataLoader != null)
			{
				m_LinkDataLoader.RegisterForEventNotification(eventHubKey);
			}
			if (m_CalloutDataLoader != null)
			{
				m_CalloutDataLoader.RegisterForEventNotification(eventHubKey);
			}
			if (m_CameraDataLoader != null)
			{
				m_CameraDataLoader.RegisterForEventNotification(eventHubKey);
			}
		}

		/// <summary>
		/// Unregisters the specified event hub key with this object's configuration data
		/// </summary>
		/// <param name="eventHubKey">The key to unregister</param>
		public override void UnregisterForEventNotification(object eventHubKey)
		{
			Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

			base.UnregisterForEventNotification(eventHubKey);

			if (m_ConfigurationDataLoader != null)
			{
				m_ConfigurationDataLoader.UnregisterForEventNotification(eventHubKey);
			}
			if (m_HierarchyDataLoader != null)
			{
				m_HierarchyDataLoader.UnregisterForEventNotification(eventHubKey);
			}
			if (m_LabelDataLoader != null)
			{
				m_LabelDataLoader.UnregisterForEventNotification(eventHubKey);
			}
			if (m_LinkDataLoader != null)
			{
				m_LinkDataLoader.UnregisterForEventNotification(eventHubKey);
			}
			if (m_CalloutDataLoader != null)
			{
				m_CalloutDataLoader.UnregisterForEventNotification(eventHubKey);
			}
			if (m_CameraDataLoader != null)
			{
				m_CameraDataLoader.UnregisterForEventNotification(eventHubKey);
			}
		}

		/// <summary>
		/// <see cref="RallaLia.PKM.Framework.ObjectManagement.ObjectManagementBase.Dispose"/>
		/// </summary>
		public override void Dispose()
		{
			// If this object has been sent events, we need to notify our subscribers
			// that we are going away
			if (EventHubKey != null)
			{
				base.Dispose();
			}

			// Each loader is nulled after disposal, so calling Dispose twice or calling
			// CreateDataLoaders later will not dispose it again.
			if (m_ConfigurationDataLoader != null)
			{
				m_ConfigurationDataLoader.Dispose();
				m_ConfigurationDataLoader = null;
			}
			if (m_HierarchyDataLoader != null)
			{
				m_HierarchyDataLoader.Dispose();
				m_HierarchyDataLoader = null;
			}
			if (m_LinkDataLoader != null)
			{
				m_LinkDataLoader.Dispose();
				m_LinkDataLoader = null;
			}
			if (m_LabelDataLoader != null)
			{
				m_LabelDataLoader.Dispose();
				m_LabelDataLoader = null;
			}
			if (m_CalloutDataLoader != null)
			{
				m_CalloutDataLoader.Dispose();
				m_CalloutDataLoader = null;
			}
			if (m_CameraDataLoader != null)
			{
				m_CameraDataLoader.Dispose();
				m_CameraDataLoader = null;
			}
			if (m_StartUpDataLoader != null)
			{
				m_StartUpDataLoader.Dispose();
				m_StartUpDataLoader = null;
			}
			if (m_TaskLoader != null)
			{
				m_TaskLoader.Dispose();
				m_TaskLoader = null;
			}
			if (m_ConstraintDataLoader != null)
			{
				m_ConstraintDataLoader.Dispose();
				m_ConstraintDataLoader = null;
			}
			if (m_SnapshotDataLoader != null)
			{
				m_SnapshotDataLoader.Dispose();
				m_SnapshotDataLoader = null;
			}
			if (m_AnimationDataLoader != null)
			{
				m_AnimationDataLoader.Dispose();
				m_AnimationDataLoader = null;
			}
		}

		/// <summary>
		/// Loads only the 3KO properties like title, version, about from the file.
		/// This method's purpose is to facilitate the lazy loading of some 3KO properties.
		/// It should be called into action when the respective 3KO properties are required.
		/// </summary>
		/// <param name="context">The context to load the information in.</param>
		/// <param name="fileVersion">The version of the 3KO file</param>
		/// <returns>True if loading succeeds, false otherwise.</returns>
		public bool Load3KOProperties(KnowledgeObjectContext context, Version fileVersion)
		{
			try
			{
				Precondition.ArgumentNotNull(context, "context");
				Precondition.ArgumentNotNull(fileVersion, "fileVersion");

				LoadAboutData(context, fileVersion);
			}
			catch (Exception exception)
			{
				// Failures are reported through the error manager and turned into a false result
				// instead of being thrown.
				ErrorManager.HandleError(String.Empty, exception);
				return false;
			}

			return true;
		}

		#endregion // public methods

		#region protected methods ...

		/// <summary>
		/// Hooks the specific loader's delegate to the local handlers and
		/// Sets the configuration for each loader.
		/// </summary>
		/// <param name="context">During the load every instance of KnowledgeObject is contained in this context.</param>
		/// <param name="configuration">The configuration used to set the current configuration for each loader.</param>
		protected bool PrepareLoading(IKnowledgeObjectContext context, ConfigurationProperties configuration)
		{
			return PrepareLoading(context, configuration, new ExcludedNodesManager());
		}

		/// <summary>
		/// Hooks the specific loader's delegate to the local handlers and
		/// Sets the configuration for each loader.
		/// </summary>
		/// <param name="context">During the load every instance of KnowledgeObject is contained in this context.</param>
		/// <param name="configuration">The configuration used to set the current configuration for each loader.</param>
		protected bool PrepareLoading(IKnowledgeObjectContext context, ConfigurationProperties configuration,
			IExcludedNodesManager excludedPartsManager)
		{
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(configuration, "configuration");

			m_Configuration = configuration;

			// The finder resolves every later KOFiles stream against this configuration, so it
			// must be set before any loader reads.
			m_FileFinder.SetConfiguration(m_Configuration);

			// Creating the loaders disposes any from a previous configuration, so each call to
			// PrepareLoading starts from fresh loaders.
			CreateDataLoaders(context);
			// Set after creation because CreateDataLoaders replaces the animation loader with a
			// new instance.
			m_AnimationDataLoader.DisplayAudioWarnings = true;

			Invariant.ObjectNotNull(m_ConfigurationDataLoader, "m_ConfigurationDataLoader");
			// The configuration loader is the first to receive the configuration; the per-file
			// load methods below rely on context.ActiveConfiguration that it prepares.
			m_ConfigurationDataLoader.SetActiveConfiguration(configuration, false, m_FileFinder, excludedPartsManager);

			// Should be set before loadcallouts , loadanimations etc, since it has to be set before CreateIncrementalNodes()
			(context as KnowledgeObjectContext).IsActive = true;

			return true;
		}

		/// <summary>
		/// Loads the camera data from the specified document.
		/// </summary>
		/// <param name="context">During the load every instance of KnowledgeObject is contained in this context.</param>
		/// <param name="configuration">The configuration used to load the data.</param>
		/// <param name="fileVersion">The version of the data being loaded.</param>
		protected bool LoadCameraData(IKnowledgeObjectContext context, ConfigurationProperties configuration, Version fileVersion)
		{
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(configuration, "configuration");
			Precondition.ArgumentNotNull(fileVersion, "fileVersion");
			//
			NotifyMetadataLoadStarting(KOFiles.Cameras);
			//
			Invariant.ObjectNotNull(m_FileFinder, "m_FileFinder");
            if (IsDataFileFound(m_FileFinder, KOFiles.Cameras, fileVersion))
            {
                try
                {
                    using (Stream stream = (m_FileFinder.GetStream(KOFiles.Cameras)))
                    {
                        m_CameraDataLoader.LoadData(stream, context.ActiveConfiguration,
                        configuration, String.Empty);
                    }
                }
                catch (Exception exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
            }

			return true;
		}

		/// <summary>
		/// Loads the initial states from the specified document.
		/// </summary>
		/// <param name="context">During the load every instance of KnowledgeObject is contained in this context.</param>
		/// <param name="configuration">The configuration used to load the data.</param>
		/// <param name="showCalloutsInAcknowledgeableMode">Show the callouts in the acknowledgeable mode</param>
		protected bool LoadStartUpData(IKnowledgeObjectContext context, ConfigurationProperties configuration, bool delayImageLoad,
			bool delayHierarchyLoad, bool showCalloutsInAcknowledgeableMode)
		{
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(configuration, "configuration");

			NotifyMetadataLoadStarting(KOFiles.AppState);

			Invariant.ObjectNotNull(m_FileFinder, "m_FileFinder");
			using (Stream stream = (m_FileFinder.GetStream(KOFiles.AppState)))
			{
				m_StartUpDataLoader.LoadData(stream, context.ActiveConfiguration, configuration,
					m_FileFinder.GetMetadataPath(KOFiles.AppState), delayImageLoad, delayHierarchyLoad, m_FileFinder);
			}

			// LoadedStartupState is assumed non-null here; its ActiveView values overwrite the
			// current camera.
			StartUpState startUpState = m_StartUpDataLoader.LoadedStartupState;

			// Fill out the camera data
			RallaLia.Extensibility.KnowledgeObject.Camera.ICamera camera = context.ActiveViewport.ActiveCamera;
			camera.Latitude = startUpState.ActiveView.Latitude;
			camera.Longitude = startUpState.ActiveView.Longitude;
			camera.Rotation = startUpState.ActiveView.Rotation;
			camera.Target = startUpState.ActiveView.Target;
			camera.Zoom = startUpState.ActiveView.Zoom;

			// the Start up panel colors need loading based on the background image not being there.
			context.ActiveViewport.SetNewColorBackGround(startUpState.BackgroundColor);
			if (startUpState.BackgroundImage != null)
			{
				//this will also reset the correct gradient type.
				context.ActiveViewport.SetBackground(startUpState.BackgroundImage);
			}

			// Set this flag, so that the callouts are shown as per the settings
			startUpState.ShowCalloutsInAcknowledgeMode = showCalloutsInAcknowledgeableMode;
			
			// If there is a KO level background image, it will be loaded inside the start up tab
			// from here : <LoadData>
			// <PopulateStartUpStateVisuals>
			//	<PopulateBackgroundImage>
			return true;
		}

        /// <summary>
        ///  Loads the External Image File and set it as backgorund of the 3KO
        /// </summary>
        /// <param name="context"></param>
        protected void LoadBackgroundImage(IKnowledgeObjectContext context)
        {
            // Nothing happens when no background image path was stored in the start-up state.
            if (!string.IsNullOrEmpty(m_StartUpDataLoader.LoadedStartupState.BackgroundImagePath))
            {
                StartUpDataLoader.PopulateBackgroundImage(this.FileFinder, m_StartUpDataLoader.LoadedStartupState);
                context.ActiveViewport.SetBackground(m_StartUpDataLoader.LoadedStartupState.BackgroundImage);
            }
        }

        /// <summary>
		/// Loads the hierarchy data from the specified document.
		/// If the _workingKO being loaded is less than v.5.0, the Parts Data is migrated to the Hierarchy Nodes.
		/// </summary>
		/// <param name="context">During the load every instance of KnowledgeObject is contained in this context.</param>
		/// <param name="configuration">The configuration used to load the data.</param>
		protected bool LoadHierarchyData(IKnowledgeObjectContext context, ConfigurationProperties configuration)
		{
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(configuration, "configuration");

			NotifyMetadataLoadStarting(KOFiles.Hierarchy);

			Invariant.ObjectNotNull(m_FileFinder, "m_FileFinder");
			using (Stream stream = (m_FileFinder.GetStream(KOFiles.Hierarchy)))
			{
				//Migrate the Parts and Hierarchy Data here, if necessary and possible.
				m_HierarchyDataLoader.LoadData(stream, context.ActiveConfiguration, m_Configuration,
					m_FileFinder.GetMetadataPath(KOFiles.Hierarchy));
			}

			return true;
		}

		/// <summary>
		/// Finishes the limited laoding of the Hierarchy data. This should be called when
		/// the hierarchy needs to be loaded.
		/// </summary>
		/// <returns></returns>
		protected bool FinishHierarchyLoad(IKnowledgeObjectContext context)
		{
			// Must follow a LoadHierarchyData call on the same loaders; the start-up state can
			// only populate the hierarchy after the hierarchy loader has finished.
			m_HierarchyDataLoader.FinishLoading();
			m_StartUpDataLoader.PopulateHierarchy();

			return true;
		}
		/// <summary>
		/// Loads the link data from the specified document.
		/// </summary>
		/// <param name="context">During the load every instance of KnowledgeObject is contained in this context.</param>
		/// <param name="configuration">The configuration used to load the data.</param>
        /// <param name="fileVersion">The version of the data being loaded.</param>
        protected void LoadLinksData(IKnowledgeObjectContext context, ConfigurationProperties configuration, Version fileVersion)
		{
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(configuration, "configuration");
			Precondition.ArgumentNotNull(fileVersion, "fileVersion");
			//
			NotifyMetadataLoadStarting(KOFiles.Links);
			//
			Invariant.ObjectNotNull(m_FileFinder, "m_FileFinder");
			using (Stream stream = (m_FileFinder.GetStream(KOFiles.Links)))
			{
				m_LinkDataLoader.LoadData(stream, context.ActiveConfiguration, configuration);
			}
		}

		/// <summary>
		/// Loads the labels data from the specified document.
		/// </summary>
		/// <param name="context">During the load every instance of KnowledgeObject is contained in this context.</param>
		/// <param name="configuration">The configuration used to load the data.</param>
		protected bool LoadLabelsData(IKnowledgeObjectContext context, ConfigurationProperties configuration)
		{
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(configuration, "configuration");
			//
			NotifyMetadataLoadStarting(KOFiles.Labels);
			//
			Invariant.ObjectNotNull(m_FileFinder, "m_FileFinder");
			using (Stream stream = (m_FileFinder.GetStream(KOFiles.Labels)))
			{
				m_LabelDataLoader.LoadData(stream, context.ActiveConfiguration, configuration);
			}

			return true;
		}

		/// <summary>
		/// Loads the callouts data from the specified document.
		/// </summary>
		/// <param name="context">During the load every instance of KnowledgeObject is contained in this context.</param>
		/// <param name="configuration">The configuration used to load the data.</param>
		/// <param name="fileVersion">Used to deduce the global scope.</param>
		/// <param name="delayImageLoad">Indicates whether the images should be loaded eagerly</param>
		protected bool LoadCalloutsData(IKnowledgeObjectContext context, ConfigurationProperties configuration,
			Version fileVersion, bool delayImageLoad)
		{
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(configuration, "configuration");
			Precondition.ArgumentNotNull(fileVersion, "fileVersion");

			NotifyMetadataLoadStarting(KOFiles.Callouts);

			Invariant.ObjectNotNull(m_FileFinder, "m_FileFinder");
			if (IsDataFileFound(m_FileFinder, KOFiles.Callouts, fileVersion))
			{
                try
                {
                    using (Stream stream = (m_FileFinder.GetStream(KOFiles.Callouts)))
                    {
                        m_CalloutDataLoader.LoadData(stream, context.ActiveConfiguration, m_Configuration,
                        m_FileFinder.GetMetadataPath(KOFiles.Callouts), delayImageLoad, m_FileFinder);
                    }
                    // if we are in incremental mode, delay the image loads.
                    if (delayImageLoad)
                    {
                        foreach (CalloutImageData imageData in m_CalloutDataLoader.DelayedExternalImages)
                        {
                            // resolve the path relative to the metadata one where this external file must exist.
                            string imagePath = m_KODirectory + imageData.ImagePath;
                            // Callout images that do not exist are skipped silently with no
                            // warning.
                            if (m_FileFinder.FileExists(imagePath))
                            {
                                int isDebugPath = 0;
                                Stream stream = m_FileFinder.GetStream(imagePath, ref isDebugPath);
                                try
                                {
                                    // A copy of the bitmap decoded from the open stream is kept,
                                    // so the stream can be disposed in finally.
                                    Bitmap image;
                                    using (Bitmap source = new Bitmap(stream))
                                    {
                                        image = new Bitmap(source);
                                    }
                                    imageData.Callout.SetImage(image, imageData.ImageName);
                                }
                                finally
                                {
                                    if (null != stream)
                                        stream.Dispose();
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
			}
			return true;
		}

		/// <summary>
		/// Loads the tasks data from the specified document.
		/// </summary>
		/// <param name="context">During the load every instance of KnowledgeObject is contained in this context.</param>
		/// <param name="configuration">The configuration used to load the data.</param>
		/// <param name="fileVersion">The version of the data being loaded.</param>
		protected bool LoadTasksData(IKnowledgeObjectContext context, ConfigurationProperties configuration, Version fileVersion)
		{
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(configuration, "configuration");
			Precondition.ArgumentNotNull(fileVersion, "fileVersion");
			//
			NotifyMetadataLoadStarting(KOFiles.Tasks);
			//
			Invariant.ObjectNotNull(m_FileFinder, "m_FileFinder");
            if(IsDataFileFound(m_FileFinder, KOFiles.Tasks, fileVersion))
            {
                try
                {
                    using (Stream stream = (m_FileFinder.GetStream(KOFiles.Tasks)))
                    {
                        m_TaskLoader.LoadData(stream, context.ActiveConfiguration, configuration, String.Empty, m_FileFinder);
                    }
                }
                catch (Exception exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
            }
			return true;
		}

		/// <summary>
		/// Loads the animations data from the specified document.
		/// </summary>
		/// <param name="context">During the load every instance of KnowledgeObject is contained in this context.</param>
		/// <param name="configuration">The configuration used to load the data.</param>
		/// <param name="fileVersion">The version of the data being loaded.</param>
		protected bool LoadAnimationsData(IKnowledgeObjectContext context, ConfigurationProperties configuration, Version fileVersion)
		{
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(configuration, "configuration");
			Precondition.ArgumentNotNull(fileVersion, "fileVersion");
			//
			Invariant.ObjectNotNull(m_FileFinder, "m_FileFinder");
			//
			NotifyMetadataLoadStarting(KOFiles.Animations);
			//
			if (IsDataFileFound(m_FileFinder, KOFiles.Animations, fileVersion))
			{
                try
                {
                    m_AnimationDataLoader.LoadData(m_FileFinder, context.ActiveConfiguration, m_Configuration.Version);
                }
                catch (BadPath)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
			}
			else
			{
				m_AnimationDataLoader.SkipDataLoading();
			}

			return true;
		}

		/// <summary>
		/// Loads the constraints data from the specified document.
		/// </summary>
		/// <param name="context">During the load every instance of KnowledgeObject is contained in this context.</param>
		/// <param name="fileVersion">The version of the data being loaded.</param>
		protected bool LoadConstraintsData(IKnowledgeObjectContext context, Version fileVersion)
		{
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(fileVersion, "fileVersion");
			//
			NotifyMetadataLoadStarting(KOFiles.Constraints);
			//
			Invariant.ObjectNotNull(m_FileFinder, "m_FileFinder");
			//
			if (IsDataFileFound(m_FileFinder, KOFiles.Constraints, fileVersion))
			{
                try
                {
                    using (Stream stream = (m_FileFinder.GetStream(KOFiles.Constraints)))
                    {
                        m_ConstraintDataLoader.LoadData(stream, context.ActiveConfiguration, fileVersion);
                    }
                }
                catch (BadPath)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
			}

			return true;
		}

		/// <summary>
		/// Loads the snapshot (Starting Point) data from the specified document.
		/// </summary>
		/// <param name="context">During the load every instance of KnowledgeObject is contained in this context.</param>
		/// <param name="configuration">The configuration used to load the data.</param>
		/// <param name="fileVersion">The version of the data being loaded.</param>
		protected bool LoadSnapshotData(IKnowledgeObjectContext context, ConfigurationProperties configuration, Version fileVersion)
		{
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(configuration, "configuration");
			Precondition.ArgumentNotNull(fileVersion, "fileVersion");
			//
			NotifyMetadataLoadStarting(KOFiles.Snapshots);
			//
			Invariant.ObjectNotNull(m_FileFinder, "m_FileFinder");
			//
			if (IsDataFileFound(m_FileFinder, KOFiles.Snapshots, fileVersion))
			{
                try
                {
                    using (Stream stream = (m_FileFinder.GetStream(KOFiles.Snapshots)))
                    {
                        m_SnapshotDataLoader.LoadData(stream, context.ActiveConfiguration, configuration, m_FileFinder);
                    }
                }
                catch (Exception exception)
                {
                    ErrorManager.HandleError(String.Empty, exception);
                }
			}

			return true;
		}

		/// <summary>
		/// Retrieves the information for the About tab. For 3ko versions lower than 5.0
		/// it will return placeholders.
		/// </summary>
		/// <param name="context">During the load every instance of KnowledgeObject is contained in this context.</param>
		/// <param name="fileVersion">The version of the data being loaded.</param>
		protected bool LoadAboutData(KnowledgeObjectContext context, Version fileVersion)
		{
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(fileVersion, "fileVersion");
			//
			// Notify the Update Application client what file is being loaded
			NotifyMetadataLoadStarting(KOFiles.About3ko);
			//
			Invariant.ObjectNotNull(FileFinder, "FileFinder");
			//
			if (fileVersion >= FileVersion41)
			{
				LoadAboutDataInternal(context, fileVersion);
			}
			else // return meaningful placeholders
			{
				context.AboutInformation = new About3koInfo(Path.GetFileName(context.KnowledgeObject.KnowledgeObjectOriginalLocation));
			}

			// Both branches must leave AboutInformation set.
			Postcondition.ObjectNotNull(context.AboutInformation, "AboutInformation");
			return true;
		}

		/// <summary>
		/// Retrieves the security management data from Metadata files
		/// for a 4.1 or higher 3ko file.
		/// </summary>
		/// <param name="context">The context to populate with security information.</param>
		protected bool LoadSecurityData(KnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull(context, "context");
			//
			// Notify the Update Application client what file is being loaded
			NotifyMetadataLoadStarting(KOFiles.Security);
			//
			SecurityDataLoader securityDataLoader = new SecurityDataLoader(context);
			Invariant.ObjectNotNull(m_FileFinder, "m_FileFinder");
			// Security data uses the version from the configurations list metadata, not the file
			// version the caller passed to the other loaders.
			securityDataLoader.LoadData(m_FileFinder, new Version(ConfigurationsListDataLoader.GetConfigurationsListMetadataVersion(m_FileFinder)));

			return true;
		}

		/// <summary>
		/// Loads the parts excluded, if available.
		/// </summary>
		/// <param name="context">The context to populate with security information.</param>
		/// <param name="fileVersion">The file version being loaded.</param>
		protected bool LoadExcludedParts(IKnowledgeObjectContext context, Version fileVersion)
		{
			Precondition.ArgumentNotNull(context, "context");
			//
			// Notify the Update Application client what file is being loaded
			NotifyMetadataLoadStarting(KOFiles.Embedded_Components);
			//

			if (fileVersion >= FileVersion50 && m_FileFinder.FileExists(KOFiles.Embedded_Components))
			{
				using (Stream stream = (m_FileFinder.GetStream(KOFiles.Embedded_Components)))
				{
					context.ActiveConfiguration.ExcludedNodesManager.Load(stream);
				}
			}

			return true;
		}

		/// <summary>
		/// Loads the flow data. This is associated with the Flows managed assembly.
		/// </summary>
		/// <param name="context">The context to populate with security information.</param>
		protected bool LoadFlowsData(IKnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull(context, "context");
			IKnowledgeObjectConfiguration configuration = context.ActiveConfiguration;
			Precondition.ObjectNotNull(configuration, "configuration");
			IFlowManager flowManager = configuration.FlowManager;
			Precondition.ObjectNotNull(flowManager, "flowManager");

			//
			// Notify the Update Application client what file is being loaded
			NotifyMetadataLoadStarting(KOFiles.Flows);
			//
			Invariant.ObjectNotNull(m_FileFinder, "m_FileFinder");

			if (m_FileFinder.FileExists(KOFiles.Flows))
			{
				try
				{
					using(Stream stream = (m_FileFinder.GetStream(KOFiles.Flows)))
					{
						I3DPrimitivesFactory primitivesFactory = context.N3DFactory.PrimitivesFactory;
                        FlowDataLoader flowDataLoader = new FlowDataLoader();
                        flowDataLoader.Load(stream, flowManager, primitivesFactory);
					}
				}
				catch (Exception exception)
				{
					ErrorManager.HandleError(String.Empty, exception);
				}
			}

			return true;
		}

		#endregion // protected methods

		#region initialization

		/// <summary>
		/// Initialize this object with the appropriate settings
		/// </summary>
		/// <param name="fullPath">The full path to the given 3KO file</param>
		/// <param name="fileFinder">The Filefinder instance</param>
		protected void Initialize(string fullPath, FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			Precondition.ArgumentNotNull(fullPath, "fullPath");
			Precondition.ArgumentNotEmpty(fullPath, "fullPath");

			m_KOPath = fullPath;
			m_KODirectory = KOFile.GetPathWithoutFile(m_KOPath);
			m_FileFinder = fileFinder;
			// Web-hosted files have no local path, so LocalKOPath is null for them.
			m_LocalKOPath = fileFinder.IsWebPath ? null : m_KOPath;
			// Checked once at Initialize; this decides whether ModelFile may later fall back to
			// the hierarchy.
			m_ContainsPartsFile = m_FileFinder.FileExists(KOFiles.Parts);
		}
		#endregion //initialization

		#region private methods ...

		/// <summary>
		/// Loads the model (.jt file) name based on the Hierarchy document.
		/// </summary>
		private void LoadModelNameFromHierarchy()
		{
			Precondition.ObjectNotNull(m_FileFinder, "m_FileFinder");
			// ConfigurationPath is set by SetConfiguration, so this throws if the property is read
			// before a configuration is chosen through PrepareLoading.
			Precondition.Check(m_FileFinder.ConfigurationPath != null, "File finder not initialized.");

			using (Stream stream = m_FileFinder.GetStream(KOFiles.Hierarchy))
			{
				ArrayList invalidNodes = new ArrayList();

				StringCollection additionalSchemaLocations = new StringCollection();
				additionalSchemaLocations.Add(HIERARCHY_SCHEMA_LOCATION);

				// The hierarchy is validated against the current data version plus the embedded
				// schema; nodes that fail validation are collected in invalidNodes and not looked
				// at again here.
				XPathDocument document = MetadataTranslator.RetrieveReadOnlyMetadata(
					stream,
					"hierarchy",
					new Version(ThreeKOKnowledgeObject.CurrentDataVersion),
					null, additionalSchemaLocations, invalidNodes, null);

				NameTable nameTable = new NameTable();
				XmlNamespaceManager namespaceManager = new XmlNamespaceManager(nameTable);
				// The prefix is registered for XPath evaluation, although the ngn query itself
				// uses no prefix.
				namespaceManager.AddNamespace(HIERARCHY_NAMESPACE_PREFIX, HIERARCHY_NAMESPACE_URI);


				LoadModelNameFromHierarchy(document, namespaceManager);
			}

			// Reaching here with a null name means the hierarchy held no ngn attribute at all.
			Postcondition.ObjectNotNull(m_ModelFile, "m_ModelFile");
		}

		/// <summary>
		/// Loads the model name from the specified document.
		/// </summary>
		/// <param name="document">The document containing the hierarchy metadata.</param>
		/// <param name="namespaceManager">The namespace manager to use when evaluating XPath queries.</param>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string", Justification = "The XPath query matches attribute values, it's not a type name."), Obsolete]
		private void LoadModelNameFromHierarchy(XPathDocument document, XmlNamespaceManager namespaceManager)
		{
			XPathNavigator documentNavigator = document.CreateNavigator();

			XPathNodeIterator attributes = XPathCache.Select(XPATH_SELECT_NGN_ATTRIBUTES, documentNavigator, namespaceManager);
			while (attributes.MoveNext())
			{
				m_ModelFile = attributes.Current.Value;
				// An empty ngn value is rejected here instead of being returned as a model name.
				Invariant.Check(! m_ModelFile.Equals(String.Empty), "Invalid model file name.");
				// Only the first ngn attribute in document order is used; if the document has
				// none, m_ModelFile stays null and the caller's postcondition fails.
				break;
			}
		}

		/// <summary>
		/// Creates the data loaders
		/// Releases the previous data loaders if they exist
		/// </summary>
		private void CreateDataLoaders(IKnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull(context, "context");
			//
			if (m_ConfigurationDataLoader != null)
			{
				m_ConfigurationDataLoader.Dispose();
				m_ConfigurationDataLoader = null;
			}
			if (m_HierarchyDataLoader != null)
			{
				m_HierarchyDataLoader.Dispose();
				m_HierarchyDataLoader = null;
			}
			if (m_LinkDataLoader != null)
			{
				m_LinkDataLoader.Dispose();
				m_LinkDataLoader = null;
			}
			if (m_LabelDataLoader != null)
			{
				m_LabelDataLoader.Dispose();
				m_LabelDataLoader = null;
			}
			if (m_CalloutDataLoader != null)
			{
				m_CalloutDataLoader.Dispose();
				m_CalloutDataLoader = null;
			}
			if (m_CameraDataLoader != null)
			{
				m_CameraDataLoader.Dispose();
				m_CameraDataLoader = null;
			}
			if (m_TaskLoader != null)
			{
				m_TaskLoader.Dispose();
				m_TaskLoader = null;
			}
			if (m_AnimationDataLoader != null)
			{
				m_AnimationDataLoader.Dispose();
				m_AnimationDataLoader = null;
			}
			if (m_StartUpDataLoader != null)
			{
				m_StartUpDataLoader.Dispose();
				m_StartUpDataLoader = null;
			}
			if (m_ConstraintDataLoader != null)
			{
				m_ConstraintDataLoader.Dispose();
				m_ConstraintDataLoader = null;
			}
			if (m_SnapshotDataLoader != null)
			{
				m_SnapshotDataLoader.Dispose();
				m_SnapshotDataLoader = null;
			}
			//
			m_ConfigurationDataLoader = new ConfigurationDataLoader(EventHubKey, context);
			m_HierarchyDataLoader = new HierarchyDataLoader(EventHubKey, context);
			m_LinkDataLoader = new LinkDataLoader(EventHubKey, context);
			m_LabelDataLoader = new LabelDataLoader(EventHubKey, context);
			m_CalloutDataLoader = new CalloutDataLoader(EventHubKey, context);
			m_CameraDataLoader = new CameraDataLoader(EventHubKey, context);
			m_StartUpDataLoader = new StartUpDataLoader(EventHubKey, context);
			m_TaskLoader = new TaskDataLoader(EventHubKey, context);
			m_AnimationDataLoader = new AnimationDataLoader(EventHubKey, context);
			m_ConstraintDataLoader = new ConstraintDataLoader(EventHubKey, context);
			m_SnapshotDataLoader = new SnapshotDataLoader(EventHubKey, context);
		}

		/// <summary>
		/// Notifies subscribers that a content piece is about to be loaded. 
		/// </summary>
		/// <param name="file">The file being loaded.</param>
		protected void NotifyMetadataLoadStarting(KOFiles file)
		{
			// Reporting is optional; with no subscribers the loaders still proceed.
			if (MetadataLoadingStarting != null)
			{
				// A new args object is raised for every file, in the order the load methods are
				// called.
				MetadataLoadingStarting(this, new MetadataLoadingEventArgs(file));
			}
		}

		/// <summary>
		/// Retrieves the information for the About tab.
		/// </summary>
		/// <param name="context">The context to populate with details for the About tab.</param>
		/// <param name="fileVersion">The version of the data being loaded.</param>
		private void LoadAboutDataInternal(KnowledgeObjectContext context, Version fileVersion)
		{
			Precondition.ArgumentNotNull(context, "context");
			//
			About3koInfoDataLoader aboutInfoDataLoader = new About3koInfoDataLoader(context);

			Invariant.ObjectNotNull(m_FileFinder, "m_FileFinder");
			aboutInfoDataLoader.LoadData(m_FileFinder, fileVersion);
		}

		/// <summary>
		/// Determines if the supported data file exist.
		/// If the file version is older than 4.0, the absence of a data file
		/// does not account for an error.
		/// </summary>
		/// <param name="fileFinder">The finder to use as to locate the 3KO data files.</param>
		/// <param name="dataType">Type of the data file.</param>
		/// <param name="fileVersion">The 3KO file version.</param>
		/// <returns>True, if the file exists, False otherwise.</returns>
        private bool IsDataFileFound(FileFinder fileFinder, KOFiles dataType, Version fileVersion)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			Precondition.ArgumentNotNull(fileVersion, "fileVersion");

			bool isFound = fileFinder.FileExists(dataType);

			// Display a warning message if the file is missing and we know that it should be there,
			// based on the file version.
			if (!isFound && fileVersion >= FileVersion40)
			{
				// This is a modal message box, so loading stops on the calling thread until the
				// user dismisses it.
				DisplayInvalidFileWarning(
					String.Format(RallaLia.PKM.Framework.Resources.Strings.StringsResources.MissingDataFileWarningMessageFormat, 
					Enum.GetName(typeof(KOFiles), dataType)));
			}

			return isFound;
		}

		/// <summary>
		/// Displays the specified warning message.
		/// </summary>
		/// <param name="message">The warning message.</param>
		private void DisplayInvalidFileWarning(string message)
		{
			// An empty message would produce a blank warning box, so it is rejected.
			Precondition.Check(! String.IsNullOrEmpty(message), "The warning message cannot be null or empty.");

			MessageBox.Show(message, RallaLia.PKM.Framework.Resources.Strings.StringsResources.WarningMessageTitle,
				MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		#endregion // private methods
	}
}
