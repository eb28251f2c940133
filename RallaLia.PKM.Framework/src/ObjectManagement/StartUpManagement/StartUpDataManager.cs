/*
 * Keeps the start-up (scene) state of one knowledge object context and keeps it in step with
 * events from the event hub that EventHubKey selects. Loaded data reaches SaveLoadedData, which
 * keeps only data for this context with the "SceneState" reference type. The handlers that
 * OnRegisterEvents attaches then change the shared m_StartUpState as snap-to nodes, constraints
 * and backgrounds change. PrepareAndLoadStartupSate applies the state to the context, and
 * ReloadStartupState resets the display around a fresh apply. PrepareTransformCollections picks
 * the XSLT stylesheets that upgrade saved data from older versions.
 */
#region using Directives

using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Flows.Core;
using RallaLia.PKM.Framework.Events;

using Mvp.Xml.Common;


using System.Collections;
using System.Drawing.Imaging;
using System.Reflection;
using System.Xml.XPath;

#endregion using Directives

namespace RallaLia.PKM.Framework.ObjectManagement.StartUpManagement
{
    /// <summary>
    /// Inherits m_KnowledgeObjectContext, m_CurrentDataLocation and EventHubKey from
    /// BaseDataManager, and every handler below compares incoming events against that one context.
    /// </summary>
    public class StartUpDataManager : BaseDataManager, IStartUpDataManager 
    {
        #region constants
        /// <summary>
        /// Used by the data loader to broadcast the loaded data.
        /// </summary>
        public const string DataReferenceType = "SceneState";
        #endregion

        #region SchemaLocations
        /// <summary>
        /// Manifest resource name of the scene state XSD inside this assembly, not a file path.
        /// </summary>
        public static readonly string SchemaLocation = "RallaLia.PKM.Framework.Resources.Schemas.SceneState.sceneState.xsd";
        public const string SCENE_STATE_XML_NAME = "sceneState";
        /// <summary>
        /// Each version marks an upgrade step, and its stylesheet is needed for any data older than
        /// that version.
        /// </summary>
        private readonly static Version Version1_1 = new Version("1.1");
        private readonly static String ScenestateTransformStylesheet1_1 = "RallaLia.PKM.Framework.Resources.Schemas.SceneState.sceneState.xslt";
        private readonly static Version Version4_0 = new Version("4.0");
        private readonly static String ScenestateTransformStylesheet4_0 = "RallaLia.PKM.Framework.Resources.Schemas.SceneState.SceneState4_0.xslt";
        #endregion

        #region ViewStates

        public enum ViewStates
        {
            /// <summary>
            /// Tells the UI to set the view mode to "Normal" 
            /// (aka draw the object as if it was made out of gray plastic)
            /// </summary>
            Normal,
            /// <summary>
            /// Tells the UI to set the view mode to "X-Ray" 
            /// (aka: PKM's glass translucent mode)
            /// </summary>
            XRay,
            /// <summary>
            /// Makes the interface make a dashed outline (line drawing) of the current object.
            /// Good for use with the "lighting mode" feature
            /// </summary>
            Context,
            /// <summary>
            /// Tells the UI to set the view mode to "Line Drawing" 
            /// (aka: drawn in a rough 2d-comic-book style sketch)
            /// </summary>
            LineDrawing,
            /// <summary>
            /// Tells the UI to set the view mode to "Line Drawing Context 
            /// (aka: drawn in a rough 2d-comic-book style sketch)
            /// Good for use with the "lighting mode" feature"
            /// </summary>
            LineDrawingContext
        }

        #endregion

        #region Fields
        /// <summary>
        /// Starts as an empty state, so it is not null before data loads. SaveLoadedData replaces
        /// it, and Dispose sets it to null.
        /// </summary>
        private StartUpState m_StartUpState = new StartUpState();
        #endregion

