using RallaLia.PKM.JulietApplication.Resources.Strings;
namespace RallaLia.PKM.JulietApplication.FileManager
{

	#region Namespace Referrences	
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Xml;
	
	using RallaLia.PKM.Events;
	using RallaLia.PKM.ErrorManagement;
	using RallaLia.PKM.MobilizerTemplate;
	using RallaLia.PKM.Framework.Events;
	using RallaLia.PKM.Framework.ObjectManagement;
    using RallaLia.Extensibility.Producer;
	
	#endregion

    /// <summary>
    ///	This class provides all functionality for manuplating a .dko and file
    /// </summary>		
	internal partial class SessionManager : SimpleEventAwareBase, ISession
    {
		#region To check for Identifier Match Strings
		/// <summary>
		/// Joined with PartNodeSearchString to form the XPath that collects part nodes under the
		/// hierarchy namespace prefix.
		/// </summary>
		private static readonly string HierarchyXPathSearchString			= "descendant::hierarchy:";
		private static readonly string HierarchyNamespacePrefix				= "hierarchy";
		private static readonly string HierarchyNamespaceUri				= "urn:rallalia:pkm:hierarchy";
		private static readonly string PartNodeSearchString					= "PartNode";
		private static readonly string Version								= "version";
		private static readonly string LocalNameMatchingXpathStatement		= "//*[local-name()='{0}']";
		private static readonly string MetadataNodeName						= "metadata";
		private static readonly string HierarchyNodesXPathSearchString		= "child::*[local-name()='Nodes']";
		/// <summary>
		/// Compared in lower case against file names without extension when copying configuration
		/// folders.
		/// </summary>
		private static readonly string LegacyBackgroundImageFile			= "sceneState";
		#endregion

        #region Build Constants

		//
        // Messages
        //
        private static readonly string CannotCopyConfigurationError = 
            "Unable to create a copy of \"{0}\" because \"{0}\" could not be found.";
        /// <summary>
        /// Wraps each copied configuration name in quotes before the names are joined with Comma
        /// for the save prompt.
        /// </summary>
        private static readonly string ConfigurationNamesFormatting = "\"{0}\"";
        private static readonly string Comma = ", ";
        #endregion

        #region Events

        public event EventHandler ContextActivated;

        public event EventHandler ContextDisposed;

        public event EventHandler FileSaving;

        public event EventHandler FileSaved;

        public event EventHandler FileOpening;

        public event EventHandler FileOpened;

        public event FilePathChangedHandler FilePathChanged;

        /// <summary>
        /// Occurs when a configuration is created, copied or deleted
        /// </summary>
        public event ConfigurationsEditedHandler ConfigurationsEdited;

        /// <summary>
        /// Occurs when a new workspace is created
        /// </summary>
        public event WorkspaceChangedHandler WorkspaceChanged;

        /// <summary>
        /// Occurs when the workspace is closed
        /// </summary>
        public event WorkspaceClosedHandler WorkspaceClosed;

        #endregion


        /// <summary>
        /// Carries the active configuration name when configurations are edited; it stays empty
        /// unless a rename happened in that batch.
        /// </summary>
        public class ConfigurationsEditedEventArguments : EventArgs
        {
            private readonly string m_ActiveConfiguration;

            public ConfigurationsEditedEventArguments(string activeConfiguration)
            {
                m_ActiveConfiguration = activeConfiguration;
            }

            public string Values
            {
                get { return m_ActiveConfiguration; }
            }
        }

        public delegate void ConfigurationsEditedHandler(object sender, ConfigurationsEditedEventArguments eventArguements);

        public delegate void FilePathChangedHandler(object sender, FilePathChangedEventArguments arguments);

        public delegate void WorkspaceChangedHandler(object sender, WorkspaceChangedEventArguments arguments);

        public delegate void WorkspaceClosedHandler(object sender, EventArgs arguments);


        /// <summary>
        /// The new workspace created event arguments
        /// </summary>
        internal class WorkspaceChangedEventArguments : EventArgs
        {
            /// <summary>
            /// Stores the newly created workspace
            /// </summary>
            private readonly UserInterface.Components.Workspace m_Workspace;

            /// <summary>
            /// Constuctor.
            /// </summary>
            public WorkspaceChangedEventArguments(UserInterface.Components.Workspace workspace)
            {
                m_Workspace = workspace;
            }

            /// <summary>
            /// The newly created workspace
            /// </summary>
            public UserInterface.Components.Workspace Workspace
            {
                get { return m_Workspace; }
            }
        }

        internal class FilePathChangedEventArguments : EventArgs
        {
            private readonly string m_FilePath;

            public FilePathChangedEventArguments(string filePath)
            {
                m_FilePath = filePath;
            }

            public string FilePath
            {
                get { return m_FilePath; }
            }
        }

		/// <summary>
		/// Stores a mapping between the old animation ids and the associated new ids
		/// </summary>
		private readonly Dictionary<string, string> m_OldNewAnimationID = new Dictionary<string, string>();

		/// <summary>
		/// Stores an instance of the color dialog that the user sees for advanced colors.
		/// </summary>
		private readonly ColorDialog m_ColorDialog = new ColorDialog();

		/// <summary>
		/// Stores the callout style manager of the open file.
		/// </summary>
		private UserInterface.Utility.CalloutStyles.CalloutStyleManager m_CalloutStyleManager;

		/// <summary>
		/// Stores the undo redo controller of this session.
		/// </summary>
		private readonly RallaLia.PKM.UndoRedo.UndoRedoController m_UndoRedoController;

		/// <summary>
		/// Stores the stream that keeps the open file locked.
		/// </summary>
		private Stream m_FileLockStream;

		/// <summary>
		/// Stores the manager used to raise events.
		/// </summary>
		private UserInterface.Utility.EventFiringManager m_EventFiringManager;

		/// <summary>
		/// Stores the workspace of the open file.
		/// </summary>
		private UserInterface.Components.Workspace m_Workspace;

		/// <summary>
		/// Stores the file manager of the open file.
		/// </summary>
		private ProducerFileManager m_FileManager;

		/// <summary>
		/// Stores the mobilizer settings.
		/// </summary>
		private UserInterface.Components.MobilizerSettings m_MobilizerSettings;

		/// <summary>
		/// Stores the undo stack wrapper of the open file.
		/// </summary>
		private UserInterface.Utility.Undo.UndoStackWrapper m_UndoRedoStack;

		/// <summary>
		/// Stores the producer host.
		/// </summary>
		private readonly IProducerHost m_HostProducer;

		/// <summary>
		/// Stores whether the producer is an evaluation producer.
		/// </summary>
		private bool m_IsEvalutionProducer;

		/// <summary>
		/// Stores whether the last save as operation reported an error.
		/// </summary>
		private bool m_SaveAsFailed;

      #region Constructor

