/*
 * Manages the loaders that bring in a knowledge object file's data, driven by events on the hub
 * named by the manager's key. OpenFile raises Open3KOFile. This manager also listens for that
 * event, records the requested location and raises Opening3KOFile, and on that second event it
 * disposes any existing loaders and builds a fresh set of nine, each given the same hub key and
 * the parent mobilizer's context. Event registration and unregistration are passed on to seven of
 * those loaders when they exist. ReleaseLoadResources, called from OpenFile, the Opening3KOFile
 * handler and Dispose, is the one place loaders are torn down.
 */
using System.Globalization;
using System.Threading;

using RallaLia.PKM.AssemblyManagement;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Framework.ObjectManagement.CameraManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.LabelManagement;
using RallaLia.PKM.Framework.ObjectManagement.LinkManagement;
using RallaLia.PKM.Framework.ObjectManagement.StartUpManagement;
using RallaLia.PKM.Framework.ObjectManagement.TaskManagement;

namespace RallaLia.PKM.Mobilizer {
    /// <summary>
    /// File management class of Knowledge Object
    /// </summary>
    /// <remarks>
    /// 	<pre>
    /// 	Usage Principles: The class in Knowledge Object which is responsible for loading what ever
    /// 	data it is configured to load for a particular Knowledge Object
    /// 	</pre>
    /// </remarks>
    internal class KOFileManager : SimpleEventAwareBase {
        #region Constructors

        /// <summary>
        /// Creates a new instance of the KOFileManager class.
        /// </summary>
        /// <param name="eventHubKey"></param>	
        public KOFileManager(object eventHubKey, Mobilizer parentMobilizer) {
            // Both arguments are required: the key selects the hub every event goes through, and
            // the parent supplies the context handed to each loader when a file is opened.
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
            Precondition.ArgumentNotNull(parentMobilizer, "parentMobilizer");

            // The context is read from the parent each time Opening3KOFile is handled, so loaders
            // get the context current at that moment rather than at construction.
            this.parentMobilizer = parentMobilizer;

            // No loaders exist yet at this point, so of the chained registrations only the base
            // call does anything here.
            RegisterForEventNotification(eventHubKey);
        }

        #endregion Constructors

        #region Class Methods

        /// <summary>
        /// Register object for event notification.
        /// </summary>
        /// <param name="eventHubKey"></param>
        public override void RegisterForEventNotification(object eventHubKey) {
            // Registers this manager, then forwards the same key to each loader that currently
            // exists; the startup and task loaders are not part of this chaining. Null loaders are
            // skipped, so calling this before any file is opened only registers the manager
            // itself.
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

            // Call base class
            base.RegisterForEventNotification(eventHubKey);

            // Enable event chaining.
            if (m_ConfigurationDataLoader != null)
                m_ConfigurationDataLoader.RegisterForEventNotification(eventHubKey);

            // Enable event chaining.
            if (m_HierarchyDataLoader != null)
                m_HierarchyDataLoader.RegisterForEventNotification(eventHubKey);

            // Enable event chaining.
            if (m_LabelDataLoader != null)
                m_LabelDataLoader.RegisterForEventNotification(eventHubKey);

            // Enable event chaining.
            if (m_LinkDataLoader != null)
                m_LinkDataLoader.RegisterForEventNotification(eventHubKey);

            // Enable event chaining.
            if (m_SceneModelsLoader != null)
                m_SceneModelsLoader.RegisterForEventNotification(eventHubKey);

            // Enable event chaining.
            if (m_CalloutDataLoader != null)
                m_CalloutDataLoader.RegisterForEventNotification(eventHubKey);

            // Enable event chaining.
            if (m_CameraDataLoader != null)
                m_CameraDataLoader.RegisterForEventNotification(eventHubKey);
        }

