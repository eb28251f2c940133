#region

using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Clipping;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.ClippingManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Resources.Strings;
using RallaLia.PKM.N3DServices;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

#endregion

namespace RallaLia.PKM.Framework.UserInterface
{
  /// <summary>
  ///   The UserControl that allows interaction with clipping planes.
  /// </summary>
  public class CrossSectionControl : UserControl, IEventAware
  {
    #region Constants

    /// <summary>
    ///   Defines the minimum value for the controls.
    /// </summary>
    private const int SlidersMinValue = 0;

    /// <summary>
    ///   Defines the maximum value for the controls.
    /// </summary>
    private const int SlidersMaxValue = 100;

    /// <summary>
    ///   This value is to be used to specify when a focused slider needs its value sign flipped
    /// </summary>
    private const int FlipSign = -1;

    #endregion Constants

    #region Enums

    /// <summary>
    ///   Defines the 'focused' or currently being modified slider.
    /// </summary>
    private enum FocusedSlider
    {
      /// <summary>
      ///   The Left slider.
      /// </summary>
      Left = 1,

      /// <summary>
      ///   The Right slider.
      /// </summary>
      Right,
    }

    #endregion

    #region Public Properties

    /// <summary>
    ///   The event hub key this control is listening to.
    /// </summary>
    public object EventHubKey
    {
      get { return m_EventHubKey; }
    }

    /// <summary>
    ///   Determines if this control will display its caption, with the Label text set to Control's Text property.
    ///   It is intended to be a hint to the parent control that the show/hide toggles for this control should be locked,
    ///   due to Preferences restraints.
    /// </summary>
    public bool ShowCaption
    {
      get { return m_ShowCaption; }
      set
      {
        if (m_ShowCaption != value)
        {
          m_ShowCaption = value;
          m_ControlTitle.Visible = value;
          // The caption is docked at the top, so the control's height grows or shrinks by the
          // caption's height to keep the content panel the same size.
          if (!m_ShowCaption)
          {
            Height -= m_ControlTitle.Height;
          }
          else
          {
            Height += m_ControlTitle.Height;
          }
        }
      }
    }

    #endregion Public Properties

    #region Internal Properties

    /// <summary>
    ///   The active Clip Mode.  This is used for Configuration saving/loading.
    /// </summary>
    internal ClippingMode ActiveClipMode
    {
      get { return m_ActiveMode; }
    }

    /// <summary>
    ///   The  collection of Part names explicitly being targeted for clipping.  Comparing it to the
    ///   ExplicitPartsToClip property of an IClipEnvironment tells you whether the clipping environment should
    ///   be used as a 'template' for simple scene-clipping.
    /// </summary>
    internal IList<string> ExplicitPartsToClip
    {
      get { return m_ExplicitPartsToClip; }
    }

    /// <summary>
    ///   Represents all of the clip planes managed by the Width slider.  This is used for Configuration saving/loading.
    /// </summary>
    internal IClipPlaneSet WidthClipPlaneSet
    {
      get
      {
        Invariant.ObjectNotNull(m_WidthClipPlanes, "m_WidthClipPlanes");
        return m_WidthClipPlanes;
      }
    }

    /// <summary>
    ///   Represents all of the clip planes managed by the Height slider.  This is used for Configuration saving/loading.
    /// </summary>
    internal IClipPlaneSet HeightClipPlaneSet
    {
      get
      {
        Invariant.ObjectNotNull(m_HeightClipPlanes, "m_HeightClipPlanes");
        return m_HeightClipPlanes;
      }
    }

    /// <summary>
    ///   Represents all of the clip planes managed by the Depth slider.  This is used for Configuration saving/loading.
    /// </summary>
    internal IClipPlaneSet DepthClipPlaneSet
    {
      get
      {
        Invariant.ObjectNotNull(m_DepthClipPlanes, "m_DepthClipPlanes");
        return m_DepthClipPlanes;
      }
    }

    #endregion Internal Properties

    #region Designer Fields

    private System.Windows.Forms.Label m_LeftLabel;
    private DoubleSlider m_DepthDoubleSlider;
    private DoubleSlider m_HeightDoubleSlider;
    private DoubleSlider m_WidthDoubleSlider;
    private System.Windows.Forms.Label m_RightLabel;
    private System.Windows.Forms.Label m_FrontLabel;
    private System.Windows.Forms.Label m_BackLabel;
    private System.Windows.Forms.Label m_TopLabel;
    private System.Windows.Forms.Label m_BottomLabel;
    private System.Windows.Forms.Button m_ClearBtn;
    private System.Windows.Forms.TabControl m_ViewTabControl;
    private System.Windows.Forms.TabPage m_BasicViewTabPage;
    private System.Windows.Forms.TabPage m_AdvancedViewTabPage;
    private System.Windows.Forms.NumericUpDown m_LeftNUD;
    private System.Windows.Forms.Label m_AdvancedLeftLabel;
    private System.Windows.Forms.Label m_AdvancedTopLabel;
    private System.Windows.Forms.Label m_AdvancedBackLabel;
    private System.Windows.Forms.Label m_AdvancedFrontLabel;
    private System.Windows.Forms.Label m_AdvancedRightLabel;
    private System.Windows.Forms.Label m_AdvancedBottomLabel;
    private System.Windows.Forms.NumericUpDown m_BackNUD;
    private System.Windows.Forms.NumericUpDown m_BottomNUD;
    private System.Windows.Forms.NumericUpDown m_RightNUD;
    private System.Windows.Forms.NumericUpDown m_FrontNUD;
    private System.Windows.Forms.NumericUpDown m_TopNUD;
    private System.Windows.Forms.Label m_ControlTitle;
    private System.Windows.Forms.Panel m_ContentPanel;
    private System.Windows.Forms.Button m_CaptureTargetsBtn;
    private System.Windows.Forms.Button m_ClearTargetsBtn;
    private System.Windows.Forms.RadioButton m_ViewModeRB;
    private System.Windows.Forms.RadioButton m_ModelModeRB;
    private System.Windows.Forms.Button m_SelectTargetsBtn;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components;

    #endregion Designer Fields

    #region Private Fields

    /// <summary>
    ///   The event hub key this control is listening to.
    /// </summary>
    private object m_EventHubKey;

    /// <summary>
    ///   The current knowledge object context.
    /// </summary>
    private KnowledgeObjectContext m_KnowledgeObjectContext;

    /// <summary>
    ///   The active clipping mode.
    /// </summary>
    private ClippingMode m_ActiveMode;

    /// <summary>
    ///   The part IDs explicitly targeted for clipping, or null to clip the entire model.
    /// </summary>
    private IList<string> m_ExplicitPartsToClip;

    /// <summary>
    ///   Whether UI events should modify the clipping state.
    /// </summary>
    private bool m_ShouldHandleUIEvents;

    /// <summary>
    ///   A flag to determine if this control shows its caption.  The intention is to be used as a hint to the
    ///   parent control that the toggles to show/hide this control are locked via Preferences settings.
    /// </summary>
    private bool m_ShowCaption = true;

    /// <summary>
    ///   The set of clip planes managed by the Width slider.
    /// </summary>
    private IClipPlaneSet m_WidthClipPlanes = new ClipPlaneSet();

    /// <summary>
    ///   The set of clip planes managed by the Height slider.
    /// </summary>
    private IClipPlaneSet m_HeightClipPlanes = new ClipPlaneSet();

    /// <summary>
    ///   The set of clip planes managed by the Depth slider.
    /// </summary>
    private IClipPlaneSet m_DepthClipPlanes = new ClipPlaneSet();

    #endregion Private Fields

    #region Constructor

    /// <summary>
    ///   Initializes a new instance of the <see cref="CrossSectionControl" /> class.
    /// </summary>
    public CrossSectionControl()
    {
      InitializeComponent();

      m_ClearBtn.Click += OnClearBtnClick;

      m_WidthDoubleSlider.Changed += OnWidthSliderChanged;
      m_HeightDoubleSlider.Changed += OnHeightSliderChanged;
      m_DepthDoubleSlider.Changed += OnDepthSliderChanged;

      ToolTip button1ToolTip = new ToolTip();
      button1ToolTip.SetToolTip(
        m_ClearBtn, 
        StringsResources.CrossSectionPaletteClearAllPlanes);
      button1ToolTip.Active = true;
      button1ToolTip.ShowAlways = true;

      m_ShouldHandleUIEvents = true;
    }

    #endregion Constructor

    #region Public Methods

    /// <summary>
    ///   To be called when the control is ready to start responding to events.
    /// </summary>
    /// <param name="eventHubKey"> The event hub key to listen to. </param>
    public void RegisterForEventNotification(object eventHubKey)
    {
      // Only one hub is listened to at a time, so any earlier registration is dropped before the
      // new key is stored.
      if (m_EventHubKey != null)
      {
        UnregisterForEventNotification(m_EventHubKey);
      }

      m_EventHubKey = eventHubKey;

      EventHub hub = EventHubController.Instance[m_EventHubKey];
      if (hub != null)
      {
        hub.RegisterAsListenerForEvent(typeof(ToggleAllControls), new ToggleAllControls.Delegate(OnToggleAllControls));
        hub.RegisterAsListenerForEvent(typeof(ClearClippingValues), new ClearClippingValues.Delegate(OnClearClippingValues));
        hub.RegisterAsListenerForEvent(typeof(ConfigurationLoaded), new ConfigurationLoaded.Delegate(OnConfigurationLoaded));
        hub.RegisterAsListenerForEvent(typeof(NodeSelectionUpdated), new NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated));
      }
    }