        /// <summary>
		/// Constructor
        /// </summary>
        /// <param name="eventHubKey">
		///	HubID for this instance of the workspace.
		/// </param>
		/// <param name="producer">
		/// The instance of the producer that hold the workspace.
		/// </param>	
		public SessionManager(object eventHubKey, IProducerHost producer)         
        {
			// Initialize the undo controller
			this.m_UndoRedoController = new RallaLia.PKM.UndoRedo.UndoRedoController(eventHubKey);

			// Set the producer host.
			this.m_HostProducer = producer;
			// If the event hub for this key is missing, registration returns early and
			// m_EventFiringManager stays null, so later calls that use it will throw.
			this.RegisterForEventNotification(eventHubKey);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Provides the calling function the result of behind the scenes close
        /// </summary>
        /// <returns>The dialog result of the close operation</returns>
        public DialogResult CloseWithoutClosing()
        {
            return CommonClose();
        }

        /// <summary>
        /// Method to be called when an event hub is being registered with this instance of a event aware plug-in.
        /// </summary>
        /// <param name="eventHubKey">
        /// <see cref="System.Object"/> Representing the key of the event hub that we need to register with and process events from.
        /// </param>
        public override void RegisterForEventNotification(object eventHubKey)
        {
            // Make sure that the event hub is valid.
			EventHub eventHub = EventHubController.Instance[eventHubKey];
			// A missing hub is not an error; the caller carries on without event registration.
			if (null == eventHub)
			{
				// Somehow the event hub is invalid, still allow the caller to proceed.
				return;
			}

			// Let the internal plug-in managemnt do its stuff.
			base.RegisterForEventNotification(eventHubKey);

			// We need to create our new callout event handler.
			this.m_EventFiringManager = new UserInterface.Utility.EventFiringManager(this, eventHubKey);
        }

        /// <summary>
		/// Method to be called when an event hub is being unregistered with this instance of a event aware plug-in.
        /// </summary>
        /// <param name="eventHubKey">
        /// <see cref="System.Object"/> Representing the key of the event hub that we need to unregister with and stop processing events from.
        /// </param>
        public override void UnregisterForEventNotification(object eventHubKey)
        {
			// Make sure that the event hub is valid.
			EventHub eventHub = EventHubController.Instance[eventHubKey];
			if (null == eventHub)
			{
				// Somehow the event hub is invalid, still allow the caller to proceed.
				return;
			}

			// Let the internal plug-in managemnt do its stuff.
			base.UnregisterForEventNotification(eventHubKey);
		
			// Dropping the firing manager means every later call that uses it throws until
			// registration happens again.
			this.m_EventFiringManager = null;
        }
        

		#region File IO Operations

        /// <summary> 
        ///
        /// Opens a 3ko file 
        ///
        /// </summary>
        /// <param name="fileName">The 3ko file full path to be opened</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the string <paramref name="fileName"/> is null.
        /// </exception > 
        /// <exception cref="System.IO.IOException">
        /// Thrown if the string <paramref name="fileName"/> is not an absolute path or does not exist or has invalid 
        /// 3ko extension.
        /// </exception> 
        /// 
        public bool OpenFile(string fileName)
        {
            // The file manager must still be null here, so a session opens at most one file; after
            // a close, OnWorkspaceClosed resets it.
            Diagnostics.Precondition.Check(!string.IsNullOrEmpty(fileName), "OpenFile: fileName is not a valid string.");
            Diagnostics.Invariant.Check(this.m_FileManager == null, "File manager is null");

            // Check the 'fileName' so that it doesn't have any wild card chars in it
            if (!IsPathValid(fileName))
            {
                // The checks run in order: path characters, rooted path, existence, then
                // extension. The file is locked only after all of them pass.
                throw new IOException(Resources.Strings.ErrorMessages.FileOpenPathInvalid);
            }

            // 'fileName' must be rooted.
            if (!Path.IsPathRooted(fileName))
            {
                throw new IOException(Resources.Strings.ErrorMessages.FileOpenPathNotRooted);
            }

            // Check for file existence.
            if (!File.Exists(fileName))
            {
                throw new IOException(Resources.Strings.ErrorMessages.FileDoesNotExist);
            }

            // Check for valid file extension
            if (!IsExtensionValid(Path.GetExtension(fileName).ToLower()))
            {
                throw new IOException(Resources.Strings.ErrorMessages.FileHasWrongExtension);
            }

            // Unlock the opened file
            this.Unlock3KOFile();
            // Lock the new file for opening
            this.Lock3KOFile(fileName);

            // turn on busy cursor
			m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

            // With no event hub, the file stays locked but nothing is loaded and the method
            // returns false.
            EventHub eventHub = EventHubController.Instance[base.EventHubKey];
            if (eventHub != null)
            {
                try
                {
					// Store the current culture and use a consistant culture for file IO.
					CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
					// Parsing uses en-US so that numbers and versions in the file read the same
					// under any user culture. On the paths shown it is restored only on success,
					// not when the open fails or throws.
					System.Threading.Thread.CurrentThread.CurrentCulture =
						new CultureInfo("en-US", false);

                    // Create the workspace
                    this.m_Workspace = 
                        new UserInterface.Components.Workspace(base.EventHubKey, this);
					// Register for close notification.
					this.m_Workspace.Closed += new EventHandler(OnWorkspaceClosed);
					// Create the file manager
					this.m_FileManager = new ProducerFileManager(base.EventHubKey, this.m_HostProducer);
					// These handlers relay file manager events through this session's own events,
					// so listeners subscribe here and not on the file manager.
					this.m_FileManager.ModelLoaded += new ProducerFileManager.ModelLoadedHandler(OnModelLoaded);
					this.m_FileManager.ContextActivated += new ProducerFileManager.OnContextActivated(OnContextActivated);
					this.m_FileManager.BeforeSave3KO += new EventHandler(OnFileSaving);
					this.m_FileManager.AfterSave3KO += new EventHandler(OnFileSaved);

                    // Wipe out the undo Redo Stack
                    if (this.m_UndoRedoStack != null)
                    {
                        // The old stack is disposed but not set to null, so if the open fails the
                        // field still refers to a disposed object.
                        this.m_UndoRedoStack.Dispose();
                    }

					// FileOpening fires before the load is attempted, so it can fire without a
					// matching FileOpened when the load fails.
					this.FireFileOpeningEvent();

                    // A false result closes the new workspace but keeps the file manager and the
                    // file lock in place.
                    if (!this.m_FileManager.Open3KOFile(fileName, this.m_Workspace,
                        this.m_MobilizerSettings))
                    {
                        if (this.m_Workspace != null)
                        {
                            this.m_Workspace.Close();
                            this.m_Workspace = null;
                        }

                        return false;
                    }

					// The undo wrapper and the callout style manager need a loaded context, so
					// they are created only after a successful load.
					this.FireFileOpenedEvent();

                    // Initialize the undo stack wrapper
                    this.m_UndoRedoStack = new UserInterface.Utility.Undo.UndoStackWrapper(base.EventHubKey, this.m_Workspace.KnowledgeObjectContext.ID);

                    this.m_CalloutStyleManager= new RallaLia.PKM.JulietApplication.UserInterface.Utility.CalloutStyles.CalloutStyleManager(base.EventHubKey, ((RallaLia.Extensibility.Plugins.IHost)this.m_HostProducer).Context);

                    // Change the root hierarchy node's name to the file name. This has to be done here
                    // because the core's naming happens BEFORE this code and the valid file name is not
                    // available at that point.
                    m_Workspace.KnowledgeObjectContext.HierarchyRoot.Name = Path.GetFileName(OriginalFilePath);
                    // This event is invoked without a null check, so at least one subscriber must
                    // exist before a file is opened.
                    FilePathChanged(this, new FilePathChangedEventArguments(OriginalFilePath));

					// Notify the outside world that the context has changed
					if (this.m_Workspace != null)
					{
						// Get the knowledge object context
                        Framework.ObjectManagement.KnowledgeObjectContext context = this.m_Workspace.KnowledgeObjectContext;

						// Send out context modified event
						this.m_EventFiringManager.ContextModified(context, false);

						// Send the model open notification
						this.SendFileLoadedNotification(context.KnowledgeObject.KnowledgeObjectFilePath);
						// restore back the culture
						System.Threading.Thread.CurrentThread.CurrentCulture = ci;

                        // Check if the opened file's version is old or current version
                        ConfirmFileVersionOnOpen();

                        // The version warning is informational only; the real confirmation comes
                        // later in ConfirmFileVersionOnSave.
                        return true;
					}
                }
                catch (Exception e)
                {
                    // The workspace is closed and the exception rethrown, so callers see the
                    // original failure; the culture and the lock are left as they were.
                    System.Diagnostics.Trace.WriteLine("Load error: " + e.Message);

                    if (this.m_Workspace != null)
                    {
                        this.m_Workspace.Close();
                    }
                    throw;
                }
            }
            // This is reached when the event hub is missing, and also when the workspace became
            // null after loading.
            return false;
        } // OpenFile


        /// <summary>
		///	Save a knowledge Object
        /// </summary>
		/// <param name="context">
		///	<see cref="RallaLia.PKM.Framework.ObjectManagement.IKnowledgeObjectContext"/> object that has to be saved
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the string <paramref name="context"/> is null.
        /// </exception > 
		public bool SaveFile(
            RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext context)
		{
			// Call the overloaded save file and pass a null as FileFinder
            return SaveFile(context, null);
		}
		
        /// <summary>
        ///	Save a knowledge Object
        /// </summary>
        /// <param name="context">
        ///	<see cref="RallaLia.PKM.Framework.ObjectManagement.IKnowledgeObjectContext"/> object that has to be saved
        /// </param>
        /// <param name="fileFinder">
        /// The fileFinder instance that will be used for the save
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the string <paramref name="context"/> is null.
        /// </exception > 
        public bool SaveFile(
            RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext context,
			RallaLia.PKM.Framework.FileManagement.FileFinder fileFinder)
        {
            // Both SaveFile overloads end in SaveAsWithChecking using the original path, which
            // first runs the old-format confirmation.
            return this.SaveWithChecking(context, fileFinder);
        }

        /// <summary>
        ///	Save a knowledge Object to a new file, 
        /// </summary>
        /// <param name="destinationFileName">
        /// Represents the name of the file where the <paramref name="context"/> to be saved.
        /// </param>
        /// <param name="context">
        ///	<see cref="RallaLia.PKM.Framework.ObjectManagement.IKnowledgeObjectContext"/> object that has to be saved
        /// </param>
        /// <param name="fileFinder">
        /// The fileFinder instance that will be used for the save
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the string <paramref name="destinationFileName"/> is null.
        /// Thrown if the string <paramref name="context"/> is null.
        /// </exception > 
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the string <paramref name="destinationFileName"/> is not a valid string.
        /// </exception > 
        /// <exception cref="System.UnauthorizedAccessException">
        /// Thrown if the file <paramref name="destinationFileName"/> is fails the file access criteria.
        /// </exception > 
        public bool SaveAsFile(
            string destinationFileName, 
            RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext context, 
			RallaLia.PKM.Framework.FileManagement.FileFinder fileFinder)
        {
            // Takes the same route as the dialog-based overload but skips the file picker.
            return this.SaveAsWithChecking(destinationFileName, context, fileFinder);
        }
		
		/// <summary>
        ///	Save a knowledge Object to a new file, 
        /// </summary>
        /// <param name="destinationFileName">
        /// Represents the name of the file where the <paramref name="context"/> to be saved.
        /// </param>
        /// <param name="context">
        ///	<see cref="RallaLia.PKM.Framework.ObjectManagement.IKnowledgeObjectContext"/> object that has to be saved
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the string <paramref name="destinationFileName"/> is null.
        /// Thrown if the string <paramref name="context"/> is null.
        /// </exception > 
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the string <paramref name="destinationFileName"/> is not a valid string.
        /// </exception > 
        /// <exception cref="System.UnauthorizedAccessException">
        /// Thrown if the file <paramref name="destinationFileName"/> is fails the file access criteria.
        /// </exception > 
        public bool SaveAsFile(
            string destinationFileName, 
            RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext context)
        {
            return this.SaveAsWithChecking (destinationFileName, context, null);
		}
		
		/// <summary>
        /// Saves a knowledge Object file to a location specified by user, cancel results in an empty file name
        /// </summary>
        /// <param name="context">
        ///	<see cref="RallaLia.PKM.Framework.ObjectManagement.IKnowledgeObjectContext"/> object that has to be saved
        /// </param>
        /// <param name="fileFinder">
        /// The fileFinder instance that will be used for the save
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the string <paramref name="context"/> is null.
        /// </exception > 
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the string fileName is not a valid string.
        /// </exception > 
        /// <exception cref="System.UnauthorizedAccessException">
        /// Thrown if the file fileName is fails the file access criteria.
        /// </exception >
        public string SaveAsFile(
            RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext context, 
            RallaLia.PKM.Framework.FileManagement.FileFinder fileFinder)
        {
            // Ask user the file name to save to
            string fileName = this.SelectFileToSavePanel();

            // An empty string means the user cancelled or the save failed; otherwise the chosen
            // path is returned.
            return ((fileName != String.Empty) && 
                this.SaveAsWithChecking(fileName, context, fileFinder)) ? 
                fileName : string.Empty;
        }

        /// <summary>
        /// Switches into a new configuration.
        /// </summary>
        /// <param name="context">
        ///	<see cref="RallaLia.PKM.Framework.ObjectManagement.IKnowledgeObjectContext"/> object that needs to be switched
        /// </param>
        /// <param name="newConfigurationID">GUID string of the configuration to switch to</param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the string <paramref name="context"/> is null.
        /// </exception> 
		public void SwitchConfiguration(
            RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext context, 
            Guid newConfigurationID)
        {
            // The context must not be null and the configuration ID must not be Guid.Empty.
            Diagnostics.Precondition.Check(context != null, "Switch Configuration: context cannot be null.");
            Diagnostics.Precondition.Check(
                !newConfigurationID.Equals(Guid.Empty),
                "Switch Configuration: configuration ID cannot be empty.");

            // Comparing GUID text with the active ID makes switching to the current configuration
            // a no-op.
            EventHub eventHub = EventHubController.Instance[base.EventHubKey];
            // Don't do anything if the GUIDS are the same or if the event hub is not valid any more
            if ((newConfigurationID.ToString().Equals(context.ActiveConfiguration.ID)) ||
                (eventHub == null))
            {
                return;
            }

            // Lock the file
			m_FileManager.FileFinder.Folder.StartMassAccessForReading();
		
            // Mass reading access is opened before the try so that the finally block always ends
            // it, even if the switch throws partway through.
            try
            {
				// Update the property explorer
				IEventArgument eventArguments;
				// Clears the property explorer and then locks it. The matching unlock is not in
				// the finally block, so an exception leaves it locked.
				eventArguments = new UpdatePropertyExplorer.Arguments(
					new UpdatePropertyExplorer.Arguments.Values(
						null,
						typeof(UserInterface.PropertiesObject.LabelsPropertyTab)));
				eventHub.Events[typeof(UpdatePropertyExplorer)].Invoke(this, eventArguments );
				
				eventHub.Events[typeof(LockPropertyExplorer)].Invoke(this, null );

				// Lock the display in the scene object..
				context.PrimaryDisplay.LockDisplay();

                // Clipping values are cleared before the old configuration is torn down.
                IEventArgument eventArgs = new ClearClippingValues.Arguments(new ClearClippingValues.Arguments.Values());
                eventHub.Events[typeof(ClearClippingValues)].Invoke(this, eventArgs);

				// Clear the unloading and part editing states of the context.
                int CurrentState = ~((int)RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState.Unloading);
				int PartState = ~((int)RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState.PartEditing);

				// Masks clear both the Unloading and PartEditing flags and leave every other state
				// flag unchanged. For example, state Unloading|X becomes X.
				context.CurrentState = context.CurrentState & (RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState)CurrentState & (RallaLia.Extensibility.KnowledgeObject.KnowledgeObjectContextState)PartState;
				context.RenderCanvas = context.PrimaryCanvas;
				context.SelectionController.DeselectAll();				
				// The old configuration is told it is closing and unregistered from events before
				// it is disposed, so it gets no events while half torn down.
				this.HideTaskPartsBins();
				// let the old configuration do any post switching action
                context.ActiveConfiguration.NotifyClosing();
                ((IEventAware)context.ActiveConfiguration).UnregisterForEventNotification(((IEventAware)context.ActiveConfiguration.ParentContext).EventHubKey);
				
				// Set the culture to en-US
                System.Globalization.CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
                // en-US stays in force through the load. If an exception is thrown before the
                // restore, it remains in force.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US", false);

				// Call to clear all buffered or saved information.
				context.CalloutManager.Clear(false);

				// Check if model needs to be converted from old format if required
				CheckModelFormatValidity(this.m_FileManager.FileFinder);

				// The order below is: block input, clear constraints and their gizmo, empty the
				// parts bins, dispose the old configuration, then load the new one.
				m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

				// Disable render canvas' input processing
				m_Workspace.RenderCanvas.InteractionEnabled = false;

                ((Framework.ObjectManagement.ConstraintManagement.ConstraintManager)
                        context.ConstraintManager).ClearConstraints();

				// Clear constraint visuals, if any associated with it
				this.m_Workspace.ClearConstraintGizmo();
				
				// Clear workspace pb.
				this.Workspace.PartsBins.RemoveAllParts();
			
            	// Dispose the currently active configuration
            	context.ActiveConfiguration.Dispose();

                // Collect the memory to avoid multiple configuration objects being retained
                // in memory.
                GC.Collect();
                // Forces a collection and pumps messages so the disposed configuration is released
                // before the next one loads.
                N3DServices.Utilities.ApplicationHack.DoEvents();

				// Load the selected configuration
                this.m_FileManager.LoadConfiguration(context, newConfigurationID, this.m_MobilizerSettings);

                // Change the root hierarchy node's name to the file name. This has to be done here
                // because the core's naming happens BEFORE this code and the valid file name is not
                // available at that point.
                m_Workspace.KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.HierarchyRoot.Name = Path.GetFileName(OriginalFilePath);
                // The root node is renamed after LoadConfiguration, because loading sets its own
                // name first.
                FilePathChanged(this, new FilePathChangedEventArguments(OriginalFilePath));

                //Request a context modified event
				this.m_EventFiringManager.ContextModified(context, false);

				//restore the primary display
				context.PrimaryDisplay.UnlockDisplay();

				// Reenable render canvas input processing
				m_Workspace.RenderCanvas.InteractionEnabled = true;

				// The cursor and the property explorer are restored only on success; they are not
				// in the finally block.
				m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
				eventHub.Events[typeof(UnlockPropertyExplorer)].Invoke(this, null);


				// restore back the culture
                System.Threading.Thread.CurrentThread.CurrentCulture = ci;                


                // Collect the memory to avoid multiple configuration objects being retained
                // in memory.
                GC.Collect();
                // A second collection after the load releases anything left over from the switch.
                N3DServices.Utilities.ApplicationHack.DoEvents();
            }
            finally
            {
                // Unlock the file
				m_FileManager.FileFinder.Folder.StopMassAccess();
            }
        }

        #endregion

        #endregion
		
		
        
		#region IsessionManager Interface implementation


        /// <summary>
        /// Request the SessionManager to Update the Task Step selection details
        /// </summary>
        /// <param name="steps">Selected steps whose details need to be updated</param>
        public void UpdateTaskStepSelectionDetails(IList<RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep> steps)
        {
            // Only a single selected constraint step changes the visuals; any other selection does
            // nothing.
            Diagnostics.Precondition.ArgumentNotNull(steps, "steps");

            // Update any visuals or other details associated with the step
            this.UpdateConstraintToleranceVisuals(steps);
        }


		#endregion // IsessionManager Interface implementation

        #region Part Bin Operations

        /// <summary>
        /// Request the SessionManager to hide all task part bins
        /// </summary>
        public void HideTaskPartsBins()
        {
			// Hide the part bins that are visible in the ui.
            this.Workspace.HideTaskPartsBins();
        }

        /// <summary>
        /// Request the SessionManager to show all task part bins
        /// </summary>
        public void ShowTaskPartsBins()
        {
			// Show the part bins in the the ui.
			Workspace.ShowTaskPartsBins();
        }

        #endregion // Part Bin Operations

        #region Plug-In Management

        /// <summary>
		/// Method that gives the plug-ins the opportunity to register for events.
        /// </summary>
        /// <param name="eventHub">
		/// <see cref="RallaLia.PKM.Events.EventHub"/> representing the event hub that the core will raise
		/// events through.
        /// </param>
        protected override void OnRegisterEvents(EventHub eventHub)
        {
            // Let the base register first.
            base.OnRegisterEvents(eventHub);

			// Register for the context closed notification.
            eventHub.RegisterAsListenerForEvent(typeof(ContextClosed),
                new ContextClosed.Delegate(this.OnContextClosed));
        } // OnRegisterEvents

        /// <summary>
		/// Method that gives the plug-ins the opportunity to unregister for events.
        /// </summary>
        /// <param name="eventHub">
		/// <see cref="RallaLia.PKM.Events.EventHub"/> representing the event hub that the core will raise
		/// events through.
        /// </param>
        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            // Let the base unregister first.
            base.OnUnregisterEvents(eventHub);

			// Unregister from the context closed notification.
			eventHub.UnRegisterAsListenerForEvent(typeof(ContextClosed), 
				new ContextClosed.Delegate(this.OnContextClosed));
        } // OnUnregisterEvents

