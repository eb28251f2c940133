using System.Collections;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using System.Drawing;
using System.Linq;
using Graphics = System.Drawing.Graphics;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;
using Action = RallaLia.Extensibility.Action;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.UserInterfaces;
using RallaLia.PKM.Animation.Properties;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.Animation.Events;
using RallaLia.Extensibility;
using RallaLia.PKM.N3DServices.Utilities;
using RallaLia.PKM.Sound.Events;
using RallaLia.PKM.Framework.UserInterface.Animations;

namespace RallaLia.PKM.Animation.UserInterface.Windows.Timeline
{
    #region AnimationTimeline

    /// <summary>
    /// The animation timeline shows a graphical representation of
    /// the <see cref="IKeyFrameDictionary"/> of the currently selected
    /// <see cref="IAnimationDirector"/>, provides a visual scrolling interface
    /// and allows the user to navigate, modify, cut, copy, paste, duplicate,
    /// delete and play back the current animation.
    /// </summary>
    public partial class AnimationTimeline : SplitContainer, IEventAware, ISpecifyTabText
    {
        private static readonly string MinuteSecondStringFormat = "{0,1:0}:{1,2:00}";
        private static readonly int RulerAndBarSeparatorPositionY = 9;
        private static readonly Color RulerColor = Color.DarkGray;

        #region Private Fields

        /// <summary>
        /// The maximum number of frames cached for the animation
        /// timeline.
        /// </summary>
        private static readonly int MaxCacheSnapshots = 1000;

        /// <summary>
        /// The scale to apply to the current viewport when generating
        /// viewport snapshots for the animation timeline. This value is
        /// used if the the width and height of the current viewport are
        /// 0.
        /// </summary>
        private static readonly float DefaultIndicatorImageScale = 0.125f;

        /// <summary>
        /// The margin included scroll behaviors of the animation timeline.
        /// </summary>
        private static readonly float DragScrollMargin = 25.0f;

        /// <summary>
        /// The width of pens for the Ruler of the timeline.
        /// </summary>
        private static readonly float PenWidth = 2.0f;

        /// <summary>
        /// The top offset of the timeline.
        /// </summary>
        private static readonly int TopMargin = 26;

        /// <summary>
        /// The default height of the markers denoting seconds
        /// between intervals in the animation timeline.
        /// </summary>
        private static readonly int SmallMarkHeight = 6;

        /// <summary>
        /// The default position of the ruler in the timeline.
        /// </summary>
        private static readonly int TimeLineTop = 0;

        /// <summary>
        /// The number of seconds in a minute.
        /// </summary>
        private static readonly int SecondsToMinuteRatio = 60;

        /// <summary>
        /// The horizontal offset of the ruler labels from their tick line.
        /// </summary>
        private static readonly int FontOffsetFromLine = 3;

        /// <summary>
        /// Indicates how much space in pixels is used to seperate
        /// each interval in the animation timeline.
        /// </summary>
        private static int SpacePerInterval = 20;

        /// <summary>
        /// The width of a key frame indicator image.
        /// </summary>
        internal static readonly int IndicatorWidth = 100;

        /// <summary>
        /// The height of a key frame indicator image.
        /// </summary>
        internal static readonly int IndicatorHeight = 75;

        /// <summary>
        /// The length of the timeline in seconds.
        /// </summary>
        private static int m_LengthOfTimeLineInSeconds = 60;

        /// <summary>
        /// The end time of the timeline in seconds.
        /// </summary>
        private static int m_EndTimeInSecond = 60;

        /// <summary>
        /// The number of decimal places to use when rounding
        /// fractional seconds.
        /// </summary>
        private static readonly int NumberOfDecimalToRound = 1;

        /// <summary>
        /// The color to indicate a key frame exists in the timeline.
        /// </summary>
        private static readonly Color KeyFrameExistenceMarkerColour =
            Color.Green;

        /// <summary>
        /// The left shifter for allignment purposes
        /// </summary>
        private static readonly int LeftShifter = 10;

        /// <summary>
        /// The space holder in expanded mode
        /// </summary>
        private static readonly int SpaceHolderInExpandedMode = 1;

        /// <summary>
        /// The space holder in compressed mode
        /// </summary>
        private static readonly int SpaceHolderInCompressedMode = 5;

        /// <summary>
        /// The max expanded time line seconds
        /// </summary>
        private static readonly int MaxExpandedTimeLineSeconds = 5 * SecondsToMinuteRatio;

        /// <summary>
        /// The max default time line seconds
        /// </summary>
        private static readonly int MaxDefaultTimeLineSeconds = 15 * SecondsToMinuteRatio;

        /// <summary>
        /// The intervals between numbers
        /// </summary>
        private static readonly int IntervalsBetweenNumbers = 5;

        /// <summary>
        /// The empty key frames duration
        /// </summary>
        private static readonly int EmptyKeyFramesLength = 55;

        /// <summary>
        /// The default animation name
        /// </summary>
        private static readonly string DefaultAnimationName = "Animation";

        /// <summary>
        /// The confirm replace message
        /// </summary>
        private static readonly string OverwriteKeyframeMessage =
            "Do you want to replace the key frame that is currently in this position?";

        /// <summary>
        /// The animation loading status message
        /// </summary>
        private static readonly string AnimationLoadingStatusMessage =
            "Animation loading...";

        /// <summary>
        /// The animation loaded status message
        /// </summary>
        private static readonly string AnimationLoadedStatusMessage =
            "Animation loaded.";

        /// <summary>
        /// The animation loading progress message
        /// </summary>
        private static readonly string AnimationLoadingProgressMessage =
            "Animation loading ({0}) ...";

        /// <summary>
        /// The ID of the animation the clipboard contents were taken from.
        /// </summary>
        private string m_ClipboardAnimationID = string.Empty;

        /// <summary>
        /// The one hundred nano seconds per second
        /// </summary>
        private static readonly int HundredNanoSecondsPerSecond = 10000000;

        /// <summary>
        /// The scrub key
        /// </summary>
        private static readonly Keys ScrubKey = Keys.Control;

        /// <summary>
        /// The zoom in tooltip
        /// </summary>
        private static readonly string ZoomInTooltip =
            "Zoom In";

        /// <summary>
        /// The zoom out tooltip
        /// </summary>
        private static readonly string ZoomOutTooltip =
            "Zoom Out";

        /// <summary>
        /// The change between each pixel in seconds
        /// </summary>
        private double m_ChangeInSecond = 1;

        /// <summary>
        /// The ID of the currently loaded key frame dictionary.
        /// </summary>
        private string m_EngineDictionaryID = string.Empty;

        /// <summary>
        /// The animation manager.
        /// </summary>
        private AnimationManager m_AnimationManager;

        /// <summary>
        /// Indicates whether the selected indicators are being dragged.
        /// </summary>
        private bool m_IsMouseDragging;

        /// <summary>
        /// The cached snapshots, most recently used first.
        /// </summary>
        private LinkedList<SnapshotData> m_SnapshotFreshnessQueue;

        /// <summary>
        /// Maps key frames to their cached snapshots.
        /// </summary>
        private Dictionary<IKeyFrame, LinkedListNode<SnapshotData>> m_IndicatorSnapshotMap;

        /// <summary>
        /// The nesting count of indicator updates.
        /// </summary>
        private int m_IndicatorUpdateCount;

        /// <summary>
        /// The last mouse position in screen coordinates.
        /// </summary>
        private Point m_LastMousePosition;

        /// <summary>
        /// The selected key frame indicators.
        /// </summary>
        private KeyFrameIndicatorDictionary m_SelectedIndicators;

        /// <summary>
        /// The anchor indicator for range selections.
        /// </summary>
        private KeyFrameIndicator m_AnchorKeyFrameIndicator;

        /// <summary>
        /// The event hub key.
        /// </summary>
        private object m_EventHubKey;

        /// <summary>
        /// Indicates whether the timeline is zoomed in.
        /// </summary>
        private bool m_IsInExpandMode;

        /// <summary>
        /// All key frame indicators of the timeline.
        /// </summary>
        private KeyFrameIndicatorDictionary m_Indicators;

        /// <summary>
        /// The current knowledge object context.
        /// </summary>
        private IKnowledgeObjectContext m_CurrentContext;

        /// <summary>
        /// The indicators on the clipboard.
        /// </summary>
        private KeyFrameIndicatorDictionary m_ClipboardDictionary;

        /// <summary>
        /// The currently loaded animation.
        /// </summary>
        private IKeyFrameDictionary m_CurrentAnimation;

        /// <summary>
        /// The start time of the timeline in seconds.
        /// </summary>
        private int m_StartTimeInSeconds;

        /// <summary>
        /// The context menu of the key frame indicators.
        /// </summary>
        private ContextMenuStrip m_IndicatorMenuStrip;

        /// <summary>
        /// The context menu of the timeline.
        /// </summary>
        private ContextMenuStrip m_TimelineMenuStrip;

        private ToolStripSeparator trackSelectMenuSeparator;
        private ToolStripSeparator pasteMenuSeparator;

        /// <summary>
        /// The constraints hidden while indicator images are updated.
        /// </summary>
        private IList<IConstraint> m_ConstraintsHiddenForIndicatorUpdates;

        /// <summary>
        /// Indicates whether keyboard input is ignored.
        /// </summary>
        private bool m_IgnoreKeyboardInput;

        #endregion

        #region Construction-Like Methods

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AnimationTimeline"/> class.
        /// </summary>
        public AnimationTimeline(AnimationManager animationManager)
        {
            Precondition.ArgumentNotNull(animationManager, "animationManager");

            InitializeComponent();
            SetupContextMenuItems();
            m_AnimationManager = animationManager;
            m_AnimationManager.LoadAnimationCommand +=new AnimationEventHandler(LoadAnimationCommandHandler);
            m_SelectedIndicators = new KeyFrameIndicatorDictionary();
            m_ClipboardDictionary = new KeyFrameIndicatorDictionary();
            m_Indicators = new KeyFrameIndicatorDictionary();
            HorizontalScroll.SmallChange = SpacePerInterval;
            m_IndicatorSnapshotMap = new Dictionary<IKeyFrame, LinkedListNode<SnapshotData>>();
            m_SnapshotFreshnessQueue = new LinkedList<SnapshotData>();
            Enabled = false;
        }

        #endregion
        #endregion

        #region Public Methods

        /// <summary>
        /// Determines whether the specified time is located.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <returns>
        ///   <c>true</c> if the timeline contains the specified time; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(TimeSpan time)
        {
            return m_Indicators.Contains(time);
        }

        /// <summary>
        /// Determines whether the specified animation is loaded.
        /// </summary>
        /// <param name="animation">The animation.</param>
        /// <returns>
        ///   <c>true</c> if the specified animation is loaded; otherwise, <c>false</c>.
        /// </returns>
        public bool IsAnimationLoaded(IKeyFrameDictionary animation)
        {
            if (m_CurrentAnimation == null)
            {
                return false;
            }
            return m_CurrentAnimation == animation;
        }

        /// <summary>
        /// Setups the context menu items.
        /// </summary>
        public void SetupContextMenuItems()
        {
            m_TimelineMenuStrip = new ContextMenuStrip(components);
            m_IndicatorMenuStrip = new ContextMenuStrip(components);
            trackSelectMenuSeparator = new ToolStripSeparator();
            pasteMenuSeparator = new ToolStripSeparator();
            m_TimelineMenuStrip.SuspendLayout();
            m_IndicatorMenuStrip.SuspendLayout();

            // 
            // trackSelectMenuSeparator
            // 
            this.trackSelectMenuSeparator.Name = "trackSelectMenuSeparator";
            this.trackSelectMenuSeparator.Size = new System.Drawing.Size(261, 6);
 
            // 
            // pasteMenuSeparator
            // 
            this.pasteMenuSeparator.Name = "pasteMenuSeparator";
            this.pasteMenuSeparator.Size = new System.Drawing.Size(261, 6);
 
            // 
            // m_NotchesPanel
            // 
            this.m_NotchesPanel.ContextMenuStrip = m_TimelineMenuStrip;

            // 
            // m_IndicatorMenuStrip
            // 
            this.m_IndicatorMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.m_UpdateWorkspaceMenuItem,
                this.m_UpdateMenuItem,
                this.m_TrackSelectMenuItem,
                this.trackSelectMenuSeparator,
                this.m_CopyKeyFrameMenuItem,
                this.m_CutKeyFrameMenuItem,
                this.m_PasteKeyFrameMenuItem,
                this.pasteMenuSeparator,
                this.m_DeleteKeyFrameMenuItem});
            this.m_IndicatorMenuStrip.Name = "m_IndicatorMenuStrip";
            this.m_IndicatorMenuStrip.Size = new System.Drawing.Size(265, 170);
            this.m_IndicatorMenuStrip.Opened += new System.EventHandler(OnIndicatorMenuStripOpened);
            this.m_IndicatorMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(OnIndicatorMenuStripOpening);
            // 
            // m_UpdateKeyFrameSelectedCalloutsVisible
            // 
            this.m_UpdateKeyFrameSelectedCalloutsVisible.Enabled = false;