    /// <summary>
    ///   To be called when the control should no longer listen to events.
    /// </summary>
    /// <param name="eventHubKey"> The event hub key to stop listening to. </param>
    public void UnregisterForEventNotification(object eventHubKey)
    {
      if (m_EventHubKey == null || eventHubKey != m_EventHubKey)
      {
        return;
      }

      EventHub hub = EventHubController.Instance[m_EventHubKey];
      if (hub != null)
      {
        hub.UnRegisterAsListenerForEvent(
          typeof(ToggleAllControls), new ToggleAllControls.Delegate(OnToggleAllControls));
        hub.UnRegisterAsListenerForEvent(
          typeof(ClearClippingValues), new ClearClippingValues.Delegate(OnClearClippingValues));
        hub.UnRegisterAsListenerForEvent(
          typeof(ConfigurationLoaded), new ConfigurationLoaded.Delegate(OnConfigurationLoaded));
        hub.UnRegisterAsListenerForEvent(
          typeof(NodeSelectionUpdated), new NodeSelectionUpdated.Delegate(OnNodeSelectionUpdated));
      }

      m_EventHubKey = null;
    }

    #endregion Public Methods

    #region Internal Methods

    /// <summary>
    ///   This is used during user Configuration Load to force the UI to match internal state.
    /// </summary>
    internal void ForceSyncToWorld()
    {
      bool worldClipsReady = false;

      // These clip plane sets will hold on by reference the three world-level clipping
      // planes coming from the Configuration ClippingDataManager.
      IClipPlaneSet widthClipPlaneSetStore = null;
      IClipPlaneSet heightClipPlaneSetStore = null;
      IClipPlaneSet depthClipPlaneSetStore = null;

      // These items track the data required to stay in sync.
      ClippingMode? clipModeSyncTracker = null;
      IList<string> targetParts = null;

      // Each world set must carry an environment and exactly two planes, match the mode and target
      // parts of the sets before it, and supply a Width, Height or Depth pair not yet taken. The
      // first set that fails any of these makes the whole sync give up. An empty world list also
      // leaves worldClipsReady false.
      foreach (IClipPlaneSet clipPlaneSet in m_KnowledgeObjectContext.ActiveConfiguration.ClippingDataManager.WorldClipsSets)
      {
        IClipEnvironment clipEnv = clipPlaneSet.EnvironmentData;
        if (clipEnv == null || clipPlaneSet.Count != 2)
        {
          worldClipsReady = false;
          break;
        }

        // The first accepted set fixes the mode and target parts that every later set has to
        // match.
        if ((clipModeSyncTracker == null || clipModeSyncTracker == clipEnv.Mode) &&
            (targetParts == null || AreTargetPartsIdentical(targetParts, clipEnv.ExplicitPartsToClip)))
        {
          bool shouldKeepLooping = false;
          if (clipPlaneSet.Contains(ClippingOrientation.Left) && clipPlaneSet.Contains(ClippingOrientation.Right) &&
              widthClipPlaneSetStore == null)
          {
            widthClipPlaneSetStore = clipPlaneSet;
            shouldKeepLooping = true;
          }
          else if (clipPlaneSet.Contains(ClippingOrientation.Top) && clipPlaneSet.Contains(ClippingOrientation.Bottom) &&
                   heightClipPlaneSetStore == null)
          {
            heightClipPlaneSetStore = clipPlaneSet;
            shouldKeepLooping = true;
          }
          else if (clipPlaneSet.Contains(ClippingOrientation.Front) &&
                   clipPlaneSet.Contains(ClippingOrientation.Back) &&
                   depthClipPlaneSetStore == null)
          {
            depthClipPlaneSetStore = clipPlaneSet;
            shouldKeepLooping = true;
          }

          if (shouldKeepLooping)
          {
            clipModeSyncTracker = clipEnv.Mode;
            targetParts = clipEnv.ExplicitPartsToClip;

            worldClipsReady = true;
            continue;
          }
        }

        // If we get here, something is wrong.
        worldClipsReady = false;
        break;
      }

      // The UI is cleared first, so a failed sync leaves the sliders at full range and no parts
      // captured, rather than showing a mix of old and new values.
      OnClearClippingValues(this, null);
      if (worldClipsReady)
      {
        Invariant.ObjectNotNull(clipModeSyncTracker, "newClipMode");
        // An axis with no stored set keeps its cleared slider, because
        // UpdateAllSlidersToMatchState skips null sets.
        UpdateAllSlidersToMatchState(
          clipModeSyncTracker.Value, targetParts, widthClipPlaneSetStore, heightClipPlaneSetStore, depthClipPlaneSetStore);
      }
    }

    /// <summary>
    ///   This is used to sync the clipping UI controls using a specific control's state.
    /// </summary>
    /// <param name="csControl"> The CrossSectionControl to use as a template. </param>
    internal void ForceSyncToControl(CrossSectionControl csControl)
    {
      // The template's sets are shared, not copied, so both controls then edit the same plane
      // objects.
      UpdateAllSlidersToMatchState(
        csControl.ActiveClipMode,
        csControl.ExplicitPartsToClip,
        csControl.WidthClipPlaneSet,
        csControl.HeightClipPlaneSet,
        csControl.DepthClipPlaneSet);
    }

    #endregion Internal Methods

    #region Protected Methods

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    #endregion Protected Methods