        #endregion // Plug-In Management
		
		#region ISession Members

        /// <summary>
        /// Gets the active knowledge object context of this session.
        /// Returns null if no file is active.
        /// </summary>
        RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext RallaLia.Extensibility.Producer.ISession.Context
        {
            // Null when no workspace is open or when the workspace has no context.
            get { return this.m_Workspace != null && this.m_Workspace.KnowledgeObjectContext != null ? this.m_Workspace.KnowledgeObjectContext : null; }
        }

        /// <summary>
        /// Gets the undo stack associated with this session.
        /// Returns null if no file is active.
        /// </summary>
        RallaLia.Extensibility.Producer.UndoActions.IUndoStack RallaLia.Extensibility.Producer.ISession.UndoRedoStack
        {
            get { return this.m_UndoRedoStack; ; }
        }

        /// <summary>
        /// Gets the task part bins for the connection.
        /// Returns an empty collection if no file is active.
        /// </summary>
        ICollection<RallaLia.Extensibility.Plugins.Tasks.ITaskPartsBin> ISession.PartBins
        {
            // Returns a new empty list when there is nothing open, so callers never get null.
            get { return this.m_Workspace != null && this.m_Workspace.PartsBins != null ? this.m_Workspace.PartsBins.Bins : new List<RallaLia.Extensibility.Plugins.Tasks.ITaskPartsBin>(); }
        }

        /// <summary>
        /// Gets the active part bin for the connection.
        /// Returns null if no file is active.
        /// </summary>
        string ISession.ActivePartBin
        {
            get { return this.m_Workspace != null && this.m_Workspace.PartsBins != null ? this.m_Workspace.PartsBins.SelectedBin : null; }
        }

        #endregion
		
		#region Event Handlers

        /// <summary>
        /// Handle new workspace created event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="arg">Event arguments</param>
        private void OnModelLoaded(object sender, EventArgs arg)
        {				
            // Invoked without a null check, so a subscriber must be present before any model
            // loads.
            this.WorkspaceChanged(this, new WorkspaceChangedEventArguments(m_Workspace));
        }

        /// <summary>
        /// Handle the context activated event
        /// </summary>
        private void OnContextActivated(EventArgs args)
        {
            if ( this.ContextActivated != null )
            {
                this.ContextActivated(this, args);
            }
        }

        /// <summary>
        /// Handle the context disposed event.
        /// </summary>
        private void OnContextDisposed(EventArgs args)
        {
            if ( this.ContextDisposed != null )
            {
                this.ContextDisposed(this, args);
            }
        }

        /// <summary>
        /// Handle file save operation
        /// </summary>
        /// <param name="sender">the event sender</param>
        /// <param name="args">event args</param>
        private void OnFileSaving(object sender, EventArgs args)
        {
            // Apply all Callouts before the save for it to be used in print
            ((RallaLia.Extensibility.Plugins.IHost)this.m_HostProducer).Context.CalloutManager.ApplyAllCalloutChanges();

            // Raise the file saving event
            if (this.FileSaving != null)
            {
                this.FileSaving(sender, args);
            }
        }

        /// <summary>
        /// Handle file save operation completion
        /// </summary>
        /// <param name="sender">the event sender</param>
        /// <param name="args">event args</param>
        private void OnFileSaved(object sender, EventArgs args)
        {
            // Raise the file save event
            if (this.FileSaved != null)
            {
                this.FileSaved(sender, args);
            }
        }