        #region Properties
        /// <summary>
        /// This value object specifies a configuration and a start up state for this configuration.
        /// </summary>
        public IStartUpState StartUpState
        {
            get
            {
                // Hands out the live field itself, so callers see later replacements only if they
                // read the property again.
                return m_StartUpState;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// eventHubKey is kept by the base class and later used to look up the hub in
        /// EventHubController.Instance.
        /// </summary>
        public StartUpDataManager(object eventHubKey, IKnowledgeObjectContext context)
            : base(eventHubKey, context)
        {
        }
        #endregion

        #region Methods
        #region Private
        /// <summary>
        /// Prepares an ArrayList with the Stylesheets that need to be applied to transform a given data version into the current version.
        /// The current version is the version we contain.
        /// </summary>
        /// <param name="versionToBeLoaded">The version we will be loading.</param>
        internal static ArrayList PrepareTransformCollections(Version versionToBeLoaded)
        {
            // The stylesheets are read as embedded resources from the assembly that holds this
            // code.
            Assembly currentAssembly = Assembly.GetExecutingAssembly();

            // Create the ArrayList to store our Stylesheets.
            ArrayList stylesheets = new ArrayList();
            
            // Each check adds one step, oldest first. Version 1.0 gets the 1.1 sheet and then the
            // 4.0 sheet, 2.0 gets only the 4.0 sheet, and 4.0 or later gets an empty list.
            if (versionToBeLoaded < Version1_1)
            {
                XPathDocument defaultStylesheet1_1 = new XPathDocument(currentAssembly.GetManifestResourceStream(ScenestateTransformStylesheet1_1));
                stylesheets.Add(defaultStylesheet1_1);
            }
            if (versionToBeLoaded < Version4_0)
            {
                XPathDocument defaultStylesheet4_0 = new XPathDocument(currentAssembly.GetManifestResourceStream(ScenestateTransformStylesheet4_0));
                stylesheets.Add(defaultStylesheet4_0);
            }

            // Return the ArrayList
            return stylesheets;
        }

        #endregion Private
        #region Protected
        /// <summary>
        /// Calls the base first, then adds one listener for each of six event types, all tied to
        /// handlers in this class.
        /// </summary>
        protected override void OnRegisterEvents(EventHub eventHub)
        {
            base.OnRegisterEvents(eventHub);

            eventHub.RegisterAsListenerForEvent(typeof(SetConfigurationStart), new SetConfigurationStart.SetConfigurationStartDelegate(OnSetConfigurationStart));
            eventHub.RegisterAsListenerForEvent(typeof(SnapToNodeChanged), new SnapToNodeChanged.Delegate(OnSnapToNodeChanged));
            eventHub.RegisterAsListenerForEvent(typeof(BranchGrouped), new BranchGrouped.Delegate(OnBranchGrouped));
            eventHub.RegisterAsListenerForEvent(typeof(ConstraintChanged), new ConstraintChanged.Delegate(OnConstraintChanged));
            eventHub.RegisterAsListenerForEvent(typeof(BackgroundColorChanged), new BackgroundColorChanged.Delegate(OnBackgroundColorChanged));
            eventHub.RegisterAsListenerForEvent(typeof(BackgroundImageChanged), new BackgroundImageChanged.Delegate(OnBackgroundImageChanged));
        }

        /// <summary>
        /// Mirrors OnRegisterEvents and removes the same six listeners after the base ones.
        /// </summary>
        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            base.OnUnregisterEvents(eventHub);

            eventHub.UnRegisterAsListenerForEvent(typeof(SetConfigurationStart), new SetConfigurationStart.SetConfigurationStartDelegate(OnSetConfigurationStart));
            eventHub.UnRegisterAsListenerForEvent(typeof(SnapToNodeChanged), new SnapToNodeChanged.Delegate(OnSnapToNodeChanged));
            eventHub.UnRegisterAsListenerForEvent(typeof(BranchGrouped), new BranchGrouped.Delegate(OnBranchGrouped));
            eventHub.UnRegisterAsListenerForEvent(typeof(ConstraintChanged), new ConstraintChanged.Delegate(OnConstraintChanged));
            eventHub.UnRegisterAsListenerForEvent(typeof(BackgroundColorChanged), new BackgroundColorChanged.Delegate(OnBackgroundColorChanged));
            eventHub.UnRegisterAsListenerForEvent(typeof(BackgroundImageChanged), new BackgroundImageChanged.Delegate(OnBackgroundImageChanged));
        }

        protected override void SaveLoadedData(object sender, DataReferenceLoaded.Arguments dataReferenceLoadedArgs)
        {
            // Load events are broadcast to every manager, so only data for this context and of
            // type "SceneState" is taken.
            if (this.m_KnowledgeObjectContext == dataReferenceLoadedArgs.ValueObject.Context &&
                dataReferenceLoadedArgs.ValueObject.DataReferenceType == StartUpDataManager.DataReferenceType)
            {
                try
                {
                    // If the loaded object is not a StartUpState, the cast throws. The message box
                    // reports it, and both the state and the data location stay as they were.
                    m_StartUpState = (StartUpState)dataReferenceLoadedArgs.ValueObject.LoadedData;
                    m_CurrentDataLocation = dataReferenceLoadedArgs.ValueObject.DataReferencePath;
                }
                catch (System.InvalidCastException ice)
                {
                    MessageBox.Show("StartUpDataManager.SaveLoadedData: " + ice.Message);
                }
            }
        }
        #endregion Protected
        #region Public
        /// <summary>
        /// Disposes the state and clears the field before the base class is disposed.
        /// </summary>
        public override void Dispose()
        {
            if (m_StartUpState != null)
            {
                m_StartUpState.Dispose();
                m_StartUpState = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// Loads the state into the context and then sets its node reference data. Afterwards it
        /// asks the UI to refresh the left icons, which is skipped when no hub is registered under
        /// EventHubKey.
        /// </summary>
        public void PrepareAndLoadStartupSate()
        {
            this.m_StartUpState.LoadData(this.m_KnowledgeObjectContext);
            this.m_StartUpState.SetNodeReferenceData(this.m_KnowledgeObjectContext);

            EventHub eventHub = EventHubController.Instance[this.EventHubKey];
            if (eventHub != null)
            {
                eventHub.Events[typeof(UpdateLeftIcons)].Invoke(this, new UpdateLeftIcons.Arguments(null));
            }
        }

        /// <summary>
        /// Resets the scene and then applies the start-up state again. LockDisplay comes first and
        /// UnlockDisplay last, and neither is sent when the hub is missing, though the reset still
        /// runs.
        /// </summary>
        public void ReloadStartupState()
        {
            EventHub eventHub = EventHubController.Instance[this.EventHubKey];
            if (eventHub != null)
            {
                eventHub.Events[typeof(LockDisplay)].Invoke(this, null);

                // Puts the view back to normal, hides this context's callouts, clears the graphic
                // indicator and restores the collapsed nodes that the state records.
                this.m_KnowledgeObjectContext.SetNormalViewMode();
                eventHub.Events[typeof(HideAllCallouts)].Invoke(this, new HideAllCallouts.Arguments(new HideAllCallouts.Arguments.Values(m_KnowledgeObjectContext.ID)));
                eventHub.Events[typeof(ChangeGraphicIndicator)].Invoke(this, new ChangeGraphicIndicator.Arguments(new ChangeGraphicIndicator.Arguments.Values(null)));
                eventHub.Events[typeof(SetCollapsedNodes)].Invoke(this, new SetCollapsedNodes.Arguments(new SetCollapsedNodes.Arguments.Values(m_StartUpState.CollapsedNodeIds)));
            }

            ((IHierarchyNode)this.m_KnowledgeObjectContext.HierarchyRoot).Visible = true;
            ((IHierarchyNode)this.m_KnowledgeObjectContext.HierarchyRoot).ReturnToHome();
            // Clears the drawings on the active configuration before LoadData, so the reapplied
            // state starts from an empty drawing set.
            this.m_KnowledgeObjectContext.ActiveConfiguration.DrawingManager.Clear(); 

            // Unlike PrepareAndLoadStartupSate, this reapply does not call SetNodeReferenceData
            // again.
            this.m_StartUpState.LoadData(this.m_KnowledgeObjectContext);
            
            if (eventHub != null)
            {
                eventHub.Events[typeof(UpdateLeftIcons)].Invoke(this, new UpdateLeftIcons.Arguments(null));
                // Selects the hierarchy root, matching the ReturnToHome call above, before the
                // display is unlocked.
                eventHub.Events[typeof(NodeSelectionUpdated)].Invoke(this, new NodeSelectionUpdated.Arguments(new NodeSelectionUpdated.Arguments.Values(m_KnowledgeObjectContext.HierarchyRoot)));
                eventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
            }
        }

        #endregion Public
        #region Private
        /// <param name="sender">The broadcaster</param>
        /// <param name="arguments">arguments specifies a new configuration and a start up state for this configuration.</param>
        private void OnSetConfigurationStart(object sender, SetConfigurationStart.Arguments arguments)
        {
            // Ignores configuration starts for other contexts. It recreates the state if Dispose
            // has cleared it.
            if (this.m_KnowledgeObjectContext == arguments.ValueObject.Context)
            {
                if (this.m_StartUpState == null)
                {
                    this.m_StartUpState = new StartUpState();
                }
                // Stores the context and the given collapsed nodes in the state, then marks the
                // context as modified through ContextModified with the flag set to true.
                this.m_StartUpState.SetData(arguments.ValueObject.Context, arguments.ValueObject.CollapsedNodes);
                EventHub eventHub = EventHubController.Instance[this.EventHubKey];

                if (eventHub != null)
                {
                    eventHub.Events[typeof(ContextModified)].Invoke(this, new ContextModified.Arguments(new ContextModified.Arguments.Values(arguments.ValueObject.Context, true)));
                }
            }
        }


        /// <summary>
        /// Triggered when the snap-to node of nodes changes; updates the start up transforms for manual changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arguments"></param>
        private void OnSnapToNodeChanged(object sender, SnapToNodeChanged.Arguments arguments)
        {
            // Only anchor node changes adjust the stored relative transforms. Any other cause
            // leaves the state untouched.
            if (SnapToNodeChanged.EventCause.AnchorNodeChange == arguments.ValueObject.EventCause)
            {
                this.m_StartUpState.UpdateRelativeTransformBasedOnNewSnapToNode(arguments.ValueObject.AffectedNodesToOldSnapToNodes);
            }
        }

        protected override void CurrentDataLocationChangedHandler(object sender, CurrentDataLocationChanged.Arguments currentDataLocationChangedArgs)
        {
            // Updates the data location only for this context and the "SceneState" reference type,
            // the same filter SaveLoadedData uses.
            if (this.m_KnowledgeObjectContext == currentDataLocationChangedArgs.ValueObject.Context &&
                currentDataLocationChangedArgs.ValueObject.DataReferenceType == StartUpDataManager.DataReferenceType)
            {
                this.m_CurrentDataLocation = currentDataLocationChangedArgs.ValueObject.CurrentDataLocation;
            }
        }

        /// <summary>
        /// Registered for BranchGrouped but takes no action, so grouping leaves the start-up state
        /// unchanged.
        /// </summary>
        private void OnBranchGrouped(object sender, BranchGrouped.Arguments arguments)
        {
        }

        private void OnConstraintChanged(object sender, ConstraintChanged.Arguments args)
        {
            // Acts only on removals. Each removed constraint's ID is taken out of the enabled
            // list, and its animation entry is dropped only when the ID was enabled.
            if (ConstraintChanged.Action.Removed == args.ValueObject.Action)
            {
                String id;
                foreach (IConstraint cst in args.ValueObject.Constraints)
                {
                    id = cst.ID;
                    if (m_StartUpState.EnabledConstraints.Contains(id))
                    {
                        m_StartUpState.EnabledConstraints.Remove(id);

                        if (m_StartUpState.AnimatedConstraints.ContainsKey(id))
                        {
                            m_StartUpState.AnimatedConstraints.Remove(id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A background color change and a background image change both lead to the same reset.
        /// </summary>
        private void OnBackgroundColorChanged(object sender, BackgroundColorChanged.Arguments args)
        {
            ResetBackgroundData();
        }

        private void OnBackgroundImageChanged(object sender, BackgroundImageChanged.Arguments args)
        {
            ResetBackgroundData();
        }

        private void ResetBackgroundData()
        {
            // Both checks run before the viewport is read, because the state can be null after
            // Dispose.
            Invariant.ObjectNotNull(m_StartUpState, "m_StartUpState");
            Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

            // Copies the current background settings from the active viewport into the start-up
            // state.
            m_StartUpState.SetBackgroundData(m_KnowledgeObjectContext.ActiveViewport);
        }

        #endregion Private
        #endregion Methods

    }
}
