/*
 * A WinForms panel where the user picks a start and an end keyframe from the animation currently
 * open in the animation manager, as the bounds of a transition. The Start and End buttons clone a
 * selected keyframe, record which animation it came from, push the frame's time to the workspace
 * through the context's event hub, and rebuild the list of frames that lie between the two bounds.
 * Hub events for moved, cut, pasted or deleted keyframes drop any bound whose displayed time
 * matches an affected time. Deleting, switching or creating an animation clears every choice.
 * Preview selects the keys in the inclusive range, then either applies one frame or asks the
 * player to play. Hub listeners are added in the constructor and removed in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Animation.Events;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Framework.Events;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
  internal class SelectTransitionAnimation : UserControl
  {
    /// <summary>
    /// Formats minutes, seconds and tenths of a second. For 1 min 5.37 s this gives "01:05.3",
    /// because 370 ms / 100 is 3 by integer division. TimeSpan.Minutes drops hours, so times that
    /// differ only by whole hours, or that fall within the same tenth, give the same text.
    /// </summary>
    private static readonly string TimeSpanFormat = "{0:00}:{1:00}.{2:0}";

    #region Private Fields
    private IKnowledgeObjectContext m_Context;
    private IAnimationManager m_AnimationManager;
    /// <summary>
    /// The dictionary the current bounds were taken from. It is null until a bound is set and again
    /// after ClearKeyFrames, and DidAnimationChange compares its ID with the manager's current
    /// dictionary.
    /// </summary>
    private IKeyFrameDictionary m_Animation;
    /// <summary>
    /// Start and end hold clones, so later edits to the animation do not change them directly.
    /// </summary>
    private IKeyFrame m_StartKeyFrame;
    private IKeyFrame m_EndKeyFrame;
    /// <summary>
    /// Clones of the keys lying strictly between the start and end times. The list is empty unless
    /// both bounds are set.
    /// </summary>
    private List<IKeyFrame> m_MiddleKeyFrames = new List<IKeyFrame>();

    private IContainer components;
    private Label StartFrameLabel;
    private CheckBox m_UseAnimationBox;
    private Button m_PreviewButton;
    private Button m_StartButton;
    private Button m_EndButton;
    private TextBox m_EndTime;
    private Label EndFrameLabel;
    private TextBox m_StartTime;
    private GroupBox m_KeyFramesGroup;
    private Label m_Description;
    #endregion

    public event EventHandler KeyframesChanged;

    /// <summary>
    /// Raised only from the checkbox Click handler. Setting UseAnimation in code changes the box
    /// but neither raises this event nor updates the Start and End buttons.
    /// </summary>
    public event EventHandler UseAnimationChanged;

    public bool UseAnimation
    {
      get { return m_UseAnimationBox.Checked; }
      set { m_UseAnimationBox.Checked = value; }
    }

    public IKeyFrame StartKeyFrame
    {
      get { return m_StartKeyFrame; }
    }

    public IKeyFrame EndKeyFrame
    {
      get { return m_EndKeyFrame; }
    }

    public IEnumerable<IKeyFrame> MiddleKeyFrames
    {
      get { return m_MiddleKeyFrames; }
    }

    public IKeyFrameDictionary SourceAnimation
    {
      get { return m_Animation; }
    }

    /// <summary>
    /// The animation manager is read once from the active configuration. Controls are created
    /// before hub registration, so handlers that touch text boxes or buttons find them in place.
    /// </summary>
    public SelectTransitionAnimation (IKnowledgeObjectContext context)
    {
      Precondition.ArgumentNotNull(context, "context");

      m_Context = context;
      m_AnimationManager = m_Context.ActiveConfiguration.AnimationManager;
      InitializeComponent();
      RegisterEvents(true);
    }

    /// <summary>
    /// Raises three hub events in a fixed order: move the viewport to the frame's time, refresh the
    /// interface, then announce the viewport update. Only frame.Time is passed on.
    /// </summary>
    public void ApplyKeyframeToWorkspace (IKeyFrame frame)
    {
      Precondition.ArgumentNotNull(frame, "frame");
      Invariant.ObjectNotNull(m_Context, "m_Context");
      EventHub hub = EventHubController.Instance[m_Context.EventHubKey];
      hub.Events[typeof(UpdateViewport)].Invoke(this, new UpdateViewport.Arguments(new UpdateViewport.Arguments.Values(frame.Time)));
      hub.Events[typeof(RefreshUserInterface)].Invoke(this, new RefreshUserInterface.Arguments(new RefreshUserInterface.Arguments.Values()));
      hub.Events[typeof(ViewportUpdated)].Invoke(this, new ViewportUpdated.Arguments(new ViewportUpdated.Arguments.Values(frame.Time)));
    }

    /// <summary>
    /// Unregisters before disposing components. RegisterEvents does nothing when the context is
    /// already disposed or has no hub.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      RegisterEvents(false);
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    
    #region Private Methods
    /// <summary>
    /// Builds the same eight event/handler pairs for both branches, so any handler added to one
    /// list must be added to the other or it will never be removed.
    /// </summary>
    private void RegisterEvents(bool register)
    {
      if (m_Context != null && ! m_Context.IsDisposed)
      {
        EventHub hub = EventHubController.Instance[m_Context.EventHubKey];

        if (hub != null)
        {
          Type type = typeof(PlayerStateChanged);
          Delegate handler = new PlayerStateChanged.Delegate(OnPlayerStateChanged);
          Type type2 = typeof(KeyFramesMoved);
          Delegate delegate3 = new KeyFramesMoved.Delegate(OnKeyFrameMoved);
          Type type3 = typeof(CutKeyFrame);
          Delegate delegate4 = new CutKeyFrame.Delegate(OnKeyFrameCut);
          Type type4 = typeof(KeyFrameDeleted);
          Delegate delegate5 = new KeyFrameDeleted.Delegate(OnKeyFrameDeleted);
          Type type5 = typeof(PasteKeyFrame);
          Delegate delegate6 = new PasteKeyFrame.Delegate(OnKeyFramePasted);
          Type type6 = typeof(DeleteAnimation);
          Delegate delegate7 = new DeleteAnimation.Delegate(OnAnimationDeleted);
          Type type7 = typeof(AnimationSelected);
          Delegate delegate8 = new AnimationSelected.Delegate(OnAnimationSelected);
          Type type8 = typeof(AnimationCreated);
          Delegate delegate9 = new AnimationCreated.Delegate(OnAnimationCreated);

          if (register)
          {
            hub.RegisterAsListenerForEvent(type, handler);
            hub.RegisterAsListenerForEvent(type2, delegate3);
            hub.RegisterAsListenerForEvent(type3, delegate4);
            hub.RegisterAsListenerForEvent(type4, delegate5);
            hub.RegisterAsListenerForEvent(type5, delegate6);
            hub.RegisterAsListenerForEvent(type6, delegate7);
            hub.RegisterAsListenerForEvent(type7, delegate8);
            hub.RegisterAsListenerForEvent(type8, delegate9);
          }
          else
          {
            hub.UnRegisterAsListenerForEvent(type, handler);
            hub.UnRegisterAsListenerForEvent(type2, delegate3);
            hub.UnRegisterAsListenerForEvent(type3, delegate4);
            hub.UnRegisterAsListenerForEvent(type4, delegate5);
            hub.UnRegisterAsListenerForEvent(type5, delegate6);
            hub.UnRegisterAsListenerForEvent(type6, delegate7);
            hub.UnRegisterAsListenerForEvent(type7, delegate8);
            hub.UnRegisterAsListenerForEvent(type8, delegate9);
          }
        }
      }
    }

    /// <summary>
    /// Like the move, cut and paste handlers, this acts only while the manager's open dictionary
    /// equals the one the bounds came from.
    /// </summary>
    private void OnKeyFrameDeleted(object sender, KeyFrameDeleted.Arguments args)
    {
      if (m_AnimationManager.CurrentKeyFrameDictionary.Equals(m_Animation))
      {
        UpdateKeyFramesFromUserChanges(new ArrayList(args.ValueObject.DeletedTimeSpans));
      }
    }

    /// <summary>
    /// Rebuilds the times the pasted frames land on, since the clipboard holds their old times.
    /// </summary>
    private void OnKeyFramePasted(object sender, PasteKeyFrame.Arguments args)
    {
      if (m_AnimationManager.CurrentKeyFrameDictionary.Equals(m_Animation))
      {
        //Re-create moved times based on user arguments
        ArrayList movedTimeSpans = new ArrayList();

        for (int i = 0; i < m_AnimationManager.ClipboardDictionary.Count; i++)
        {
          TimeSpan time;

          //The first key frame, if it's there, should drop on the paste point
          if (i == 0)
          {
            time = args.ValueObject.StartTime;
          }
          else
          {
            //Calculate delta from last two key frames
            TimeSpan thisTime = m_AnimationManager.ClipboardDictionary[i].Time;
            TimeSpan lastTime = m_AnimationManager.ClipboardDictionary[i - 1].Time;

            // Each later frame keeps its gap to the one before it. Clipboard times 2 s, 3 s and 5
            // s pasted at 10 s become 10 s, 11 s and 13 s.
            time = ((TimeSpan)movedTimeSpans[movedTimeSpans.Count - 1]) + thisTime - lastTime;
          }

          movedTimeSpans.Add(time);
        }

        UpdateKeyFramesFromUserChanges(movedTimeSpans);
      }
    }

    /// <summary>
    /// Passes the cut frames' own times, so a bound at any of those times is dropped.
    /// </summary>
    private void OnKeyFrameCut(object sender, CutKeyFrame.Arguments args)
    {
      if (m_AnimationManager.CurrentKeyFrameDictionary.Equals(m_Animation))
      {
        ArrayList movedTimeSpans = new ArrayList();

        foreach (IKeyFrame keyFrame in m_AnimationManager.ClipboardDictionary.Values)
        {
          movedTimeSpans.Add(keyFrame.Time);
        }

        UpdateKeyFramesFromUserChanges(movedTimeSpans);
      }
    }

    private void OnKeyFrameMoved(object sender, KeyFramesMoved.Arguments args)
    {
      if (m_AnimationManager.CurrentKeyFrameDictionary.Equals(m_Animation))
      {
        UpdateKeyFramesFromUserChanges(args.ValueObject.MovedTimeSpans);
      }
    }

    private void OnAnimationDeleted(object sender, DeleteAnimation.Arguments args)
    {
      // Clears only when the deleted animation's ID matches the stored one.
      if (m_Animation != null && args.ValueObject.AnimationID == m_Animation.ID)
      {
        //Remove key frames because animation has been deleted
        ClearKeyFrames();
      }
    }

    private void OnAnimationSelected(object sender, AnimationSelected.Arguments args)
    {
      // Clears when nothing is selected, when no bounds are stored, or when another animation is
      // selected. Switching away and back loses both bounds.
      if (args.ValueObject.SelectedKeyFrameDictionary == null ||
          m_Animation == null ||
          args.ValueObject.SelectedKeyFrameDictionary.ID != m_Animation.ID)
      {
        ClearKeyFrames();
      }
    }

    private void OnAnimationCreated(object sender, AnimationCreated.Arguments args)
    {
      // Creating any new animation clears the bounds, whichever animation is stored.
      if (args.ValueObject.NewKeyFrameDictionary != null)
      {
        ClearKeyFrames();
      }
    }

    /// <summary>
    /// OnKeyframesChanged empties both text boxes from the null fields and raises KeyframesChanged,
    /// and the preview button is then disabled.
    /// </summary>
    private void ClearKeyFrames()
    {
      m_StartKeyFrame = null;
      m_EndKeyFrame = null;
      m_Animation = null;
      m_MiddleKeyFrames.Clear();
      OnKeyframesChanged();
      UpdatePreviewButton();
    }
    
    /// <summary>
    /// Matches affected times against the text shown in the text boxes, not against the frames
    /// themselves. Because of else-if, the end bound is tested first, and one time can clear only
    /// one bound. If start and end share text, the first match clears the end and a second equal
    /// time clears the start. KeyframesChanged is raised even when nothing matched, and m_Animation
    /// stays set.
    /// </summary>
    private void UpdateKeyFramesFromUserChanges(ArrayList movedTimeSpans)
    {
      Precondition.ArgumentNotNull(movedTimeSpans, "movedTimeSpans");

      //Update key frames, based on what the user just did with the animation
      foreach (object o in movedTimeSpans)
      {
        TimeSpan time = (TimeSpan)o;

        //Remove end key frame if it was moved/deleted
        if (FormatKeyFrameTime(time).Equals(m_EndTime.Text))
        {
          m_EndTime.Text = String.Empty;
          m_EndKeyFrame = null;
        }
        //Remove start key frame if it was moved/deleted
        else if (FormatKeyFrameTime(time).Equals(m_StartTime.Text))
        {
          m_StartTime.Text = String.Empty;
          m_StartKeyFrame = null;
        }
      }

      UpdateMiddleKeyFrames();
      UpdatePreviewButton();

      if (KeyframesChanged != null)
      {
        KeyframesChanged(this, EventArgs.Empty);
      }
    }

    private void OnPlayerStateChanged(object sender, PlayerStateChanged.Arguments unused)
    {
      UpdatePreviewButton();
    }

    private void UpdatePreviewButton()
    {
      Precondition.ObjectNotNull(m_AnimationManager, "m_AnimationManager");
      // Preview needs both bounds and a stopped player. The player-state handler calls this again,
      // so the button tracks playback.
      m_PreviewButton.Enabled = m_StartKeyFrame != null && m_EndKeyFrame != null
        && (m_AnimationManager.Player.CurrentState == PlayerState.Stopped);
    }

    private void SetStartTime()
    {
      Precondition.ObjectNotNull(m_AnimationManager, "m_AnimationManager");

      // Does nothing unless an animation is open and at least one time is selected. The first
      // selected time becomes the start.
      if (m_AnimationManager.CurrentKeyFrameDictionary != null &&
          m_AnimationManager.SelectedTimeSpans != null &&
          m_AnimationManager.SelectedTimeSpans.Count > 0)
      {
        m_StartKeyFrame = m_AnimationManager.CurrentKeyFrameDictionary[m_AnimationManager.SelectedTimeSpans[0]].Clone();

        //Blow away end key frame if animation was changed
        if (DidAnimationChange() ||
            (m_EndKeyFrame != null && m_StartKeyFrame.Time > m_EndKeyFrame.Time))
        {
          m_EndKeyFrame = null;
        }

        m_Animation = m_AnimationManager.CurrentKeyFrameDictionary;
        OnKeyframesChanged();

        //Update the view so we can see the keyframe's changes
        ApplyKeyframeToWorkspace(m_StartKeyFrame);

        UpdateMiddleKeyFrames();
        UpdatePreviewButton();
      }
    }

    private void SetEndTime()
    {
      Precondition.ObjectNotNull(m_AnimationManager, "m_AnimationManager");

      // Mirrors SetStartTime, but uses the last selected time and drops the start when it lies
      // after the new end.
      if (m_AnimationManager.CurrentKeyFrameDictionary != null &&
          m_AnimationManager.SelectedTimeSpans != null &&
          m_AnimationManager.SelectedTimeSpans.Count > 0)
      {
        m_EndKeyFrame = m_AnimationManager.CurrentKeyFrameDictionary[m_AnimationManager.SelectedTimeSpans[m_AnimationManager.SelectedTimeSpans.Count - 1]].Clone();

        //Blow away start key frame if animation was changed
        if (DidAnimationChange() ||
            (m_StartKeyFrame != null && m_EndKeyFrame.Time < m_StartKeyFrame.Time))
        {
          m_StartKeyFrame = null;
        }

        m_Animation = m_AnimationManager.CurrentKeyFrameDictionary;
        OnKeyframesChanged();

        //Update the view so we can see the keyframe's changes
        ApplyKeyframeToWorkspace(m_EndKeyFrame);

        UpdateMiddleKeyFrames();
        UpdatePreviewButton();
      }
    }

    private void UpdateMiddleKeyFrames()
    {
      m_MiddleKeyFrames.Clear();

      // With either bound missing, the list stays empty.
      if (m_StartKeyFrame == null || m_EndKeyFrame == null)
      {
        return;
      }

      // Reads from the stored source, with both ends excluded. Keys 1 s, 2 s, 3 s and 4 s with
      // bounds 1 s and 4 s give 2 s and 3 s.
      foreach (TimeSpan time in m_Animation.Keys)
      {
        if (m_StartKeyFrame.Time < time && time < m_EndKeyFrame.Time)
        {
          m_MiddleKeyFrames.Add(m_Animation[time].Clone());
        }
      }
    }

    private void OnStartButtonClicked(object sender, EventArgs e)
    {
      SetStartTime();
    }

    private void OnEndButtonClicked(object sender, EventArgs e)
    {
      SetEndTime();
    }

    private bool DidAnimationChange()
    {
      // Returns false when nothing is stored yet. It returns true only when a stored animation
      // exists and the manager has no open dictionary or one with another ID.
      if (m_Animation != null && (m_AnimationManager.CurrentKeyFrameDictionary == null
        || m_AnimationManager.CurrentKeyFrameDictionary.ID != m_Animation.ID))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// The text boxes are rewritten from the fields here. UpdateKeyFramesFromUserChanges later
    /// depends on this text to find which bound an affected time refers to.
    /// </summary>
    private void OnKeyframesChanged()
    {
      //Update user interface after changes
      m_StartTime.Text = (m_StartKeyFrame != null) ? FormatKeyFrameTime(m_StartKeyFrame.Time) : String.Empty;
      m_EndTime.Text = (m_EndKeyFrame != null) ? FormatKeyFrameTime(m_EndKeyFrame.Time) : String.Empty;

      //Forward event
      if (KeyframesChanged != null)
      {
        KeyframesChanged(this, EventArgs.Empty);
      }
    }

    private string FormatKeyFrameTime (TimeSpan time)
    {
      return String.Format(TimeSpanFormat, time.Minutes, time.Seconds, time.Milliseconds / 100);
    }

    private void UseAnimationCheckChanged(object sender, EventArgs e)
    {
      Precondition.ObjectNotNull(m_Context, "m_Context");

      // Start and End are usable only while the box is checked. The preview state is rechecked
      // because it depends on the bounds.
      m_EndButton.Enabled = m_StartButton.Enabled = m_UseAnimationBox.Checked;
      UpdatePreviewButton();

      //Forward event
      if (UseAnimationChanged != null)
      {
        UseAnimationChanged(this, e);
      }
    }

    private void OnPreviewButtonClicked(object sender, EventArgs unused)
    {
      Invariant.ObjectNotNull(m_AnimationManager, "m_AnimationManager");
      // Checks that playback is stopped, which UpdatePreviewButton enforces by disabling the
      // button otherwise.
      Invariant.Check(m_AnimationManager.Player.CurrentState == PlayerState.Stopped,
                      "Animation must be stopped when the Preview button is clicked.");

      //Update selected keyframes based on the current settings
      SelectKeyFramesInRange();

      //If there's only one frame, just apply state.
      if (m_AnimationManager.SelectedTimeSpans.Count == 1)
      {
        ApplyKeyframeToWorkspace(m_AnimationManager.CurrentKeyFrameDictionary[m_AnimationManager.SelectedTimeSpans[0]]);
      }
      //There's more than one frame so animate those in the selected range
      else
      {
        PlayAnimation();
      }
    }

    private void SelectKeyFramesInRange()
    {
      Invariant.ObjectNotNull(m_Context, "m_Context");
      Invariant.ObjectNotNull(m_AnimationManager, "m_AnimationManager");
      Invariant.ObjectNotNull(m_EndKeyFrame, "end key frame");
      Invariant.ObjectNotNull(m_StartKeyFrame, "start key frame");
      
      List<TimeSpan> selectedTimes = new List<TimeSpan>();

      // Bounds are inclusive here, unlike UpdateMiddleKeyFrames, and the keys come from the
      // manager's open dictionary rather than the stored source.
      foreach (TimeSpan time in m_AnimationManager.CurrentKeyFrameDictionary.Keys)
      {
        if (m_StartKeyFrame.Time <= time && time <= m_EndKeyFrame.Time)
        {
          selectedTimes.Add(time);
        }
      }

      // Writes through the context's active configuration rather than the manager cached in the
      // constructor.
      m_Context.ActiveConfiguration.AnimationManager.SelectedTimeSpans = selectedTimes;
    }

    private void PlayAnimation()
    {
      Invariant.ObjectNotNull(m_Context, "m_Context");
      EventHub hub = EventHubController.Instance[m_Context.EventHubKey];
      Invariant.ObjectNotNull(hub, "hub");
      // Only requests the Playing state. The resulting PlayerStateChanged event comes back to
      // OnPlayerStateChanged, which disables Preview.
      hub.Events[typeof(ChangePlayerState)].Invoke(this,
                                                   new ChangePlayerState.Arguments(
                                                     new ChangePlayerState.Arguments.Values(PlayerState.Playing)));
    }
    #endregion

    #region Component Designer generated code
    /// <summary>
    /// The checkbox handler is attached to Click, not CheckedChanged, so only user clicks reach
    /// UseAnimationCheckChanged.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectTransitionAnimation));
      this.StartFrameLabel = new Label();
      this.m_UseAnimationBox = new CheckBox();
      this.m_PreviewButton = new Button();
      this.m_StartButton = new Button();
      this.m_EndButton = new Button();
      this.m_EndTime = new TextBox();
      this.EndFrameLabel = new Label();
      this.m_StartTime = new TextBox();
      this.m_KeyFramesGroup = new GroupBox();
      this.m_Description = new Label();
      this.m_KeyFramesGroup.SuspendLayout();
      this.SuspendLayout();
      // 
      // StartFrameLabel
      // 
      resources.ApplyResources(this.StartFrameLabel, "StartFrameLabel");
      this.StartFrameLabel.Name = "StartFrameLabel";
      // 
      // m_UseAnimationBox
      // 
      resources.ApplyResources(this.m_UseAnimationBox, "m_UseAnimationBox");
      this.m_UseAnimationBox.Name = "m_UseAnimationBox";
      this.m_UseAnimationBox.UseVisualStyleBackColor = true;
      this.m_UseAnimationBox.Click += new EventHandler(this.UseAnimationCheckChanged);
      // 
      // m_PreviewButton
      // 
      resources.ApplyResources(this.m_PreviewButton, "m_PreviewButton");
      this.m_PreviewButton.Name = "m_PreviewButton";
      this.m_PreviewButton.UseVisualStyleBackColor = true;
      this.m_PreviewButton.Click += new EventHandler(this.OnPreviewButtonClicked);
      // 
      // m_StartButton
      // 
      resources.ApplyResources(this.m_StartButton, "m_StartButton");
      this.m_StartButton.Name = "m_StartButton";
      this.m_StartButton.UseVisualStyleBackColor = true;
      this.m_StartButton.Click += new EventHandler(this.OnStartButtonClicked);
      // 
      // m_EndButton
      // 
      resources.ApplyResources(this.m_EndButton, "m_EndButton");
      this.m_EndButton.Name = "m_EndButton";
      this.m_EndButton.UseVisualStyleBackColor = true;
      this.m_EndButton.Click += new EventHandler(this.OnEndButtonClicked);
      // 
      // m_EndTime
      // 
      resources.ApplyResources(this.m_EndTime, "m_EndTime");
      this.m_EndTime.Name = "m_EndTime";
      this.m_EndTime.ReadOnly = true;
      this.m_EndTime.TabStop = false;
      // 
      // EndFrameLabel
      // 
      resources.ApplyResources(this.EndFrameLabel, "EndFrameLabel");
      this.EndFrameLabel.Name = "EndFrameLabel";
      // 
      // m_StartTime
      // 
      resources.ApplyResources(this.m_StartTime, "m_StartTime");
      this.m_StartTime.Name = "m_StartTime";
      this.m_StartTime.ReadOnly = true;
      this.m_StartTime.TabStop = false;
      // 
      // m_KeyFramesGroup
      // 
      resources.ApplyResources(this.m_KeyFramesGroup, "m_KeyFramesGroup");
      this.m_KeyFramesGroup.Controls.Add(this.StartFrameLabel);
      this.m_KeyFramesGroup.Controls.Add(this.m_PreviewButton);
      this.m_KeyFramesGroup.Controls.Add(this.m_StartButton);
      this.m_KeyFramesGroup.Controls.Add(this.m_EndButton);
      this.m_KeyFramesGroup.Controls.Add(this.m_EndTime);
      this.m_KeyFramesGroup.Controls.Add(this.EndFrameLabel);
      this.m_KeyFramesGroup.Controls.Add(this.m_StartTime);
      this.m_KeyFramesGroup.Name = "m_KeyFramesGroup";
      this.m_KeyFramesGroup.TabStop = false;
      // 
      // m_Description
      // 
      resources.ApplyResources(this.m_Description, "m_Description");
      this.m_Description.Name = "m_Description";
      // 
      // SelectTransitionAnimation
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.m_Description);
      this.Controls.Add(this.m_UseAnimationBox);
      this.Controls.Add(this.m_KeyFramesGroup);
      this.Name = "SelectTransitionAnimation";
      this.m_KeyFramesGroup.ResumeLayout(false);
      this.m_KeyFramesGroup.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
