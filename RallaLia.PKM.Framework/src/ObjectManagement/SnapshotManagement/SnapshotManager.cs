/*
 * Owns the snapshot tree for one knowledge-object context: it creates the root folder, listens on
 * the context's event hub, and answers queries by flattening the tree through the root folder's
 * GetSnapshots. When a callout is deleted, it prunes disposed callouts from every snapshot's key
 * frame. NotifyDeletion removes a deleted snapshot's ID from part links and callouts. Static
 * helpers build the per-configuration path where snapshot background images are stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Snapshot;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement.LinkManagement;
using RallaLia.PKM.Events;
using RallaLia.Extensibility;

namespace RallaLia.PKM.Framework.ObjectManagement.SnapshotManagement
{	  
	/// <summary>
	/// The class represents a collection of snapshots. The snapshots are
	/// organised in a tree. Any snapshot can have a parent and childnodes.
	/// </summary>
	public class SnapshotManager : SimpleEventAwareBase, ISnapshotManager
	{
        #region Fields
        public const string DataReferenceType = "snapshots";
        /// <summary>
        /// Embedded resource names of the XML schemas for snapshots and the snapshot cache.
        /// </summary>
        public static readonly string SchemaLocation =
            "RallaLia.PKM.Framework.Resources.Schemas.SnapshotCache.snapshot.xsd";
        public static readonly string SnapshotCacheSchema =
            "RallaLia.PKM.Framework.Resources.Schemas.SnapshotCache.snapshotCache.xsd";
        public static readonly string BackGroundImageName = "SnapShotbackgroundImage";
        public static readonly string PngFileExtension = ".png";
        public static readonly string JpgFileExtension = ".jpg";
        /// <summary>
        /// Backslash separator used to build folder paths, so the results are Windows-style paths.
        /// </summary>
        private static readonly string Slash = "\\";
        private SnapshotFolder m_RootFolder;
        private IKnowledgeObjectContext m_Context; 
        #endregion // Fields

        #region Properties
        public ISnapshotFolder RootFolder
        {
            get
            {
                return m_RootFolder;
            }
        }
        internal IKnowledgeObjectContext Context
        {
            get
            {
                return m_Context;
            }
        }
        #endregion // Properties

        #region Construction
        /// <summary>
        /// The context must be set before any snapshot is built, because Snapshot construction
        /// reads it through the Context property.
        /// </summary>
        public SnapshotManager(IKnowledgeObjectContext context)
		{   
            Precondition.ArgumentNotNull(context, "context");
            m_Context = context;
            m_RootFolder = new SnapshotFolder(this);
            // Subscribes OnCalloutDeleted to CalloutDeleted on this context's hub.
            RegisterForEventNotification(context.EventHubKey);
        }

		#endregion // Construction

        #region Destructors
        public override void Dispose()
        {
            if (m_RootFolder != null)
            {
                m_RootFolder.Dispose();
                m_RootFolder = null;
            }
            m_Context = null;
            base.Dispose();
        }
        #endregion // Destructors

        #region Event Registration
        public override void RegisterForEventNotification(object eventHubKey)
        {
            base.RegisterForEventNotification(eventHubKey);

            // A hub must already exist for this key; a missing hub fails the precondition.
            EventHub hub = EventHubController.Instance[eventHubKey];
            Precondition.ObjectNotNull(hub, "hub");
            hub.RegisterAsListenerForEvent(typeof(CalloutDeleted),
                new CalloutDeleted.Delegate(this.OnCalloutDeleted));
        }

        public override void UnregisterForEventNotification(object eventHubKey)
        {
            base.UnregisterForEventNotification(eventHubKey);

            EventHub hub = EventHubController.Instance[eventHubKey];
            Precondition.ObjectNotNull(hub, "hub");
            hub.UnRegisterAsListenerForEvent(typeof(CalloutDeleted),
                new CalloutDeleted.Delegate(this.OnCalloutDeleted));
        }
        #endregion // Event Registration

        #region Private Methods
        internal static ArrayList PrepareTransformCollections(Version versionToBeLoaded)
        {
            return new ArrayList();
        }

        public static string GetBackgroundImageFileName
            (string snapShotId, FileFinder fileFinder, string activeConfigurationId)
        {
            Precondition.ArgumentNotNull(snapShotId, "snapShotID");
            Precondition.ArgumentNotNull(fileFinder,"fileFinder");
            Precondition.ArgumentNotNull(activeConfigurationId, "activeConfigurationID");
            Precondition.ArgumentNotEmpty(activeConfigurationId, "activeConfigurationID");
            Precondition.ArgumentNotEmpty(snapShotId, "snapShotID");

            // The format is fixed to PNG, so the conditional below always picks ".png".
            ImageFormat imageFormatToSupport = ImageFormat.Png;           

            //get the folder path
            string backGroundImagePath =
                GetBackgroundImageFolderPath(fileFinder, activeConfigurationId);
                
            // build the backgroundImage File Name
            string backgroundImageFileName = backGroundImagePath + SnapshotManager.BackGroundImageName
                + snapShotId 
                + ((imageFormatToSupport.Guid == ImageFormat.Png.Guid) ? 
                PngFileExtension :JpgFileExtension);
            // For id "abc", the result is <config
            // folder>\SnapShotbackgroundImage\SnapShotbackgroundImageabc.png; the base name
            // appears both as the folder and as the file prefix.
            return backgroundImageFileName;
        }

        /// <summary>
        /// Get background image folder path
        /// </summary>
        /// <param name="fileFinder">file finder</param>
        /// <param name="activeConfigurationId">configuration id</param>
        /// <returns>BackGroundImage folder path</returns>
        public static string GetBackgroundImageFolderPath
            (FileFinder fileFinder, string activeConfigurationId)
        {            
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(activeConfigurationId, "activeConfigurationID");
            // The id is parsed with new Guid, which throws FormatException for a string that is
            // not a valid GUID.
            Precondition.ArgumentNotEmpty(activeConfigurationId, "activeConfigurationID");

            //build the folder path
            string backGroundImagePath = ConfigurationsManager.GetConfigurationFolderPath
                (fileFinder, new Guid(activeConfigurationId))
                + Slash + BackGroundImageName + Slash;

            return backGroundImagePath;
        }

        #endregion // Private Methods
      
        #region Public Methods
        /// <summary>
        /// Returns a new list of every snapshot in the tree, flattened depth-first by the root
        /// folder.
        /// </summary>
        public ICollection<ISnapshot> GetAllSnapshots()
        {
            Invariant.ObjectNotNull(m_RootFolder, "m_RootFolder");
            if (null == m_RootFolder)
            {
                return new List<ISnapshot>();
            }
            return m_RootFolder.GetSnapshots();
        }

        /// <summary>
        /// Call this method when a snapshot is deleted, so that all the references
        /// (links and callout pointers) from other entiries can be removed.
        /// </summary>
        /// <param name="snapshot">the deleted snapshot</param>
        public void NotifyDeletion(ISnapshot snapshot)
        {  
            // Removal is by ID in two places: part links are cleaned through LinkDataManager with
            // this context's event hub, then callout references through the context's
            // CalloutManager.
            Precondition.ArgumentNotNull(snapshot, "snapshot");
            Precondition.ObjectNotNull(m_Context, "m_Context");
                        
            EventHub eventHub = EventHubController.Instance[EventHubKey];
            Invariant.ObjectNotNull(eventHub, "event hub");
            LinkDataManager.RemoveSnapshotFromPartLinks(((ISnapshotBase)snapshot).ID, m_Context,
                eventHub, this);

            m_Context.CalloutManager.RemoveSnapshotFromCallouts(((ISnapshotBase)snapshot).ID);
        }
        
        /// <summary>
        /// Gets snapshot name given snapShotID.
        /// </summary>
        /// <param name="snapshotID">ID of snapshot whose name has to be retrieved.</param>
        /// <returns>snapshot name if snapshotIDis valid. Null otherwise.</returns>
        public string GetSnapshotName(string snapshotID)
        {
            // Scans the flattened tree in order; the first snapshot with a matching ID wins, and
            // null is returned when none matches.
            foreach (ISnapshot snapshot in GetAllSnapshots())
            {
                if (((ISnapshotBase)snapshot).ID == snapshotID)
                {
                    return ((ISnapshotBase)snapshot).Name;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the all snapshotIDs to snapshot names mapping.
        /// </summary>
        /// <returns>Returns the all snapshotIDs to snapshot names mapping.</returns>
        public IDictionary<string, string> GetSnapshotIdsToSnapshotNames()
        {
            IDictionary<string, string> snapshotIdsToSnapshotNames = new Dictionary<string, string>();
            ICollection<ISnapshot> snapshots = GetAllSnapshots();
            if (null == snapshots)        
            {
                return snapshotIdsToSnapshotNames;
            }
            // Dictionary.Add throws ArgumentException if two snapshots share an ID.
            foreach (ISnapshot snapshot in snapshots)
            {
                snapshotIdsToSnapshotNames.Add(((ISnapshotBase)snapshot).ID, ((ISnapshotBase)snapshot).Name);
            }
            return snapshotIdsToSnapshotNames;
        }
        #endregion // Public Methods

        #region Event Handlers
        /// <summary>
        /// Runs for each deleted callout and walks all snapshots, so that every key frame drops its
        /// references to callouts that have been disposed.
        /// </summary>
        void OnCalloutDeleted(object sender, CalloutDeleted.Arguments arguments)
        {
            foreach (ISnapshot snapshot in GetAllSnapshots())
            {
                snapshot.KeyFrameData.RemoveDisposedCallouts();
            }
        }
        #endregion // Eevent Handlers
	}
}