    #region Private Methods

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.m_LeftLabel = new System.Windows.Forms.Label();
      this.m_RightLabel = new System.Windows.Forms.Label();
      this.m_BottomLabel = new System.Windows.Forms.Label();
      this.m_FrontLabel = new System.Windows.Forms.Label();
      this.m_BackLabel = new System.Windows.Forms.Label();
      this.m_TopLabel = new System.Windows.Forms.Label();
      this.m_ClearBtn = new System.Windows.Forms.Button();
      this.m_ViewTabControl = new System.Windows.Forms.TabControl();
      this.m_BasicViewTabPage = new System.Windows.Forms.TabPage();
      this.m_DepthDoubleSlider = new RallaLia.PKM.Framework.UserInterface.DoubleSlider();
      this.m_HeightDoubleSlider = new RallaLia.PKM.Framework.UserInterface.DoubleSlider();
      this.m_WidthDoubleSlider = new RallaLia.PKM.Framework.UserInterface.DoubleSlider();
      this.m_AdvancedViewTabPage = new System.Windows.Forms.TabPage();
      this.m_CaptureTargetsBtn = new System.Windows.Forms.Button();
      this.m_ClearTargetsBtn = new System.Windows.Forms.Button();
      this.m_SelectTargetsBtn = new System.Windows.Forms.Button();
      this.m_BackNUD = new System.Windows.Forms.NumericUpDown();
      this.m_BottomNUD = new System.Windows.Forms.NumericUpDown();
      this.m_RightNUD = new System.Windows.Forms.NumericUpDown();
      this.m_FrontNUD = new System.Windows.Forms.NumericUpDown();
      this.m_TopNUD = new System.Windows.Forms.NumericUpDown();
      this.m_LeftNUD = new System.Windows.Forms.NumericUpDown();
      this.m_AdvancedLeftLabel = new System.Windows.Forms.Label();
      this.m_AdvancedTopLabel = new System.Windows.Forms.Label();
      this.m_AdvancedBackLabel = new System.Windows.Forms.Label();
      this.m_AdvancedFrontLabel = new System.Windows.Forms.Label();
      this.m_AdvancedRightLabel = new System.Windows.Forms.Label();
      this.m_AdvancedBottomLabel = new System.Windows.Forms.Label();
      this.m_ControlTitle = new System.Windows.Forms.Label();
      this.m_ContentPanel = new System.Windows.Forms.Panel();
      this.m_ViewModeRB = new System.Windows.Forms.RadioButton();
      this.m_ModelModeRB = new System.Windows.Forms.RadioButton();
      this.m_ViewTabControl.SuspendLayout();
      this.m_BasicViewTabPage.SuspendLayout();
      this.m_AdvancedViewTabPage.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_BackNUD)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_BottomNUD)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_RightNUD)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_FrontNUD)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_TopNUD)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_LeftNUD)).BeginInit();
      this.m_ContentPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_LeftLabel
      // 
      this.m_LeftLabel.AutoSize = true;
      this.m_LeftLabel.Location = new System.Drawing.Point(12, 11);
      this.m_LeftLabel.Name = "m_LeftLabel";
      this.m_LeftLabel.Size = new System.Drawing.Size(0x19, 13);
      this.m_LeftLabel.TabIndex = 0;
      this.m_LeftLabel.Text = "Left";
      // 
      // m_RightLabel
      // 
      this.m_RightLabel.AutoSize = true;
      this.m_RightLabel.Location = new System.Drawing.Point(0x10d, 11);
      this.m_RightLabel.Name = "m_RightLabel";
      this.m_RightLabel.Size = new System.Drawing.Size(0x20, 13);
      this.m_RightLabel.TabIndex = 0;
      this.m_RightLabel.Text = "Right";
      // 
      // m_BottomLabel
      // 
      this.m_BottomLabel.AutoSize = true;
      this.m_BottomLabel.Location = new System.Drawing.Point(0x10d, 0x20);
      this.m_BottomLabel.Name = "m_BottomLabel";
      this.m_BottomLabel.Size = new System.Drawing.Size(40, 13);
      this.m_BottomLabel.TabIndex = 0;
      this.m_BottomLabel.Text = "Bottom";
      // 
      // m_FrontLabel
      // 
      this.m_FrontLabel.AutoSize = true;
      this.m_FrontLabel.Location = new System.Drawing.Point(6, 53);
      this.m_FrontLabel.Name = "m_FrontLabel";
      this.m_FrontLabel.Size = new System.Drawing.Size(0x1f, 13);
      this.m_FrontLabel.TabIndex = 0;
      this.m_FrontLabel.Text = "Front";
      // 
      // m_BackLabel
      // 
      this.m_BackLabel.AutoSize = true;
      this.m_BackLabel.Location = new System.Drawing.Point(0x10d, 0x35);
      this.m_BackLabel.Name = "m_BackLabel";
      this.m_BackLabel.Size = new System.Drawing.Size(0x20, 13);
      this.m_BackLabel.TabIndex = 0;
      this.m_BackLabel.Text = "Back";
      // 
      // m_TopLabel
      // 
      this.m_TopLabel.AutoSize = true;
      this.m_TopLabel.Location = new System.Drawing.Point(11, 0x20);
      this.m_TopLabel.Name = "m_TopLabel";
      this.m_TopLabel.Size = new System.Drawing.Size(0x1a, 13);
      this.m_TopLabel.TabIndex = 0;
      this.m_TopLabel.Text = "Top";
      // 
      // m_ClearBtn
      // 
      this.m_ClearBtn.AutoSize = true;
      this.m_ClearBtn.Location = new System.Drawing.Point(0xd7, 0x6d);
      this.m_ClearBtn.Name = "m_ClearBtn";
      this.m_ClearBtn.Size = new System.Drawing.Size(0x6f, 0x17);
      this.m_ClearBtn.TabIndex = 11;
      this.m_ClearBtn.Text = "Clear All";
      this.m_ClearBtn.Click += new System.EventHandler(OnClearBtnClick);
      // 
      // m_ViewTabControl
      // 
      this.m_ViewTabControl.Controls.Add(this.m_BasicViewTabPage);
      this.m_ViewTabControl.Controls.Add(this.m_AdvancedViewTabPage);
      this.m_ViewTabControl.Location = new System.Drawing.Point(3, 3);
      this.m_ViewTabControl.Multiline = true;
      this.m_ViewTabControl.Name = "m_ViewTabControl";
      this.m_ViewTabControl.SelectedIndex = 0;
      this.m_ViewTabControl.Size = new System.Drawing.Size(0x143, 0x69);
      this.m_ViewTabControl.TabIndex = 1;
      // 
      // m_BasicViewTabPage
      // 
      this.m_BasicViewTabPage.Controls.Add(this.m_LeftLabel);
      this.m_BasicViewTabPage.Controls.Add(this.m_DepthDoubleSlider);
      this.m_BasicViewTabPage.Controls.Add(this.m_TopLabel);
      this.m_BasicViewTabPage.Controls.Add(this.m_HeightDoubleSlider);
      this.m_BasicViewTabPage.Controls.Add(this.m_BackLabel);
      this.m_BasicViewTabPage.Controls.Add(this.m_WidthDoubleSlider);
      this.m_BasicViewTabPage.Controls.Add(this.m_FrontLabel);
      this.m_BasicViewTabPage.Controls.Add(this.m_RightLabel);
      this.m_BasicViewTabPage.Controls.Add(this.m_BottomLabel);
      this.m_BasicViewTabPage.Location = new System.Drawing.Point(4, 0x16);
      this.m_BasicViewTabPage.Name = "m_BasicViewTabPage";
      this.m_BasicViewTabPage.Padding = new System.Windows.Forms.Padding(3);
      this.m_BasicViewTabPage.Size = new System.Drawing.Size(0x13b, 0x4f);
      this.m_BasicViewTabPage.TabIndex = 0;
      this.m_BasicViewTabPage.Text = "Basic";
      this.m_BasicViewTabPage.UseVisualStyleBackColor = true;
      // 
      // m_DepthDoubleSlider
      // 
      this.m_DepthDoubleSlider.AutoSize = true;
      this.m_DepthDoubleSlider.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.m_DepthDoubleSlider.HorizontalBarLocation = 10;
      this.m_DepthDoubleSlider.LeftSliderLocation = 0;
      this.m_DepthDoubleSlider.LeftSliderPositionInPercent = 0D;
      this.m_DepthDoubleSlider.LeftSliderValue = 0D;
      this.m_DepthDoubleSlider.LeftSliderWidth = 10;
      this.m_DepthDoubleSlider.Location = new System.Drawing.Point(0x2b, 0x35);
      this.m_DepthDoubleSlider.Name = "m_DepthDoubleSlider";
      this.m_DepthDoubleSlider.RightSliderLocation = 210;
      this.m_DepthDoubleSlider.RightSliderPositionInPercent = 100D;
      this.m_DepthDoubleSlider.RightSliderValue = 100D;
      this.m_DepthDoubleSlider.RightSliderWidth = 10;
      this.m_DepthDoubleSlider.Size = new System.Drawing.Size(223, 18);
      this.m_DepthDoubleSlider.TabIndex = 4;
      // 
      // m_HeightDoubleSlider
      // 
      this.m_HeightDoubleSlider.AutoSize = true;
      this.m_HeightDoubleSlider.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.m_HeightDoubleSlider.HorizontalBarLocation = 10;
      this.m_HeightDoubleSlider.LeftSliderLocation = 0;
      this.m_HeightDoubleSlider.LeftSliderPositionInPercent = 0D;
      this.m_HeightDoubleSlider.LeftSliderValue = 0D;
      this.m_HeightDoubleSlider.LeftSliderWidth = 10;
      this.m_HeightDoubleSlider.Location = new System.Drawing.Point(0x2b, 0x20);
      this.m_HeightDoubleSlider.Name = "m_HeightDoubleSlider";
      this.m_HeightDoubleSlider.RightSliderLocation = 210;
      this.m_HeightDoubleSlider.RightSliderPositionInPercent = 100D;
      this.m_HeightDoubleSlider.RightSliderValue = 100D;
      this.m_HeightDoubleSlider.RightSliderWidth = 10;
      this.m_HeightDoubleSlider.Size = new System.Drawing.Size(223, 18);
      this.m_HeightDoubleSlider.TabIndex = 3;
      // 
      // m_WidthDoubleSlider
      // 
      this.m_WidthDoubleSlider.AutoSize = true;
      this.m_WidthDoubleSlider.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.m_WidthDoubleSlider.HorizontalBarLocation = 10;
      this.m_WidthDoubleSlider.LeftSliderLocation = 0;
      this.m_WidthDoubleSlider.LeftSliderPositionInPercent = 0D;
      this.m_WidthDoubleSlider.LeftSliderValue = 0D;
      this.m_WidthDoubleSlider.LeftSliderWidth = 10;
      this.m_WidthDoubleSlider.Location = new System.Drawing.Point(0x2b, 11);
      this.m_WidthDoubleSlider.Name = "m_WidthDoubleSlider";
      this.m_WidthDoubleSlider.RightSliderLocation = 210;
      this.m_WidthDoubleSlider.RightSliderPositionInPercent = 100D;
      this.m_WidthDoubleSlider.RightSliderValue = 100D;
      this.m_WidthDoubleSlider.RightSliderWidth = 10;
      this.m_WidthDoubleSlider.Size = new System.Drawing.Size(223, 18);
      this.m_WidthDoubleSlider.TabIndex = 2;
      // 
      // m_AdvancedViewTabPage
      // 
      this.m_AdvancedViewTabPage.Controls.Add(this.m_CaptureTargetsBtn);
      this.m_AdvancedViewTabPage.Controls.Add(this.m_ClearTargetsBtn);
      this.m_AdvancedViewTabPage.Controls.Add(this.m_SelectTargetsBtn);
      this.m_AdvancedViewTabPage.Controls.Add(this.m_BackNUD);
      this.m_AdvancedViewTabPage.Controls.Add(this.m_BottomNUD);
      this.m_AdvancedViewTabPage.Controls.Add(this.m_RightNUD);
      this.m_AdvancedViewTabPage.Controls.Add(this.m_FrontNUD);
      this.m_AdvancedViewTabPage.Controls.Add(this.m_TopNUD);
      this.m_AdvancedViewTabPage.Controls.Add(this.m_LeftNUD);
      this.m_AdvancedViewTabPage.Controls.Add(this.m_AdvancedLeftLabel);
      this.m_AdvancedViewTabPage.Controls.Add(this.m_AdvancedTopLabel);
      this.m_AdvancedViewTabPage.Controls.Add(this.m_AdvancedBackLabel);
      this.m_AdvancedViewTabPage.Controls.Add(this.m_AdvancedFrontLabel);
      this.m_AdvancedViewTabPage.Controls.Add(this.m_AdvancedRightLabel);
      this.m_AdvancedViewTabPage.Controls.Add(this.m_AdvancedBottomLabel);
      this.m_AdvancedViewTabPage.Location = new System.Drawing.Point(4, 0x16);
      this.m_AdvancedViewTabPage.Name = "m_AdvancedViewTabPage";
      this.m_AdvancedViewTabPage.Padding = new System.Windows.Forms.Padding(3);
      this.m_AdvancedViewTabPage.Size = new System.Drawing.Size(0x13b, 0x4f);
      this.m_AdvancedViewTabPage.TabIndex = 1;
      this.m_AdvancedViewTabPage.Text = "Advanced";
      this.m_AdvancedViewTabPage.UseVisualStyleBackColor = true;
      // 
      // m_CaptureTargetsBtn
      // 
      this.m_CaptureTargetsBtn.Enabled = false;
      this.m_CaptureTargetsBtn.Location = new System.Drawing.Point(0xc5, 9);
      this.m_CaptureTargetsBtn.Name = "m_CaptureTargetsBtn";
      this.m_CaptureTargetsBtn.Size = new System.Drawing.Size(0x70, 20);
      this.m_CaptureTargetsBtn.TabIndex = 0x1f;
      this.m_CaptureTargetsBtn.Text = "Capture Selection";
      this.m_CaptureTargetsBtn.UseVisualStyleBackColor = true;
      this.m_CaptureTargetsBtn.Click += new System.EventHandler(OnCaptureTargetsBtnClick);
      // 
      // m_ClearTargetsBtn
      // 
      this.m_ClearTargetsBtn.Enabled = false;
      this.m_ClearTargetsBtn.Location = new System.Drawing.Point(0xc5, 30);
      this.m_ClearTargetsBtn.Name = "m_ClearTargetsBtn";
      this.m_ClearTargetsBtn.Size = new System.Drawing.Size(0x70, 20);
      this.m_ClearTargetsBtn.TabIndex = 30;
      this.m_ClearTargetsBtn.Text = "Clear Capture";
      this.m_ClearTargetsBtn.UseVisualStyleBackColor = true;
      this.m_ClearTargetsBtn.Click += new System.EventHandler(OnClearTargetsBtnClick);
      // 
      // m_SelectTargetsBtn
      // 
      this.m_SelectTargetsBtn.Enabled = false;
      this.m_SelectTargetsBtn.Location = new System.Drawing.Point(0xc5, 0x33);
      this.m_SelectTargetsBtn.Name = "m_SelectTargetsBtn";
      this.m_SelectTargetsBtn.Size = new System.Drawing.Size(0x70, 20);
      this.m_SelectTargetsBtn.TabIndex = 0x1d;
      this.m_SelectTargetsBtn.Text = "Select Captured";
      this.m_SelectTargetsBtn.UseVisualStyleBackColor = true;
      this.m_SelectTargetsBtn.Click += new System.EventHandler(OnSelectTargetsBtnClick);
      // 
      // m_BackNUD
      // 
      this.m_BackNUD.DecimalPlaces = 1;
      this.m_BackNUD.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
      this.m_BackNUD.Location = new System.Drawing.Point(0x5d, 0x33);
      this.m_BackNUD.Name = "m_BackNUD";
      this.m_BackNUD.Size = new System.Drawing.Size(50, 20);
      this.m_BackNUD.TabIndex = 7;
      this.m_BackNUD.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.m_BackNUD.ValueChanged += new System.EventHandler(OnNumericUpDownChanged);
      // 
      // m_BottomNUD
      // 
      this.m_BottomNUD.DecimalPlaces = 1;
      this.m_BottomNUD.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
      this.m_BottomNUD.Location = new System.Drawing.Point(0x5d, 30);
      this.m_BottomNUD.Name = "m_BottomNUD";
      this.m_BottomNUD.Size = new System.Drawing.Size(50, 20);
      this.m_BottomNUD.TabIndex = 5;
      this.m_BottomNUD.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.m_BottomNUD.ValueChanged += new System.EventHandler(OnNumericUpDownChanged);
      // 
      // m_RightNUD
      // 
      this.m_RightNUD.DecimalPlaces = 1;
      this.m_RightNUD.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
      this.m_RightNUD.Location = new System.Drawing.Point(0x5d, 9);
      this.m_RightNUD.Name = "m_RightNUD";
      this.m_RightNUD.Size = new System.Drawing.Size(50, 20);
      this.m_RightNUD.TabIndex = 3;
      this.m_RightNUD.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.m_RightNUD.ValueChanged += new System.EventHandler(OnNumericUpDownChanged);
      // 
      // m_FrontNUD
      // 
      this.m_FrontNUD.DecimalPlaces = 1;
      this.m_FrontNUD.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
      this.m_FrontNUD.Location = new System.Drawing.Point(0x2a, 0x33);
      this.m_FrontNUD.Name = "m_FrontNUD";
      this.m_FrontNUD.Size = new System.Drawing.Size(50, 20);
      this.m_FrontNUD.TabIndex = 6;
      this.m_FrontNUD.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.m_FrontNUD.ValueChanged += new System.EventHandler(OnNumericUpDownChanged);
      // 
      // m_TopNUD
      // 
      this.m_TopNUD.DecimalPlaces = 1;
      this.m_TopNUD.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
      this.m_TopNUD.Location = new System.Drawing.Point(0x2a, 30);
      this.m_TopNUD.Name = "m_TopNUD";
      this.m_TopNUD.Size = new System.Drawing.Size(50, 20);
      this.m_TopNUD.TabIndex = 4;
      this.m_TopNUD.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.m_TopNUD.ValueChanged += new System.EventHandler(OnNumericUpDownChanged);
      // 
      // m_LeftNUD
      // 
      this.m_LeftNUD.DecimalPlaces = 1;
      this.m_LeftNUD.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
      this.m_LeftNUD.Location = new System.Drawing.Point(0x2a, 9);
      this.m_LeftNUD.Name = "m_LeftNUD";
      this.m_LeftNUD.Size = new System.Drawing.Size(50, 20);
      this.m_LeftNUD.TabIndex = 2;
      this.m_LeftNUD.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
      this.m_LeftNUD.ValueChanged += new System.EventHandler(OnNumericUpDownChanged);
      // 
      // m_AdvancedLeftLabel
      // 
      this.m_AdvancedLeftLabel.AutoSize = true;
      this.m_AdvancedLeftLabel.Location = new System.Drawing.Point(11, 11);
      this.m_AdvancedLeftLabel.Name = "m_AdvancedLeftLabel";
      this.m_AdvancedLeftLabel.Size = new System.Drawing.Size(0x19, 13);
      this.m_AdvancedLeftLabel.TabIndex = 0x17;
      this.m_AdvancedLeftLabel.Text = "Left";
      // 
      // m_AdvancedTopLabel
      // 
      this.m_AdvancedTopLabel.AutoSize = true;
      this.m_AdvancedTopLabel.Location = new System.Drawing.Point(10, 0x20);
      this.m_AdvancedTopLabel.Name = "m_AdvancedTopLabel";
      this.m_AdvancedTopLabel.Size = new System.Drawing.Size(0x1a, 13);
      this.m_AdvancedTopLabel.TabIndex = 0x1a;
      this.m_AdvancedTopLabel.Text = "Top";
      // 
      // m_AdvancedBackLabel
      // 
      this.m_AdvancedBackLabel.AutoSize = true;
      this.m_AdvancedBackLabel.Location = new System.Drawing.Point(0x95, 0x35);
      this.m_AdvancedBackLabel.Name = "m_AdvancedBackLabel";
      this.m_AdvancedBackLabel.Size = new System.Drawing.Size(0x20, 13);
      this.m_AdvancedBackLabel.TabIndex = 0x1c;
      this.m_AdvancedBackLabel.Text = "Back";
      // 
      // m_AdvancedFrontLabel
      // 
      this.m_AdvancedFrontLabel.AutoSize = true;
      this.m_AdvancedFrontLabel.Location = new System.Drawing.Point(5, 0x35);
      this.m_AdvancedFrontLabel.Name = "m_AdvancedFrontLabel";
      this.m_AdvancedFrontLabel.Size = new System.Drawing.Size(0x1f, 13);
      this.m_AdvancedFrontLabel.TabIndex = 0x1b;
      this.m_AdvancedFrontLabel.Text = "Front";
      // 
      // m_AdvancedRightLabel
      // 
      this.m_AdvancedRightLabel.AutoSize = true;
      this.m_AdvancedRightLabel.Location = new System.Drawing.Point(0x95, 11);
      this.m_AdvancedRightLabel.Name = "m_AdvancedRightLabel";
      this.m_AdvancedRightLabel.Size = new System.Drawing.Size(0x20, 13);
      this.m_AdvancedRightLabel.TabIndex = 0x18;
      this.m_AdvancedRightLabel.Text = "Right";
      // 
      // m_AdvancedBottomLabel
      // 
      this.m_AdvancedBottomLabel.AutoSize = true;
      this.m_AdvancedBottomLabel.Location = new System.Drawing.Point(0x95, 0x20);
      this.m_AdvancedBottomLabel.Name = "m_AdvancedBottomLabel";
      this.m_AdvancedBottomLabel.Size = new System.Drawing.Size(40, 13);
      this.m_AdvancedBottomLabel.TabIndex = 0x19;
      this.m_AdvancedBottomLabel.Text = "Bottom";
      // 
      // m_ControlTitle
      // 
      this.m_ControlTitle.BackColor = System.Drawing.SystemColors.ActiveCaption;
      this.m_ControlTitle.Dock = System.Windows.Forms.DockStyle.Top;
      this.m_ControlTitle.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
      this.m_ControlTitle.Location = new System.Drawing.Point(0, 0);
      this.m_ControlTitle.Name = "m_ControlTitle";
      this.m_ControlTitle.Size = new System.Drawing.Size(0x14a, 13);
      this.m_ControlTitle.TabIndex = 5;
      this.m_ControlTitle.Text = "Cross-section";
      this.m_ControlTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_ContentPanel
      // 
      this.m_ContentPanel.Controls.Add(this.m_ViewModeRB);
      this.m_ContentPanel.Controls.Add(this.m_ModelModeRB);
      this.m_ContentPanel.Controls.Add(this.m_ViewTabControl);
      this.m_ContentPanel.Controls.Add(this.m_ClearBtn);
      this.m_ContentPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this.m_ContentPanel.Location = new System.Drawing.Point(0, 13);
      this.m_ContentPanel.Name = "m_ContentPanel";
      this.m_ContentPanel.Size = new System.Drawing.Size(0x14a, 0x88);
      this.m_ContentPanel.TabIndex = 12;
      // 
      // m_ViewModeRB
      // 
      this.m_ViewModeRB.AutoSize = true;
      this.m_ViewModeRB.Location = new System.Drawing.Point(100, 0x70);
      this.m_ViewModeRB.Name = "m_ViewModeRB";
      this.m_ViewModeRB.Size = new System.Drawing.Size(0x51, 0x11);
      this.m_ViewModeRB.TabIndex = 13;
      this.m_ViewModeRB.Text = "View Based";
      this.m_ViewModeRB.UseVisualStyleBackColor = true;
      // 
      // m_ModelModeRB
      // 
      this.m_ModelModeRB.AutoSize = true;
      this.m_ModelModeRB.Checked = true;
      this.m_ModelModeRB.Location = new System.Drawing.Point(7, 0x70);
      this.m_ModelModeRB.Name = "m_ModelModeRB";
      this.m_ModelModeRB.Size = new System.Drawing.Size(0x57, 0x11);
      this.m_ModelModeRB.TabIndex = 12;
      this.m_ModelModeRB.TabStop = true;
      this.m_ModelModeRB.Text = "Model Based";
      this.m_ModelModeRB.UseVisualStyleBackColor = true;
      this.m_ModelModeRB.CheckedChanged += new System.EventHandler(OnModeChanged);
      // 
      // CrossSectionControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.ControlLight;
      this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.Controls.Add(this.m_ContentPanel);
      this.Controls.Add(this.m_ControlTitle);
      this.Enabled = false;
      this.Name = "CrossSectionControl";
      this.Size = new System.Drawing.Size(0x14a, 150);
      this.m_ViewTabControl.ResumeLayout(false);
      this.m_BasicViewTabPage.ResumeLayout(false);
      this.m_BasicViewTabPage.PerformLayout();
      this.m_AdvancedViewTabPage.ResumeLayout(false);
      this.m_AdvancedViewTabPage.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_BackNUD)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_BottomNUD)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_RightNUD)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_FrontNUD)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_TopNUD)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_LeftNUD)).EndInit();
      this.m_ContentPanel.ResumeLayout(false);
      this.m_ContentPanel.PerformLayout();
      this.ResumeLayout(false);

    }

    /// <summary>
    ///   Event handler for when the mode changes between View-based and Model-based clipping.  This event is somewhat
    ///   trivial, as it doesn't actually tell us which mode is being switched to, it merely triggers to clear
    ///   all the slider information.
    /// </summary>
    /// <param name="sender"> Who sent this message. </param>
    /// <param name="e"> Relevant arguments. </param>
    private void OnModeChanged(object sender, System.EventArgs e)
    {
      // Only the Model radio button is wired to this handler. Since the two buttons toggle
      // together, a single event covers either switch.
      if (m_ShouldHandleUIEvents)
      {
        ClearAllClipPlanes();
      }

      // The mode is updated even while UI events are suppressed, so a programmatic sync still
      // changes m_ActiveMode.
      m_ActiveMode = m_ModelModeRB.Checked
                       ? ClippingMode.ModelBased
                       : ClippingMode.ViewBased;
    }

    /// <summary>
    ///   Event handler to respond to the user asking to 'capture' the part(s) they currently have selected.
    ///   This will result in any future clipping-plane modifications only affecting the 'captured' part(s).
    /// </summary>
    /// <param name="sender"> Who sent this message. </param>
    /// <param name="e"> Relevant arguments. </param>
    private void OnCaptureTargetsBtnClick(object sender, System.EventArgs e)
    {
      Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
      SetTargetParts(
        m_KnowledgeObjectContext.HierarchyRoot.Collect(
          NodeCollector.Selector.PartNodes &
          NodeCollector.Selector.SelectedNodes));
      RefreshTargetPartButtons();
    }

    /// <summary>
    ///   Event handler to respond to the user asking to 'select' the parts they currently have captured.
    /// </summary>
    /// <param name="sender"> Who sent this message. </param>
    /// <param name="e"> Relevant arguments. </param>
    private void OnSelectTargetsBtnClick(object sender, System.EventArgs e)
    {
      EventHub hub = EventHubController.Instance[EventHubKey];
      Invariant.ObjectNotNull(hub, "hub");
      Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

      try
      {
        // The display is locked while the selection changes. The finally block always ends the
        // selection update and unlocks the display, even if a lookup fails.
        hub.Events[typeof(LockDisplay)].Invoke(this, null);

        m_KnowledgeObjectContext.SelectionController.BeginSelectionUpdate();
        m_KnowledgeObjectContext.SelectionController.DeselectAll();

        if (m_ExplicitPartsToClip != null)
        {
          // This is to keep track of what will be added to the selection
          // so we don't add the same part node multiple times.
          ArrayList selectedNodes = new ArrayList();

          foreach (string partID in m_ExplicitPartsToClip)
          {
            // A part that is inside a locked assembly is selected through the assembly root.
            IHierarchyNode nodeToSelect = m_KnowledgeObjectContext.PartManager.GetPart(partID).AssociatedHierarchyNode;
            Invariant.ObjectNotNull(nodeToSelect, "nodeToSelect");

            if (nodeToSelect.IsLocked)
            {
              nodeToSelect = nodeToSelect.LockedAssemblyRoot;
            }

            // Several captured parts can share one locked root, so each node is selected only
            // once.
            if (!selectedNodes.Contains(nodeToSelect))
            {
              m_KnowledgeObjectContext.SelectionController.SelectNode(nodeToSelect, true);
              selectedNodes.Add(nodeToSelect);
            }
          }
        }
      }
      finally
      {
        m_KnowledgeObjectContext.SelectionController.EndSelectionUpdate();
        hub.Events[typeof(UnlockDisplay)].Invoke(this, null);
      }
    }

    /// <summary>
    ///   Event handler to respond to the user asking to 'uncapture' the part(s) they currently have captured.
    /// </summary>
    /// <param name="sender"> Who sent this message. </param>
    /// <param name="e"> Relevant arguments. </param>
    private void OnClearTargetsBtnClick(object sender, System.EventArgs e)
    {
      SetTargetParts(null);
    }

    /// <summary>
    ///   Event handler for when the 'Width' slider is changed.
    /// </summary>
    /// <param name="sender"> Who sent this message. </param>
    /// <param name="e"> Relevant arguments. </param>
    private void OnWidthSliderChanged(object sender, System.EventArgs e)
    {
      ApplySliderSettings(m_WidthDoubleSlider, m_LeftNUD, m_RightNUD, m_WidthClipPlanes);
    }

    /// <summary>
    ///   Event handler for when the 'Height' slider is changed.
    /// </summary>
    /// <param name="sender"> Who sent this message. </param>
    /// <param name="e"> Relevant arguments. </param>
    private void OnHeightSliderChanged(object sender, System.EventArgs e)
    {
      ApplySliderSettings(m_HeightDoubleSlider, m_TopNUD, m_BottomNUD, m_HeightClipPlanes);
    }

    /// <summary>
    ///   Event handler for when the 'Depth' slider is changed.
    /// </summary>
    /// <param name="sender"> Who sent this message. </param>
    /// <param name="e"> Relevant arguments. </param>
    private void OnDepthSliderChanged(object sender, System.EventArgs e)
    {
      ApplySliderSettings(m_DepthDoubleSlider, m_FrontNUD, m_BackNUD, m_DepthClipPlanes);
    }

    /// <summary>
    ///   Event handler for the ClearBtn's Click event.  This button resets the clip planes, removing all 
    ///   clipping.
    /// </summary>
    /// <param name="sender"> Who sent this message. </param>
    /// <param name="e"> Relevant arguments. </param>
    private void OnClearBtnClick(object sender, System.EventArgs e)
    {
      ClearAllClipPlanes();
    }

    /// <summary>
    ///   Event handler for when all the controls are asked to enable/disable.
    /// </summary>
    /// <param name="sender"> Who sent this message. </param>
    /// <param name="arguments"> Relevant arguments. </param>
    private void OnToggleAllControls(object sender, ToggleAllControls.Arguments arguments)
    {
      Enabled = arguments.ValueObject.AllControlsEnabled;
    }

    /// <summary>
    ///   Event handler for when the ClearClippingValues event is sent out.  Resets all clipping-related values to initial state.
    /// </summary>
    /// <param name="sender"> Who sent this message. </param>
    /// <param name="args"> Relevant arguments. </param>
    private void OnClearClippingValues(object sender, ClearClippingValues.Arguments args)
    {
      // The previous flag value is saved and restored, because this handler also runs inside other
      // suppressed sections such as ForceSyncToWorld.
      bool oldShouldHandleUIEvents = m_ShouldHandleUIEvents;

      try
      {
        // Preventing UI event handling because it breaks the units.
        m_ShouldHandleUIEvents = false;

        // With the flag off, these assignments move the handles and boxes without touching the
        // manager.
        m_WidthDoubleSlider.LeftSliderPositionInPercent = m_HeightDoubleSlider.LeftSliderPositionInPercent =
          m_DepthDoubleSlider.LeftSliderPositionInPercent = 0;

        m_WidthDoubleSlider.RightSliderPositionInPercent = m_HeightDoubleSlider.RightSliderPositionInPercent =
          m_DepthDoubleSlider.RightSliderPositionInPercent = 100;

        m_WidthClipPlanes.Clear();
        m_HeightClipPlanes.Clear();
        m_DepthClipPlanes.Clear();

        // Null means the whole model is clipped.
        m_ExplicitPartsToClip = null;
        RefreshTargetPartButtons();
      }
      finally
      {
        m_ShouldHandleUIEvents = oldShouldHandleUIEvents;
      }
    }

    /// <summary>
    ///   Event handler for when the ConfigurationLoaded event is sent out.  Currently used to obtain a reference to the
    ///   current context.
    /// </summary>
    /// <param name="sender"> Who sent this message. </param>
    /// <param name="args"> Relevant arguments. </param>
    private void OnConfigurationLoaded(object sender, ConfigurationLoaded.Arguments args)
    {
      Precondition.ArgumentNotNull(args, "args");

      // The control registers with the configuration's manager so later world changes can be
      // pushed back to it. It then starts from cleared clipping.
      m_KnowledgeObjectContext = args.ValueObject.Context as KnowledgeObjectContext;
      Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
      Invariant.ObjectNotNull(m_KnowledgeObjectContext.ActiveConfiguration, "m_KnowledgeObjectContext.ActiveConfiguration");
      Invariant.ObjectNotNull(
        m_KnowledgeObjectContext.ActiveConfiguration.ClippingDataManager, 
        "m_KnowledgeObjectContext.ActiveConfiguration.ClippingDataManager");

      ClippingDataManager clippingDataManager = m_KnowledgeObjectContext.ActiveConfiguration.ClippingDataManager as ClippingDataManager;
      clippingDataManager.AddCrossSectionControlToSync(this);

      ClearAllClipPlanes();
    }

    /// <summary>
    /// Event handler for when node-selection (not part-selection) changes.
    /// </summary>
    /// <param name="sender"> Who sent this message. </param>
    /// <param name="arg"> Relevant arguments. </param>
    private void OnNodeSelectionUpdated(object sender, NodeSelectionUpdated.Arguments arg)
    {
      RefreshTargetPartButtons();
    }

    /// <summary>
    ///   Event handler called on a NumericUpDown control's ValueChanged event.
    /// </summary>
    /// <param name="sender"> Who sent this message. </param>
    /// <param name="e"> Relevant arguments. </param>
    private void OnNumericUpDownChanged(object sender, System.EventArgs e)
    {
      NumericUpDown numericUpDown = sender as NumericUpDown;
      Invariant.ObjectNotNull(numericUpDown, "numericUpDown");

      // Using this big if-else statement since it's pretty small and there's limited code being duplicated.
      if (numericUpDown == m_LeftNUD)
      {
        m_WidthDoubleSlider.LeftSliderPositionInPercent = (double)numericUpDown.Value;
      }
      else if (numericUpDown == m_RightNUD)
      {
        m_WidthDoubleSlider.RightSliderPositionInPercent = SlidersMaxValue - (double)numericUpDown.Value;
      }
      else if (numericUpDown == m_TopNUD)
      {
        m_HeightDoubleSlider.LeftSliderPositionInPercent = (double)numericUpDown.Value;
      }
      else if (numericUpDown == m_BottomNUD)
      {
        m_HeightDoubleSlider.RightSliderPositionInPercent = SlidersMaxValue - (double)numericUpDown.Value;
      }
      else if (numericUpDown == m_FrontNUD)
      {
        m_DepthDoubleSlider.LeftSliderPositionInPercent = (double)numericUpDown.Value;
      }
      else if (numericUpDown == m_BackNUD)
      {
        m_DepthDoubleSlider.RightSliderPositionInPercent = SlidersMaxValue - (double)numericUpDown.Value;
      }
    }

    /// <summary>
    ///   Responds to a slider being modified by the user by updating windows as well as clipping visuals.
    /// </summary>
    /// <param name="changedSlider"> The modified slider. </param>
    /// <param name="leftSideNUD"> The NUD that corresponds to the "Left" slider handle. </param>
    /// <param name="rightSideNUD"> The NUD that corresponds to the "Right" slider handle. </param>
    /// <param name="clipPlaneSet"> The clip planes that need to change when the sliders are modified. </param>
    private void ApplySliderSettings(DoubleSlider changedSlider, NumericUpDown leftSideNUD, NumericUpDown rightSideNUD, IClipPlaneSet clipPlaneSet)
    {
      // Always update the windows.
      leftSideNUD.Value = System.Math.Round((decimal)changedSlider.LeftSliderPositionInPercent, 1);
      // The right-hand box shows the distance from the far end. A right handle at 80 shows 20.0.
      rightSideNUD.Value = System.Math.Round(
        new decimal(SlidersMaxValue) - (decimal)changedSlider.RightSliderPositionInPercent, 1);

      // Update the clipping visuals only if we're the ones doing the modifying.
      if (m_ShouldHandleUIEvents)
      {
        // Creating the clip environment in here, so any future clipping will be relative to 
        // the scope defined below.
        if (clipPlaneSet.EnvironmentData == null)
        {
          clipPlaneSet.EnvironmentData = new ClipEnvironment(
            m_KnowledgeObjectContext,
            m_ActiveMode,
            m_ExplicitPartsToClip);
        }

        // Two planes are always added - one for each of the tags on the slider.
        clipPlaneSet.ClipPlanes.Clear();

        // Full range means no clipping on this axis. The environment is dropped so the next change
        // captures fresh mode and targets, and the empty set is then removed from the manager.
        if (changedSlider.LeftSliderPositionInPercent == 0 && changedSlider.RightSliderPositionInPercent == 100)
        {
          clipPlaneSet.EnvironmentData = null;
        }
        else
        {
          ClippingOrientation leftOrientation = ClippingOrientation.Left;
          ClippingOrientation rightOrientation = ClippingOrientation.Right;

          // Determine what the leftOrientation and rightOrientation should
          // be based on the controls' ClippingOrientations.
          if (changedSlider == m_HeightDoubleSlider)
          {
            leftOrientation = ClippingOrientation.Top;
            rightOrientation = ClippingOrientation.Bottom;
          }
          else if (changedSlider == m_DepthDoubleSlider)
          {
            leftOrientation = ClippingOrientation.Front;
            rightOrientation = ClippingOrientation.Back;
          }

          // Top is stored as 100 minus the slider percent, because its low endpoint is Bottom. For
          // example, a left handle at 20 puts the Top plane at 80 percent from Bottom.
          // UpdateSliderToMatchState reads Top back without the 100 - x step.
          UpdateClipPlaneSet(
            clipPlaneSet,
            leftOrientation,
            leftOrientation == ClippingOrientation.Top ? 100 - changedSlider.LeftSliderPositionInPercent : changedSlider.LeftSliderPositionInPercent);

          // Bottom uses the same inversion as Top. A right handle at 90 gives 10.
          UpdateClipPlaneSet(
            clipPlaneSet,
            rightOrientation,
            rightOrientation == ClippingOrientation.Bottom ? 100 - changedSlider.RightSliderPositionInPercent : changedSlider.RightSliderPositionInPercent);
        }

        Invariant.Check(
          m_KnowledgeObjectContext != null && m_KnowledgeObjectContext.ActiveConfiguration != null &&
          m_KnowledgeObjectContext.ActiveConfiguration.ClippingDataManager != null, 
          "ClippingDataManager cannot be null.");
        // This cast assumes the concrete ClippingDataManager type. Any other implementation would
        // give null here.
        ClippingDataManager clippingDataManager = m_KnowledgeObjectContext.ActiveConfiguration.ClippingDataManager as ClippingDataManager;

        if (clipPlaneSet.Count == 0)
        {
          clippingDataManager.RemoveClipPlaneSetDirectly(this, clipPlaneSet);
        }
        else
        {
          clippingDataManager.SetClipPlaneSetDirectly(this, clipPlaneSet);
        }
      }
    }

    /// <summary>
    ///   Publishes an event to clear all clipping values.
    /// </summary>
    private void ClearAllClipPlanes()
    {
      EventHub hub = EventHubController.Instance[EventHubKey];
      Invariant.ObjectNotNull(hub, "hub");

      try
      {
        // The LockDisplay and UnlockDisplay calls are paired through finally, so an exception
        // during clearing never leaves the display locked.
        hub.Events[typeof(LockDisplay)].Invoke(this, null);

        // Clearing the clipping data manager's "world" info. 
        // This will trigger a ClearClippingValues event.
        hub.Events[typeof(ClearClippingValues)].Invoke(this,
          new ClearClippingValues.Arguments(new ClearClippingValues.Arguments.Values()));

        Invariant.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
        // ContextModified is raised after the clear, so listeners see the cleared state.
        hub.Events[typeof(ContextModified)].Invoke(this,
          new ContextModified.Arguments(new ContextModified.Arguments.Values(m_KnowledgeObjectContext, true)));
      }
      finally
      {
        hub.Events[typeof(UnlockDisplay)].Invoke(this, null);
      }
    }

    /// <summary>
    ///   To be used when a clip plane needs to be moved or updated.
    /// </summary>
    /// <param name="clipPlaneSetToUpdate"> The set to update. </param>
    /// <param name="orientation"> The orientation of the clip plane. </param>
    /// <param name="sliderPercent">
    ///   The percentage value of the slider that 'focuses' the clip plane modification.
    /// </param>
    private void UpdateClipPlaneSet(
      IClipPlaneSet clipPlaneSetToUpdate,
      ClippingOrientation orientation,
      double sliderPercent)
    {
      Precondition.ArgumentNotNull(clipPlaneSetToUpdate, "clipPlaneSetToUpdate");
      // A percent outside 0..100 adds no plane, so the set can end up holding fewer than two
      // planes.
      if (sliderPercent < 0 || sliderPercent > 100)
      {
        return;
      }

      Invariant.ObjectNotNull(clipPlaneSetToUpdate.EnvironmentData, "clipPlaneSetToUpdate.EnvironmentData");

      // The normal must come before the endpoints and the distance, since CalculateDistance
      // projects onto it.
      IPoint3D planeNormal = GetPlaneNormal(orientation, clipPlaneSetToUpdate.EnvironmentData);

      IVector4 lowEndPoint = null;
      IVector4 highEndPoint = null;

      GetLowHighEndPoints(
        orientation,
        clipPlaneSetToUpdate.EnvironmentData.SceneAxisEndPoints,
        out lowEndPoint,
        out highEndPoint);

      double distance = CalculateDistance(
        clipPlaneSetToUpdate.EnvironmentData.Mode,
        sliderPercent,
        highEndPoint,
        lowEndPoint,
        planeNormal,
        clipPlaneSetToUpdate.EnvironmentData.CameraTransformation);

      // Right, Top and Back have their normal and d negated, so each plane in a pair keeps the
      // opposite side of the model from its partner.
      bool flipTheSign = orientation == ClippingOrientation.Right ||
                         orientation == ClippingOrientation.Top ||
                         orientation == ClippingOrientation.Back;

      // Creating the new ClipPlane.  The planes are always created independently to the view -
      // the view matrix will get applied when the clipping actually happens in 3D code.
      ClipPlane newClipPlane = new ClipPlane(
        flipTheSign ? (planeNormal.X * FlipSign) : (planeNormal.X),
        flipTheSign ? (planeNormal.Y * FlipSign) : (planeNormal.Y),
        flipTheSign ? (planeNormal.Z * FlipSign) : (planeNormal.Z),
        flipTheSign ? ((float)distance * FlipSign) : ((float)distance),
        orientation);

      clipPlaneSetToUpdate.Add(newClipPlane);
    }

    /// <summary>
    ///   Calculates the distance of the clip-plane from the origin to be fed into the clip plane's 'd' factor (ABCD formula).
    /// </summary>
    /// <param name="mode"> The Model Mode or the View Mode.  View-mode math is slightly different. </param>
    /// <param name="percent"> The percentage along the line from low to high 'end points'. </param>
    /// <param name="highValueVector"> The 'high end' end-point. </param>
    /// <param name="lowValueVector"> The 'low end' end-point. </param>
    /// <param name="normalValueVector"> The plane's normal. </param>
    /// <param name="cameraTransformation"> The transformation Matrix the camera has defined. </param>
    /// <returns> The calculated distance value. </returns>
    private float CalculateDistance(
      ClippingMode mode,
      double percent,
      IVector4 highValueVector,
      IVector4 lowValueVector,
      IPoint3D normalValueVector,
      IMatrix4x4 cameraTransformation)
    {
      Precondition.ArgumentNotNull(highValueVector, "highValueVector");
      Precondition.ArgumentNotNull(lowValueVector, "lowValueVector");
      Precondition.ArgumentNotNull(normalValueVector, "normalValueVector");
      Precondition.ArgumentNotNull(cameraTransformation, "cameraTransformation");

      // transform world axis endpoints if we're View-mode
      IVector4 transformedHighValueVector = mode == ClippingMode.ModelBased
                                              ? highValueVector
                                              : highValueVector.Multiply(cameraTransformation);
      IVector4 transformedLowValueVector = mode == ClippingMode.ModelBased
                                             ? lowValueVector
                                             : lowValueVector.Multiply(cameraTransformation);

      // The origin is interpolated from the low endpoint by the absolute span. For example, low X
      // = 0, high X = 10 and percent = 30 give origin X = 3. With normal (1,0,0) the returned d is
      // 3.
      IVector4 planeOrigin = N3DFactory.PrimitivesFactory.CreateVector4(
        transformedLowValueVector.X + System.Math.Abs(transformedHighValueVector.X - transformedLowValueVector.X) * percent / 100,
        transformedLowValueVector.Y + System.Math.Abs(transformedHighValueVector.Y - transformedLowValueVector.Y) * percent / 100,
        transformedLowValueVector.Z + System.Math.Abs(transformedHighValueVector.Z - transformedLowValueVector.Z) * percent / 100,
        1);

      // if we're View-mode, we need to transform that plane _back_ into model-based
      // space before clipping.
      if (mode == ClippingMode.ViewBased)
      {
        // The interpolated point is taken back into model space, so d is measured in the same
        // space as the plane normal.
        planeOrigin = planeOrigin.Multiply(cameraTransformation.Inverse());
      }

      // This is the plane's D term, the dot product of the origin with the normal.
      return (float)(planeOrigin.X * normalValueVector.X +
              planeOrigin.Y * normalValueVector.Y +
              planeOrigin.Z * normalValueVector.Z);
    }

    /// <summary>
    ///   Sets whether clipping should be based on the entire model or just specific parts.
    /// </summary>
    /// <param name="targetParts"> 
    ///   The collection of parts clipping should be constrained to.
    ///   Setting this to null will result in the entire model being clipped. 
    ///</param>
    private void SetTargetParts(IHierarchyNodeCollection targetParts)
    {
      IList<string> newTargetParts = new List<string>();
      if (targetParts != null)
      {
        foreach (IHierarchyPartNode aPartNode in targetParts.Values)
        {
          newTargetParts.Add(aPartNode.ID);
        }
      }

      // An empty selection is stored as null, which means the whole model, never as an empty list.
      m_ExplicitPartsToClip = newTargetParts.Count > 0 ? newTargetParts : null;

      Invariant.ObjectNotNull(m_WidthClipPlanes, "m_WidthClipPlanes");
      // Sets without an environment are skipped. They pick up m_ExplicitPartsToClip the next time
      // a slider creates their environment.
      if (m_WidthClipPlanes.EnvironmentData != null)
      {
        m_WidthClipPlanes.EnvironmentData.ExplicitPartsToClip = m_ExplicitPartsToClip;
      }

      Invariant.ObjectNotNull(m_HeightClipPlanes, "m_HeightClipPlanes");
      if (m_HeightClipPlanes.EnvironmentData != null)
      {
        m_HeightClipPlanes.EnvironmentData.ExplicitPartsToClip = m_ExplicitPartsToClip;
      }

      Invariant.ObjectNotNull(m_DepthClipPlanes, "m_DepthClipPlanes");
      if (m_DepthClipPlanes.EnvironmentData != null)
      {
        m_DepthClipPlanes.EnvironmentData.ExplicitPartsToClip = m_ExplicitPartsToClip;
      }

      // This reapplies world clipping so that existing planes follow the new target parts at once.
      m_KnowledgeObjectContext.ActiveConfiguration.ClippingDataManager.UpdateWorldClipping();
    }

    /// <summary>
    ///   Returns the normal of a clip plane given the orientation and environment variables.
    /// </summary>
    /// <param name="orientation"> The orientation of the clip plane. </param>
    /// <param name="clipEnvironment"> The environment in which the clipping is taking place. </param>
    /// <returns> The calculated normal. </returns>
    private IPoint3D GetPlaneNormal(ClippingOrientation orientation, IClipEnvironment clipEnvironment)
    {
      Precondition.ArgumentNotNull(clipEnvironment, "clipEnvironment");
      IPoint3D planeNormal = null;

      // Zero all values when a World or View-based axis is to be clipped.
      bool isHorizontalPlane = orientation == ClippingOrientation.Left || orientation == ClippingOrientation.Right;

      bool isVerticalPlane = orientation == ClippingOrientation.Top || orientation == ClippingOrientation.Bottom;

      bool isDepthPlane = orientation == ClippingOrientation.Front || orientation == ClippingOrientation.Back;

      switch (clipEnvironment.Mode)
      {
        case ClippingMode.ModelBased:
          // In model mode the normals are the unit X, Y and Z axes for width, height and depth.
          planeNormal = N3DFactory.PrimitivesFactory.CreatePoint3D(
            isHorizontalPlane ? 1 : 0,
            isVerticalPlane ? 1 : 0,
            isDepthPlane ? 1 : 0);
          break;
        case ClippingMode.ViewBased:
          // In view mode the normals are the camera right, up and direction vectors.
          IPoint3D cameraAxisToUse = null;
          if (isHorizontalPlane)
          {
            cameraAxisToUse = clipEnvironment.CameraRight;
          }
          else if (isVerticalPlane)
          {
            cameraAxisToUse = clipEnvironment.CameraUp;
          }
          else if (isDepthPlane)
          {
            cameraAxisToUse = clipEnvironment.CameraDirection;
          }

          Invariant.ObjectNotNull(cameraAxisToUse, "cameraAxisToUse");
          planeNormal = N3DFactory.PrimitivesFactory.CreatePoint3D(
            cameraAxisToUse.X,
            cameraAxisToUse.Y,
            cameraAxisToUse.Z);
          break;
      }

      Invariant.ObjectNotNull(planeNormal, "planeNormal");
      // The normal is normalized, so the dot product in CalculateDistance is a true signed
      // distance.
      planeNormal.Normalize();

      return planeNormal;
    }

    /// <summary>
    ///   Sets up which end-point variables should be used in the calculations for clipping distances. Essentially,
    ///   which bounding-box-side the clip-plane should get positioned relative to.
    /// </summary>
    /// <param name="orientation"> The clip plane's orientation. </param>
    /// <param name="endPoints">
    ///   The end points defining the X,Y or Z ranges of the bounding box.  
    ///   Dictionary keys are clip-orientations and the value is a AABB-axis end-point.
    /// </param>
    /// <param name="lowEndPoint"> The 'low end' value to use in the distance calculations. </param>
    /// <param name="highEndPoint"> The 'high end' value to use in the distance calculations. </param>
    private void GetLowHighEndPoints(
      ClippingOrientation orientation,
      IDictionary<ClippingOrientation, IVector4> endPoints,
      out IVector4 lowEndPoint,
      out IVector4 highEndPoint)
    {
      Precondition.ArgumentNotNull(endPoints, "endPoints");

      lowEndPoint = null;
      highEndPoint = null;

      switch (orientation)
      {
        case ClippingOrientation.Left:
        case ClippingOrientation.Right:
          // These lookups require all six orientations to be present in the endpoint dictionary.
          lowEndPoint = endPoints[ClippingOrientation.Left];
          highEndPoint = endPoints[ClippingOrientation.Right];
          break;
        // Keep in mind the 'flip' on X-Coord system.  It matters which axis is to be clipped first.
        case ClippingOrientation.Top:
        case ClippingOrientation.Bottom:
          // For height, low is Bottom and high is Top. For width and depth, low is Left and Front.
          lowEndPoint = endPoints[ClippingOrientation.Bottom];
          highEndPoint = endPoints[ClippingOrientation.Top];
          break;
        case ClippingOrientation.Front:
        case ClippingOrientation.Back:
          lowEndPoint = endPoints[ClippingOrientation.Front];
          highEndPoint = endPoints[ClippingOrientation.Back];
          break;
      }
    }

    /// <summary>
    ///   Updates one of the three sliders to match the state of a ClipPlaneSet.
    /// </summary>
    /// <param name="doubleSlider"> The slider that needs to be updated. </param>
    /// <param name="clipPlaneSet"> The clip plane data to ensure the slider reflects. </param>
    private void UpdateSliderToMatchState(DoubleSlider doubleSlider, IClipPlaneSet clipPlaneSet)
    {
      Precondition.ArgumentNotNull(doubleSlider, "doubleSlider");
      Precondition.ArgumentNotNull(clipPlaneSet, "clipPlaneSet");

      bool oldShouldHandleUIEvents = m_ShouldHandleUIEvents;

      try
      {
        // Preventing UI event handling because it breaks the units.
        m_ShouldHandleUIEvents = false;

        // Determine new Slider values, since from KOC's view-point
        // it is immutable.
        float newSliderValue;
        // Each plane sets only the handle matching its orientation. A set with a single plane
        // leaves the other handle where it was.
        foreach (IClipPlane aClipPlane in clipPlaneSet.ClipPlanes)
        {
          newSliderValue = CalculateSliderPosition(aClipPlane, clipPlaneSet.EnvironmentData);
          switch (aClipPlane.Orientation)
          {
            case ClippingOrientation.Left:
            case ClippingOrientation.Front:
              // Left and Front read 100 minus the computed value. Top reads the value directly,
              // which mirrors the inversion applied when the planes were built.
              doubleSlider.LeftSliderPositionInPercent = 100f - newSliderValue;
              break;
            case ClippingOrientation.Right:
            case ClippingOrientation.Back:
              doubleSlider.RightSliderPositionInPercent = 100f - newSliderValue;
              break;
            case ClippingOrientation.Top:
              doubleSlider.LeftSliderPositionInPercent = newSliderValue;
              break;
            case ClippingOrientation.Bottom:
              doubleSlider.RightSliderPositionInPercent = newSliderValue;
              break;
          }
        }
      }
      finally
      {
        // Restore this flag.
        m_ShouldHandleUIEvents = oldShouldHandleUIEvents;
      }
    }

    /// <summary>
    ///   Given a new clipping mode, a new set of target parts, and three new clip plane sets, update all sliders
    ///   accordingly.
    /// </summary>
    /// <param name="newClipMode"> The new clipping mode. </param>
    /// <param name="newTargetParts"> The new target parts. </param>
    /// <param name="newWidthClipPlaneSet"> The new width clip planes. </param>
    /// <param name="newHeightClipPlaneSet"> The new height clip planes. </param>
    /// <param name="newDepthClipPlaneSet"> The new depth clip planes. </param>
    private void UpdateAllSlidersToMatchState(
      ClippingMode newClipMode,
      IList<string> newTargetParts,
      IClipPlaneSet newWidthClipPlaneSet,
      IClipPlaneSet newHeightClipPlaneSet,
      IClipPlaneSet newDepthClipPlaneSet)
    {
      bool oldShouldHandleUIEvents = m_ShouldHandleUIEvents;

      try
      {
        // Preventing UI event handling because it breaks the units.
        m_ShouldHandleUIEvents = false;

        // The radio buttons are set while the flag is off, so OnModeChanged only records the mode
        // and does not clear the planes.
        m_ModelModeRB.Checked = newClipMode == ClippingMode.ModelBased;
        m_ViewModeRB.Checked = !m_ModelModeRB.Checked;

        m_ExplicitPartsToClip = newTargetParts;
        RefreshTargetPartButtons();

        if (newWidthClipPlaneSet != null)
        {
          // The incoming set is adopted by reference, so later slider edits change the same object
          // that the source holds.
          m_WidthClipPlanes = newWidthClipPlaneSet;
          UpdateSliderToMatchState(m_WidthDoubleSlider, m_WidthClipPlanes);
        }

        if (newHeightClipPlaneSet != null)
        {
          m_HeightClipPlanes = newHeightClipPlaneSet;
          UpdateSliderToMatchState(m_HeightDoubleSlider, m_HeightClipPlanes);
        }

        if (newDepthClipPlaneSet != null)
        {
          m_DepthClipPlanes = newDepthClipPlaneSet;
          UpdateSliderToMatchState(m_DepthDoubleSlider, m_DepthClipPlanes);
        }
      }
      finally
      {
        // Restore this flag.
        m_ShouldHandleUIEvents = oldShouldHandleUIEvents;
      }
    }

    /// <summary>
    ///   Determines which percentage value of a clipping plane.
    /// </summary>
    /// <param name="clipPlane"> The plane to determine the slider percentage of. </param>
    /// <param name="clipEnvironment"> The environment to use to determine the correct high and low axis end points. </param>
    /// <returns> The calculated percentage value. </returns>
    private float CalculateSliderPosition(IClipPlane clipPlane, IClipEnvironment clipEnvironment)
    {
      Precondition.ArgumentNotNull(clipPlane, "clipPlane");
      Precondition.ArgumentNotNull(clipEnvironment, "clipEnvironment");

      IVector4 lowEndPoint = null;
      IVector4 highEndPoint = null;

      GetLowHighEndPoints(
        clipPlane.Orientation,
        clipEnvironment.SceneAxisEndPoints,
        out lowEndPoint,
        out highEndPoint);

      // The stored plane normal is used here, so in view mode the result depends on the camera
      // transformation saved in the environment.
      float lowAxisValue = CalculateDistance(
        clipEnvironment.Mode,
        0,
        highEndPoint,
        lowEndPoint,
        clipPlane.NormalVector,
        clipEnvironment.CameraTransformation);

      float highAxisValue = CalculateDistance(
        clipEnvironment.Mode,
        100,
        highEndPoint,
        lowEndPoint,
        clipPlane.NormalVector,
        clipEnvironment.CameraTransformation);

      // This inverts CalculateDistance over the 0..100 range. For example, low = 0, high = 10 and
      // D = 3 give |(10 - 3) * 100 / 10| = 70, which becomes 30 for a Left plane. If high equals
      // low the float division yields Infinity or NaN.
      return System.Math.Abs((highAxisValue - clipPlane.DValue) * 100 / (highAxisValue - lowAxisValue));
    }

    /// <summary>
    ///   Returns whether two collections of strings hold the same content.
    /// </summary>
    /// <param name="targetsOne"> Collection one. </param>
    /// <param name="targetsTwo"> Collection two. </param>
    /// <returns> True if the two lists are identical. </returns>
    private bool AreTargetPartsIdentical(IList<string> targetsOne, IList<string> targetsTwo)
    {
      // Two nulls, meaning whole model, count as identical. A null list and a non-null list never
      // do.
      if (targetsOne == null && targetsTwo == null)
      {
        return true;
      }

      // The order of the entries is ignored. Only the count and membership are compared.
      if (targetsOne != null && targetsTwo != null && targetsOne.Count == targetsTwo.Count)
      {
        foreach (string partId in targetsOne)
        {
          if (!targetsTwo.Contains(partId))
          {
            return false;
          }
        }

        return true;
      }

      return false;
    }

    /// <summary>
    ///   Updates the capture/clear/select buttons based on current selection, and current target parts.
    /// </summary>
    private void RefreshTargetPartButtons()
    {
      // Without a loaded configuration all three buttons are disabled.
      if (m_KnowledgeObjectContext == null || m_KnowledgeObjectContext.ActiveConfiguration == null)
      {
        m_CaptureTargetsBtn.Enabled = m_ClearTargetsBtn.Enabled = m_SelectTargetsBtn.Enabled = false;
        return;
      }

      bool hasSelectedNodes = m_KnowledgeObjectContext.SelectedNodesIDList().Count > 0;
      m_CaptureTargetsBtn.Enabled = hasSelectedNodes;
      // Clear and Select are enabled only when parts have been captured.
      m_ClearTargetsBtn.Enabled = m_SelectTargetsBtn.Enabled = (m_ExplicitPartsToClip != null);
    }

    #endregion Private Methods

    #region IEventAware Members

    /// <summary>
    ///   Determines if the control has been disposed of.  Implemented for IEventAware.
    /// </summary>
    bool IEventAware.IsDisposed
    {
      get { return IsDisposed; }
    }

    #endregion
  }
}
