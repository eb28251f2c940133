/*
 * Keeps the tasks of one knowledge object context: it creates, removes and looks up tasks, and
 * keeps their step data in line with hierarchy, constraint, callout and animation changes that
 * arrive as event-hub events. The constructor fills per-type dictionaries of action and step
 * plugins (loaders, savers, players) and a list of step creators from the host's plugin loader.
 * OnRegisterEvents listens only for configuration loads and node-child changes. Each
 * ConfigurationLoaded then adds the part-deletion, constraint and callout listeners, so those
 * handlers run only after a configuration has loaded. Each change made through this class raises
 * ContextModified and RefreshUserInterface on the hub found by EventHubKey.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace RallaLia.PKM.Framework.ObjectManagement.TaskManagement
{
    using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.Extensibility.KnowledgeObject.Configuration;
    using RallaLia.Extensibility.KnowledgeObject.Constraint;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
    using RallaLia.Extensibility.KnowledgeObject.Tasks;
    using RallaLia.Extensibility.Plugins;
    using RallaLia.Extensibility.Plugins.Tasks;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Events;
    using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
    using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints;
    using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
    using RallaLia.PKM.Framework.Resources.Strings;

    using ContextModifiedEvent = RallaLia.PKM.Framework.Events.ContextModified;
    using LockDisplayEvent = RallaLia.PKM.Framework.Events.LockDisplay;
    using PartsDeletedEvent = RallaLia.PKM.Framework.Events.PartsDeleted;
    using RefreshUserInterfaceEvent = RallaLia.PKM.Framework.Events.RefreshUserInterface;
    using ResumeHandlingEvent = RallaLia.PKM.Framework.Events.ResumeHandling;
    using SuspendHandlingEvent = RallaLia.PKM.Framework.Events.SuspendHandling;
    using UnlockDisplayEvent = RallaLia.PKM.Framework.Events.UnlockDisplay;

    /// <summary>
    /// The TaskDataManager class represents the instance of the data manager object responsible for managing
    /// the tasks in a particular knowledge object context.
    /// </summary>
    public class TaskDataManager : BaseDataManager, ITaskDataManager
    {
        #region Xml schema and data reference constants

        /// <summary>
        /// Specifies the data reference type for task objects.
        /// </summary>
        public const string DataReferenceType = "task";

        /// <summary>
        /// Defines the Xml schema name and location.
        /// </summary>
        public static readonly string SchemaLocation = "RallaLia.PKM.Framework.Resources.Schemas.Task.tasks.xsd";

        /// <summary>
        /// Defines the Xml schema in use associated with the snapshot cache of assembly administrations.
        /// </summary>
        public static readonly string SnapshotCacheSchema = "RallaLia.PKM.Framework.Resources.Schemas.SnapshotCache.snapshotCache.xsd";

        /// <summary>
        /// Defines the image folder for all task images.
        /// </summary>                          
        static readonly string ImageFolderName = "taskimages\\";

        /// <summary>        
        /// Declares the xml root element name for tasks .xml file        
        /// </summary>
        public const string TASK_XML_NAME = "tasks";

        #endregion

        #region Xml document version constants

        /// <summary>
        /// Defines the incremental changed Xml document version.
        /// </summary>
        private static readonly Version Version1_1 = new Version("1.1");

        /// <summary>
        /// defines the version that tasks will be writing as Advanced Tasks
        /// </summary>
        private static readonly Version VersionToStartUsingAdvancedTask = new Version("4.0");

        /// <summary>
        /// Defines the incremental changed Xml document version.
        /// </summary>
        private static readonly Version Version4_0 = new Version("4.0");

        #endregion

        #region Xml task transformation constants

        /// <summary>
        /// Defines the task data manager transform stylesheet referring to xml version 1.1.
        /// </summary>
        private const string TaskTransformStylesheet1_1 = "RallaLia.PKM.Framework.Resources.Schemas.Task.tasks.xslt";

        /// <summary>
        /// Defines the task data manager transform stylesheet referring to xml version 4.0.
        /// </summary>
        private static readonly string TaskTransformStylesheet4_0 = "RallaLia.PKM.Framework.Resources.Schemas.Task.tasks40.xslt";

        #endregion

        #region Default name constants

        /// <summary>
        /// Specifies the starting string for every task
        /// </summary>
        private static readonly string TaskNameBase = "Task";

        /// <summary>
        /// Specifies the first task created in the task data manager
        /// </summary>
        private static readonly string DefaultFirstTaskName = "Task 1";

        /// <summary>
        /// Specifies a space character.
        /// </summary>
        static readonly string Space = " ";

        #endregion

        #region Fields declaration

        /// <summary>
        /// Task collection under the task data manager.
        /// </summary>
        private ITaskCollection m_TaskCollection;

        /// <summary>
        /// Action loaders keyed by the ActionType each plugin reports; DiscoverPlugins keeps the
        /// first plugin found for a type.
        /// </summary>
        private IDictionary<string, ITaskActionLoader> m_ActionLoaders = new Dictionary<string, ITaskActionLoader>();

        /// <summary>
        /// Action savers keyed by ActionType, filled the same way as the loaders.
        /// </summary>
        private IDictionary<string, ITaskActionSaver> m_ActionSavers = new Dictionary<string, ITaskActionSaver>();

        /// <summary>
        /// Action players keyed by ActionType, filled the same way as the loaders.
        /// </summary>
        private IDictionary<string, ITaskActionPlayer> m_ActionPlayers = new Dictionary<string, ITaskActionPlayer>();

        /// <summary>
        /// Step loaders keyed by the StepType each plugin reports.
        /// </summary>
        private IDictionary<string, ITaskStepLoader> m_StepLoaders = new Dictionary<string, ITaskStepLoader>();

        /// <summary>
        /// Step savers keyed by StepType.
        /// </summary>
        private IDictionary<string, ITaskStepSaver> m_StepSavers = new Dictionary<string, ITaskStepSaver>();

        /// <summary>
        /// Step creators are kept in discovery order with no key, so every discovered creator is
        /// activated, initialized and stored.
        /// </summary>
        private List<ITaskStepCreator> m_StepCreators = new List<ITaskStepCreator>();

        /// <summary>
        /// Set to false by the first ConfigurationLoaded, so the ItemChanged handler is attached
        /// only once.
        /// </summary>
        private bool m_IsFirstLoad = true;

        #endregion

        #region Constructors & destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskDataManager"/> class using the given event hub key 
        /// and knowledge object context.
        /// </summary>
        /// <param name="eventHubKey">
        /// The instance of the object that serves as the event hub identifier.
        /// </param>
        /// <param name="context">
        /// The reference to the knowledge object context the new data manager belongs to.
        /// </param>
        public TaskDataManager(object eventHubKey, IKnowledgeObjectContext context) : base(eventHubKey, context)
        {
            // The collection starts empty and SaveLoadedData can later replace it with a loaded
            // one.
            this.m_TaskCollection = new TaskCollection();

            // Plugin discovery runs in the constructor, so the context passed to the base must
            // already be a KnowledgeObjectContext with a host, or construction fails its
            // preconditions.
            this.DiscoverPlugins();
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Maps an activated plugin to the key it is stored under in its dictionary, such as its
        /// action type or step type.
        /// </summary>
        private delegate TKey GetPluginKey<out TKey, in TPlugin>(TPlugin plugin) where TPlugin : IPlugin;

        #endregion

        #region Public methods

        /// <summary>
        /// Creates a task instance with a generated name that is not yet in use.
        /// </summary>
        /// <returns>
        /// A task instance.
        /// </returns>
        public ITask CreateTask()
        {
            // The new Task is built against this context, so the method refuses to run without
            // one.
            Precondition.ObjectNotNull(this.m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

            // Set the initial string for the new task.
            var topName = TaskDataManager.TaskNameBase;
            // Counter for the numeric suffix. The first pass of the loop yields "Task 1" again, so
            // with "Task 1" and "Task 2" taken the loop tries "Task 1", then "Task 2", then
            // settles on "Task 3".
            var counter = 0;

            // Declare the item to be added.
            var name = TaskDataManager.DefaultFirstTaskName;

            // Names are checked against the collection one by one, so the result is the lowest
            // free number from 1 upward, and a gap left by a removed task is reused.
            while (this.m_TaskCollection.Contains(name))
            {
                name = topName + TaskDataManager.Space + Convert.ToString(++counter);
            }

            var newTask = new Task(this.m_KnowledgeObjectContext, name);
            this.m_TaskCollection.Add(newTask);

            // Adding a task marks the context modified and refreshes the UI through the event hub.
            this.MakeContextDirty();

            return newTask;
        }

        /// <summary>
        /// Removes the task instance from the task collection.
        /// </summary>
        /// <param name="task">
        /// The task instance to be removed from the collection.
        /// </param>
        public void RemoveTask(ITask task)
        {
            // A null task fails here, before the collection or the context is touched.
            Precondition.ArgumentNotNull(task, TaskDataManager.DataReferenceType);
            Precondition.ObjectNotNull(this.m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

            // Removal goes straight to the collection, and the context is marked dirty whether or
            // not the task was in it.
            this.m_TaskCollection.Remove(task);

            this.MakeContextDirty();
        }

        /// <summary>
        /// Clears the task collection.
        /// </summary>
        public void Clear()
        {
            // Iterate through all the items in the collection.
            for (var i = this.m_TaskCollection.Count - 1; i >= 0; i--)
            {
                // Values must be an ArrayList at runtime for this cast to work. Walking from the
                // end keeps the remaining indices valid as items are removed.
                var task = (Task)((ArrayList)this.m_TaskCollection.Values)[i];

                this.m_TaskCollection.Remove(task);

                // The dirty and refresh events fire once per removed task, so an empty collection
                // raises none.
                this.MakeContextDirty();
            }
        }

        /// <summary>
        /// Gets the task instance in the collection using the specified task ID.
        /// </summary>
        /// <param name="taskId">
        /// The string value that identifies the task to be retrieved.
        /// </param>
        /// <returns>
        /// The <see cref="ITask"/> if the task key exists in the collection; otherwise a null value.
        /// </returns>
        public ITask GetTask(string taskId)
        {
            // The loop does not stop at a match. If several tasks share an ID, the last one in
            // enumeration order is returned, and null is returned if none match.
            Task taskToReturn = null;

            // Iterate through the collection checking for the task to be retrieved.
            foreach (Task task in this.m_TaskCollection)
            {
                if (task.ID == taskId)
                {
                    taskToReturn = task;
                }
            }

            return taskToReturn;
        }

        /// <summary>
        /// Clears the task data from the data manager releasing its resources.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "m_StepCreators", Justification = "It's disposed.")]
        public override void Dispose()
        {
            // Each resource is null-checked before release and its field set to null afterward, so
            // a second Dispose skips the parts already released.
            if (this.m_TaskCollection != null)
            {
                this.m_TaskCollection.Dispose();
                this.m_TaskCollection = null;
            }

            // Every plugin instance in each dictionary is disposed before the dictionary is
            // cleared and the field is set to null.
            DisposeDictionaryAndValues(this.m_ActionPlayers);
            this.m_ActionPlayers = null;

            DisposeDictionaryAndValues(this.m_ActionLoaders);
            this.m_ActionLoaders = null;

            DisposeDictionaryAndValues(this.m_ActionSavers);
            this.m_ActionSavers = null;

            DisposeDictionaryAndValues(this.m_StepLoaders);
            this.m_StepLoaders = null;

            DisposeDictionaryAndValues(this.m_StepSavers);
            this.m_StepSavers = null;

            if (this.m_StepCreators != null)
            {
                // Step creators live in a list rather than a dictionary, so they are disposed one
                // by one here.
                foreach (var stepCreator in this.m_StepCreators)
                {
                    stepCreator.Dispose();
                }

                this.m_StepCreators.Clear();
                this.m_StepCreators = null;
            }

            // The base class is released last, after all task data and plugins owned here.
            base.Dispose();
        }

        /// <inheritdoc />
        /// <summary>
        /// Examines all task steps in all tasks and checks to see if the step references an animation.
        /// If the steps uses the animation is added to the list.
        /// </summary>
        /// <param name="animationId">The guid of the animation being removed.</param>
        /// <returns>A list of strings containing the names of the task and step using the animation.</returns>
        public List<string> RetrieveTaskStepsWithAnimationInUse(string animationId)
        {
            Precondition.ArgumentNotNull(animationId, nameof(animationId));
            Precondition.ArgumentNotEmpty(animationId, nameof(animationId));
            // The task collection is gone after Dispose, so calling this on a disposed manager
            // fails here.
            Invariant.ObjectNotNull(this.m_TaskCollection, nameof(this.m_TaskCollection));

            var inUseList = new List<string>();
            foreach (ITask task in this.m_TaskCollection)
            {
                // An index loop is used so the step's position can be reported.
                for (var i = 0; i < task.StepList.Count; i++)
                {
                    var taskStep = task.StepList[i];

                    foreach (var actionWithAnimation in taskStep.EnumerateTaskActions<ITaskActionWithAnimation>())
                    {
                        if (actionWithAnimation.AnimationID == animationId)
                        {
                            // The reported step number is one-based: the first step, at index 0,
                            // is written as 1.
                            inUseList.Add(string.Format(StringsResources.AnimationInUseTaskStepFormat,
                                                        task.Name,
                                                        i + 1));
                            // One matching action is enough to list a step, so a step appears at
                            // most once. A task with two matching steps gives two entries.
                            break;
                        }
                    }
                }
            }

            return inUseList;
        }

        /// <inheritdoc />
        /// <summary>
        /// Replaces any animation behaviours which use the animation ID with no behaviour
        /// </summary>
        /// <param name="animationID">The string guid of the animation ID being removed</param>
        public void RemoveAnimationFromTask(string animationID)
        {
            Precondition.ArgumentNotNull(animationID, nameof(animationID));
            Precondition.ArgumentNotEmpty(animationID, nameof(animationID));
            Invariant.ObjectNotNull(this.m_TaskCollection, nameof(this.m_TaskCollection));

            // The visitor is built lazily on the first task, so an empty collection never creates
            // it. One instance is then shared by all tasks.
            VisitAndReplaceTaskAction<ITaskActionWithAnimation> replaceUsingAnimationID = null;
            
            foreach (ITask task in this.m_TaskCollection)
            {
                if (replaceUsingAnimationID == null)
                {
                    // Yields null in place of an action when RemoveAnyMatchingAnimation reports
                    // that it used this animation and has no other behaviour left; otherwise the
                    // same action is kept.
                    ITaskAction RemoveMatchingAnimationFromStep(ITaskActionWithAnimation action)
                    {
                        return RemoveAnyMatchingAnimation(action, animationID) ? null : action;
                    }

                    replaceUsingAnimationID = new VisitAndReplaceTaskAction<ITaskActionWithAnimation>(RemoveMatchingAnimationFromStep);
                }

                // Each task visits its own actions and takes whatever the delegate returns as the
                // action's replacement.
                task.AcceptAndReplace(replaceUsingAnimationID);
            }
        }

        /// <summary>
        /// Returns the image folder beside a task XML file, e.g. "C:\data\tasks.xml" gives
        /// "C:\data\taskimages\". The ending separator comes from ImageFolderName.
        /// </summary>
        internal static string TaskXmlPathToImageDirectory(string filename)
        {
            Precondition.ArgumentNotNull(filename, "filename");
            Precondition.ArgumentNotEmpty(filename, "filename");

            var path = System.IO.Path.GetDirectoryName(filename);
            // GetDirectoryName gives null for a root path such as "C:\", and that case fails here.
            Invariant.ObjectNotNull(path, "path");

            return System.IO.Path.Combine(path, TaskDataManager.ImageFolderName);
        }

        /// <summary>
        /// Returns the names of tasks that use the first constraint, in input order, that any task
        /// uses. With A unused and B used by T1 and T2, the result is T1 and T2, and later
        /// constraints are not checked.
        /// </summary>
        public ICollection<string> RetrieveTasksWithConstraintsInUse(IEnumerable<IConstraint> constraintsToCheck)
        {
            Precondition.ArgumentNotNull(constraintsToCheck, "constraintsToCheck");

            // The map lists, per task, the constraints its steps actually involve; see
            // GetTasksConstraintsMap for which ones count.
            var tasksWithConstraintsMap = this.GetTasksConstraintsMap();
            var tasksWithConstraints = new List<string>();

            foreach (var constraint in constraintsToCheck)
            {
                foreach (var task in tasksWithConstraintsMap)
                {
                    if (task.Value.Contains(constraint))
                    {
                        tasksWithConstraints.Add(task.Key.Name);
                    }
                }

                // The search stops once any constraint has users, so the result never mixes tasks
                // from two constraints. Empty input gives an empty list.
                if (tasksWithConstraints.Count > 0)
                {
                    break;
                }
            }

            return tasksWithConstraints;
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// Takes a loaded task collection from the event, ignoring events for other data reference
        /// types.
        /// </summary>
        protected override void SaveLoadedData(object sender, RallaLia.PKM.Framework.Events.DataReferenceLoaded.Arguments dataReferenceLoadedArgs)
        {
            Precondition.ArgumentNotNull(dataReferenceLoadedArgs, "dataReferenceLoadedArgs");

            var eventValues = dataReferenceLoadedArgs.ValueObject;
            Precondition.ObjectNotNull(eventValues, "valueObject");

            if (eventValues.DataReferenceType != TaskDataManager.DataReferenceType)
            {
                return;
            }
            try
            {
                // The loaded data replaces the whole collection. If it is not a TaskCollection,
                // the old collection stays in place and the cast error is shown in a message box.
                this.m_TaskCollection = (TaskCollection)eventValues.LoadedData;
            }
            catch (InvalidCastException e)
            {
                System.Windows.Forms.MessageBox.Show("TaskManager.FillTaskNodes: " + e.Message);
            }
        }

        /// <summary>
        /// Stores the new data location only when the event comes from this manager's own context
        /// and concerns task data.
        /// </summary>
        protected override void CurrentDataLocationChangedHandler(object sender, RallaLia.PKM.Framework.Events.CurrentDataLocationChanged.Arguments currentDataLocationChangedArgs)
        {
            Precondition.ArgumentNotNull(currentDataLocationChangedArgs, "currentDataLocationChangedArgs");

            var eventValues = currentDataLocationChangedArgs.ValueObject;
            Precondition.ObjectNotNull(eventValues, "valueObject");

            // Check to see if the context caused the event.
            if (this.m_KnowledgeObjectContext != eventValues.Context ||
                eventValues.DataReferenceType != TaskDataManager.DataReferenceType)
            {
                return;
            }

            this.m_CurrentDataLocation = eventValues.CurrentDataLocation;
        }

        /// <summary>
        /// Only two listeners are added here; the part, constraint and callout listeners come from
        /// OnConfigurationLoaded.
        /// </summary>
        protected override void OnRegisterEvents(EventHub eventHub)
        {
            base.OnRegisterEvents(eventHub);

            eventHub.RegisterAsListenerForEvent(typeof(RallaLia.PKM.Framework.Events.ConfigurationLoaded), new RallaLia.PKM.Framework.Events.ConfigurationLoaded.Delegate(this.OnConfigurationLoaded));
            eventHub.RegisterAsListenerForEvent(typeof(RallaLia.PKM.Framework.Events.NodeChildrenModified), new RallaLia.PKM.Framework.Events.NodeChildrenModified.Delegate(this.OnNodeChildModified));
        }

        /// <summary>
        /// All five listeners are removed here, including the three added in OnConfigurationLoaded.
        /// </summary>
        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            base.OnUnregisterEvents(eventHub);

            eventHub.UnRegisterAsListenerForEvent(typeof(RallaLia.PKM.Framework.Events.ConfigurationLoaded), new RallaLia.PKM.Framework.Events.ConfigurationLoaded.Delegate(this.OnConfigurationLoaded));
            eventHub.UnRegisterAsListenerForEvent(typeof(RallaLia.PKM.Framework.Events.NodeChildrenModified), new RallaLia.PKM.Framework.Events.NodeChildrenModified.Delegate(this.OnNodeChildModified));
            eventHub.UnRegisterAsListenerForEvent(typeof(RallaLia.PKM.Framework.Events.PartsDeleted), new RallaLia.PKM.Framework.Events.PartsDeleted.Delegate(this.OnPartsDeleted));
            eventHub.UnRegisterAsListenerForEvent(typeof(RallaLia.PKM.Framework.Events.ConstraintChanged), new RallaLia.PKM.Framework.Events.ConstraintChanged.Delegate(this.OnConstraintChanged));
            eventHub.UnRegisterAsListenerForEvent(typeof(RallaLia.PKM.Framework.Events.CalloutDeleted), new RallaLia.PKM.Framework.Events.CalloutDeleted.Delegate(this.OnCalloutDeleted));
        }

        #endregion

        #region IXsltDataManager overrided methods

        /// <summary>
        /// Builds the upgrade stylesheets a document of the given version needs, oldest first. A
        /// 1.0 document gets the 1.1 sheet and then the 4.0 sheet, a 2.0 document only the 4.0
        /// sheet, and 4.0 or later an empty list.
        /// </summary>
        public static ArrayList PrepareTransformCollections(Version versionToBeLoaded)
        {
            var arrayListToReturn = new ArrayList();

            if (versionToBeLoaded < TaskDataManager.Version1_1)
            {
                // Adding the task data manager transformation within the transform list.
                arrayListToReturn.Add(TaskDataManager.GetTaskStylesheet(TaskDataManager.TaskTransformStylesheet1_1));
            }

            if (versionToBeLoaded < Version4_0)
            {
                // Adding the task data manager transformation within the transform list.
                arrayListToReturn.Add(TaskDataManager.GetTaskStylesheet(TaskDataManager.TaskTransformStylesheet4_0));
            }

            return arrayListToReturn;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Serialized under the element name "taskItem" and hidden from property grids.
        /// </summary>
        [Browsable(false)]
        [XmlElement(ElementName = "taskItem", IsNullable = false)]
        public ITaskCollection Tasks => this.m_TaskCollection;

        /// <summary>
        /// The plugin dictionaries are exposed as they are, so changes made through these
        /// properties alter the manager's own registries.
        /// </summary>
        [Browsable(false)]
        public IDictionary<string, ITaskActionLoader> ActionLoaders => this.m_ActionLoaders;

        [Browsable(false)]
        public IDictionary<string, ITaskActionSaver> ActionSavers => this.m_ActionSavers;

        [Browsable(false)]
        public IDictionary<string, ITaskActionPlayer> ActionPlayers => this.m_ActionPlayers;

        [Browsable(false)]
        public IDictionary<string, ITaskStepLoader> StepLoaders => this.m_StepLoaders;

        [Browsable(false)]
        public IDictionary<string, ITaskStepSaver> StepSavers => this.m_StepSavers;

        [Browsable(false)]
        public IList<ITaskStepCreator> StepCreators => this.m_StepCreators;

        /// <summary>
        /// Excluded from XML serialization; nothing in this class sets or reads it.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public bool IsTaskPlaying { get; set; }

        #endregion

        #region Non-public methods

        /// <summary>
        /// Attached to the collection's ItemChanged event, so any change inside a task marks the
        /// context dirty.
        /// </summary>
        private void OnTaskCollectionItemChanged(object sender, EventArgs unused)
        {
            this.MakeContextDirty();
        }

        /// <summary>
        /// Reads the host from the context and fills each plugin registry from its plugin loader,
        /// keying action plugins by ActionType and step plugins by StepType.
        /// </summary>
        private void DiscoverPlugins()
        {
            Precondition.ObjectNotNull(this.m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
            Precondition.Check(this.m_KnowledgeObjectContext is KnowledgeObjectContext, "Invalid type");

            var host = (this.m_KnowledgeObjectContext as KnowledgeObjectContext).Host;
            Invariant.ObjectNotNull(host, "plugin host");

            var pluginLoader = host.PluginLoader;

            DiscoverPlugins<string, ITaskActionLoader>(host, pluginLoader, this.m_ActionLoaders, plugin => plugin.ActionType);
            DiscoverPlugins<string, ITaskActionSaver>(host, pluginLoader, this.m_ActionSavers, plugin => plugin.ActionType);
            DiscoverPlugins<string, ITaskActionPlayer>(host, pluginLoader, this.m_ActionPlayers, plugin => plugin.ActionType);
            DiscoverPlugins<string, ITaskStepLoader>(host, pluginLoader, this.m_StepLoaders, plugin => plugin.StepType);
            DiscoverPlugins<string, ITaskStepSaver>(host, pluginLoader, this.m_StepSavers, plugin => plugin.StepType);

            // Step creators are not keyed, so each found type is activated, initialized with the
            // host and added, even if it repeats a type.
            foreach (Type plugin in pluginLoader.FindPlugins(typeof(ITaskStepCreator), true))
            {
                var creator = (ITaskStepCreator)pluginLoader.Activate(plugin);
                creator.Initialize(host);
                this.m_StepCreators.Add(creator);
            }
        }

        /// <summary>
        /// Activates each plugin type the loader finds for TPlugin and stores it under the key the
        /// delegate returns. Only the first plugin for a key is initialized and kept; later ones
        /// with the same key are activated but never initialized or stored.
        /// </summary>
        private static void DiscoverPlugins<TKey, TPlugin>(IHost host, IPluginLoader loader, IDictionary<TKey, TPlugin> pluginDictionary, GetPluginKey<TKey, TPlugin> getPluginKey) where TPlugin : IPlugin
        {
            Precondition.ArgumentNotNull(host, nameof(host));
            Precondition.ArgumentNotNull(loader, nameof(loader));
            Precondition.ArgumentNotNull(pluginDictionary, nameof(pluginDictionary));
            Precondition.ArgumentNotNull(getPluginKey, nameof(getPluginKey));

            foreach (Type plugin in loader.FindPlugins(typeof(TPlugin), true))
            {
                var stepLoader = (TPlugin)loader.Activate(plugin);

                var key = getPluginKey(stepLoader);

                if (!pluginDictionary.ContainsKey(key))
                {
                    stepLoader.Initialize(host);
                    pluginDictionary.Add(key, stepLoader);
                }
            }
        }

        /// <summary>
        /// Marks the task as asking it to be saved.
        /// </summary>
        private void MakeContextDirty()
        {
            // With no hub registered under this key, the method returns and no event is raised.
            var currentEventHub = EventHubController.Instance[this.EventHubKey];
            if (currentEventHub == null)
            {
                return;
            }

            // Make the task dirty.
            currentEventHub.Events[typeof(RallaLia.PKM.Framework.Events.ContextModified)].Invoke(this, new RallaLia.PKM.Framework.Events.ContextModified.Arguments(new RallaLia.PKM.Framework.Events.ContextModified.Arguments.Values(this.m_KnowledgeObjectContext, true)));
            // A UI refresh follows every dirty mark so the display shows the change.
            currentEventHub.Events[typeof(RallaLia.PKM.Framework.Events.RefreshUserInterface)].Invoke(this, new RallaLia.PKM.Framework.Events.RefreshUserInterface.Arguments(new RallaLia.PKM.Framework.Events.RefreshUserInterface.Arguments.Values()));
        }

        /// <summary>
        /// Runs on each configuration load. The ItemChanged handler goes on only once, on whichever
        /// collection is current at the first load.
        /// </summary>
        private void OnConfigurationLoaded(object sender, RallaLia.PKM.Framework.Events.ConfigurationLoaded.Arguments usused)
        {
            if (this.m_IsFirstLoad)
            {
                this.m_IsFirstLoad = false;

                this.m_TaskCollection.ItemChanged += OnTaskCollectionItemChanged;
            }

            var currentEventHub = EventHubController.Instance[this.EventHubKey];
            if (currentEventHub != null)
            {
                // These three listeners are registered every time a configuration loads, and
                // OnUnregisterEvents removes them.
                currentEventHub.RegisterAsListenerForEvent(typeof(RallaLia.PKM.Framework.Events.PartsDeleted), new RallaLia.PKM.Framework.Events.PartsDeleted.Delegate(this.OnPartsDeleted));
                currentEventHub.RegisterAsListenerForEvent(typeof(RallaLia.PKM.Framework.Events.ConstraintChanged), new RallaLia.PKM.Framework.Events.ConstraintChanged.Delegate(this.OnConstraintChanged));
                currentEventHub.RegisterAsListenerForEvent(typeof(RallaLia.PKM.Framework.Events.CalloutDeleted), new RallaLia.PKM.Framework.Events.CalloutDeleted.Delegate(this.OnCalloutDeleted));
            }
        }

        /// <summary>
        /// Removes a newly added part from all task data when it is placed under a locked node or
        /// the root of a locked assembly.
        /// </summary>
        private void OnNodeChildModified(object sender, RallaLia.PKM.Framework.Events.NodeChildrenModified.Arguments arguments)
        {
            var childNode = arguments.ValueObject.ChildNode;
            var parentNode = arguments.ValueObject.ParentNode;

            // Returns unless the child was added and its parent is locked or is the root of a
            // locked assembly, since && binds tighter than ||.
            if (!arguments.ValueObject.Added || !parentNode.IsLocked && !parentNode.IsRootOfLockedAssembly)
            {
                return;
            }

            var eventHub = EventHubController.Instance[this.EventHubKey];

            Precondition.ObjectNotNull(eventHub, "hub");
            if (eventHub != null)
            {
                // The display is locked and event handling suspended while the tasks are edited,
                // then both are undone in the finally block.
                eventHub.Events[typeof(RallaLia.PKM.Framework.Events.LockDisplay)].Invoke(this, null);
                eventHub.Events[typeof(RallaLia.PKM.Framework.Events.SuspendHandling)].Invoke(this, null);
            }

            try
            {
                // Only part nodes are handled, and nothing happens when there are no tasks.
                if (this.m_TaskCollection.Count > 0 && childNode is IHierarchyPartNode)
                {
                    var movingNodes = new HierarchyNodeCollection();
                    movingNodes.Add(arguments.ValueObject.ParentNode);
                    movingNodes.Add(arguments.ValueObject.ChildNode);

                    foreach (ITask task in this.m_TaskCollection.Values)
                    {
                        // The child's ID is removed from the parts bins of the task's initial
                        // state and from each step's end parts bins, as well as from the step's
                        // part list.
                        foreach (var initialPartsBinData in task.InitialPartsBinState)
                        {
                            initialPartsBinData.Parts.Remove(childNode.ID);
                        }

                        foreach (ITaskStep taskStep in task.StepList)
                        {
                            if (taskStep.Parts.Contains(childNode.ID))
                            {
                                // Membership is checked by ID, but removal is done with the node
                                // itself.
                                taskStep.Parts.Remove(childNode);
                            }

                            foreach (var partsBinData in taskStep.EndPartsBinState)
                            {
                                partsBinData.Parts.Remove(childNode.ID);
                            }
                        }
                    }
                }
            }
            finally
            {
                // The finally block unlocks the display and resumes handling even if editing a
                // task throws.
                if (eventHub != null)
                {
                    eventHub.Events[typeof(RallaLia.PKM.Framework.Events.UnlockDisplay)].Invoke(this, null);
                    eventHub.Events[typeof(RallaLia.PKM.Framework.Events.ResumeHandling)].Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Removes every deleted node from each task's parts bins and step part lists, with the
        /// display locked and handling suspended.
        /// </summary>
        private void OnPartsDeleted(object sender, RallaLia.PKM.Framework.Events.PartsDeleted.Arguments arguments)
        {
            var eventHub = EventHubController.Instance[this.EventHubKey];
            if (eventHub != null)
            {
                eventHub.Events[typeof(RallaLia.PKM.Framework.Events.LockDisplay)].Invoke(this, null);
                eventHub.Events[typeof(RallaLia.PKM.Framework.Events.SuspendHandling)].Invoke(this, null);
            }

            // Make sure to resume the event handlers.
            try
            {
                if (this.m_TaskCollection.Count > 0)
                {
                    var deletedNodes = arguments.ValueObject.DeletedNodes;

                    // Each deleted node is checked against every task, so the work grows with the
                    // number of deleted nodes times the number of tasks and steps.
                    foreach (HierarchyNodeBase deletedNode in deletedNodes.Values)
                    {
                        foreach (ITask task in this.m_TaskCollection.Values)
                        {
                            foreach (var partsBinData in task.InitialPartsBinState)
                            {
                                // Parts bins hold only part IDs, so only nodes that are
                                // IHierarchyPartNode are removed from them. Step part lists are
                                // cleared of any deleted node.
                                if ((deletedNode as IHierarchyPartNode) != null)
                                {
                                    partsBinData.Parts.Remove(((IHierarchyPartNode)deletedNode).ID);
                                }
                            }

                            foreach (ITaskStep taskStep in task.StepList)
                            {
                                if (taskStep.Parts.Contains(deletedNode.ID))
                                {
                                    taskStep.Parts.Remove(deletedNode);
                                }

                                foreach (var partsBinData in taskStep.EndPartsBinState)
                                {
                                    if ((deletedNode as IHierarchyPartNode) != null)
                                    {
                                        partsBinData.Parts.Remove(((IHierarchyPartNode)deletedNode).ID);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Always undoes the lock and suspend done above, even when an exception escapes.
                if (eventHub != null)
                {
                    eventHub.Events[typeof(RallaLia.PKM.Framework.Events.UnlockDisplay)].Invoke(this, null);
                    eventHub.Events[typeof(RallaLia.PKM.Framework.Events.ResumeHandling)].Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// Only Removed actions are handled: each removed constraint is dropped from the data of
        /// every ConstraintStep. Other actions are ignored.
        /// </summary>
        private void OnConstraintChanged(object sender, RallaLia.PKM.Framework.Events.ConstraintChanged.Arguments args)
        {
            Invariant.ObjectNotNull(this.m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
            Invariant.ObjectNotNull(this.m_TaskCollection, "m_TaskCollection");

            foreach (ITask task in this.m_TaskCollection.Values)
            {
                foreach (ITaskStep step in task.StepList)
                {
                    if (step is ConstraintStep)
                    {
                        var constraintStep = step as ConstraintStep;

                        if (args.ValueObject.Action == RallaLia.PKM.Framework.Events.ConstraintChanged.Action.Removed)
                        {
                            foreach (var constraint in args.ValueObject.Constraints)
                            {
                                // Checking the key first means constraints the step never held are
                                // skipped.
                                if (constraintStep.ConstraintData.ContainsKey(constraint))
                                {
                                    constraintStep.ConstraintData.Remove(constraint);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears disposed callouts from each task's start state and from each step's start, end
        /// and final states, skipping states that are null.
        /// </summary>
        private void OnCalloutDeleted(object sender, RallaLia.PKM.Framework.Events.CalloutDeleted.Arguments arguments)
        {
            foreach (ITask task in this.m_TaskCollection.Values)
            {
                if (task.StartState != null)
                {
                    // Remove new/unassociated callouts from start state
                    task.StartState.RemoveDisposedCallouts();
                }

                foreach (ITaskStep taskStep in task.StepList)
                {
                    // Remove disposed callouts from all tast states
                    if (taskStep.StartState != null)
                    {
                        taskStep.StartState.RemoveDisposedCallouts();
                    }

                    if (taskStep.EndState != null)
                    {
                        taskStep.EndState.RemoveDisposedCallouts();
                    }

                    if (taskStep.FinalState != null)
                    {
                        taskStep.FinalState.RemoveDisposedCallouts();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the action used this animation and, after the animation is
        /// removed, has no other behaviour. A matching action loses its animation even when false
        /// is returned.
        /// </summary>
        private static bool RemoveAnyMatchingAnimation(ITaskActionWithAnimation action, string animationID)
        {
            Precondition.ArgumentNotNull(action, nameof(action));
            Precondition.ArgumentNotNull(animationID, nameof(animationID));
            Precondition.ArgumentNotEmpty(animationID, nameof(animationID));

            if (action.AnimationID != animationID)
            {
                return false;
            }

            action.RemoveAnimation();

            return !action.HasNonAnimationBehaviour;
        }

        /// <summary>
        /// A null dictionary is ignored. Otherwise each value is disposed, then the dictionary is
        /// emptied.
        /// </summary>
        private static void DisposeDictionaryAndValues<TKey, TValue>(IDictionary<TKey, TValue> dictionary) where TValue : IDisposable
        {
            if (null == dictionary)
            {
                return;
            }

            foreach (var value in dictionary.Values)
            {
                value.Dispose();
            }

            dictionary.Clear();
        }

        /// <summary>
        /// Loads an embedded resource from this assembly by its manifest name as an XPathDocument;
        /// a missing resource fails the precondition.
        /// </summary>
        private static XPathDocument GetTaskStylesheet(string name)
        {
            Precondition.ArgumentNotNull(name, nameof(name));
            Precondition.ArgumentNotEmpty(name, nameof(name));

            var assembly = Assembly.GetExecutingAssembly();
            Precondition.ObjectNotNull(assembly, "executingAssembly");

            var resourceStream = assembly.GetManifestResourceStream(name);
            Precondition.ObjectNotNull(resourceStream, "manifestResourceStream");

            return new XPathDocument(resourceStream);
        }

        /// <summary>
        /// Maps each task to the distinct constraints its steps use. Tasks are read through the
        /// context's active configuration, not from this manager's own collection.
        /// </summary>
        private Dictionary<ITask, IList<IConstraint>> GetTasksConstraintsMap()
        {
            Invariant.ObjectNotNull(this.m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

            var tasksConstraintsMap = new Dictionary<ITask, IList<IConstraint>>();

            // Go through all tasks
            foreach (ITask task in this.m_KnowledgeObjectContext.ActiveConfiguration.TaskDataManager.Tasks.Values)
            {
                var constraints = new List<IConstraint>();

                // Go through each task step
                foreach (ITaskStep taskStep in task.StepList)
                {
                    // Input and multiple choice question steps doesn't have constraints.
                    if (taskStep.EndState == null)
                    {
                        // Only input and multiple-choice question steps may lack an end state; any
                        // other step type with a null end state fails this invariant.
                        Invariant.Check(
                            taskStep is InputQuestionStep || taskStep is MultipleChoiceQuestionStep,
                            "Invalid null end state for the step.");
                        continue;
                    }

                    // Hotspot steps shouldn't include constraints
                    if (taskStep is SelectionStep)
                    {
                        // Selection steps add no constraints.
                        continue;
                    }

                    // Constraint steps give the keys of their own constraint data; other steps
                    // give the constraints of their end state.
                    ICollection<IConstraint> constraintIDs = taskStep is ConstraintStep
                        ? (taskStep as ConstraintStep).ConstraintData.Keys
                        : taskStep.EndState.Constraints.Keys;

                    foreach (var constraint in constraintIDs)
                    {
                        // Each constraint is added once per task, however many steps use it.
                        if (constraints.Contains(constraint))
                        {
                            continue;
                        }

                        var physicalConstraint = constraint as IPhysicalConstraint;

                        // All of a constraint step's constraints count. For other steps a physical
                        // constraint counts when its constrained part is in the step and its
                        // static part is not. For example, with parts {P1} and constraint P1 on P2
                        // it counts; with {P1, P2} it doesn't.
                        if (taskStep is ConstraintStep || (physicalConstraint != null &&
                                                       taskStep.Parts.Contains(physicalConstraint.ConstrainedPart.ID) &&
                                                       !taskStep.Parts.Contains(physicalConstraint.StaticPart.ID)))
                        {
                            constraints.Add(constraint);
                        }
                        else if (constraint is IAnimatedConstraint)
                        {
                            // Constraints that fail the physical test count if they are animated
                            // and appear in the animated constraints of the step's end or start
                            // state.
                            if (taskStep.EndState.AnimatedConstraints.ContainsKey(constraint.ID) ||
                                taskStep.StartState.AnimatedConstraints.ContainsKey(constraint.ID))
                            {
                                constraints.Add(constraint);
                            }
                        }
                    }
                }

                // Every task gets an entry, even with an empty list, so the caller sees all tasks.
                tasksConstraintsMap.Add(task, constraints);
            }

            return tasksConstraintsMap;
        }

        #endregion
    }
}