            this.m_DeleteKeyFrameMenuItem.ShortcutKeys = Keys.Delete;
            m_TimelineMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.m_AddKeyFrameMenuItem,
                this.m_AddTweenedFrame,
                this.m_TrackPasteMenuItem});
            m_TimelineMenuStrip.Name = "m_TimelineMenuStrip";
            m_TimelineMenuStrip.Size = new System.Drawing.Size(213, 120);
            m_TimelineMenuStrip.Opened += new System.EventHandler(OnTimelineMenuStripOpened);
            m_TimelineMenuStrip.Opening += new System.ComponentModel.CancelEventHandler(OnTimelineMenuStripOpening);
            Panel2.ContextMenuStrip = m_TimelineMenuStrip;
            m_TimelineMenuStrip.ResumeLayout(false);
            m_IndicatorMenuStrip.ResumeLayout(false);
        }

        #endregion

        #region IEventAware Members

        /// <summary>
        /// Registers for event notification.
        /// </summary>
        /// <param name="eventHubKey">The event hub key.</param>
        public void RegisterForEventNotification(
            object eventHubKey)
        {
            if (m_EventHubKey != null)
            {
                UnregisterForEventNotification(m_EventHubKey);
            }
            m_EventHubKey = eventHubKey;
            RallaLia.PKM.Events.EventHub hub = EventHubController.Instance[m_EventHubKey];

            hub.RegisterAsListenerForEvent(
                typeof(KeyFrameCreated),
            new KeyFrameCreated.Delegate(KeyFrameCreatedHandler));

            hub.RegisterAsListenerForEvent(
                typeof(ContextClosed),
                new ContextClosed.Delegate(ContextClosedHandler));

            hub.RegisterAsListenerForEvent(
                typeof(AnimationSelected),
                new AnimationSelected.Delegate(AnimationSelectedHandler));

            hub.RegisterAsListenerForEvent(
                typeof(KeyFrameNodesSelected),
                new KeyFrameNodesSelected.Delegate(KeyFrameNodesSelectedHandler));

            hub.RegisterAsListenerForEvent(
                typeof(ConfigurationChanged),
                new ConfigurationChanged.Delegate(ConfigurationChangedHandler));
            
            hub.RegisterAsListenerForEvent(
                typeof(ConfigurationClosing),
                new ConfigurationClosing.Delegate(ConfigurationClosingHandler));
            
            hub.RegisterAsListenerForEvent(
                typeof(ChangingPlayerTime),
                new ChangingPlayerTime.Delegate(ChangingPlayerTimeHandler));

            hub.RegisterAsListenerForEvent(
                typeof(KeyFrameDeleted),
                new KeyFrameDeleted.Delegate(KeyFrameDeletedHandler));

            hub.RegisterAsListenerForEvent(
                typeof(KeyFramesMoved),
                new KeyFramesMoved.Delegate(KeyFramesMovedHandler));

            hub.RegisterAsListenerForEvent(
                typeof(TrackSelect),
                new TrackSelect.Delegate(TrackSelectHandler));

            hub.RegisterAsListenerForEvent(
                typeof(PasteKeyFrame),
                new PasteKeyFrame.Delegate(PasteKeyFrameHandler));

            hub.RegisterAsListenerForEvent(
                typeof(CopyKeyFrame),
                new CopyKeyFrame.Delegate(CopyKeyFrameHandler));

            hub.RegisterAsListenerForEvent(
                typeof(CutKeyFrame),
                new CutKeyFrame.Delegate(CutKeyFrameHandler));

            hub.RegisterAsListenerForEvent(
                typeof(AnimationDeleted),
                new AnimationDeleted.Delegate(AnimationDeletedHandler));

            hub.RegisterAsListenerForEvent(
                typeof(Framework.ObjectManagement.AnimationManagement.Events.KeyFrameUpdated),
                new Framework.ObjectManagement.AnimationManagement.Events.KeyFrameUpdated.Delegate(KeyFrameUpdatedHandler));

            hub.RegisterAsListenerForEvent(
                typeof(BackgroundColorChanged),
                new BackgroundColorChanged.Delegate(BackgroundColorChangedHandler));

            hub.RegisterAsListenerForEvent(
                typeof(RallaLia.PKM.Framework.Events.BackgroundImageChanged),
                new RallaLia.PKM.Framework.Events.BackgroundImageChanged.Delegate(
                    BackgroundImageChangedHandler));

            hub.RegisterAsListenerForEvent(
                typeof(RallaLia.PKM.Framework.Events.CalloutDeleted),
                new RallaLia.PKM.Framework.Events.CalloutDeleted.Delegate(
                    CalloutDeletedHandler));

            hub.RegisterAsListenerForEvent(
                typeof(RallaLia.PKM.Framework.Events.CalloutSelected),
                new RallaLia.PKM.Framework.Events.CalloutSelected.Delegate(
                    CalloutSelectedHandler));

            hub.RegisterAsListenerForEvent(
                typeof(DeleteSound),
                new DeleteSound.Delegate(OnDeleteSound));

            hub.RegisterAsListenerForEvent(
                typeof(CreateSound),
                new CreateSound.Delegate(OnCreateSound));

            m_PlayPauseToolStripButton.RegisterForEventNotification(m_EventHubKey);
            m_StopToolStripButton.RegisterForEventNotification(m_EventHubKey);
        }

        /// <summary>
        /// Unregisters for event notification.
        /// </summary>
        /// <param name="eventHubKey">The event hub key.</param>
        public void UnregisterForEventNotification(
            object eventHubKey)
        {
            RallaLia.PKM.Events.EventHub hub = EventHubController.Instance[m_EventHubKey];

            hub.UnRegisterAsListenerForEvent(
                typeof(KeyFrameCreated),
            new KeyFrameCreated.Delegate(KeyFrameCreatedHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(ContextClosed),
                new ContextClosed.Delegate(ContextClosedHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(ConfigurationClosing),
                new ConfigurationClosing.Delegate(ConfigurationClosingHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(ConfigurationChanged),
                new ConfigurationChanged.Delegate(ConfigurationChangedHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(AnimationSelected),
                new AnimationSelected.Delegate(AnimationSelectedHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(KeyFrameNodesSelected),
                new KeyFrameNodesSelected.Delegate(KeyFrameNodesSelectedHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(ChangingPlayerTime),
                new ChangingPlayerTime.Delegate(ChangingPlayerTimeHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(KeyFrameDeleted),
                new KeyFrameDeleted.Delegate(KeyFrameDeletedHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(KeyFramesMoved),
                new KeyFramesMoved.Delegate(KeyFramesMovedHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(TrackSelect),
                new TrackSelect.Delegate(TrackSelectHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(PasteKeyFrame),
                new PasteKeyFrame.Delegate(PasteKeyFrameHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(CopyKeyFrame),
                new CopyKeyFrame.Delegate(CopyKeyFrameHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(CutKeyFrame),
                new CutKeyFrame.Delegate(CutKeyFrameHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(AnimationDeleted),
                new AnimationDeleted.Delegate(AnimationDeletedHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.KeyFrameUpdated),
                new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.KeyFrameUpdated.Delegate(
                    KeyFrameUpdatedHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(BackgroundColorChanged),
                new BackgroundColorChanged.Delegate(BackgroundColorChangedHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(RallaLia.PKM.Framework.Events.BackgroundImageChanged),
                new RallaLia.PKM.Framework.Events.BackgroundImageChanged.Delegate(
                    BackgroundImageChangedHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(RallaLia.PKM.Framework.Events.CalloutDeleted),
                new RallaLia.PKM.Framework.Events.CalloutDeleted.Delegate(
                    CalloutDeletedHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(RallaLia.PKM.Framework.Events.CalloutSelected),
                new RallaLia.PKM.Framework.Events.CalloutSelected.Delegate(
                    CalloutSelectedHandler));

            hub.UnRegisterAsListenerForEvent(
                typeof(DeleteSound),
                new DeleteSound.Delegate(OnDeleteSound));

            hub.UnRegisterAsListenerForEvent(
                typeof(CreateSound),
                new CreateSound.Delegate(OnCreateSound));

            m_PlayPauseToolStripButton.UnregisterForEventNotification(m_EventHubKey);
            m_StopToolStripButton.UnregisterForEventNotification(m_EventHubKey);

            m_EventHubKey = null;
            Postcondition.Check(m_EventHubKey == null, "EventHubKey is not null");
        }
        #endregion

        #region IManageableTimer Members

        #region Properties

        /// <summary>
        /// Gets or sets the tab text for access through the
        /// selection tabs contained in the Microsoft Windows
        /// Application Explorer (see <see cref="AnimationPanel"/>).
        /// </summary>
        /// <value>The tab text.</value>
        public string TabText
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Toggles all controls in <see cref="AnimationTimeline" /> except for the tool strip.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> to enable controls; otherwise, <c>false</c> to disable them.</param>
        public void ToggleAllControls(bool enable)
        {
            foreach (Control ctrl in Panel1.Controls)
            {
                if (ctrl != m_ToolStrip)
                {
                    ctrl.Enabled = enable;
                }
            }
            Panel2.Enabled = enable;
            if (enable)
            {
                UpdateTimelineButtons();
            }
            else
            {
                m_ScrubLeftToolStripButton.Enabled = m_ScrubRightToolStripButton.Enabled = false;
            }
            m_IgnoreKeyboardInput = !enable;
        }

        #endregion

        #endregion

        #region Event Handling Methods

        #region Overrides

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="AnimationTimeline"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ClearSnapshotCache();
            }

            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Gets or sets the currently loaded animation.
        /// </summary>
        /// <value>The current animation.</value>
        private IKeyFrameDictionary CurrentAnimation
        {
            get
            {
                return m_CurrentAnimation;
            }
            set
            {
                m_CurrentAnimation = value;
                if (CurrentAnimation == null)
                {
                    AutoScrollPosition = Point.Empty;
                    AutoScroll = false;
                }
                else
                {
                    AutoScroll = true;
                }
                UpdateTimelineButtons();
            }
        }

        #region KeyFrame Manipulation/Navigation

        #region Event Handlers

        /// <summary>
        /// Handles the <see cref="RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.KeyFrameUpdated"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.KeyFrameUpdated.Arguments"/> instance containing the event data.</param>
        private void KeyFrameUpdatedHandler(
            object sender,
            RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.KeyFrameUpdated.Arguments
                arguments)
        {               
            if (m_CurrentAnimation != null)
            {
                KeyFrame currentState = new KeyFrame(m_CurrentContext, EventHubKey);
                BeginUpdatingIndicators();
                foreach (var updatedFrameTime in arguments.ValueObject.UpdatedFrameTimes)
                {
                    if (m_IndicatorSnapshotMap.ContainsKey(m_CurrentAnimation[updatedFrameTime]))
                    {
                        RemoveSnapshotCache(m_CurrentAnimation[updatedFrameTime]);
                    }
                    SetKeyFrameIndicatorImage(m_Indicators[updatedFrameTime], m_CurrentAnimation[updatedFrameTime], false);
                    m_Indicators[updatedFrameTime].Invalidate(true);
                }
                currentState.Invoke();
                EndUpdatingIndicators();
                currentState.Dispose();
            }
        }

        /// <summary>
        /// Handles the <see cref="CopyKeyFrame"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="CopyKeyFrame.Arguments"/> instance containing the event data.</param>
        private void CopyKeyFrameHandler(
            object sender,
            CopyKeyFrame.Arguments arguments)
        {
            ClearClipboardDictionary();
            for (int i = 0; i < m_SelectedIndicators.Count; i++)
            {
                Invariant.ObjectNotNull(
                    m_SelectedIndicators[i],
                    "m_SelectedIndicators[i]");
                m_ClipboardDictionary.Add(
                    m_SelectedIndicators.GetKey(i),
                    DuplicateKeyFrameIndicator(m_SelectedIndicators.GetKey(i), m_SelectedIndicators[i]));
                m_ClipboardAnimationID = m_CurrentAnimation.ID;
            }
        }

        /// <summary>
        /// Handles the <see cref="CutKeyFrame"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="CutKeyFrame.Arguments"/> instance containing the event data.</param>
        private void CutKeyFrameHandler(
            object sender,
            CutKeyFrame.Arguments arguments)
        {
            ClearClipboardDictionary();
            for (int i = 0; i < m_SelectedIndicators.Count; i++)
            {
                Invariant.ObjectNotNull(
                    m_SelectedIndicators[i],
                    "m_SelectedIndicators[i]");
                m_ClipboardDictionary.Add(
                    m_SelectedIndicators.GetKey(i),
                    m_SelectedIndicators[i]);
                m_ClipboardAnimationID = m_CurrentAnimation.ID;
                m_Indicators.Remove(m_SelectedIndicators.GetKey(i));
                Panel2.Controls.Remove(
                    m_SelectedIndicators[i]);
            }

            AdjustTimeLine(m_Indicators[m_Indicators.Count - 1]);
            m_SelectedIndicators.Clear();
            UpdateTimelineButtons();
            m_VisualPanel.Invalidate(false);
        }

        /// <summary>
        /// Handles the <see cref="PasteKeyFrame"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="PasteKeyFrame.Arguments"/> instance containing the event data.</param>
        private void PasteKeyFrameHandler(
            object sender,
            PasteKeyFrame.Arguments arguments)
        {
            PasteKeyFrame(
                arguments.ValueObject.StartTime,
                arguments.ValueObject.CurrentClipboardState);
            
        }

        /// <summary>
        /// Actual implementation of pasting key frame in the timeline.
        /// </summary>
        /// <param name="initialTime">The initial time of the keyframe indicator that is being pasted in.</param>
        /// <param name="clipboardState">State of the clipboard.</param>
        private void PasteKeyFrame(TimeSpan initialTime, AnimationManager.ClipboardState clipboardState)
        {
            Precondition.Check(
                m_ClipboardDictionary.Count > 0, "The clipboard must have more than zero key frame.");
            Precondition.Check(
                initialTime >= TimeSpan.Zero
                    && initialTime.TotalSeconds <= m_EndTimeInSecond,
                "Invalid initial time for pasting key frame.");

            TimeSpan timeOffset = initialTime.Subtract(m_ClipboardDictionary[0].Time);

            List<KeyFrameIndicator> candidates = new List<KeyFrameIndicator>(m_ClipboardDictionary.Values);
            if (timeOffset >= TimeSpan.Zero)
            {
                // Reverse for the case where the timeOffset of first indicator is bigger than the end time of timeline.
                candidates.Reverse();
            }

            ClearSelectedKeyFrameIndicators();
            TimeSpan firstTime = m_ClipboardDictionary[0].Time;
            List<TimeSpan> selectedIndicatorTimes = new List<TimeSpan>();
            foreach (KeyFrameIndicator indicator in candidates)
            {
                TimeSpan timeDifference = indicator.Time.Subtract(firstTime);
                TimeSpan newTime = initialTime.Add(timeDifference);
                selectedIndicatorTimes.Add(newTime);
                KeyFrameIndicator newIndicator = DuplicateKeyFrameIndicator(newTime, indicator);
                if(m_Indicators.Contains(newTime))
                {
                    RemoveKeyFrameIndicator(newTime);
                }
                Panel2.Controls.Add(newIndicator);
                newIndicator.Location =
                    new Point(
                        TimeToIndicatorPosition(newTime) + Panel2.AutoScrollPosition.X,
                        TopMargin + Panel2.AutoScrollPosition.Y);
                m_Indicators.Add(newTime, newIndicator);
                if (!m_IsInExpandMode && newTime.Milliseconds != 0)
                {
                    m_Indicators[newTime].Visible = false;
                }
            }

            KeyFrameNodesSelectedHandler(
                      this,
                      new KeyFrameNodesSelected.Arguments(
                          new KeyFrameNodesSelected.Arguments.Values(selectedIndicatorTimes)));

            InvokeKeyFrameIndicatorsSelectedEvent();

            AssertTimeValidity();
            m_VisualPanel.Invalidate(false);
        }

        /// <summary>
        /// Handles the<see cref="TrackSelect"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="TrackSelect.Arguments"/> instance containing the event data.</param>
        private void TrackSelectHandler(
            object sender,
            TrackSelect.Arguments arguments)
        {
            SelectKeyFramesBetweenTwoTimeSpans(
                arguments.ValueObject.StartTime,
                m_Indicators[m_Indicators.Count - 1].Time);
        }

        /// <summary>
        /// Handles the <see cref="ContextClosed"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="ContextClosed.Arguments"/> instance containing the event data.</param>
        private void ContextClosedHandler(
            object sender,
            ContextClosed.Arguments arguments)
        {
            m_CurrentContext = null;
        }

        /// <summary>
        /// Handles the <see cref="ConfigurationClosing"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="ConfigurationClosing.Arguments"/> instance containing the event data.</param>
        private void ConfigurationClosingHandler(
            object sender,
            ConfigurationClosing.Arguments arguments)
        {
            Enabled = false;
            ClearAndResetTimeline(true);
        }

        /// <summary>
        /// Handles the<see cref="ConfigurationChanged"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="ConfigurationChanged.Arguments"/> instance containing the event data.</param>
        private void ConfigurationChangedHandler(
            object sender,
            ConfigurationChanged.Arguments arguments)
        {
            Reset();
            ClearClipboardDictionary();
            Enabled = true;
            m_EngineDictionaryID = string.Empty;
            CurrentAnimation = null;
            ClearSnapshotCache();

            m_CurrentContext = arguments.ValueObject.Configuration.ParentContext;

            Invariant.ObjectNotNull(m_CurrentContext, "m_CurrentContext");
        }

        /// <summary>
        /// Reset the scrollbar and the button to zoom out state.
        /// </summary>
        private void Reset()
        {
            ClearKeyFrameIndicators();
            m_SelectedIndicators.Clear();
            m_AnchorKeyFrameIndicator = null;
            m_StartTimeInSeconds = 0;
            m_EndTimeInSecond =
                m_LengthOfTimeLineInSeconds =
                (int)IndicatorPositionToTime(Panel2.Width, new Point(0, 0), false).TotalSeconds;
            SettingPanelWidth(Panel2.Width);
        }

        ///<summary>
        /// Sets the width of the client panel
        /// </summary>
        private void SettingPanelWidth(int width)
        {
            Invariant.ObjectNotNull(m_NotchesPanel, "Ruler is not null");
            Invariant.ObjectNotNull(m_VisualPanel, "Panel is not null");
            m_NotchesPanel.Width = width;
            m_VisualPanel.Width = width;
        }

        /// <summary>
        /// Handles the <see cref="KeyFrameCreated"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="KeyFrameCreated.Arguments"/> instance containing the event data.</param>
        private void KeyFrameCreatedHandler(
            object sender,
            KeyFrameCreated.Arguments arguments)
        {
            using (KeyFrame currentState = new KeyFrame(m_CurrentContext, m_CurrentContext.EventHubKey))
            {
                AddNewKeyFrameIndicator(arguments.ValueObject.Time, true);
                AdjustTimeLine(m_Indicators[m_Indicators.Count - 1]);
                
                Precondition.Check(
                    m_Indicators.Contains(arguments.ValueObject.Time),
                    "The timeline does not contain the indicator");
                m_AnchorKeyFrameIndicator = m_Indicators[arguments.ValueObject.Time];
                Invariant.ObjectNotNull(
                    m_AnchorKeyFrameIndicator,
                    "m_AnchorKeyFrameIndicator");
                if (!m_SelectedIndicators.ContainsKey(arguments.ValueObject.Time))
                {
                    m_SelectedIndicators.Add(arguments.ValueObject.Time, m_Indicators[arguments.ValueObject.Time]);
                }
                m_Indicators[arguments.ValueObject.Time].Selected = true;

                // Because indicator doesn't automatically select away indicators.
                SelectKeyFramesBetweenTwoTimeSpans(arguments.ValueObject.Time, arguments.ValueObject.Time);
                currentState.Invoke();
                Invalidate(true);
            }
        }

        /// <summary>
        /// Handles the <see cref="AnimationDeleted"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="AnimationDeleted.Arguments"/> instance containing the event data.</param>
        private void AnimationDeletedHandler(
            object sender,
            AnimationDeleted.Arguments arguments)
        {
            if (arguments.ValueObject.AnimationID == m_EngineDictionaryID)
            {
                ClearAndResetTimeline(true);
            }
            SettingPanelWidth(Panel2.Width);
            Panel2.Refresh();
        }

        /// <summary>
        /// Handles the <see cref="AnimationSelected"/> event with 
        /// no selected dictionary.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="AnimationSelected.Arguments"/> instance containing the event data.</param>
        private void AnimationSelectedHandler(
            object sender,
            AnimationSelected.Arguments arguments)
        {
            KeyFrameDictionary selectedKeyFrameDictionary =
                arguments.ValueObject.SelectedKeyFrameDictionary;

            if (selectedKeyFrameDictionary != null)
            {
                return;
            }

            ClearAndResetTimeline(true);
        }

        #endregion

        #region Recalculation/Clearing

        /// <summary>
        /// Updates the entire timeline to use the given
        /// keyframe dictionary as the animation data.
        /// </summary>
        /// <param name="keyFrameDictionary">The animation.</param>
        /// <param name="clearSnapshotCacheAndClipboardDictionary">if set to <c>true</c> [clear snapshot cache and clipboard dictionary].</param>
        private void UpdateTimeline(IKeyFrameDictionary keyFrameDictionary, bool clearSnapshotCacheAndClipboardDictionary)
        {
            HiddenAction hiddenAction = null;
            if (keyFrameDictionary == null)
            {
                ClearAndResetTimeline(clearSnapshotCacheAndClipboardDictionary);
            }
            else if (keyFrameDictionary != m_CurrentAnimation)
            {
                if (hiddenAction == null)
                {
                    hiddenAction = delegate
                                       {                                           
                                           PerformHiddenUpdateTimelineWork(
                                               keyFrameDictionary);
                                       };
                }
                PerformHiddenActionWhileUserWaits(hiddenAction);
            }
        }

        private delegate void HiddenAction();

        /// <summary>
        /// Performs the hidden action while user waits.
        /// </summary>
        /// <param name="hiddenAction">The hidden action.</param>
        private void PerformHiddenActionWhileUserWaits(HiddenAction hiddenAction)
        {
            bool focused = Focused;
            Enabled = false;
            EventHub hub = EventHubController.Instance[m_EventHubKey];
            ChangeMouseCursor(hub, Cursors.WaitCursor);
            hub.Events[typeof(Framework.Events.LockDisplay)].Invoke(
                this, null);
            KeyFrame currentState = new KeyFrame(m_CurrentContext, m_EventHubKey);
            using (Bitmap contextSnapshot =
                m_CurrentContext.RenderCanvas.GetSnapshot())
            {
                using (Control hideback = new Control())
                {
                    Control canvas = m_CurrentContext.RenderCanvas as Control;
                    Invariant.ObjectNotNull(canvas, "canvas");
                    try
                    {
                        hideback.Size = canvas.Size;
                        hideback.Location = new Point(0, 0);
                        canvas.Controls.Add(hideback);
                        hideback.BringToFront();
                        hideback.BackgroundImage = contextSnapshot;
                        hiddenAction();
                    }
                    finally
                    {
                        currentState.Invoke();
                        hub.Events[typeof(Framework.Events.UnlockDisplay)].
                            Invoke(this, null);
                        canvas.Controls.Remove(hideback);
                    }
                }
            }
            ChangeMouseCursor(hub, Cursors.Default);
            Enabled = true;
            if (focused)
            {
                Focus();
            }
        }

        /// <summary>
        /// Changes the mouse cursor.
        /// </summary>
        /// <param name="eventHub">The event hub.</param>
        /// <param name="cursor">The cursor.</param>
        private void ChangeMouseCursor(EventHub eventHub, Cursor cursor)
        {
            eventHub.Events[typeof(ChangeMouseCursor)].Invoke(
                this,
                new ChangeMouseCursor.Arguments(
                    new ChangeMouseCursor.Arguments.Values(
                        cursor)));
        }

        /// <summary>
        /// Performs the hidden update timeline work.
        /// </summary>
        /// <param name="selectedDictionary">The selected dictionary.</param>
        private void PerformHiddenUpdateTimelineWork(
            IKeyFrameDictionary selectedDictionary)
        {
            m_EngineDictionaryID = selectedDictionary.ID;

            CurrentAnimation = selectedDictionary;

            // Clear all the key frame indicators before setting it to a new state
            Reset();
            if (selectedDictionary.Count == 0)
            {
                AdjustTimeLine(TimeSpan.Zero);
                return;
            }

            AdjustTimeLine(
                new KeyFrameIndicator(
                    selectedDictionary.GetKey(selectedDictionary.Count - 1),
                    EventHubKey));

            EventHub hub = EventHubController.Instance[m_EventHubKey];

            hub.Events[typeof(SuspendHandling)].Invoke(
                this,
                null);
            hub.Events[typeof(UpdateStatusBar)].Invoke(
                this,
                new UpdateStatusBar.Arguments(
                    new UpdateStatusBar.Arguments.Values(AnimationLoadingStatusMessage)));
            BeginUpdatingIndicators();
            m_CurrentContext.PrimaryCanvas.SuspendDrawing();

            bool focused = Focused;
            try
            {
                EnableApplicationUI(false);

                int keyframeCount = selectedDictionary.Count;
                for (int i = 0; i < selectedDictionary.Count; i++)
                {
                    if (!m_IndicatorSnapshotMap.ContainsKey(selectedDictionary[i]))
                    {
                        selectedDictionary[i].Invoke();
                    }

                    AddNewKeyFrameIndicator(selectedDictionary.GetKey(i), false);

                    float keyframeProgress = (float)(i + 1) / keyframeCount;
                    hub.Events[typeof(UpdateStatusBar)].Invoke(
                        this,
                        new UpdateStatusBar.Arguments(
                            new UpdateStatusBar.Arguments.Values(
                                string.Format(AnimationLoadingProgressMessage, keyframeProgress.ToString("P")))));

                    ApplicationHack.DoEvents();
                }
            }
            finally
            {
                EnableApplicationUI(true);
                if (focused)
                {
                    Focus();
                }
                m_CurrentContext.PrimaryCanvas.ResumeDrawing();
                EndUpdatingIndicators();
            }

            hub.Events[typeof(UpdateStatusBar)].Invoke(
                this,
                new UpdateStatusBar.Arguments(
                    new UpdateStatusBar.Arguments.Values(AnimationLoadedStatusMessage)));
            hub.Events[typeof(ResumeHandling)].Invoke(
                this,
                null);
        }

        /// <summary>
        /// Handles the <see cref="KeyFrameDeleted"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="KeyFrameDeleted.Arguments"/> instance containing the event data.</param>
        private void KeyFrameDeletedHandler(
            object sender,
            KeyFrameDeleted.Arguments arguments)
        {
            // Delete just this particular frame.
            foreach (var deletedTimeSpan in arguments.ValueObject.DeletedTimeSpans)
            {
                RemoveKeyFrameIndicator(deletedTimeSpan);
            }
            foreach (KeyFrame deletedKeyFrame in arguments.ValueObject.DeletedKeyFrames)
            {
                if (m_IndicatorSnapshotMap.ContainsKey(deletedKeyFrame))
                {
                    RemoveSnapshotCache(deletedKeyFrame);
                }
            }

            EventHub eventHub = EventHubController.Instance[m_EventHubKey];
            Invariant.ObjectNotNull(eventHub, "eventHub");
            eventHub.Events[typeof(ChangePlayerTime)].Invoke(
                this,
                new ChangePlayerTime.Arguments(
                    new ChangePlayerTime.Arguments.Values(TimeSpan.Zero)));
            AdjustTimeLine(m_Indicators[m_Indicators.Count - 1]);
            m_VisualPanel.Invalidate(false);
        }

        /// <summary>
        /// Handles the <see cref="KeyFramesMoved"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="KeyFramesMoved.Arguments"/> instance containing the event data.</param>
        private void KeyFramesMovedHandler(
            object sender,
            KeyFramesMoved.Arguments arguments)
        {
            Precondition.ArgumentNotNull(
                arguments.ValueObject.MovedTimeSpans,
                "MovedTimeSpans");
            if (arguments.ValueObject.IsUserAction)
            {
                return;
            }

            TimeSpan offsetTime = new TimeSpan((long)(arguments.ValueObject.Offset * HundredNanoSecondsPerSecond));

            // Optimize for moving forward and backward.
            // If it's positive, it means moving forward in time -- right.
            // If it's negative, it means moving backward in time -- left.
            var isMovingForward = offsetTime.CompareTo(new TimeSpan()) > 0;

            // Loop backward when moving in positive direction.
            int listOfMovingTimeSpansCount = arguments.ValueObject.MovedTimeSpans.Count;
            for (int i = isMovingForward ? listOfMovingTimeSpansCount - 1 : 0;
                isMovingForward ? (i >= 0) : (i < listOfMovingTimeSpansCount); 
                ) 
            {
                TimeSpan movedValue = (TimeSpan) arguments.ValueObject.MovedTimeSpans[i];
                TimeSpan newValue = movedValue + offsetTime;
                // Move indicators in timeline.
                if (m_Indicators.ContainsKey(movedValue))
                {
                    KeyFrameIndicator currentIndicator = m_Indicators[movedValue];

                    // Remove this specific key/value pair before we re-add.
                    m_Indicators.Remove(movedValue);

                    currentIndicator.Time = newValue;

                    // check whether there is already an indicator in its new destination, otherwise will shadow
                    // the indicator with same key that's been moved.
                    if (m_CurrentAnimation.Contains(newValue) && !m_Indicators.Contains(newValue))
                    {
                        currentIndicator.Location = new Point(
                            TimeToIndicatorPosition(currentIndicator.Time) + Panel2.AutoScrollPosition.X,
                            TopMargin + Panel2.AutoScrollPosition.Y);

                        m_Indicators.Add(newValue, currentIndicator);
                    }
                }
                // Move indicators in selections
                if (m_SelectedIndicators.Contains(movedValue))
                {
                    m_SelectedIndicators.Remove(movedValue);

                    if (m_Indicators.Contains(newValue) && !m_SelectedIndicators.Contains(newValue))
                    {
                        m_SelectedIndicators.Add(newValue, m_Indicators[newValue]);    
                    }
                }

                if (isMovingForward)
                {
                    i--;
                }
                else
                {
                    i++;
                }
            }

            InvokeKeyFrameIndicatorsSelectedEvent();
            Panel2.Refresh();
        }

        /// <summary>
        /// Handles the <see cref="KeyFrameNodesSelected"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="KeyFrameNodesSelected.Arguments"/> instance containing the event data.</param>
        private void KeyFrameNodesSelectedHandler(
            object sender,
            KeyFrameNodesSelected.Arguments arguments)
        {
            ClearSelectedKeyFrameIndicators();

#if DEBUG
            ListSelection();
#endif

            for (int i = 0; i < arguments.ValueObject.SelectedTimes.Count; i++)
            {
                TimeSpan currentTime = arguments.ValueObject.SelectedTimes[i];
                Precondition.Check(
                    m_Indicators.Contains(currentTime),
                    "The time doesn't exist in the indicators list.");
                KeyFrameIndicator indicator = m_Indicators[currentTime];
                Invariant.ObjectNotNull(
                    indicator,
                    "indicator");
                m_SelectedIndicators.Add(currentTime, indicator);
                indicator.Selected = true;
                indicator.BringToFront();
                indicator.Invalidate(true);
            }

            if (arguments.ValueObject.SelectedTimes.Count > 0)
            {
                Panel2.ScrollControlIntoView(
                    m_Indicators[arguments.ValueObject.SelectedTimes[0]]);
                var changingTimeEvent = new ChangePlayerTime.Arguments.Values(
                    arguments.ValueObject.SelectedTimes[0]);
                ChangePlayerTime.Arguments args = new ChangePlayerTime.Arguments(changingTimeEvent);
                EventHub eventHub = EventHubController.Instance[m_EventHubKey];

                eventHub.Events[typeof(ChangePlayerTime)].Invoke(
                    this, args);

                if (arguments.ValueObject.SelectedTimes.Count == 1)
                {                    
                    m_AnchorKeyFrameIndicator =
                        m_Indicators[arguments.ValueObject.SelectedTimes[0]];
                }
            }

#if DEBUG
            ListSelection();
#endif

            UpdateTimelineButtons();
        }

        /// <summary>
        /// Handles the <see cref="ChangingPlayerTime"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="ChangingPlayerTime.Arguments"/> instance containing the event data.</param>
        private void ChangingPlayerTimeHandler(
            object sender,
            ChangingPlayerTime.Arguments arguments)
        {
            if (arguments.ValueObject.CurrentState == PlayerState.Playing)
            {                
                ClearSelectedKeyFrameIndicators();
                TimeSpan newTime =
                    arguments.ValueObject.NewTime;
                TimeSpan timeOfIndicatorToHighlight =
                    (TimeSpan) m_CurrentAnimation.GreatestLowerBound(newTime).
                    Key;
                KeyFrameIndicator indicatorToHighlight =
                    m_Indicators[timeOfIndicatorToHighlight];
                Invariant.ObjectNotNull(
                    indicatorToHighlight,
                    "indicatorToHighlight");
                indicatorToHighlight.Selected = true;
                indicatorToHighlight.BringToFront();
                Panel2.ScrollControlIntoView(indicatorToHighlight);
                m_SelectedIndicators.Add(timeOfIndicatorToHighlight, indicatorToHighlight);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Handles the <see cref="RallaLia.PKM.Framework.Events.BackgroundColorChanged"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="RallaLia.PKM.Framework.Events.BackgroundColorChanged.Arguments"/> instance containing the event data.</param>
        private void BackgroundColorChangedHandler(
            object sender,
            RallaLia.PKM.Framework.Events.BackgroundColorChanged.Arguments
                arguments)
        {
            ClearCacheAndUpdateKeyFrameIndicators();
        }

        /// <summary>
        /// Remove all the callouts with the given ID from all key frames, update with full image
        /// if in current animation, otherwise just throw away.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="RallaLia.PKM.Framework.Events.CalloutDeleted.Arguments"/> instance containing the event data.</param>
        private void CalloutDeletedHandler(
            object sender,
            RallaLia.PKM.Framework.Events.CalloutDeleted.Arguments arguments)
        {
            KeyFrame currentState = new KeyFrame(m_CurrentContext, m_EventHubKey);
            GetEventHub().Events[typeof(Framework.Events.LockDisplay)].Invoke(this, null);
            var isFocused = this.Focused;
            this.Enabled = false;
            BeginUpdatingIndicators();
            try
            {
                foreach (
                    IKeyFrameDictionary keyFrameDictionary in
                        m_AnimationManager.KeyFrameDictionaries.Values)
                {
                    //We need to update all key frames that contains callouts being deleted.
                    foreach (IKeyFrame frame in keyFrameDictionary.Values)
                    {
                        List<ICalloutBox> toRemove = new List<ICalloutBox>();
                        foreach (
                            IGraphicDrawing graphic in
                                frame.GraphicDrawingsInZorder)
                        {
                            var item = graphic as ICalloutBox;
                            if (item != null)
                            {
                                if (item.ParentCallout == null || item.ParentCallout.IsDisposed || item.ParentCallout.ID == arguments.ValueObject.CalloutId)
                                {
                                    toRemove.Add(item);
                                }
                            }
                        }

                        if (toRemove.Count > 0)
                        {
                            foreach (var graphic in toRemove)
                            {
                                frame.GraphicDrawingsInZorder.Remove(graphic);
                            }

                            if (keyFrameDictionary == m_CurrentAnimation)
                            {
                                frame.Invoke();
                                SetKeyFrameIndicatorImage(m_Indicators[frame.Time], frame, true);
                            }
                            else
                            {
                                if (m_IndicatorSnapshotMap.ContainsKey(frame))
                                {
                                    RemoveSnapshotCache(frame);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                EndUpdatingIndicators();
                currentState.Invoke();

                this.Enabled = true;
                if (isFocused)
                {
                    this.Focus();
                }
                GetEventHub().Events[typeof(Framework.Events.UnlockDisplay)].
                    Invoke(this, null);
            }
        }

        /// <summary>
        /// Callouts the selected handler.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="RallaLia.PKM.Framework.Events.CalloutSelected.Arguments"/> instance containing the event data.</param>
        private void CalloutSelectedHandler(
            object sender,
            RallaLia.PKM.Framework.Events.CalloutSelected.Arguments arguments)
        {
            m_UpdateKeyFrameSelectedCalloutsVisible.Enabled = (arguments.ValueObject.NewSelection.Count > 0);
        }

        /// <summary>
        /// Handles the <see cref="DeleteSound"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="DeleteSound.Arguments"/> instance containing the event data.</param>
        private void OnDeleteSound(object sender, DeleteSound.Arguments arguments)
        {
            TimeSpan time = arguments.ValueObject.StartTime;
            if (m_CurrentAnimation != null && m_Indicators != null)
            {
                SetKeyFrameIndicatorImage(m_Indicators[time], m_CurrentAnimation[time], false);
            }
        }

        /// <summary>
        /// Handles the <see cref="CreateSound"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="CreateSound.Arguments"/> instance containing the event data.</param>
        private void OnCreateSound(object sender, CreateSound.Arguments arguments)
        {
            TimeSpan time = arguments.ValueObject.StartTime;
            if (m_CurrentAnimation != null && m_Indicators != null)
            {
                SetKeyFrameIndicatorImage(m_Indicators[time], m_CurrentAnimation[time], false);
            }
        }

        /// <summary>
        /// Backgrounds the image changed handler.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="arguments">The <see cref="RallaLia.PKM.Framework.Events.BackgroundImageChanged.Arguments"/> instance containing the event data.</param>
        private void BackgroundImageChangedHandler(
            object sender,
            RallaLia.PKM.Framework.Events.BackgroundImageChanged.Arguments
                arguments)
        {
            ClearCacheAndUpdateKeyFrameIndicators();
        }

        /// <summary>
        /// Loads an animation into the Animation Timeline.
        /// </summary>
        private void LoadAnimationCommandHandler(object sender, IKeyFrameDictionary animation)
        {
            UpdateTimeline(animation, false);
        }

        /// <summary>
        /// Clears the snapshot cache and updates the key frame indicators.
        /// </summary>
        private void ClearCacheAndUpdateKeyFrameIndicators()
        {
            if (m_CurrentAnimation != null)
            {
                ClearSnapshotCache();
                UpdateKeyFrameIndicators();
            }
        }

        /// <summary>
        /// Adjusts the width of the timeline.
        /// </summary>
        /// <param name="indicator">KeyFrameIndicator occuring last in the time line, with the 
        /// respective time in the timeline at which it occurs.</param>
        private void AdjustTimeLine(KeyFrameIndicator indicator)
        {
            AdjustTimeLine(indicator.Time);
        }

        /// <summary>
        /// Adjusts the width of the timeline.
        /// </summary>
        /// <param name="timeSpan">The time range.</param>
        private void AdjustTimeLine(TimeSpan timeSpan)
        {
            int timeWithEmptyKeyFrames =
                (int)timeSpan.TotalSeconds + EmptyKeyFramesLength -
                m_StartTimeInSeconds;
            if (timeWithEmptyKeyFrames <= SecondsToMinuteRatio)
            {
                m_LengthOfTimeLineInSeconds = SecondsToMinuteRatio;
            }
            else if (m_IsInExpandMode &&
                timeWithEmptyKeyFrames >= MaxExpandedTimeLineSeconds)
            {
                m_LengthOfTimeLineInSeconds = MaxExpandedTimeLineSeconds +
                    SpaceHolderInExpandedMode;
            }
            else if (timeWithEmptyKeyFrames >= MaxDefaultTimeLineSeconds)
            {
                m_LengthOfTimeLineInSeconds = MaxDefaultTimeLineSeconds +
                    SpaceHolderInCompressedMode;
            }
            else
            {
                m_LengthOfTimeLineInSeconds = timeWithEmptyKeyFrames;
            }

            if (!m_IsInExpandMode &&
                ( m_LengthOfTimeLineInSeconds - 1 ) %
                IntervalsBetweenNumbers == 0)
            {
                m_LengthOfTimeLineInSeconds++;
            }

            m_EndTimeInSecond =
                m_StartTimeInSeconds + m_LengthOfTimeLineInSeconds;

            int adjustedWidth =
                TimeToIndicatorPosition(new TimeSpan(0, 0, m_EndTimeInSecond));
            SettingPanelWidth(adjustedWidth);
        }

        /// <summary>
        /// Fires the toggle all controls.
        /// </summary>
        private void FireToggleAllControls(bool toToggle)
        {
            EventHub hub = GetEventHub();
            hub.Events[typeof (ToggleAllControls)].Invoke(
                this,
                new ToggleAllControls.Arguments(
                    new ToggleAllControls.Arguments.Values(toToggle)));
        }

        /// <summary>
        /// Enables the application UI.
        /// </summary>
        /// <param name="toggle">if set to <c>true</c> [toggle].</param>
        private void EnableApplicationUI(bool toggle)
        {
            ArrayList openFormCopy =
                new ArrayList(Application.OpenForms);

            foreach (Form form in openFormCopy)
            {
                if (!(form is AnimationLoadingScreen))
                {
                    form.Enabled = toggle;
                }
            }
            FireToggleAllControls(toggle);
        }

        /// <summary>
        /// Converts the time region to pixel values.
        /// </summary>
        /// <param name="xCoordinate">The x coordinate from event argument.</param>
        /// <param name="autoScrollPosition">The current scrolled value of the timeline.</param>
        /// <param name="isMilliSecondKeyFrame">Indicates whether selected time is milli second keyframe</param>
        /// <returns>The seconds as Timespan</returns>
        private TimeSpan IndicatorPositionToTime(int xCoordinate, Point autoScrollPosition, bool isMilliSecondKeyFrame)
        {
            double time = m_StartTimeInSeconds +
                (-1 * autoScrollPosition.X + xCoordinate) / (SpacePerInterval / m_ChangeInSecond);

            if (m_IsInExpandMode || isMilliSecondKeyFrame)
            {
                time = (Math.Floor(time * LeftShifter)) / LeftShifter;
                if ((((time * LeftShifter) % 2) == 1))
                    time -= 0.1;
            }
            else
            {
                time = Math.Floor(time);
            }

            return TimeSpan.FromSeconds(time);
        }

        /// <summary>
        /// Converts TimeSpan to pixels.
        /// </summary>
        /// <param name="time">The total time in seconds.</param>
        /// <returns>
        /// conversion of time in pixel value
        /// </returns>
        public int TimeToIndicatorPosition(TimeSpan time)
        {
            return Convert.ToInt32((time.TotalSeconds - m_StartTimeInSeconds) * SpacePerInterval / m_ChangeInSecond);
        }

        /// <summary>
        /// Creates a new key frame indicator.
        /// </summary>
        /// <param name="newTime">The new time at which to create the key frame.</param>
        /// <param name="addToSelectedIndicators">if set to <c>true</c> to add this indicator
        /// into the selected indicator dictionary; otherwise <c>false</c>.</param>
        private void AddNewKeyFrameIndicator(TimeSpan newTime, bool addToSelectedIndicators)
        {            
            BeginUpdatingIndicators();
            int indicatorPos = TimeToIndicatorPosition(newTime);
            RemoveKeyFrameIndicator(newTime);
            KeyFrameIndicator newIndicator = new KeyFrameIndicator(newTime, EventHubKey);
            m_Indicators.Add(newTime, newIndicator);
            Panel2.Controls.Add(newIndicator);
            newIndicator.Location = new Point(indicatorPos + Panel2.AutoScrollPosition.X, TopMargin + Panel2.AutoScrollPosition.Y);
            
            newIndicator.BringToFront();

            //milliseconds keyframe should be hided in Compressed mode
            if ((m_IsInExpandMode && newTime.TotalSeconds > m_EndTimeInSecond) || (!m_IsInExpandMode && newTime.Milliseconds != 0))
            {
                newIndicator.Visible = false;
            }
            else
            {
                if (addToSelectedIndicators)
                {
                    m_SelectedIndicators.Add(newTime, newIndicator);
                }
                Panel2.ScrollControlIntoView(newIndicator);
            }
            
            AttachHandlersAndMenuStripToKeyframeIndicator(newIndicator);
            SetKeyFrameIndicatorImage(newIndicator, m_CurrentAnimation[newTime], false);            
            EndUpdatingIndicators();
            
            if (addToSelectedIndicators)
            {
                InvokeKeyFrameIndicatorsSelectedEvent();
            }
            Panel2.Refresh();
        }

        /// <summary>
        /// Removes the specified key frame indicator. This will also
        /// reselect another indicator; if this indicator is the only
        /// indicator, the animation timeline will not have a selected
        /// indicator.
        /// </summary>
        /// <param name="time">The time.</param>
        private void RemoveKeyFrameIndicator(TimeSpan time)
        {
            if (Contains(time))
            {
                if (m_SelectedIndicators.Contains(time))
                {
                    m_SelectedIndicators.Remove(time);
                }
                if (m_AnchorKeyFrameIndicator != null && time == m_AnchorKeyFrameIndicator.Time)
                {
                    m_AnchorKeyFrameIndicator = null;
                }
                KeyFrameIndicator toRemove = m_Indicators[time];
                m_Indicators.Remove(time);
                Panel2.Controls.Remove(toRemove);
                toRemove.ContextMenuStrip = null;                
                toRemove.Dispose();
                UpdateTimelineButtons();
            }
        }

        /// <summary>
        /// Clears all key frame indicators.
        /// </summary>
        private void ClearKeyFrameIndicators()
        {
            while (m_Indicators.Count > 0)
            {
                RemoveKeyFrameIndicator(m_Indicators.GetKey(0));
            }
        }

        /// <summary>
        /// Clears the clipboard dictionary.
        /// </summary>
        private void ClearClipboardDictionary()
        {
            while (m_ClipboardDictionary.Count > 0)
            {                
                m_ClipboardDictionary[0].Dispose();
                m_ClipboardDictionary.Remove(m_ClipboardDictionary.GetKey(0));
            }
            m_ClipboardAnimationID = string.Empty;
        }

        /// <summary>
        /// Updates or recreates the images for the given list of
        /// key frame indicators.
        /// </summary>
        /// <param name="keyframeTimes">The keyframe times, with the respective time in the timeline at which it occurs.</param>
        private void UpdateKeyFrameIndicators(IEnumerable<TimeSpan> keyframeTimes)
        {
            Precondition.ArgumentNotNull(keyframeTimes, "keyFrameTimes");
            EventHub eventHub = GetEventHub();
            ChangeMouseCursor(eventHub, Cursors.WaitCursor);
            bool focused = Focused;
            Enabled = false;
            eventHub.Events[typeof(LockPropertyExplorer)].
                Invoke(this, null);
            eventHub.Events[typeof(Framework.Events.LockDisplay)].
                Invoke(this, null);
            eventHub.Events[typeof(SuspendHandling)].Invoke(this, null);
            KeyFrame currentState = new KeyFrame(m_CurrentContext, m_EventHubKey);
            BeginUpdatingIndicators();
            foreach (TimeSpan keyFrameTime in keyframeTimes)
            {
                Invariant.Check(
                    m_CurrentAnimation.Contains(keyFrameTime),
                    "The animation doesn't contain the given keyframe time.");
                Invariant.Check(
                    m_Indicators.ContainsKey(keyFrameTime),
                    "The given indicator time doesn't point to a valid indicator.");
                m_CurrentAnimation[keyFrameTime].Invoke();
                SetKeyFrameIndicatorImage(
                    m_Indicators[keyFrameTime], m_CurrentAnimation[keyFrameTime],
                    true);
            }
            EndUpdatingIndicators();
            currentState.Invoke();
            eventHub.Events[typeof(ResumeHandling)].Invoke(
                this, null);
            eventHub.Events[typeof(UnlockPropertyExplorer)].
                Invoke(this, null);
            eventHub.Events[typeof(Framework.Events.UnlockDisplay)].
                Invoke(this, null);
            ChangeMouseCursor(eventHub, Cursors.Default);
            Enabled = true;
            if (focused)
            {
                Focus();
            }
        }

        /// <summary>
        /// Begins updating indicator images.
        /// When this is called, you should call EndUpdatingIndicators()
        /// once updates are complete.
        /// </summary>
        private void BeginUpdatingIndicators()
        {
            Invariant.Check(
                 m_IndicatorUpdateCount >= 0,
                 "Invalid indicator count.");
            Invariant.ObjectNotNull(
                m_CurrentContext,
                "m_CurrentContext");
            if (m_IndicatorUpdateCount == 0)
            {
                GetEventHub().Events[typeof(Framework.Events.LockDisplay)].
                    Invoke(this, null);
                m_CurrentContext.RenderCanvas.RemoveChildControls();
                m_ConstraintsHiddenForIndicatorUpdates = m_CurrentContext.ConstraintManager.VisibleConstraints;
                m_CurrentContext.ConstraintManager.SetConstraintVisibility(
				   m_ConstraintsHiddenForIndicatorUpdates,
				   false);
                // The indicator image dimensions are actually kind of irrelevant here.
                SetActiveViewportSize(
                    KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateRect2D(
                        0,
                        0,
                        IndicatorWidth,
                            IndicatorHeight ) );
            }
            ++m_IndicatorUpdateCount;
        }

        /// <summary>
        /// Ends updating indicator images.
        /// </summary>
        private void EndUpdatingIndicators()
        {
            --m_IndicatorUpdateCount;
            Invariant.Check(
                 m_IndicatorUpdateCount >= 0,
                 "Invalid indicator count.");
            Invariant.ObjectNotNull(
                m_CurrentContext,
                "m_CurrentContext");
            if (m_IndicatorUpdateCount == 0)
            {
                Invariant.Check(
                    m_CurrentContext.RenderCanvas is Control,
                    "Canvas is not Control");
                Size canvasSize =
                    ( m_CurrentContext.RenderCanvas as Control ).Size;
                SetActiveViewportSize(
                    KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateRect2D(
                        0,
                        0,
                        canvasSize.Width,
                        canvasSize.Height ) );
                m_CurrentContext.ConstraintManager.SetConstraintVisibility(
                   m_ConstraintsHiddenForIndicatorUpdates,
                   true);
                m_ConstraintsHiddenForIndicatorUpdates.Clear();
                m_ConstraintsHiddenForIndicatorUpdates = null;
                m_CurrentContext.RenderCanvas.RestoreChildControls();
                GetEventHub().Events[typeof(Framework.Events.UnlockDisplay)].
                    Invoke(this, null);
            }
        }

        /// <summary>
        /// Clears the snapshot cache.
        /// </summary>
        private void ClearSnapshotCache()
        {
            m_IndicatorSnapshotMap.Clear();
            m_SnapshotFreshnessQueue.Clear();
        }

        /// <summary>
        /// Removes the given keyframe's snapshot from the cache.
        /// </summary>
        /// <param name="frame">The key frame to remove.</param>
        private void RemoveSnapshotCache(IKeyFrame frame)
        {
            Precondition.ArgumentNotNull(frame, "frame");
            Precondition.Check(
                m_IndicatorSnapshotMap.ContainsKey(frame),
                "The keyframe is not in the snapshot cache");
            LinkedListNode<SnapshotData> oldNode = m_IndicatorSnapshotMap[frame];
            m_IndicatorSnapshotMap.Remove(frame);
            m_SnapshotFreshnessQueue.Remove(oldNode);
        }

        /// <summary>
        /// Ensures that the number of images in the snapshot cache
        /// does not go above the maximum limit specified in MaxCacheSnapshots.
        /// </summary>
        private void CondenseSnapshotCache()
        {
            while (m_SnapshotFreshnessQueue.Count >
                MaxCacheSnapshots)
            {
                LinkedListNode<SnapshotData> node =
                    m_SnapshotFreshnessQueue.Last;
                IKeyFrame keyFrame = node.Value.KeyFrame;
                RemoveSnapshotCache(keyFrame);
            }
        }

        /// <summary>
        /// Sets the key frame indicator image.
        /// </summary>
        /// <param name="indicator">The indicator.</param>
        /// <param name="frame">The frame.</param>
        /// <param name="takeFromContext">if true, take a new snapshot from
        /// in the current context and put it into the indicator.</param>
        private void SetKeyFrameIndicatorImage(
            KeyFrameIndicator indicator,
            IKeyFrame frame,
            bool takeFromContext)
        {
            Precondition.ArgumentNotNull(indicator, "indicator");
            Precondition.ArgumentNotNull(frame, "frame");
            BeginUpdatingIndicators();
            try
            {
                if (!m_IndicatorSnapshotMap.ContainsKey(frame)|| takeFromContext)
                {
                    Bitmap snapshot = null;
                    if (!takeFromContext)
                    {
                        // Get a snapshot of this frame, store it in whichever
                        // indicator was passed in (not neccesarily the one
                        // in the timeline - we can pass new ones in).
                        KnowledgeObjectContextState currentState =
                            default(KnowledgeObjectContextState);
                        if (!m_CurrentContext.IsCalloutManipulationMode &&
                            !m_CurrentContext.Is2DLineDrawingMode &&
                            !m_CurrentContext.IsDrawingMode)
                        {
                            currentState = m_CurrentContext.CurrentState;
                        }
                        frame.Invoke();  // Move to this key frame.
                        snapshot = GetImageForIndicator();
                        if (currentState != default(KnowledgeObjectContextState))
                        {
                            m_CurrentContext.CurrentState = currentState;
                        }
                    }
                    else
                    {
                        snapshot = GetImageForIndicator();
                    }
                    if (m_IndicatorSnapshotMap.ContainsKey(frame))
                    {
                        RemoveSnapshotCache(frame);
                    }
                    LinkedListNode<SnapshotData> newNode
                        = m_SnapshotFreshnessQueue.AddFirst(
                            new SnapshotData(frame, snapshot));
                    m_IndicatorSnapshotMap[frame] = newNode;
                    CondenseSnapshotCache();
                }
                else
                {
                    LinkedListNode<SnapshotData> node =
                        m_IndicatorSnapshotMap[frame];
                    m_SnapshotFreshnessQueue.Remove(node);
                    m_SnapshotFreshnessQueue.AddFirst(node);
                }

                Image oldImage = indicator.Image;
                indicator.Image = m_IndicatorSnapshotMap[frame].Value.Snapshot;
                if (oldImage != null && oldImage != indicator.Image)
                {
                    oldImage.Dispose();
                }

                indicator.HasCallouts = false;
                foreach (var graphicDrawing in frame.GraphicDrawingsInZorder)
                {
                    var callout = graphicDrawing as ICalloutBox;
                    if (callout != null)
                    { 
                        indicator.HasCallouts = true;
                        break;
                    }
                }

                indicator.HasAudio = !string.IsNullOrEmpty(frame.AudioPath);
            }
            finally
            {
                EndUpdatingIndicators();
            }
        }

        /// <summary>
        /// Gets the image for indicator.
        /// </summary>
        /// <returns></returns>
        private Bitmap GetImageForIndicator()
        {
            Invariant.ObjectNotNull(m_CurrentContext, "m_CurrentContext");
            Invariant.ObjectNotNull(m_CurrentContext.RenderCanvas, "RenderCanvas");
            Invariant.ObjectNotNull(m_CurrentContext.Host, "Host");
            Invariant.Check(
                m_CurrentContext.Host is IProducerHost,
                "Host not IProducerHost.");
            bool graphicIndicatorViewportIsVisible =
                m_CurrentContext.ActiveViewport.GraphicIndicatorViewport.Visible;
            IProducerHost host =
                m_CurrentContext.Host as IProducerHost;
            bool partGizmoEnabled = host.PartGizmoEnabled;
            bool gridVisible = host.GridVisibility;
            bool displayFrameVisible = host.DisplayFrameVisibility;

            try
            {
                BeginUpdatingIndicators();
                if (!graphicIndicatorViewportIsVisible)
                {
                    m_CurrentContext.ActiveViewport.GraphicIndicatorViewport.
                        Visible = true;
                }
                if (partGizmoEnabled)
                {
                    host.PartGizmoEnabled = false;
                }
                if (gridVisible)
                {
                    host.GridVisibility = false;
                }
                if (displayFrameVisible)
                {
                    host.DisplayFrameVisibility = false;
                }

                float scale = CalculateIndicatorImageScale();

                RenderCanvas canvas = m_CurrentContext.RenderCanvas as RenderCanvas;

                return canvas.GetScaledSnapshot(IndicatorWidth, IndicatorHeight, scale, true);
            }
            finally
            {
                if (host.PartGizmoEnabled != partGizmoEnabled)
                {
                    host.PartGizmoEnabled = partGizmoEnabled;
                }
                if (host.DisplayFrameVisibility != displayFrameVisible)
                {
                    host.DisplayFrameVisibility = displayFrameVisible;
                }
                if (host.GridVisibility != gridVisible)
                {
                    host.GridVisibility = gridVisible;
                }
                if (m_CurrentContext.ActiveViewport.GraphicIndicatorViewport.Visible !=
                     graphicIndicatorViewportIsVisible)
                {
                    m_CurrentContext.ActiveViewport.GraphicIndicatorViewport.Visible =
                        graphicIndicatorViewportIsVisible;
                }
                EndUpdatingIndicators();
            }
        }

        /// <summary>
        /// Updates or recreates the images for all key frame indicators.
        /// </summary>
        private void UpdateKeyFrameIndicators()
        {
            UpdateKeyFrameIndicators(m_Indicators.Keys);
        }

        /// <summary>
        /// Duplicates the key frame indicator.
        /// </summary>
        /// <param name="newTime">The new time.</param>
        /// <param name="oldIndicator">The old indicator.</param>
        /// <returns>Union between TimeSpan and KeyFrameIndicator of duplicated
        /// keyframe indicator.</returns>
        private KeyFrameIndicator DuplicateKeyFrameIndicator(TimeSpan newTime, KeyFrameIndicator oldIndicator)
        {
            KeyFrameIndicator newIndicator =
                new KeyFrameIndicator(newTime, EventHubKey);
            newIndicator.Time = newTime;
            newIndicator.Image = (Image)oldIndicator.Image.Clone();
            newIndicator.HasCallouts = oldIndicator.HasCallouts;
            newIndicator.HasAudio = oldIndicator.HasAudio;
            AttachHandlersAndMenuStripToKeyframeIndicator(newIndicator);
            return newIndicator;
        }

        /// <summary>
        /// Attachs the handlers to keyframe indicator.
        /// </summary>
        /// <param name="indicator">The indicator.</param>
        private void AttachHandlersAndMenuStripToKeyframeIndicator(KeyFrameIndicator indicator)
        {
            Precondition.ArgumentNotNull(indicator, "indicator");
            indicator.MouseMove += OnKeyFrameIndicatorMouseMove;
            indicator.MouseUp += OnKeyFrameIndicatorMouseUp;
            indicator.MouseDown += OnKeyFrameIndicatorMouseDown;

            indicator.ContextMenuStrip = m_IndicatorMenuStrip;
            indicator.PreviewKeyDown += OnPreviewKeyDown;
            indicator.KeyDown += OnKeyDown;
        }

        /// <summary>
        /// Updates the state of the buttons in the timeline based on the
        /// current context and animation state.
        /// </summary>
        private void UpdateTimelineButtons()
        {
            if (m_CurrentContext == null || m_CurrentAnimation == null)
            {
                m_ScrubLeftToolStripButton.Enabled = false;
                m_ScrubRightToolStripButton.Enabled = false;
            }
            else if (m_SelectedIndicators.Count == 1)
            {
                int selectionIndex =
                    m_Indicators.IndexOfKey(m_SelectedIndicators[0].Time);
                m_ScrubLeftToolStripButton.Enabled = selectionIndex > 0;
                m_ScrubRightToolStripButton.Enabled =
                    selectionIndex < m_Indicators.Count - 1;
            }
            else if (m_SelectedIndicators.Count > 1)
            {
                int startSelectionIndex =
                    m_Indicators.IndexOfKey(m_SelectedIndicators[0].Time);
                int endSelectionIndex =
                    m_Indicators.IndexOfKey(
                        m_SelectedIndicators[m_SelectedIndicators.Count - 1].Time);
                m_ScrubLeftToolStripButton.Enabled = startSelectionIndex > 0;
                m_ScrubRightToolStripButton.Enabled =
                    endSelectionIndex < m_Indicators.Count - 1;
            }
            else
            {
                m_ScrubLeftToolStripButton.Enabled = false;
                m_ScrubRightToolStripButton.Enabled = true;
            }
        }

        /// <summary>
        /// Scrub the right button implementation.
        /// </summary>
        private void ScrubRightButtonImpl()
        {
            Invariant.ObjectNotNull(m_SelectedIndicators, "m_SelectedIndicators");
            Invariant.ObjectNotNull(m_Indicators, "m_Indicators");
            Invariant.ObjectNotNull(m_CurrentContext, "m_CurrentContext");
            Invariant.ObjectNotNull(
                m_CurrentAnimation,
                "m_CurrentAnimation");

            if (m_SelectedIndicators.Count == 0)
            {
                InvokeKeyFrameSelectedEventAndUpdateViewport(m_Indicators[0], true);
            }
            else
            {
                NavigateFromSelectedKeyFrames(true, true);
            }
        }

        /// <summary>
        /// Scrub the left button implementation.
        /// </summary>
        private void ScrubLeftButtonImpl()
        {
            Invariant.ObjectNotNull(m_SelectedIndicators, "m_SelectedIndicators");
            if (m_SelectedIndicators.Count <= 0)
            {
                return;
            }
            Invariant.ObjectNotNull(m_Indicators, "m_Indicators");
            Invariant.ObjectNotNull(
                m_CurrentAnimation,
                "m_Indicators");
            Invariant.ObjectNotNull(m_CurrentContext, "m_Indicators");

            NavigateFromSelectedKeyFrames(false, true);
        }

        /// <summary>
        /// Handles the keyboard input from the users.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="keyChanged">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
        private void OnKeyDown(
            object sender,
            KeyEventArgs keyChanged)
        {
            Precondition.ObjectNotNull(m_SelectedIndicators, "m_SelectedIndicators");
            Precondition.ObjectNotNull(m_Indicators, "m_Indicators");

            if (m_CurrentAnimation == null ||
                m_Indicators.Count <= 0 ||
                m_IgnoreKeyboardInput)
            {
                return;
            }
            switch (keyChanged.KeyCode)
            {
                case Keys.Left:
                case Keys.Right:
                    {
                        if (m_SelectedIndicators.Count <= 0)
                        {
                            InvokeKeyFrameSelectedEventAndUpdateViewport(
                                m_Indicators[0],
                                keyChanged.Modifiers == ScrubKey);
                        }
                        else
                        {
                            NavigateFromSelectedKeyFrames(
                                keyChanged.KeyCode == Keys.Right,
                                keyChanged.Modifiers == ScrubKey);
                        }
                        break;
                    }
                case Keys.Clear:
                case Keys.Return:
                    {
                        if (m_SelectedIndicators.Count == 1)
                        {
                            Invariant.ObjectNotNull(m_AnimationManager,
                                 "m_AnimationManager");
                            m_AnimationManager.InvokeUpdateViewport(
                                m_SelectedIndicators[0].Time);
                            Focus();
                        }
                        break;
                    }
                case Keys.Home:
                    {
                        switch (keyChanged.Modifiers)
                        {
                            case Keys.None:
                                {
                                    InvokeKeyFrameSelectedEventAndUpdateViewport(
                                        m_Indicators[0],
                                        false);
                                    break;
                                }
                            case Keys.Shift:
                                {
                                    SelectKeyFramesBetweenTwoTimeSpans(
                                        m_Indicators[0].Time,
                                        m_SelectedIndicators.Count <= 0
                                            ? m_Indicators[m_Indicators.Count - 1].Time
                                            : m_SelectedIndicators[0].Time);
                                    break;
                                }
                        }
                        break;
                    }
                case Keys.End:
                    {
                        switch (keyChanged.Modifiers)
                        {
                            case Keys.None:
                                {
                                    InvokeKeyFrameSelectedEventAndUpdateViewport(
                                        m_Indicators[m_Indicators.Count - 1],
                                        false);
                                    break;
                                }
                            case Keys.Shift:
                                {
                                    SelectKeyFramesBetweenTwoTimeSpans(
                                        m_SelectedIndicators.Count <= 0 ? m_Indicators[0].Time : m_SelectedIndicators[0].Time,
                                        m_Indicators[m_Indicators.Count - 1].Time);
                                    break;
                                }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Invokes the key frame selected event and update view port.
        /// </summary>
        /// <param name="indicator">The indicator.</param>
        /// <param name="updateViewport">if set to <c>true</c> to update viewport;
        /// otherwise <c>false</c>.</param>
        private void InvokeKeyFrameSelectedEventAndUpdateViewport(KeyFrameIndicator indicator, bool updateViewport)
        {
            Precondition.ArgumentNotNull(indicator, "indicator");

            var eventTime = new List<TimeSpan>
                                {
                                    indicator.Time
                                };

            EventHub hub = GetEventHub();
            hub.Events[typeof(RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
                .KeyFrameIndicatorsSelected)].Invoke(
                    this,
                    new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
                        .KeyFrameIndicatorsSelected.Arguments(
                        new RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events
                            .KeyFrameIndicatorsSelected.Arguments
                            .Values(eventTime)));

            if (updateViewport)
            {
                Invariant.ObjectNotNull(m_AnimationManager, "m_AnimationManager");
                m_AnimationManager.InvokeUpdateViewport(indicator.Time);
            }

            hub.Events[typeof(KeyFrameNodesSelected)].Invoke(
                this,
                new KeyFrameNodesSelected.Arguments(
                    new KeyFrameNodesSelected.Arguments.Values(eventTime)));

            UpdateTimelineButtons();
            Focus();

            Postcondition.Check(m_SelectedIndicators.Count == 1, "m_SelectedIndicators.Count != 1");
        }

        /// <summary>
        /// Navigates from selected keyframes.
        /// </summary>
        /// <param name="navigateRight">if set to <c>true</c> navigate to the right (forward);
        /// otherwise <c>false</c> for left (backward).</param>
        /// <param name="scrub">if set to <c>true</c> [scrub].</param>
        private void NavigateFromSelectedKeyFrames(bool navigateRight, bool scrub)
        {
            Precondition.Check(m_SelectedIndicators.Count > 0, "m_SelectedIndicators.Count <= 0");

            int selectionKeyframeIndex = m_Indicators.IndexOfKey(
                navigateRight
                    ? m_SelectedIndicators[m_SelectedIndicators.Count - 1].Time
                    : m_SelectedIndicators[0].Time);
            Invariant.Check(
                    selectionKeyframeIndex >= 0,
                    "Cannot find the selected indicator in m_Indicators");

            if ((navigateRight && selectionKeyframeIndex < m_Indicators.Count - 1) ||
                (!navigateRight && selectionKeyframeIndex > 0))
            {
                InvokeKeyFrameSelectedEventAndUpdateViewport(
                    m_Indicators[
                        navigateRight ?
                            ++selectionKeyframeIndex :
                            --selectionKeyframeIndex],
                    scrub);
            }
        }

        /// <summary>
        /// Clears the and resets timeline.
        /// </summary>
        /// <param name="clearSnapshotCacheAndClipboardDictionary">if set to <c>true</c> [clear snapshot cache and clipboard dictionary].</param>
        private void ClearAndResetTimeline(bool clearSnapshotCacheAndClipboardDictionary)
        {
            // Since no animation is loaded, we clear the properties;
            // even though we may have something selected or whatever,
            // the properties are no longer legitimate.
            Reset();
            m_EngineDictionaryID = string.Empty;
            CurrentAnimation = null;
            if (clearSnapshotCacheAndClipboardDictionary)
            {
                ClearSnapshotCache();
                ClearClipboardDictionary();
            }
            Panel2.Refresh();
        }

        /// <summary>
        /// Sets the size of the active viewport.
        /// </summary>
        /// <param name="size">The new size.</param>
        private void SetActiveViewportSize(RallaLia.Extensibility.N3D.IRect2D size)
        {
            Precondition.ObjectNotNull(m_CurrentContext, "m_CurrentContext");
            m_CurrentContext.Display.LockDisplay();
            try
            {
                m_CurrentContext.ActiveViewport.Size = size;
            }
            finally
            {
                m_CurrentContext.Display.UnlockDisplay();
            }
        }
        #endregion

        #region Handlers

        /// <summary>
        /// Called when [key frame indicator mouse move].
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="eventArgs">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void OnKeyFrameIndicatorMouseMove(
            object sender,
            MouseEventArgs eventArgs)
        {
            Precondition.Argument(sender is KeyFrameIndicator, "This event should only be fired by a KeyFrameIndicator");
            KeyFrameIndicator movedIndicator = sender as KeyFrameIndicator;
            
            Point newMousePosition = movedIndicator.PointToScreen(eventArgs.Location);

            if (CurrentAnimation != null && m_SelectedIndicators.Count > 0 && ContainsFocus &&
                eventArgs.Button == MouseButtons.Left)
            {
                int deltaPosition = newMousePosition.X - m_LastMousePosition.X;
                if (deltaPosition != 0)
                {
                    m_IsMouseDragging = true;
                }
                int newPosX = m_SelectedIndicators[0].Left + deltaPosition;

                if (newPosX < Panel2.AutoScrollPosition.X)
                {
                    newPosX = Panel2.AutoScrollPosition.X;
                }

                int finalPosition = m_SelectedIndicators[m_SelectedIndicators.Count - 1].Left + deltaPosition;
                int timeIntervalsPosition = (int)(IntervalsBetweenNumbers * m_ChangeInSecond);
                int endScreenPosition =
                     ((int)(SpacePerInterval * (m_LengthOfTimeLineInSeconds - timeIntervalsPosition) / m_ChangeInSecond))
                     + Panel2.AutoScrollPosition.X;
                
                //Stop moving the indicator so that the last one will not go out of boundary.
                if (finalPosition > endScreenPosition)
                {
                    newPosX -= finalPosition - endScreenPosition;
                    finalPosition = endScreenPosition;
                }

                newMousePosition.X += newPosX - m_SelectedIndicators[0].Left - deltaPosition;

                int oldPositionX = m_SelectedIndicators[0].Location.X;
                foreach (var selectedIndicator in m_SelectedIndicators.Values)
                {
                    //Do not move the key frame at time zero
                    if (selectedIndicator.Time == TimeSpan.Zero)
                    {
                        break;
                    }
                    selectedIndicator.Left = newPosX + (selectedIndicator.Left - oldPositionX);
                }
            }

            m_LastMousePosition = newMousePosition;
        }

        /// <summary>
        /// Called when [key frame indicator mouse down].
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="eventArgs">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void OnKeyFrameIndicatorMouseDown(
            object sender,
            MouseEventArgs eventArgs)
        {
            if (CurrentAnimation != null)
            {
                m_IsMouseDragging = false;
                if (eventArgs.Button == MouseButtons.XButton1)
                {
                    ScrubLeftButtonImpl();
                    return;
                }
                if (eventArgs.Button == MouseButtons.XButton2)
                {
                    ScrubRightButtonImpl();
                    return;
                }
                if (eventArgs.Clicks == 2 && eventArgs.Button == MouseButtons.Left)
                {
                    if (m_SelectedIndicators != null && m_SelectedIndicators.Count == 1)
                    {
                        OnUpdateWorkspaceClick(sender, eventArgs);
                        Focus();
                    }
                    return;
                }
                
                var movedIndicator = (KeyFrameIndicator) sender;
                m_LastMousePosition =
                    movedIndicator.PointToScreen(eventArgs.Location);

                Focus();

                Point currentIndicatorPosition = movedIndicator.Location;
                if (currentIndicatorPosition.X <
                    Panel2.AutoScrollPosition.X)
                {
                    Panel2.ScrollControlIntoView(movedIndicator);
                }

                // Enables auto-scrolling when dragging an indicator if the left mouse button is being held down.
                if ((eventArgs.Button & MouseButtons.Left) == MouseButtons.Left) m_DragScrollTimer.Start();
                                
                if (m_AnchorKeyFrameIndicator == null ||
                    (ModifierKeys & Keys.Shift) != Keys.Shift)
                {
                    m_AnchorKeyFrameIndicator = movedIndicator;
                }

                if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                {
                    SelectKeyFramesBetweenTwoTimeSpans(
                        m_AnchorKeyFrameIndicator.Time,
                        movedIndicator.Time);
                    RearrangeKeyFrameIndicators();
                }
                else if  ((ModifierKeys & Keys.Control) == Keys.Control)
                {
                    if (m_SelectedIndicators.Contains(movedIndicator.Time))
                    {
                        m_SelectedIndicators.Remove(movedIndicator.Time);
                        movedIndicator.Selected = false;
                    }
                    else
                    {
                        m_SelectedIndicators[movedIndicator.Time] =
                            movedIndicator;
                        movedIndicator.Selected = true;
                    }
                }
                else if (!m_SelectedIndicators.Contains(movedIndicator.Time))
                {
                    ClearSelectedKeyFrameIndicators();
                    m_AnchorKeyFrameIndicator = movedIndicator;
                    movedIndicator.Selected = true;
                    m_SelectedIndicators.Add(movedIndicator.Time, movedIndicator);
                    RearrangeKeyFrameIndicators();
                }
                InvokeKeyFrameIndicatorsSelectedEvent();              
                m_AnchorKeyFrameIndicator.BringToFront();
                m_AnchorKeyFrameIndicator.Invalidate(true);
                movedIndicator.BringToFront();
                movedIndicator.Invalidate(true);
                AssertTimeValidity();
            }
        }        

        /// <summary>
        /// Re-Z-Orders the key frame indicators.
        /// </summary>
        private void RearrangeKeyFrameIndicators()
        {
            for (int i = 0; i < m_Indicators.Count; i++)
            {                        
                m_Indicators[i].BringToFront();
            }
            for (int i = 0; i < m_SelectedIndicators.Count; i++)
            {                        
                m_SelectedIndicators[i].BringToFront();

            }
        }

        /// <summary>
        /// Assert that the times of the selected and viewed indicators
        /// are validated.
        /// </summary>
        private void AssertTimeValidity()
        {
            for (int i = 0; i < m_SelectedIndicators.Count; i++)
            {
            }

            for (int i = 0; i < m_Indicators.Count; i++)
            {
            }
        }

        /// <summary>
        /// Selects key frames between two time spans.
        /// </summary>
        /// <param name="selectedTime">The selected time.</param>
        /// <param name="anotherSelectedTime">Another selected time.</param>
        private void SelectKeyFramesBetweenTwoTimeSpans(TimeSpan selectedTime, TimeSpan anotherSelectedTime)
        {
            if (anotherSelectedTime.TotalSeconds < selectedTime.TotalSeconds )
            {
                TimeSpan temp = anotherSelectedTime;
                anotherSelectedTime = selectedTime;
                selectedTime = temp;
            }

            ClearSelectedKeyFrameIndicators();
            foreach (TimeSpan keyTime in m_Indicators.Keys)
            {
                KeyFrameIndicator indicator = m_Indicators[keyTime];
                if (keyTime.TotalSeconds >= selectedTime.TotalSeconds
                    && keyTime.TotalSeconds <= anotherSelectedTime.TotalSeconds )
                {
                    indicator.Selected = true;
                    m_SelectedIndicators.Add(keyTime, indicator);
                    indicator.Invalidate(true);
                }
            }
            InvokeKeyFrameIndicatorsSelectedEvent();
        }

        /// <summary>
        /// Invoke <c>KeyFrameIndicatorsSelectedEvent</c> with a list of time stamps of selected
        /// keyframe indicators.
        /// </summary>
        private void InvokeKeyFrameIndicatorsSelectedEvent()
        {
            List<TimeSpan> selectedTimes = new List<TimeSpan>();
            foreach (var indicatorTimestamp in m_SelectedIndicators.Keys)
            {
                selectedTimes.Add(indicatorTimestamp);
            }

            EventHub hub = EventHubController.Instance[m_EventHubKey];
            hub.Events[typeof(KeyFrameIndicatorsSelected)].Invoke(
                this,
                new KeyFrameIndicatorsSelected.Arguments(
                    new KeyFrameIndicatorsSelected.Arguments.Values(
                        selectedTimes)));

            if (selectedTimes.Count > 0)
            {
                hub.Events[typeof(ChangePlayerTime)].Invoke(this, new ChangePlayerTime.Arguments(new ChangePlayerTime.Arguments.Values(selectedTimes[0])));
            }

            AssertTimeValidity();
            UpdateTimelineButtons();
        }
        
        /// <summary>
        /// Lists the selection of key frames found in the animation.
        /// </summary>
        [Conditional("DEBUG")]
        private void ListSelection()
        {
            for (int i = 0; i < m_SelectedIndicators.Count; i++)
            { }
        }

        /// <summary>
        /// When drag an indicator, the timeline will automatically 
        /// scroll horizontally based on the <c>DragScrollMargin</c>.
        /// </summary>
        /// <param name="sender">The source of the event.</param> 
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        private void OnDragScrollTimerTick(object sender, EventArgs e)
        {
            Point adjustedMousePosition = Panel2.PointToClient(m_LastMousePosition);
            
            int scrollValue = this.HorizontalScroll.Value;

            if (adjustedMousePosition.X > this.Width - DragScrollMargin)
            {
                scrollValue = Math.Min(this.HorizontalScroll.Maximum, scrollValue + this.HorizontalScroll.SmallChange);
            }
            else if (adjustedMousePosition.X < DragScrollMargin)
            {
                scrollValue = Math.Max(this.HorizontalScroll.Minimum, scrollValue - this.HorizontalScroll.SmallChange);
            }

            int delta = scrollValue - this.HorizontalScroll.Value;
            this.HorizontalScroll.Value = scrollValue;
            m_LastMousePosition.X -= delta;
        }

        /// <summary>
        /// Called when [key frame indicator mouse up].
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="args">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void OnKeyFrameIndicatorMouseUp(object sender, MouseEventArgs args) 
        {
            if (CurrentAnimation == null || m_SelectedIndicators.Count == 0 || !ContainsFocus ||
                args.Button != MouseButtons.Left)
            {
                m_IsMouseDragging = false;
                return;
            }

            // Stop auto-scrolling timer.
            m_DragScrollTimer.Stop();

            var movedIndicator = (KeyFrameIndicator) sender;

            if (m_AnchorKeyFrameIndicator == null ||
                (ModifierKeys & Keys.Shift) != Keys.Shift)
            {
                m_AnchorKeyFrameIndicator = movedIndicator;
            }

            //select the current indicator and deselect all other indicators
            if ((ModifierKeys & Keys.Shift) != Keys.Shift &&
                (ModifierKeys & Keys.Control) != Keys.Control &&
                m_SelectedIndicators.Count > 1 &&
                !m_IsMouseDragging)
            {
                ClearSelectedKeyFrameIndicators();
                m_AnchorKeyFrameIndicator = movedIndicator;
                movedIndicator.Selected = true;
                m_SelectedIndicators.Add(movedIndicator.Time, movedIndicator);
                RearrangeKeyFrameIndicators();
                
                InvokeKeyFrameIndicatorsSelectedEvent();
                m_AnchorKeyFrameIndicator.BringToFront();
                m_AnchorKeyFrameIndicator.Invalidate(true);
                movedIndicator.BringToFront();
                movedIndicator.Invalidate(true);
                AssertTimeValidity();
                m_IsMouseDragging = false;
                return;
            }

            m_IsMouseDragging = false;
            
            Point newMousePosition = m_SelectedIndicators[0].Location;            
            TimeSpan newTime = IndicatorPositionToTime(newMousePosition.X, Panel2.AutoScrollPosition, m_SelectedIndicators[0].IsMilliSecondKeyFrame);
            TimeSpan oldTime = m_SelectedIndicators[0].Time;
            double offset = Math.Round(newTime.TotalSeconds - oldTime.TotalSeconds, NumberOfDecimalToRound);
            
            if (!m_IsInExpandMode) offset = Math.Floor(offset);
            
            bool cannotMove = false;
            if (offset != 0 && (offset + m_SelectedIndicators[m_SelectedIndicators.Count - 1].Time.TotalSeconds <= m_EndTimeInSecond) &&
                (offset + m_SelectedIndicators[0].Time.TotalSeconds >= 0))
            {
                //check whether we are going to drag the selected indicators into other indicators that are not in the
                //selection group. Then we show an warning to the user.
                bool needShowWarning = false;
                foreach (KeyFrameIndicator indicator in m_SelectedIndicators.Values)
                {
                    TimeSpan indicatorTimeSpan = IndicatorPositionToTime(indicator.Left, Panel2.AutoScrollPosition, indicator.IsMilliSecondKeyFrame);
                    if (m_Indicators.Contains(indicatorTimeSpan) && !m_SelectedIndicators.Contains(indicatorTimeSpan))
                    {
                        needShowWarning = true;
                        break;
                    }
                }
                if (needShowWarning)
                {
                    if (DisplayWarningMessage(OverwriteKeyframeMessage) != DialogResult.Yes)
                    {
                        cannotMove = true;
                    }
                }
            }
            else
            {
                cannotMove = true;
            }

            if (cannotMove)
            {
                // Go back to old position when after dragging in invalid area
                foreach (TimeSpan keyTime in m_SelectedIndicators.Keys)
                {
                    KeyFrameIndicator indicator = m_SelectedIndicators[keyTime];
                    indicator.Location =
                        new Point(
                            TimeToIndicatorPosition(keyTime) + Panel2.AutoScrollPosition.X,
                            TopMargin + Panel2.AutoScrollPosition.Y);
                    indicator.Invalidate();
                }
                AssertTimeValidity();
                return;
            }

            ArrayList selectedTimes = new ArrayList();
            int selectedTimesIndex;
            for (selectedTimesIndex = 0; selectedTimesIndex < m_SelectedIndicators.Count; 
                selectedTimesIndex++)
            {
                selectedTimes.Add(m_SelectedIndicators.GetKey(selectedTimesIndex));
            }

            // for the case where the timeOffset of first indicator is bigger than the end time of timeline 
            // we reverse the candidates list so that the indicators don't overlap when we 
            // update their position and time.
            List<KeyFrameIndicator> candidates = new List<KeyFrameIndicator>(m_SelectedIndicators.Values);
            if (offset > 0)
            {
                candidates.Reverse();
            }
            
            foreach (KeyFrameIndicator indicator in candidates)
            {
                //we are remove and then re-add the keyframes in candidates in to the dictionaries
                //because we need to updated the keyframe id (recticifed by frame's time)
                Invariant.Check(
                    m_SelectedIndicators[indicator.Time] == indicator,
                    "Selected indicator collection out of sync.");
                Invariant.Check(
                    m_Indicators[indicator.Time] == indicator,
                    "Selected indicator collection out of sync.");

                //Remove indicator at the place that current indicator will move to                    
                TimeSpan newTimeSpan = TimeSpan.FromSeconds(offset + indicator.Time.TotalSeconds);
                if (m_Indicators.Contains(newTimeSpan) && !m_SelectedIndicators.Contains(newTimeSpan))
                {
                    RemoveKeyFrameIndicator(newTimeSpan);
                }
                
                // Move to its new location.
                indicator.Location =
                    new Point(
                        TimeToIndicatorPosition(newTimeSpan) + Panel2.AutoScrollPosition.X,
                        TopMargin + Panel2.AutoScrollPosition.Y);

                // Replace indicator in dictionaries with new times.
                m_Indicators.Remove(indicator.Time);
                m_SelectedIndicators.Remove(indicator.Time);
                indicator.Time = newTimeSpan;
                m_Indicators[newTimeSpan] = indicator;
                m_SelectedIndicators[newTimeSpan] = indicator;

                AdjustTimeLine(FindLastIndicator(indicator));
            }

            EventHub eventHub = GetEventHub();
            eventHub.Events[typeof(SetUndoBeforeAction)].
                Invoke(
                    this,
                    new SetUndoBeforeAction.Arguments(
                        new SetUndoBeforeAction.Arguments.Values(
                            UndoRedoType.MoveKeyFrameAction,
                            new UndoableActionArgs(
                                m_CurrentContext,
                                m_CurrentAnimation,
                                selectedTimes,
                                offset))));

            // Doesn't trigger update context if it is not during "playing".
            var movingKeyFrameEvent =
                new MoveKeyFrame.Arguments.Values(
                    offset, 
                    selectedTimes,
                    true);
            eventHub.Events[typeof(MoveKeyFrame)].Invoke(
                this,
                new MoveKeyFrame.Arguments(movingKeyFrameEvent));

            m_AnimationManager.Engine.CurrentKeyFrameDictionary.IsDirty = true;
            InvokeKeyFrameIndicatorsSelectedEvent();
            m_VisualPanel.Invalidate(false);
        }

        private KeyFrameIndicator FindLastIndicator(KeyFrameIndicator indicator)
        {
            if (m_Indicators.Count == 1 && m_Indicators[0] == indicator)
            {
                return m_Indicators[0];
            }
            for (int i = m_Indicators.Count - 1; i >= 0; i--)
            {
                if (indicator != m_Indicators[i])
                {
                    if (m_Indicators[i].Time < indicator.Time)
                    {
                        return indicator;
                    }
                    else
                    {
                        return m_Indicators[i];
                    }                    
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the selected key frame indicators.
        /// </summary>
        private void ClearSelectedKeyFrameIndicators()
        {
            for (int i = 0; i < m_SelectedIndicators.Count; i++)
            {
                m_SelectedIndicators[i].Selected = false;
                m_SelectedIndicators[i].Invalidate(true);
            }
            m_SelectedIndicators.Clear();
        }

        /// <summary>
        /// Raises the <see cref="Control.MouseDown"></see> event.
        /// </summary>
        /// <param name="args">A <see cref="MouseEventArgs"></see> that contains the event data.</param>
        protected override void OnMouseDown(MouseEventArgs args)
        {
            if (!Panel2.Enabled)
            {
                return;
            }
            if (CurrentAnimation != null)
            {
                // Clicking black area removes focus from anywhere, need to go back to panel
                Panel2.Focus();
                EventHub eventHub = EventHubController.Instance[m_EventHubKey];
                Invariant.ObjectNotNull(eventHub, "eventHub");

                if (args.Clicks == 1 && args.Button == MouseButtons.Left)
                {
                    // Single click
                    ClearSelectedKeyFrameIndicators();
                    InvokeKeyFrameIndicatorsSelectedEvent();
                    RearrangeKeyFrameIndicators();
                }
                else if (args.Clicks == 2 && args.Button == MouseButtons.Left)
                {
                    // Double click - this is a hack.
                    RearrangeKeyFrameIndicators();
                    TimeSpan newTime = IndicatorPositionToTime(args.X, Panel2.AutoScrollPosition, false);
                    int endTimePosition = m_EndTimeInSecond - (int)(IntervalsBetweenNumbers * m_ChangeInSecond);
                    if (newTime.TotalSeconds >= endTimePosition)
                    {
                        newTime = TimeSpan.FromSeconds(endTimePosition);
                    }
                    if (newTime.TotalSeconds >= 0)
                    {
                        CreateNewKeyFrame(newTime);
                        Panel2.Focus();
                        InvokeKeyFrameIndicatorsSelectedEvent();
                    }
                }
                else if (args.Button == MouseButtons.XButton1)
                {
                    ScrubLeftButtonImpl();
                }
                else if (args.Button == MouseButtons.XButton2)
                {
                    ScrubRightButtonImpl();
                }
                AssertTimeValidity();
            }
            else if(args.Clicks == 2 && args.Button == MouseButtons.Left)
            {
                // They may want to create an animation by double clicking
                CreateAnimation();
            }
            base.OnMouseDown(args);
        }

        /// <summary>
        /// Raises the <see cref="Control.KeyDown"/> event.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="e">An <see cref="PreviewKeyDownEventArgs"/> that contains the event data.</param>
        private void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Clear:
                case Keys.Left:
                case Keys.Up:
                case Keys.Right:
                case Keys.Down:
                    e.IsInputKey = true;
                    break;
            }
        }

        /// <summary>
        /// When the scrub right button is clicked
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        private void OnScrubRightButtonClicked(object sender, System.EventArgs e)
        {
            ScrubRightButtonImpl();
        }

        /// <summary>
        /// When the mouse is pressed down on the scrub right button
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
        private void OnScrubRightButtonMouseDown(object sender, MouseEventArgs e)
        {
            if (!m_ScrubRightButtonTimer.Enabled)
            {
                m_ScrubRightButtonTimer.Start();
            }
        }

        /// <summary>
        /// When the mouse is released on the scrub right button
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
        private void OnScrubRightButtonMouseUp(object sender, MouseEventArgs e)
        {
            if (m_ScrubRightButtonTimer.Enabled)
            {
                m_ScrubRightButtonTimer.Stop();
            }
        }

        /// <summary>
        /// When the scrub right button is disabled
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        private void OnScrubRightButtonEnabledChanged(object sender, EventArgs e)
        {
            if (!m_ScrubRightToolStripButton.Enabled && m_ScrubRightButtonTimer.Enabled)
            {
                m_ScrubRightButtonTimer.Stop();
            }
        }

        /// <summary>
        /// When the time of scrub right button has passed a certain amount
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        private void OnScrubRightButtonTimerTick(object sender, EventArgs e)
        {
            if (m_ScrubRightToolStripButton.Selected)
            {
                ScrubRightButtonImpl();
            }
            else if (m_ScrubRightButtonTimer.Enabled)
            {
                m_ScrubRightButtonTimer.Stop();
            }
        }

        /// <summary>
        /// When the scrub left button is clicked
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        private void OnScrubLeftButtonClicked(object sender, EventArgs e)
        {
            ScrubLeftButtonImpl();
        }

        /// <summary>
        /// When the mouse is pressed down on the scrub left button
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
        private void OnScrubLeftButtonMouseDown(object sender, MouseEventArgs e)
        {
            if (!m_ScrubLeftButtonTimer.Enabled)
            {
                m_ScrubLeftButtonTimer.Start();
            }
        }

        /// <summary>
        /// When the mouse is released on the scrub left button
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="System.Windows.Forms.MouseEventArgs"/> that contains the event data.</param>
        private void OnScrubLeftButtonMouseUp(object sender, MouseEventArgs e)
        {
            if (m_ScrubLeftButtonTimer.Enabled)
            {
                m_ScrubLeftButtonTimer.Stop();
            }
        }

        /// <summary>
        /// When the scrub left button is disabled
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        private void OnScrubLeftButtonEnabledChanged(object sender, EventArgs e)
        {
            if (!m_ScrubLeftToolStripButton.Enabled && m_ScrubLeftButtonTimer.Enabled)
            {
                m_ScrubLeftButtonTimer.Stop();
            }
        }

        /// <summary>
        /// When the time of scrub left button has passed a certain amount
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        private void OnScrubLeftButtonTimerTick(object sender, EventArgs e)
        {
            if (m_ScrubLeftToolStripButton.Selected)
            {
                ScrubLeftButtonImpl();
            }
            else if (m_ScrubLeftButtonTimer.Enabled)
            {
                m_ScrubLeftButtonTimer.Stop();
            }
        }

        /// <summary>
        /// Handles the <see cref="Control.MouseDown">MouseDown</see> event of the ruler panel.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="args">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void OnNotchesPanelMouseDown(
            object sender,
            MouseEventArgs args)
        {
            Point convertedArgs =
                Panel2.PointToClient(
                    m_NotchesPanel.PointToScreen(args.Location));
            OnMouseDown(
                new MouseEventArgs(
                    args.Button,
                    args.Clicks,
                    convertedArgs.X,
                    convertedArgs.Y,
                    args.Delta));
        }

        /// <summary>
        /// Handles the <see cref="Control.MouseDown">MouseDown</see> event of the timeline panel.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="args">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void OnKeyFramePanelMouseDown(
            object sender,
            MouseEventArgs args)
        {
            OnMouseDown(
                new MouseEventArgs(
                    args.Button,
                    args.Clicks,
                    args.X,
                    args.Y,
                    args.Delta));
        }

        /// <summary>
        /// Handles the <see cref="Control.MouseMove">MouseMove</see> event of the ruler panel.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="args">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void OnNotchesPanelMouseMove(
            object sender,
            MouseEventArgs args)
        {
            if (CurrentAnimation != null)
            {
                m_LastMousePosition =
                    m_NotchesPanel.PointToScreen(args.Location);
            }
        }

        /// <summary>
        /// Warns the user that a key frame indicator
        /// already exists at the current position.
        /// </summary>
        private DialogResult DisplayWarningMessage(string message)
        {
            return MessageBox.Show(
                message,
                Application.ProductName,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning);
        }
        /// <summary>
        /// Creates a new key frame.
        /// </summary>
        /// <param name="time">The new time at which to create the key frame, with the respective time in the timeline at which it occurs.</param>
        private void CreateNewKeyFrame(TimeSpan time)
        {
            if (!Contains(time) || DisplayWarningMessage(OverwriteKeyframeMessage) == DialogResult.Yes)
            {
                m_AnimationManager.InvokeCreateOrUpdateKeyFrame(time);
            }
        }

        /// <summary>
        /// Handles the <see cref="Control.Paint">Paint</see> event of the ruler panel.
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="args">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
        private void OnNotchesPanelPaint(
            object sender,
            PaintEventArgs args)
        {
            Graphics graphics = args.Graphics;

            using (Pen tickMarkPen = new Pen(RulerColor, PenWidth))
            {
                double timeInSecond = m_StartTimeInSeconds;
                for (
                    int i = 0;
                    i <= m_NotchesPanel.Width;
                    i += SpacePerInterval)
                {
                    if (i % ( IntervalsBetweenNumbers * SpacePerInterval ) != 0)
                    {
                        graphics.DrawLine(
                            tickMarkPen,
                            i,
                            TimeLineTop,
                            i,
                            SmallMarkHeight);
                    }
                    else
                    {
                        graphics.DrawLine(tickMarkPen, i, TimeLineTop, i, TopMargin);
                        TimeSpan currentTime =
                            TimeSpan.FromSeconds(timeInSecond);
                        string timeFormatted = string.Format(
                            MinuteSecondStringFormat,
                            (int)currentTime.TotalMinutes,
                            currentTime.Seconds);
                        SizeF size = graphics.MeasureString(timeFormatted, m_NotchesPanel.Font);
                        graphics.DrawString(
                            timeFormatted,
                            m_NotchesPanel.Font,
                            SystemBrushes.ControlText,
                            i + FontOffsetFromLine,
                            m_NotchesPanel.Height - (int)size.Height);
                    }
                    timeInSecond =
                        Math.Round(timeInSecond + m_ChangeInSecond, NumberOfDecimalToRound);
                }
            }
        }

        /// <summary>
        /// Requests the creation of a new animation.
        /// </summary>
        private void CreateAnimation()
        {
            RallaLia.PKM.Events.EventHub hub = EventHubController.Instance[m_EventHubKey];
            var values = new Animation.Events.CreateAnimation.Arguments.Values(DefaultAnimationName); 
            var args = new Animation.Events.CreateAnimation.Arguments(values);
            hub.Events[typeof(RallaLia.PKM.Animation.Events.CreateAnimation)].Invoke(this, args);
        }

        /// <summary>
        /// Gets the event hub.
        /// </summary>
        /// <returns></returns>
        private RallaLia.PKM.Events.EventHub GetEventHub()
        {
            Invariant.ObjectNotNull(m_EventHubKey, "m_EventHubKey");
            EventHub hub = EventHubController.Instance[m_EventHubKey];
            Postcondition.ObjectNotNull(hub, "hub");
            return hub;
        }
        #endregion

        #endregion

        #region Timeline Mode Switch Methods

        /// <summary>
        /// Indicators and time line change.
        /// </summary>
        private void IndicatorsAndTimeLineChange()
        {
            if (m_Indicators.Count < 1)
            {
                return;
            }

            foreach (TimeSpan key in m_Indicators.Keys)
            {
                m_Indicators[key].Location =
                    new Point(
                        TimeToIndicatorPosition(key) + Panel2.AutoScrollPosition.X,
                        TopMargin + Panel2.AutoScrollPosition.Y);
            }
            AdjustTimeLine(m_Indicators[m_Indicators.Count - 1]);
        }

        /// <summary>
        /// Shows the or hides the milli second key frames.
        /// </summary>
        /// <param name="show">if set to <c>true</c> [show].</param>
        private void ShowOrHideMiliSecondKeyFrames(bool show)
        {
            foreach (TimeSpan key in m_Indicators.Keys)
            {
                if (key.Milliseconds != 0 && m_Indicators[key].Visible != show)
                {
                    m_Indicators[key].Visible = show;
                }
            }
        }

        /// <summary>
        /// time the middle of the selection. If there is no selection, return the middle of
        /// the time line.
        /// </summary>
        private TimeSpan GetMiddleSelectionTime()
        {
            Invariant.ObjectNotNull(m_SelectedIndicators, "m_SelectedIndicators");

            if (m_SelectedIndicators.Count == 0)
            {
                return GetMiddleTimeOfTimeLine();
            }

            if (m_SelectedIndicators.Count == 1)
            {
                return m_SelectedIndicators[0].Time;
            }

            TimeSpan earliestTime = m_SelectedIndicators[0].Time;
            TimeSpan latestTime = m_SelectedIndicators[0].Time;

            int index;
            for (index = 0; index < m_SelectedIndicators.Count; index++)
            {
                if (m_SelectedIndicators[index].Time > latestTime)
                {
                    latestTime = m_SelectedIndicators[index].Time;
                }
                if (m_SelectedIndicators[index].Time < earliestTime)
                {
                    earliestTime = m_SelectedIndicators[index].Time;
                }
            }

            TimeSpan totalTimeRange = latestTime - earliestTime;
            TimeSpan halfOfTimeRange =
                new TimeSpan(totalTimeRange.Ticks / 2);

            return earliestTime + halfOfTimeRange;
        }

        /// <summary>
        /// Get the x position of the middle of the selection. If there is no selection, return the middle
        /// of the whole time line (in pixel). 
        /// </summary>
        private int GetMiddleSelectionLocation()
        {
            Invariant.ObjectNotNull(m_SelectedIndicators, "m_SelectedIndicators");
            if (m_SelectedIndicators.Count == 0)
            {
                return Panel2.Right/2;
            }

            if (m_SelectedIndicators.Count == 1)
            {
                return m_SelectedIndicators[0].Location.X;
            }

            int positionX = m_SelectedIndicators[0].Location.X;
            int endPositionX = m_SelectedIndicators[0].Location.X;

            int index;
            for (index = 0; index < m_SelectedIndicators.Count; index++)
            {
                if (m_SelectedIndicators[index].Location.X > endPositionX)
                {
                    endPositionX = m_SelectedIndicators[index].Location.X;
                }
                if (m_SelectedIndicators[index].Location.X < positionX)
                {
                    positionX = m_SelectedIndicators[index].Location.X;
                }
            }

            int xPositionRange = endPositionX - positionX;
            return xPositionRange / 2 + positionX;
        }

        /// <summary>
        /// Hide indicators outside [0, MaxExpandedTimeLineSeconds] of the timeline.
        /// </summary>
        private void HideOutOfRangeKeyFrameIndicators()
        {            
            int timeOffset = (int)((MaxExpandedTimeLineSeconds * SpacePerInterval / m_ChangeInSecond - Right) / 2);
            m_StartTimeInSeconds = (int)IndicatorPositionToTime(-1 * timeOffset, Panel2.AutoScrollPosition, false).TotalSeconds;
            int endTimeInSeconds = m_StartTimeInSeconds + MaxExpandedTimeLineSeconds;
            if (endTimeInSeconds > m_EndTimeInSecond)
            {
                m_StartTimeInSeconds -= (endTimeInSeconds - m_EndTimeInSecond);
                endTimeInSeconds = m_EndTimeInSecond;
            }
            if (endTimeInSeconds > MaxDefaultTimeLineSeconds)
            {
                m_StartTimeInSeconds -= (endTimeInSeconds - MaxDefaultTimeLineSeconds);
                endTimeInSeconds = MaxDefaultTimeLineSeconds;
            }
            if (m_StartTimeInSeconds < 0)
            {
                endTimeInSeconds -= m_StartTimeInSeconds;
                m_StartTimeInSeconds = 0;
            }
            m_EndTimeInSecond = endTimeInSeconds;
            foreach (TimeSpan key in m_Indicators.Keys)
            {
                if (key.TotalSeconds > m_EndTimeInSecond || key.TotalSeconds < m_StartTimeInSeconds)
                {
                    m_Indicators[key].Visible = false;
                }
            }
        }

        /// <summary>
        /// Show all key frame indicators in the current timeline.
        /// </summary>
        private void ShowAllKeyFrameIndicators()
        {
            foreach (TimeSpan key in m_Indicators.Keys)
            {
                if (!m_Indicators[key].Visible)
                {
                    m_Indicators[key].Visible = true;
                }
            }
        }

        /// <summary>
        /// Enables and disables buttons.
        /// </summary>
        private void EnableAndDisableButtons() 
        { 
            Image image; 
            if (m_IsInExpandMode) 
            {
                m_ChangeInSecond = 1;
                m_StartTimeInSeconds = 0;
                m_IsInExpandMode = false;
                image = Properties.Resources.Zoom_In;
                m_ZoomToggleToolStripButton.Text = ZoomInTooltip;
            } 
            else 
            { 
                image = Properties.Resources.Zoom_Out; 
                m_ChangeInSecond = .2; 
                m_IsInExpandMode = true;
                m_ZoomToggleToolStripButton.Text = ZoomOutTooltip; 
            } 
            m_ZoomToggleToolStripButton.Image = image; 
        } 

        /// <summary>
        /// Expand the timeline.
        /// </summary>
        /// <param name="middleTime">The middle time of indicator selections, with the time expressed as total seconds.</param>
        /// <param name="mouseToLeftBoundDistance">The mouse to left bound distance. (in seconds)</param>
        private void ExpandTimeLine(TimeSpan middleTime, int mouseToLeftBoundDistance) 
        {
            ShowOrHideMiliSecondKeyFrames(true);

            if (m_LengthOfTimeLineInSeconds > MaxExpandedTimeLineSeconds)
            {
                HideOutOfRangeKeyFrameIndicators();
            } 
            EnableAndDisableButtons();
            IndicatorsAndTimeLineChange();
            Panel2.Refresh();
            Panel2.AutoScrollPosition = new Point
                (TimeToIndicatorPosition(middleTime) - mouseToLeftBoundDistance, Panel2.AutoScrollPosition.Y);
        }

        /// <summary>
        /// Shrink the timeline.
        /// </summary>
        /// <param name="mouseToLeftBoundDistance">The mouse to left bound distance. (ill seconds)</param>
        /// <param name="middleTime">The middle time of indicator selections, with the time expressed as total seconds.</param>
        private void ShrinkTimeLine(TimeSpan middleTime, int mouseToLeftBoundDistance) 
        {
            EnableAndDisableButtons();
            IndicatorsAndTimeLineChange();
            ShowAllKeyFrameIndicators();
            ShowOrHideMiliSecondKeyFrames(false);
            Panel2.Refresh();
            Panel2.AutoScrollPosition = new Point 
            (
                TimeToIndicatorPosition(middleTime) - mouseToLeftBoundDistance, Panel2.AutoScrollPosition.Y
            );
        }

        /// <summary>
        /// Gets the middle time of time line.
        /// </summary>
        /// <returns>Middle time in time line</returns>
        private TimeSpan GetMiddleTimeOfTimeLine()
        {
            return TimeSpan.FromSeconds(m_StartTimeInSeconds +
                (-1 * Panel2.AutoScrollPosition.X + Right / 2) / (SpacePerInterval / m_ChangeInSecond));
        }

        /// <summary>
        /// Toggle between the zoom in and zoom out modes.
        /// </summary>
        /// <param name="newTime">The new time.</param>
        /// <param name="mouseToLeftBoundDistance">The mouse to left bound distance.</param>
        private void ToggleBetweenModes(TimeSpan newTime, int mouseToLeftBoundDistance)
        {
            if (Enabled)
            {
                if (m_IsInExpandMode)
                {
                    ShrinkTimeLine(newTime, mouseToLeftBoundDistance);
                }
                else
                {
                    ExpandTimeLine(newTime, mouseToLeftBoundDistance);
                }
            }
        }
        #endregion

        #region Context Menu Event Handlers

        /// <summary>
        /// When the timeline menu strip opens
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="CancelEventArgs"/> that contains the event data.</param>
        private void OnTimelineMenuStripOpening(object sender, CancelEventArgs e)
        {
            //check to see if there is a populated animation
            if (CurrentAnimation == null) 
            { 
                e.Cancel = true; 
            }
        }

        /// <summary>
        /// When the indicator menu strip opens
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="CancelEventArgs"/> that contains the event data.</param>
        private void OnIndicatorMenuStripOpening(object sender, CancelEventArgs e)
        {
            //check to see if there is a populated animation and a selected
            if ((CurrentAnimation == null) || (m_SelectedIndicators.Count <= 0))
            { 
                e.Cancel = true; 
            }
        }

        /// <summary>
        /// When the timeline menu strip has opened
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        private void OnTimelineMenuStripOpened(object sender, EventArgs e)
        {
            //enable the track paste menu item if there is information in the additional paste animation
            m_TrackPasteMenuItem.Enabled = ( m_ClipboardDictionary.Count > 0 );
            Point mousePosition = Panel2.PointToClient(m_TimelineMenuStrip.Bounds.Location);
            TimeSpan startingTime = 
                IndicatorPositionToTime(mousePosition.X, Panel2.AutoScrollPosition, false);

            // Can be at end time or before end time.
            m_AddKeyFrameMenuItem.Enabled =
                startingTime.TotalMinutes <= m_EndTimeInSecond;
            //enable add key frame tween functinoality when it is possible

            m_AddTweenedFrame.Enabled =m_Indicators.Count>0 && !m_Indicators.Contains(startingTime) &&
                m_Indicators[m_Indicators.Count-1].Time>startingTime;
        }

        /// <summary>
        /// When the indicator menu strip has opened
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        private void OnIndicatorMenuStripOpened(object sender, EventArgs e)
        {
            //condition on having one selected
            m_UpdateKeyFrameMenuItem.Enabled = m_UpdateWorkspaceMenuItem.Enabled = (m_SelectedIndicators.Count == 1);
            //condition on having any number of indicators selected
            m_UpdateKeyFrameCameraMenuItem.Enabled = 
                (m_SelectedIndicators.Count > 0);
            //conditon on having parts in the scene and any indicators selected
            m_UpdateKeyFramePartsTransformMenuItem.Enabled = m_UpdateKeyFramePartsVisibilityMenuItem.Enabled =
                (m_SelectedIndicators.Count > 0) &&
                (m_CurrentContext.HierarchyRoot.Collect(
                    NodeCollector.Selector.SelectedNodes &
                    NodeCollector.Selector.PartNodes).Count > 0);
            m_UpdateKeyFrameFlowVisibilitiesMenuItem.Enabled = (m_SelectedIndicators.Count > 0);
            //condition on having any number in the new cut buffer
            m_PasteKeyFrameMenuItem.Enabled = m_ClipboardDictionary.Count > 0;
            //condition on having non-zero indicators selected
            m_CutKeyFrameMenuItem.Enabled = 
            m_DeleteKeyFrameMenuItem.Enabled = 
            !m_SelectedIndicators.Contains(TimeSpan.Zero);
        }
        #endregion

        #region ToolStripMenuItem Event Handlers

        /// <summary>
        /// Called from the context menu when the add keyframe
        /// item is clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        private void OnAddKeyFrameMenuItemClick(object sender, EventArgs e)
        {
            Point mousePosition = Panel2.PointToClient(m_TimelineMenuStrip.Bounds.Location);
            TimeSpan targetTime = 
                IndicatorPositionToTime(mousePosition.X, Panel2.AutoScrollPosition, false);

            // Check to see if the click time is greater than the end time and set it to
            // the end time if so
            if (targetTime.TotalSeconds > m_EndTimeInSecond)
            {
                targetTime = TimeSpan.FromSeconds(m_EndTimeInSecond);
            }

            //Check to see if the click time is greater than the time allowed in the timeline
            //and set it to the maximum allowed timeline time if so

            if (targetTime.TotalSeconds > MaxDefaultTimeLineSeconds) 
            { 
                targetTime = TimeSpan.FromSeconds(MaxDefaultTimeLineSeconds); 
            }

            CreateNewKeyFrame(targetTime);
            Focus();            
        }

        /// <summary>
        /// Called when the track paste item is clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        private void OnTrackPasteMenuItemClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_ClipboardDictionary, "m_ClipboardDictionary");
            Precondition.Check(m_ClipboardDictionary.Count > 0, "Empty m_ClipboardDictionary.");

            Point mousePosition = Panel2.PointToClient(m_TimelineMenuStrip.Bounds.Location);
            TimeSpan keyFrameTime =
                IndicatorPositionToTime(mousePosition.X,
                                        Panel2.AutoScrollPosition, false);
            bool needShowWarning = false;
            double timeOffset = (m_ClipboardDictionary[0].Time -
                    keyFrameTime).TotalSeconds;
            foreach (TimeSpan indicatorTimeSpan in m_ClipboardDictionary.Keys)
            {
                TimeSpan tempTimeSpan = indicatorTimeSpan - TimeSpan.FromSeconds(timeOffset);

                if (m_Indicators.Contains(tempTimeSpan))
                {
                    needShowWarning = true;
                    break;
                }
            }

            double lastTimeWithParsedIndicator =
                keyFrameTime.TotalSeconds +
                m_ClipboardDictionary[m_ClipboardDictionary.Count - 1].Time.
                    TotalSeconds -
                m_ClipboardDictionary[0].Time.TotalSeconds - m_StartTimeInSeconds;
            //Checking to make sure that the pasting is not going over the allowed region
            if ((m_IsInExpandMode && ( lastTimeWithParsedIndicator > MaxExpandedTimeLineSeconds )) ||
                (!m_IsInExpandMode && ( lastTimeWithParsedIndicator > MaxDefaultTimeLineSeconds )))
            {
                return;
            }

            var result = DialogResult.Yes;
            if (needShowWarning)
            {
                result = DisplayWarningMessage(OverwriteKeyframeMessage);
            }
            if (result != DialogResult.Yes)
            {
                return;
            }

            AdjustTimeLine(
                FindLastIndicator(
                    new KeyFrameIndicator(
                        TimeSpan.FromSeconds(m_ClipboardDictionary[m_ClipboardDictionary.Count - 1].Time.TotalSeconds -
                                               timeOffset),
                        EventHubKey)));
            Action pasteAction =
                 () =>
                     {
                         EventHub eventHub2 = GetEventHub();
                         Invariant.ObjectNotNull(eventHub2, "hub");
                         eventHub2.Events[typeof(Framework.Events.SetUndoBeforeAction)].Invoke(
                             this,
                             new Framework.Events.SetUndoBeforeAction.Arguments(
                                 new Framework.Events.SetUndoBeforeAction.Arguments.Values(
                                     UndoRedoType.AddUpdateKeyFrameAction,
                                     new UndoableActionArgs(m_CurrentContext, m_CurrentAnimation, m_ClipboardDictionary.Keys, keyFrameTime - m_ClipboardDictionary[0].Time))));
                         eventHub2.Events[typeof(InitializePasteKeyFrame)].
                             Invoke(
                                 this,
                                 new InitializePasteKeyFrame.Arguments(
                                     new InitializePasteKeyFrame.Arguments.Values(keyFrameTime)));
                         m_AnimationManager.Engine.CurrentKeyFrameDictionary.IsDirty = true;
                         eventHub2.Events[typeof(SetUndoAfterAction)].Invoke(
                            this,
                            new SetUndoAfterAction.Arguments(
                                new SetUndoAfterAction.Arguments.Values(
                                    UndoRedoType.AddUpdateKeyFrameAction,
                                    new UndoableActionArgs(m_CurrentContext))));
                     };
            PerformEdit(pasteAction);
        }

        #region UpdateKeyFrameMenu

        /// <summary>
        /// Handles the Click event of the update keyframe menu item.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        private void OnUpdateKeyFrameMenuItemClick(object sender, EventArgs e)
        {
            if (m_SelectedIndicators.Count != 1)
            {
                return;
            }
            KnowledgeObjectContextState state = m_CurrentContext.CurrentState;
            TimeSpan time = m_SelectedIndicators[0].Time;
            m_AnimationManager.InvokeCreateOrUpdateKeyFrame(time);
            m_CurrentContext.CurrentState = state;
            Focus();
        }

        /// <summary>
        /// Called when [update key frame camera menu item click].
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnUpdateKeyFrameCameraMenuItemClick(object sender, EventArgs e)
        {
            PerformDirtyEngineActionForSelectedTimes(
                (engine, selectedTimes) => engine.UpdateKeyFrameCamera(selectedTimes));
        }

        /// <summary>
        /// Called when [update visible callouts menu item click].
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnUpdateVisibleCalloutsMenuItemClick(object sender, EventArgs e)
        {
            PerformDirtyEngineActionForSelectedTimes((engine, selectedTimes) => engine.UpdateVisibleCallouts(selectedTimes));
        }

        /// <summary>
        /// Called when [update key frame parts visibility menu item click].
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnUpdateKeyFramePartsVisibilityMenuItemClick(object sender, EventArgs e)
        {
            PerformDirtyEngineActionForSelectedTimes(
                (engine, selectedTimes) => engine.UpdateKeyFramePartsVisibility(selectedTimes));
        }

        /// <summary>
        /// Called when [update key frame parts transform menu item click].
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnUpdateKeyFramePartsTransformMenuItemClick(object sender, EventArgs e)
        {
            PerformDirtyEngineActionForSelectedTimes(
                (engine, selectedTimes) => engine.UpdateKeyFramePartsTransform(selectedTimes));
        }

        /// <summary>
        /// Called when [update key frame flow visibilities menu item click].
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnUpdateKeyFrameFlowVisibilitiesMenuItemClick(object sender, EventArgs e)
        {
            PerformDirtyEngineActionForSelectedTimes(
                (engine, selectedTimes) => engine.UpdateKeyFrameFlowStateReferences(selectedTimes));
        }

        /// <summary>
        /// Performs the dirty engine action for selected times.
        /// </summary>
        /// <param name="engineActionForSelectedTimes">The engine action for selected times.</param>
        private void PerformDirtyEngineActionForSelectedTimes(EngineActionForSelectedTimes engineActionForSelectedTimes)
        {
            Precondition.ArgumentNotNull(engineActionForSelectedTimes, "engineActionForSelectedTimes");

            Precondition.Check(m_SelectedIndicators.Count > 0, "There has to be at least one indicator selected");

            KnowledgeObjectContextState initialContextState = m_CurrentContext.CurrentState;
            try
            {
                Action updateSelectedFramesVisibleCalloutsAction =
                    () =>
                        {
                            engineActionForSelectedTimes(m_AnimationManager.Engine, m_SelectedIndicators.Keys);
                            m_AnimationManager.Engine.CurrentKeyFrameDictionary.IsDirty = true;
                        };
                PerformEdit(updateSelectedFramesVisibleCalloutsAction);
            }
            finally
            {
                m_CurrentContext.CurrentState = initialContextState;
            }

            Focus();
        }

        /// <summary>
        /// Called when [update workspace click].
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnUpdateWorkspaceClick(object sender, EventArgs e)
        {
            Precondition.Check(m_SelectedIndicators.Count == 1, "There has to be only one indicator selected");
            Invariant.ObjectNotNull(m_AnimationManager, "m_AnimationManager");

            // Call it directly so that we can grab the controllers
            // added into the framework from plugins.
            // Multi-selection is dis-allowed, so selected indicators must have one.
            KeyFrameIndicator selectedIndicator = m_SelectedIndicators[0];
            m_AnimationManager.InvokeUpdateViewport(selectedIndicator.Time);

            Focus();
        }
        #endregion

        /// <summary>
        /// Called when the track select menu item is clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
        private void OnTrackSelectMenuItemClick(object sender, EventArgs e)
        {
            Precondition.Check(m_SelectedIndicators.Count > 0,
                     "There has to be at least one indicator selected");

            KeyFrameIndicator specifiedIndicator = m_SelectedIndicators[0];
            EventHub eventHub = GetEventHub();
            eventHub.Events[typeof(TrackSelect)].Invoke(
                this,
                new TrackSelect.Arguments(
                    new TrackSelect.Arguments.Values(specifiedIndicator.Time)));
        }

        /// <summary>
        /// Called when [cut key frame menu item click].
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnCutKeyFrameMenuItemClick(object sender, EventArgs e)
        {
            Precondition.Check(m_SelectedIndicators.Count > 0, "There has to be only one indicator selected");
            PerformEdit(
                () =>
                    {
                        EventHub eventHub = GetEventHub();
                        eventHub.Events[typeof(Framework.Events.SetUndoBeforeAction)].Invoke(
                            this,
                            new Framework.Events.SetUndoBeforeAction.Arguments(
                                new Framework.Events.SetUndoBeforeAction.Arguments.Values(
                                    UndoRedoType.CutKeyFrameAction,
                                    new UndoableActionArgs(m_CurrentContext, m_CurrentAnimation, m_SelectedIndicators.Keys))));
                        eventHub.Events[typeof (InitializeCutKeyFrame)].Invoke(
                            this,
                            new InitializeCutKeyFrame.Arguments(
                                new InitializeCutKeyFrame.Arguments.Values()));
                    });
        }

        /// <summary>
        /// Called when [copy frame menu item click].
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnCopyFrameMenuItemClick(object sender, EventArgs e)
        {
            Precondition.Check(m_SelectedIndicators.Count > 0, "There has to be only one indicator selected");
            PerformEdit(
                () =>
                {
                    EventHub eventHub = GetEventHub();
                    eventHub.Events[typeof (InitializeCopyKeyFrame)].
                        Invoke(
                            this,
                            new InitializeCopyKeyFrame.Arguments(
                                new InitializeCopyKeyFrame.Arguments.Values()));
                });
        }

        /// <summary>
        /// Called when [paste key frame menu item click].
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnPasteKeyFrameMenuItemClick(object sender, EventArgs e)
        {
            Precondition.Check(m_SelectedIndicators.Count > 0, "There has to be only one indicator selected");
            Precondition.ObjectNotNull(m_ClipboardDictionary, "m_ClipboardDictionary");
            Precondition.Check(m_ClipboardDictionary.Count > 0, "Empty m_ClipboardDictionary.");

            if (DisplayWarningMessage(OverwriteKeyframeMessage) != DialogResult.Yes)
            {
                return;
            }
            PerformEdit(
                () =>
                    {
                        EventHub eventHub = GetEventHub();
                        Invariant.ObjectNotNull(eventHub, "eventHub");
                        eventHub.Events[typeof (Framework.Events.SetUndoBeforeAction)].Invoke(
                            this,
                            new Framework.Events.SetUndoBeforeAction.Arguments(
                                new Framework.Events.SetUndoBeforeAction.Arguments.Values(
                                    UndoRedoType.AddUpdateKeyFrameAction,
                                    new UndoableActionArgs(
                                        m_CurrentContext,
                                        m_CurrentAnimation,
                                        m_ClipboardDictionary.Keys,
                                        m_SelectedIndicators.GetKey(0) - m_ClipboardDictionary[0].Time))));
                        eventHub.Events[typeof (InitializePasteKeyFrame)].
                            Invoke(
                                this,
                                new InitializePasteKeyFrame.Arguments(
                                    new InitializePasteKeyFrame.Arguments.Values(
                                        m_SelectedIndicators.GetKey(0))));
                        eventHub.Events[typeof(SetUndoAfterAction)].Invoke(
                            this,
                            new SetUndoAfterAction.Arguments(
                                new SetUndoAfterAction.Arguments.Values(
                                    UndoRedoType.AddUpdateKeyFrameAction,
                                    new UndoableActionArgs(m_CurrentContext))));
                        m_AnimationManager.Engine.CurrentKeyFrameDictionary.IsDirty = true;
                    });
        }

        /// <summary>
        /// Called when [delete key frame menu item click].
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnDeleteKeyFrameMenuItemClick(object sender, EventArgs e)
        {
            Precondition.Check(m_SelectedIndicators.Count > 0, "There has to be only one indicator selected");
            PerformEdit(
                () =>
                    {
                        EventHub eventHub = GetEventHub();
                        eventHub.Events[typeof (InitializeDeleteKeyFrame)].
                            Invoke(
                                this,
                                new InitializeDeleteKeyFrame.Arguments(
                                    new InitializeDeleteKeyFrame.Arguments.Values()));
                        m_AnimationManager.Engine.CurrentKeyFrameDictionary.IsDirty = true;
                    });
        }

        /// <summary>
        /// Used as a helper method to wrap all of our context menu item "edits"
        /// </summary>
        /// <param name="action">a delegate for the edit we wish to perform after updates</param>
        private void PerformEdit(Action action)
        {
            EventHub eventHub = GetEventHub();
            ShowWaitCursorDuring(
                () =>
                    {
                        eventHub.Events[typeof (Framework.Events.LockDisplay)].Invoke(this, null);
                        try
                        {
                            eventHub.Events[typeof (Framework.Events.SuspendHandling)].Invoke(this, null);
                            try
                            {
                                action();
                            }
                            finally
                            {
                                eventHub.Events[typeof (Framework.Events.ResumeHandling)].Invoke(this, null);
                            }
                        }
                        finally
                        {
                            eventHub.Events[typeof (Framework.Events.UnlockDisplay)].Invoke(this, null);
                        }
                    });
        }

        /// <summary>
        /// Display the wait cursor while the action is running.
        /// </summary>
        /// <param name="action">The action.</param>
        private void ShowWaitCursorDuring(Action action)
        {
            EventHub eventHub = GetEventHub();
            ChangeMouseCursor(eventHub, Cursors.WaitCursor);
            try
            {
                action();
            }
            finally
            {
                ChangeMouseCursor(eventHub, Cursors.Default);
            }
        }
		
        /// <summary>
        /// Handles Add In Between Frame Menu item fire
        /// </summary>
        private void OnAddInBetweenFrameClick(object sender, EventArgs e)
        {
            Point mousePosition = Panel2.PointToClient(m_TimelineMenuStrip.Bounds.Location);
            TimeSpan tweenTime =
                IndicatorPositionToTime(
                    mousePosition.X,
                    Panel2.AutoScrollPosition,
                    false);

            Precondition.Check(
                m_Indicators.Count > 0 &&
                !m_Indicators.Contains(tweenTime) &&
                m_Indicators[m_Indicators.Count - 1].Time > tweenTime,
                "Can create in-between frame outside of the last key frame.");
            KeyFrame currentState = new KeyFrame(m_CurrentContext, m_EventHubKey);
            GetEventHub().Events[typeof(Framework.Events.LockDisplay)].
                Invoke(this, null);

            m_AnimationManager.Player.ShowInterpolatedFrame(tweenTime);
            ModifyContextBasedOnPreviousKeyFrame(tweenTime);
            CreateNewKeyFrame(tweenTime);
            
            currentState.Invoke();
            GetEventHub().Events[typeof(Framework.Events.UnlockDisplay)].
                    Invoke(this, null);
            Focus();
        }

        /// <summary>
        /// Modifies the context based on previous key frame.
        /// </summary>
        /// <param name="keyFrameTime">The key frame time.</param>
        private void ModifyContextBasedOnPreviousKeyFrame(TimeSpan keyFrameTime)
        {
            KeyFrameDictionaryEnumerator keyFrameBefore = m_CurrentAnimation.GreatestLowerBound(keyFrameTime) as KeyFrameDictionaryEnumerator;
            Precondition.ObjectNotNull(keyFrameBefore, "keyFrameBefore");
            IKeyFrame keyFrame = keyFrameBefore.Value;
            ShowCallouts(keyFrame);
            ShowOutlineDrawings(keyFrame);
            m_CurrentContext.CurrentState = keyFrame.CurrentState;
        }

        /// <summary>
        /// Shows the callouts.
        /// </summary>
        /// <param name="keyFrame">The key frame.</param>
        private void ShowCallouts(IKeyFrame keyFrame)
        {
            Dictionary<ICallout, bool> grList = new Dictionary<ICallout, bool>();
            foreach (ICallout co in keyFrame.VisibleCallouts)
            {
                grList.Add(co , true);
            }
            GetEventHub().Events[typeof (ChangeCalloutVisibility)].Invoke(
                this,
                new ChangeCalloutVisibility.Arguments(
                    new ChangeCalloutVisibility.Arguments.Values(grList, false, true)));
        }

        /// <summary>
        /// Shows the outline drawings.
        /// </summary>
        /// <param name="keyFrame">The key frame.</param>
        private void ShowOutlineDrawings(IKeyFrame keyFrame)
        {
            m_CurrentContext.ActiveConfiguration.DrawingManager.Clear();
            if (keyFrame.GraphicDrawingsInZorder == null)
            {
                return;
            }
            foreach (IGraphicDrawing gr in keyFrame.GraphicDrawingsInZorder)
            {
                var drGr = gr as IOutlineDrawing;
                if(drGr!=null)
                {
                    m_CurrentContext.ActiveConfiguration.DrawingManager.Add(drGr.Clone());
                }
            }
        }

        /// <summary>
        /// Called when [visual panel double clicked].
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void OnVisualPanelDoubleClicked(object sender, MouseEventArgs e)
        {
            ToggleBetweenModes(
                TimeSpan.FromSeconds(
                    m_StartTimeInSeconds + ((double)e.X / SpacePerInterval) * m_ChangeInSecond),
                (e.X + Panel2.AutoScrollPosition.X));
        }

        /// <summary>
        /// Called when [toggle button clicked].
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnToggleButtonClicked(object sender, EventArgs e)
        {
            ToggleBetweenModes(GetMiddleSelectionTime(), GetMiddleSelectionLocation());
        }

        /// <summary>
        /// Called when [visual panel paint].
        /// </summary>
        /// <param name="sender">The <see cref="EventHub"/> which raised the event.</param>
        /// <param name="e">The <see cref="PaintEventArgs"/> instance containing the event data.</param>
        private void OnVisualPanelPaint(object sender, PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            graphics.DrawLine(new Pen(RulerColor),
                m_VisualPanel.Location.X, RulerAndBarSeparatorPositionY, m_VisualPanel.Width, RulerAndBarSeparatorPositionY);
            graphics.DrawLine(new Pen(KeyFrameExistenceMarkerColour),
                m_VisualPanel.Location.X, RulerAndBarSeparatorPositionY - 2, m_VisualPanel.Width, RulerAndBarSeparatorPositionY - 2);

            int markerLocationX;
            foreach (TimeSpan keyTime in m_Indicators.Keys)
            {
                markerLocationX = TimeToIndicatorPosition(keyTime);
                graphics.DrawLine(new Pen(KeyFrameExistenceMarkerColour, PenWidth), markerLocationX,
                    m_VisualPanel.Height - 10 - 2, markerLocationX, m_VisualPanel.Height - 2);
            }
        }

        /// <summary>
        /// Used to provide a scaling factor for rendering the viewport image in the indicators. This provides a means of fitting the potentially
        /// large letterbox width on displays with a lower resolution.
        /// </summary>
        /// <returns></returns>
        private float CalculateIndicatorImageScale()
        {
            Precondition.ObjectNotNull(m_CurrentContext, "m_CurrentContext");
            Precondition.ObjectNotNull(m_CurrentContext.ActiveConfiguration, "m_CurrentContext.ActiveConfiguration");
            Precondition.ObjectNotNull(m_CurrentContext.ActiveConfiguration, "m_CurrentContext.ActiveConfiguration");
            Precondition.ObjectNotNull(m_CurrentContext.ActiveConfiguration.CameraDataManager, "m_CurrentContext.ActiveConfiguration.CameraDataManager");
            Size regionSize = m_CurrentContext.ActiveConfiguration.CameraDataManager.BaseRegionSize;
            if (regionSize.Height <= 0 || regionSize.Width <= 0)
            {
                return DefaultIndicatorImageScale;
            }
            return Math.Min((float)IndicatorHeight / regionSize.Height,
                (float)IndicatorWidth / regionSize.Width);
        }
        #endregion

        #endregion

        /// <summary>
        /// Gets the key of the event hub.
        /// </summary>
        /// <value>The event hub key.</value>

        public object EventHubKey
        {
            get
            {
                return m_EventHubKey;
            }
        }

        /// <summary>
        /// Gets the end time for the animation.
        /// </summary>
        /// <value>The end time.</value>
        public static int EndTime
        {
            get
            {
                return m_EndTimeInSecond;
            }
        }

        /// <summary>
        /// Private struct SnapshotData.
        /// Wrapper for storing IKeyFrames and their snapshots together.
        /// </summary>
        private struct SnapshotData
        {
            private IKeyFrame m_KeyFrame;
            private Image m_Snapshot;

            /// <summary>
            /// Gets the snapshot.
            /// </summary>
            /// <value>The snapshot.</value>
            public Image Snapshot
            {
                get { return m_Snapshot; }
            }

            /// <summary>
            /// Gets the key frame.
            /// </summary>
            /// <value>The key frame.</value>
            public IKeyFrame KeyFrame
            {
                get { return m_KeyFrame; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="SnapshotData"/> struct.
            /// </summary>
            /// <param name="frame">The frame.</param>
            /// <param name="snapshot">The snapshot.</param>
            public SnapshotData(IKeyFrame frame, Image snapshot)
            {
                Precondition.ArgumentNotNull(snapshot, "snapshot");
                Precondition.ArgumentNotNull(frame, "frame");
                m_KeyFrame = frame;
                m_Snapshot = snapshot;
            }
        }

        /// <summary>
        /// Performs an engine action on the selected key frame times.
        /// </summary>
        private delegate void EngineActionForSelectedTimes(
            IEngine engine, IEnumerable<TimeSpan> selectedTimes);
    }
    #endregion

    #region InitializeComponent

    partial class AnimationTimeline
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel m_NotchesPanel;
        private System.Windows.Forms.ToolStripMenuItem m_AddKeyFrameMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_TrackPasteMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_UpdateMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_UpdateKeyFrameMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_TrackSelectMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_CutKeyFrameMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_CopyKeyFrameMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_PasteKeyFrameMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_DeleteKeyFrameMenuItem;
        private System.Windows.Forms.Timer m_DragScrollTimer;
        private System.Windows.Forms.ToolStripMenuItem m_AddTweenedFrame;
        private System.Windows.Forms.ToolStripMenuItem m_UpdateKeyFrameCameraMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_UpdateKeyFramePartsVisibilityMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_UpdateKeyFramePartsTransformMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_UpdateKeyFrameSelectedCalloutsVisible;
        private System.Windows.Forms.ToolStripMenuItem m_UpdateKeyFrameFlowVisibilitiesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_UpdateWorkspaceMenuItem;
        private System.Windows.Forms.ToolStripSeparator m_CaptureSeparator1;
        private System.Windows.Forms.ToolStripSeparator m_CaptureSeparator2;
        private System.Windows.Forms.ToolStripSeparator m_CaptureSeparator3;
        private System.Windows.Forms.Panel m_VisualPanel;
        private RallaLia.PKM.Animation.UserInterface.Buttons.PlayPauseButton m_PlayPauseToolStripButton;
        private RallaLia.PKM.Animation.UserInterface.Buttons.StopButton m_StopToolStripButton;
        private System.Windows.Forms.ToolStrip m_ToolStrip;
        private System.Windows.Forms.ToolStripButton m_ZoomToggleToolStripButton;
        private System.Windows.Forms.ToolStripButton m_ScrubRightToolStripButton;
        private System.Windows.Forms.ToolStripButton m_ScrubLeftToolStripButton;
        private System.Windows.Forms.Timer m_ScrubRightButtonTimer;
        private System.Windows.Forms.Timer m_ScrubLeftButtonTimer;

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_NotchesPanel = new System.Windows.Forms.Panel();
            this.m_DragScrollTimer = new System.Windows.Forms.Timer(this.components);
            this.m_VisualPanel = new System.Windows.Forms.Panel();
            this.m_ZoomToggleToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.m_ScrubRightToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.m_ScrubLeftToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.m_ToolStrip = new System.Windows.Forms.ToolStrip();
            this.m_PlayPauseToolStripButton = new RallaLia.PKM.Animation.UserInterface.Buttons.PlayPauseButton();
            this.m_StopToolStripButton = new RallaLia.PKM.Animation.UserInterface.Buttons.StopButton();
            this.m_ScrubRightButtonTimer = new System.Windows.Forms.Timer(this.components);
            this.m_ScrubLeftButtonTimer = new System.Windows.Forms.Timer(this.components);
            this.m_UpdateWorkspaceMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_UpdateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_UpdateKeyFrameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_UpdateKeyFrameCameraMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CaptureSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_UpdateKeyFramePartsTransformMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_UpdateKeyFramePartsVisibilityMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CaptureSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_UpdateKeyFrameSelectedCalloutsVisible = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CaptureSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.m_UpdateKeyFrameFlowVisibilitiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_TrackSelectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CutKeyFrameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CopyKeyFrameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_PasteKeyFrameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_DeleteKeyFrameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AddKeyFrameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AddTweenedFrame = new System.Windows.Forms.ToolStripMenuItem();
            this.m_TrackPasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ToolStrip.SuspendLayout();
            this.Panel1.SuspendLayout();
            this.Panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_NotchesPanel
            // 
            this.m_NotchesPanel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_NotchesPanel.Location = new System.Drawing.Point(0, 10);
            this.m_NotchesPanel.MinimumSize = new System.Drawing.Size(0, 16);
            this.m_NotchesPanel.Name = "m_NotchesPanel";
            this.m_NotchesPanel.Size = new System.Drawing.Size(1200, 16);
            this.m_NotchesPanel.TabIndex = 8;
            this.m_NotchesPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.OnNotchesPanelPaint);
            this.m_NotchesPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnNotchesPanelMouseDown);
            this.m_NotchesPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnNotchesPanelMouseMove);
            // 
            // m_DragScrollTimer
            // 
            this.m_DragScrollTimer.Tick += new System.EventHandler(this.OnDragScrollTimerTick);
            // 
            // m_VisualPanel
            // 
            this.m_VisualPanel.Location = new System.Drawing.Point(0, 0);
            this.m_VisualPanel.MinimumSize = new System.Drawing.Size(0, 10);
            this.m_VisualPanel.Name = "m_VisualPanel";
            this.m_VisualPanel.Size = new System.Drawing.Size(1200, 10);
            this.m_VisualPanel.TabIndex = 8;
            this.m_VisualPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.OnVisualPanelPaint);
            this.m_VisualPanel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.OnVisualPanelDoubleClicked);
            // 
            // m_ZoomToggleToolStripButton
            // 
            this.m_ZoomToggleToolStripButton.AutoSize = false;
            this.m_ZoomToggleToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ZoomToggleToolStripButton.Image = global::RallaLia.PKM.Animation.Properties.Resources.Zoom_In;
            this.m_ZoomToggleToolStripButton.Name = "m_ZoomToggleToolStripButton";
            this.m_ZoomToggleToolStripButton.Text = ZoomInTooltip;
            this.m_ZoomToggleToolStripButton.Size = new System.Drawing.Size(23, 23);
            this.m_ZoomToggleToolStripButton.Click += new System.EventHandler(this.OnToggleButtonClicked);
            // 
            // m_ScrubRightToolStripButton
            // 
            this.m_ScrubRightToolStripButton.AutoSize = false;
            this.m_ScrubRightToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ScrubRightToolStripButton.Image = global::RallaLia.PKM.Animation.Properties.Resources.scrub_right;
            this.m_ScrubRightToolStripButton.Name = "m_ScrubRightToolStripButton";
            this.m_ScrubRightToolStripButton.Size = new System.Drawing.Size(23, 23);
            this.m_ScrubRightToolStripButton.Text = "Scrub Right(Ctrl+Right)";
            this.m_ScrubRightToolStripButton.Click += new System.EventHandler(this.OnScrubRightButtonClicked);
            this.m_ScrubRightToolStripButton.EnabledChanged += new System.EventHandler(this.OnScrubRightButtonEnabledChanged);
            this.m_ScrubRightToolStripButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnScrubRightButtonMouseDown);
            this.m_ScrubRightToolStripButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnScrubRightButtonMouseUp);
            // 
            // m_ScrubLeftToolStripButton
            // 
            this.m_ScrubLeftToolStripButton.AutoSize = false;
            this.m_ScrubLeftToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ScrubLeftToolStripButton.Image = global::RallaLia.PKM.Animation.Properties.Resources.scrub_left;
            this.m_ScrubLeftToolStripButton.Name = "m_ScrubLeftToolStripButton";
            this.m_ScrubLeftToolStripButton.Size = new System.Drawing.Size(23, 23);
            this.m_ScrubLeftToolStripButton.Text = "Scrub Left(Ctrl+Left)";
            this.m_ScrubLeftToolStripButton.Click += new System.EventHandler(this.OnScrubLeftButtonClicked);
            this.m_ScrubLeftToolStripButton.EnabledChanged += new System.EventHandler(this.OnScrubLeftButtonEnabledChanged);
            this.m_ScrubLeftToolStripButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnScrubLeftButtonMouseDown);
            this.m_ScrubLeftToolStripButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnScrubLeftButtonMouseUp);
            // 
            // m_ToolStrip
            // 
            this.m_ToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.m_ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_ZoomToggleToolStripButton,
            this.m_PlayPauseToolStripButton,
            this.m_StopToolStripButton,
            this.m_ScrubRightToolStripButton,
            this.m_ScrubLeftToolStripButton});
            this.m_ToolStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.m_ToolStrip.Location = new System.Drawing.Point(0, 0);
            this.m_ToolStrip.Name = "m_ToolStrip";
            this.m_ToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_ToolStrip.Size = new System.Drawing.Size(24, 132);
            this.m_ToolStrip.TabIndex = 0;
            // 
            // m_PlayPauseToolStripButton
            // 
            this.m_PlayPauseToolStripButton.AutoCheck = false;
            this.m_PlayPauseToolStripButton.AutoSize = false;
            this.m_PlayPauseToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_PlayPauseToolStripButton.Enabled = false;
            this.m_PlayPauseToolStripButton.Image = global::RallaLia.PKM.Animation.Properties.Resources.Play;
            this.m_PlayPauseToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_PlayPauseToolStripButton.Name = "m_PlayPauseToolStripButton";
            this.m_PlayPauseToolStripButton.PauseButtonImage = global::RallaLia.PKM.Animation.Properties.Resources.Pause;
            this.m_PlayPauseToolStripButton.PlayButtonImage = global::RallaLia.PKM.Animation.Properties.Resources.Play;
            this.m_PlayPauseToolStripButton.Size = new System.Drawing.Size(23, 23);
            this.m_PlayPauseToolStripButton.Text = "Play";
            this.m_PlayPauseToolStripButton.ToolTipText = "Play (Ctrl+P)";
            // 
            // m_StopToolStripButton
            // 
            this.m_StopToolStripButton.AutoCheck = false;
            this.m_StopToolStripButton.AutoSize = false;
            this.m_StopToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_StopToolStripButton.Enabled = false;
            this.m_StopToolStripButton.Image = global::RallaLia.PKM.Animation.Properties.Resources.Stop;
            this.m_StopToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_StopToolStripButton.Name = "m_StopToolStripButton";
            this.m_StopToolStripButton.Size = new System.Drawing.Size(23, 23);
            this.m_StopToolStripButton.Text = "Stop";
            this.m_StopToolStripButton.ToolTipText = "Stop (Ctrl+P)";
            // 
            // m_ScrubRightButtonTimer
            // 
            this.m_ScrubRightButtonTimer.Interval = 250;
            this.m_ScrubRightButtonTimer.Tick += new System.EventHandler(this.OnScrubRightButtonTimerTick);
            // 
            // m_ScrubLeftButtonTimer
            // 
            this.m_ScrubLeftButtonTimer.Interval = 250;
            this.m_ScrubLeftButtonTimer.Tick += new System.EventHandler(this.OnScrubLeftButtonTimerTick);
            // 
            // m_UpdateWorkspaceMenuItem
            // 
            this.m_UpdateWorkspaceMenuItem.Name = "m_UpdateWorkspaceMenuItem";
            this.m_UpdateWorkspaceMenuItem.Size = new System.Drawing.Size(264, 22);
            this.m_UpdateWorkspaceMenuItem.Text = "&Show";
            this.m_UpdateWorkspaceMenuItem.Click += new System.EventHandler(this.OnUpdateWorkspaceClick);
            // 
            // m_UpdateMenuItem
            // 
            this.m_UpdateMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_UpdateKeyFrameMenuItem,
            this.m_UpdateKeyFrameCameraMenuItem,
            this.m_CaptureSeparator1,
            this.m_UpdateKeyFramePartsTransformMenuItem,
            this.m_UpdateKeyFramePartsVisibilityMenuItem,
            this.m_CaptureSeparator2,
            this.m_UpdateKeyFrameSelectedCalloutsVisible,
            this.m_CaptureSeparator3,
            this.m_UpdateKeyFrameFlowVisibilitiesMenuItem});
            this.m_UpdateMenuItem.Name = "m_UpdateMenuItem";
            this.m_UpdateMenuItem.Size = new System.Drawing.Size(264, 22);
            this.m_UpdateMenuItem.Text = "Captu&re";
            // 
            // m_UpdateKeyFrameMenuItem
            // 
            this.m_UpdateKeyFrameMenuItem.Name = "m_UpdateKeyFrameMenuItem";
            this.m_UpdateKeyFrameMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Q | System.Windows.Forms.Keys.Control)));
            this.m_UpdateKeyFrameMenuItem.Size = new System.Drawing.Size(189, 22);
            this.m_UpdateKeyFrameMenuItem.Text = "&All";
            this.m_UpdateKeyFrameMenuItem.Click += new System.EventHandler(this.OnUpdateKeyFrameMenuItemClick);
            // 
            // m_UpdateKeyFrameCameraMenuItem
            // 
            this.m_UpdateKeyFrameCameraMenuItem.Name = "m_UpdateKeyFrameCameraMenuItem";
            this.m_UpdateKeyFrameCameraMenuItem.Size = new System.Drawing.Size(189, 22);
            this.m_UpdateKeyFrameCameraMenuItem.Text = "&View";
            this.m_UpdateKeyFrameCameraMenuItem.Click += new System.EventHandler(this.OnUpdateKeyFrameCameraMenuItemClick);
            // 
            // m_CaptureSeparator1
            // 
            this.m_CaptureSeparator1.Name = "m_CaptureSeparator1";
            this.m_CaptureSeparator1.Size = new System.Drawing.Size(186, 6);
            // 
            // m_UpdateKeyFramePartsTransformMenuItem
            // 
            this.m_UpdateKeyFramePartsTransformMenuItem.Name = "m_UpdateKeyFramePartsTransformMenuItem";
            this.m_UpdateKeyFramePartsTransformMenuItem.Size = new System.Drawing.Size(189, 22);
            this.m_UpdateKeyFramePartsTransformMenuItem.Text = "Selected Part &Position";
            this.m_UpdateKeyFramePartsTransformMenuItem.Click += new System.EventHandler(this.OnUpdateKeyFramePartsTransformMenuItemClick);
            // 
            // m_UpdateKeyFramePartsVisibilityMenuItem
            // 
            this.m_UpdateKeyFramePartsVisibilityMenuItem.Name = "m_UpdateKeyFramePartsVisibilityMenuItem";
            this.m_UpdateKeyFramePartsVisibilityMenuItem.Size = new System.Drawing.Size(189, 22);
            this.m_UpdateKeyFramePartsVisibilityMenuItem.Text = "Selected Part Visi&bility";
            this.m_UpdateKeyFramePartsVisibilityMenuItem.Click += new System.EventHandler(this.OnUpdateKeyFramePartsVisibilityMenuItemClick);
            // 
            // m_CaptureSeparator2
            // 
            this.m_CaptureSeparator2.Name = "m_CaptureSeparator2";
            this.m_CaptureSeparator2.Size = new System.Drawing.Size(186, 6);
            // 
            // m_UpdateKeyFrameSelectedCalloutsVisible
            // 
            this.m_UpdateKeyFrameSelectedCalloutsVisible.Name = "m_UpdateKeyFrameVisibleCallouts";
            this.m_UpdateKeyFrameSelectedCalloutsVisible.Size = new System.Drawing.Size(189, 22);
            this.m_UpdateKeyFrameSelectedCalloutsVisible.Text = "Selected &Callout Visibility";
            this.m_UpdateKeyFrameSelectedCalloutsVisible.Click += new System.EventHandler(this.OnUpdateVisibleCalloutsMenuItemClick);
            // 
            // m_CaptureSeparator3
            // 
            this.m_CaptureSeparator3.Name = "m_CaptureSeparator3";
            this.m_CaptureSeparator3.Size = new System.Drawing.Size(186, 6);
            // 
            // m_UpdateKeyFrameFlowVisibilitiesMenuItem
            // 
            this.m_UpdateKeyFrameFlowVisibilitiesMenuItem.Name = "m_UpdateKeyFrameFlowVisibilitiesMenuItem";
            this.m_UpdateKeyFrameFlowVisibilitiesMenuItem.Size = new System.Drawing.Size(189, 22);
            this.m_UpdateKeyFrameFlowVisibilitiesMenuItem.Text = "&Flow Visibilities";
            this.m_UpdateKeyFrameFlowVisibilitiesMenuItem.Click += new System.EventHandler(this.OnUpdateKeyFrameFlowVisibilitiesMenuItemClick);
            // 
            // m_TrackSelectMenuItem
            // 
            this.m_TrackSelectMenuItem.Name = "m_TrackSelectMenuItem";
            this.m_TrackSelectMenuItem.Size = new System.Drawing.Size(264, 22);
            this.m_TrackSelectMenuItem.Text = "Tr&ack Select";
            this.m_TrackSelectMenuItem.Click += new System.EventHandler(this.OnTrackSelectMenuItemClick);
            // 
            // m_CutKeyFrameMenuItem
            // 
            this.m_CutKeyFrameMenuItem.Name = "m_CutKeyFrameMenuItem";
            this.m_CutKeyFrameMenuItem.Size = new System.Drawing.Size(264, 22);
            this.m_CutKeyFrameMenuItem.Text = "Cu&t";
            this.m_CutKeyFrameMenuItem.Click += new System.EventHandler(this.OnCutKeyFrameMenuItemClick);
            // 
            // m_CopyKeyFrameMenuItem
            // 
            this.m_CopyKeyFrameMenuItem.Name = "m_CopyKeyFrameMenuItem";
            this.m_CopyKeyFrameMenuItem.Size = new System.Drawing.Size(264, 22);
            this.m_CopyKeyFrameMenuItem.Text = "&Copy";
            this.m_CopyKeyFrameMenuItem.Click += new System.EventHandler(this.OnCopyFrameMenuItemClick);
            // 
            // m_PasteKeyFrameMenuItem
            // 
            this.m_PasteKeyFrameMenuItem.Name = "m_PasteKeyFrameMenuItem";
            this.m_PasteKeyFrameMenuItem.Size = new System.Drawing.Size(264, 22);
            this.m_PasteKeyFrameMenuItem.Text = "&Paste";
            this.m_PasteKeyFrameMenuItem.Click += new System.EventHandler(this.OnPasteKeyFrameMenuItemClick);
            // 
            // m_DeleteKeyFrameMenuItem
            // 
            this.m_DeleteKeyFrameMenuItem.Name = "m_DeleteKeyFrameMenuItem";
            this.m_DeleteKeyFrameMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.m_DeleteKeyFrameMenuItem.Size = new System.Drawing.Size(264, 22);
            this.m_DeleteKeyFrameMenuItem.Text = "&Delete";
            this.m_DeleteKeyFrameMenuItem.Click += new System.EventHandler(this.OnDeleteKeyFrameMenuItemClick);
            // 
            // m_AddKeyFrameMenuItem
            // 
            this.m_AddKeyFrameMenuItem.Name = "m_AddKeyFrameMenuItem";
            this.m_AddKeyFrameMenuItem.Size = new System.Drawing.Size(212, 22);
            this.m_AddKeyFrameMenuItem.Text = "&Add Key Frame";
            this.m_AddKeyFrameMenuItem.Click += new System.EventHandler(this.OnAddKeyFrameMenuItemClick);
            // 
            // m_AddTweenedFrame
            // 
            this.m_AddTweenedFrame.Name = "m_AddTweenedFrame";
            this.m_AddTweenedFrame.Size = new System.Drawing.Size(212, 22);
            this.m_AddTweenedFrame.Text = "&Generate Transitional Key Frame";
            this.m_AddTweenedFrame.Click += new System.EventHandler(this.OnAddInBetweenFrameClick);
            // 
            // m_TrackPasteMenuItem
            // 
            this.m_TrackPasteMenuItem.Name = "m_TrackPasteMenuItem";
            this.m_TrackPasteMenuItem.Size = new System.Drawing.Size(212, 22);
            this.m_TrackPasteMenuItem.Text = "&Paste";
            this.m_TrackPasteMenuItem.Click += new System.EventHandler(this.OnTrackPasteMenuItemClick);
            // 
            // AnimationTimeline
            // 
            this.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.IsSplitterFixed = true;
            this.Panel1.Controls.Add(this.m_ToolStrip);
            this.Panel1MinSize = 20;
            this.Panel2.AutoScroll = true;
            this.Panel2.Controls.Add(this.m_NotchesPanel);
            this.Panel2.Controls.Add(this.m_VisualPanel);
            this.Panel2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.Panel2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnKeyFramePanelMouseDown);
            this.Panel2.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            this.Size = new System.Drawing.Size(1200, 111);
            this.SplitterDistance = 23;
            this.SplitterWidth = 2;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            this.m_ToolStrip.ResumeLayout(false);
            this.m_ToolStrip.PerformLayout();
            this.Panel1.ResumeLayout(false);
            this.Panel1.PerformLayout();
            this.Panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    #endregion

        #region IEventAware Members


        bool RallaLia.PKM.Events.IEventAware.IsDisposed
        {
            get { return this.IsDisposed; }
        }

        #endregion
   }
}