        /// <summary>
        /// Called to unregister for event notification
        /// </summary>
        public override void UnregisterForEventNotification(object eventHubKey) {
            // Mirrors RegisterForEventNotification: the base call comes first, then the same seven
            // loaders when present; the startup and task loaders are left alone.
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");

            // Call base class
            base.UnregisterForEventNotification(eventHubKey);

            // Disable event chaining.
            if (m_ConfigurationDataLoader != null)
                m_ConfigurationDataLoader.UnregisterForEventNotification(eventHubKey);

            // Disable event chaining.
            if (m_HierarchyDataLoader != null)
                m_HierarchyDataLoader.UnregisterForEventNotification(eventHubKey);

            // Disable event chaining.
            if (m_LabelDataLoader != null)
                m_LabelDataLoader.UnregisterForEventNotification(eventHubKey);

            // Disable event chaining.
            if (m_LinkDataLoader != null)
                m_LinkDataLoader.UnregisterForEventNotification(eventHubKey);

            // Disable event chaining.
            if (m_SceneModelsLoader != null)
                m_SceneModelsLoader.UnregisterForEventNotification(eventHubKey);

            // Disable event chaining.
            if (m_CalloutDataLoader != null)
                m_CalloutDataLoader.UnregisterForEventNotification(eventHubKey);

            // Disable event chaining.
            if (m_CameraDataLoader != null)
                m_CameraDataLoader.UnregisterForEventNotification(eventHubKey);
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        public override void Dispose() {
            // Loaders are disposed and cleared before the base teardown, covering all nine,
            // including the two that are not chained for event registration.
            ReleaseLoadResources();
            base.Dispose();
        }

        /// <summary>
        /// Method to initiate the load of a 3KO file.
        /// </summary>
        /// <param name="fileName">File name to open.</param>
        public void OpenFile(string fileName) {
            // A null or empty name fails here, before anything is released, so a bad call leaves
            // the current loaders intact.
            Precondition.Check(fileName != null && fileName != string.Empty, "OpenFile: fileName is not a valid string.");
            Precondition.ObjectNotNull(EventHubKey, "EventHubKey");

            // Drops the loaders of any previously opened file before the open is announced; the
            // Opening3KOFile handler releases again, which does nothing once the fields are null.
            ReleaseLoadResources();

            // The key must map to a live hub; the invariant below fails if the controller returns
            // none.
            EventHub hub = EventHubController.Instance[EventHubKey];

            Invariant.ObjectNotNull(hub, "hub");
            // The current culture is saved so it can be put back once the event returns.
            var prevCul = Thread.CurrentThread.CurrentCulture;
            // While the event is raised, culture-sensitive parsing and formatting on this thread
            // follow fixed en-US rules, with user overrides turned off by the false argument; for
            // example "1.5" reads as one and a half even where the user's culture uses a comma as
            // decimal separator.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US", false);
            Open3KOFile.Arguments args = new Open3KOFile.Arguments(new Open3KOFile.Arguments.Values(fileName));
            // Handled in this class by Open3KOFileHandler, which raises Opening3KOFile in turn.
            hub.Events[typeof(Open3KOFile)].Invoke(this, args);
            Thread.CurrentThread.CurrentCulture = prevCul;
        }

        #endregion Class Methods

        #region Class Overrides

        /// <summary>
        /// Method to register events.
        /// </summary>
        /// <param name="eventHub"></param>
        protected override void OnRegisterEvents(EventHub eventHub) {
            // Listens for both steps of the open chain on the given hub: Open3KOFile leads to
            // Opening3KOFile, which builds the loaders.
            Precondition.ArgumentNotNull(eventHub, "eventHub");

            base.OnRegisterEvents(eventHub);

            eventHub.RegisterAsListenerForEvent(typeof(Open3KOFile), new Open3KOFile.Delegate(Open3KOFileHandler));
            eventHub.RegisterAsListenerForEvent(typeof(Opening3KOFile), new Opening3KOFile.Delegate(Opening3KOFileHandler));
        }

        /// <summary>
        /// Method to un-register events.
        /// </summary>
        /// <param name="eventHub"></param>
        protected override void OnUnregisterEvents(EventHub eventHub) {
            // Removes the two listeners using freshly made delegates over the same methods and
            // instance, which compare equal to the ones registered.
            base.OnUnregisterEvents(eventHub);

            eventHub.UnRegisterAsListenerForEvent(typeof(Open3KOFile), new Open3KOFile.Delegate(Open3KOFileHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(Opening3KOFile), new Opening3KOFile.Delegate(Opening3KOFileHandler));
        }

        #endregion Class Overrides

        /// <summary>
        /// Raises LoadConfiguration for one configuration. The ID must not be the empty GUID, the
        /// location must be non-empty, and the description may be empty but not null.
        /// </summary>
        private void StartLoadingConfiguration(System.Guid configurationID, string sourceModelLocation, string configurationDescription) {
            Precondition.Check(configurationID != System.Guid.Empty, "StartLoadingConfiguration: configurationName is not valid.");
            Precondition.Check(sourceModelLocation != null && sourceModelLocation != string.Empty, "StartLoadingConfiguration: sourceModelLocation is not valid.");
            Precondition.ArgumentNotNull(configurationDescription, "configurationDescription");
            Precondition.ObjectNotNull(EventHubKey, "EventHubKey");

            EventHub hub = EventHubController.Instance[EventHubKey];

            Invariant.ObjectNotNull(hub, "hub");

            LoadConfiguration.Arguments.Values values = new LoadConfiguration.Arguments.Values(configurationID, sourceModelLocation, configurationDescription);
            LoadConfiguration.Arguments args = new LoadConfiguration.Arguments(values);
            hub.Events[typeof(LoadConfiguration)].Invoke(this, args);
        }

        /// <summary>
        /// First step after OpenFile: remembers the requested location in m_CurrentOpenedFile and
        /// re-announces it as Opening3KOFile on the same hub, with false as the second value.
        /// </summary>
        private void Open3KOFileHandler(object Sender, Open3KOFile.Arguments open3KOFileArgs) {
            Precondition.ArgumentNotNull(open3KOFileArgs, "open3KOFileArgs");
            Precondition.ObjectNotNull(EventHubKey, "EventHubKey");

            m_CurrentOpenedFile = open3KOFileArgs.ValueObject.Desired3KOFileLocation;

            EventHub hub = EventHubController.Instance[EventHubKey];
            Invariant.ObjectNotNull(hub, "hub");

            Opening3KOFile.Arguments.Values values = new Opening3KOFile.Arguments.Values(m_CurrentOpenedFile, false);
            Opening3KOFile.Arguments args = new Opening3KOFile.Arguments(values);

            hub.Events[typeof(Opening3KOFile)].Invoke(this, args);
        }

        /// <summary>
        /// Second step: builds a complete new set of loaders for the file being opened.
        /// </summary>
        private void Opening3KOFileHandler(object sender, Opening3KOFile.Arguments opening3KOFileArguments) {
            Precondition.ArgumentNotNull(opening3KOFileArguments, "opening3KOFileArguments");
            Precondition.ObjectNotNull(parentMobilizer, "m_ParentMobilizer");
            Precondition.ObjectNotNull(EventHubKey, "EventHubKey");

            var context = this.parentMobilizer.KnowledgeObjectContext;
            Invariant.ObjectNotNull(context, "knowledgeObjectContext");

            // Any loaders that still exist are disposed before they are replaced. All loaders share
            // the manager's hub key and this context.
            ReleaseLoadResources();
            m_ConfigurationDataLoader = new ConfigurationDataLoader(EventHubKey, context);
            m_HierarchyDataLoader = new HierarchyDataLoader(EventHubKey, context);
            m_LinkDataLoader = new LinkDataLoader(EventHubKey, context);
            m_LabelDataLoader = new LabelDataLoader(EventHubKey, context);
            m_SceneModelsLoader = new SceneModelsLoader(EventHubKey, context);
            m_CalloutDataLoader = new CalloutDataLoader(EventHubKey, context);
            m_CameraDataLoader = new CameraDataLoader(EventHubKey, context);

            // These two are created with the others but are not among the loaders chained in
            // RegisterForEventNotification and UnregisterForEventNotification.
            m_StartUpDataLoader = new StartUpDataLoader(EventHubKey, context);
            m_TaskLoader = new TaskDataLoader(EventHubKey, context);
        }

        /// <summary>
        /// Disposes each loader that exists and sets its field to null, so a second call does
        /// nothing and the register and unregister chaining skips them afterwards. Being internal,
        /// it lets other classes in the assembly release loaders without disposing the manager.
        /// </summary>
        internal void ReleaseLoadResources() {
            if (m_ConfigurationDataLoader != null) {
                m_ConfigurationDataLoader.Dispose();
                m_ConfigurationDataLoader = null;
            }

            if (m_HierarchyDataLoader != null) {
                m_HierarchyDataLoader.Dispose();
                m_HierarchyDataLoader = null;
            }

            if (m_LinkDataLoader != null) {
                m_LinkDataLoader.Dispose();
                m_LinkDataLoader = null;
            }

            if (m_LabelDataLoader != null) {
                m_LabelDataLoader.Dispose();
                m_LabelDataLoader = null;
            }

            if (m_SceneModelsLoader != null) {
                m_SceneModelsLoader.Dispose();
                m_SceneModelsLoader = null;
            }

            if (m_CalloutDataLoader != null) {
                m_CalloutDataLoader.Dispose();
                m_CalloutDataLoader = null;
            }

            if (m_CameraDataLoader != null) {
                m_CameraDataLoader.Dispose();
                m_CameraDataLoader = null;
            }

            if (m_StartUpDataLoader != null) {
                m_StartUpDataLoader.Dispose();
                m_StartUpDataLoader = null;
            }

            if (m_TaskLoader != null) {
                m_TaskLoader.Dispose();
                m_TaskLoader = null;
            }
        }

        /// <summary>
        /// Raises the framework LoadSceneModels event with the location and context. The event type
        /// is named in full because inside this class the bare name LoadSceneModels refers to this
        /// method.
        /// </summary>
        private void LoadSceneModels(string sourceModelLocation, KnowledgeObjectContext context) {
            Precondition.Check(sourceModelLocation != null && sourceModelLocation != string.Empty, "LoadSceneModels: sourceModelLocation is not valid.");
            Precondition.Check(context != null, "LoadSceneModels: context cannot be null.");
            Precondition.ObjectNotNull(EventHubKey, "EventHubKey");

            EventHub hub = EventHubController.Instance[EventHubKey];

            Invariant.ObjectNotNull(hub, "hub");

            RallaLia.PKM.Framework.Events.LoadSceneModels.Arguments.Values values = new RallaLia.PKM.Framework.Events.LoadSceneModels.Arguments.Values(sourceModelLocation, context);
            RallaLia.PKM.Framework.Events.LoadSceneModels.Arguments args = new RallaLia.PKM.Framework.Events.LoadSceneModels.Arguments(values);

            hub.Events[typeof(RallaLia.PKM.Framework.Events.LoadSceneModels)].Invoke(this, args);
        }

        /// <summary>
        /// Empty until the first Open3KOFile is handled; after that it holds the latest requested
        /// location.
        /// </summary>
        private string m_CurrentOpenedFile = string.Empty;

        /// <summary>
        /// Each loader field is null until Opening3KOFile is handled, and null again after
        /// ReleaseLoadResources.
        /// </summary>
        private ConfigurationDataLoader m_ConfigurationDataLoader;
        private HierarchyDataLoader m_HierarchyDataLoader;
        private LabelDataLoader m_LabelDataLoader;
        private LinkDataLoader m_LinkDataLoader;
        private SceneModelsLoader m_SceneModelsLoader;
        private TaskDataLoader m_TaskLoader;
        private StartUpDataLoader m_StartUpDataLoader;

        private CalloutDataLoader m_CalloutDataLoader;
        private CameraDataLoader m_CameraDataLoader;

        /// <summary>
        /// Set once in the constructor, where it is checked for null; it is the source of the
        /// context given to the loaders.
        /// </summary>
        private Mobilizer parentMobilizer;
    }
}
