/*
 * Hosts a slider inside a toolbar drop-down that spreads parts of the active context apart and
 * records one undo entry per open/close of the drop-down. Opening the drop-down gathers the
 * explodable parts if they are not yet cached and snapshots every part location. Moving the slider
 * drives the exploder with a factor taken from the slider value. Closing posts an undo entry
 * holding the before and after locations. Hub events for context, configuration, selection and
 * node moves clear the cached collection, so the next explosion gathers the parts again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.PKM.Framework.UserInterface.PartsExplosion
{
    public partial class PartsExplosionControl : UserControl, IEventAware
    {
        private readonly IExplodablePartsCollector m_ExplodablePartsCollector = new ExplodablePartsCollector();
        private readonly IPartsCollectionExploder m_PartsCollectionExploder = new PartsCollectionExploder();

        /// <summary>
        /// Part locations keyed by node ID, captured when the drop-down opens; they become the
        /// "before" state of the undo entry.
        /// </summary>
        private Dictionary<string, IPoint3D> m_UndoInitialPartLocations;
        private bool m_ExplosionOccuredWhileOpen;

        private IKnowledgeObjectContext m_Context;
        /// <summary>
        /// Built when the drop-down opens if it is null, then reused across later explosions until
        /// ClearCollection sets it back to null.
        /// </summary>
        private ExplodablePartsCollection m_ExplodablePartsCollection;

        /// <summary>
        /// True only while ExplodeParts runs, so that node-move events raised during the explosion
        /// do not reset the state being exploded.
        /// </summary>
        private bool m_ExplosionInProgress;

        #region Constructor

        public PartsExplosionControl()
        {
            InitializeComponent();
        }
        #endregion

        #region IEventAware implementation

        public object EventHubKey { get; private set; }

        bool IEventAware.IsDisposed
        {
            get { return IsDisposed; }
        }

        /// <summary>
        /// Calling Unregister first stores the key that the EventHub property needs and avoids
        /// registering the same handlers twice.
        /// </summary>
        public void RegisterForEventNotification(object eventHubKey)
        {
            UnregisterForEventNotification(eventHubKey);

            // event hub is provided in RegisterForEventNotification
            EventHub.RegisterAsListenerForEvent(typeof(ContextClosed), new ContextClosed.Delegate(OnContextClosed));
            EventHub.RegisterAsListenerForEvent(typeof(ConfigurationActivated), new ConfigurationActivated.Delegate(OnConfigurationActivated));
            EventHub.RegisterAsListenerForEvent(typeof(NodeSelectionUpdated), new NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated));
            EventHub.RegisterAsListenerForEvent(typeof(HierarchyNodeMoved), new HierarchyNodeMoved.Delegate(OnHierarchyNodeMoved));
        }

        public void UnregisterForEventNotification(object eventHubKey)
        {
            // save key for re-registration purposes
            EventHubKey = eventHubKey;

            // event hub is provided in RegisterForEventNotification
            EventHub.UnRegisterAsListenerForEvent(typeof(ContextClosed), new ContextClosed.Delegate(OnContextClosed));
            EventHub.UnRegisterAsListenerForEvent(typeof(ConfigurationActivated), new ConfigurationActivated.Delegate(OnConfigurationActivated));
            EventHub.UnRegisterAsListenerForEvent(typeof(NodeSelectionUpdated), new NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated));
            EventHub.UnRegisterAsListenerForEvent(typeof(HierarchyNodeMoved), new HierarchyNodeMoved.Delegate(OnHierarchyNodeMoved));
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// The control is shown as the single hosted item of a new drop-down, whose Opened and
        /// Closed events frame one undoable explosion session.
        /// </summary>
        public void AttachToToolStripDropDownButton(ToolStripDropDownButton button)
        {
            Precondition.ObjectNotNull(button, "button");

            ToolStripDropDown dropDown = new ToolStripDropDown()
            {
                Padding = Padding.Empty,
                Margin = Padding.Empty
            };

            dropDown.Opened += OnOpened;
            dropDown.Closed += OnClosed;
            dropDown.Items.Add(new ToolStripControlHost((Control)this)
            {
                AutoSize = false,
                Padding = Padding.Empty,
                Margin = Padding.Empty
            });

            button.DropDown = dropDown;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Snapshots locations on every open, so an undo entry only covers moves made during this
        /// session.
        /// </summary>
        void OnOpened(object sender, EventArgs e)
        {
            if (m_ExplodablePartsCollection == null)
            {
                m_ExplodablePartsCollection = new ExplodablePartsCollection();
                m_ExplodablePartsCollector.CollectParts(m_Context, m_ExplodablePartsCollection);
            }

            // collect the initial part location state, only for the parts explosion that occur within this open / close block
            m_UndoInitialPartLocations = CollectPartLocations();

            // we will create one undo entry only if the explosion has occured, eg the user moved the slider
            m_ExplosionOccuredWhileOpen = false;

            // With no locked assemblies and no unlocked parts there is nothing to explode, so the
            // slider is disabled.
            ExplodeTrackBar.Enabled = (m_ExplodablePartsCollection.LockedAssemblies.Count + m_ExplodablePartsCollection.UnlockedParts.Count > 0);
        }

        void OnClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Requires OnOpened to have run first; no undo entry is posted if the slider was not
            // moved.
            Precondition.ObjectNotNull(m_UndoInitialPartLocations, "m_UndoInitialPartLocations");

            if (!m_ExplosionOccuredWhileOpen)
                return;

            // The entry carries the start and end locations and UndoRedoCallback, which moves
            // parts to whichever set the undo or redo step hands it.
            EventHub.Events[typeof(SetUndoBeforeAction)].Invoke(this,
                new SetUndoBeforeAction.Arguments(
                    new SetUndoBeforeAction.Arguments.Values(UndoRedoType.RestorePartsLocationAction,
                    new UndoableActionArgs(m_Context, m_UndoInitialPartLocations, CollectPartLocations(),
                    new Action<Dictionary<string, IPoint3D>>(UndoRedoCallback)))));
        }

        void OnContextClosed(object sender, ContextClosed.Arguments arguments)
        {
            ClearCollection();
            m_Context = null;
        }

        void OnConfigurationActivated(object sender, ConfigurationActivated.Arguments arguments)
        {
            ClearCollection();
            m_Context = arguments.ValueObject.Context;
        }

        void ExplodeTrackBarValueChanged(object sender, EventArgs e)
        {
            if (m_ExplodablePartsCollection != null)
            {
                // The slider spans Minimum 100 to Maximum 400, so the factor runs from 1.0 to 4.0;
                // a value of 250 gives 2.5.
                double normalizeExplosionFactor = (double)ExplodeTrackBar.Value / ExplodeTrackBar.Minimum;

                m_ExplosionInProgress = true;
                try
                {
                    // explode the parts/assemblies that have been collected into the explodable collection
                    m_PartsCollectionExploder.ExplodeParts(m_Context,
                        m_ExplodablePartsCollection,
                        EventHub, normalizeExplosionFactor);
                }
                finally
                {
                    m_ExplosionInProgress = false;
                }

                // keep track that an explosion has occured while opened, track initial and final locations
                m_ExplosionOccuredWhileOpen = true;
            }
        }

        void ClearCollection()
        {
            if (m_ExplodablePartsCollection != null)
            {
                m_ExplodablePartsCollection.Clear();
                m_ExplodablePartsCollection = null;
            }
        }

        /// <summary>
        /// Reads the location of each node in AvailableParts of the current context, so a context
        /// must have been set by OnConfigurationActivated; Add throws if two nodes share an ID.
        /// </summary>
        Dictionary<string, IPoint3D> CollectPartLocations()
        {
            Dictionary<string, IPoint3D> partDictionary = new Dictionary<string, IPoint3D>();

            foreach (IHierarchyPartNode part in ((IDictionary)m_Context.KnowledgeObject.AvailableParts).Values)
            {
                partDictionary.Add(part.ID, part.Part.Location);
            }

            return partDictionary;
        }

        /// <summary>
        /// Only the translation column of each world matrix is overwritten, so the rotation and
        /// scale of each part are kept; IDs that the part manager no longer resolves are skipped.
        /// </summary>
        void MovePartsToLocations(Dictionary<string, IPoint3D> partDictionary)
        {
            foreach (KeyValuePair<string, IPoint3D> kvp in partDictionary)
            {
                IPart part = m_Context.PartManager.GetPart(kvp.Key);
                if (part != null)
                {
                    IMatrix4x4 matrix = part.WorldTransform;
                    matrix.Set(0, 3, kvp.Value.X);
                    matrix.Set(1, 3, kvp.Value.Y);
                    matrix.Set(2, 3, kvp.Value.Z);
                    part.SetWorldTransform(matrix, true);
                }
            }   
        }

        /// <summary>
        /// Resetting first drops the collection gathered at the exploded positions, so the next
        /// explosion gathers parts again from the restored layout, and it puts the slider back to
        /// its minimum.
        /// </summary>
        void UndoRedoCallback(Dictionary<string, IPoint3D> partDictionary)
        {
            ResetState();
            MovePartsToLocations(partDictionary);
        }

        void OnNodeSelectionUpdated(object sender, NodeSelectionUpdated.Arguments args)
        {
            // make sure that the explodable parts collection is refreshed for the next time
            // or the state of the tools is re-set if the explosion is currently opened.
            ResetState();
        }

        void OnHierarchyNodeMoved(object sender, HierarchyNodeMoved.Arguments args)
        {
            if (m_ExplosionInProgress)
                return;

            ResetState();
        }

        /// <summary>
        /// The collection must be cleared before the slider is set, because setting Value raises
        /// ValueChanged; with a null collection that handler does nothing instead of exploding
        /// again.
        /// </summary>
        void ResetState()
        {
            ClearCollection();

            // reset the explosion to the slider minimum
            ExplodeTrackBar.Value = ExplodeTrackBar.Minimum;
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// Looks up the hub by the key stored in UnregisterForEventNotification, so any use before
        /// registration fails the precondition.
        /// </summary>
        EventHub EventHub
        {
            get
            {
                Precondition.ObjectNotNull(EventHubKey, "EventHubKey");

                EventHub hub = EventHubController.Instance[EventHubKey];
                Postcondition.ObjectNotNull(hub, "hub");

                return hub;
            }
        }
        #endregion
    }
}
