using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Web;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.ErrorManagement;
using RallaLia.PKM.Events;
using RallaLia.PKM.Extensibility.InversionOfControl;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.FileManagement.FileLoading;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.Attachments;
using RallaLia.PKM.Mobilizer.API.UserInterface;
using RallaLia.PKM.Mobilizer.Host;
using RallaLia.PKM.Mobilizer.Resources;
using Strings = RallaLia.PKM.Mobilizer.Resources.Strings;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Mobilizer.FileLoading
{
    /// <summary>
    /// Implements how mobilizer loads a file and its contents.
    /// </summary>
    internal class MobilizerFileLoader : FileLoaderBase
    {
        #region Types and Constants

        private static readonly char FileSystemDirSeperator = '\\';

        private static readonly char WebDirSeperator = '/';

        private static readonly string FileSystemCurrentDirectory = ".\\";

        // File format versions that support progressive loading of the model.
        private static readonly Version OriginalProgressiveLoadingVersion = new Version("3.1");
        private static readonly Version CurrentProgressiveLoadingVersion = new Version("4.0");

        #endregion

        #region Fields

        /// <summary>
        /// Type of the file being loaded (KO, snapshot, e-drw, 3KO, etc).
        /// </summary>
        private KOFileTypes m_FileType;

        /// <summary>
        /// Flag indicating user has canceled loading so we need to stop *soon*.
        /// </summary>
        private bool m_IsCanceled;

        /// <summary>
        /// Keeps up with progress of loading "progressive loadable" model data.
        /// </summary>
        private ProgressiveLoadingMonitor m_LoadingMonitor;

        /// <summary>
        /// User interface control where file contents being loaded will be bound.
        /// </summary>
        private UserInterfaceController m_UIController;

        /// <summary>
        /// User control that frames all 3KO/KO rendering output.
        /// </summary>
        private Mobilizer m_MobilizerControl;

        /// <summary>
        /// True if current 3KO file is located on the web; false if local.
        /// </summary>
        private bool m_IsWebFile;

        /// <summary>
        /// Loader Pixel voxel geometry.
        /// </summary>
        private ModelDataManager m_ModelDataManager;

        /// <summary>
        /// Loader for parts data (Geometry not included).
        /// </summary>
        private PartManager m_PartManager;

        /// <summary>
        /// Downloader for file that's accessible by HTTP[S] or FTP URI.
        /// </summary>
        private FileDownloader m_FileDownloader;

        /// <summary>
        /// True if the current 3KO file exists and is the correct KO file type.
        /// </summary>
        private bool m_IsValidKO;

        /// <summary>
        /// Context requiring sizing information for progressive extraction loading
        /// </summary>
        private IKnowledgeObjectContext m_ProgressiveLoadingContext;

        /// <summary>
        /// Temporary file the download just completed is saved to.
        /// </summary>
        private string m_TemporaryFileName;

        /// <summary>
        /// Fully qualified path for the current 3KO file.
        /// </summary>
        private string m_FullPath;

        /// <summary>
        /// Callback executed when a file is done downloading.
        /// </summary>
        private AsyncCallback m_DownloadCompletionCallback;

        /// <summary>
        /// Callback executed when a file is providing status on the download.
        /// </summary>
        private AsyncCallback m_DownloadProgressCallback;
        #endregion

        #region Public Properties

        /// <summary>
        /// File downloader class currently processing a download.
        /// </summary>
        public FileDownloader FileDownloader
        {
            get
            {
                // Throws through the invariant rather than returning null.
                Invariant.ObjectNotNull(m_FileDownloader, "m_FileDownloader");
                return m_FileDownloader;
            }
        } // property FileDownloader

        /// <summary>
        /// Fully qualified path for the current 3KO file.
        /// </summary>
        public string FullPath
        {
            get
            {
                return m_FullPath;
            }
        } // property FullPath

        /// <summary>
        /// Monitor progress of progressive loading.
        /// </summary>
        public ProgressiveLoadingMonitor LoadingMonitor
        {
            get
            {
                return m_LoadingMonitor;
            }
        } // LoadingMonitor

        /// <summary>
        /// Gets whether or not the current configuration file is considered (still) valid.
        /// </summary>
        /// <value>
        ///     True if KO file exists and is still valid; false if losing KO file is lost in the 
        ///     process of determining it's path and type.
        /// </value>
        public bool IsValidKO
        {
            get
            {
                return m_IsValidKO;
            }
        } // property IsValidKO

        /// <summary>
        /// Finder used to read the files of the current 3KO.
        /// </summary>
        public new FileFinder FileFinder
        {
            get
            {
                return base.FileFinder;
            }
        } // property FileFinder

        /// <summary>
        /// Loader for parts data.
        /// </summary>
        public PartManager PartManager
        {
            get
            {
                return m_PartManager;
            }
        } // property PartManager

        /// <summary>
        /// Collection of objects that need to be cleaned up if a progressive load goes wrong.
        /// </summary>
        private List<IWorkspaceObject> m_ProgressivelyLoadedObjects = new List<IWorkspaceObject>();
        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the MobilizerFileLoader class.
        /// Precondition: pathName != null.
        /// Precondition: pathName.Length != 0.
        /// Precondition: uiController != null.
        /// </summary>
        /// <param name="pathName">the path to the 3KO file we're going to load.</param>
        /// <param name="mobilizerControl">Mobilizer user control.</param>
        /// <param name="uiController">the current ui controller (used for updating after load).</param>
        /// <param name="modelDataManager">Pixel loader.</param>
        /// <param name="partManager">Parts data loader.</param>
        /// <param name="downloadWithUI">Whether a download should be done through a UI.</param>
        /// <param name="downloadCompletionCallback">Function to call when download is complete.</param>
        /// <param name="downloadProgressCallback">Function to call to report progress of download.</param>
        public MobilizerFileLoader(
            string pathName,
            Mobilizer mobilizerControl,
            UserInterfaceController uiController,
            ModelDataManager modelDataManager,
            PartManager partManager,
            bool downloadWithUI,
            AsyncCallback downloadCompletionCallback,
            AsyncCallback downloadProgressCallback)
            : base(partManager)
        {
            Precondition.ArgumentNotNull(pathName, "pathName");
            Precondition.ArgumentNotEmpty(pathName, "pathName");
            Precondition.ArgumentNotNull(uiController, "uiController");
            Precondition.ArgumentNotNull(mobilizerControl, "mobilizerControl");
            Precondition.ArgumentNotNull(modelDataManager, "modelDataManager");
            Precondition.ArgumentNotNull(partManager, "partManager");

            m_MobilizerControl = mobilizerControl;
            m_ModelDataManager = modelDataManager;
            m_PartManager = partManager;
            m_UIController = uiController;

            // Created before any early return, so FileDownloader and CancelFileDownload work even
            // when the path fails validation.
            m_FileDownloader = new FileDownloader(mobilizerControl);

            // Determine the appropriate full path: web, relative, absolute
            string fullPath = GenerateFullPath(pathName, mobilizerControl);
            m_FullPath = fullPath;

            m_IsWebFile = IsWebPath(fullPath);

            // determining the file type is useful for local and web based
            // file -- since we might need to download stuff from it in either case.
            m_FileType = KOFile.DetermineFileType(fullPath);

            this.m_DownloadCompletionCallback = downloadCompletionCallback;
            this.m_DownloadProgressCallback = downloadProgressCallback;

            // ...if remote must download, cache it, then load from cache.
            if (m_IsWebFile && m_FileType == KOFileTypes.m_3KO)
            {
                // Created in both download modes; Dispose deletes it.
                m_TemporaryFileName = TemporaryFile.CreateTempFile();

                string networkBasedPath = string.Empty;

                if (downloadWithUI)
                {
                    // Download a .3ko.
                    networkBasedPath = m_FileDownloader.DownloadWebFileWithUI(
                        fullPath,
                        m_TemporaryFileName);
                }
                else
                {
                    // Download the 3KO and required files.
                    var files = new List<string>();
                    files.Add(fullPath);
                    this.m_FileDownloader.DownloadWebFilesSilentAsynchronous(
                        files,
                        new AsyncCallback(Download3KOComplete),
                        downloadProgressCallback);

                    // The silent path returns before any FileFinder is built; m_IsValidKO stays at
                    // its default false until Download3KOComplete sets it, so LoadConfiguration
                    // has to wait for that callback.
                    return;
                }

                // only update the local path if the files downloaded....
                if (networkBasedPath == null)
                {
                    string strFail = string.Format(
                        Strings.UserMessages.FileNotFound,
                        fullPath);

                    Mobilizer.DisplayViewerMessage(strFail);

                    m_IsValidKO = false;
                    return;
                }

                // From here on fullPath is the local cached copy, while m_FullPath keeps the web
                // address; m_IsWebFile stays true, so the File.Exists check below does not apply
                // to this copy.
                fullPath = networkBasedPath;
            }

            // Web paths of other file types skip both the download and this check, and go to the
            // FileFinder with their URL.
            if (!m_IsWebFile && !File.Exists(fullPath))
            {
                string strFail = string.Format(Strings.UserMessages.FileNotFound, fullPath);

                Mobilizer.DisplayViewerMessage(strFail);

                m_IsValidKO = false;
                return;
            }

            // Prepare to read from all required files...
            FileFinder fileFinder = new FileFinder(
                fullPath,
                WebContainer.GetContainerCookie(m_MobilizerControl),
                false);

            // The file-type check decides validity, yet Initialize runs in every case; a
            // single-file 3KO is still initialized, but LoadConfiguration then rejects it through
            // its IsValidKO precondition.
            m_IsValidKO = (m_FileType != KOFileTypes.m_3KOSINGLEFILE);
            {
                Initialize(fullPath, fileFinder);
            }
        }

        /// <summary>
        /// Cleans up MobilizerFileLoader.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (m_TemporaryFileName != null)
            {
                // Set only for a web 3KO; cleared after deletion so a second Dispose does not
                // repeat it. File.Delete does not throw when the file is already gone.
                File.Delete(m_TemporaryFileName);

                m_TemporaryFileName = null;
            }
        }

        /// <summary>
        /// Check to see if a path is relative to the web site it came from.
        /// </summary>
        /// <param name="path">Path to check.</param>
        /// <returns>True if the path uses an HTTP, HTTPS or FTP scheme.
        /// </returns>
        public static bool IsWebPath(string path)
        {
            Precondition.ArgumentNotNull(path, "path");
            Precondition.ArgumentNotEmpty(path, "path");

            bool webPath = false;

            try
            {
                // A relative path such as "model.3ko" makes the Uri constructor throw, and an
                // absolute local path gets the file scheme; both give false.
                Uri toCheck = new Uri(path);

                if (toCheck.Scheme == Uri.UriSchemeHttp ||
                   toCheck.Scheme == Uri.UriSchemeHttps ||
                   toCheck.Scheme == Uri.UriSchemeFtp)
                {
                    webPath = true;
                }
            }
            catch (UriFormatException)
            {
                webPath = false;
            }

            return webPath;
        }

        /// <summary>
        /// Loads configuration.
        /// </summary>
        /// <param name="configuration">Configuration currently in use by controller.
        /// </param>
        /// <param name="context">The context containing the workspace needing to be populated.</param>
        /// <returns>True if fully loaded; false if canceled.</returns>
        public override bool LoadConfiguration(ConfigurationProperties configuration, IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(configuration, "configuration");
            Precondition.Check(this.IsValidKO, "Invalid 3KO");

            Precondition.ObjectNotNull(
                base.FileFinder,
                "m_FileFinder");

            Precondition.ObjectNotNull(
                m_UIController,
                "m_UIController");

            Precondition.ObjectNotNull(
                m_MobilizerControl,
                "m_MobilizerControl");

            Precondition.ObjectNotNull(
                m_ModelDataManager,
                "m_ModelDataManager");

            Precondition.ObjectNotNull(
                m_PartManager,
                "m_PartManager");

            bool isMassAccessStarted = false;

            try
            {
                EventHub hub =
                    EventHubController.Instance[this.EventHubKey];

                Invariant.ObjectNotNull(hub, "hub");

                // Version(string) throws on a malformed value, for example "3" with no minor part;
                // that exception goes to the catch below.
                Version fileVersion = new Version(ConfigurationsListDataLoader.GetConfigurationsListMetadataVersion(
                    base.FileFinder));

                bool retVal = true;

                bool isReload = false;

                // PrepareLoading's result gates every later stage; the rotate camera mode below is
                // set even when it fails.
                retVal &= PrepareLoading(context, configuration);

                context.SetRotateCameraMode();

                // Change the render canvas display property, which is new in preview 2 of telesto sp3
                if (retVal)
                {
                    Invariant.Check(
                        context.PrimaryCanvas is RenderCanvas,
                        "invalid render canvas");

                    (context.PrimaryCanvas as RenderCanvas).Enabled = true;
                }

                // Do this separate of loading - it's an order of magnitude faster.
                FileFinder.Folder.StartMassAccessForReading();
                isMassAccessStarted = true;

                // Each stage runs only while retVal is true and neither the context-closed flag
                // nor the monitor reports a cancel. m_LoadingMonitor is created in
                // RegisterForEventNotification, which must therefore run before this method.
                if (retVal && !m_IsCanceled && !m_LoadingMonitor.IsCanceled())
                {
                    retVal &= LoadViewerSettings(
                        context,
                        fileVersion);
                }

                if (retVal && !m_IsCanceled && !m_LoadingMonitor.IsCanceled())
                {
                    if (m_UIController.ExcludedPartsEnabled)
                    {
                        retVal &= LoadExcludedParts(
                            context,
                            fileVersion);
                    }
                }

                if (retVal && !m_IsCanceled && !m_LoadingMonitor.IsCanceled())
                {
                    // needs to be done before the UI controller
                    retVal &= LoadCameraData(
                        context,
                        configuration,
                        fileVersion);
                }

                // We need to lock the display because in some cases, the metadata loading can trigger the update
                //   of the hierarchy tree, and that can cause a lot of exceptions.  this happens because the metadata 
                //   load takes a long time to do and it can be interrupted by screen repaints.
                hub.Events[typeof(LockDisplay)].Invoke(
                    this,
                    null);

                try
                {
                    if (retVal && !m_IsCanceled && !m_LoadingMonitor.IsCanceled())
                    {
                        retVal &= LoadStartUpData(
                            context,
                            configuration,
                            isReload,
                            true,
                            true);
                    }
                }
                finally
                {
                    // Unlocking in finally means a throwing start-up data load never leaves the
                    // display locked; the lock and unlock must stay paired.
                    hub.Events[typeof(UnlockDisplay)].Invoke(
                        this,
                        null);
                }

                // figure out whether we use the BIG load path or the SMALL load path.
                if (retVal && !m_IsCanceled && !m_LoadingMonitor.IsCanceled())
                {
                    retVal &= LoadModel(context, configuration, fileVersion);

                    if (retVal)
                    {
                        // The hierarchy is finished only after geometry loaded; a failed or
                        // canceled model load skips it.
                        FinishHierarchyLoad(context);
                    }
                }

                if (retVal && !m_IsCanceled && !m_LoadingMonitor.IsCanceled())
                {
                    retVal &=
                        LoadCalloutsData(context, configuration, fileVersion, false);
                }
                
                if (retVal && !m_IsCanceled && !m_LoadingMonitor.IsCanceled())
                {
                    retVal &= LoadConstraintsData(context, fileVersion);
                }

                if (retVal && !m_IsCanceled && !m_LoadingMonitor.IsCanceled())
                {
                    retVal &= LoadFlowsData(context);
                }

                if (retVal && !m_IsCanceled && !m_LoadingMonitor.IsCanceled())
                {
                    retVal &=
                        LoadTasksData(context, configuration, fileVersion);
                }

                if (retVal && !m_IsCanceled && !m_LoadingMonitor.IsCanceled())
                {
                    retVal &= LoadAnimationsData(context, configuration, fileVersion);
                }

                if (retVal && !m_IsCanceled && !m_LoadingMonitor.IsCanceled())
                {
                    retVal &= LoadSnapshotData(context, configuration, fileVersion);
                }

                // Check again for a background image, but only when reloading.
                if (retVal)
                {
                    if (isReload)
                    {
                        LoadBackgroundImage(context);
                    }
                }

                // Done reading from the folder...
                FileFinder.Folder.StopMassAccess();
                isMassAccessStarted = false;

                // Only finish up the UI setup if the user hasn't canceled
                // the loading of the model...
                if (retVal && !m_IsCanceled && !m_LoadingMonitor.IsCanceled())
                {
                    // Don't rebuild face representation per-event because when large models are used, the face group
                    //  reclassification takes a long time and causes major delays in the opening or closing of folders in the hierarchy tree.
                    hub.Events[typeof(LockDisplay)].Invoke(
                        this,
                        null);

                    try
                    {
                        m_UIController.SetupUIAfterLoad();

                        // Signal we're all done...
                        hub.Events[typeof(ConfigurationLoaded)].Invoke(
                            this,
                            new ConfigurationLoaded.Arguments(
                                new ConfigurationLoaded.Arguments.Values(
                                    context.ActiveConfiguration,
                                    context)));

                        // Only auto size if we actually performed the load...
                        // N.B.: we can't do this until we know all the data has been loaded.
                        if (m_UIController.AutoScaleEnabled)
                        {
                            // Auto-scale reads the start-up zoom and the base region size, so it
                            // has to stay after all data is loaded.
                            AutoScaleCamera(context);
                        }
                    }
                    finally
                    {
                        // Paired with the lock above; runs even if SetupUIAfterLoad, the event or
                        // the auto-scale throws.
                        hub.Events[typeof(UnlockDisplay)].Invoke(
                            this,
                            null);
                    }

                    return true;
                }
            }
            catch
            {
                if (isMassAccessStarted)
                {
                    FileFinder.Folder.StopMassAccess();
                }

                // A null context, or any exception once the load was canceled, is reported as a
                // plain false; every other exception propagates with its original stack through
                // the bare throw.
                if (m_IsCanceled || context == null)
                {
                    return false;
                }
                else
                {
                    throw;
                }
            } // try/catch

            // Reached when a stage returned false or a cancel was seen; true is returned only
            // after the UI setup block above completes.
            return false;
        } // LoadConfiguration

        /// <summary>
        /// Register for events the loader is interested in handling.
        /// </summary>
        /// <param name="eventHubKey">Key into where events from are being published from.</param>
        public override void RegisterForEventNotification(object eventHubKey)
        {
            base.RegisterForEventNotification(eventHubKey);

            EventHub hub =
                EventHubController.Instance[eventHubKey];

            Invariant.ObjectNotNull(hub, "hub");

            hub.RegisterAsListenerForEvent(
                typeof(ContextClosed),
                new ContextClosed.Delegate(OnContextClosed));

            // A fresh monitor per registration; LoadConfiguration and the progressive path call it
            // without a null check.
            m_LoadingMonitor =
                new ProgressiveLoadingMonitor(this.EventHubKey);
        }

        /// <summary>
        /// Unregister for event notification.
        /// </summary>
        /// <param name="eventHubKey">Key into where events from are being published.</param>
        public override void UnregisterForEventNotification(object eventHubKey)
        {
            base.UnregisterForEventNotification(eventHubKey);

            EventHub hub = EventHubController.Instance[eventHubKey];

            Invariant.ObjectNotNull(hub, "hub");

            hub.UnRegisterAsListenerForEvent(
                typeof(ContextClosed),
                new ContextClosed.Delegate(OnContextClosed));

            // After this, OnContextClosed skips the monitor, and LoadConfiguration cannot run
            // until the loader registers again.
            m_LoadingMonitor = null;
        } // UnregisterForEventNotification

        /// <summary>
        /// Check if the given configuration's load process can be canceled.
        /// </summary>
        /// <param name="configuration">Configuration to check.</param>
        /// <returns>True if load can be canceled; false if not.</returns>
        public static bool IsConfigurationLoadCancelable(ConfigurationProperties configuration)
        {
            // Only the major part is compared, so 3.0 and 3.9 behave alike; a null configuration
            // throws NullReferenceException.
            return (configuration.Version.Major >=
                MinCancelableMajorVersion);
        } // IsConfigurationLoadCancelable

        /// <summary>
        /// Download a configuration.
        /// </summary>
        /// <param name="configuration">Configuration to download.</param>
        public void DownloadConfiguration(string configuration)
        {
            Precondition.ArgumentNotNull(configuration, "configuration");
            Precondition.ArgumentNotEmpty(configuration, "configuration");

            // Strategy for downloading configuration:
            // 1) identify the folder in your local cache that contains
            //    the information about the specified configuration.
            // 2) enumerate the files and  make web-ready file locations for the files in that folder.
            // 3) download the files.
            string configurationDirectory = string.Empty;

            // 1) identify the folder in your local cache that contains
            //    information about the configuration
            foreach (ConfigurationProperties properties in
                ConfigurationsListDataLoader.GetConfigurationsProperties(
                FileFinder).Values)
            {
                // Names match exactly and case-sensitively, and the first match wins; if none
                // matches, configurationDirectory stays empty.
                if (properties.Name == configuration)
                {
                    // A properties path such as "Config1\ko.xml" gives "Config1", which has to
                    // match the form Directories() returns.
                    configurationDirectory = Path.GetDirectoryName(properties.Path);
                    break;
                }
            } // foreach

            // 2) enumerate the files and capture web-ready locations for files
            // Be sure to include the 3KO in the root folder by default

            List<string> files = new List<string>();
            {
                // files in current directory..
                string basePath = this.FileFinder.Folder.Path;

                foreach (string file in this.FileFinder.Folder.Files(string.Empty))
                {
                    // Path.Combine returns file unchanged when it is rooted; the Uri constructor
                    // throws for a result that is not absolute. AbsoluteUri is the escaped form
                    // queued for download.
                    Uri webFile = new Uri(
                        Path.Combine(basePath, file));

                    files.Add(webFile.AbsoluteUri);
                }


                // Subset of directories for specified folder..
                foreach (string directory in this.FileFinder.Folder.Directories(string.Empty))
                {
                    if (directory == configurationDirectory)
                    {
                        CaptureFolder(directory, files);
                        // Only the first matching folder is captured, together with all its
                        // subfolders.
                        break;
                    }
                }

                // 3) Download the required files, including accompanying folders.
                this.m_FileDownloader.DownloadWebFilesSilentAsynchronous(
                    files,
                    new AsyncCallback(
                        this.DownloadConfigurationComplete),
                        this.m_DownloadProgressCallback);
            }
        } // DownloadConfiguration

        /// <summary>
        /// Cancel the currently executing file download.
        /// </summary>
        public void CancelFileDownload()
        {
            if (m_FileDownloader != null)
            {
                m_FileDownloader.CancelAsynchronousFileDownload();
            }
        } // CancelFileDownload


        /// <summary>
        ///  Unloads the model whether it has been loaded or not.
        /// </summary>
        public void UnloadModel()
        {
            // Can be called before anything was loaded; only the model data manager is emptied,
            // PartManager is left as it is.
            if (m_ModelDataManager != null)
            {
                m_ModelDataManager.RemoveAllItems();
            }
        } // UnloadModel

        #endregion

        #region Private Utility

        /// <summary>
        /// Load the model based on the available version of the Pixel file.
        /// </summary>
        /// <param name="context">Context to be populated by the model load.</param>
        /// <param name="configuration">Configuration being loaded.</param>
        /// <param name="fileVersion">Version of the 3KO file to be loaded.</param>
        /// <returns>True if the model has been loaded; false if canceled or failed.</returns>
        private bool LoadModel(
            IKnowledgeObjectContext context, 
            ConfigurationProperties configuration,
            Version fileVersion)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(configuration, "configuration");

            Invariant.ObjectNotNull(
                FileFinder,
                "FileFinder");

            Invariant.ObjectNotNull(
                m_MobilizerControl.UserInterfaceController,
                "m_MobilizerControl.UserInterfaceController");

            // Reported before the branch so both load paths announce the geometry stage.
            NotifyMetadataLoadStarting(KOFiles.VoxelGeometry);

            // Use progressive loading engine for most files because
            // loading hierarchy tree and econfig is slower than model load.
            if (m_FileType == KOFileTypes.m_SNAPSHOT ||
               configuration.Version >= OriginalProgressiveLoadingVersion)
            {
                // Reached for snapshots and for configurations at version 3.1 or higher: 3.1, 3.2
                // and 4.0 qualify, 3.0 does not. Cancellation is checked only after the whole
                // progressive load returns.
                LoadModelProgressively(context, configuration, fileVersion);

                if (m_IsCanceled || m_LoadingMonitor.IsCanceled())
                {
                    return false;
                }
            }
            else
            {
                // this is for compatibility with existing legacy models and verify hi-res.
                this.LoadModelWithoutInteraction(context, fileVersion);

                if (m_IsCanceled || m_LoadingMonitor.IsCanceled())
                {
                    return false;
                }

                // load  model metadata
                this.LoadHierarchyData(context, configuration);

                // In the legacy path, hierarchy and metadata follow the full geometry load, so the
                // tree appears only after the model; auto-scale comes last.
                this.LoadPreModelMetadata(context, fileVersion);

                if (m_UIController.AutoScaleEnabled)
                {
                    AutoScaleCamera(context);
                }
            } // if/else

            return true;
        } // LoadModel

        /// <summary>
        /// Loads the initial model with no user interaction.
        /// </summary>
        /// <param name="context">Context to be populated by the load \ loader.</param>
        /// <param name="fileVersion">Version of the file to be loaded.</param>
        private void LoadModelWithoutInteraction(IKnowledgeObjectContext context, Version fileVersion)
        {
            // set the field to allow the progressive update to function.
            this.m_ProgressiveLoadingContext = context;

            // Load all models w/o user interaction. This includes downsample and
            // hi-res models.
            if (m_UIController.ExcludedPartsEnabled)
            {
                // The legacy path loads geometry before parts, the reverse of the progressive
                // path; attach relationships come last since they need the entire model.
                m_ModelDataManager.Load(
                    FileFinder.Folder,
                    fileVersion,
                    m_LoadingMonitor,
                    context.ActiveConfiguration.ExcludedNodesManager.ExcludedNodesIds,
                    context.ActiveConfiguration.Workspace.Pixel3Scene);
            }
            else
            {
                m_ModelDataManager.Load(
                    FileFinder.Folder,
                    fileVersion,
                    m_LoadingMonitor,
                    context.ActiveConfiguration.Workspace.Pixel3Scene);
            }

            m_PartManager.LoadParts(FileFinder);

            // Insert the parts into the workspace...
            foreach (IWorkspaceObject current in m_PartManager)
            {
                context.ActiveConfiguration.Workspace.Insert(current);
            }

            LoadFlatTree(context);

            LoadAttachRelationships(context);
        } // LoadModelWithoutInteraction

        /// <summary>
        /// Function called when a progressive loading voxel is created and inserted into a 3d scene.
        /// </summary>
        /// <param name="sender">Object pointer of the sender.</param>
        /// <param name="args">Arguments explaining the event.</param>
        private void OnProgressiveLoadingVoxelObjectCreated(object sender, EventArgs args)
        {
            Precondition.ArgumentNotNull(args, "args");

            ModelDataManager.ProgressiveLoadingVoxelObjectCreatedEventArgs eventArgs =
                args as ModelDataManager.ProgressiveLoadingVoxelObjectCreatedEventArgs;

            Invariant.ObjectNotNull(eventArgs, "eventArgs");

            // Within the progressive path m_ProgressiveLoadingContext is set before the model load
            // starts and cleared only after the handler is detached, so it is non-null whenever
            // this fires.
            this.m_ProgressiveLoadingContext.ActiveConfiguration.Workspace.Insert(eventArgs.WorkspaceObject);

            // Recorded so ProgressiveLoadingCleanup can remove every interim object inserted here.
            this.m_ProgressivelyLoadedObjects.Add(eventArgs.WorkspaceObject);
        } // OnProgressiveLoadingVoxelObjectCreated

        /// <summary>
        /// Removes objects created in progressive loading from the
        /// LoadingDisplay.
        /// </summary>
        private void RemoveProgressivelyLoadedWorkspaceObjects()
        {
            Precondition.ObjectNotNull(
                this.m_ProgressiveLoadingContext,
                "m_ProgressiveLoadingContext");

            Precondition.ObjectNotNull(
                this.m_ProgressivelyLoadedObjects,
                "m_ProgressivelyLoadedObjects");

            // remove these objects only if they exist...
            if (this.m_ProgressiveLoadingContext.ActiveConfiguration != null)
            {
                // Skipped when the context has no active configuration, for example after it was
                // closed; the list is cleared below either way.
                foreach (IWorkspaceObject workspaceObject in this.m_ProgressivelyLoadedObjects)
                {
                    this.m_ProgressiveLoadingContext.ActiveConfiguration.Workspace.Remove(workspaceObject);
                }
            }

            this.m_ProgressivelyLoadedObjects.Clear();
        } // RemoveProgressivelyLoadedWorkspaceObjects

        /// <summary>
        /// Load the metadata about the model necessary to disply that model.
        /// </summary>
        /// <param name="context">Context to contain the loaded metadata.</param>
        /// <param name="fileVersion">Version of the file to load metadata from.</param>
        private void LoadPreModelMetadata(IKnowledgeObjectContext context, Version fileVersion)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(fileVersion, "fileVersion");

            this.LoadLinksData(context, Configuration, fileVersion);

            this.LoadLabelsData(context, Configuration);

            // Layout is resumed in finally, so a throw from SetConfiguration cannot leave the
            // control suspended.
            m_MobilizerControl.SuspendLayout();
            try
            {
                // Sets up UI and fires Mobilizer events...
                m_UIController.SetConfiguration(context, false);
            }
            finally
            {
                m_MobilizerControl.ResumeLayout();
            }
        } // LoadPreModelMetadata

        /// <summary>
        /// Load viewer settings (environment, viewstate, startup).
        /// </summary>
        /// <param name="context">Context to load information into.</param>
        /// <param name="fileVersion">Version of the file to load intos.</param>
        /// <returns>True if the configuration loaded; false if canceled.</returns>
        private bool LoadViewerSettings(IKnowledgeObjectContext context, Version fileVersion)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(fileVersion, "fileVersion");
            Precondition.ObjectNotNull(FileFinder, "FileFinder");
            Precondition.ObjectNotNull(Configuration, "Configuration");

            NotifyMetadataLoadStarting(
                KOFiles.Settings);

            if (FileFinder.FileExists(KOFiles.Settings))
            {
                Stream settingsStream =
                    FileFinder.GetStream(KOFiles.Settings);

                using (settingsStream)
                {
                    // The stream is disposed by the using block. When the file is absent null is
                    // passed instead; both cases return true, so this stage never stops the load.
                    m_UIController.LoadViewerSettings(Configuration, settingsStream);
                }
            }
            else
            {
                m_UIController.LoadViewerSettings(Configuration, null);
            }

            return true;
        } // LoadViewerSettings

        /// <summary>
        /// Scales the camera to provide a useful view of the 3KO.
        /// </summary>
        /// <param name="context">Context containing camera to auto-scale.</param>
        private void AutoScaleCamera(
            IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(context, "context");

            Precondition.ObjectNotNull(

              base.StartUpDataLoader.LoadedStartupState.ActiveView,
              "StartUpDataLoader.LoadedStartupState.ActiveView");

            // Needs start-up data already loaded, both for the precondition and for the zoom. The
            // viewport size is copied, so an 800 by 600 viewport gives Size(800, 600).
            ScaleState.ApplyCameraScale(
                new Size(context.PrimaryViewport.Size.Width,
                context.PrimaryViewport.Size.Height),
                context.ActiveConfiguration.CameraDataManager.BaseRegionSize,
                context.PrimaryViewport.ActiveCamera,
                context.ActiveConfiguration.StartUpDataManager.StartUpState.ActiveView.Zoom);
        } // AutoScaleCamera

        /// <summary>
        /// Load parts data for simple loading.
        /// </summary>
        /// <param name="context">Context containing model to load.</param>
        /// <exception cref="NoPartsInConfigurationException">
        /// Thrown when no parts are found in the parts file.
        /// </exception>
        private void LoadParts(
            IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(context, "context");

            if (m_UIController.ExcludedPartsEnabled)
            {
                m_PartManager.LoadPartsWithoutGeometry(FileFinder, context.ActiveConfiguration.ExcludedNodesManager);
            }
            else
            {
                m_PartManager.LoadPartsWithoutGeometry(FileFinder);
            }

            if (m_PartManager.PartCount <= 0)
            {
                // Thrown when the parts file yields no parts; LoadConfiguration rethrows it unless
                // the load was canceled.
                throw new NoPartsInConfigurationException();
            }

            // The flat tree is built from the parts just loaded, before any geometry exists.
            LoadFlatTree(context);
        } // LoadParts

        /// <summary>
        /// Loads the model using the progressive loading engine.
        /// </summary>
        /// <param name="context">context.</param>
        /// <param name="configuration">configuration.</param>
        /// <param name="fileVersion">fileversion.</param>
        private void LoadModelProgressively(
            IKnowledgeObjectContext context, 
            ConfigurationProperties configuration,
            Version fileVersion)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(configuration, "configuration");

            Precondition.ObjectNotNull(
                m_PartManager,
                "m_PartManager");

            Precondition.ObjectNotNull(
                this.m_MobilizerControl.UserInterfaceController,
                "m_MobilizerControl.UserInterfaceController");

            Precondition.ArgumentNotNull(fileVersion, "fileVersion");

            LoadParts(context);

            // load hierarchy data only
            this.LoadHierarchyData(context, configuration);

            // Show hierarchy tree after loading all required metadata.
            this.LoadPreModelMetadata(context, fileVersion);

            // In the 8.5 release, the viewpoint was set inside LoadPreModelMetadata function, this caused the 
            // first frame scale incorrect, by post 8.5 release, the viewpoint is set via StartUp state and then 
            // auto scale camera properly. This method is new added since then, so keep the order of SetConfiguration
            // and AutoScaleCamera uncharged.
            // Auto scale the camera if user had it turned on
            if (m_UIController.AutoScaleEnabled)
            {
                AutoScaleCamera(context);
            }

            ProgressiveLoadingSetup(context);

            // Load model in progresssive extraction manner
            // monitor the load progress and populate the control when a voxle object is extracted
            if (fileVersion == OriginalProgressiveLoadingVersion)
            {
                // In earlier version format, the pixel data file is merged into one for all parts in a configuration.
                // So file count is fixed to be 1 
                m_LoadingMonitor.FileCount = 1;
                // This equality is exact: Version("3.1") does not equal a parsed "3.1.0", whose
                // build is 0 rather than undefined, so that file takes the per-part branch. Any
                // other version, such as 3.5 or 4.0, also loads per part.
                m_ModelDataManager.Load(
                    FileFinder.Folder,
                    fileVersion,
                    m_LoadingMonitor,
                    context.ActiveConfiguration.Workspace.Pixel3Scene);
            }
            else
            {
                // In current version format, every object has its own pixel data file.
                m_LoadingMonitor.FileCount = m_PartManager.PartCount;
                // FileCount equals PartCount, one geometry file per part; with 12 parts the
                // monitor expects 12 files.
                if (m_UIController.ExcludedPartsEnabled)
                {
                    m_ModelDataManager.Load(
                        FileFinder.Folder,
                        fileVersion,
                        m_PartManager.GetLoadingOrder(),
                        context.ActiveConfiguration.ExcludedNodesManager.ExcludedNodesIds,
                        m_LoadingMonitor,
                        context.ActiveConfiguration.Workspace.Pixel3Scene);
                }
                else
                {
                    m_ModelDataManager.Load(
                        FileFinder.Folder,
                        fileVersion,
                        m_PartManager.GetLoadingOrder(),
                        m_LoadingMonitor,
                        context.ActiveConfiguration.Workspace.Pixel3Scene);
                }
            }

            // Runs once the load returns, canceled or not: the handler is detached first so no
            // further insert can happen, then the interim voxel objects are removed, then the
            // context is cleared.
            ProgressiveLoadingCleanup();

            if (!m_IsCanceled && !m_LoadingMonitor.IsCanceled())
            {
                // The progressive loading engine populated the workspace, then the call to LoadParts()
                // populates the model data of modeltree object into workspace as well. Now each part has
                // both modeltree data and geometry data,we need insert workspace again to update.
                IModelData modelData;
                foreach (IPart current in this.m_PartManager)
                {
                    // The interim voxel objects are already gone; each part gets its model data by
                    // ID before being inserted again.
                    modelData =
                        this.m_ModelDataManager.GetModelDataItem(current.ID);

                    current.SetModelData(modelData);

                    context.ActiveConfiguration.Workspace.Insert(current);
                }

                // Attach relationships are read last because they require the entire model to be
                // loaded.
                LoadAttachRelationships(context);
            }
        } // LoadModelProgressively

        /// <summary>
        /// Sets up the progressive loading algorithm to populate the lifeclock loading display.
        /// </summary>
        /// <param name="context">Context that is to be "pumped full" of data under the progressive load.</param>
        private void ProgressiveLoadingSetup(
            IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ObjectNotNull(m_LoadingMonitor, "m_LoadingMonitor");
            Precondition.ObjectNotNull(m_ModelDataManager, "m_ModelDataManager");

            // The update interval is read from the UI controller each time a progressive load
            // starts.
            m_LoadingMonitor.UpdateInterval =
                m_MobilizerControl.UserInterfaceController.ProgressiveLoadingUpdateInterval;

            // Attached per load and detached in ProgressiveLoadingCleanup; every setup needs
            // exactly one cleanup, or each voxel object would be inserted once per extra
            // subscription.
            m_ModelDataManager.ProgressiveLoadingVoxelObjectCreated += new EventHandler(
                this.OnProgressiveLoadingVoxelObjectCreated);

            this.m_ProgressiveLoadingContext = context;

            // set the tool to world rotate so there's no interaction w/ other stuff...
            m_UIController.CurrentTool = Tool.WorldRotate;
        } // ProgressiveLoadingSetup

        /// <summary>
        /// Clean up handlers that make sense only relative to the progressive load.
        /// </summary>
        private void ProgressiveLoadingCleanup()
        {
            Precondition.ObjectNotNull(m_ModelDataManager, "m_ModelDataManager");

            // Delegate equality compares target and method, so this new instance removes the one
            // attached in setup.
            m_ModelDataManager.ProgressiveLoadingVoxelObjectCreated -=
                new EventHandler(this.OnProgressiveLoadingVoxelObjectCreated);

            // get rid of context...
            RemoveProgressivelyLoadedWorkspaceObjects();

            this.m_ProgressiveLoadingContext = null;
        } // ProgressiveLoadingCleanup

        /// <summary>
        /// Function called to indicate that the user wants to cancel loading. 
        /// </summary>
        /// <param name="sender">Sender object triggering the cancel event.</param>
        /// <param name="arguments">Aguments explaining the context.</param>
        private void OnContextClosed(object sender, ContextClosed.Arguments arguments)
        {
            // The flag works even when no monitor exists; loading stops at the next stage check,
            // not at once.
            m_IsCanceled = true;
            if (m_LoadingMonitor != null)
            {
                m_LoadingMonitor.Cancel();
            }
        } // OnContextClosed

        /// <summary>
        /// Sets up a flat tree heirarchy for the context.
        /// </summary>
        /// <param name="context">Context needing loading.</param>
        private void LoadFlatTree(IKnowledgeObjectContext context)
        {
            KnowledgeObject knowledgeObject = context.KnowledgeObject as KnowledgeObject;

            Invariant.ObjectNotNull(knowledgeObject, "knowledgeObject");

            knowledgeObject.LoadFlatTree(
                m_ModelDataManager,
                m_PartManager);
        } // LoadFlatTree

        /// <summary>
        /// Performs final metadata load operations that require the entire model to be loaded.
        /// </summary>
        /// <param name="context">Context being loaded.</param>
        private void LoadAttachRelationships(IKnowledgeObjectContext context)
        {
            AttachRelationships relationships =
                context.AttachRelationships as AttachRelationships;

            Invariant.ObjectNotNull(relationships, "relationships");

            relationships.Load(
                FileFinder,
                m_PartManager);

            context.ActiveAttachments.InterpretUsingCurrentLocations();
        } // LoadAttachRelationships

        /// <summary>
        /// Produce a full path to a file using the current web context.
        /// </summary>
        /// <param name="pathName">Path to file, either qualified or relative.</param>
        /// <param name="mobilizerControl">UI context for retrieval of container path.</param>
        /// <returns>The full path.</returns>
        internal static string GenerateFullPath(string pathName, Mobilizer mobilizerControl)
        {
            Precondition.ArgumentNotNull(
                mobilizerControl,
              "mobilizerControl");

            Precondition.ArgumentNotNull(pathName, "pathName");
            Precondition.ArgumentNotEmpty(pathName, "pathName");

            // If this is a web-based path then don't mess with it (expect for style concerns)
            // else if it is a rooted path to an existing file use it as given
            // otherwise resolve it relative to the container or the executable location
            if (IsWebPath(pathName))
            {
                string fileSystemPath =
                    MakeWebPath(pathName);

                return HttpUtility.UrlDecode(fileSystemPath);
            }
            else
            {
                // A rooted path is used as given only if the file exists; a rooted missing file
                // falls through, and Path.Combine below returns it unchanged because its second
                // argument is rooted.
                if (File.Exists(pathName) && Path.IsPathRooted(pathName))
                {
                    return Path.GetFullPath(pathName);
                }
            }

            // Remove all of the escape characters, IE escapes the file namePath
            // with the web tag %20 and such codes, need to escape these
            pathName = HttpUtility.UrlDecode(pathName);

            // Determine if we are running inside of a container application such
            // as a browser control or other web container process
            string containerAppPath =
              HttpUtility.UrlDecode(WebContainer.GetMobilizerContainerURL(mobilizerControl));

            if (containerAppPath != string.Empty)
            {
                Uri containerUri = new Uri(containerAppPath);

                if (containerUri.IsFile)
                {
                    try
                    {
                        // Resolved against the container's folder, so container C:\site\page.html
                        // with "ko\m.3ko" gives C:\site\ko\m.3ko. If this throws, pathName stays
                        // the decoded relative path and the executable fallback is skipped, since
                        // containerAppPath is not empty.
                        pathName =
                            Path.GetFullPath(Path.Combine(Path.GetDirectoryName(HttpUtility.UrlDecode(containerUri.LocalPath)), pathName));
                    }
                    catch (Exception)
                    {
                        // invalid path, ignore...
                    }
                }
                else
                {
                    if (containerUri.Scheme == Uri.UriSchemeHttp ||
                       containerUri.Scheme == Uri.UriSchemeHttps)
                    {
                        string containerURL = containerUri.ToString();

                        int lastSepIndex = containerURL.LastIndexOf(WebDirSeperator);

                        if (lastSepIndex != -1)
                        {
                            pathName = containerURL.Substring(0, lastSepIndex + 1) + MakeWebPath(pathName);
                        }
                        else
                        {
                            pathName = containerURL + WebDirSeperator + MakeWebPath(pathName);
                        }
                    }
                    else
                    {
                        // Containers with other schemes, such as ftp, are treated as absent, so
                        // the executable directory is used instead.
                        containerAppPath = string.Empty;
                    }
                }
            }

            // Either executing external to a web container, or is inside a
            // web container that represents a remote application source.
            // Either way the actual executable path would be the correct
            // root path when a container does not exist.
            if (containerAppPath == string.Empty)
            {
                // Resolves against the executing assembly's folder, not the process working
                // directory.
                pathName =
                    Path.GetFullPath(Path.Combine(
                       Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                         pathName));
            }

            // Don't eliminate the URL escapes because certain
            // characters like ' can be escaped for a valid reason (in this case
            // ' is the only valid single-quote in a http: type url only!)
            return (pathName);
        } // GenerateFullPath

        /// <summary>
        /// Translates a file system path into a web based path.
        /// </summary>
        /// <param name="path">Path to translate.</param>
        /// <returns>Web path.</returns>
        private static string MakeWebPath(string path)
        {
            // Convert local file path into web path...
            if (path.StartsWith(FileSystemCurrentDirectory))
            {
                // Only one leading ".\" is removed, so ".\sub\a.3ko" becomes "sub/a.3ko"; "..\"
                // segments stay and become "../".
                path = path.Substring(FileSystemCurrentDirectory.Length);
            }

            // replace the file system path seperator with the web version...
            path = path.Replace(FileSystemDirSeperator, WebDirSeperator);

            return path;
        } // MakeWebPath

        /// <summary>
        /// Captures a folder inside of a folder, including files and subfolders, inside of the files list.
        /// </summary>
        /// <param name="directory">Directory to capture.</param>
        /// <param name="files">Files suitable for web access.</param>
        private void CaptureFolder(string directory, ICollection<string> files)
        {
            Precondition.ArgumentNotNull(directory, "directory");
            Precondition.ArgumentNotEmpty(directory, "directory");

            Uri webFolder = new Uri(
                Path.Combine(
                    FileFinder.Folder.Path, directory));

            // capture files in folder...
            foreach (string file in this.FileFinder.Folder.Files(directory))
            {
                Uri webFile = new Uri(
                    Path.Combine(webFolder.AbsoluteUri, file));

                files.Add(webFile.AbsoluteUri);
            }

            // capture sub-folders in folder...
            foreach (string subDirectory in this.FileFinder.Folder.Directories(directory))
            {
                // The parent directory is prefixed so Files() and Directories() always get a path
                // relative to the root folder; recursion depth equals the folder nesting depth.
                CaptureFolder(Path.Combine(directory, subDirectory), files);
            }
        } // CaptureFolder


        /// <summary>
        /// Function executed for a download completion event.
        /// </summary>
        /// <param name="result">Information about download completion.</param>
        private void Download3KOComplete(IAsyncResult result)
        {
            Precondition.Argument(result is FilesDownloadResult, "Invalid download result");
            FilesDownloadResult downloadResult = result as FilesDownloadResult;

            Precondition.Argument(downloadResult.AsyncState is IDictionary<string, string>, "Invalid download data");
            IDictionary<string, string> localFiles = downloadResult.AsyncState as IDictionary<string, string>;

            // The lookup key is m_FullPath, the same string queued in the constructor, so the two
            // must stay identical. A missing key, a null local path or an incomplete download
            // marks the KO invalid, invokes the completion callback and returns.
            if (!downloadResult.IsCompleted || !localFiles.ContainsKey(this.m_FullPath) || localFiles[this.m_FullPath] == null)
            {
                m_IsValidKO = false;
                if (this.m_DownloadCompletionCallback != null)
                {
                    this.m_DownloadCompletionCallback(null);
                }
                return;
            }

            string localPath = localFiles[this.m_FullPath];
            if (!m_IsWebFile && !File.Exists(localPath))
            {
                this.m_IsValidKO = false;
                return;
            }

            // Prepare to read from all required files...
            FileFinder fileFinder = new FileFinder(
                localPath,
                WebContainer.GetContainerCookie(m_MobilizerControl),
                false);

            this.m_IsValidKO = (m_FileType != KOFileTypes.m_3KOSINGLEFILE);
            {
                this.Initialize(localPath, fileFinder);
            }

            // RUN CALLBACK
            if (this.m_DownloadCompletionCallback != null)
            {
                // Invoked with null, so callers learn the outcome only through IsValidKO.
                this.m_DownloadCompletionCallback(null);
            }
        } // Download3KOComplete

        /// <summary>
        /// Function executed for a download completion event.
        /// </summary>
        /// <param name="unused">Information about download completion.  Not used.</param>
        private void DownloadConfigurationComplete(IAsyncResult unused)
        {
            Invariant.ObjectNotNull(this.m_FullPath, "m_FullPath");

            // The download result is not inspected; the loader is re-initialized from m_FullPath
            // whatever the outcome, and the callback receives null.
            FileFinder fileFinder = new FileFinder(
                this.m_FullPath,
                WebContainer.GetContainerCookie(this.m_MobilizerControl),
                false);

            this.m_IsValidKO = (this.m_FileType != KOFileTypes.m_3KOSINGLEFILE);
            {
                this.Initialize(this.m_FullPath, fileFinder);
            }

            if (this.m_DownloadCompletionCallback != null)
            {
                this.m_DownloadCompletionCallback(null);
            }
        } // DownloadConfigurationComplete
        #endregion

    } // class MobilizerFileLoader
} // namespace RallaLia.PKM.Mobilizer.FileLoading