        /// <summary>
        /// Raises the FileOpened event.
        /// </summary>
        private void FireFileOpenedEvent()
        {
            EventHandler eventHandler = this.FileOpened;

            if ( eventHandler != null )
            {
                eventHandler(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the FileOpening event.
        /// </summary>
        private void FireFileOpeningEvent()
        {
            EventHandler eventHandler = this.FileOpening;

            if ( eventHandler != null )
            {
                eventHandler(this, System.EventArgs.Empty);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        ///	Perform the common functions when closing the producer window
        /// </summary>
        /// <returns>The dialog result of closing the window.</returns>		
        private DialogResult CommonClose()
        {
            // Returns None when nothing has changed. The Yes branch can still return Yes even when
            // the save failed.
            DialogResult result = DialogResult.None;
            // Throws if no workspace is open, because Workspace is dereferenced directly.
            if( this.Workspace.KnowledgeObjectContext.ContextModified )
            {
                // File has been modified since the last save, notify the user that
                // they can save,delete,or cancel the close operation.
                result = MessageBox.Show(
                    string.Format(Resources.Strings.ConstantStrings.SaveBeforeProceedingWarning,
                    this.OriginalFilePath), System.Windows.Forms.Application.ProductName, 
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);

                switch (result)
                {
                    case DialogResult.Yes:
                        {
                            // User has chosen to save the currently active file.
							m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);
                            // A writable original file is saved in place; otherwise the user picks
                            // a new path, and cancelling that turns the result into Cancel.
                            if (FileAccessTools.CanAccessFile(this.OriginalFilePath, System.IO.FileAccess.ReadWrite))
                            {

                                // User can save and/or overwrite the original file.
                                this.SaveFile(Workspace.KnowledgeObjectContext);
                            }
                            else
                            {
                                // User can NOT save and/or overwrite the original file.
                                // Ask them for new save location, set to null if they hit cancel.
                                string filename = this.SelectFileToSavePanel();
                                if (filename != string.Empty)
                                {
                                    // Save it.
                                    this.SaveAsFile(filename, Workspace.KnowledgeObjectContext);
                                    this.m_EventFiringManager.ContextModified(
                                        this.Workspace.KnowledgeObjectContext, false);
                                }
                                else
                                {
                                    result = DialogResult.Cancel;
                                }
                            }
                            m_EventFiringManager.ChangeMouseCursor(Cursors.Default);
							// The status bar shows the saved message even when the save was
							// cancelled or failed.
							m_EventFiringManager.UpdateStatusBar(Resources.Strings.ConstantStrings.FileSavedStatusBarMessage);

                        }
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Checks and prompts the user if the model needs to be saved in a new version.
        /// </summary>
        private void CheckModelFormatValidity(
			RallaLia.PKM.Framework.FileManagement.FileFinder fileFinder)
        {
            // An empty version string counts as 0.0, so a file with no version is always flagged
            // for resave.
            string configVersion = 
				RallaLia.PKM.Framework.DataTransport.ConfigurationsListDataLoader.GetConfigurationsListMetadataVersion(fileFinder);
            // Get the current version
            double dataValue = 0.0;
            if (!configVersion.Equals(String.Empty))
            {
                dataValue = Convert.ToDouble(configVersion);
            }	
			// Check if file version is older then the current version, set flag accordingly
            if (dataValue < Convert.ToDouble(Framework.DataTransport.ThreeKOKnowledgeObject.CurrentDataVersion))
            {
				// The flag is only ever set to true here, never cleared.
				this.m_Workspace.KnowledgeObjectContext.KnowledgeObject.ResaveModel = true;
            }
        } // CheckModelFormatValidity
		
        /// <summary>
        /// Writes the table's added, modified and deleted configuration rows into the file. Added
        /// rows are processed before modified ones, and deleted rows last.
        /// </summary>
        internal void UpdateConfigurations(
			DataTable table, 
			Framework.ObjectManagement.KnowledgeObjectContext context, 
			Framework.FileManagement.FileFinder fileFinder)
        {
            Diagnostics.Precondition.ArgumentNotNull(table, "table");
            Diagnostics.Precondition.ArgumentNotNull(context, "context");
			Diagnostics.Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			// The event firing manager and the file manager must exist, meaning registration has
			// happened and a file is open.
			Diagnostics.Precondition.ObjectNotNull(this.m_EventFiringManager, "m_EventFiringManager");
			Diagnostics.Precondition.ObjectNotNull(m_FileManager, "m_FileManager");
			// Store the current culture and use a consistant culture for file IO.
			CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture =
				new CultureInfo("en-US", false);

			// Try and get the reference to the workspace's event hub.
			EventHub eventHub = EventHubController.Instance[base.EventHubKey];

            // Update the .dko file, with data from new table
            try
            {	

                // This check never fails, because the precondition above already rejects a null
                // table.
                if (table != null)
                {
									
					m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);
                    String currentModelName = m_FileManager.WorkingFilePath;
                    String activeConfigName = string.Empty;
                    Framework.DataTransport.ConfigurationsManager configManager =
                        new Framework.DataTransport.ConfigurationsManager(fileFinder);

                    // Get current data references for configuration.
                    String configurationName;
                    // Local variable to store the current ID.
                    Guid configurationID;

                    // Get changes added to table
                    DataTable changes = table.GetChanges(DataRowState.Added);

                    // Get changes modified to table
                    DataTable modifiedChanges = table.GetChanges(DataRowState.Modified);

                    // Get changes deleted to table
                    DataTable deletedChanges = table.GetChanges(DataRowState.Deleted);


                    // New Configurations have been added, add them to the .dko file
                    if (changes != null)
                    {
                        // bShowSavePrompt records that the file was already saved for a new
                        // configuration, so the copy prompt is skipped. bShowPrompt set to false
                        // cancels every copy in this batch.
                        bool bShowSavePrompt = false;
                        bool bShowPrompt = true;

                        // All pending configuration copies should be canceled if any new config is not copied, config creation check
                        List<string> newConfigNameList = new List<string>();
                        foreach (DataRow row in changes.Rows)
                        {
                            // A row with no Copied value is a new, blank configuration; a row with
                            // a Copied value holds the ID of the source configuration.
                            if ((row[Resources.Strings.JulietApplicationStrings.Copied] == null) ||
                                (row[Resources.Strings.JulietApplicationStrings.Copied] is System.DBNull) ||
                                String.IsNullOrEmpty(row[Resources.Strings.JulietApplicationStrings.Copied] as String))
                            {
                                // A new configuration in a file older than the current format
                                // forces a save first. Declining, or a failed save, abandons the
                                // whole batch, including rows that were not processed yet.
                                if (Framework.DataTransport.PartManager.GetMetadataVersion(fileFinder) < new Version(RallaLia.PKM.Framework.DataTransport.ThreeKOKnowledgeObject.CurrentDataVersion))
                                {
                                    string message =
                                        Resources.Strings.JulietApplicationStrings.SaveAfterNewConfiguration;
                                    if (MessageBox.Show(message, Application.CompanyName, MessageBoxButtons.YesNo) != DialogResult.Yes ||
                                        !this.SaveWithChecking(context, fileFinder))
                                    {
                                        return;
                                    }
                                    else
                                    {
                                        // After a save the configuration manager is rebuilt on the
                                        // saved file, and undo and redo are cleared because the
                                        // saved data no longer matches them.
                                        configManager = new Framework.DataTransport.ConfigurationsManager(fileFinder);    
                                        RallaLia.PKM.UndoRedo.UndoRedoManager.Instance(context.ID).ClearUndo();
                                        RallaLia.PKM.UndoRedo.UndoRedoManager.Instance(context.ID).ClearRedo();
                                        m_EventFiringManager.ContextModified(context, false);
                                        bShowSavePrompt = true;
                                        // One save covers all rows, so the scan stops here. Copy
                                        // names after this row are not gathered.
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                newConfigNameList.Add(string.Format(ConfigurationNamesFormatting, row[Resources.Strings.JulietApplicationStrings.Name] as string));
                            }
                        }
                        // Copies read from the saved file, so unsaved edits would be lost. The
                        // user is asked to save first, and declining cancels the copies.
                        if (!bShowSavePrompt && (newConfigNameList.Count > 0) && (context.ContextModified == true))
                        {
                            string message =
                                string.Format(Resources.Strings.WarningMessages.SaveBeforeCopyConfiguration, string.Join(Comma, newConfigNameList.ToArray()));
                            if (MessageBox.Show(message, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                            {
                                if (this.SaveWithChecking(context, fileFinder))
                                {
                                    configManager = new Framework.DataTransport.ConfigurationsManager(fileFinder);
                                    RallaLia.PKM.UndoRedo.UndoRedoManager.Instance(context.ID).ClearUndo();
                                    RallaLia.PKM.UndoRedo.UndoRedoManager.Instance(context.ID).ClearRedo();
									m_EventFiringManager.ContextModified(context, false);
                                }
                                else
                                {
                                    bShowPrompt = false;
                                }
                            }
                            else
                            {
                                bShowPrompt = false;
                            }
                        }


                        // The second pass does the actual writes. New rows are always added;
                        // copied rows are added only when bShowPrompt is true.
                        foreach (DataRow newRow in changes.Rows)
                        {
                            // Save to .DKO

                            configurationName =
                                (string) newRow[Resources.Strings.JulietApplicationStrings.Name];
                            string description = 
                                (string)newRow[Resources.Strings.JulietApplicationStrings.Description];

                            Diagnostics.Precondition.Check(!string.IsNullOrEmpty(configurationName),
                                "KOFileManager : configuration name to add cannot be null or empty.");
                            Diagnostics.Precondition.Check(newRow[Resources.Strings.JulietApplicationStrings.ID] != null,
                                "KOFileManager : configuration ID to add cannot be null.");

                            // The ID column must hold GUID text; a bad value throws
                            // FormatException, which is caught below.
                            configurationID = new Guid((string) (newRow[Resources.Strings.JulietApplicationStrings.ID]));

                            // Check for copied
                            if ((newRow[Resources.Strings.JulietApplicationStrings.Copied] == null ||
                                (newRow[Resources.Strings.JulietApplicationStrings.Copied] is System.DBNull) ||
                                String.IsNullOrEmpty(newRow[Resources.Strings.JulietApplicationStrings.Copied] as String)))
                            {                               

                                // The configuration is registered first, and its data parts are
                                // attached below.
                                configManager.AddConfiguration(configurationName, description, configurationID, 
                                    Framework.DataTransport.ThreeKOKnowledgeObject.CurrentDataVersion);
								m_EventFiringManager.UpdateStatusBar("Creating configuration: " + configurationName);

                                //Add in default Raw XML Data ( for label, config and hierarchy)
                                XmlDocument labelsFileContents = new XmlDocument();
                                // Each part comes from a resource template filled with the current
                                // data version, so a new configuration is at the latest format.
                                labelsFileContents.LoadXml(
                                    String.Format(
                                        Resources.Strings.JulietApplicationStrings.RAW_LABEL_XML, 
                                        Framework.DataTransport.ThreeKOKnowledgeObject.CurrentDataVersion));

                                XmlDocument hierarchyFileContents = new XmlDocument();
                                hierarchyFileContents.LoadXml(
                                    String.Format(
                                        Resources.Strings.JulietApplicationStrings.RAW_HIERARCHY_XML, 
                                        Framework.DataTransport.ThreeKOKnowledgeObject.CurrentDataVersion));

                                XmlDocument sceneStateFileContents = new XmlDocument();
                                sceneStateFileContents.LoadXml(
                                    String.Format(
                                        Resources.Strings.JulietApplicationStrings.RAW_SCENESTATE_XML, 
                                        Framework.DataTransport.ThreeKOKnowledgeObject.CurrentDataVersion));

                                XmlDocument linkFileContents = new XmlDocument();
                                linkFileContents.LoadXml(
                                    String.Format(
                                        Resources.Strings.JulietApplicationStrings.RAW_LINK_XML, 
                                        Framework.DataTransport.ThreeKOKnowledgeObject.CurrentDataVersion));

                                XmlDocument calloutFileContents = new XmlDocument();
                                calloutFileContents.LoadXml(
                                    String.Format(
                                        Resources.Strings.JulietApplicationStrings.RAW_CALLOUT_XML, 
                                        Framework.DataTransport.ThreeKOKnowledgeObject.CurrentDataVersion));

                                XmlDocument taskFileContents = new XmlDocument();
                                taskFileContents.LoadXml(
                                    String.Format(
                                        Resources.Strings.JulietApplicationStrings.RAW_TASK_XML, 
                                        Framework.DataTransport.ThreeKOKnowledgeObject.CurrentDataVersion));

                                XmlDocument cameraFileContents = new XmlDocument();
                                cameraFileContents.LoadXml(
                                    String.Format(
                                        Resources.Strings.JulietApplicationStrings.RAW_CAMERA_XML, 
                                        Framework.DataTransport.ThreeKOKnowledgeObject.CurrentDataVersion));

                                XmlDocument guideFileContents = new XmlDocument();
                                guideFileContents.LoadXml(
                                    String.Format(
                                        Resources.Strings.JulietApplicationStrings.RAW_GUIDE_XML, 
                                        Framework.DataTransport.ThreeKOKnowledgeObject.CurrentDataVersion));

                                XmlDocument snapshotFileContents = new XmlDocument();
                                snapshotFileContents.LoadXml(
                                    String.Format(
                                        Resources.Strings.JulietApplicationStrings.RawSnapshotXml, 
                                        Framework.DataTransport.ThreeKOKnowledgeObject.CurrentDataVersion));

                                // Special handling for the Scene State Raw XML

                                // Create the Nodes element.
                                XmlElement nodesElem = sceneStateFileContents.CreateElement(
                                    Resources.Strings.ConstantStrings.ScenestateNamespacePrefix,
                                    "Nodes",
                                    Resources.Strings.ConstantStrings.ScenestateNamespaceUri);

                                // Add it to the current Document.
                                sceneStateFileContents.FirstChild.AppendChild(nodesElem);


                                // Create the Background element.
                                XmlElement bgElem = sceneStateFileContents.CreateElement(
                                    Resources.Strings.ConstantStrings.ScenestateNamespacePrefix,
                                    "Background",
                                    Resources.Strings.ConstantStrings.ScenestateNamespaceUri);

                                // Create the IsImageBackground attribute.
                                XmlAttribute bgAttr = sceneStateFileContents.CreateAttribute(
                                    string.Empty,
                                    "IsImageBackground",
                                    string.Empty);
                                // Writes the lower-case "false" that XML expects, not the "False"
                                // that bool.ToString() returns.
                                bgAttr.Value = false.ToString().ToLower();

                                // Set the IsImageBackground attribute value.
                                bgElem.Attributes.Append(bgAttr);

                                // Create the alpha attribute.
                                bgAttr = sceneStateFileContents.CreateAttribute(
                                    string.Empty,
                                    "alpha",
                                    string.Empty);
                                // The default background is opaque mid-grey: alpha 255 with red,
                                // green and blue each 128.
                                bgAttr.Value = "255";

                                // Set the alpha attribute value.
                                bgElem.Attributes.Append(bgAttr);

                                // Create the red attribute.
                                bgAttr = sceneStateFileContents.CreateAttribute(
                                    string.Empty,
                                    "red",
                                    string.Empty);
                                bgAttr.Value = "128";

                                // Set the red attribute value.
                                bgElem.Attributes.Append(bgAttr);

                                // Create the green attribute.
                                bgAttr = sceneStateFileContents.CreateAttribute(
                                    string.Empty,
                                    "green",
                                    string.Empty);
                                bgAttr.Value = "128";

                                // Set the green attribute value.
                                bgElem.Attributes.Append(bgAttr);

                                // Create the blue attribute.
                                bgAttr = sceneStateFileContents.CreateAttribute(
                                    string.Empty,
                                    "blue",
                                    string.Empty);
                                bgAttr.Value = "128";

                                // Set the blue attribute value.
                                bgElem.Attributes.Append(bgAttr);

                                // Add it to the current Document.
                                sceneStateFileContents.FirstChild.AppendChild(bgElem);

                                // Create the ViewState element.
                                XmlElement vsElem = sceneStateFileContents.CreateElement(
                                    Resources.Strings.ConstantStrings.ScenestateNamespacePrefix,
                                    "ViewState",
                                    Resources.Strings.ConstantStrings.ScenestateNamespaceUri);

                                // Create the State attribute.
                                XmlAttribute vsAttr = sceneStateFileContents.CreateAttribute(
                                    string.Empty,
                                    "State",
                                    string.Empty);
                                vsAttr.Value = "Normal";

                                // Set the "State" attribute value.
                                vsElem.Attributes.Append(vsAttr);

                                // Add it to the current Document.
                                sceneStateFileContents.FirstChild.AppendChild(vsElem);

                                // Create the Clips element.
                                XmlElement clipsElem = sceneStateFileContents.CreateElement(
                                    Resources.Strings.ConstantStrings.ScenestateNamespacePrefix,
                                    "Clips",
                                    Resources.Strings.ConstantStrings.ScenestateNamespaceUri);

                                // Add it to the current Document.
                                sceneStateFileContents.FirstChild.AppendChild(clipsElem);

                                // Create the Camera element.
                                XmlElement camElem = sceneStateFileContents.CreateElement(
                                    Resources.Strings.ConstantStrings.ScenestateNamespacePrefix,
                                    "Camera",
                                    Resources.Strings.ConstantStrings.ScenestateNamespaceUri);

                                // Create the ActiveView element.
                                XmlElement avElem = sceneStateFileContents.CreateElement(
                                    Resources.Strings.ConstantStrings.ScenestateNamespacePrefix,
                                    "ActiveView",
                                    Resources.Strings.ConstantStrings.ScenestateNamespaceUri);

                                // Create the ViewNode element.
                                XmlElement viewNodeElem = sceneStateFileContents.CreateElement(
                                    Resources.Strings.ConstantStrings.ScenestateNamespacePrefix,
                                    "ViewNode",
                                    Resources.Strings.ConstantStrings.ScenestateNamespaceUri);

                                // Create the Longitude attribute.
                                XmlAttribute camViewNodeAttr = sceneStateFileContents.CreateAttribute(
                                    String.Empty,
                                    "Longitude",
                                    String.Empty);
                                camViewNodeAttr.Value = "0";

                                // Set the "Longitude" attribute value.
                                viewNodeElem.Attributes.Append(camViewNodeAttr);

                                // Create the Latitude attribute.
                                camViewNodeAttr = sceneStateFileContents.CreateAttribute(
                                    String.Empty,
                                    "Latitude",
                                    String.Empty);
                                camViewNodeAttr.Value = "0";

                                // Set the "Latitude" attribute value.
                                viewNodeElem.Attributes.Append(camViewNodeAttr);

                                // Create the Rotation attribute.
                                camViewNodeAttr = sceneStateFileContents.CreateAttribute(
                                    String.Empty,
                                    "Rotation",
                                    String.Empty);
                                camViewNodeAttr.Value = "0";

                                // Set the "Rotation" attribute value.
                                viewNodeElem.Attributes.Append(camViewNodeAttr);

                                // Create the Zoom attribute.
                                camViewNodeAttr = sceneStateFileContents.CreateAttribute(
                                    String.Empty,
                                    "Zoom",
                                    String.Empty);
                                // The default view has zero angles and targets at zoom 100.
                                camViewNodeAttr.Value = "100";

                                // Set the "Zoom" attribute value.
                                viewNodeElem.Attributes.Append(camViewNodeAttr);

                                // Create the TargetX attribute.
                                camViewNodeAttr = sceneStateFileContents.CreateAttribute(
                                    String.Empty,
                                    "TargetX",
                                    String.Empty);
                                camViewNodeAttr.Value = "0";

                                // Set the "TargetX" attribute value.
                                viewNodeElem.Attributes.Append(camViewNodeAttr);

                                // Create the TargetY attribute.
                                camViewNodeAttr = sceneStateFileContents.CreateAttribute(
                                    String.Empty,
                                    "TargetY",
                                    String.Empty);
                                camViewNodeAttr.Value = "0";

                                // Set the "TargetY" attribute value.
                                viewNodeElem.Attributes.Append(camViewNodeAttr);

                                // Create the TargetZ attribute.
                                camViewNodeAttr = sceneStateFileContents.CreateAttribute(
                                    String.Empty,
                                    "TargetZ",
                                    String.Empty);
                                camViewNodeAttr.Value = "0";

                                // Set the "TargetZ" attribute value.
                                viewNodeElem.Attributes.Append(camViewNodeAttr);

                                avElem.AppendChild(viewNodeElem);

                                camElem.AppendChild(avElem);

                                // Create the CurrentViews element.
                                XmlElement currentViewsElem = sceneStateFileContents.CreateElement(
                                    Resources.Strings.ConstantStrings.ScenestateNamespacePrefix,
                                    "CurrentViews",
                                    Resources.Strings.ConstantStrings.ScenestateNamespaceUri);

                                // Add a child node to the "CurrentViews" element.
                                currentViewsElem.AppendChild(viewNodeElem.Clone());

                                // CurrentViews holds a clone because a node can have only one
                                // parent; the original already sits under ActiveView.
                                camElem.AppendChild(currentViewsElem);

                                // Add it to the current Document.
                                sceneStateFileContents.FirstChild.AppendChild(camElem);

                                // Remove any hierarchy branch nodes from the new Hierarchy document being created
                                // for the new configuration since this constitutes an edit to the hierarchy.
                                // Get the current configuration for the opened file.
                                String activeConfigID =
                                    Workspace.KnowledgeObjectContext.ActiveConfiguration.ID;

                                // The hierarchy template loaded above is replaced: the new
                                // configuration starts from the active one's hierarchy with its
                                // branches removed.
                                RallaLia.PKM.Framework.DataTransport.ConfigurationProperties configurationProperties =
                                    RallaLia.PKM.Framework.DataTransport.ConfigurationsListDataLoader.GetConfigurationProperties(
                                        fileFinder, activeConfigID);
                                
                                // Get the hierarchy document from the active configuration and delete all branch nodes.
                                hierarchyFileContents =
                                    Framework.ObjectManagement.HierarchyManagement.HierarchyDataLoader.GetHierarchyData(
                                        fileFinder, activeConfigID, configurationProperties.Version);

                                // Setup the namespace manager
                                System.Xml.NameTable nt = new NameTable();
                                System.Xml.XmlNamespaceManager nsmgr =
                                    new XmlNamespaceManager(nt);
                                // The prefix is registered because the part-node XPath uses the
                                // hierarchy prefix.
                                nsmgr.AddNamespace(HierarchyNamespacePrefix, HierarchyNamespaceUri);

                                // Update version to latest
                                UpdateNewHierarchyVersion(hierarchyFileContents);

                                // 1) Strip branch nodes
                                RemoveBranches(hierarchyFileContents, nsmgr);                              

                                // Add the new configuration to the .dko file.
                                configManager.AddDataReference(
                                    configurationID, "label", labelsFileContents);
                                configManager.AddDataReference(
                                    configurationID, "hierarchy", hierarchyFileContents);
                                configManager.AddDataReference(
                                    configurationID, "SceneState", sceneStateFileContents);
                                configManager.AddDataReference(
                                    configurationID, "link", linkFileContents);
                                configManager.AddDataReference(
                                    configurationID, "callout", calloutFileContents);
                                configManager.AddDataReference(
                                    configurationID, "task", taskFileContents);
                                configManager.AddDataReference(
                                    configurationID, "camera", cameraFileContents);
                                configManager.AddDataReference(
                                    configurationID, "guide", guideFileContents);

                                // Add empty animations xml to new configuration.
                                 Dictionary<string, RallaLia.Extensibility.KnowledgeObject.Animations.IKeyFrameDictionary> animEmptyCollection =
                                        new Dictionary<string, RallaLia.Extensibility.KnowledgeObject.Animations.IKeyFrameDictionary>();

                                // An empty key frame dictionary gives the new configuration an
                                // empty animation part.
                                configManager.AddDataReference(
                                      configurationID, animEmptyCollection, Workspace.KnowledgeObjectContext);

                                // Add snapshot data
                                configManager.AddDataReference(
                                    configurationID, "snapshots", snapshotFileContents);

                                //Add Mobilizer Template
                                RallaLia.PKM.MobilizerTemplate.Template mobilizerTemplate =
                                RallaLia.PKM.MobilizerTemplate.TemplateFactory.GenerateDefaultTemplate();
                                // Each new configuration gets the default mobilizer template.
                                mobilizerTemplate.AddTemplateToConfiguration(configurationID, fileFinder);
                                
                            }
                            else if(bShowPrompt)
                            {
                                // Configuration Copy
                                Guid configurationToCopy =
                                    new Guid((newRow[Resources.Strings.JulietApplicationStrings.Copied]).ToString());

                                // The source configuration must already be in the file.
                                Diagnostics.Precondition.Check( configManager.ContainsConfiguration(configurationToCopy),
                                    "KO File Manager: The configuration to copy does not exist.");

                                m_EventFiringManager.UpdateStatusBar("Copying configuration" );

                                RallaLia.PKM.Framework.DataTransport.ConfigurationProperties configPropertiesToCopy =
                                RallaLia.PKM.Framework.DataTransport.ConfigurationsListDataLoader.GetConfigurationProperties(
                                        fileFinder, newRow[Resources.Strings.JulietApplicationStrings.Copied].ToString());

                                // The copy keeps the source's version to two parts, for example
                                // 4.1, so its data is read in its stored format.
                                configManager.AddConfiguration(configurationName,description, configurationID, configPropertiesToCopy.Version.ToString(2));
                                m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);
                                // Copy errors are handled inside CopyConfiguration, which deletes
                                // the half-made copy.
                                this.CopyConfiguration(fileFinder, configurationID, new Guid((newRow[Resources.Strings.JulietApplicationStrings.Copied]).ToString()), configManager);  
                            }

                            else
                            {
                                continue;
                            }

                            // Raise event revealing the active configuration
                            if(eventHub != null)
                            {
                                // Notify about a newly added configuration so that Plug-ins can work accordingly
                                eventHub.Events[typeof(ConfigurationCreated)].Invoke(this, 
                                    new ConfigurationCreated.Arguments(new ConfigurationCreated.Arguments.Values(
                                        configurationName, currentModelName, configurationID)));

                            }

                        }
                        // Context has been modified the the configuration maintainance task.
                        ContextModified();
                    }

                    // Modified rows for configurations
                    if (modifiedChanges != null)
                    {
                        // The row is looked up by its original ID. The description is always
                        // rewritten, and the name only when it changed.
                        foreach (DataRow modRow in modifiedChanges.Rows)
                        {
                            // Save to .DKO

                            string configName =
                                (string) modRow[Resources.Strings.JulietApplicationStrings.Name];
							m_EventFiringManager.UpdateStatusBar(
								String.Format(Resources.Strings.ConstantStrings.ModifyConfigurationMessage,
								configName));

                            // Guid parse errors here end in the FormatException handler below.
                            configManager.SetConfigurationAttribute(
                                new Guid((string)modRow[Resources.Strings.JulietApplicationStrings.ID, DataRowVersion.Original]),
                                "description",
                                (string)modRow[Resources.Strings.JulietApplicationStrings.Description, DataRowVersion.Current]);

                            //Configuration name
                            if (!configName.Equals(modRow[Resources.Strings.JulietApplicationStrings.Name, DataRowVersion.Original]))
                            {
                                configManager.SetConfigurationAttribute(
                                    new Guid((string)modRow[Resources.Strings.JulietApplicationStrings.ID, DataRowVersion.Original]),
                                    "name", configName);

                                // Get the current configuration for the opened file.
                                try
                                {
                                    // A missing active configuration is tolerated here, but the
                                    // ActiveConfiguration.ID read just below still needs one.
                                    activeConfigName = Workspace.KnowledgeObjectContext.ActiveConfiguration.Name;
                                }
                                catch (NullReferenceException)
                                {
                                    //No active configuration.
                                }
                                
                                // Only a rename of the active configuration changes the live name
                                // and activeConfigName.
                                Guid activeConfigID =
                                    new Guid(Workspace.KnowledgeObjectContext.ActiveConfiguration.ID);

                                // If the active configuration is renamed, notify the
                                // workspace so that the workspace can repopulate it's label.
                                // Also notify rename event.
                                if (activeConfigID.Equals(new Guid((string)modRow[Resources.Strings.JulietApplicationStrings.ID]))) 
                                {
                                    activeConfigName = configName;

                                    Workspace.KnowledgeObjectContext.ActiveConfiguration.Name =
                                        activeConfigName;
                                }
                            }
                        }

                        // Context has been modified the the configuration maintainance task.
                        ContextModified();
                    }

                    // Deleted rows for configurations
                    if(deletedChanges != null)
                    {
                        // Deleted rows keep their data only in the Original version; the Current
                        // version would throw.
                        foreach (DataRow delRow in deletedChanges.Rows)
                        {
                            // Save to .DKO
                            string deletedConfig = 
                                (string) delRow[Resources.Strings.JulietApplicationStrings.Name,
                                                                      DataRowVersion.Original];
                            Guid deletedConfigID =
                                new Guid((string) (delRow[Resources.Strings.JulietApplicationStrings.ID,
                                                   DataRowVersion.Original]));
							
							m_EventFiringManager.UpdateStatusBar(
								String.Format(Resources.Strings.ConstantStrings.DeleteConfigurationMessage,
								deletedConfig));

                            // Animated constraints tied to the deleted ID are removed as well, so
                            // none point to a missing configuration.
                            configManager.DeleteConfiguration(deletedConfigID);

                            // Remove constraints associated with this configuration id
                            m_Workspace.KnowledgeObjectContext.ConstraintManager.
                                RemoveAnimatedConstraintsWithConfigId(deletedConfigID.ToString());

                        }
                        // Context has been modified the the configuration maintainance task.
                        ContextModified();
                    }

                    // Reload updated config file
                    UpdateDkoFileWithLatestConfigurationList(fileFinder);

                    // Reload the configuration list
                    Workspace.KnowledgeObjectContext.ConfigurationsList =
                        Framework.DataTransport.ConfigurationsListDataLoader
                        .GetConfigurationsProperties(fileFinder);
					// Only notify that the configurations have changed
					if (changes != null || modifiedChanges != null || deletedChanges != null)
					{
						// Notify the dialog that we have changed
						this.ConfigurationsEdited(this, 
							new ConfigurationsEditedEventArguments(activeConfigName));
					}

					// The catch blocks report the error, and after a failure the last
					// configuration that loaded stays active.
					m_EventFiringManager.UpdateStatusBar(string.Empty);
                }
            }
            catch (UnauthorizedAccessException)
            {
				DisplayMessage(string.Format(
					Resources.Strings.ErrorMessages.FileForConfigurationReadOnly,
                    m_FileManager.WorkingFilePath));

            }
            catch (System.IO.IOException ioe)
            {
                ErrorManager.HandleError(
					Resources.Strings.ErrorMessages.FileSaveError, ioe);
            }
            catch (System.FormatException fe)
            {
                // Malformed model data, catch and do nothing, the last 
                // successfully opened model will be active.
                ErrorManager.HandleError(string.Empty, fe);
            }
            catch (ApplicationException ae)
            {
                // Malformed model data, catch and do nothing, the last 
                // successfully opened model will be active.
                ErrorManager.HandleError(string.Empty, ae);
            }
			finally
			{
				// restore back the culture
				System.Threading.Thread.CurrentThread.CurrentCulture = ci;
				// The culture and the cursor are restored on every path, including the early
				// return after a declined save.
				m_EventFiringManager.ChangeMouseCursor(Cursors.Default);          
            }
        } // UpdateConfigurations

        #endregion

        #region Operations for fixing 3KO document hierarchy

        /// <summary>
        /// Update the hierarchy document's version to the current version.
        /// </summary>
        /// <param name="hierarchyDocument">the hierarchy document to update</param>
        private static void UpdateNewHierarchyVersion(
            System.Xml.XmlDocument hierarchyDocument)
        {
            Diagnostics.Precondition.ArgumentNotNull(hierarchyDocument, "hierarchyDocument");

            // Change metadata version to most recent
            XmlNode metadataNode = hierarchyDocument.DocumentElement
                .SelectSingleNode(string.Format(CultureInfo.InvariantCulture, LocalNameMatchingXpathStatement,
                                                MetadataNodeName));
            // A missing metadata node is skipped. A node without a version attribute throws
            // NullReferenceException.
            if (metadataNode != null)
            {
                // Update to latest
                metadataNode.Attributes[Version].Value =
                    Framework.DataTransport.ThreeKOKnowledgeObject.CurrentDataVersion;
            }
        }

        /// <summary>
        /// Removes some branch nodes from a given hierarchy file.  For edited models this allows
        /// some one off repairing of bad nodes in documents.
        /// </summary>
        /// <param name="xmlDocument">XmlDocument to inspect and remove any Branch nodes from</param>
        /// <param name="namespaceManager">The namespace manager</param>
        private static void RemoveBranches(
            XmlDocument xmlDocument, XmlNamespaceManager namespaceManager)
        {
            // Only part nodes are kept: every part node under Nodes is moved into a new Nodes
            // element, and that element replaces the old one.
            if (xmlDocument == null)
            {
                return;
            }
            // Create a temporary node
            XmlNode newNodes = xmlDocument.CreateElement(
                HierarchyNamespacePrefix,
                "Nodes",
                HierarchyNamespaceUri);

            // Locate Nodes
            string nodeMatchingXPathStatement =
                HierarchyNodesXPathSearchString;
            // Throws if the document has no Nodes child, because GetPartNodes rejects a null node.
            XmlNode node = xmlDocument.DocumentElement
                .SelectSingleNode(nodeMatchingXPathStatement);

			// Copy the Nodes node
			GetPartNodes(node, namespaceManager, ref newNodes);
			
            // Replace document node
            xmlDocument.DocumentElement.ReplaceChild(newNodes, node);
        }
		
		#endregion // Operations for fixing 3KO document hierarchy
		
		#region Event handlers

        /// <summary>
        /// Handle workspace close action
        /// </summary>
        /// <param name="sender">the event sender</param>
        /// <param name="e">the event arguments</param>
        private void OnWorkspaceClosed(object sender, System.EventArgs e)
        {
            // Invoked without a null check; WorkspaceClosed must have a subscriber.
            this.WorkspaceClosed(this, new System.EventArgs());
            
            // Unregister with the workstation event
			this.m_Workspace.Closed -= new EventHandler(OnWorkspaceClosed);
            // Indicate workspace should be closed
            this.m_Workspace = null;

			// Clear undo stack
            if(m_UndoRedoStack != null)
            {
                // Clean up the undo redo stack for this context
                m_UndoRedoStack.Dispose();
                m_UndoRedoStack = null;
            }
			
			// Clean up the File Manager
			if (null != m_FileManager)
			{
				m_FileManager.Dispose();
				m_FileManager = null;
			}
            // A null path tells listeners that no file is open.
            FilePathChanged(this, new FilePathChangedEventArguments(null));
        }

        #endregion

        /// <summary>
        /// Get all the partnodes 
        /// </summary>
		private static void GetPartNodes(XmlNode node, XmlNamespaceManager namespaceManager, ref XmlNode newNodes)
		{
			Diagnostics.Precondition.Check(node != null,
				"Invalid branch node passed to KOFileManager.GetPartNodes");
			Diagnostics.Precondition.Check(namespaceManager != null,
				"Invalid XmlNamespaceManager passed to KOFileManager.GetPartNodes");
			Diagnostics.Precondition.Check(newNodes != null,
				"Invalid nodeList passed to KOFileManager.GetPartNodes");
			// The descendant axis finds part nodes at any depth inside branches.
			string xpath = HierarchyXPathSearchString + PartNodeSearchString;
			XmlNodeList list =
				node.SelectNodes(xpath, namespaceManager);
			// The node list is built before the loop; AppendChild moves each node out of the old
			// tree, which is then replaced.
			foreach (XmlNode cNode in list)
			{
				newNodes.AppendChild(cNode);
			}
		}

        /// <summary>
        /// Copy the configuration
        /// </summary>        
        private void CopyConfiguration(
			Framework.FileManagement.FileFinder fileFinder, 
			Guid newConfiguration, 
			Guid configurationToCopy, 
			Framework.DataTransport.ConfigurationsManager configurationManager)
        {
            // Only an ArgumentException triggers the rollback; other exceptions leave the new
            // configuration registered.
            try
            {
                Diagnostics.Precondition.ArgumentNotNull(fileFinder, "fileFinder");
               
                // Each data part is copied first, then the folder contents, such as images, and
                // its subfolders.
                ArrayList datareferences = Framework.DataTransport.ConfigurationsManager.GetDataReferences(fileFinder, configurationToCopy);

                // Copy Data Reference one by one.
                foreach (string dataReference in datareferences)
                {
                   // Copy data from ZipFile to ConfigurationManager.
                    CopyDataToConfigurationManager(configurationManager, dataReference, fileFinder, configurationToCopy, newConfiguration);
                }
                

                // Source Folder
                string sourceFolder = Framework.DataTransport.ConfigurationsManager.
                    GetConfigurationFolderPath(fileFinder, configurationToCopy);

                string newFolder = Framework.DataTransport.ConfigurationsManager.GetConfigurationFolderPath(fileFinder, newConfiguration);

                // Copy Zip Folder that contains images.
                CopyZipFolder(sourceFolder, newFolder, fileFinder, true);
            }
            catch (ArgumentException ae)
            {
                // Delete the corrupt configuration if exists.
                configurationManager.DeleteConfiguration(newConfiguration);
                ErrorManager.HandleError(string.Format(
                    CultureInfo.CurrentCulture, CannotCopyConfigurationError,
                    configurationToCopy), ae);
            }
        }

        /// <summary>
        /// Replaces the datareference data to ConfigurationManager
        /// </summary>
        private void CopyDataToConfigurationManager(Framework.DataTransport.ConfigurationsManager configManager,
             string dataReference, Framework.FileManagement.FileFinder fileFinder,
             Guid configurationToCopy, Guid newConfiguration)
        {
            Diagnostics.Precondition.ArgumentNotNull(configManager, 
                "ConfigurationManager is null.");
            Diagnostics.Precondition.ArgumentNotNull(dataReference, 
                "dataReference is null.");
            Diagnostics.Precondition.ArgumentNotNull(fileFinder, 
                "fileFinder is null.");
			// A Guid is a value type, so these null checks always pass.
			Diagnostics.Precondition.ArgumentNotNull(configurationToCopy,
				"configurationToCopy is null.");
			Diagnostics.Precondition.ArgumentNotNull(newConfiguration,
				"newConfiguration is null.");

            // An empty path means the source has no such part, and it is skipped.
            string dataReferencePath = Framework.DataTransport.ConfigurationsManager.GetDataReferencePath(fileFinder, configurationToCopy,
                new Framework.DataTransport.DataReferenceProperties(dataReference, new Version(Framework.DataTransport.ThreeKOKnowledgeObject.CurrentDataVersion)));

            if (dataReferencePath != String.Empty)
            {
                // Modify config
                int configNum = 0;

                // Get the datareference stream 
                using (Stream stream = fileFinder.GetStream(dataReferencePath, ref configNum))
                {
                    Framework.DataTransport.ConfigurationProperties copiedConfigFilePropObj 
                        = (Framework.DataTransport.ConfigurationProperties)Framework.DataTransport.ConfigurationsListDataLoader.GetConfigurationsProperties(fileFinder)[configurationToCopy.ToString()];
                    // Animation parts newer than version 4.0 are copied as a raw stream; all other
                    // parts are reparsed as XML and added.
                    if (copiedConfigFilePropObj.Version > Framework.ObjectManagement.AnimationManagement.DataTransport.AnimationXmlDataLoader.Version4_0
                        && dataReference.Equals(Resources.Strings.ConstantStrings.AnimationXmlName))
                    {
                        Framework.DataTransport.ConfigurationProperties newConfigurationPropObj
                                = RallaLia.PKM.Framework.DataTransport.ConfigurationsListDataLoader.GetConfigurationProperties(fileFinder, newConfiguration.ToString());

                        // Set the configuration so that folder for config is also created
                        fileFinder.SetConfiguration(newConfigurationPropObj);

                        //Copy animation text the stream to the FileFinder
                        fileFinder.SaveStream(RallaLia.Extensibility.N3DServices.KOFiles.Animations, stream);
                    }
                    else
                    {
                        // Save it in Correct format otherwise.
                        XmlDocument _document = new XmlDocument();
                        _document.Load(stream);

                        // Save the datareference.
                        configManager.AddDataReference(newConfiguration, dataReference, _document);
                    }

                }
            }
        }

        /// <summary>
        /// Copy the contents from oldFolder to newFolder
        /// </summary>
        private static void CopyZipFolder(string oldFolder,
            string newFolder, Framework.FileManagement.FileFinder fileFinder, bool containsConfigFile)
        {
            Diagnostics.Precondition.ArgumentNotNull(oldFolder, "oldFolder");
            // Both folders must be non-empty and the source must exist; each recursive call checks
            // the subfolder again.
            Diagnostics.Precondition.ArgumentNotEmpty(oldFolder, "oldFolder");
            Diagnostics.Precondition.ArgumentNotNull(newFolder, "newFolder");
            Diagnostics.Precondition.ArgumentNotEmpty(newFolder, "newFolder");
            Diagnostics.Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Diagnostics.Precondition.Check(fileFinder.Folder.IsDirectory(oldFolder),
                "Specified folder doesn't exist");

            // Get all the files in the directory.
            ICollection<string> fileList = fileFinder.Folder.Files(oldFolder);

            // Stores a collection of all the existing files.
            List<string> existingFiles = new List<string>();

            // Navigate to the correct folder.
            if (fileFinder.Folder.IsDirectory(newFolder))
            {
                // Get all existing files and store them in a string array.
                foreach (string fileName in fileFinder.Folder.Files(newFolder))
                {
                    // Names are compared in lower case without extension, so "A.png" and "a.jpg"
                    // count as the same file.
                    existingFiles.Add(Path.GetFileNameWithoutExtension(fileName).ToLower());
                }
            }

            string configFileExceptStr = string.Empty;
            if (containsConfigFile)
            {
                // On the top call, a file whose name equals the source folder path is not copied.
                // Recursive calls pass false and copy everything.
                configFileExceptStr = oldFolder.ToLower();
            }
            

            // Itereate Through the Files
            foreach (string fileName in fileList)
            {
                string currentFile = Path.GetFileNameWithoutExtension(fileName).ToLower();

                bool fileNotExists = existingFiles.Contains(currentFile) != true;

                // Files already in the target are skipped, except the legacy background file when
                // that exact name is missing there.
                if (fileNotExists || 
                    ((currentFile == LegacyBackgroundImageFile.ToLower()) &&
                      !fileFinder.Folder.IsFile(newFolder + System.IO.Path.DirectorySeparatorChar + fileName)) )
                {
                    if (currentFile != configFileExceptStr)
                    {
                        // Open the file
                        using (Stream oldImage = fileFinder.Folder.OpenFile(oldFolder + 
                            System.IO.Path.DirectorySeparatorChar + fileName))
                        {
                            // Get a memory stream.
                            using (MemoryStream ms = new MemoryStream())
                            {
                                N3DServices.StreamUtil.Copy(oldImage, ms);

                                oldImage.Close();

                                // The memory buffer is rewound so that SaveFile reads it from the
                                // start.
                                ms.Seek(0, SeekOrigin.Begin);

                                // Save the file.
                                fileFinder.Folder.SaveFile(newFolder + 
                                    System.IO.Path.DirectorySeparatorChar + fileName, ms);
                            }
                        }
                    }
                }
            }

            // Copy the subdirectories as well
            foreach (string sceneFolder in fileFinder.Folder.Directories(oldFolder))
            {
                string subOldFolder = oldFolder + 
                    System.IO.Path.DirectorySeparatorChar + sceneFolder;
                string subNewFolder = newFolder + 
                    System.IO.Path.DirectorySeparatorChar + sceneFolder;

                CopyZipFolder(subOldFolder,subNewFolder,fileFinder,false);
            }
            
        }
        
        #region Context Changes

        /// <summary>
        /// Handle the cleanup that needs to happen when a context is closed.
        /// </summary>
        /// <param name="sender">Object that raised this event.</param>
        /// <param name="arguments">
        /// <see cref="RallaLia.PKM.Framework.Events.ContextClosed"/> arguments that hold the reference to the document that is being closed.
        /// </param>
        private void OnContextClosed(object sender, ContextClosed.Arguments arguments)
        {
            // Unlock the model referenced by the closing context
            Unlock3KOFile();

			if (null != this.m_CalloutStyleManager)
			{
				// The callout style manager made for the file is disposed when its context closes,
				// and the file lock is released.
				this.m_CalloutStyleManager.Dispose();
				this.m_CalloutStyleManager = null;
			}

            OnContextDisposed(EventArgs.Empty);
        }

        #endregion
		
		#region Helper methods - Documents; File APIS
		
		// OPEN FILES METHODS //////////////////////////////////////////////////

        /// <summary>
        /// Check whether the specified path contains invalid chars or not
        /// </summary>
        /// <param name="name">the file path to be validated</param>
        /// <returns>true if the file path is acceptable, otherwise false</returns>
        private static bool IsPathValid(string name)
        {
            bool isvalid = true;

            // Any invalid path character, or two or more colons, rejects the path; a single drive
            // colon is allowed.
            char[] invalidChars = Path.GetInvalidPathChars();
            foreach (char c in invalidChars)
            {
                if (name.IndexOf(c) >= 0)
                {
                    isvalid = false;
                    break;
                }
            }

            // for ':' need special comparison, for C; just skip.
            // for url style file name, such as dos://c:\abc/system/word,doc, just skip it too  ;
            // not -> ^[a-zA-Z]:\\.*
            Regex myReg = new Regex(@"[:]");
            if (myReg.Matches(name, 0).Count >= 2) // begins with dos:
            {
                isvalid = false; // SO..
            }
            return isvalid;
        }

        /// <summary>
        /// Check whether the specified file name contains invalid
        /// extension or not
        /// </summary>
        /// <param name="extension">the file extension to be validated</param>
        /// <returns>true if the extension is valid, otherwise false</returns>
        private static bool IsExtensionValid(string extension)
        {
            bool validity = false;

            if (!string.IsNullOrEmpty(extension))
            {
                // The caller lower-cases the extension first, so the comparison is effectively
                // case-insensitive only if the resource value is lower case.
                if (extension == Juliet.GetString("ThreeKOFileExtension"))
                {
                    validity = true;
                }
            }
            return validity;
        }

        /// <summary>
        /// Lock 3KO file on which the scene object has to be opened
        /// </summary>
        /// <param name="fileName">the file to be locked</param>
        private void Lock3KOFile(string fileName)
        {
            // The lock stream must be released before locking again; OpenFile always unlocks
            // first.
            Diagnostics.Precondition.Check(this.m_FileLockStream == null,
                "KOFileManager.Lock3KOFile: The m_FileLockStream must be null before locking.");
            // Open the stream in read mode with shared read and write permissions
            this.m_FileLockStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        /// <summary>
        /// Unlock 3KO by closing the lock file stream
        /// </summary>
        private void Unlock3KOFile()
        {
            if (this.m_FileLockStream != null)
            {
                // Closing the stream releases the read handle held on the file; calling this again
                // does nothing.
                this.m_FileLockStream.Close();
                this.m_FileLockStream = null;
			}
        }
		#endregion
		
		
		#region Helper methods

        /// <summary>
        /// Send model loaded notification
        /// </summary>
        private void SendFileLoadedNotification(string knowledgeObjectFilePath)
        {
            EventHub eventHub = EventHubController.Instance[base.EventHubKey];

            // With no event hub, no notification is sent.
            if (eventHub == null)
            {
                return;
            }

            Opened3KOFile.Arguments.Values fileLoadedArgs = new Opened3KOFile.Arguments.Values(knowledgeObjectFilePath);

            Opened3KOFile.Arguments fileLoadedEventArgs = new Opened3KOFile.Arguments(fileLoadedArgs);

            eventHub.Events[typeof(Opened3KOFile)].Invoke(this, fileLoadedEventArgs);
        }

		/// <summary>
		/// Display a messagebox to the user.
		/// </summary>
		/// <param name="message">The message to display.</param>
		private static void DisplayMessage(string message)
		{
			System.Windows.Forms.MessageBox.Show(
				message,
				System.Windows.Forms.Application.ProductName,
				System.Windows.Forms.MessageBoxButtons.OK,
				System.Windows.Forms.MessageBoxIcon.Information);
		}

        /// <summary>
        /// Update the DKO file with most recent configuration
        /// </summary>
        /// <param name="fileFinder">the FileFinder instance</param>
        private static void UpdateDkoFileWithLatestConfigurationList(Framework.FileManagement.FileFinder fileFinder)
        {
            Diagnostics.Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            XmlDocument document =
                Framework.DataTransport.ConfigurationsListDataLoader.GetConfigurationListData(fileFinder);
            Diagnostics.Invariant.ObjectNotNull(document,
                "configuration list for UpdateDkoFileWithLatestConfigurationList");
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Serialize and place on stream
                System.Xml.Serialization.XmlSerializer serializerForConfigurationList =
                    new System.Xml.Serialization.XmlSerializer(typeof(XmlDocument));
				// XmlSerializer writes the whole document to memory, and the configuration list
				// entry in the file is overwritten.
				serializerForConfigurationList.Serialize(memoryStream, document);
				
                // Save configuration list to 3KO file
                fileFinder.SaveStream(RallaLia.Extensibility.N3DServices.KOFiles.Configurations, (Stream)memoryStream);
            }
        }

        /// <summary>
        /// Confirms with user on file open to ask whether ok to save the opened file with new file format version
        /// </summary>
        private void ConfirmFileVersionOnOpen()
        {
            // Check if file version is older then the current version
            if (this.m_FileManager.FileFinder.HighestStoredVersion < 
                new Version(Framework.DataTransport.ThreeKOKnowledgeObject.CurrentDataVersion))
            {
                // Let user know that the file contains an old version, but just ask if its ok to save
                // this file with new version on save
                MessageBox.Show(Resources.Strings.JulietApplicationStrings.FileOpenVersionWarningMessage, Resources.Strings.JulietApplicationStrings.FileVersionWarningDialogTitle, 
                    MessageBoxButtons.OK, MessageBoxIcon.Information);                
            }
        }
        /// <summary>
        /// Confirms whether the opened file that has "Don't Show" option, or file version OK, can be saved in latest version
        /// </summary>
        /// <returns>true if confirmed to save the file, otherwise false</returns>
        private bool ConfirmFileVersionOnSave()
        {
            // Check if file version is older then the current version
            if (this.m_FileManager.FileFinder.HighestStoredVersion < 
                new Version(Framework.DataTransport.ThreeKOKnowledgeObject.CurrentDataVersion))
            {
                // Let user know that the file contains an old version, but just ask if its ok to save
                // this file with new version
                if (MessageBox.Show(Resources.Strings.JulietApplicationStrings.FileSaveVersionWarningMessage,
                    Resources.Strings.JulietApplicationStrings.FileSaveVersionWarningDialogTitle,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button2) == DialogResult.OK)
                {
                    // Cancel is the default button, so pressing Enter does not save in the newer
                    // format.
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
		/// Select a file to save to.
        /// </summary>
        /// <returns>A string representing the filename that the user has chosen to select for saving</returns>
        private string SelectFileToSavePanel()
        {
            // Get filename
            SaveFileDialog sfd = new SaveFileDialog();
            // The dialog reopens until the user cancels or picks a path that can be read and
            // written.
            sfd.CheckPathExists = true;
			// Set filter
			sfd.Filter = Resources.Strings.ConstantStrings.SaveAsFileFilter;
			sfd.OverwritePrompt = true;
			sfd.AddExtension = true;
			sfd.DefaultExt = Resources.Strings.ConstantStrings.SaveAsFileExtension;
            // The dialog starts at the current file path, which must exist.
            sfd.FileName = this.OriginalFilePath;
            DialogResult result = DialogResult.None;

            // false AS LONG AS user selects not okay or selects readonly file or invalid file name; 
            bool fileOK = false;
            while (!fileOK)
            {
                // Show save as dialog
                result = sfd.ShowDialog();
               
                string path = sfd.FileName;
                // Check if they hit okay, and if the file name is okay
                if (result != DialogResult.OK ||   // hitting cancel is okay
                    (FileAccessTools.CanAccessFile(path, FileAccess.ReadWrite)))
                {
                    fileOK = true;
                }
                else
                {
                    String message = String.Format(Resources.Strings.ErrorMessages.FileIsReadOnly,
                        sfd.FileName);
                    MessageBox.Show(
                        message, Application.ProductName, MessageBoxButtons.OK,
                        MessageBoxIcon.Information);

                } // Bad file name, cant save to it though

            } // While Keep Retrying

            if (result != DialogResult.OK)
            {
                // Empty means cancel, and callers depend on that.
                return string.Empty;
            }
            else
            {
                return sfd.FileName;
            }
        }

        /// <summary>
        /// Save knowledge object after checking if user wishes to overwrite if the path instance passed refers to
        /// a file that doesn't allow full access
        /// </summary>
        /// <param name="context">the knowledge object context instance to be saved</param>
        /// <param name="fileFinder">the file finder instance to be used</param>
        /// <returns>true if save succeeded, otherwise false</returns>
        private bool SaveWithChecking(
            RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext context, 
			RallaLia.PKM.Framework.FileManagement.FileFinder fileFinder)
        {
            // A plain save goes through the same path check, so a read-only original file leads to
            // the Save As prompt.
            return this.SaveAsWithChecking(this.OriginalFilePath, context, fileFinder);
        }

        /// <summary>
        /// Save as knowledge object after checking if it has full access to do so at the specified path
        /// </summary>
        /// <param name="filePath">the file to be saved as</param>
        /// <param name="context">the knowledge object context to be saved</param>
        /// <param name="fileFinder">the file finder instance to be used</param>
        /// <returns>true if file is saved sucessfully, otherwise false</returns>
        private bool SaveAsWithChecking(
            string filePath, 
            RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext context, 
			RallaLia.PKM.Framework.FileManagement.FileFinder fileFinder)
        {
            // Check if user wishes to overwrite since new version means data loss for previous version user readers
            if (!ConfirmFileVersionOnSave())
            {
                return false;
            }

            this.m_SaveAsFailed = false;

            if (FileAccessTools.CanAccessFile(filePath, FileAccess.ReadWrite))
            {
                this.m_EventFiringManager.UpdateStatusBar(Resources.Strings.ConstantStrings.SavingStatusBarMessage);
                this.m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);
                // The path comparison ignores case, so the same file in different case is saved in
                // place.
                if (filePath.Equals(this.OriginalFilePath,StringComparison.OrdinalIgnoreCase))
                {
                    this.PerformSaveFile(context, fileFinder);
                }
                else
                {
                    this.PerformSaveAsFile(filePath, context, fileFinder);
                }
            }
            else
            {
                DialogResult dr = MessageBox.Show(
						Resources.Strings.JulietApplicationStrings.SaveReadOnlyFile,
						Resources.Strings.JulietApplicationStrings.MessageBoxTitleBar,
						MessageBoxButtons.OKCancel);

                string filename ;
                // Declining the prompt or cancelling the dialog returns false without saving.
                if (dr != DialogResult.OK || (filename = this.SelectFileToSavePanel()) == string.Empty)
                {
                    return false;
                }
                else
                {
                    this.m_EventFiringManager.UpdateStatusBar(Resources.Strings.ConstantStrings.SavingStatusBarMessage);
                    this.m_EventFiringManager.ChangeMouseCursor(Cursors.WaitCursor);

                    this.PerformSaveAsFile(filename, context, fileFinder);
                }
            }

            // Mass write access starts after every successful save, and nothing shown here ends
            // it.
            if (fileFinder != null)
            {
                fileFinder.Folder.StartMassAccessForWriting();
            }

            // Returns false if the save hit an I/O or permission error that PerformSaveAsFile
            // handled.
            return !this.m_SaveAsFailed;
        }

        /// <summary>
        /// Common save file operation used by both save and save as
        /// </summary>
        /// <param name="context">the knowledge object context to be saved</param>
        /// <param name="fileFinder">the filefinder instance to be used</param>
        private void PerformSaveFile(RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext context, 
			RallaLia.PKM.Framework.FileManagement.FileFinder fileFinder)
        {
            Diagnostics.Precondition.Check(context != null, "SaveFile: context cannot be null.");
			((RallaLia.PKM.Framework.ObjectManagement.KnowledgeObjectContext)context).AboutInformation.IsEvalVersion = this.m_IsEvalutionProducer;
			try
			{
				// The evaluation flag is stamped only while saving, and the finally block always
				// clears it.
				this.m_FileManager.ReleaseSaveResources();

				// Store the current culture and use a consistant culture for file IO.
				CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
				System.Threading.Thread.CurrentThread.CurrentCulture =
					new CultureInfo("en-US", false);

				// Call Save 3KO File
				if (fileFinder != null)
				{
					this.m_FileManager.Save3KOFile(context, fileFinder);
				}
				else
				{
					this.m_FileManager.Save3KOFile(context);
				}
				// The culture is restored only if the save completes.
				System.Threading.Thread.CurrentThread.CurrentCulture = ci;

				// Send out context modified event forcing the dirty flag.
				this.m_EventFiringManager.ContextModified(context, false);

			}
			finally
			{
				((RallaLia.PKM.Framework.ObjectManagement.KnowledgeObjectContext)context).AboutInformation.IsEvalVersion = false;
			}
        }

        /// <summary>
        ///	Common save as file operation used by both save and save as
        /// </summary>
        /// <param name="destinationFileName">
        /// Represents the name of the file where the <paramref name="context"/> to be saved.
        /// </param>
        /// <param name="context">
        ///	<see cref="RallaLia.PKM.Framework.ObjectManagement.IKnowledgeObjectContext"/> object that has to be saved
        /// </param>
        /// <param name="fileFinder">
        /// The fileFinder instance that will be used for the save
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the string <paramref name="destinationFileName"/> is null or empty.
        /// Thrown if the string <paramref name="context"/> is null.
        /// </exception > 
        /// <exception cref="System.ArgumentNullException">
        /// Thrown if the string <paramref name="destinationFileName"/> is not a valid string.
        /// </exception > 
        /// <exception cref="System.UnauthorizedAccessException">
        /// Thrown if the file <paramref name="destinationFileName"/> is fails the file access criteria.
        /// </exception > 
        private void PerformSaveAsFile(string destinationFileName, 
            RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext context, 
			RallaLia.PKM.Framework.FileManagement.FileFinder fileFinder)
        {
            // The destination path must not be null or empty, and the context must not be null.
            Diagnostics.Precondition.Check(!string.IsNullOrEmpty(destinationFileName), "SaveFile: " + destinationFileName + " is not a valid string.");
            Diagnostics.Precondition.Check(context != null, "SaveFile: context cannot be null.");

            try
            {
                // Check if it is a actual save "as" instead of "save".
                if (!this.OriginalFilePath.Equals(destinationFileName))
                {
					// The path is updated before saving so that the data goes to the new file; the
					// lock then moves to the new file.
					m_FileManager.UpdateOriginalFilePath(destinationFileName);
					context.KnowledgeObject.KnowledgeObjectFilePath = destinationFileName;
					
                    this.PerformSaveFile(context, fileFinder);

                    // As it's save as, first of all unlock old file, and then lock the newly saved file
                    this.Unlock3KOFile();
                    this.Lock3KOFile(destinationFileName);

                    // Update Root Hierarchy Node's name. The Parts tree does not show it: its root reads the
                    // model name of the file's properties (AboutInformation.ModelName), which Save As keeps.
                    this.m_Workspace.KnowledgeObjectContext.ActiveConfiguration.
                        HierarchyDataManager.HierarchyRoot.Name = Path.GetFileName(OriginalFilePath);

                    // Send out context modified event forcing the dirty flag.
                    this.m_EventFiringManager.ContextModified(context, false);

                    // Raise FilePathChanged() event
                    this.FilePathChanged(this, new FilePathChangedEventArguments(this.OriginalFilePath));

                    this.m_Workspace.KnowledgeObjectContext.KnowledgeObject.KnowledgeObjectOriginalLocation =
                        this.OriginalFilePath;
                }
                else
                {
                    // With the same path, the save runs with a null file finder and takes the
                    // single-argument Save3KOFile.
                    this.PerformSaveFile(context, null);
                }

            }
            catch (System.IO.IOException ioe)
            {
                this.m_SaveAsFailed = true;
                ErrorManager.HandleError(
					Resources.Strings.ErrorMessages.FileSaveError, ioe);
            }
            catch (System.UnauthorizedAccessException)
            {
                this.m_SaveAsFailed = true;
                // User does not have rights to save here.
                DisplayMessage(Resources.Strings.ErrorMessages.FileSaveNoPermission);
            }
        } // Perform Save As File

        #region Constraint Visuals

        /// <summary>
        /// Updates constraint tolerance visuals if the selection allows it
        /// </summary>
        /// <param name="steps">the selected steps</param>
        private void UpdateConstraintToleranceVisuals(IList<RallaLia.Extensibility.KnowledgeObject.Tasks.ITaskStep> steps)
        {
            Diagnostics.Precondition.ArgumentNotNull(steps, "steps");

            // Use only the first selected step
            if (steps.Count != 1)
            {
                return;
            }

            // Try to get a constraint step from the currently selected task step
            RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints.ConstraintStep step =
                steps[0] as RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints.ConstraintStep;
            if (step == null)
            {
                return;
            }

            // The display is locked during the tolerance updates and always unlocked in the
            // finally block.
            this.m_EventFiringManager.LockDisplay();

            try
            {
                // Locate the tolerance visuals for selected constraints and ask them to update tolerance
                // visuals according to the selected step's constraint data
                foreach (KeyValuePair<RallaLia.Extensibility.KnowledgeObject.Constraint.IConstraint,
                    RallaLia.Extensibility.KnowledgeObject.Tasks.IConstraintActionData> keyValuePair in
                    step.ConstraintData)
                {
                    if (keyValuePair.Key is RallaLia.Extensibility.KnowledgeObject.Constraint.IPhysicalConstraint)
                    {
                        // Only physical constraints get tolerance visuals; their action data must
                        // be PhysicalConstraintActionData.
                        Workspace.GetConstraintVisuals(keyValuePair.Key).SetTolerance(
                            (RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints.PhysicalConstraintActionData)keyValuePair.Value);
                    }
                }
            }
            finally
            {
                this.m_EventFiringManager.UnlockDisplay();
            }
        }

        #endregion Constraint Visuals

        /// <summary>
        /// Raises the event indicating that the context has been modified.
        /// </summary>
        private void ContextModified()
        {
            EventHub eventHub = EventHubController.Instance[base.EventHubKey];

            if (eventHub != null)
            {
                // true marks the context as changed, the opposite of the false sent after a save.
                eventHub.Events[typeof(ContextModified)].Invoke(
                    this, new ContextModified.Arguments(
                              new ContextModified.Arguments.Values(
                                  this.Workspace.KnowledgeObjectContext, true)));
            }
        }
		#endregion
    }
} // end of namespace
