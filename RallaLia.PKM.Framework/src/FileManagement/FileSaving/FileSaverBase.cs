using System;
using System.Collections;
using System.IO;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Framework.ObjectManagement.CameraManagement;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.ObjectManagement.FileInfoManagement.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.FlowManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.LabelManagement;
using RallaLia.PKM.Framework.ObjectManagement.LinkManagement;
using RallaLia.PKM.Framework.ObjectManagement.SecurityManagement.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.SnapshotManagement;
using RallaLia.PKM.Framework.ObjectManagement.StartUpManagement;
using RallaLia.PKM.Framework.ObjectManagement.TaskManagement;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Framework.FileManagement.FileSaving
{
	/// <summary>
	/// Provides a base implementation for saving data to the KO file.
	/// This is the foundation class for deriving concrete providers.
	/// </summary>
	public abstract class FileSaverBase : SimpleEventAwareBase
	{
		/// <summary>
		/// The {0} slot takes a new GUID on every Initialize call, so each save gets its own
		/// relative subdirectory such as "Saving\&lt;guid&gt;\". The trailing backslash lets a file
		/// name be appended directly.
		/// </summary>
		private static readonly String TempSubDirectory = @"Saving\{0}\";

        /// <summary>
        /// The path fields stay null until Initialize runs. m_Configuration is also set by
        /// PrepareSaving.
        /// </summary>
        private string m_KOPath;
        private string m_KODirectory;
        private string m_LocalKOPath;
        private string m_ModelFile;
        private string m_TempFileDirectory;
        private ConfigurationProperties m_Configuration;

		private ConfigurationDataSaver m_ConfigurationDataSaver;
		private HierarchyDataSaver m_HierarchyDataSaver;
		private LabelDataSaver m_LabelDataSaver;
		private LinkDataSaver m_LinkDataSaver;
		private SceneModelsSaver m_SceneModelsSaver;
		private TaskDataSaver m_TaskDataSaver;
		private StartUpDataSaver m_StartUpDataSaver;
		private CalloutDataSaver m_CalloutDataSaver;
		private CameraDataSaver m_CameraDataSaver;
	    private AnimationDataSaver m_AnimationDataSaver;
        private ConstraintDataSaver m_ConstraintDataSaver;
        private SnapshotDataSaver m_SnapshotDataSaver;
        private FlowDataSaver m_FlowDataSaver;

		/// <summary>
		/// Saves the configuration data.
		/// </summary>
		/// <param name="context">The KO context, which provides the Configuration data.</param>
		/// <param name="fileFinder">The fileFinder instance.</param>
		/// <returns><b>true</b> if the configuration was saved successfully, <b>false</b> otherwise.</returns>
		public abstract bool SaveConfiguration( KnowledgeObjectContext context, FileFinder fileFinder );

		/// <summary>
		/// Updates the metadata schemas with the information of the 
		/// particular domain and sends it to the MetadataManager
		/// </summary>
		/// <param name="configurations">All the configurations.</param>
        /// <param name="fileFinder">The file Finder</param> 
		public abstract void UpdateConfigurations( Hashtable configurations, FileFinder fileFinder );

		///<summary>
		/// Initializes a new instance of the <i>FileSaverBase</i> class.
		///</summary>
		protected FileSaverBase() { }

        /// <summary>
        /// Registers itself with an eventhub, given the eventHubKey.
        /// </summary>
        /// <param name="eventHubKey">The eventhub identifier key.</param>
        public override void RegisterForEventNotification(object eventHubKey)
        {
            // The key is checked before anything is registered, so a null key leaves no partial
            // registration.
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

            base.RegisterForEventNotification(eventHubKey);

            // Only the configuration data saver is forwarded the key. It is null before
            // PrepareSaving, so registering before preparing skips it.
            if (m_ConfigurationDataSaver != null)
            {
                m_ConfigurationDataSaver.RegisterForEventNotification(eventHubKey);
            }
        }

        /// <summary>
        /// Unregisters itself with an eventhub, given the eventHubKey.
        /// </summary>
        /// <param name="eventHubKey">The eventhub identifier key.</param>
        public override void UnregisterForEventNotification(object eventHubKey)
        {
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

            base.UnregisterForEventNotification(eventHubKey);

            if (m_ConfigurationDataSaver != null)
            {
                m_ConfigurationDataSaver.UnregisterForEventNotification(eventHubKey);
            }
        }

        /// <summary>
        /// Releases the resources used by the <see cref="FileSaverBase"/> if it is registered with an eventhub.
        /// </summary>
        public override void Dispose()
        {
            // An instance that never registered with a hub does nothing here. The data savers are
            // released only through CleanUpResources, not by Dispose.
            if (base.EventHubKey != null) base.Dispose();
        }

		/// <summary>
		/// Gets the path of the file to save the data to.
		/// </summary>
		public string KOPath
		{
			// Null until Initialize has run.
			get { return m_KOPath; }
		}

		/// <summary>
		/// Gets the path of the local file to save the data to.
		/// </summary>
		public string LocalKOPath
		{
			// Null when the file finder reported a web path. Callers must handle that case.
			get { return m_LocalKOPath; }
		}

		/// <summary>
		/// Gets the configuration properties of the KO.
		/// </summary>
        public ConfigurationProperties Configuration
		{
			get { return m_Configuration; }
		    // PrepareSaving overwrites this value with the configuration it receives.
		    protected set { m_Configuration = value; }
		}

		/// <summary>
		/// Cleans up the file's metadata resources.
		/// </summary>
		protected virtual void CleanUpResources()
		{
			// Each saver is disposed and then set to null, so a second call skips it instead of
			// disposing twice.
			if ( m_ConfigurationDataSaver != null )
			{
				m_ConfigurationDataSaver.Dispose();
				m_ConfigurationDataSaver = null;
			}

			if ( m_HierarchyDataSaver != null )
			{
				m_HierarchyDataSaver.Dispose();
				m_HierarchyDataSaver = null;
			}

			if ( m_LinkDataSaver != null )
			{
				m_LinkDataSaver.Dispose();
				m_LinkDataSaver = null;
			}

			if ( m_LabelDataSaver != null )
			{
				m_LabelDataSaver.Dispose();
				m_LabelDataSaver = null;
			}

			if ( m_SceneModelsSaver != null )
			{
				m_SceneModelsSaver.Dispose();
				m_SceneModelsSaver = null;
			}

			if ( m_CalloutDataSaver != null )
			{
				m_CalloutDataSaver.Dispose();
				m_CalloutDataSaver = null;
			}

			if ( m_CameraDataSaver != null )
			{
				m_CameraDataSaver.Dispose();
				m_CameraDataSaver = null;
			}

			if ( m_StartUpDataSaver != null )
			{
				m_StartUpDataSaver.Dispose();
				m_StartUpDataSaver = null;
			}

			if ( m_TaskDataSaver != null )
			{
				m_TaskDataSaver.Dispose();
				m_TaskDataSaver = null;
			}

			if ( m_AnimationDataSaver != null )
			{
				m_AnimationDataSaver.Dispose();
				m_AnimationDataSaver = null;
			}

			if ( m_ConstraintDataSaver != null )
			{
				m_ConstraintDataSaver.Dispose();
				m_ConstraintDataSaver = null;
			}

			if ( m_SnapshotDataSaver != null )
			{
				m_SnapshotDataSaver.Dispose();
				m_SnapshotDataSaver = null;
			}
		}

		/// <summary>
		/// Initializes the file saver with the specified path and configuration.
		/// </summary>
        /// <param name="fullPath">The full path of the KO file to save to.</param>
        /// <param name="fileFinder">The file finder.</param>
		protected void Initialize( string fullPath, FileFinder fileFinder )
		{
            // An empty fullPath is rejected as well as a null one.
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(fullPath, "fullPath");
		    Precondition.ArgumentNotEmpty(fullPath, "fullPath");

			m_KOPath         = fullPath;
            // Derived once from the full path and kept for the KODirectory property.
            m_KODirectory    = KOFile.GetPathWithoutFile(m_KOPath);
			// Web targets have no local file, so the local path is left null rather than copied
			// from the KO path.
			m_LocalKOPath    = (fileFinder.IsWebPath ? null : m_KOPath);
			// Calling Initialize again picks a new GUID, and TempFileDirectory then points to a
			// different subdirectory.
			m_TempFileDirectory = String.Format( TempSubDirectory, Guid.NewGuid().ToString() );
		}

		/// <summary>
		/// Prepares the file for being saved.
		/// </summary>
		/// <param name="context">The KO context.</param>
		/// <param name="configuration">The configuration to be used for saving.</param>
		/// <param name="fileFinder">The FileFinder holding all information about the files </param>
		/// <returns><b>true</b> if preparation was successful, false otherwise.</returns>
		protected bool PrepareSaving(KnowledgeObjectContext context, ConfigurationProperties configuration, FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull( context, "context" );
            Precondition.ArgumentNotNull(configuration, "configuration");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // The configuration is stored before the file finder gets it, so the Configuration
            // property and the finder refer to the same object.
            m_Configuration = configuration;
            fileFinder.SetConfiguration(m_Configuration);

			// The savers capture the current EventHubKey. Registering with a hub after this point
			// does not reach them, except the configuration saver. A repeated call replaces the
			// existing saver instances.
			CreateDataSavers( context );

			// Always true. Failures surface as exceptions from the preconditions or saver
			// constructors.
			return true;
		}

		/// <summary>
		/// Gets a temporary stream.
		/// </summary>
		/// <returns>The temporary stream.</returns>
		protected Stream GetTemporaryStream()
		{
			// Every section gets its own fresh stream, which the caller owns and disposes.
			return StreamUtil.CreateNewStream();
		}

		/// <summary>
		/// Saves the camera data.
		/// </summary>
        /// <param name="fileFinder">The fileFinder instance.</param>
		/// <returns><b>true</b> if saving was successful, <b>false</b> otherwise.</returns>
        protected bool SaveCameraData(FileFinder fileFinder)
		{
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            // PrepareSaving must have run, otherwise this invariant fails.
            Invariant.ObjectNotNull(m_CameraDataSaver, "m_CameraDataSaver");
            using (Stream newCameraDataStream = GetTemporaryStream())
            {
                // The saver fills the stream first. SaveStream then stores it under the Cameras
                // entry before the using block disposes it.
                m_CameraDataSaver.SaveData(newCameraDataStream);
                fileFinder.SaveStream(KOFiles.Cameras, newCameraDataStream);
                // Always true. Any failure propagates as an exception and the stream is still
                // disposed.
                return true;
            }
		}

		/// <summary>
		/// Saves the start-up data.
		/// </summary>
		/// <param name="fileFinder">The fileFinder instance.</param>
		/// <returns><b>true</b> if saving was successful, <b>false</b> otherwise.</returns>
        protected bool SaveStartUpData(FileFinder fileFinder)
		{
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Invariant.ObjectNotNull(m_StartUpDataSaver, "m_StartUpDataSaver");

            using (Stream newStartUpDataStream = GetTemporaryStream())
            {
                // Unlike the camera saver, this saver also receives the file finder.
                m_StartUpDataSaver.SaveData(newStartUpDataStream, fileFinder);
                fileFinder.SaveStream(KOFiles.StartUp, newStartUpDataStream);
                return true;
            }
        }

	    /// <summary>
		/// Saves the hierarchy data.
		/// </summary>
        /// <param name="fileFinder">The fileFinder instance.</param>
		/// <returns><b>true</b> if saving was successful, <b>false</b> otherwise.</returns>
        protected bool SaveHierarchyData(FileFinder fileFinder)
		{
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            // PrepareSaving must have run, otherwise this invariant fails.
            Invariant.ObjectNotNull(m_HierarchyDataSaver, "m_HierarchyDataSaver");

            using (Stream newHierarchyDataStream = GetTemporaryStream())
            {
                // The stream is written completely before SaveStream stores it under the
                // Hierarchies entry.
                m_HierarchyDataSaver.SaveData(newHierarchyDataStream);
                fileFinder.SaveStream(KOFiles.Hierarchies, newHierarchyDataStream);
                return true;
            }
		}

		/// <summary>
		/// Saves the links data.
		/// </summary>
        /// <param name="fileFinder">The fileFinder instance.</param>
		/// <returns><b>true</b> if saving was successful, <b>false</b> otherwise.</returns>
        protected bool SaveLinksData(FileFinder fileFinder)
		{
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Invariant.ObjectNotNull(m_LinkDataSaver, "m_LinkDataSaver");

            using (Stream newLinksDataStream = GetTemporaryStream())
            {
                m_LinkDataSaver.SaveData(newLinksDataStream);
                fileFinder.SaveStream(KOFiles.Links, newLinksDataStream);
                return true;
            }
		}

		/// <summary>
		/// Saves the labels data.
		/// </summary>
        /// <param name="fileFinder">The fileFinder instance.</param>
		/// <returns><b>true</b> if saving was successful, <b>false</b> otherwise.</returns>
        protected bool SaveLabelsData(FileFinder fileFinder)
		{
			// PrepareSaving must have run, otherwise this invariant fails.
			Invariant.ObjectNotNull( m_LabelDataSaver, "m_LabelDataSaver" );
            using ( Stream newLabelsDataStream = GetTemporaryStream() )
			{
				m_LabelDataSaver.SaveData( newLabelsDataStream );
				fileFinder.SaveStream( KOFiles.Labels, newLabelsDataStream );

				return (true);
			}
		}

		/// <summary>
		/// Saves the callouts data.
		/// </summary>
        /// <param name="fileFinder">The fileFinder instance.</param>
		/// <returns><b>true</b> if saving was successful, <b>false</b> otherwise.</returns>
        protected bool SaveCalloutsData(FileFinder fileFinder)
		{
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Invariant.ObjectNotNull(m_CalloutDataSaver, "m_CalloutDataSaver");
            using (Stream newCalloutDataStream = GetTemporaryStream())
            {
                // The callout saver also receives the file finder along with the stream.
                m_CalloutDataSaver.SaveData(newCalloutDataStream, fileFinder);
                fileFinder.SaveStream(KOFiles.Callouts, newCalloutDataStream);
                return true;
            }
		}

		/// <summary>
		/// Saves the task data.
		/// </summary>
        /// <param name="fileFinder">The fileFinder instance.</param>
		/// <returns><b>true</b> if saving was successful, <b>false</b> otherwise.</returns>
        protected bool SaveTasksData(FileFinder fileFinder)
		{
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Invariant.ObjectNotNull(m_TaskDataSaver, "m_TaskDataSaver");
            using (Stream newTaskDataStream = GetTemporaryStream())
            {
                // The task saver also receives the file finder along with the stream.
                m_TaskDataSaver.SaveData(newTaskDataStream, fileFinder);
                fileFinder.SaveStream(KOFiles.Tasks, newTaskDataStream);
                return true;
            }
		}

		/// <summary>
		/// Saves the animations data.
		/// </summary>
        /// <param name="fileFinder">The fileFinder instance.</param>
		/// <returns><b>true</b> if saving was successful, <b>false</b> otherwise.</returns>
        protected bool SaveAnimationsData(FileFinder fileFinder)
		{
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Invariant.ObjectNotNull(m_AnimationDataSaver, "m_AnimationDataSaver");

			// No temporary stream is used here. The animation saver writes through the file finder
			// itself.
			m_AnimationDataSaver.SaveData( fileFinder );

		    return true;
		}

		/// <summary>
		/// Saves the constraints data.
		/// </summary>
        /// <param name="fileFinder">The fileFinder instance.</param>
		/// <returns><b>true</b> if saving was successful, <b>false</b> otherwise.</returns>
        protected bool SaveConstraintsData(FileFinder fileFinder)
		{
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Invariant.ObjectNotNull(m_ConstraintDataSaver, "m_ConstraintDataSaver");
            using (Stream newConstraintDataStream = GetTemporaryStream())
            {
                // The constraint saver also receives the file finder along with the stream.
                m_ConstraintDataSaver.SaveData(newConstraintDataStream, fileFinder);
                fileFinder.SaveStream(KOFiles.Constraints, newConstraintDataStream);
                return true;
            }
		}

        /// <summary>
        /// Saves the snapshot data.
        /// </summary>
        /// <param name="fileFinder">The fileFinder instance.</param>
        /// <returns><b>true</b> if saving was successful, <b>false</b> otherwise.</returns>
        protected bool SaveSnapshotData(FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Invariant.ObjectNotNull(m_SnapshotDataSaver, "m_SnapshotDataSaver");

            using (Stream snapshotDataStream = GetTemporaryStream())
            {
                // The snapshot saver also receives the file finder along with the stream.
                m_SnapshotDataSaver.SaveData(snapshotDataStream, fileFinder);
                fileFinder.SaveStream(KOFiles.Snapshots, snapshotDataStream);
                return true;
            }
        }

        /// <summary>
        /// Saves the flows data.
        /// </summary>
        /// <param name="fileFinder">The fileFinder instance.</param>
        /// <returns><b>true</b> if saving was successful, <b>false</b> otherwise.</returns>
        protected bool SaveFlowsData(FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            // The flow saver is created without an EventHubKey, unlike the other savers.
            Invariant.ObjectNotNull(m_FlowDataSaver, "m_FlowDataSaver");

            using (var flowDataStream = GetTemporaryStream())
            {
                m_FlowDataSaver.SaveData(flowDataStream);
                // The stream is written completely before SaveStream stores it under the Flows
                // entry.
                fileFinder.SaveStream(KOFiles.Flows, flowDataStream);
                return true;
            }
        }

		/// <summary>
		/// Saves the security data.
		/// </summary>
		/// <param name="fileFinder">The FileFinder object.</param>
		/// <param name="context">The KO context.</param>
		/// <param name="producerKey">The Producer Key.</param>
        /// <returns><b>true</b> if saving was successful, <b>false</b> otherwise.</returns>
        protected bool SaveSecurityData( FileFinder fileFinder, KnowledgeObjectContext context, string producerKey )
		{
		    Precondition.ArgumentNotNull(fileFinder, "fileFinder");
		    Precondition.ArgumentNotNull(context, "context");
		    Precondition.ArgumentNotNull(producerKey, "producerKey");
		    // An empty producer key is rejected as well as a null one.
		    Precondition.ArgumentNotEmpty(producerKey, "producerKey");

		    // A new security saver is created on each call and not kept in a field, so
		    // CleanUpResources does not cover it.
		    var securityDataSaver = new SecurityDataSaver(context);
			securityDataSaver.SaveData( fileFinder, producerKey );
		    return true;
		}

		/// <summary>
		/// Saves the 3Kon information data.
		/// </summary>
		/// <param name="fileFinder">The FileFinder object.</param>
		/// <param name="context">The context.</param>
		/// <returns><b>true</b> if saving was successful, <b>false</b> otherwise.</returns>
		protected bool SaveAboutData( FileFinder fileFinder, KnowledgeObjectContext context )
		{
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(context, "context");

		    // A new saver is created per call. It requires context.AboutInformation to be non-null
		    // when saving.
		    var aboutDataSaver = new About3koInfoDataSaver(context);			
			aboutDataSaver.SaveData( fileFinder );
			return true;
		}

		/// <summary>
		/// Updates the camera data.
		/// </summary>
		/// <param name="configurations">All the configurations.</param>
        /// <param name="fileFinder">The file Finder</param>
        /// <returns><b>true</b> if Updating was successful, <b>false</b> otherwise.</returns>
        protected bool UpdateCameraData(Hashtable configurations, FileFinder fileFinder)
		{
            // Every Update* helper forwards both arguments to the saver's UpdateMetadataSchemas.
            // It requires PrepareSaving to have run and always returns true.
            Precondition.ArgumentNotNull(configurations, "configurations");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Invariant.ObjectNotNull(m_CameraDataSaver, "m_CameraDataSaver");
			// Passes the camera saver the full configuration table and file finder to update its
			// metadata schemas.
			m_CameraDataSaver.UpdateMetadataSchemas( configurations, fileFinder );
			return (true);
		}

		/// <summary>
		/// Updates the StartUp data.
		/// </summary>
		/// <param name="configurations">All the configurations.</param>
        /// <param name="fileFinder">The file Finder</param>
		/// <returns><b>true</b> if Updating was successful, <b>false</b> otherwise.</returns>
        protected bool UpdateStartUpData(Hashtable configurations, FileFinder fileFinder)
		{
            Precondition.ArgumentNotNull(configurations, "configurations");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Invariant.ObjectNotNull(m_StartUpDataSaver, "m_StartUpDataSaver");
			m_StartUpDataSaver.UpdateMetadataSchemas( configurations, fileFinder );
			return (true);
		}

		/// <summary>
		/// Updates the hierarchy data.
		/// </summary>
		/// <param name="configurations">All the configurations.</param>
        /// <param name="fileFinder">The file Finder</param>
		/// <returns><b>true</b> if Updating was successful, <b>false</b> otherwise.</returns>
        protected bool UpdateHierarchyData(Hashtable configurations, FileFinder fileFinder)
		{
            Precondition.ArgumentNotNull(configurations, "configurations");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			Invariant.ObjectNotNull( m_HierarchyDataSaver, "m_HierarchyDataSaver" );
			m_HierarchyDataSaver.UpdateMetadataSchemas( configurations, fileFinder );
			return (true);
		}

		/// <summary>
		/// Updates the links data.
		/// </summary>
		/// <param name="configurations">All the configurations.</param>
        /// <param name="fileFinder">The file Finder</param>
		/// <returns><b>true</b> if Updating was successful, <b>false</b> otherwise.</returns>
        protected bool UpdateLinksData(Hashtable configurations, FileFinder fileFinder)
		{
            Precondition.ArgumentNotNull(configurations, "configurations");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Invariant.ObjectNotNull(m_LinkDataSaver, "m_LinkDataSaver");
			m_LinkDataSaver.UpdateMetadataSchemas( configurations, fileFinder );
			return (true);
		}

		/// <summary>
		/// Updates the labels data.
		/// </summary>
		/// <param name="configurations">All the configurations.</param>
        /// <param name="fileFinder">The file Finder</param>
		/// <returns><b>true</b> if Updating was successful, <b>false</b> otherwise.</returns>
        protected bool UpdateLabelsData(Hashtable configurations, FileFinder fileFinder)
		{
            Precondition.ArgumentNotNull(configurations, "configurations");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Invariant.ObjectNotNull(m_LabelDataSaver, "m_LabelDataSaver");
			m_LabelDataSaver.UpdateMetadataSchemas( configurations, fileFinder );
			return (true);
		}

		/// <summary>
		/// Updates the callouts data.
		/// </summary>
		/// <param name="configurations">All the configurations.</param>
        /// <param name="fileFinder">The file Finder</param>
		/// <returns><b>true</b> if Updating was successful, <b>false</b> otherwise.</returns>
        protected bool UpdateCalloutsData(Hashtable configurations, FileFinder fileFinder)
		{
            Precondition.ArgumentNotNull(configurations, "configurations");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Invariant.ObjectNotNull(m_CalloutDataSaver, "m_CalloutDataSaver");
			m_CalloutDataSaver.UpdateMetadataSchemas( configurations, fileFinder );
			return (true);
		}

		/// <summary>
		/// Updates the tasks data.
		/// </summary>
		/// <param name="configurations">All the configurations.</param>
        /// <param name="fileFinder">The file Finder</param>
		/// <returns><b>true</b> if Updating was successful, <b>false</b> otherwise.</returns>
        protected bool UpdateTasksData(Hashtable configurations, FileFinder fileFinder)
		{
            Precondition.ArgumentNotNull(configurations, "configurations");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Invariant.ObjectNotNull(m_TaskDataSaver, "m_TaskDataSaver");
			m_TaskDataSaver.UpdateMetadataSchemas( configurations, fileFinder );
			return (true);
		}

		/// <summary>
		/// Updates the animations data.
		/// </summary>
		/// <param name="configurations">All the configurations.</param>
        /// <param name="fileFinder">The file Finder</param>
		/// <returns><b>true</b> if Updating was successful, <b>false</b> otherwise.</returns>
        protected bool UpdateAnimationsData(Hashtable configurations, FileFinder fileFinder)
		{
            Precondition.ArgumentNotNull(configurations, "configurations");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Invariant.ObjectNotNull(m_AnimationDataSaver, "m_AnimationDataSaver");
			m_AnimationDataSaver.UpdateMetadataSchemas( configurations, fileFinder );
			return (true);
		}

		/// <summary>
		/// Updates the constraints data.
		/// </summary>
		/// <param name="configurations">All the configurations.</param>
        /// <param name="fileFinder">The file Finder</param>
		/// <returns><b>true</b> if Updating was successful, <b>false</b> otherwise.</returns>
        protected bool UpdateConstraintsData(Hashtable configurations, FileFinder fileFinder)
		{
            Precondition.ArgumentNotNull(configurations, "configurations");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Invariant.ObjectNotNull(m_ConstraintDataSaver, "m_ConstraintDataSaver");
			m_ConstraintDataSaver.UpdateMetadataSchemas( configurations, fileFinder );
			return (true);
		}

		/// <summary>
		/// Updates the snapshot data.
		/// </summary>
		/// <param name="configurations">All the configurations.</param>
        /// <param name="fileFinder">The file Finder</param>
		/// <returns><b>true</b> if Updating was successful, <b>false</b> otherwise.</returns>
        protected bool UpdateSnapshotData(Hashtable configurations, FileFinder fileFinder)
		{
            Precondition.ArgumentNotNull(configurations, "configurations");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Invariant.ObjectNotNull(m_SnapshotDataSaver, "m_SnapshotDataSaver");
			m_SnapshotDataSaver.UpdateMetadataSchemas( configurations, fileFinder );
			return (true);
		}

		/// <summary>
		/// Fires the update status bar event, to display 
		/// the specified message on the status bar.
		/// </summary>
		/// <param name="message">The message to be displayed.</param>
		protected void FireUpdateStatusBarEvent(string message)
		{
			// The hub is looked up by this instance's key. If no hub is found, the message is
			// silently dropped.
			EventHub eventHub = EventHubController.Instance[EventHubKey];
			if (eventHub != null)
			{
                // Raised synchronously with this saver as sender.
                eventHub.Events[typeof(UpdateStatusBar)].Invoke(this, new UpdateStatusBar.Arguments(new UpdateStatusBar.Arguments.Values(message)));			
			}
        }

        /// <summary>
        /// Gets or sets the file name of the file containing the 3D model of this KO (only file name - without extension).
        /// </summary>
        protected string ModelFile
        {
            // Holds only the file name, without extension.
            get { return m_ModelFile; }
            set { m_ModelFile = value; }
        }

        /// <summary>
        /// Gets the KO directory.
        /// </summary>
        protected string KODirectory
        {
            get { return m_KODirectory; }
        }

        /// <summary>
        /// Gets the name of the temp file directory.
        /// </summary>
        protected string TempFileDirectory
        {
            // A relative path built by Initialize. It is null before Initialize runs.
            get { return m_TempFileDirectory; }
        }

        /// <summary>
        /// Gets the configuration data saver.
        /// </summary>
        protected ConfigurationDataSaver ConfigurationDataSaver
        {
            get { return m_ConfigurationDataSaver; }
        }

        /// <summary>
        /// Gets the hierarchy data saver.
        /// </summary>
        protected HierarchyDataSaver HierarchyDataSaver
        {
            get { return m_HierarchyDataSaver; }
        }

        /// <summary>
        /// Gets the label data saver.
        /// </summary>
        protected LabelDataSaver LabelDataSaver
        {
            get { return m_LabelDataSaver; }
        }

        /// <summary>
        /// Gets the link data saver.
        /// </summary>
        protected LinkDataSaver LinkDataSaver
        {
            get { return m_LinkDataSaver; }
        }

        /// <summary>
        /// Gets the scene models saver.
        /// </summary>
        protected SceneModelsSaver SceneModelsSaver
        {
            get { return m_SceneModelsSaver; }
        }

        /// <summary>
        /// Gets the task data saver.
        /// </summary>
        protected TaskDataSaver TaskDataSaver
        {
            get { return m_TaskDataSaver; }
        }

        /// <summary>
        /// Gets the start up data saver.
        /// </summary>
        protected StartUpDataSaver StartUpDataSaver
        {
            get { return m_StartUpDataSaver; }
        }

        /// <summary>
        /// Gets the callout data saver.
        /// </summary>
        protected CalloutDataSaver CalloutDataSaver
        {
            get { return m_CalloutDataSaver; }
        }

        /// <summary>
        /// Gets the camera data saver.
        /// </summary>
        protected CameraDataSaver CameraDataSaver
        {
            get { return m_CameraDataSaver; }
        }

        /// <summary>
        /// Gets the animation data saver.
        /// </summary>
        protected AnimationDataSaver AnimationDataSaver
        {
            get { return m_AnimationDataSaver; }
        }

        /// <summary>
        /// Gets the constraint data saver.
        /// </summary>
        protected ConstraintDataSaver ConstraintDataSaver
        {
            get { return m_ConstraintDataSaver; }
        }

        /// <summary>
        /// Gets the snapshot data saver.
        /// </summary>
        protected SnapshotDataSaver SnapshotDataSaver
        {
            get { return m_SnapshotDataSaver; }
        }

		/// <summary>
		/// Creates the data savers.
		/// </summary>
		/// <param name="context">The KO context.</param>
		private void CreateDataSavers(KnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull( context, "context" );
            // Every saver except the flow saver receives EventHubKey as it is now. Register for
            // events before PrepareSaving so they get a non-null key.
            m_ConfigurationDataSaver = new ConfigurationDataSaver(EventHubKey, context);
            m_HierarchyDataSaver = new HierarchyDataSaver(EventHubKey, context);
            m_LinkDataSaver = new LinkDataSaver(EventHubKey, context);
            m_LabelDataSaver = new LabelDataSaver(EventHubKey, context);
            m_SceneModelsSaver = new SceneModelsSaver(EventHubKey, context);
            m_CalloutDataSaver = new CalloutDataSaver(EventHubKey, context);
            m_CameraDataSaver = new CameraDataSaver(EventHubKey, context);
            m_StartUpDataSaver = new StartUpDataSaver(EventHubKey, context);
            m_TaskDataSaver = new TaskDataSaver(EventHubKey, context);
            m_AnimationDataSaver = new AnimationDataSaver(EventHubKey, context);
            m_ConstraintDataSaver = new ConstraintDataSaver(EventHubKey, context);
            m_SnapshotDataSaver = new SnapshotDataSaver(EventHubKey, context);
            // The flow saver takes only the context.
            m_FlowDataSaver = new FlowDataSaver(context);
		}

	}
}
