#region Using Directives

using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Collections.Generic;
using System.ComponentModel;

using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Events;
using RallaLia.PKM.Sound.Events;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Clipping;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject.Flows.StateReferences;

using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Framework.ObjectManagement.CameraManagement;
using RallaLia.PKM.Framework.ObjectManagement.ClippingManagement;
using RallaLia.PKM.Framework.ObjectManagement.GraphicIndicatorManagement;
using RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.ObjectManagement.FlowManagement;
using RallaLia.PKM.Framework.Resources.Strings;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Core.StateReferences;

using DrawingColor = System.Drawing.Color;
using DrawingSize = System.Drawing.Size;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
#endregion

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine
{
    /// <summary>
    /// A frame containing a snapshot of a desired KnowledgeObjectContext state.
    /// </summary>
    [Serializable]
    public class KeyFrame : Frame, ICloneable, IDisposable, RallaLia.Extensibility.KnowledgeObject.Animations.IKeyFrame, ISerializable
    {
        #region Constants
        #region Private
        /// <summary>
        /// The AudioPath setter compares the lower-cased extension against these two; they and an
        /// empty path are the only values it accepts.
        /// </summary>
        private static readonly string WavExtension = ".wav";
        private static readonly string Mp3Extension = ".mp3";

        /// <summary>
        /// Shown in a message box when the AudioPath setter rejects an extension; the stored path
        /// is then left unchanged.
        /// </summary>
        private static readonly String AudioFileWavError = "Only WAV or MP3 files can be added to keyframes.";
        /// <summary>
        /// Type tags written ahead of each drawing record by SaveGraphicDrawings and matched on
        /// load. Outline drawings are tagged with their runtime class name (GetType().Name), so a
        /// record only loads if that name equals one of the four shape tags here; the callout tag
        /// marks a record that holds just a callout ID.
        /// </summary>
        private static readonly String CalloutBoxTypeName = "CalloutBox";
        private static readonly String Line2dTypeName = "Line2D";
        private static readonly String BlockArrow2dTypeName = "BlockArrow2D";
        private static readonly String Ellipse2dTypeName = "Ellipse2D";
        private static readonly String Rectangle2dTypeName = "Rectangle2D";

        /// <summary>
        /// The only flags SetCurrentContextState keeps from a captured context state; every other
        /// flag is dropped and ShowRenderCanvas is always forced on.
        /// </summary>
        private static readonly KnowledgeObjectContextState InteractiveMask =
            KnowledgeObjectContextState.ShowGraphicIndicator | KnowledgeObjectContextState.ShowUtilityBox |
            KnowledgeObjectContextState.ShowHierarchyView;

        /// <summary>
        /// Key of the flow state reference entry; LoadFlowStateReferences tolerates its absence and
        /// falls back to an empty FlowStateReferences.
        /// </summary>
        private static readonly String FlowStateReferencesKey = "FlowStateReferences";

        /// <summary>
        /// Placeholder bounds for constructing a shape while loading; LoadDrawingDetails overwrites
        /// them with the saved rectangle straight after construction.
        /// </summary>
        private static readonly Rectangle DefaultSizeRectangle = new Rectangle(0, 0, 100, 100);
        /// <summary>
        /// Sentinel written in place of a null line drawing detail level. LoadMetadata maps it back
        /// to null, so a real level of exactly -1 would also come back as null.
        /// </summary>
        private static readonly int UnspecifiedDetailLevelValue = -1;

        /// <summary>
        /// Names of the byte-array entries that GetObjectData writes and the serialization
        /// constructor reads, one entry per captured aspect of the frame.
        /// </summary>
        private static readonly string MetadataKey = "Metadata";
        private static readonly string GraphicIndicatorKey = "GraphicIndicator";
        private static readonly string SelectedPartsKey = "SelectedParts";
        private static readonly string ClippingsKey = "Clippings";
        private static readonly string ConstraintsKey = "Constraints";
        private static readonly string AnimatedConstraintsKey = "AnimatedConstraints";
        private static readonly string CameraPropertiesKey = "CameraProperties";
        private static readonly string DrawingsKey = "Drawings";
        private static readonly string NodeStatesKey = "NodeStates";
        private static readonly string LockedAssembliesKey = "LockedAssemblies";

        /// <summary>
        /// Data loaded with a version at or above this carries a part-association flag after each
        /// outline drawing record; LoadGraphicDrawings reads that flag only for such data, so
        /// drawings from earlier data are never attached to parts.
        /// </summary>
        private static readonly Version VersionWithPartAssociatedDrawings = new Version("6.0");
        #endregion
        #endregion

        #region Events
        /// <summary>
        /// Identifies the KeyFrame name which has changed.
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="keyFrame">KeyFrame whose name has changed.</param>
        public delegate void KeyFrameNameChangedHandler(object sender, IKeyFrame keyFrame);

        /// <summary>
        /// Raised by the Name setter right after the hub-wide KeyFrameNameChanged event, and only
        /// when the name actually changes; the frame passes itself as both sender and key frame.
        /// </summary>
        public event KeyFrameNameChangedHandler KeyFrameNameChanged;
        #endregion

        #region Properties
        /// <summary>
        /// Audio attached to this key frame. The setter validates the extension, pulls web audio
        /// into a local temporary file, and tells the sound subsystem through the hub to create or
        /// delete the sound at this frame's Time.
        /// </summary>
        public string AudioPath
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);

                return m_AudioPath;
            }
            set
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                Precondition.ArgumentNotNull(value, "AudioPath.value");
                // Surrounding whitespace is removed before any check, so " a.wav " is treated as
                // "a.wav".
                string audioPath = value.Trim();

                // The hub serves both the download request and the sound events below; the
                // invariant expects one to be registered for this frame's key.
                EventHub hub = EventHubController.Instance[EventHubKey];
                Invariant.ObjectNotNull(hub, "hub");

                // Check for web audio and download
                if (!audioPath.Equals(String.Empty) && IsWebPath(audioPath) && hub != null) {
                    string ext = Path.GetExtension(audioPath);
                    String source = RallaLia.PKM.N3DServices.TemporaryFile.CreateTempFile();
                    File.Move(source, source + ext);
                    source += ext;
                    try {
                        hub.Events[typeof(RequestDownload)].Invoke(this,
                            new RequestDownload.Arguments(new RequestDownload.Arguments.Values(audioPath, source)));
                        audioPath = source.Trim();
                    }
                    catch (Exception) {
                    }
                }
                // The extension test is case-insensitive: "Intro.WAV" gives ".wav" and is
                // accepted, "clip.ogg" is rejected with a message box and leaves m_AudioPath as it
                // was. An empty path is accepted and means the frame has no audio.
                string fileExt = Path.GetExtension(audioPath).ToLower();
                if ((audioPath == String.Empty) || fileExt.Equals(WavExtension) || fileExt.Equals(Mp3Extension))
                {
                    string oldValue = m_AudioPath;
                    m_AudioPath = audioPath;

                    // A non-empty path asks for a sound at this frame's time, even when the same
                    // path is set again; clearing a previously set path asks for the sound at this
                    // time to be deleted; clearing an already empty path raises nothing.
                    if (!m_AudioPath.Equals(String.Empty))
                    {
                        hub.Events[typeof(CreateSound)].Invoke(this,
                            new CreateSound.Arguments(new CreateSound.Arguments.Values(m_AudioPath, m_Time)));
                    }
                    else if (!oldValue.Equals(String.Empty))
                    {
                        hub.Events[typeof(DeleteSound)].Invoke(
                            this, new DeleteSound.Arguments(new DeleteSound.Arguments.Values(m_Time)));
                    }
                }
                else
                    System.Windows.Forms.MessageBox.Show(AudioFileWavError, System.Windows.Forms.Application.ProductName,
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Display name of the key frame. Null is rejected; assigning the current value returns
        /// early so no events fire.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set
            {
                Precondition.ArgumentNotNull(value, "value");
                if (m_Name == value)
                    return;

                m_Name = value;
                // A hub must be registered for this frame's key, as the invariant checks; the
                // hub-wide event is raised before this instance's own KeyFrameNameChanged event.
                EventHub hub = EventHubController.Instance[EventHubKey];
                Invariant.ObjectNotNull(hub, "hub");
                hub.Events[typeof(RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.KeyFrameNameChanged)].Invoke(
                    this, new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.KeyFrameNameChanged.Arguments(
                        new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.KeyFrameNameChanged.Arguments.Values(this)));
                if (KeyFrameNameChanged != null)
                    KeyFrameNameChanged(this, this);
            }
        }

        /// <summary>
        /// Captured per-node state keyed by node ID. BuildCommandsFromCurrentState looks up every
        /// part node of the hierarchy here, so an entry is needed for each part before commands are
        /// rebuilt.
        /// </summary>
        [Browsable(false)]
        public INodeStateDictionary NodeStates
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                return m_NodeStates;
            }
        }

        /// <summary>
        /// Camera view per camera ID. BuildCommandsFromCurrentState emits camera commands only for
        /// cameras that have an entry here, and clamps each entry's zoom in place before using it.
        /// </summary>
        [Browsable(false)]
        public ICameraPropertiesDictionary CameraProperties
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                return m_CameraProperties;
            }
            set
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                m_CameraProperties = value;
            }
        }

        /// <summary>
        /// Clip plane sets applied by the SetWorldSpaceClipping command. The field starts null and
        /// is assigned by BuildCommands when updating, SaveCurrentState, CopyFrom or
        /// LoadClippingSets.
        /// </summary>
        [Browsable(false)]
        public ArrayList ClippingSets
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                return m_ClippingSets;
            }
            set
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                m_ClippingSets = value;
            }
        }

        /// <summary>
        /// Assigned flags are stored as given; they are narrowed to InteractiveMask plus
        /// ShowRenderCanvas only when commands are next built or the state is next captured.
        /// </summary>
        [Browsable(false)]
        public KnowledgeObjectContextState CurrentState
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                return m_CurrentState;
            }
            set
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                m_CurrentState = value;
            }
        }

        /// <summary>
        /// Nodes that the SelectNodes command re-selects when the frame is invoked; BuildCommands
        /// replaces them from the context only when updating internals.
        /// </summary>
        [Browsable(false)]
        public IHierarchyNodeCollection SelectedHierarchyParts
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                return m_SelectedParts;
            }
            set
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                m_SelectedParts = value;
            }
        }

        /// <summary>
        /// Position of this key frame on the animation timeline; the AudioPath setter also uses it
        /// as the time at which sounds are created or deleted.
        /// </summary>
        [Category("General"), ReadOnly(true)]
        public TimeSpan Time
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                return m_Time;
            }
            set
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                m_Time = value;
            }
        }

        /// <summary>
        /// Time rendered with the TimeFormat resource, passing minutes, seconds and tenths of a
        /// second; for 1 min 5.750 s the arguments are 1, 5 and 750 / 100 = 7 (integer division
        /// drops the remainder).
        /// </summary>
        public string FormattedTime
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                return
                   String.Format(StringsResources.TimeFormat, m_Time.Minutes, m_Time.Seconds, m_Time.Milliseconds / 100);
            }
        }

        /// <summary>
        /// The setter keeps the given indicator object itself, without a clone and without the
        /// drawn-on test, but SetGraphicIndicator still turns it into null when it is null or has
        /// no pixel with non-zero alpha.
        /// </summary>
        public IGraphicIndicator GraphicIndicator
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                return m_GraphicIndicator;
            }
            set
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                SetGraphicIndicator(value, false, false);
            }
        }

        /// <summary>
        /// Index 0 of the collection represents the drawing that is at the bottom of the z-order, 
        /// while the last drawing index represents the drawing that is the highest in the z-order. 
        /// </summary>
        public List<IGraphicDrawing> GraphicDrawingsInZorder
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                // Returns the stored list itself, not a copy, so callers such as
                // RemoveDisposedCallouts edit this frame's z-order directly; commands are not
                // rebuilt by such edits.
                return m_GraphicDrawingsInZorder;
            }
            set
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                m_GraphicDrawingsInZorder = value;
            }
        }

        /// <summary>
        /// Gets or sets an appropriate <see cref="Dictionary{IConstraint,Boolean}" /> for 
        /// this keyframe, listing all of the context's constraint objects and their enabled states.
        /// </summary>
        public Dictionary<IConstraint, Boolean> Constraints
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);

                // Resolves each stored constraint ID through the context's constraint manager. IDs
                // the manager no longer knows are left out, so the result can be smaller than
                // RawConstraints; a new dictionary is built on every read.
                var list = new Dictionary<IConstraint, Boolean>();
                IConstraintManager manager = m_Context.ConstraintManager;
                foreach (string key in m_Constraints.Keys)
                {
                    IConstraint constraint = manager.GetConstraintByID(key);
                    if (constraint != null)
                    {
                        list.Add(constraint, m_Constraints[key]);
                    }
                }
                return list;
            }
            internal set
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);

                Precondition.ArgumentNotNull(value, "KeyFrame.Constraints");
                // Only the IDs are kept; the whole command set is rebuilt so the new enabled
                // states are used the next time the frame is invoked.
                m_Constraints = new Dictionary<string, bool>();
                foreach (IConstraint constraint in value.Keys)
                {
                    m_Constraints.Add(constraint.ID, value[constraint]);
                }
                BuildCommandsFromCurrentState();
            }
        }

        /// <summary>
        /// Gets or sets an appropriate <see cref="Dictionary{String,Boolean}" /> for 
        /// this keyframe, listing the IDs of the context's constraint objects and their enabled states.
        /// </summary>
        public Dictionary<String, Boolean> RawConstraints
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                // A copy, so changes to the returned dictionary do not reach this frame.
                return new Dictionary<string, Boolean>(m_Constraints);
            }
            set
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);

                Precondition.ArgumentNotNull(value, "KeyFrame.RawConstraints");
                // Stores the caller's dictionary itself rather than a copy, so later changes made
                // through that reference alter this frame's constraint set until commands are next
                // rebuilt.
                m_Constraints = value;
                BuildCommandsFromCurrentState();
            }
        }

        /// <summary>
        /// Gets a <see cref="List{IConstraint}" />, containing those <seealso cref="IConstraint" /> objects
        /// which are set as active by this keyframe.
        /// </summary>
        public List<IConstraint> ActiveConstraints
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);

                // Constraints whose stored flag is true. IDs the manager cannot resolve are
                // already dropped by the Constraints getter and so never appear here.
                var active = new List<IConstraint>();
                foreach (IConstraint constraint in Constraints.Keys)
                {
                    if (Constraints[constraint])
                        active.Add(constraint);
                }
                return active;
            }
        }

        [Browsable(false)]
        public IHierarchyNodeCollection DetachedNodes
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                return m_DetachedNodes;
            }
        }

        [Browsable(false)]
        public IHierarchyNodeCollection InvisibleNodes
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                return m_InvisibleNodes;
            }
        }

        [Browsable(false)]
        public IHierarchyNodeCollection VisibleNodes
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                return m_VisibleNodes;
            }
        }

        internal Hashtable CalloutText
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                return m_CalloutText;
            }
        }

        public List<ICallout> VisibleCallouts
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                // A copy, so adding or removing through the result has no effect; assign the
                // property instead.
                return new List<ICallout>(m_VisibleCallouts);
            }
            set
            {
                Precondition.ArgumentNotNull(value, "VisibleCallouts");

                // Every callout box is first taken out of the z-order, walking backwards so
                // removals do not shift unvisited entries. For drawings [A, box1, B] and a value
                // holding one callout c2, the list becomes [A, B] and then [A, B, box2].
                for (int i = m_GraphicDrawingsInZorder.Count - 1; i >= 0; i--)
                {
                    IGraphicDrawing drawing = m_GraphicDrawingsInZorder[i];
                    if (drawing is ICalloutBox)
                    {
                        m_GraphicDrawingsInZorder.Remove(drawing);
                    }
                }
                m_VisibleCallouts.Clear();

                // Each kept callout's box is appended, which places all callout boxes at the top
                // of the z-order regardless of where they were before; the commands are then
                // rebuilt so the callout visibility command matches.
                foreach (ICallout callout in value)
                {
                    m_VisibleCallouts.Add(callout);
                    m_GraphicDrawingsInZorder.Add(callout.CalloutBox);
                }
                BuildCommandsFromCurrentState();
            }
        }

        public float? LineDrawingDetailLevel
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                return m_LineDrawingDetailLevel;
            }
            set
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                m_LineDrawingDetailLevel = value;
            }
        }

        public bool HasAcknowledgeableCallouts
        {
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);

                // True as soon as one visible callout is both still registered with the callout
                // manager under its ID and acknowledgeable; callouts since removed from the
                // manager are ignored.
                Invariant.ObjectNotNull(m_Context, "m_Context");
                Invariant.ObjectNotNull(m_Context.CalloutManager, "m_Context.CalloutManager");

                foreach (ICallout callout in m_VisibleCallouts)
                {
                    if (m_Context.CalloutManager.Callouts.Contains(callout.ID) && callout.IsAcknowledgeable)
                        return true;
                }
                return false;
            }
        }

        internal IEnumerable<ICallout> AcknowledgeableCallouts
        {
            // This getter is an iterator, so the disposed check and both invariants run when
            // enumeration starts rather than when the property is read.
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);

                Invariant.ObjectNotNull(m_Context, "m_Context");
                Invariant.ObjectNotNull(m_Context.CalloutManager, "m_Context.CalloutManager");

                foreach (ICallout callout in m_VisibleCallouts)
                {
                    if (m_Context.CalloutManager.Callouts.Contains(callout.ID) && callout.IsAcknowledgeable)
                        yield return callout;
                }
            }
        }

        internal ICollection<String> LockedAssemblies
        {
            // IDs of branch nodes collected by BuildCommands with the combined selector; passed to
            // ChangeNodesTransforms together with the transform tables and saved by
            // SaveLockedAssemblies.
            get
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                Invariant.ObjectNotNull(m_LockedAssembliesIds, "m_LockedAssembliesIds");
                return m_LockedAssembliesIds;
            }
            set
            {
                if (m_IsDisposed)
                    throw new ObjectDisposedException(String.Empty);
                Precondition.ArgumentNotNull(value, "value");
                m_LockedAssembliesIds = value;
            }
        }

        public IFlowStateReferences FlowStateReferences
        {
            // Captured from the flow manager by CaptureFlowStateReferences;
            // AddCommandToApplyFlowStateReferences puts whatever object is stored here at build
            // time into its command.
            get
            {
                Invariant.ObjectNotNull(m_FlowStateReferences, "m_FlowStateReferences");
                return m_FlowStateReferences;
            }
            set
            {
                Precondition.ArgumentNotNull(value, "value");
                m_FlowStateReferences = value;
            }
        }

        public IDictionary<String, TimeSpan> AnimatedConstraints
        {
            // Animated constraint IDs with their times as captured from the constraint manager;
            // BuildShowAnimatedConstraintsCommand starts its display map from this dictionary.
            get
            {
                Invariant.ObjectNotNull(m_AnimatedConstraints, "m_AnimatedConstraints");
                return m_AnimatedConstraints;
            }
            set
            {
                Precondition.ArgumentNotNull(value, "AnimatedConstraints");
                m_AnimatedConstraints = value;
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Captured state per node ID; replaced wholesale by SaveCurrentState and by BuildCommands
        /// when updating, and filled part by part during loading.
        /// </summary>
        private INodeStateDictionary m_NodeStates = new NodeStateDictionary();
        private Hashtable m_CalloutText = new Hashtable();
        private List<ICallout> m_VisibleCallouts = new List<ICallout>();
        private List<IGraphicDrawing> m_GraphicDrawingsInZorder = new List<IGraphicDrawing>();
        private ArrayList m_ClippingSets;
        private IGraphicIndicator m_GraphicIndicator;
        private ICameraPropertiesDictionary m_CameraProperties = new CameraPropertiesDictionary();
        /// <summary>
        /// Captured context state flags; the ShowHierarchyView bit also decides whether
        /// AddHierarchyCommands takes part visibility from the live scene.
        /// </summary>
        private KnowledgeObjectContextState m_CurrentState = KnowledgeObjectContextState.ShowRenderCanvas;
        private IKnowledgeObjectContext m_Context;
        private IHierarchyNodeCollection m_SelectedParts = new HierarchyNodeCollection();
        /// <summary>
        /// Selected node IDs recorded by SaveCurrentState; the SelectNodes command is built from
        /// m_SelectedParts, not from this list.
        /// </summary>
        private ArrayList m_SelectedPartsIDs = new ArrayList();
        /// <summary>
        /// Commands that Invoke runs, in list order, before the base frame's interpolated Commands.
        /// Both command builders empty and refill it; BuildDisableConstraintsCommand swaps its
        /// single entry in place.
        /// </summary>
        private ArrayList m_NonInterpolatedCommands = new ArrayList();

        private TimeSpan m_Time = TimeSpan.Zero;
        private IHierarchyNodeCollection m_DetachedNodes = new HierarchyNodeCollection();
        private IHierarchyNodeCollection m_InvisibleNodes = new HierarchyNodeCollection();
        private IHierarchyNodeCollection m_VisibleNodes = new HierarchyNodeCollection();
        private string m_AudioPath = String.Empty;
        private string m_Name = string.Empty;
        private float? m_LineDrawingDetailLevel = null;
        /// <summary>
        /// Set when the context closes and node states drop their hierarchy node references; the
        /// next BuildCommandsFromCurrentState re-resolves them by ID and clears the flag.
        /// </summary>
        private bool m_NodeReferencesCleared = false;
        private Dictionary<String, Boolean> m_Constraints;
        /// <summary>
        /// Kept so the current disable command can be found and replaced inside
        /// m_NonInterpolatedCommands whenever the constraint set changes.
        /// </summary>
        private Command m_DisableConstraintsCommand;
        private ICollection<String> m_LockedAssembliesIds;
        private IFlowStateReferences m_FlowStateReferences = new RallaLia.PKM.Flows.Core.StateReferences.FlowStateReferences();
        /// <summary>
        /// Tracks the hub subscriptions made in OnRegisterEvents so they can all be removed on
        /// unregister and Dispose.
        /// </summary>
        private readonly EventHubSubscriptions m_EventHubSubscriptions = new EventHubSubscriptions();
        private IDictionary<string, TimeSpan> m_AnimatedConstraints = new Dictionary<string, TimeSpan>();
        #endregion

        #region Construction
        /// <summary>
        /// When empty is true, only the constraint set is captured, from constraintList when given,
        /// else from the active flag of each enabled constraint, and no commands are built; context
        /// may then be null only if constraintList is supplied. Otherwise the full scene is
        /// captured through BuildCommands(context, true), which needs a non-null context.
        /// </summary>
        public KeyFrame(IKnowledgeObjectContext context, object eventHubKey, bool empty, string audioPath,
            IDictionary<String, Boolean> constraintList)
            : base(eventHubKey)
        {
            Precondition.ArgumentNotNull(audioPath, "audioPath");
            m_Context = context;
            // Stored directly, bypassing the AudioPath setter, so no extension check, download or
            // sound event happens at construction.
            m_AudioPath = audioPath;
            m_Constraints = new Dictionary<String, Boolean>();
            m_LockedAssembliesIds = new List<String>();
            if (empty)
            {
                if (constraintList != null)
                {
                    m_Constraints = new Dictionary<String, Boolean>(constraintList);
                }
                else
                {
                    foreach (string id in context.ConstraintManager.EnabledConstraintIDs)
                    {
                        m_Constraints.Add(id, context.ConstraintManager.GetConstraintByID(id).Active);
                    }
                }
            }
            else
            {
                Precondition.Check(context != null, "Engine can't be constructed with a null context.");
                BuildCommands(context, true);
            }
        }

        public KeyFrame(IKnowledgeObjectContext context, object eventHubKey, bool empty, string audioPath)
            : this(context, eventHubKey, empty, audioPath, null)
        {
        }

        /// <summary>
        /// Captures the full scene from context, with no audio.
        /// </summary>
        public KeyFrame(IKnowledgeObjectContext context, object eventHubKey)
            : this(context, eventHubKey, false)
        { }

        /// <summary>
        /// No audio path; when empty is true the constraint set comes from the context's enabled
        /// constraints.
        /// </summary>
        public KeyFrame(IKnowledgeObjectContext context, object eventHubKey, bool empty)
            : this(context, eventHubKey, empty, String.Empty)
        {
        }

        /// <summary>
        /// Copies every captured aspect of other through CopyFrom, which also regenerates the
        /// commands for the copy.
        /// </summary>
        public KeyFrame(KeyFrame other) : base(other)
        {
            Precondition.Check(other != null, "Illegal to call KeyFrame copy constructor with null KeyFrame");
            CopyFrom(other);
        }
        #endregion

        #region Execution
        /// <summary>
        /// The display is locked, the non-interpolated commands run in list order, then the base
        /// frame runs the interpolated Commands, and only then is the display unlocked and the left
        /// icons refreshed. With no hub for the key, the lock, unlock and icon events are skipped
        /// but the commands still run.
        /// </summary>
        public override void Invoke()
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            EventHub hub = EventHubController.Instance[EventHubKey];
            if (hub != null)
                hub.Events[typeof(LockDisplay)].Invoke(this, null);

            // Ensure all the non interpolated commands get executed first
            Command command = null;
            for (int i = 0; i < m_NonInterpolatedCommands.Count; i++)
            {
                command = (Command)m_NonInterpolatedCommands[i];
                command.Invoke();
            }

            // Invoke Interpolated Commands
            base.Invoke();

            if (hub != null)
            {
                hub.Events[typeof (UnlockDisplay)].Invoke(this, null);
                hub.Events[typeof (UpdateLeftIcons)].Invoke(this, new UpdateLeftIcons.Arguments(null));
            }
        }

        /// <summary>
        /// Same sequence as Invoke without the interpolated pass, so only discrete settings such as
        /// state flags, selection, visibility, callouts, z-order and indicator are applied.
        /// </summary>
        public void InvokeNonInterpolatedCommandsOnly()
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            Invariant.ObjectNotNull(EventHubKey, "EventHubKey");
            Invariant.ObjectNotNull(m_NonInterpolatedCommands, "m_NonInterpolatedCommands");

            EventHub hub = EventHubController.Instance[EventHubKey];
            if (hub != null)
                hub.Events[typeof(LockDisplay)].Invoke(this, null);

            // Ensure all the non interpolated commands get executed first
            Command command = null;
            for (int i = 0; i < m_NonInterpolatedCommands.Count; i++)
            {
                command = (Command)m_NonInterpolatedCommands[i];
                command.Invoke();
            }

            if (hub != null)
            {
                hub.Events[typeof(UnlockDisplay)].Invoke(this, null);
                hub.Events[typeof(UpdateLeftIcons)].Invoke(this, new UpdateLeftIcons.Arguments(null));
            }
        }

        /// <summary>
        /// Runs only the base frame's interpolated Commands, with no display lock and no left-icon
        /// refresh.
        /// </summary>
        public void InvokeInterpolatedCommandsOnly()
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            base.Invoke();
        }

        /// <summary>
        /// Copy through the copy constructor, returned as IKeyFrame and hiding the base class
        /// Clone.
        /// </summary>
        public new IKeyFrame Clone()
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            KeyFrame clone = new KeyFrame(this);
            Postcondition.Check(this != null, "KeyFrame copy constructor modified copied object.");
            Postcondition.Check(clone != null, "KeyFrame copy constructor failed.");
            return clone;
        }

        /// <summary>
        /// The source must be a KeyFrame that is not disposed. Clip sets and node states are cloned
        /// item by item and camera entries re-added; the drawing and visible callout lists become
        /// new lists holding the same objects. The indicator goes through SetGraphicIndicator with
        /// cloning, and the commands are regenerated from the copied fields at the end.
        /// </summary>
        public override void CopyFrom(IFrame sourceFrame)
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            KeyFrame copyFrom = sourceFrame as KeyFrame;
            if (copyFrom.IsDisposed)
                throw new ObjectDisposedException("sourceFrame");
            base.CopyFrom(sourceFrame);

            m_Time = copyFrom.m_Time;
            m_Context = copyFrom.m_Context;

            m_ClippingSets = new ArrayList();
            foreach (IClipPlaneSet clipSet in copyFrom.ClippingSets)
            {
                m_ClippingSets.Add(clipSet.Clone());
            }

            m_CameraProperties = new CameraPropertiesDictionary();
            foreach (DictionaryEntry entry in copyFrom.m_CameraProperties as CameraPropertiesDictionary)
                m_CameraProperties.Add(entry.Key as string, (CameraViewProperties)entry.Value);

            m_CurrentState = copyFrom.m_CurrentState;

            m_DetachedNodes = copyFrom.m_DetachedNodes.Clone();
            
            SetGraphicIndicator(copyFrom.m_GraphicIndicator, false, true);

            // Crete a new list containing the same values as the one in the frame being copied.
            m_GraphicDrawingsInZorder = new List<IGraphicDrawing>(copyFrom.m_GraphicDrawingsInZorder);

            m_InvisibleNodes = copyFrom.m_InvisibleNodes.Clone();

            m_NodeStates = new NodeStateDictionary();
            foreach (string key in (copyFrom.m_NodeStates as NodeStateDictionary).Keys)
                m_NodeStates.Add(key, copyFrom.m_NodeStates[key].Clone());

            m_NonInterpolatedCommands = copyFrom.m_NonInterpolatedCommands.Clone() as ArrayList;

            m_SelectedParts = copyFrom.m_SelectedParts.Clone();

            m_VisibleNodes = copyFrom.m_VisibleNodes.Clone();
            m_AudioPath = copyFrom.m_AudioPath;

            m_Constraints = new Dictionary<String, Boolean>(copyFrom.m_Constraints);

            m_LineDrawingDetailLevel = copyFrom.m_LineDrawingDetailLevel;
            m_VisibleCallouts = new List<ICallout>(copyFrom.m_VisibleCallouts);
            m_LockedAssembliesIds = new List<String>(copyFrom.LockedAssemblies);

            m_DisableConstraintsCommand = copyFrom.m_DisableConstraintsCommand;
            m_Name = copyFrom.Name;

            FlowStateReferences = copyFrom.FlowStateReferences.Clone();

            m_AnimatedConstraints = new Dictionary<string, TimeSpan>(copyFrom.AnimatedConstraints);

            // Runs last because it reads nearly every field copied above, including m_Context,
            // node states, constraints and the z-order list.
            BuildCommandsFromCurrentState();
        }

        /// <summary>
        /// Two-step refresh from the live context: SaveCurrentState records context state, cameras,
        /// node states, selection IDs, indicator and clipping, then BuildCommandsFromCurrentState
        /// turns stored fields into commands. Constraints, callouts, drawings, locked assemblies
        /// and flow state are not recaptured here.
        /// </summary>
        public void BuildCommands()
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            SaveCurrentState();
            BuildCommandsFromCurrentState();
        }

        /// <summary>
        /// Captures the scene in context and rebuilds both command lists in one pass. With
        /// updateInternals true the stored context state, node states, selection, indicator and
        /// clipping are replaced from the context; with false those stored copies are kept, while
        /// cameras, constraints, locked assemblies, callouts, drawings, detail level, flow state
        /// and animated constraints are read from the context every time.
        /// </summary>
        public void BuildCommands(IKnowledgeObjectContext context, bool updateInternals)
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            EventHub hub = EventHubController.Instance[((KnowledgeObjectContext)context).EventHubKey];

            // All derived lists are emptied before the hub check, so when no hub is registered for
            // the context's key the frame is left with no commands at all and the display is never
            // locked.
            Commands.Clear();
            HierarchyNodeTransformations.Clear();
            IsWorldTransformTable.Clear();
            m_NonInterpolatedCommands.Clear();
            m_DetachedNodes.Clear();
            m_InvisibleNodes.Clear();
            m_VisibleNodes.Clear();
            m_VisibleCallouts.Clear();


            if (hub == null)
                return;

            // Stays locked while the scene is read and unlocked as the last step.
            hub.Events[typeof(LockDisplay)].Invoke(this, null);

            if (updateInternals)
            {
                m_CurrentState = context.CurrentState;
                // Narrows the freshly taken flags to InteractiveMask plus ShowRenderCanvas before
                // they are used below.
                SetCurrentContextState();
            }
            m_LockedAssembliesIds = new List<String>();
            // Get locked models
            foreach (IHierarchyBranchNode branch in context.HierarchyRoot.Enumerate(NodeCollector.Selector.BranchNodes & NodeCollector.Selector.NodesWithDescendantsLocked & NodeCollector.Selector.UnlockedNodes))
                m_LockedAssembliesIds.Add(branch.ID);

            // Every enabled constraint is recorded with its current active flag; available
            // constraints that are not recorded end up in the disable command built next.
            m_Constraints = new Dictionary<string, bool>();
            foreach (IConstraint c in context.ConstraintManager.AllEnabledConstraints)
                m_Constraints.Add(c.ID, c.Active);

            // Built right after the list was cleared, so the disable command runs first among the
            // non-interpolated commands.
            BuildDisableConstraintsCommand();

            // Build commands
            Command command = new Command(hub.Events[typeof(ChangeKnowledgeObjectState)],
                    new ChangeKnowledgeObjectState.Arguments(
                      new ChangeKnowledgeObjectState.Arguments.Values(m_CurrentState & (~KnowledgeObjectContextState.ShowHierarchyView))));
            // The state is first sent without ShowHierarchyView; the full state, including that
            // flag, follows later after the selection and visibility commands, so the hierarchy
            // view is restored only after those have run.
            m_NonInterpolatedCommands.Add(command); // Indicator will be turned on do to being called into the name space

            // Turn on cameras
            CameraViewProperties properties;
            // Each camera's live view replaces any stored entry. Zoom is clamped to the camera's
            // maximum scaling for this context, so a zoom of 5 with a maximum of 3 is stored and
            // sent as 3. Camera commands go into the interpolated Commands.
            foreach (Camera camera in context.Cameras.Values)
            {
                // Remove intializing camera
                if (m_CameraProperties.Contains(camera.ID))
                    m_CameraProperties.Remove(camera.ID);

                properties = camera.CurrentView;
                properties.zoom = Math.Min(properties.zoom, camera.GetMaxScaling(context));
                command = new Command(hub.Events[typeof(ChangeCameraProperties)],
                            new ChangeCameraProperties.Arguments(new ChangeCameraProperties.Arguments.Values(camera, properties)));
                Commands.Add(command);
                m_CameraProperties.Add(camera.ID, properties);
            }

            // Get relative home and create animation transforms
            IPart rootPart = m_Context.GetBasePart() as IPart;
            // Root part node that IsPartDetached treats specially: it counts as detached only when
            // moved away from its world home.
            IHierarchyPartNode rootPartNode = rootPart.AssociatedHierarchyNode;

            // Parts visible in the live scene; AddHierarchyCommands consults it only when the
            // captured state includes ShowHierarchyView.
            IHierarchyNodeCollection visibleParts = context.HierarchyRoot.Collect(NodeCollector.Selector.PartNodes & NodeCollector.Selector.VisibleNodes);

            // Create animation transforms
            if (updateInternals)
                m_NodeStates.Clear();
            // Walks the whole hierarchy, filling node states when updating, the transform tables,
            // and the visible, invisible and detached lists. Node states are cleared first only
            // when updating, since otherwise the stored ones are the source.
            AddHierarchyCommands(context.HierarchyRoot, updateInternals, visibleParts, rootPartNode);

            // One command carries both transform tables and the locked assembly IDs; every entry
            // added by AddHierarchyCommands is flagged false in IsWorldTransformTable.
            command = new Command(hub.Events[typeof(ChangeNodesTransforms)],
                          new ChangeNodesTransforms.Arguments(new ChangeNodesTransforms.Arguments.Values(HierarchyNodeTransformations, IsWorldTransformTable, m_LockedAssembliesIds)));
            Commands.Add(command);

            // With updating off, the previously stored selection is re-issued unchanged.
            if (updateInternals)
                m_SelectedParts = context.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes);

            command = new Command(hub.Events[typeof(SelectNodes)],
                        new SelectNodes.Arguments(new SelectNodes.Arguments.Values(m_SelectedParts, false)));
            m_NonInterpolatedCommands.Add(command);

            // Turn on visiblity
            if (m_VisibleNodes.Count > 0)
            {
                command = new Command(hub.Events[typeof(ChangeNodesVisibility)],
                             new ChangeNodesVisibility.Arguments(new ChangeNodesVisibility.Arguments.Values(m_VisibleNodes, true)));
                m_NonInterpolatedCommands.Add(command);
            }

            // Turn off visiblity
            if (m_InvisibleNodes.Count > 0)
            {
                command = new Command(hub.Events[typeof(ChangeNodesVisibility)],
                            new ChangeNodesVisibility.Arguments(new ChangeNodesVisibility.Arguments.Values(m_InvisibleNodes, false)));
                m_NonInterpolatedCommands.Add(command);
            }

            // Second state command, now with the full captured flags including ShowHierarchyView
            // if it was kept.
            command = new Command(hub.Events[typeof(ChangeKnowledgeObjectState)],
                         new ChangeKnowledgeObjectState.Arguments(new ChangeKnowledgeObjectState.Arguments.Values(m_CurrentState)));
            m_NonInterpolatedCommands.Add(command);

            // Turn on visibility of callouts
            Dictionary<ICallout, Boolean> calloutStates = new Dictionary<ICallout, Boolean>();
            foreach (ICallout callout in context.CalloutManager.Callouts)
            {
                if (callout.IsVisible)
                    m_VisibleCallouts.Add(callout);

                calloutStates.Add(callout, callout.IsVisible);
            }
            command = new Command(hub.Events[typeof(ChangeCalloutVisibility)],
                new ChangeCalloutVisibility.Arguments(new ChangeCalloutVisibility.Arguments.Values(calloutStates, false, true)));
            m_NonInterpolatedCommands.Add(command);

            // The stored z-order is rebuilt from the primary canvas's controls, in the order the
            // canvas lists them.
            m_GraphicDrawingsInZorder.Clear();

            foreach (var control in ((RenderCanvas)context.PrimaryCanvas).Controls)
            {
                var drawing = control as IGraphicDrawing;
                // Controls that are not drawings, and callout connectors, are not part of the
                // stored z-order.
                if (drawing == null || drawing is CalloutConnector)
                    continue;

                // A callout box control is replaced by its model, and skipped entirely when it has
                // no parent callout or that callout is hidden.
                var calloutBoxUi = drawing as ICalloutBoxUserInterface;
                if (calloutBoxUi != null)
                {
                    if (calloutBoxUi.ParentCallout == null || !calloutBoxUi.ParentCallout.IsVisible)
                        continue;

                    drawing = calloutBoxUi.Model;
                }

                if (drawing is ShapeConnector)
                    continue;

                // Outline drawings are stored as clones rather than the live canvas objects; when
                // a clone is tied to a part, its connector is hidden.
                var outline = drawing as IOutlineDrawing;
                if (outline != null)
                {
                    drawing = outline.Clone();
                    var outlineImpl = drawing as OutlineDrawing;
                    if (outlineImpl != null && outlineImpl.AssociatedPart != null)
                    {
                        Invariant.ObjectNotNull(outlineImpl.Connector, "clonedShape.Connector");
                        outlineImpl.Connector.Visible = false;
                    }
                }

                // Prevents the same drawing object from being listed twice in the z-order.
                if (!m_GraphicDrawingsInZorder.Contains(drawing))
                    m_GraphicDrawingsInZorder.Add(drawing);
            }

            m_NonInterpolatedCommands.Add(new Command(
                                            hub.Events[typeof(SetZorder)], new SetZorder.Arguments(
                                                new SetZorder.Arguments.Values(m_GraphicDrawingsInZorder))));

            // The indicator is replaced only when updating; it must have been drawn on and have a
            // non-transparent pixel, otherwise the stored indicator becomes null.
            if (updateInternals)
                SetGraphicIndicator(context.GraphicIndicatorManager.ActiveGraphicIndicator, true, true);

            // A command is added in both branches, so the frame always sets the indicator, passing
            // null when it has none.
            if (m_GraphicIndicator != null)
            {
                command = new Command(hub.Events[typeof(ChangeGraphicIndicator)],
                    new ChangeGraphicIndicator.Arguments(
                        new ChangeGraphicIndicator.Arguments.Values(m_GraphicIndicator)));
                m_NonInterpolatedCommands.Add(command);
            }
            else
            {
                var clearIndicatorCommand = new Command(hub.Events[typeof(ChangeGraphicIndicator)],
                    new ChangeGraphicIndicator.Arguments(
                        new ChangeGraphicIndicator.Arguments.Values(null)));
                m_NonInterpolatedCommands.Add(clearIndicatorCommand);
            }

            // Read from the active camera on every build; a detail command is added only when the
            // camera reports a value.
            m_LineDrawingDetailLevel = context.PrimaryViewport.RenderViewport.ActiveCamera.OutlineSurfaceDetail;
            if (m_LineDrawingDetailLevel.HasValue)
            {
                m_NonInterpolatedCommands.Add(new Command(
                                              hub.Events[typeof(ChangeLineDrawingDetails)],
                                              new ChangeLineDrawingDetails.Arguments(
                                                  new ChangeLineDrawingDetails.Arguments.Values(
                                                      (float)m_LineDrawingDetailLevel.Value))));
            }

            // Constraint enabling sits in the interpolated Commands, while disabling sits among
            // the non-interpolated ones.
            Commands.Add(
                new Command(hub.Events[typeof(EnableConstraints)],
                            new EnableConstraints.Arguments(new EnableConstraints.Arguments.Values(m_Constraints))));

            // Each world clip set is cloned so the frame holds its own sets; when not updating,
            // the stored sets are reused.
            if (updateInternals)
            {
                m_ClippingSets = new ArrayList();
                foreach (ClipPlaneSet clipPlaneSet in context.ActiveConfiguration.ClippingDataManager.WorldClipsSets)
                    m_ClippingSets.Add(clipPlaneSet.Clone());
            }

            // Clipping values are cleared before the stored sets are applied, so planes from
            // another frame do not remain.
            Commands.Add(
                new Command(
                    hub.Events[typeof(ClearClippingValues)], new ClearClippingValues.Arguments(
                                                                 new ClearClippingValues.Arguments.Values())));
            Commands.Add(
                new Command(
                    hub.Events[typeof(SetWorldSpaceClipping)],
                    new SetWorldSpaceClipping.Arguments(new SetWorldSpaceClipping.Arguments.Values(m_ClippingSets))));

            // Flow state is captured from the active configuration and then wrapped in a
            // non-interpolated apply command.
            CaptureFlowStateReferences(context.ActiveConfiguration.FlowManager);
            AddCommandToApplyFlowStateReferences(hub);

            // Animated constraints are captured and, when any need display, a show command is
            // added to Commands.
            CaptureAnimatedConstraints();
            BuildShowAnimatedConstraintsCommand(hub);

            hub.Events[typeof(UnlockDisplay)].Invoke(this, null);
        }
        
        public void CaptureFlowStateReferences(IFlowManager flowManager)
        {
            // Replaces the stored references with a fresh mapping from the flow manager; commands
            // are not rebuilt here.
            FlowStateReferences = new FlowStateReferencesMapper().Map(flowManager);
        }

        /// <summary>
        /// Regenerates both command lists from stored fields only. The context is read for its
        /// camera list, part hierarchy, callouts and constraint manager, but their states come from
        /// this frame. It needs a non-null m_Context with a registered hub, and it reuses
        /// HierarchyNodeTransformations and IsWorldTransformTable as they stand.
        /// </summary>
        public void BuildCommandsFromCurrentState()
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            // Narrows the stored flags the same way every capture does, before they go into the
            // two state commands.
            SetCurrentContextState();
            EventHub hub = EventHubController.Instance[((KnowledgeObjectContext)m_Context).EventHubKey];

            Commands.Clear();
            m_NonInterpolatedCommands.Clear();
            m_VisibleNodes.Clear();
            m_VisibleCallouts.Clear();
            m_InvisibleNodes.Clear();
            m_DetachedNodes.Clear();
            // After a context close the node states hold no node references; they are resolved by
            // ID from the current context before anything below uses them.
            if (m_NodeReferencesCleared)
                RestoreNodeReferences();

            BuildDisableConstraintsCommand();

            // Build commands
            Command command = new Command(hub.Events[typeof(ChangeKnowledgeObjectState)],
                    new ChangeKnowledgeObjectState.Arguments(
                      new ChangeKnowledgeObjectState.Arguments.Values(m_CurrentState & (~KnowledgeObjectContextState.ShowHierarchyView))));
            m_NonInterpolatedCommands.Add(command); // Indicator will be turned on do to being called into the name space

            // Turn on cameras
            CameraViewProperties properties;
            // Only cameras with a stored entry get a command; the clamped zoom is written back
            // into the stored entry.
            foreach (Camera camera in m_Context.Cameras.Values)
            {
                if (m_CameraProperties.Contains(camera.ID))
                {
                    properties = m_CameraProperties[camera.ID];
                    properties.zoom = Math.Min(properties.zoom, camera.GetMaxScaling(m_Context));
                    m_CameraProperties[camera.ID] = properties;

                    Commands.Add(
                        new Command(hub.Events[typeof
                          (ChangeCameraProperties)], new ChangeCameraProperties.Arguments(
                                                       new ChangeCameraProperties.Arguments.Values(camera, properties))));
                }
            }

            // Get relative home and create animation transforms
            IPart rootPart = m_Context.GetBasePart() as IPart;
            Invariant.ObjectNotNull(rootPart, "rootPart");
            IHierarchyPartNode rootPartNode = rootPart.AssociatedHierarchyNode;

            // Visibility comes from each part's stored state, so every part node must have an
            // entry in m_NodeStates.
            foreach (IHierarchyPartNode node in m_Context.HierarchyRoot.Enumerate(NodeCollector.Selector.PartNodes))
            {
                if (m_NodeStates[node.ID].Visible)
                    m_VisibleNodes.Add(node);
                else
                    m_InvisibleNodes.Add(node);

                if (IsPartDetached(node, rootPartNode))
                    m_DetachedNodes.Add(node);
            }

            Commands.Add(
                new Command(hub.Events[typeof(ChangeNodesTransforms)],
                            new ChangeNodesTransforms.Arguments(new ChangeNodesTransforms.Arguments.Values(HierarchyNodeTransformations, IsWorldTransformTable, m_LockedAssembliesIds))));

            m_NonInterpolatedCommands.Add(new Command(
                                            hub.Events[typeof(SelectNodes)],
                                            new SelectNodes.Arguments(new SelectNodes.Arguments.Values(m_SelectedParts, false))));

            if (m_VisibleNodes.Count > 0)
                m_NonInterpolatedCommands.Add(new Command(
                                            hub.Events[typeof(ChangeNodesVisibility)],
                                            new ChangeNodesVisibility.Arguments(new ChangeNodesVisibility.Arguments.Values(m_VisibleNodes, true))));

            if (m_InvisibleNodes.Count > 0)
                m_NonInterpolatedCommands.Add(new Command(
                                            hub.Events[typeof(ChangeNodesVisibility)],
                                            new ChangeNodesVisibility.Arguments(new ChangeNodesVisibility.Arguments.Values(m_InvisibleNodes, false))));

            m_NonInterpolatedCommands.Add(new Command(
                                            hub.Events[typeof(ChangeKnowledgeObjectState)],
                                            new ChangeKnowledgeObjectState.Arguments(new ChangeKnowledgeObjectState.Arguments.Values(m_CurrentState))));

            // Turn on visibility of callouts
            Dictionary<ICallout, Boolean> calloutStates = new Dictionary<ICallout, Boolean>();
            // A callout counts as visible here when its box is in the stored z-order list; unlike
            // BuildCommands, callouts that are not visible get no false entry in the command.
            foreach (ICallout callout in m_Context.CalloutManager.Callouts)
            {
                if (m_GraphicDrawingsInZorder.Contains(callout.CalloutBox))
                {
                    m_VisibleCallouts.Add(callout);
                    calloutStates.Add(callout, true);
                }
            }

            m_NonInterpolatedCommands.Add(new Command(
                                            hub.Events[typeof(ChangeCalloutVisibility)],
                                            new ChangeCalloutVisibility.Arguments(new ChangeCalloutVisibility.Arguments.Values(calloutStates, false, true))));

            if (m_LineDrawingDetailLevel.HasValue)
            {
                m_NonInterpolatedCommands.Add(new Command(
                                              hub.Events[typeof(ChangeLineDrawingDetails)],
                                              new ChangeLineDrawingDetails.Arguments(
                                                  new ChangeLineDrawingDetails.Arguments.Values(
                                                      (float)m_LineDrawingDetailLevel.Value))));
            }

            Commands.Add(
                new Command(hub.Events[typeof(EnableConstraints)],
                            new EnableConstraints.Arguments(new EnableConstraints.Arguments.Values(m_Constraints))));

            // Added even when the stored indicator is null.
            m_NonInterpolatedCommands.Add(new Command(
                                            hub.Events[typeof(ChangeGraphicIndicator)],
                                            new ChangeGraphicIndicator.Arguments(new ChangeGraphicIndicator.Arguments.Values(m_GraphicIndicator))));

            m_NonInterpolatedCommands.Add(new Command(
                                            hub.Events[typeof(SetZorder)], new SetZorder.Arguments(
                                            new SetZorder.Arguments.Values(m_GraphicDrawingsInZorder))));

            Commands.Add(
                new Command(
                    hub.Events[typeof(ClearClippingValues)], new ClearClippingValues.Arguments(
                                                                 new ClearClippingValues.Arguments.Values())));
            Commands.Add(
                new Command(
                    hub.Events[typeof(SetWorldSpaceClipping)],
                    new SetWorldSpaceClipping.Arguments(new SetWorldSpaceClipping.Arguments.Values(m_ClippingSets))));

            // Flow and animated constraint commands use the stored data as is; nothing is
            // recaptured from the context.
            AddCommandToApplyFlowStateReferences(hub);
            BuildShowAnimatedConstraintsCommand(hub);
        }

        /// <summary>
        /// Replaces the stored scene from the live context without building commands. Context
        /// state, camera views, one node state per non-root node, selected node IDs, the graphic
        /// indicator and the clip set list are taken afresh.
        /// </summary>
        public void SaveCurrentState()
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            if (m_ClippingSets != null)
                m_ClippingSets.Clear();

            // The previous indicator object is cleared before a clone of the live one replaces it.
            if (m_GraphicIndicator != null)
                m_GraphicIndicator.Clear();

            m_SelectedParts.Clear();
            m_SelectedPartsIDs.Clear();
            (m_CameraProperties as CameraPropertiesDictionary).Clear();
            m_NodeStates.Clear();
            m_CalloutText.Clear();

            m_CurrentState = m_Context.CurrentState;
            SetCurrentContextState();

            foreach (Camera camera in m_Context.Cameras.Values)
                m_CameraProperties.Add(camera.ID, camera.CurrentView);

            IHierarchyNodeCollection allNodes = m_Context.HierarchyRoot.Collect(!NodeCollector.Selector.Root);
            // Branch and part nodes alike get a state here, not only parts.
            foreach (IHierarchyNode node in allNodes.Values)
                m_NodeStates.Add(node.ID, new NodeStateDictionary.NodeState(node));

            // Selection is recorded as IDs in m_SelectedPartsIDs; m_SelectedParts stays cleared.
            foreach (IHierarchyNode node in m_Context.HierarchyRoot.Enumerate(NodeCollector.Selector.SelectedNodes))
                m_SelectedPartsIDs.Add(node.ID);

            // Cloned but without the drawn-on test, so any live indicator with a non-transparent
            // pixel is kept.
            SetGraphicIndicator(m_Context.GraphicIndicatorManager.ActiveGraphicIndicator, false, true);

            m_ClippingSets = (ArrayList)m_Context.ActiveConfiguration.ClippingDataManager.WorldClipsSets.Clone();
        }

        /// <summary>
        /// Updates one node's stored transforms and its entries in the transform tables, flagged as
        /// relative. A node without a stored state is left out of the tables but still gets the
        /// detached check. Commands are not rebuilt here.
        /// </summary>
        public void UpdateHierarchyTransform(IHierarchyNode node, IMatrix4x4 worldTransform, IMatrix4x4 relativeTransform)
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            // Read before the transform changes so ResetDetachedNodes can compare the old and new
            // detached status.
            bool wasNodeDetached = m_DetachedNodes.Contains(node.ID);

            if (NodeStates[node.ID] != null)
            {
                NodeStates[node.ID].SetTransform(worldTransform, relativeTransform);
                HierarchyNodeTransformations.Remove(node);
                HierarchyNodeTransformations.Add(node, NodeStates[node.ID].RelativeTransformation);
                IsWorldTransformTable.Remove(node);
                IsWorldTransformTable.Add(node, false);
            }

            ResetDetachedNodes(node, wasNodeDetached);
        }

        /// <summary>
        /// The dictionary argument is not used; this forwards to the three-argument overload.
        /// </summary>
        public void UpdateHierarchyTransform(IHierarchyNode node, IMatrix4x4 worldTransform, IMatrix4x4 relativeTransform, IKeyFrameDictionary dictionary)
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            UpdateHierarchyTransform(node, worldTransform, relativeTransform);
        }

        /// <summary>
        /// Re-stores the base part's world transform as its relative transform and marks its table
        /// entry as world, since a base part has no parent to be relative to.
        /// </summary>
        public void UpdateTransformForBasePart()
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            // On a base part change, there is no relative transform, so we have to set the world
            // transform as the relative transform
            IPart basePart = m_Context.GetBasePart() as RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.Part;
            INodeState basePartState = NodeStates[basePart.AssociatedHierarchyNode.ID];
            basePartState.SetTransform(basePartState.WorldTransformation, basePartState.WorldTransformation);
            HierarchyNodeTransformations[basePart.AssociatedHierarchyNode] = basePartState.WorldTransformation;
            IsWorldTransformTable[basePart.AssociatedHierarchyNode] = true;
        }

        /// <summary>
        /// Replaces both transform tables with each node state's world transform flagged true, then
        /// rebuilds the commands so ChangeNodesTransforms carries the new tables.
        /// </summary>
        public void UseWorldTransformsForAll()
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            HierarchyNodeTransformations.Clear();
            IsWorldTransformTable.Clear();

            foreach (INodeState nodeState in NodeStates.AllValues)
            {
                HierarchyNodeTransformations.Add(nodeState.HierarchyNode, nodeState.WorldTransformation);
                IsWorldTransformTable.Add(nodeState.HierarchyNode, true);
            }

            BuildCommandsFromCurrentState();
        }

        /// <summary>
        /// A relative path is passed to the AudioPath setter unchanged; a rooted one is first made
        /// relative to the folder of the knowledge object's original location. Either way the
        /// setter's extension check and sound events apply.
        /// </summary>
        public void SetRelativeAudioPath(String audioPath)
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            if (!Path.IsPathRooted(audioPath))
                AudioPath = audioPath;
            else
            {
                AudioPath = PathConverter.GetRelativePath(audioPath,
                    Path.GetDirectoryName(m_Context.KnowledgeObject.KnowledgeObjectOriginalLocation));
            }
        }

        /// <summary>
        /// Cleans up any CalloutBox graphic drawings that have had their ParentCallout set to null
        /// </summary>
        public void RemoveDisposedCallouts()
        {
            // Works on the live list, walking backwards so RemoveAt does not shift entries not yet
            // visited; boxes whose parent callout is missing or disposed are removed. Commands are
            // not rebuilt.
            List<IGraphicDrawing> drawings = GraphicDrawingsInZorder;
            for (int i = drawings.Count - 1; i >= 0; --i)
            {
                ICalloutBox box = drawings[i] as ICalloutBox;
                if (box == null)
                    continue;

                if ((box.ParentCallout == null) || box.ParentCallout.IsDisposed)
                {
                    drawings.RemoveAt(i);
                }
            }
        }

        public void RemoveVisibleAcknowledgeableCallouts()
        {
            // Filters a copy of the visible callouts, backwards for the same index reason, then
            // assigns it through VisibleCallouts, which also moves the remaining callout boxes to
            // the top of the z-order and rebuilds the commands.
            var list = new List<ICallout>(m_VisibleCallouts);
            for (int i = list.Count - 1; i >= 0; --i)
            {
                if (list[i].IsAcknowledgeable)
                    list.RemoveAt(i);
            }
            VisibleCallouts = list;
        }

        public void DisableAllAnimatedConstraints()
        {
            // Animated constraints are removed from a copy because removing from m_Constraints
            // while enumerating its keys would throw. Removed IDs then fall into the disable
            // command, unknown IDs are kept, the animated map is emptied and the commands are
            // rebuilt.
            IConstraintManager constraintManager = m_Context.ConstraintManager;
            Dictionary<string, bool> updatedConstraints = new Dictionary<string, bool>(m_Constraints);
            foreach (String key in m_Constraints.Keys)
            {
                IConstraint constraint = constraintManager.GetConstraintByID(key);
                if ((constraint != null) && (constraint is IAnimatedConstraint))
                {
                    updatedConstraints.Remove(key);
                }
            }
            m_Constraints = updatedConstraints;
            AnimatedConstraints = new Dictionary<String, TimeSpan>();
            BuildCommandsFromCurrentState();
        }
        #endregion

        #region Clean Up
        /// <summary>
        /// Explicit ICloneable implementation; returns the same copy as the public Clone.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Calling Dispose a second time throws ObjectDisposedException. The indicator and every
        /// node state are disposed, all collections emptied and released, hub subscriptions
        /// removed, and the base frame disposed before the disposed flag is set.
        /// </summary>
        public void Dispose()
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            if (m_NonInterpolatedCommands != null)
            {
                m_NonInterpolatedCommands.Clear();
                m_NonInterpolatedCommands = null;
            }
            if (m_GraphicIndicator != null)
            {
                ((IDisposable)m_GraphicIndicator).Dispose();
                m_GraphicIndicator = null;
            }
            if (m_GraphicDrawingsInZorder != null)
            {
                m_GraphicDrawingsInZorder.Clear();
                m_GraphicDrawingsInZorder = null;
            }
            if (m_Constraints != null)
            {
                m_Constraints.Clear();
                m_Constraints = null;
            }
            if (m_NodeStates != null)
            {
                // Node states are visited by integer index before the dictionary is cleared.
                for (int i = 0; i < m_NodeStates.Count; ++i)
                {
                    INodeState state = m_NodeStates[i];
                    ((IDisposable)state).Dispose();
                }
                m_NodeStates.Clear();
                m_NodeStates = null;
            }
            if (m_ClippingSets != null)
            {
                m_ClippingSets.Clear();
                m_ClippingSets = null;
            }
            if (m_SelectedParts != null)
            {
                m_SelectedParts.Clear();
                m_SelectedParts = null;
            }
            if (m_SelectedPartsIDs != null)
            {
                m_SelectedPartsIDs.Clear();
                m_SelectedPartsIDs = null;
            }
            if (m_CameraProperties != null)
            {
                (m_CameraProperties as CameraPropertiesDictionary).Clear();
                m_CameraProperties = null;
            }
            if (m_DetachedNodes != null)
            {
                m_DetachedNodes.Clear();
                m_DetachedNodes = null;
            }
            if (m_CalloutText != null)
            {
                m_CalloutText.Clear();
                m_CalloutText = null;
            }
            if (m_VisibleNodes != null)
            {
                m_VisibleNodes.Clear();
                m_VisibleNodes = null;
            }
            if (m_InvisibleNodes != null)
            {
                m_InvisibleNodes.Clear();
                m_InvisibleNodes = null;
            }
            if (m_DetachedNodes != null)
            {
                m_DetachedNodes.Clear();
                m_DetachedNodes = null;
            }
            if (m_VisibleCallouts != null)
            {
                m_VisibleCallouts.Clear();
                m_VisibleCallouts = null;
            }

            m_Context = null;

            m_EventHubSubscriptions.UnsubscribeAll();

            base.Dispose();
            m_IsDisposed = true;
        }

        /// <summary>
        /// Subscribes to context change, context close and constraint change on the hub this frame
        /// registers with, after the base registration.
        /// </summary>
        protected override void OnRegisterEvents(EventHub eventHub)
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            base.OnRegisterEvents(eventHub);

            m_EventHubSubscriptions.Subscribe(eventHub, new ContextChanged.Delegate(OnContextChanged));
            m_EventHubSubscriptions.Subscribe(eventHub, new ContextClosed.Delegate(OnContextClosed));
            m_EventHubSubscriptions.Subscribe(eventHub, new ConstraintChanged.Delegate(OnConstraintChanged));
        }

        /// <summary>
        /// All subscriptions made in OnRegisterEvents are dropped before the base class
        /// unregisters.
        /// </summary>
        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            m_EventHubSubscriptions.UnsubscribeAll();
            base.OnUnregisterEvents(eventHub);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Keeps only the InteractiveMask bits and adds ShowRenderCanvas; a state of
        /// ShowHierarchyView plus any non-interactive flag becomes ShowHierarchyView plus
        /// ShowRenderCanvas.
        /// </summary>
        private void SetCurrentContextState()
        {
            // Turn on transformers and utility only. Use = to forcibly destroy user interface.
            m_CurrentState = (m_CurrentState & InteractiveMask) | KnowledgeObjectContextState.ShowRenderCanvas;
        }

        /// <summary>
        /// Recursive walk that, for each non-root node, optionally creates a node state and adds
        /// its relative transform to the tables, and for each part node sorts it into the visible,
        /// invisible and detached lists.
        /// </summary>
        private void AddHierarchyCommands(IHierarchyNode currentNode, bool updateInternals,
            IHierarchyNodeCollection visibleParts,
            IHierarchyPartNode rootPart)
        {
            // The root node is not part of the animation context
            if (!currentNode.IsRoot)
            {
                // Create the animation state and transform
                if (updateInternals)
                    m_NodeStates.Add(currentNode.ID, new NodeStateDictionary.NodeState(currentNode));
                // When not updating internals, a stored state must already exist for the node, as
                // the indexer result is used directly.
                HierarchyNodeTransformations.Add(currentNode, m_NodeStates[currentNode.ID].RelativeTransformation);
                IsWorldTransformTable.Add(currentNode, false);
            }

            if (currentNode is IHierarchyBranchNode)
            {
                IHierarchyBranchNode branchNode = currentNode as IHierarchyBranchNode;

                // Part branch, iterate through children to get root
                if (branchNode.Collect(NodeCollector.Selector.DescendantNodesOnly).Count > 0)
                {
                    foreach (IHierarchyNode node in branchNode.Children.Values)
                        AddHierarchyCommands(node, updateInternals, visibleParts, rootPart);
                }

                // Collection branch
                else if (branchNode.Children.Count > 0)
                {
                    foreach (IHierarchyNode node in
                        branchNode.Enumerate(NodeCollector.Selector.DescendantNodesOnly))
                    {
                        m_NodeStates.Add(node.ID, new NodeStateDictionary.NodeState(node));
                    }
                }
            }
            else // Part Node
            {
                IHierarchyPartNode partNode = (IHierarchyPartNode)currentNode;

                // Set visibility fromthe capture
                if ((m_CurrentState & KnowledgeObjectContextState.ShowHierarchyView)
                    == KnowledgeObjectContextState.ShowHierarchyView)
                {
                    this.m_NodeStates[partNode.ID].Visible = visibleParts.Contains(partNode.ID);
                }

                if (m_NodeStates[partNode.ID].Visible)
                    m_VisibleNodes.Add(partNode);
                else
                    m_InvisibleNodes.Add(partNode);

                if (IsPartDetached(partNode, rootPart))
                    m_DetachedNodes.Add(partNode);
            }
        }

        /// <summary>
        /// A part is detached when nothing attaches it to a parent and it is either not the root
        /// part or the root part away from its world home. A non-root part with no attachment is
        /// detached; the root part at home is not.
        /// </summary>
        private bool IsPartDetached(IHierarchyPartNode part, IHierarchyPartNode rootPart)
        {
            IActiveAttachment parentAttachment = m_Context.ActiveAttachments.GetAttachment(part.Part);

            return (parentAttachment == null) &&
                   ((part != rootPart) ||
                    !MathLibrary.IsMatrixSimilar(part.Part.WorldTransform, part.Part.WorldHomeLocation));
        }

        /// <summary>
        /// Replaces the single disable command with one listing every available constraint whose ID
        /// is absent from m_Constraints. The new command is appended, so after a later constraint
        /// change it runs last instead of first.
        /// </summary>
        private void BuildDisableConstraintsCommand()
        {
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_Context.ConstraintManager, "ConstraintManager");
            Precondition.ObjectNotNull(m_NonInterpolatedCommands, "m_NonInterpolatedCommands");
            
            if (m_NonInterpolatedCommands.Contains(m_DisableConstraintsCommand))
            {
                m_NonInterpolatedCommands.Remove(m_DisableConstraintsCommand);
            }

            var disabledConstraints = new List<IConstraint>();
            foreach (IConstraint constraint in m_Context.ConstraintManager.AvailableConstraints)
            {
                if (!m_Constraints.ContainsKey(constraint.ID))
                    disabledConstraints.Add(constraint);
            }

            EventHub hub = EventHubController.Instance[((KnowledgeObjectContext)m_Context).EventHubKey];
            m_DisableConstraintsCommand = new Command(hub.Events[typeof(DisableConstraints)],
                new DisableConstraints.Arguments(new DisableConstraints.Arguments.Values(disabledConstraints)));

            m_NonInterpolatedCommands.Add(m_DisableConstraintsCommand);
        }

        /// <summary>
        /// Follows the context that the hub announces; stored node states are not rebuilt here.
        /// </summary>
        private void OnContextChanged(object sender, ContextChanged.Arguments arguments)
        {
            m_Context = arguments.ValueObject.KnowledgeObjectContext;
        }

        /// <summary>
        /// Drops node references and all commands before releasing the context; a later
        /// BuildCommandsFromCurrentState needs a new context set through OnContextChanged first.
        /// </summary>
        private void OnContextClosed(object sender, ContextClosed.Arguments arguments)
        {
            ClearNodeReferences();
            m_Context = null;
        }

        /// <summary>
        /// Removed constraints are dropped from the stored set; the disable command is rebuilt on
        /// every change, while the other commands are left as they are.
        /// </summary>
        private void OnConstraintChanged(object sender, ConstraintChanged.Arguments args)
        {
            if (args.ValueObject.Action == ConstraintChanged.Action.Removed)
            {
                foreach (IConstraint constraint in args.ValueObject.Constraints)
                {
                    if (m_Constraints.ContainsKey(constraint.ID))
                    {
                        m_Constraints.Remove(constraint.ID);
                    }
                }
            }
            BuildDisableConstraintsCommand();
        }

        /// <summary>
        /// Leaves node states in place but without node references, so they can be re-resolved by
        /// ID later; selection, detached nodes and both command lists are emptied.
        /// </summary>
        private void ClearNodeReferences()
        {
            Precondition.ObjectNotNull(m_NodeStates, "m_NodeStates");
            foreach (NodeStateDictionary.NodeState state in m_NodeStates.AllValues)
                state.HierarchyNode = null;

            m_SelectedParts.Clear();
            m_DetachedNodes.Clear();
            m_NonInterpolatedCommands.Clear();
            Commands.Clear();

            m_NodeReferencesCleared = true;
        }

        /// <summary>
        /// Each stored node state gets its node back from the active configuration by ID; a missing
        /// node fails the invariant.
        /// </summary>
        private void RestoreNodeReferences()
        {
            Precondition.ObjectNotNull(m_NodeStates, "m_NodeStates");
            Precondition.ObjectNotNull(m_Context, "m_Context");
            Precondition.ObjectNotNull(m_Context.ActiveConfiguration, "m_Context.ActiveConfiguration");

            foreach (NodeStateDictionary.NodeState nodeState in m_NodeStates.AllValues)
            {
                nodeState.HierarchyNode = m_Context.ActiveConfiguration.HierarchyDataManager.FindNode(nodeState.ID);
                Invariant.ObjectNotNull(nodeState.HierarchyNode, "nodeState.HierarchyNode");
            }

            m_NodeReferencesCleared = false;
        }

        /// <summary>
        /// For part nodes only, the detached list is updated when the status flips: a node that was
        /// detached and whose stored relative transform now Equals its relative home is removed,
        /// and a node that was not detached and now differs is added.
        /// </summary>
        private void ResetDetachedNodes(IHierarchyNode node, bool wasNodeDetached)
        {
            IHierarchyPartNode part = node as IHierarchyPartNode;
            if (part != null)
            {
                if (wasNodeDetached && m_NodeStates[node.ID].RelativeTransformation.Equals(part.Part.RelativeHomeLocation))
                {
                    m_DetachedNodes.Remove(node);
                }
                else if (!wasNodeDetached && !m_NodeStates[node.ID].RelativeTransformation.Equals(part.Part.RelativeHomeLocation))
                {
                    m_DetachedNodes.Add(node);
                }
            }
        }

        /// <summary>
        /// True only for absolute URIs with an http, https or ftp scheme; a local path such as
        /// C:\sound.wav parses with the file scheme and gives false, and a relative path fails to
        /// parse and also gives false.
        /// </summary>
        private bool IsWebPath(string path)
        {
            bool webAudio = false;
            try
            {
                Uri uri = new Uri(path);

                if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps ||
                    uri.Scheme == Uri.UriSchemeFtp)
                    webAudio = true;
            }
            catch (ArgumentException)
            {
                webAudio = false;
            }
            catch (UriFormatException)
            {
                webAudio = false;
            }
            return webAudio;
        }
        #endregion

        #region Serializing
        /// <summary>
        /// Each aspect is written as its own byte array under its key, so the order of these calls
        /// does not matter to the reader; the serialization constructor defines the load order.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            SaveMetadata(info);
            SaveGraphicIndicator(info);
            SaveSelectedParts(info);
            SaveClippingInfo(info);
            SaveConstraints(info);
            SaveCameraProperties(info);
            SaveGraphicDrawings(info);
            SaveNodeStates(info, context);
            SaveLockedAssemblies(info);
            SaveFlowStateReferences(info);
            SaveAnimatedConstraints(info);
        }

        /// <summary>
        /// Layout: state flags as Int16, time in ticks, audio path, detail level as a float with
        /// the -1 sentinel for null, then name. LoadMetadata reads the name only when bytes remain,
        /// so data without it still loads.
        /// </summary>
        private void SaveMetadata(SerializationInfo info)
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                writer.Write(Convert.ToInt16(m_CurrentState));
                writer.Write(m_Time.Ticks);
                writer.Write(m_AudioPath);
                writer.Write(m_LineDrawingDetailLevel != null ? (float)m_LineDrawingDetailLevel : UnspecifiedDetailLevelValue);
                writer.Write(m_Name);
                writer.Flush();

                info.AddValue(MetadataKey, ((writer.BaseStream as MemoryStream).ToArray()), typeof(Byte[]));
            }
        }

        /// <summary>
        /// The indicator snapshot is saved as PNG; with no indicator an empty array is stored,
        /// which LoadGraphicIndicator turns back into null.
        /// </summary>
        private void SaveGraphicIndicator(SerializationInfo info)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                if (m_GraphicIndicator != null)
                    m_GraphicIndicator.Snapshot.Save(stream, ImageFormat.Png);

                info.AddValue(GraphicIndicatorKey, stream.ToArray(), typeof(Byte[]));
            }
        }

        /// <summary>
        /// IDs are written back to back with no count; the reader consumes strings until the stream
        /// ends.
        /// </summary>
        private void SaveSelectedParts(SerializationInfo info)
        {
            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                foreach (IHierarchyNode part in m_SelectedParts.Values)
                    writer.Write(part.ID);

                info.AddValue(SelectedPartsKey, (writer.BaseStream as MemoryStream).ToArray(), typeof(Byte[]));
            }
        }

        /// <summary>
        /// Per non-empty set: plane count, environment flag, optional environment block (mode,
        /// three points, matrix, string list, scene axis entries), then each plane's normal, D
        /// value and orientation. LoadClippingSets reads the same sequence.
        /// </summary>
        private void SaveClippingInfo(SerializationInfo info)
        {
            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                foreach (ClipPlaneSet clipPlaneSet in m_ClippingSets)
                {
                    // Sets with no planes are not written at all, so they are absent after
                    // loading.
                    if (clipPlaneSet.Count <= 0)
                        continue;

                    writer.Write(clipPlaneSet.Count);

                    bool environmentData = (clipPlaneSet.EnvironmentData != null);
                    writer.Write(environmentData);
                    if (environmentData)
                    {
                        writer.Write((int)clipPlaneSet.EnvironmentData.Mode);
                        WritePoint3D(writer, clipPlaneSet.EnvironmentData.CameraUp);
                        WritePoint3D(writer, clipPlaneSet.EnvironmentData.CameraRight);
                        WritePoint3D(writer, clipPlaneSet.EnvironmentData.CameraDirection);
                        WriteMatrix4x4(writer, clipPlaneSet.EnvironmentData.CameraTransformation);
                        WriteStringList(writer, clipPlaneSet.EnvironmentData.ExplicitPartsToClip);

                        var scenePoints = clipPlaneSet.EnvironmentData.SceneAxisEndPoints;
                        Invariant.ObjectNotNull(scenePoints, "scenePoints");
                        writer.Write(scenePoints.Count);
                        foreach (ClippingOrientation orientation in scenePoints.Keys)
                        {
                            writer.Write((int) orientation);
                            WriteVector4(writer, scenePoints[orientation]);
                        }
                    }

                    foreach (ClipPlane clipPlane in clipPlaneSet.ClipPlanes)
                    {
                        WritePoint3D(writer, clipPlane.NormalVector);
                        writer.Write(clipPlane.DValue);
                        writer.Write((int)clipPlane.Orientation);
                    }
                }

                info.AddValue(ClippingsKey, (writer.BaseStream as MemoryStream).ToArray(), typeof(Byte[]));
            }
        }

        /// <summary>
        /// Pairs of constraint ID and enabled flag, with no count; read until the stream ends.
        /// </summary>
        private void SaveConstraints(SerializationInfo info)
        {
            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                foreach (var entry in m_Constraints)
                {
                    writer.Write(entry.Key);
                    writer.Write(entry.Value);
                }

                info.AddValue(ConstraintsKey, (writer.BaseStream as MemoryStream).ToArray(), typeof(Byte[]));
            }
        }

        /// <summary>
        /// Pairs of ID and time in total milliseconds as a double, read back with
        /// TimeSpan.FromMilliseconds.
        /// </summary>
        private void SaveAnimatedConstraints(SerializationInfo info)
        {
            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                foreach (var entry in m_AnimatedConstraints)
                {
                    writer.Write(entry.Key);
                    writer.Write(entry.Value.TotalMilliseconds);
                }

                info.AddValue(AnimatedConstraintsKey, (writer.BaseStream as MemoryStream).ToArray(), typeof(Byte[]));
            }
        }

        /// <summary>
        /// Per camera: ID, latitude, longitude, rotation, view ID with null written as an empty
        /// string, zoom, then the target's coordinates as doubles. Loading turns an empty view ID
        /// back into null.
        /// </summary>
        private void SaveCameraProperties(SerializationInfo info)
        {
            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                foreach (DictionaryEntry entry in m_CameraProperties)
                {
                    writer.Write(entry.Key.ToString());

                    var properties = m_CameraProperties[entry.Key.ToString()];
                    writer.Write(properties.latitude);
                    writer.Write(properties.longitude);
                    writer.Write(properties.rotation);
                    string viewid = properties.viewId ?? String.Empty;
                    writer.Write(viewid);
                    writer.Write(properties.zoom);

                    foreach (double value in properties.target.ToArray())
                    {
                        writer.Write(value);
                    }
                }

                info.AddValue(CameraPropertiesKey, (writer.BaseStream as MemoryStream).ToArray(), typeof(Byte[]));
            }
        }

        /// <summary>
        /// Outline drawings are written as tag, optional Line2D flags, geometry, colors, width,
        /// rotation, dash style and an association block; callout boxes with a parent are written
        /// as tag plus callout ID. Any other drawing, and boxes without a parent, are not saved.
        /// </summary>
        private void SaveGraphicDrawings(SerializationInfo info)
        {
            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                foreach (IGraphicDrawing drawing in m_GraphicDrawingsInZorder)
                {
                    if (drawing is OutlineDrawing)
                    {
                        OutlineDrawing outLine = drawing as OutlineDrawing;
                        writer.Write(outLine.GetType().Name);

                        if (outLine is Line2D)
                        {
                            Line2D line = outLine as Line2D;
                            writer.Write(line.IsBorderedLine);
                            writer.Write(line.IsArrowLine);
                            writer.Write(Convert.ToUInt16(line.LineDirection));
                        }

                        writer.Write(outLine.AbsoluteCustomRectangle.X);
                        writer.Write(outLine.AbsoluteCustomRectangle.Y);
                        writer.Write(outLine.AbsoluteCustomRectangle.Width);
                        writer.Write(outLine.AbsoluteCustomRectangle.Height);
                        writer.Write(outLine.CenterOffset.X);
                        writer.Write(outLine.CenterOffset.Y);
                        writer.Write(outLine.FillColor.A);
                        writer.Write(outLine.FillColor.R);
                        writer.Write(outLine.FillColor.G);
                        writer.Write(outLine.FillColor.B);
                        writer.Write(outLine.OutlineWidth);
                        writer.Write(outLine.OutlineColor.A);
                        writer.Write(outLine.OutlineColor.R);
                        writer.Write(outLine.OutlineColor.G);
                        writer.Write(outLine.OutlineColor.B);
                        writer.Write(outLine.RotationDegree);
                        writer.Write(Convert.ToInt16(outLine.OutlinePenDashStyle));
                        // The association flag and block are what LoadGraphicDrawings reads only
                        // for data at or above VersionWithPartAssociatedDrawings.
                        writer.Write(outLine.AssociatedPart != null);
                        if (outLine.AssociatedPart != null)
                        {
                            writer.Write(outLine.AssociatedPart.ID);
                            WritePoint3D(writer, outLine.TargetVoxel);
                            writer.Write(outLine.OffsetFromTarget.X);
                            writer.Write(outLine.OffsetFromTarget.Y);
                            writer.Write(outLine.ConnectionPoint.X);
                            writer.Write(outLine.ConnectionPoint.Y);
                        }
                    }
                    else if ((drawing is ICalloutBox) && ((drawing as ICalloutBox).ParentCallout != null))
                    {
                        writer.Write(CalloutBoxTypeName);
                        writer.Write((drawing as ICalloutBox).ParentCallout.ID);
                    }
                }

                info.AddValue(DrawingsKey, (writer.BaseStream as MemoryStream).ToArray(), typeof(Byte[]));
            }
        }

        /// <summary>
        /// Needs an AnimationDataContext as the streaming context; parts are written in its
        /// SortedParts order.
        /// </summary>
        private void SaveNodeStates(SerializationInfo info, StreamingContext context)
        {
            AnimationDataContext animationContext = context.Context as AnimationDataContext;
            Invariant.ObjectNotNull(animationContext, "animationContext");

            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                // Save the node states in the same order that will be used when loading, due to dependencies.
                foreach (IPart part in animationContext.SortedParts)
                {
                    IHierarchyPartNode partNode = part.AssociatedHierarchyNode;
                    writer.Write(partNode.ID);
                    writer.Write(m_NodeStates[part.ID].Visible);

                    // World Transformation
                    IMatrix4x4 partHome = partNode.Part.WorldHomeLocation;
                    bool isMatrixSimilar = MathLibrary.IsMatrixSimilar(
                        m_NodeStates[partNode.ID].WorldTransformation, partHome);

                    writer.Write(isMatrixSimilar);
                    if (!isMatrixSimilar)
                    {
                        // Stored as the world transform combined with the inverse of the home
                        // location; loading adds the home location back to rebuild the world
                        // transform. Values are narrowed to float, so precision is reduced.
                        IMatrix4x4 relative = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

                        relative.AddTransform(m_NodeStates[partNode.ID].WorldTransformation);
                        relative.AddTransform(partHome.Inverse());

                        var diffArray = relative.GetDifferenceArray();
                        // Written as a byte count, each entry as a byte index and a float value,
                        // then the three translation components as floats.
                        writer.Write((byte)diffArray.Count);

                        foreach (var pair in diffArray)
                        {
                            writer.Write((byte)pair.Key);
                            writer.Write((float)pair.Value);
                        }

                        foreach (double value in relative.Translation.ToArray())
                        {
                            writer.Write((float)value);
                        }
                    }
                }

                info.AddValue(NodeStatesKey, (writer.BaseStream as MemoryStream).ToArray(), typeof(Byte[]));
            }
        }

        /// <summary>
        /// Plain sequence of IDs, no count; LoadLockedAssemblies keeps only IDs still present in
        /// the hierarchy.
        /// </summary>
        private void SaveLockedAssemblies(SerializationInfo info)
        {
            using (BinaryWriter writer = new BinaryWriter(new MemoryStream()))
            {
                foreach (String id in m_LockedAssembliesIds)
                    writer.Write(id);

                info.AddValue(LockedAssembliesKey, (writer.BaseStream as MemoryStream).ToArray(), typeof(Byte[]));
            }
        }

        /// <summary>
        /// Writes X, Y and Z in that order; ReadPoint3D reads them back as doubles.
        /// </summary>
        private void WritePoint3D(BinaryWriter writer, IPoint3D data)
        {
            Precondition.ArgumentNotNull(writer, "writer");
            Precondition.ArgumentNotNull(data, "data");

            writer.Write(data.X);
            writer.Write(data.Y);
            writer.Write(data.Z);
        }

        /// <summary>
        /// Same compact matrix layout as node states: byte entry count, byte index and float value
        /// pairs, then three translation floats; ReadMatrix4x4 mirrors it.
        /// </summary>
        private void WriteMatrix4x4(BinaryWriter writer, IMatrix4x4 data)
        {
            Precondition.ArgumentNotNull(writer, "writer");
            Precondition.ArgumentNotNull(data, "data");

            var diffArray = data.GetDifferenceArray();
            writer.Write((byte)diffArray.Count);

            foreach (var pair in diffArray)
            {
                writer.Write((byte)pair.Key);
                writer.Write((float)pair.Value);
            }

            foreach (double value in data.Translation.ToArray())
            {
                writer.Write((float)value);
            }
        }

        /// <summary>
        /// A null list is written as a count of 0, and ReadStringList returns null for a count of
        /// 0, so both null and empty lists load back as null.
        /// </summary>
        private void WriteStringList(BinaryWriter writer, IList<string> data)
        {
            Precondition.ArgumentNotNull(writer, "writer");
            int count = data != null ? data.Count : 0;
            writer.Write(count);
            for (int index = 0; index < count; ++index)
            {
                writer.Write(data[index]);
            }
        }

        /// <summary>
        /// Writes X, Y, Z and W in order; ReadVector4 reads four doubles in the same order.
        /// </summary>
        private void WriteVector4(BinaryWriter writer, IVector4 data)
        {
            Precondition.ArgumentNotNull(writer, "writer");
            Precondition.ArgumentNotNull(data, "data");

            writer.Write(data.X);
            writer.Write(data.Y);
            writer.Write(data.Z);
            writer.Write(data.W);
        }

        /// <summary>
        /// The streaming context must carry an AnimationDataContext; the base frame is registered
        /// with its context's hub key. Field initializers have already created the empty
        /// collections the loaders fill.
        /// </summary>
        protected KeyFrame(SerializationInfo info, StreamingContext context)
            :
                base(((AnimationDataContext)context.Context).Context.EventHubKey)
        {
            AnimationDataContext animationContext = context.Context as AnimationDataContext;
            Invariant.ObjectNotNull(animationContext, "animationContext");

            m_Context = animationContext.Context;
            IHierarchyNodeCollection allNodes = animationContext.AllNodes;

            // Metadata comes first because audio lookup needs m_Context; node states are loaded
            // after the drawings and before locked assemblies; commands are built only once every
            // aspect is in place.
            LoadMetadata(info, animationContext);
            LoadGraphicIndicator(info);
            LoadSelectedParts(info, allNodes);
            LoadClippingSets(info);
            LoadConstraints(info);
            LoadCameraProperties(info);
            LoadGraphicDrawings(info, animationContext.LoadedVersion);
            LoadNodeStates(info, allNodes, animationContext.IsAnimationDataReadOnly, animationContext.PreviouslyProcessedKeyFrame);
            LoadLockedAssemblies(info, allNodes);
            LoadFlowStateReferences(info);
            LoadAnimatedConstraints(info);

            BuildCommandsFromCurrentState();

            // In read-only mode this frame becomes the previous frame passed to the next frame's
            // read-only node state generation.
            if (animationContext.IsAnimationDataReadOnly)
                animationContext.PreviouslyProcessedKeyFrame = this;
        }

        /// <summary>
        /// Reads the fields in the order SaveMetadata wrote them; the audio path is resolved to a
        /// local path while reading.
        /// </summary>
        private void LoadMetadata(SerializationInfo serializationInfo, AnimationDataContext animationContext)
        {
            Precondition.ArgumentNotNull(serializationInfo, "serializationInfo");
            Precondition.ArgumentNotNull(animationContext, "animationContext");

            byte[] info = (serializationInfo.GetValue(MetadataKey, typeof(Byte[])) as Byte[]);
            using (BinaryReader reader = new BinaryReader(new MemoryStream(info)))
            {
                m_CurrentState = (KnowledgeObjectContextState)reader.ReadInt16();
                m_Time = new TimeSpan(reader.ReadInt64());
                m_AudioPath = reader.ReadString();
            	#region Load Audio
                // When the stored audio cannot be located, the stored path is kept and a warning
                // is recorded under the animation name and formatted key frame time.
                if (!string.IsNullOrEmpty(m_AudioPath))
                {
                    Invariant.ObjectNotNull(m_Context,"m_Context");
                    string audioPath = AnimationXmlDataLoader.GetAudioLocalPath(m_AudioPath, m_Context.KnowledgeObject,m_Context.EventHubKey);
                    bool audioFound = !string.IsNullOrEmpty(audioPath);

                    if (audioFound)
                    {
                        m_AudioPath = audioPath;
                    }
                    else
                    {
                        string animationAndKeyFrame = string.Format(StringsResources.AnimationAndKeyFrameFormat,
                            animationContext.CurrentAnimationName, TimeSpanToString(m_Time));
                        animationContext.AudioMissingWarnings.Add(animationAndKeyFrame, m_AudioPath);
                    }
                }
            	#endregion

                float detialLevel = reader.ReadSingle();
                // The -1 sentinel becomes null; any other value is kept as the detail level.
                m_LineDrawingDetailLevel = detialLevel != UnspecifiedDetailLevelValue ? detialLevel : (float?)null;

                // Data that ends before the name leaves m_Name empty.
                if (reader.BaseStream.Length > reader.BaseStream.Position)
                    m_Name = reader.ReadString();
            }
        }

        /// <summary>
        /// Same formatting as FormattedTime: minutes, seconds and tenths, e.g. 0:12.345 gives 0, 12
        /// and 3.
        /// </summary>
        private string TimeSpanToString(TimeSpan time)
        {
            return String.Format(StringsResources.TimeFormat, time.Minutes, time.Seconds, time.Milliseconds/100);
        }

        private void LoadGraphicIndicator(SerializationInfo serializationInfo)
        {
            Invariant.ObjectNotNull(serializationInfo, "serializationInfo");

            byte[] info = serializationInfo.GetValue(GraphicIndicatorKey, typeof(Byte[])) as Byte[];
            // A missing or empty array means the frame had no indicator; otherwise the PNG bytes
            // build a new indicator.
            m_GraphicIndicator = (info != null) && (info.Length > 0)
                ? new RallaLia.PKM.Framework.ObjectManagement.GraphicIndicatorManagement.GraphicIndicator(info)
                : null;
        }

        private void LoadSelectedParts(SerializationInfo serializationInfo, IHierarchyNodeCollection allNodes)
        {
            Precondition.ArgumentNotNull(serializationInfo, "serializationInfo");
            Precondition.ArgumentNotNull(allNodes, "allNodes");

            byte[] info = (serializationInfo.GetValue(SelectedPartsKey, typeof(Byte[])) as Byte[]);
            using (BinaryReader reader = new BinaryReader(new MemoryStream(info)))
            {
                while (reader.BaseStream.Position != reader.BaseStream.Length)
                {
                    string key = reader.ReadString();
                    // Only IDs of parts that still exist are re-selected; others are skipped.
                    if (m_Context.PartManager.PartExists(key))
                        m_SelectedParts.Add(allNodes[key], false);
                }
            }
        }

        private void LoadConstraints(SerializationInfo serializationInfo)
        {
            Precondition.ArgumentNotNull(serializationInfo, "serializationInfo");

            byte[] constraintsArray = (serializationInfo.GetValue(ConstraintsKey, typeof(Byte[])) as Byte[]);
            using (BinaryReader reader = new BinaryReader(new MemoryStream(constraintsArray)))
            {
                // Replaces the constraint set with the pairs read until the stream ends.
                m_Constraints = new Dictionary<String, Boolean>();
                while (reader.BaseStream.Position != reader.BaseStream.Length)
                {
                    Invariant.ObjectNotNull(m_Context, "m_Context");
                    string key = reader.ReadString();
                    bool value = reader.ReadBoolean();
                    m_Constraints.Add(key, value);
                }
            }
        }

        private void LoadAnimatedConstraints(SerializationInfo serializationInfo)
        {
            Precondition.ArgumentNotNull(serializationInfo, "serializationInfo");

            // Started empty so data without this entry loads with no animated constraints;
            // SerializationInfo throws SerializationException for a missing name, which is caught
            // here.
            m_AnimatedConstraints = new Dictionary<string, TimeSpan>();
            byte[] constraintsArray;
            try
            {
                constraintsArray = (serializationInfo.GetValue(AnimatedConstraintsKey, typeof(Byte[])) as Byte[]);
            }
            catch (SerializationException)
            {
                // If the animated constraints are not found, don't do anything
                return;
            }

            using (BinaryReader reader = new BinaryReader(new MemoryStream(constraintsArray)))
            {
                while (reader.BaseStream.Position != reader.BaseStream.Length)
                {
                    Invariant.ObjectNotNull(m_Context, "m_Context");
                    string key = reader.ReadString();
                    TimeSpan time = TimeSpan.FromMilliseconds(reader.ReadDouble());
                    m_AnimatedConstraints.Add(key, time);
                }
            }
        }

        /// <summary>
        /// Mirrors SaveCameraProperties; entries are set through the indexer, so a repeated camera
        /// ID keeps the last one read.
        /// </summary>
        private void LoadCameraProperties(SerializationInfo serializationInfo)
        {
            Invariant.ObjectNotNull(serializationInfo, "serializationInfo");

            byte[] info = (serializationInfo.GetValue(CameraPropertiesKey, typeof(Byte[])) as Byte[]);
            using (
                BinaryReader reader = new BinaryReader(new MemoryStream(info)))
            {
                while (reader.BaseStream.Position != reader.BaseStream.Length)
                {
                    string key = reader.ReadString();

                    CameraViewProperties properties = new CameraViewProperties();
                    properties.latitude = reader.ReadDouble();
                    properties.longitude = reader.ReadDouble();
                    properties.rotation = reader.ReadDouble();
                    string viewid = reader.ReadString();
                    properties.viewId = viewid == String.Empty ? null : viewid;
                    properties.zoom = reader.ReadDouble();
                    var point = N3DFactory.PrimitivesFactory.CreatePoint3D();
                    point.X = reader.ReadDouble();
                    point.Y = reader.ReadDouble();
                    point.Z = reader.ReadDouble();
                    properties.target = point;

                    m_CameraProperties[key] = properties;
                }
            }
        }

        /// <summary>
        /// Needs a context with a registered hub because shapes are constructed against that hub.
        /// </summary>
        private void LoadGraphicDrawings(SerializationInfo serializationInfo, Version loadedVersion)
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");
            EventHub hub = EventHubController.Instance[(m_Context as IEventAware).EventHubKey];
            Invariant.ObjectNotNull(hub, "hub");

            Invariant.ObjectNotNull(serializationInfo, "serializationInfo");
            byte[] info = (serializationInfo.GetValue(DrawingsKey, typeof(Byte[])) as Byte[]);
            using (BinaryReader reader = new BinaryReader(new MemoryStream(info)))
            {
                while (reader.BaseStream.Position != reader.BaseStream.Length)
                {
                    String drawingType = reader.ReadString();
                    // A callout record adds the callout's current box when the callout still
                    // exists; otherwise nothing is added and reading continues.
                    if (drawingType == CalloutBoxTypeName)
                    {
                        ICallout callout = m_Context.CalloutManager.GetCallout(reader.ReadString());
                        if (callout != null)
                        {
                            Invariant.ObjectNotNull(m_GraphicDrawingsInZorder, "m_GraphicDrawingsInZorder");
                            m_GraphicDrawingsInZorder.Add(callout.CalloutBox);
                        }
                        continue;
                    }

                    OutlineDrawing drawing = LoadDrawingDetails(reader, drawingType, hub);
                    Invariant.ObjectNotNull(drawing, "drawing");

                    bool addDrawing = true;
                    // Only data at or above VersionWithPartAssociatedDrawings has the association
                    // flag; a drawing whose part cannot be found is dropped.
                    if (loadedVersion >= VersionWithPartAssociatedDrawings)
                    {
                        if (reader.ReadBoolean())
                        {
                            addDrawing = LoadDrawingAssociatedPart(drawing, reader);
                        }
                    }

                    if (addDrawing)
                        m_GraphicDrawingsInZorder.Add(drawing);
                }
            }
        }
        
        /// <summary>
        /// Builds the shape named by the tag, then reads its geometry and style in
        /// SaveGraphicDrawings order. An unrecognised tag leaves the drawing null and fails the
        /// invariant.
        /// </summary>
        private OutlineDrawing LoadDrawingDetails(BinaryReader reader, String type, EventHub hub)
        {
            Precondition.ArgumentNotNull(reader, "reader");
            Precondition.ArgumentNotNull(type, "type");
            Precondition.ArgumentNotEmpty(type, "type");
            Precondition.ArgumentNotNull(hub, "hub");

            OutlineDrawing drawing = null;
            if (type == Line2dTypeName)
            {
                // Line2D records carry their bordered and arrow flags and direction right after
                // the tag, read here in written order.
                drawing = new Line2D(DefaultSizeRectangle, reader.ReadBoolean(), reader.ReadBoolean(),
                                     (LineDirection)reader.ReadUInt16(), hub);
            }
            else if (type == BlockArrow2dTypeName)
                drawing = new BlockArrow2D(DefaultSizeRectangle, hub);
            else if (type == Ellipse2dTypeName)
                drawing = new Ellipse2D(DefaultSizeRectangle, hub);
            else if (type == Rectangle2dTypeName)
                drawing = new Rectangle2D(DefaultSizeRectangle, hub);

            Invariant.ObjectNotNull(drawing, "drawing");

            Rectangle rectangle = new Rectangle(reader.ReadInt32(), reader.ReadInt32(),
                reader.ReadInt32(), reader.ReadInt32());
            drawing.AbsoluteCustomRectangle = rectangle;

            Point centerOffset = new Point(reader.ReadInt32(), reader.ReadInt32());
            // Parent size is derived as twice the distance from the saved location to the center
            // offset: a location of (150, 80) with an offset of (50, 30) gives a parent size of
            // (200, 100).
            drawing.ParentSize = new DrawingSize(2 * (drawing.AbsoluteCustomLocation.X - centerOffset.X),
                2 * (drawing.AbsoluteCustomLocation.Y - centerOffset.Y));
            drawing.FillColor = DrawingColor.FromArgb(reader.ReadByte(), reader.ReadByte(),
                reader.ReadByte(), reader.ReadByte());
            drawing.OutlineWidth = reader.ReadInt32();
            drawing.OutlineColor = DrawingColor.FromArgb(reader.ReadByte(), reader.ReadByte(),
                reader.ReadByte(), reader.ReadByte());
            drawing.RotationDegree = reader.ReadDouble();
            drawing.OutlinePenDashStyle = (OutlineDashStyle)reader.ReadInt16();

            return drawing;
        }

        /// <summary>
        /// Reads part ID, target point, offset and connection point before checking the part, so
        /// the stream stays aligned even when the drawing is then dropped.
        /// </summary>
        private bool LoadDrawingAssociatedPart(OutlineDrawing drawing, BinaryReader reader)
        {
            Precondition.ArgumentNotNull(drawing, "drawing");
            Precondition.ArgumentNotNull(reader, "reader");
            Invariant.ObjectNotNull(m_Context, "m_Context");

            string associatedPartId = reader.ReadString();
            IHierarchyPartNode part = m_Context.KnowledgeObject.AvailableParts[associatedPartId] as IHierarchyPartNode;
            IPoint3D target = ReadPoint3D(reader);
            drawing.OffsetFromTarget = new Point(reader.ReadInt32(), reader.ReadInt32());

            drawing.ConnectionPoint = new Point(reader.ReadInt32(), reader.ReadInt32());

            // Returning false tells LoadGraphicDrawings not to add the drawing.
            if (part == null)
                return false;
            
            drawing.Connector = new ShapeConnector(drawing.ConnectionPoint,
                                                   drawing.GetShapeLocalConnectionPoint(
                                                       drawing.AbsoluteCustomRectangle),
                                                   EventHubController.Instance[m_Context.EventHubKey]);

            // A connector is created from the connection point to the shape's local connection
            // point before the shape is bound to its part and target.
            drawing.SetTargetPart(part, target);
            return true;
        }

        /// <summary>
        /// First pass reads each record into visibility and world-location tables for parts that
        /// exist; second pass, in attachment order, turns them into node states with relative
        /// transforms; a final pass adds home-located, hidden states for parts that had no record.
        /// </summary>
        private void LoadNodeStates(SerializationInfo serializationInfo, IHierarchyNodeCollection allNodes, bool isAnimationDataReadOnly, IKeyFrame previouslyProcessedKeyFrame)
        {
            Precondition.ArgumentNotNull(serializationInfo, "serializationInfo");
            Precondition.ArgumentNotNull(allNodes, "allNodes");

            byte[] info = (serializationInfo.GetValue(NodeStatesKey, typeof(Byte[])) as Byte[]);
            var partNodes = new HierarchyNodeCollection();

            ICollection<string> deletedBranches = m_Context.ActiveConfiguration.HierarchyDataManager.DeletedBranches;
            Dictionary<IPart, bool> partVisibilityTable = new Dictionary<IPart, bool>();
            Dictionary<IPart, IMatrix4x4> partWorldLocationsTable = new Dictionary<IPart, IMatrix4x4>();

            using (BinaryReader reader = new BinaryReader(new MemoryStream(info)))
            {
                while (reader.BaseStream.Position != reader.BaseStream.Length)
                {
                    string id = reader.ReadString();
                    IHierarchyNode node = allNodes.GetByKey(id);
                    if (node != null)
                    {
                        if (node is IHierarchyPartNode)
                        {
                            // Create the animation node state and transform
                            IHierarchyPartNode partNode = (IHierarchyPartNode)node;

                            // Aggregrate main visibility data
                            bool isVisible = reader.ReadBoolean();

                            IPart part = partNode.Part;

                            // Aggregate transforms; first transform serialized as world transform
                            IMatrix4x4 worldLocation;
                            // True means the part was saved at its world home location and no
                            // matrix data follows.
                            bool isWorld = reader.ReadBoolean();
                            if (!isWorld)
                            {
                                worldLocation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

                                int numberTransforms = reader.ReadByte();
                                for (int i = 0; i < numberTransforms; ++i)
                                    worldLocation.SetDifferenceArrayElement((ushort)reader.ReadByte(), reader.ReadSingle());

                                for (int i = 0; i < 3; ++i)
                                    worldLocation.Set(i, 3, reader.ReadSingle());

                                // The stored matrix is relative to the home location, so adding
                                // the home location rebuilds the world transform.
                                worldLocation.AddTransform(part.WorldHomeLocation);
                            }
                            else
                            {
                                worldLocation = part.WorldHomeLocation;
                            }

                            // Temporarily add to memory structure, will create the animation transforms later
                            partNodes.Add(node);
                            partVisibilityTable.Add(part, isVisible);
                            partWorldLocationsTable.Add(part, worldLocation);
                        }
                    }
                    else
                    {
                        // Make sure the ID was intentionally deleted
                        IExcludedNodesManager excludedNodes = m_Context.ActiveConfiguration.ExcludedNodesManager;
                        // For an ID with no node, the record's bytes are consumed only when the ID
                        // is not a mapped excluded node, is not a deleted branch and parses as an
                        // integer.
                        if (!excludedNodes.IsNodeExcluded(id) || 
                            excludedNodes.GetExcludedNodeType(id) != ExcludedNodeType.Mapped)
                        {
                            int testId;
                            if (!deletedBranches.Contains(id) && Int32.TryParse(id, out testId))
                            {
                                // Built in as version 0.4.2.4 - still need the part node states even though 
                                // not using it. So going in reverse order just to skip data.
                                reader.ReadBoolean();
                                bool isWorld = reader.ReadBoolean();
                                if (!isWorld)
                                {
                                    int numberTransforms = reader.ReadByte();
                                    for (int i = 0; i < numberTransforms; ++i)
                                    {
                                        reader.ReadByte();
                                        reader.ReadSingle();
                                    }

                                    for (int i = 0; i < 3; ++i)
                                        reader.ReadSingle();
                                }
                            }
                        }
                    }
                }
            }

            // Create the animation state and transform
            foreach (IPart part in HierarchyDataManager.SortPartsUsingAttachments(partNodes))
            {
                // Parts snapped to another part store a transform relative to that part's world
                // transform; unsnapped parts use a copy of their world transform as their relative
                // transform.
                IHierarchyPartNode snapNode = part.GetSnapToNode();
                IMatrix4x4 relativeTransform = null;
                if (snapNode != null)
                {
                    INodeState currentSnapToState = m_NodeStates[snapNode.ID];

                    // in the case where the snapped parts were created in a preserved keyframe
                    // originally, the snapped part might be the root and was never added to the node states
                    // so we add it to ensure that we can get what we need to calculate the relative transforms
                    if (currentSnapToState == null)
                    {
                        // A missing snap target gets a hidden home-located state first, so its
                        // world transform exists for the relative calculation below.
                        AddSingleInsertedPartNodeState(snapNode, isAnimationDataReadOnly, previouslyProcessedKeyFrame);
                    }

                    relativeTransform = MathLibrary.CalculateRelativeTransform(
                        m_NodeStates[snapNode.ID].WorldTransformation,
                        partWorldLocationsTable[part]);
                }
                else
                {
                    relativeTransform = partWorldLocationsTable[part].Clone();
                }

                // In read-only mode states are generated with the previous frame's node states
                // passed in, or null for the first frame.
                INodeState nodeState = isAnimationDataReadOnly ? 
                    NodeStateDictionary.NodeState.GenerateReadOnlyNodeState(previouslyProcessedKeyFrame != null ? previouslyProcessedKeyFrame.NodeStates : null, part.AssociatedHierarchyNode, partVisibilityTable[part], partWorldLocationsTable[part], relativeTransform)
                    :new NodeStateDictionary.NodeState(part.AssociatedHierarchyNode, partVisibilityTable[part], partWorldLocationsTable[part], relativeTransform);
                
                m_NodeStates.Add(part.ID, nodeState);
                HierarchyNodeTransformations.Add(part.AssociatedHierarchyNode, relativeTransform);
                IsWorldTransformTable.Add(part.AssociatedHierarchyNode, false);

                // A part whose relative transform is not similar to its relative home is marked
                // detached.
                if (!MathLibrary.IsMatrixSimilar(relativeTransform, part.RelativeHomeLocation))
                    m_DetachedNodes.Add(part.AssociatedHierarchyNode);
            }

            // Parts absent from the saved data, for example parts added to the model after saving,
            // get a hidden state at their home location.
            AddInsertedPartNodeState(allNodes,isAnimationDataReadOnly, previouslyProcessedKeyFrame);
        }

        private void LoadLockedAssemblies(SerializationInfo serializationInfo, IHierarchyNodeCollection allNodes)
        {
            Precondition.ArgumentNotNull(serializationInfo, "serializationInfo");
            Precondition.ArgumentNotNull(allNodes, "allNodes");

            byte[] info = (serializationInfo.GetValue(LockedAssembliesKey, typeof(Byte[])) as Byte[]);
            using (BinaryReader reader = new BinaryReader(new MemoryStream(info)))
            {
                m_LockedAssembliesIds = new List<String>();
                while (reader.BaseStream.Position != reader.BaseStream.Length)
                {
                    string id = reader.ReadString();
                    if (allNodes.Contains(id))
                        m_LockedAssembliesIds.Add(id);
                }
            }
        }

        /// <summary>
        /// Ensures every part node in allNodes has a node state, delegating each to
        /// AddSingleInsertedPartNodeState.
        /// </summary>
        private void AddInsertedPartNodeState(
            IHierarchyNodeCollection allNodes, bool isAnimationDataReadOnly, IKeyFrame previouslyProcessedKeyFrame)
        {
            Precondition.ArgumentNotNull(allNodes, "allNodes");

            IHierarchyNodeCollection existingNodeStates =
                allNodes.Collect(NodeCollector.Selector.PartNodes);

            foreach (IHierarchyPartNode partNode in existingNodeStates.Values)
            {
                AddSingleInsertedPartNodeState(partNode, isAnimationDataReadOnly, previouslyProcessedKeyFrame);
            }
        }

        /// <summary>
        /// Adds a hidden node state at the home location only when the part has none yet, so parts
        /// already loaded are left untouched.
        /// </summary>
        private void AddSingleInsertedPartNodeState(IHierarchyPartNode partNode, bool isAnimationDataReadOnly, IKeyFrame previouslyProcessedKeyFrame)
        {
            Precondition.ArgumentNotNull(partNode, "partNode");

            if (m_NodeStates[partNode.ID] == null)
            {
                INodeState snappedPartState = isAnimationDataReadOnly ? 
                    NodeStateDictionary.NodeState.GenerateReadOnlyNodeState(previouslyProcessedKeyFrame != null ? previouslyProcessedKeyFrame.NodeStates : null, partNode, false, partNode.Part.WorldHomeLocation, partNode.Part.RelativeHomeLocation)
                    :new NodeStateDictionary.NodeState(partNode, false, partNode.Part.WorldHomeLocation, partNode.Part.RelativeHomeLocation);

                m_NodeStates.Add(partNode.ID, snappedPartState);
                HierarchyNodeTransformations.Add(partNode, partNode.Part.RelativeHomeLocation);
                IsWorldTransformTable.Add(partNode, false);
            }
        }

        /// <summary>
        /// Mirrors SaveClippingInfo set by set until the stream ends.
        /// </summary>
        private void LoadClippingSets(SerializationInfo serializationInfo)
        {
            Invariant.ObjectNotNull(serializationInfo, "serializationInfo");
            byte[] info = serializationInfo.GetValue(ClippingsKey, typeof(Byte[])) as Byte[];
            using (BinaryReader reader = new BinaryReader(new MemoryStream(info)))
            {
                m_ClippingSets = new ArrayList();
                while (reader.BaseStream.Position != reader.BaseStream.Length)
                {
                    var clipPlaneSet = new ClipPlaneSet();

                    int planeCount = reader.ReadInt32();
                    bool environmentData = reader.ReadBoolean();
                    if (environmentData)
                    {
                        ClippingMode mode = (ClippingMode)reader.ReadInt32();
                        IPoint3D up = ReadPoint3D(reader);
                        IPoint3D right = ReadPoint3D(reader);
                        IPoint3D direction = ReadPoint3D(reader);
                        IMatrix4x4 transformation = ReadMatrix4x4(reader);
                        IList<String> parts = ReadStringList(reader);
                        var scenePoints = new Dictionary<ClippingOrientation, IVector4>();
                        // The scene axis count is read once into the loop variable, which then
                        // counts down to zero.
                        for (int i = reader.ReadInt32(); i > 0; --i)
                        {
                            scenePoints.Add((ClippingOrientation)reader.ReadInt32(), ReadVector4(reader));
                        }

                        IClipEnvironment environment =
                            new ClipEnvironment(mode, scenePoints, up, right, direction, transformation, parts);
                        clipPlaneSet.EnvironmentData = environment;
                    }
                    
                    for (int index = 0; index < planeCount; ++index)
                    {
                        // Arguments are evaluated left to right, so the normal, D value and
                        // orientation are read in the order they were written.
                        ClipPlane plane = new ClipPlane(ReadPoint3D(reader), reader.ReadSingle(), (ClippingOrientation)reader.ReadInt32());
                        clipPlaneSet.Add(plane);
                    }

                    m_ClippingSets.Add(clipPlaneSet);
                }
            }
        }

        /// <summary>
        /// Reads three doubles in X, Y, Z order.
        /// </summary>
        private IPoint3D ReadPoint3D(BinaryReader reader)
        {
            Precondition.ArgumentNotNull(reader, "reader");

            return N3DFactory.PrimitivesFactory.CreatePoint3D(reader.ReadDouble(), reader.ReadDouble(),
                                                              reader.ReadDouble());
        }

        /// <summary>
        /// Starts from a new matrix and fills the listed entries and the three translation
        /// components of column 3.
        /// </summary>
        private IMatrix4x4 ReadMatrix4x4(BinaryReader reader)
        {
            Precondition.ArgumentNotNull(reader, "reader");

            var data = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

            int numberTransforms = reader.ReadByte();
            for (int i = 0; i < numberTransforms; ++i)
                data.SetDifferenceArrayElement((ushort)reader.ReadByte(), reader.ReadSingle());

            for (int i = 0; i < 3; ++i)
                data.Set(i, 3, reader.ReadSingle());

            return data;
        }

        /// <summary>
        /// A count of 0 returns null rather than an empty list.
        /// </summary>
        private IList<string> ReadStringList(BinaryReader reader)
        {
            Precondition.ArgumentNotNull(reader, "reader");
            IList<string> list = null;
            int count = reader.ReadInt32();
            if (count > 0)
            {
                list = new List<string>();
                for (int index = 0; index < count; ++index)
                {
                    list.Add(reader.ReadString());
                }
            }
            return list;
        }

        /// <summary>
        /// Reads four doubles in X, Y, Z, W order.
        /// </summary>
        private IVector4 ReadVector4(BinaryReader reader)
        {
            Precondition.ArgumentNotNull(reader, "reader");

            return N3DFactory.PrimitivesFactory.CreateVector4(reader.ReadDouble(), reader.ReadDouble(),
                                                              reader.ReadDouble(), reader.ReadDouble());
        }

        #endregion

        #region Utility
        /// <summary>
        /// Scans the 32bpp ARGB snapshot for any pixel with non-zero alpha. Each pixel is four
        /// bytes and the alpha byte sits at offset 3 in memory for this format; rows start at
        /// multiples of Stride, which can exceed Width times 4. A 10 by 10 fully transparent image
        /// reads all 100 pixels and returns true.
        /// </summary>
        private unsafe bool IsGraphicIndicatorEmpty(IGraphicIndicator graphicIndicator)
        {
            Precondition.ArgumentNotNull(graphicIndicator, "graphicIndicator");
            Precondition.ArgumentNotNull(graphicIndicator.Snapshot, "graphicIndicator.Snapshot");
            Precondition.Check(graphicIndicator.Snapshot.PixelFormat == PixelFormat.Format32bppArgb,
                               "Unexpected pixel format");

            bool isEmpty = true;
            Bitmap image = graphicIndicator.Snapshot;
            BitmapData bitmapData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height),
                                                   ImageLockMode.ReadOnly, image.PixelFormat);
            try
            {
                for (int row = 0; row < bitmapData.Height; ++row)
                {
                    byte* rowStart = (byte*)bitmapData.Scan0 + row * bitmapData.Stride;
                    for (int column = 0; column < bitmapData.Width; ++column)
                    {
                        byte alphaLevel = *(rowStart + column*4 + 3);
                        if (alphaLevel > 0)
                        {
                            isEmpty = false;
                            break;
                        }
                    }
                    if (!isEmpty)
                        break;
                }
            }
            finally
            {
                // Unlocked in finally so the bitmap is released even if the scan throws.
                image.UnlockBits(bitmapData);
            }

            return isEmpty;
        }

        /// <summary>
        /// Null, an undrawn indicator when checkDrawnOn is set, or an indicator with no
        /// non-transparent pixel all store null; otherwise the object itself or a clone is stored,
        /// depending on cloneSrcGraphicIndicator.
        /// </summary>
        private void SetGraphicIndicator(IGraphicIndicator srcGraphicIndicator, bool checkDrawnOn, bool cloneSrcGraphicIndicator)
        {
            if ((srcGraphicIndicator == null) ||
                (checkDrawnOn && !srcGraphicIndicator.DrawnOn) ||
                IsGraphicIndicatorEmpty(srcGraphicIndicator))
            {
                // treat this as the no-graphic-indicator case
                m_GraphicIndicator = null;
            }
            else if (!cloneSrcGraphicIndicator)
            {
                m_GraphicIndicator = srcGraphicIndicator;
            }
            else
            {
                m_GraphicIndicator = srcGraphicIndicator.Clone() as RallaLia.PKM.Framework.ObjectManagement.GraphicIndicatorManagement.GraphicIndicator;
            }
        }

        /// <summary>
        /// Appended among the non-interpolated commands with the references stored at build time.
        /// </summary>
        private void AddCommandToApplyFlowStateReferences(EventHub eventHub)
        {
            Command command = new Command(
                eventHub.Events[typeof(ApplyFlowStateReferences)],
                new ApplyFlowStateReferences.Arguments(
                    new ApplyFlowStateReferences.Arguments.Values(FlowStateReferences)));

            m_NonInterpolatedCommands.Add(command);
        }

        /// <summary>
        /// Serializes the flow state references through FlowStateReferencesSaver under their key.
        /// </summary>
        private void SaveFlowStateReferences(SerializationInfo info)
        {
            if (m_IsDisposed)
                throw new ObjectDisposedException(String.Empty);

            var memoryStream = new MemoryStream();
            using (var writer = new BinaryWriter(memoryStream))
            {
                new FlowStateReferencesSaver().Save(FlowStateReferences, writer);
            }

            // MemoryStream.ToArray still returns the written bytes after the writer has closed the
            // stream.
            var byteArray = memoryStream.ToArray();
            info.AddValue(FlowStateReferencesKey, byteArray, byteArray.GetType());
        }

        /// <summary>
        /// A missing entry yields empty references instead of failing the whole frame.
        /// </summary>
        private void LoadFlowStateReferences(SerializationInfo info)
        {
            byte[] encodedGroups;
            try
            {
                encodedGroups = (byte[])info.GetValue(FlowStateReferencesKey, typeof(byte[]));
            }
            catch (SerializationException)
            {
                // If the flows are not found, don't do anything
                FlowStateReferences = new RallaLia.PKM.Flows.Core.StateReferences.FlowStateReferences();
                return;
            }

            using (var reader = new BinaryReader(new MemoryStream(encodedGroups)))
            {
                FlowStateReferences = new FlowStateReferencesLoader().Load(reader);
            }
        }

        /// <summary>
        /// Replaces the stored map with the constraint manager's active animated constraints.
        /// </summary>
        private void CaptureAnimatedConstraints()
        {
            Invariant.ObjectNotNull(m_AnimatedConstraints, "m_AnimatedConstraints");
            Invariant.ObjectNotNull(m_Context, "m_Context");
            m_AnimatedConstraints = m_Context.ConstraintManager.GetActiveAnimatedConstraints();
        }

        /// <summary>
        /// The display map starts as a copy of the stored animated constraints, and each disabled
        /// animated constraint not already listed is added with TimeSpan.MinValue. A command is
        /// added to Commands only when the map is non-empty.
        /// </summary>
        public void BuildShowAnimatedConstraintsCommand(EventHub hub)
        {
            Precondition.ArgumentNotNull(hub, "hub");
            Dictionary<String, TimeSpan> constraintsToDisplay = new Dictionary<string, TimeSpan>(m_AnimatedConstraints);

            foreach (var entry in m_Constraints)
            {
                var constraint = m_Context.ConstraintManager.GetConstraintByID(entry.Key) as IAnimatedConstraint;
                if (constraint != null && entry.Value == false && !constraintsToDisplay.ContainsKey(constraint.ID))
                {
                    constraintsToDisplay.Add(constraint.ID, TimeSpan.MinValue);
                }
            }

            if (constraintsToDisplay.Count > 0)
            {
                Commands.Add(new Command(hub.Events[typeof(ShowAnimatedConstraints)],
                    new ShowAnimatedConstraints.Arguments(new ShowAnimatedConstraints.Arguments.Values(constraintsToDisplay))));
            }
        }
        #endregion
    }
}
