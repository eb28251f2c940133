/*
 * A WinForms user control that lists animations and their named segments in a tree and drives
 * their playback with a play/pause button, a stop button, previous and next segment buttons and a
 * time slider. Initialize attaches to an event hub and listens for SelectAnimation.
 * SetAnimationManager hooks the manager's paused, started, stopped, list-changed and progress
 * events, and these update the button image, the slider colours and position, the time label and
 * the tree selection. User actions flow the other way: play, pause, stop and scan requests are
 * raised as this control's own events, while slider scrolling and tree selection set the player's
 * time directly. Initialize and SetAnimationManager must run before the handlers that assert a
 * non-null hub or manager.
 */
namespace RallaLia.PKM.Mobilizer.UserInterface.Explorers
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.Extensibility.KnowledgeObject.Animations;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Events;
    using RallaLia.PKM.Framework.Events;
    using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
    using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
    using RallaLia.PKM.Mobilizer.Animations;
    using RallaLia.PKM.Mobilizer.Properties;
    using RallaLia.PKM.Mobilizer.Resources.Strings;
    using RallaLia.PKM.Mobilizer.UserInterface.Animations;

    /// <summary>
    /// Starts disabled, as set in InitializeComponent, and is enabled only when
    /// UpdateAnimationTreeView adds at least one animation.
    /// </summary>
    internal class AnimationPlayer : UserControl, IAnimationPlayerControl
    {
        /// <summary>
        /// Play and pause requests are not carried out here; they are raised for a listener to act
        /// on. PlayAnimation comes from the play button when not playing and from Enter or a
        /// double-click in the tree. PauseAnimation comes from the play button while playing.
        /// </summary>
        public event EventHandler PlayAnimation;
        public event EventHandler PauseAnimation;
        public event EventHandler StopAnimation;
        /// <summary>
        /// Raised on slider mouse down and mouse up, around a drag along the timeline.
        /// </summary>
        public event EventHandler BeginAnimationScan;
        public event EventHandler EndAnimationScan;

        private EventHub m_EventHub;
        private AnimationManager m_AnimationManager;
        /// <summary>
        /// Follows the manager's started, paused and stopped events. It decides whether the play
        /// button pauses or plays, and whether a slider scroll pauses and then resumes the player.
        /// </summary>
        private bool m_IsPlaying;
        /// <summary>
        /// Set when a thumb-position scroll paused a playing animation to show a still frame. While
        /// it is set, the manager's paused event is ignored so the button keeps showing Pause, and
        /// mouse-up resumes playback.
        /// </summary>
        private bool m_TemporarilyPausingAnimation;
        /// <summary>
        /// When true, progress updates move the slider even while the slider is disabled.
        /// </summary>
        private bool m_IsTaskInProgress;
        /// <summary>
        /// The requested tree state; it is applied only while the whole control is enabled.
        /// </summary>
        private bool m_DisableAnimationTree;
        /// <summary>
        /// True only during a user-driven tree selection, so the SelectAnimation and progress
        /// handlers leave the tree selection alone in the meantime.
        /// </summary>
        private bool m_InAnimationTreeViewAfterSelect;
        /// <summary>
        /// Set by every slider scroll and cleared on mouse up.
        /// </summary>
        private bool m_IsSliderDragged;

        public bool IsAnimationSliderDragged { get { return m_IsSliderDragged; } }

        public bool ShowSlider
        {
            get { return m_Slider.Visible; }
            set { m_Slider.Visible = value; }
        }

        public bool IsTaskInProgress
        {
            set { m_IsTaskInProgress = value; }
        }

        public bool DisableAnimationTree
        {
            set
            {
                m_DisableAnimationTree = value;
                SetAnimationTreeViewEnabledBasedOnState();
            }
        }

        /// <summary>
        /// Keyed by animation ID, which is also the animation node's Tag. It is rebuilt by
        /// UpdateAnimationTreeView and emptied together with the tree. Each segment map is filled
        /// in the order the animation's Segments enumerate, and UpdateAnimationTreeViewSelection
        /// treats that order as ascending by time.
        /// </summary>
        private Dictionary<string, AnimationSubtreeMap> m_AnimationSegmentNodeMap = new Dictionary<string, AnimationSubtreeMap>();

        private static readonly string TimerDisplaySeparator = " | ";

        private static readonly int SliderMinimumValue = 0;
        /// <summary>
        /// These indices match the order in which PopulateImageList adds the images.
        /// </summary>
        private static readonly int AudioIconIndex = 0;
        private static readonly int AnimationNoAudioIconIndex = 1;
        private static readonly int AnimationSegmentIconIndex = 2;

        /// <summary>
        /// The elapsed part of the slider uses these two colours when not playing and the single
        /// highlight colour while the player is Playing.
        /// </summary>
        private static readonly Color SliderElapsedColor1 = SystemColors.Control;
        private static readonly Color SliderElapsedColor2 = SystemColors.ControlDark;
        private static readonly Color SliderElapsedColorPlaying = SystemColors.Highlight;

        private static readonly string AnimationNodeNameFormat = "{0} ({1})";
        /// <summary>
        /// Shows minutes, seconds and tenths. For example, 83,450 ms becomes 01:23.4, since 450 /
        /// 100 gives 4. Hours are not shown, so 1:02:03 displays as 02:03.0.
        /// </summary>
        private static readonly string TimeFormat = "{0,2:00}:{1,2:00}.{2,1:0}";

        /// <summary>
        /// Holds one animation's top-level node and its segment nodes keyed by segment start time.
        /// AddSegmentNode uses Dictionary.Add, so two segments with the same start time throw
        /// ArgumentException.
        /// </summary>
        private class AnimationSubtreeMap
        {
            public AnimationSubtreeMap(TreeNode animationNode)
            {
                AnimationNode = animationNode;
                AnimationSegmentNodeMap = new Dictionary<TimeSpan, TreeNode>();
            }

            public void AddSegmentNode(TimeSpan time, TreeNode segmentNode)
            {
                AnimationSegmentNodeMap.Add(time, segmentNode);
            }

            public TreeNode AnimationNode { get; private set; }
            public Dictionary<TimeSpan, TreeNode> AnimationSegmentNodeMap { get; private set; }
        }

        private enum HoverButton
        {
            None = 0,
            Play = 1,
            Stop = 2,
        }

        /// <summary>
        /// The title bar starts inactive; Enter and Leave switch it later.
        /// </summary>
        public AnimationPlayer()
        {
            InitializeComponent();
            m_TitleBar.SetActiveState(false);
            PopulateImageList();
        }

        /// <summary>
        /// The Add calls set image indices 0, 1 and 2 in order, which the icon-index constants rely
        /// on. Clearing first keeps a repeated call from appending the images again.
        /// </summary>
        private void PopulateImageList()
        {
            m_IndicatorIcons.Images.Clear();
            m_IndicatorIcons.Images.Add(Resources.animation_audio);
            m_IndicatorIcons.Images.Add(Resources.animation);
            m_IndicatorIcons.Images.Add(Resources.animation_section__16x16_);
        }

        /// <summary>
        /// Must run before any user tree selection or slider seek from the minimum position,
        /// because those lock and unlock the display through m_EventHub. The hub is looked up by
        /// key, and the invariant throws if none is found.
        /// </summary>
        public void Initialize(object eventHubKey)
        {
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
            m_EventHub = EventHubController.Instance[eventHubKey];

            Invariant.ObjectNotNull(m_EventHub, "m_EventHub");
            m_EventHub.RegisterAsListenerForEvent(typeof(SelectAnimation), new SelectAnimation.Delegate(OnSelectAnimation));
        }

        /// <summary>
        /// Empties the tree and segment map, then detaches from the manager so its later events no
        /// longer reach this control.
        /// </summary>
        public void UninitializeFile()
        {
            ClearAnimationTree();
            SetAnimationManager(null);
        }

        /// <summary>
        /// Unregisters with a new delegate over the same method. In C# this compares equal to the
        /// delegate registered in Initialize. Clearing m_EventHub makes the unregister in
        /// Dispose(bool) skip.
        /// </summary>
        public void Dispose()
        {
            if (m_EventHub != null)
            {
                m_EventHub.UnRegisterAsListenerForEvent(typeof(SelectAnimation), new SelectAnimation.Delegate(OnSelectAnimation));
                m_EventHub = null;
            }

            base.Dispose();
        }

        /// <summary>
        /// Detaches every handler from the previous manager before switching, so the control never
        /// reacts to two managers. Passing null leaves it detached. The tree is not rebuilt here;
        /// that happens when the new manager raises AnimationListChanged.
        /// </summary>
        public void SetAnimationManager(AnimationManager animationManager)
        {
            // Unhook previous handlers
            if (m_AnimationManager != null)
            {
                m_AnimationManager.AnimationListChanged -= OnAnimationListChanged;
                m_AnimationManager.AnimationPaused -= OnAnimationPaused;
                m_AnimationManager.AnimationPlayStarted -= OnAnimationStarted;
                m_AnimationManager.AnimationStopped -= OnAnimationStopped;
                m_AnimationManager.ProgressChanged -= OnProgressChanged;
            }

            m_AnimationManager = animationManager;

            // Hookup events
            if (m_AnimationManager != null)
            {
                m_AnimationManager.AnimationPaused += OnAnimationPaused;
                m_AnimationManager.AnimationPlayStarted += OnAnimationStarted;
                m_AnimationManager.AnimationStopped += OnAnimationStopped;
                m_AnimationManager.AnimationListChanged += OnAnimationListChanged;
                m_AnimationManager.ProgressChanged += OnProgressChanged;
            }
        }

        public bool InAnimationTreeViewAfterSelect { get { return m_InAnimationTreeViewAfterSelect; } }

        /// <summary>
        /// Ignored during a temporary pause, so the UI keeps its playing look until
        /// ContinueTemporarilyPausedAnimation resumes playback.
        /// </summary>
        private void OnAnimationPaused(object sender, EventArgs args)
        {
            if (!m_TemporarilyPausingAnimation)
            {
                m_IsPlaying = false;
                UpdatePlayButton();
                UpdateSliderColors();
            }
        }

        /// <summary>
        /// Passes true so the slider follows the player's current time instead of going back to
        /// zero when the scale is recomputed.
        /// </summary>
        private void OnAnimationStarted(object sender, EventArgs args)
        {
            m_IsPlaying = true;
            UpdatePlayButton();
            UpdateSliderScale(true);
            UpdateSliderColors();
        }

        private void OnAnimationStopped(object sender, EventArgs args)
        {
            m_IsPlaying = false;
            UpdatePlayButton();
            UpdateSliderColors();
        }

        /// <summary>
        /// Enables the playback controls only when an animation is selected. Unless the selection
        /// came from this control's own tree, it selects the top-level node whose Tag matches the
        /// ID, ignoring case. It then resets the slider scale and moves the thumb to the player
        /// time. An empty ID skips all of this.
        /// </summary>
        private void OnSelectAnimation(object sender, SelectAnimation.Arguments arguments)
        {
            Precondition.ArgumentNotNull(arguments, "arguments");
            Precondition.ArgumentNotNull(arguments.ValueObject, "arguments.ValueObject");

            m_PlayButton.Enabled = m_StopButton.Enabled = m_Slider.Enabled =
                m_CurrentTime.Enabled = arguments.ValueObject.SelectedKeyFrameDictionary != null;

            if (arguments.ValueObject.SelectedKeyFrameDictionary != null && !m_InAnimationTreeViewAfterSelect)
            {
                string selectedID = arguments.ValueObject.SelectedKeyFrameDictionary.ID;
                if (!selectedID.Equals(string.Empty))
                {
                    foreach (TreeNode node in m_AnimationTreeView.Nodes)
                    {
                        string itemID = node.Tag as string;
                        // Every top-level node is tagged with its animation ID string. Segment
                        // nodes are children and are not visited here.
                        Invariant.ObjectNotNull(itemID, "itemID");
                        bool isMatch = itemID.Equals(selectedID, StringComparison.InvariantCultureIgnoreCase);
                        if (isMatch && !node.IsSelected)
                        {
                            // Setting SelectedNode from code raises AfterSelect with action
                            // Unknown, and OnAnimationTreeViewAfterSelect ignores that.
                            m_AnimationTreeView.SelectedNode = node;
                        }
                    }

                    UpdateSliderScale();
                    UpdateSlider();
                }
            }
        }

        /// <summary>
        /// Order matters: the tree rebuild sets the manager's active animation, and the slider
        /// scale and time then read it.
        /// </summary>
        private void OnAnimationListChanged(object sender, EventArgs unused)
        {
            UpdateAnimationTreeView();
            UpdateSliderScale();
            UpdateSlider();
            UpdatePlayButton();
        }

        /// <summary>
        /// Does nothing while the control is hidden. The tree selection follows playback only while
        /// the tree is enabled.
        /// </summary>
        private void OnProgressChanged(TimeSpan currentPosition, TimeSpan totalLength)
        {
            if (Visible)
            {
                if (m_AnimationTreeView.Enabled)
                {
                    UpdateAnimationTreeViewSelection();
                }

                if (m_Slider.Enabled || m_IsTaskInProgress)
                {
                    UpdateSlider();
                }
            }
        }

        /// <summary>
        /// Re-applies the requested tree state when the control becomes enabled. While the control
        /// is disabled, the tree is left unchanged.
        /// </summary>
        private void OnAnimationPlayerEnabledChanged(object sender, EventArgs e)
        {
            SetAnimationTreeViewEnabledBasedOnState();
        }

        private void OnAnimationPlayerEnter(object sender, EventArgs e)
        {
            m_TitleBar.SetActiveState(true);
        }

        private void OnAnimationPlayerLeave(object sender, EventArgs e)
        {
            m_TitleBar.SetActiveState(false);
        }

        private void OnTitleBarClick(object sender, EventArgs e)
        {
            m_AnimationTreeView.Focus();
        }

        private void OnPlayButtonClick(object sender, EventArgs e)
        {
            if (m_IsPlaying)
            {
                if (PauseAnimation != null) PauseAnimation(this, EventArgs.Empty);
            }
            else
            {
                if (PlayAnimation != null) PlayAnimation(this, EventArgs.Empty);
            }
        }

        private void OnStopButtonClick(object sender, EventArgs e)
        {
            if (StopAnimation != null) StopAnimation(this, EventArgs.Empty);
        }

        private void OnPreviousSegmentButtonClick(object sender, EventArgs e)
        {
            AnimationSegmentHelper.ProcessPreviousSegmentRequest(m_AnimationManager, ResetAnimationImpl);
        }

        private void OnNextSegmentButtonClick(object sender, EventArgs e)
        {
            AnimationSegmentHelper.ProcessNextSegmentRequest(m_AnimationManager, ResetAnimationImpl);
        }

        /// <summary>
        /// With OwnerDrawText only the label area is painted here. The fill box starts one pixel
        /// left of the node bounds and is two pixels wider than the measured text. Node colours
        /// left empty fall back to the tree's colours, and the selected node always gets the system
        /// highlight colours.
        /// </summary>
        private void OnAnimationTreeViewDrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            Font nodeFont = e.Node.NodeFont ?? e.Node.TreeView.Font;
            Size textSize = TextRenderer.MeasureText(e.Node.Text, nodeFont);
            Rectangle bounds = new Rectangle(e.Bounds.X - 1, e.Bounds.Y, textSize.Width + 2, e.Bounds.Height);
            Color foreColor = e.Node.ForeColor;
            if (foreColor == Color.Empty)
            {
                foreColor = e.Node.TreeView.ForeColor;
            }

            if (e.Node == e.Node.TreeView.SelectedNode)
            {
                foreColor = SystemColors.HighlightText;
            }

            Color backColor = e.Node.BackColor;
            if (backColor == Color.Empty)
            {
                backColor = e.Node.TreeView.BackColor;
            }

            if (e.Node == e.Node.TreeView.SelectedNode)
            {
                backColor = SystemColors.Highlight;
            }

            using (var brush = new SolidBrush(backColor))
            {
                e.Graphics.FillRectangle(brush, bounds);
                TextRenderer.DrawText(e.Graphics, e.Node.Text, nodeFont, bounds, foreColor, TextFormatFlags.Default);
            }
        }

        /// <summary>
        /// Runs with the display locked so the steps in between are not shown. The sequence is
        /// stop, start controller play, then pause, which leaves the player paused. Both the hub
        /// and the manager must already be set.
        /// </summary>
        private void ResetAnimationState()
        {
            Invariant.ObjectNotNull(m_EventHub, "m_EventHub");
            Invariant.ObjectNotNull(m_AnimationManager, "m_AnimationManager");

            m_EventHub.Events[typeof(LockDisplay)].Invoke(this, null);
            m_AnimationManager.Stop();
            m_AnimationManager.StartAnimationControllerPlay();
            m_AnimationManager.Pause();
            m_EventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
        }

        /// <summary>
        /// Slider units are milliseconds, so a NewValue of 12,500 seeks to 00:12.5. While playing,
        /// the player is paused, moved and then resumed. The exception is a ThumbPosition scroll:
        /// the player stays paused on the interpolated frame, and the temporary-pause flag keeps
        /// the UI in its playing state.
        /// </summary>
        private void OnSliderScroll(object sender, ScrollEventArgs e)
        {
            Precondition.ArgumentNotNull(e, "e");
            Precondition.ObjectNotNull(m_AnimationManager, "m_AnimationManager");
            m_IsSliderDragged = true;
            double scrollValue = e.NewValue;
            if (m_IsPlaying)
            {
                m_AnimationManager.Player.Pause();
                // The cast to int is exact because the slider maximum was already limited below
                // Int32.MaxValue.
                m_AnimationManager.Player.CurrentTime = new TimeSpan(0, 0, 0, 0, (int)scrollValue);
                if (e.Type == ScrollEventType.ThumbPosition)
                {
                    m_TemporarilyPausingAnimation = true;
                    m_AnimationManager.Player.ShowKeyInterpolatedFrame(m_AnimationManager.Player.CurrentTime);
                }
                else
                {
                    m_AnimationManager.Player.Play();
                }
            }
            else
            {
                if (m_AnimationManager.Player.Engine.CurrentKeyFrameDictionary.Count == 0)
                {
                    // if this is an animation workspace which has never been player
                    m_AnimationManager.Player.Engine.LoadCurrentAnimationKeyFrames();
                }

                m_AnimationManager.Player.CurrentTime = new TimeSpan(0, 0, 0, 0, (int)scrollValue);
                m_AnimationManager.Player.ShowKeyInterpolatedFrame(m_AnimationManager.Player.CurrentTime);
            }

            // because we show key-interpolated frames while seeking, the screen doesn't always automatically repaint, so
            // trigger a repaint.
            m_Slider.Refresh();
            m_CurrentTime.Refresh();
        }

        /// <summary>
        /// Turns off callout acknowledgement for the length of the drag; OnSliderMouseUp turns it
        /// back on.
        /// </summary>
        private void OnSliderMouseDown(object sender, MouseEventArgs e)
        {
            m_AnimationManager.Player.EnableCalloutAcknowledgement = false;
            if (BeginAnimationScan != null) BeginAnimationScan(this, EventArgs.Empty);

            // Same test as in ResetAnimationImpl: not playing and the thumb at its minimum.
            if (!m_IsPlaying &&
                m_Slider.Value == m_Slider.Minimum)
            {
                // When we come out of scanner mode, we don't load the animation deltas for the current state
                // Since getting them can be expensive, we do this lazily. However, should the user be confused
                // to realize that this can take time, we'll need to turn scanner mode on for the first time even
                // when the player is not playing.
                ResetAnimationState();
            }
        }

        /// <summary>
        /// Ends a drag by undoing what mouse down set and resuming playback if a seek paused it.
        /// </summary>
        private void OnSliderMouseUp(object sender, MouseEventArgs e)
        {
            m_IsSliderDragged = false;
            m_AnimationManager.Player.EnableCalloutAcknowledgement = true;
            if (EndAnimationScan != null) EndAnimationScan(this, EventArgs.Empty);
            ContinueTemporarilyPausedAnimation();
        }

        private void OnAnimationTreeViewKeyDown(object sender, KeyEventArgs e)
        {
            // Return asks to play, using the same checks as a double-click.
            if (e.KeyCode == Keys.Return)
            {
                HandlePlayRequest();
            }
        }

        private void OnAnimationTreeViewNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            HandlePlayRequest();
        }

        /// <summary>
        /// Only user selections act. Programmatic ones, such as those made by OnSelectAnimation and
        /// UpdateAnimationTreeViewSelection, return at once, so those methods do not loop back
        /// here. An animation node starts its animation at zero, and a segment node starts its
        /// parent animation at the segment's TimeSpan tag.
        /// </summary>
        private void OnAnimationTreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Action == TreeViewAction.Unknown)
            {
                // do nothing for programmatic selections
                return;
            }

            try
            {
                m_InAnimationTreeViewAfterSelect = true;

                // Prevent display from refreshing until after the node selection is changed.
                m_EventHub.Events[typeof(LockDisplay)].Invoke(this, null);

                if (IsAnimationNode(e.Node))
                {
                    SetAnimationAndMoveToTime(e.Node.Tag as string, TimeSpan.Zero);
                }
                else
                {
                    Invariant.Check(IsAnimationNode(e.Node.Parent), "Segment parent node is not an animation node");
                    SetAnimationAndMoveToTime(e.Node.Parent.Tag as string, (TimeSpan)e.Node.Tag);
                }
            }
            finally
            {
                m_InAnimationTreeViewAfterSelect = false;
                m_EventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
            }

            // Rescaling puts the thumb at the minimum, then UpdateSlider moves it to the player
            // time reached by the seek.
            UpdateSliderScale();
            UpdateSlider();
        }

        /// <summary>
        /// While the control is disabled, a change to DisableAnimationTree is held until
        /// OnAnimationPlayerEnabledChanged runs.
        /// </summary>
        private void SetAnimationTreeViewEnabledBasedOnState()
        {
            if (!Enabled)
            {
                return;
            }

            m_AnimationTreeView.Enabled = !m_DisableAnimationTree;
        }

        /// <summary>
        /// Changing the animation first rescales the slider to the new length. Moving to the time
        /// then goes through the helper, with ResetAnimationImpl passed for it to use.
        /// </summary>
        private void SetAnimationAndMoveToTime(string animationID, TimeSpan time)
        {
            Precondition.ArgumentNotNull(animationID, "animationID");

            if (!animationID.Equals(m_AnimationManager.ActiveAnimationID))
            {
                m_AnimationManager.ActiveAnimationID = animationID;
                UpdateSliderScale();
                UpdateSlider();
            }

            AnimationSegmentHelper.MoveToTimeWhileRetainingPlayingState(m_AnimationManager, time, ResetAnimationImpl);
        }

        private bool IsAnimationNodeSelected()
        {
            // Returns false when nothing is selected.
            return m_AnimationTreeView.SelectedNode != null?IsAnimationNode(m_AnimationTreeView.SelectedNode):false;
        }

        private bool IsAnimationNode(TreeNode node)
        {
            Precondition.ArgumentNotNull(node, "node");

            // animation nodes are tagged with strings, segment nodes are tagged with TimeSpans
            return node.Tag is string;
        }

        private void UpdatePlayButton()
        {
            if (m_IsPlaying)
            {
                m_PlayButton.Image = Resources.Pause;
                m_PlaybackButtonsToolTip.SetToolTip(m_PlayButton, AnimationTools.Pause);
            }
            else
            {
                m_PlayButton.Image = Resources.Play;
                m_PlaybackButtonsToolTip.SetToolTip(m_PlayButton, AnimationTools.Play);
            }
        }

        /// <summary>
        /// Reads the player's own state rather than m_IsPlaying. A missing manager or player counts
        /// as not playing.
        /// </summary>
        private void UpdateSliderColors()
        {
            if (m_AnimationManager != null && m_AnimationManager.Player != null && m_AnimationManager.Player.CurrentState == PlayerState.Playing)
            {
                m_Slider.ElapsedInnerColor = m_Slider.ElapsedOuterColor = SliderElapsedColorPlaying;
            }
            else
            {
                m_Slider.ElapsedInnerColor = SliderElapsedColor1;
                m_Slider.ElapsedOuterColor = SliderElapsedColor2;
            }
        }

        /// <summary>
        /// Rebuilds the tree from the manager's binding list, in list order, looking up each
        /// animation by ID; an ID with no key-frame entry fails the invariant. Animation nodes are
        /// tagged with their ID string and segment nodes with their start TimeSpan, which is how
        /// IsAnimationNode tells them apart. BeginUpdate and EndUpdate hold off repainting while
        /// nodes are added.
        /// </summary>
        private void UpdateAnimationTreeView()
        {
            // we are updating the tree based on AnimationManager data.
            Precondition.ObjectNotNull(m_AnimationManager, "m_AnimationManager");
            
            m_AnimationTreeView.BeginUpdate();
            ClearAnimationTree();

            // usually in AnimationManager it is assumed that animation data is not out of synch.
            // but since this function is called when we load the file there is a minor chance that
            // they could be out of synch which would result in "Animation missing" condition so that
            // is why we are storing the binding data and we are using that "animation bindings" array
            ArrayList animationBindings = m_AnimationManager.AnimationBindingDataSource;
            IReadonlyDictionary<string, IKeyFrameDictionary> animations = m_AnimationManager.KeyFrameDictionaries;

            foreach (AnimationBindingData animationItem in animationBindings)
            {
                Invariant.Check(animations.ContainsKey(animationItem.AnimationId), string.Format("Animation {0} missing", animationItem.AnimationId));
                Invariant.ObjectNotNull(animations[animationItem.AnimationId], "animations[animationItem.AnimationId]");
                IKeyFrameDictionary animation = animations[animationItem.AnimationId];
                TreeNode animationNode = new TreeNode();
                animationNode.Name = animationItem.AnimationName;
                // For example, an animation named Intro that is 83.45 s long shows as "Intro
                // (01:23.4)".
                animationNode.Text = string.Format(AnimationNodeNameFormat, animationItem.AnimationName, TimespanToString(animation.Length));
                animationNode.Tag = animationItem.AnimationId;
                // Animations with audio get icon 0 and the rest get icon 1. The selected image is
                // the same, so the icon does not change when a node is selected.
                animationNode.ImageIndex = animation.HasAudio ? AudioIconIndex : AnimationNoAudioIconIndex;
                animationNode.SelectedImageIndex = animationNode.ImageIndex;

                m_AnimationTreeView.Nodes.Add(animationNode);

                // Dictionary.Add throws if two bindings share an animation ID.
                m_AnimationSegmentNodeMap.Add(animationItem.AnimationId, new AnimationSubtreeMap(animationNode));

                IDictionary<TimeSpan, string> segments = animation.Segments;

                if (segments != null)
                {
                    AnimationSubtreeMap subtreeMap = m_AnimationSegmentNodeMap[animationItem.AnimationId];

                    foreach (KeyValuePair<TimeSpan, string> segment in segments)
                    {
                        TreeNode segmentNode = new TreeNode();
                        segmentNode.Name = segmentNode.Text = segment.Value;
                        segmentNode.Tag = segment.Key;
                        segmentNode.ImageIndex = AnimationSegmentIconIndex;
                        segmentNode.SelectedImageIndex = segmentNode.ImageIndex;

                        animationNode.Nodes.Add(segmentNode);

                        subtreeMap.AddSegmentNode(segment.Key, segmentNode);
                    }
                }
            }

            // Makes the first listed animation active, so the slider updates that follow read its
            // length.
            if (m_AnimationTreeView.Nodes.Count > 0)
            {
                m_AnimationManager.ActiveAnimationID = m_AnimationTreeView.Nodes[0].Tag as string;
            }

            // With no animations the whole control is disabled. Changing Enabled also raises
            // EnabledChanged, which re-applies the tree state.
            Enabled = (m_AnimationTreeView.Nodes.Count > 0);
            UpdatePlayButton();
            m_AnimationTreeView.EndUpdate();
        }

        private string TimespanToString(TimeSpan time)
        {
            return string.Format(TimeFormat, time.Minutes, time.Seconds, time.Milliseconds / 100);
        }

        /// <summary>
        /// Sets the range from 0 to the animation length in milliseconds; for example, 83.45 s
        /// gives a Maximum of 83,450. Lengths at or above Int32.MaxValue ms, about 24.8 days, fail
        /// the invariant before the cast. With updateSlider false the thumb goes back to 0; with
        /// true it follows the player's current time.
        /// </summary>
        private void UpdateSliderScale(bool updateSlider = false)
        {
            Precondition.ObjectNotNull(m_AnimationManager, "m_AnimationManager");
            m_Slider.Minimum = SliderMinimumValue;
            double animationLength = m_AnimationManager.AnimationLength.TotalMilliseconds;
            Invariant.Check(animationLength < Int32.MaxValue, @"Animation is too long.");
            m_Slider.Maximum = (int)animationLength;

            if (updateSlider)
            {
                UpdateSlider();
            }
            else
            {
                m_Slider.Value = m_Slider.Minimum;
            }
        }

        /// <summary>
        /// Writes "current | length" to the label, for example "00:12.5 | 01:23.4", and puts the
        /// thumb at the current time in milliseconds. A missing player counts as time zero.
        /// </summary>
        private void UpdateSlider()
        {
            Precondition.ObjectNotNull(m_AnimationManager, "m_AnimationManager");

            TimeSpan currentTime = m_AnimationManager.Player != null ? m_AnimationManager.Player.CurrentTime : TimeSpan.Zero;
            TimeSpan length = m_AnimationManager.AnimationLength;

            m_CurrentTime.Text = TimespanToString(currentTime) + TimerDisplaySeparator + TimespanToString(length);

            m_Slider.Value = (int)currentTime.TotalMilliseconds;
        }

        /// <summary>
        /// Keeps the tree selection on the segment being played. At time zero it leaves the
        /// selection alone if the animation node or the zero-time segment is already selected.
        /// Otherwise it keeps the last segment whose start is not after the current time. Example:
        /// with segments at 0, 10 and 20 s, time 15 s selects the 10 s segment. With only a 5 s
        /// segment and a time of 3 s, the animation node is selected.
        /// </summary>
        private void UpdateAnimationTreeViewSelection()
        {
            Precondition.ObjectNotNull(m_AnimationManager, "m_AnimationManager");

            // Returns when the active ID is not in the map, for example after the tree has been
            // cleared.
            if (!m_AnimationSegmentNodeMap.ContainsKey(m_AnimationManager.ActiveAnimationID))
            {
                return;
            }

            TimeSpan currentTime = m_AnimationManager.Player != null ? m_AnimationManager.Player.CurrentTime : TimeSpan.Zero;

            AnimationSubtreeMap subtreeMap = m_AnimationSegmentNodeMap[m_AnimationManager.ActiveAnimationID];

            if (currentTime == TimeSpan.Zero)
            {
                if (IsAnimationNodeSelected() ||
                    (subtreeMap.AnimationSegmentNodeMap.ContainsKey(TimeSpan.Zero) &&
                     m_AnimationTreeView.SelectedNode == subtreeMap.AnimationSegmentNodeMap[TimeSpan.Zero]))
                {
                    return;
                }
            }

            if (m_InAnimationTreeViewAfterSelect)
            {
                // Don't change the selection while responding to the user
                return;
            }

            TreeNode selectedNode = null;

            // the animation tree view nodes are sorted by time within each animation node. Look for the last node whose
            // time is less than or equal to the selected time or animation node itself.
            foreach (KeyValuePair<TimeSpan, TreeNode> segment in subtreeMap.AnimationSegmentNodeMap)
            {
                if (segment.Key > currentTime)
                {
                    break;
                }

                selectedNode = segment.Value;
            }

            m_AnimationTreeView.SelectedNode = selectedNode ?? m_AnimationSegmentNodeMap[m_AnimationManager.ActiveAnimationID].AnimationNode;
        }

        /// <summary>
        /// Resume playing a paused animation that we paused to show a key-interpolated frame.
        /// </summary>
        private void ContinueTemporarilyPausedAnimation()
        {
            // The flag is cleared before Play, so the next paused event is handled normally again.
            if (m_TemporarilyPausingAnimation)
            {
                m_TemporarilyPausingAnimation = false;
                m_AnimationManager.Player.Play();
            }
        }

        /// <summary>
        /// Does nothing when no node is selected or the player is already playing; otherwise it
        /// raises PlayAnimation.
        /// </summary>
        private void HandlePlayRequest()
        {
            if (m_AnimationTreeView.SelectedNode == null ||
                m_AnimationManager.Player.CurrentState == PlayerState.Playing)
            {
                return;
            }

            if (PlayAnimation != null) PlayAnimation(this, EventArgs.Empty);
        }

        /// <summary>
        /// Captures m_IsPlaying when the property is read, not when the callback runs, so the play
        /// state is judged at the time of the click. The callback resets the animation only if it
        /// was not playing and the thumb sits at the minimum.
        /// </summary>
        private MethodInvoker ResetAnimationImpl
        {
            get
            {
                bool isPlaying = m_IsPlaying;
                return () =>
                    {
                        if (!isPlaying && m_Slider.Value == m_Slider.Minimum)
                        {
                            ResetAnimationState();
                        }
                    };
            }
        }

        /// <summary>
        /// Clears both together so the map never points at nodes that are gone from the tree.
        /// </summary>
        private void ClearAnimationTree()
        {
            m_AnimationTreeView.Nodes.Clear();
            m_AnimationSegmentNodeMap.Clear();
        }

        private System.ComponentModel.IContainer components;
        private ExplorerTitleBar m_TitleBar;
        private Button m_PlayButton;
        private ColorSlider m_Slider;
        private Button m_PreviousSegmentButton;
        private Button m_NextSegmentButton;
        private Label m_CurrentTime;
        private ColumnHeader Animation;
        private ColumnHeader Length;
        private Button m_StopButton;
        private ImageList m_IndicatorIcons;
        private TreeView m_AnimationTreeView;
        private ToolTip m_PlaybackButtonsToolTip;
        private Panel m_ButtonBarPanel;
        private Panel m_ButtonSpacerPanel;
        private Panel m_NextButtonPanel;
        private Panel m_PrevButtonPanel;

        /// <summary>
        /// Disposes the designer components. It then unregisters from the hub unless Dispose() has
        /// already done so and cleared m_EventHub.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (disposing && m_EventHub != null)
            {
                m_EventHub.UnRegisterAsListenerForEvent(typeof(SelectAnimation), new SelectAnimation.Delegate(OnSelectAnimation));
                m_EventHub = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The tree fills the middle, the slider and button bar dock at the bottom, and the title
        /// bar docks at the top. The playback buttons, slider, time label and the control itself
        /// start disabled. Because slider units are milliseconds, the small and large steps of 1000
        /// and 5000 move one and five seconds.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_CurrentTime = new Label();
            this.Animation = new ColumnHeader();
            this.Length = new ColumnHeader();
            this.m_AnimationTreeView = new TreeView();
            this.m_IndicatorIcons = new ImageList(this.components);
            this.m_PlaybackButtonsToolTip = new ToolTip(this.components);
            this.m_NextSegmentButton = new Button();
            this.m_PreviousSegmentButton = new Button();
            this.m_StopButton = new Button();
            this.m_PlayButton = new Button();
            this.m_ButtonBarPanel = new Panel();
            this.m_NextButtonPanel = new Panel();
            this.m_PrevButtonPanel = new Panel();
            this.m_ButtonSpacerPanel = new Panel();
            this.m_Slider = new ColorSlider();
            this.m_TitleBar = new ExplorerTitleBar();
            this.m_ButtonBarPanel.SuspendLayout();
            this.m_NextButtonPanel.SuspendLayout();
            this.m_PrevButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_CurrentTime
            // 
            this.m_CurrentTime.Dock = DockStyle.Right;
            this.m_CurrentTime.Enabled = false;
            this.m_CurrentTime.Location = new Point(204, 2);
            this.m_CurrentTime.Name = "m_CurrentTime";
            this.m_CurrentTime.Size = new Size(89, 25);
            this.m_CurrentTime.TabIndex = 5;
            this.m_CurrentTime.Text = "00:00.0 | 00:00.0";
            this.m_CurrentTime.TextAlign = ContentAlignment.MiddleRight;
            // 
            // Animation
            // 
            this.Animation.Text = "Animation";
            this.Animation.Width = 216;
            // 
            // Length
            // 
            this.Length.Text = "Length";
            this.Length.Width = 53;
            // 
            // m_AnimationTreeView
            // 
            this.m_AnimationTreeView.BorderStyle = BorderStyle.FixedSingle;
            this.m_AnimationTreeView.Dock = DockStyle.Fill;
            this.m_AnimationTreeView.DrawMode = TreeViewDrawMode.OwnerDrawText;
            this.m_AnimationTreeView.ForeColor = SystemColors.ControlText;
            this.m_AnimationTreeView.HideSelection = false;
            this.m_AnimationTreeView.ImageIndex = 0;
            this.m_AnimationTreeView.ImageList = this.m_IndicatorIcons;
            this.m_AnimationTreeView.Location = new Point(3, 19);
            this.m_AnimationTreeView.Name = "m_AnimationTreeView";
            this.m_AnimationTreeView.SelectedImageIndex = 0;
            this.m_AnimationTreeView.Size = new Size(293, 234);
            this.m_AnimationTreeView.TabIndex = 1;
            this.m_AnimationTreeView.DrawNode += new DrawTreeNodeEventHandler(this.OnAnimationTreeViewDrawNode);
            this.m_AnimationTreeView.AfterSelect += new TreeViewEventHandler(this.OnAnimationTreeViewAfterSelect);
            this.m_AnimationTreeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.OnAnimationTreeViewNodeMouseDoubleClick);
            this.m_AnimationTreeView.KeyDown += new KeyEventHandler(this.OnAnimationTreeViewKeyDown);
            // 
            // m_IndicatorIcons
            // 
            this.m_IndicatorIcons.ColorDepth = ColorDepth.Depth32Bit;
            this.m_IndicatorIcons.ImageSize = new Size(16, 16);
            this.m_IndicatorIcons.TransparentColor = Color.Transparent;
            // 
            // m_NextSegmentButton
            // 
            this.m_NextSegmentButton.BackgroundImage = Resources.next_animation_segment;
            this.m_NextSegmentButton.BackgroundImageLayout = ImageLayout.Center;
            this.m_NextSegmentButton.Dock = DockStyle.Fill;
            this.m_NextSegmentButton.FlatAppearance.BorderSize = 0;
            this.m_NextSegmentButton.Location = new Point(0, 2);
            this.m_NextSegmentButton.Name = "m_NextSegmentButton";
            this.m_NextSegmentButton.Size = new Size(21, 21);
            this.m_NextSegmentButton.TabIndex = 7;
            this.m_PlaybackButtonsToolTip.SetToolTip(this.m_NextSegmentButton, "Next Section");
            this.m_NextSegmentButton.UseMnemonic = false;
            this.m_NextSegmentButton.UseVisualStyleBackColor = false;
            this.m_NextSegmentButton.Click += new EventHandler(this.OnNextSegmentButtonClick);
            // 
            // m_PreviousSegmentButton
            // 
            this.m_PreviousSegmentButton.BackgroundImage = Resources.previous_animation_segment;
            this.m_PreviousSegmentButton.BackgroundImageLayout = ImageLayout.Center;
            this.m_PreviousSegmentButton.Dock = DockStyle.Fill;
            this.m_PreviousSegmentButton.FlatAppearance.BorderSize = 0;
            this.m_PreviousSegmentButton.Location = new Point(0, 2);
            this.m_PreviousSegmentButton.Name = "m_PreviousSegmentButton";
            this.m_PreviousSegmentButton.Size = new Size(21, 21);
            this.m_PreviousSegmentButton.TabIndex = 6;
            this.m_PlaybackButtonsToolTip.SetToolTip(this.m_PreviousSegmentButton, "Previous Section");
            this.m_PreviousSegmentButton.UseMnemonic = false;
            this.m_PreviousSegmentButton.UseVisualStyleBackColor = false;
            this.m_PreviousSegmentButton.Click += new EventHandler(this.OnPreviousSegmentButtonClick);
            // 
            // m_StopButton
            // 
            this.m_StopButton.BackColor = SystemColors.Control;
            this.m_StopButton.Dock = DockStyle.Left;
            this.m_StopButton.Enabled = false;
            this.m_StopButton.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.m_StopButton.ForeColor = SystemColors.ControlText;
            this.m_StopButton.Image = Resources.Stop;
            this.m_StopButton.Location = new Point(25, 2);
            this.m_StopButton.Name = "m_StopButton";
            this.m_StopButton.Size = new Size(25, 25);
            this.m_StopButton.TabIndex = 4;
            this.m_PlaybackButtonsToolTip.SetToolTip(this.m_StopButton, "Stop");
            this.m_StopButton.UseVisualStyleBackColor = true;
            this.m_StopButton.Click += new EventHandler(this.OnStopButtonClick);
            // 
            // m_PlayButton
            // 
            this.m_PlayButton.BackColor = SystemColors.Control;
            this.m_PlayButton.Dock = DockStyle.Left;
            this.m_PlayButton.Enabled = false;
            this.m_PlayButton.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.m_PlayButton.ForeColor = SystemColors.ControlText;
            this.m_PlayButton.Image = Resources.Play;
            this.m_PlayButton.Location = new Point(0, 2);
            this.m_PlayButton.Name = "m_PlayButton";
            this.m_PlayButton.Size = new Size(25, 25);
            this.m_PlayButton.TabIndex = 3;
            this.m_PlayButton.TextAlign = ContentAlignment.BottomCenter;
            this.m_PlaybackButtonsToolTip.SetToolTip(this.m_PlayButton, "Play");
            this.m_PlayButton.UseMnemonic = false;
            this.m_PlayButton.UseVisualStyleBackColor = true;
            this.m_PlayButton.Click += new EventHandler(this.OnPlayButtonClick);
            // 
            // m_ButtonBarPanel
            // 
            this.m_ButtonBarPanel.Controls.Add(this.m_NextButtonPanel);
            this.m_ButtonBarPanel.Controls.Add(this.m_PrevButtonPanel);
            this.m_ButtonBarPanel.Controls.Add(this.m_ButtonSpacerPanel);
            this.m_ButtonBarPanel.Controls.Add(this.m_StopButton);
            this.m_ButtonBarPanel.Controls.Add(this.m_PlayButton);
            this.m_ButtonBarPanel.Controls.Add(this.m_CurrentTime);
            this.m_ButtonBarPanel.Dock = DockStyle.Bottom;
            this.m_ButtonBarPanel.Location = new Point(3, 278);
            this.m_ButtonBarPanel.Name = "m_ButtonBarPanel";
            this.m_ButtonBarPanel.Padding = new Padding(0, 2, 0, 0);
            this.m_ButtonBarPanel.Size = new Size(293, 27);
            this.m_ButtonBarPanel.TabIndex = 9;
            // 
            // m_NextButtonPanel
            // 
            this.m_NextButtonPanel.Controls.Add(this.m_NextSegmentButton);
            this.m_NextButtonPanel.Dock = DockStyle.Left;
            this.m_NextButtonPanel.Location = new Point(77, 2);
            this.m_NextButtonPanel.Name = "m_NextButtonPanel";
            this.m_NextButtonPanel.Padding = new Padding(0, 2, 0, 2);
            this.m_NextButtonPanel.Size = new Size(21, 25);
            this.m_NextButtonPanel.TabIndex = 11;
            // 
            // m_PrevButtonPanel
            // 
            this.m_PrevButtonPanel.Controls.Add(this.m_PreviousSegmentButton);
            this.m_PrevButtonPanel.Dock = DockStyle.Left;
            this.m_PrevButtonPanel.Location = new Point(56, 2);
            this.m_PrevButtonPanel.Name = "m_PrevButtonPanel";
            this.m_PrevButtonPanel.Padding = new Padding(0, 2, 0, 2);
            this.m_PrevButtonPanel.Size = new Size(21, 25);
            this.m_PrevButtonPanel.TabIndex = 10;
            // 
            // m_ButtonSpacerPanel
            // 
            this.m_ButtonSpacerPanel.BackColor = SystemColors.Control;
            this.m_ButtonSpacerPanel.Dock = DockStyle.Left;
            this.m_ButtonSpacerPanel.Location = new Point(50, 2);
            this.m_ButtonSpacerPanel.Name = "m_ButtonSpacerPanel";
            this.m_ButtonSpacerPanel.Size = new Size(6, 25);
            this.m_ButtonSpacerPanel.TabIndex = 10;
            // 
            // m_Slider
            // 
            this.m_Slider.BackColor = Color.Transparent;
            this.m_Slider.BarInnerColor = SystemColors.ControlDarkDark;
            this.m_Slider.BarOuterColor = SystemColors.ControlDark;
            this.m_Slider.BarPenColor = SystemColors.Control;
            this.m_Slider.BorderRoundRectSize = new Size(1, 1);
            this.m_Slider.Cursor = System.Windows.Forms.Cursors.Hand;
            this.m_Slider.Dock = DockStyle.Bottom;
            this.m_Slider.ElapsedInnerColor = SystemColors.Control;
            this.m_Slider.ElapsedOuterColor = SystemColors.ControlDarkDark;
            this.m_Slider.Enabled = false;
            this.m_Slider.ForeColor = SystemColors.ControlText;
            this.m_Slider.LargeChange = 5000u;
            this.m_Slider.Location = new Point(3, 253);
            this.m_Slider.Name = "m_Slider";
            this.m_Slider.Size = new Size(293, 25);
            this.m_Slider.SmallChange = 1000u;
            this.m_Slider.TabIndex = 2;
            this.m_Slider.Text = "colorSlider1";
            this.m_Slider.ThumbInnerColor = SystemColors.Control;
            this.m_Slider.ThumbOuterColor = SystemColors.ControlDark;
            this.m_Slider.ThumbPenColor = SystemColors.ControlDarkDark;
            this.m_Slider.ThumbRoundRectSize = new Size(8, 8);
            this.m_Slider.ThumbSize = 10;
            this.m_Slider.Value = 0;
            this.m_Slider.Scroll += new ScrollEventHandler(this.OnSliderScroll);
            this.m_Slider.MouseDown += new MouseEventHandler(this.OnSliderMouseDown);
            this.m_Slider.MouseUp += new MouseEventHandler(this.OnSliderMouseUp);
            // 
            // m_TitleBar
            // 
            this.m_TitleBar.BackColor = SystemColors.Control;
            this.m_TitleBar.BorderStyle = BorderStyle.FixedSingle;
            this.m_TitleBar.Dock = DockStyle.Top;
            this.m_TitleBar.ForeColor = SystemColors.ControlText;
            this.m_TitleBar.Location = new Point(3, 3);
            this.m_TitleBar.Name = "m_TitleBar";
            this.m_TitleBar.Size = new Size(293, 16);
            this.m_TitleBar.TabIndex = 0;
            this.m_TitleBar.Text = "Animations";
            this.m_TitleBar.Click += new EventHandler(this.OnTitleBarClick);
            // 
            // AnimationPlayer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.m_AnimationTreeView);
            this.Controls.Add(this.m_Slider);
            this.Controls.Add(this.m_TitleBar);
            this.Controls.Add(this.m_ButtonBarPanel);
            this.Enabled = false;
            this.MinimumSize = new Size(186, 0);
            this.Name = "AnimationPlayer";
            this.Padding = new Padding(3);
            this.Size = new Size(299, 308);
            this.EnabledChanged += new EventHandler(this.OnAnimationPlayerEnabledChanged);
            this.Enter += new EventHandler(this.OnAnimationPlayerEnter);
            this.Leave += new EventHandler(this.OnAnimationPlayerLeave);
            this.m_ButtonBarPanel.ResumeLayout(false);
            this.m_NextButtonPanel.ResumeLayout(false);
            this.m_PrevButtonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
