/*
 * Builds the configuration-mode main window and routes its menu and toolbar commands. The
 * constructor creates the dockable explorers, the floating callout formatting window, the parts
 * explosion control and the flow components, and stores the host whose context later handlers
 * read. Most click handlers forward directly to m_EventBinder, and most view commands bring a
 * docked control forward through MainDockContainer. The Animation and Tasks menus recompute every
 * item's Enabled state each time they open, using the animation manager, the player state and
 * m_TaskUIManager. Keyframe capture handlers run inside ExecuteWhileRetainingTimelineFocus, and
 * some of them wrap the engine update between SuspendHandling and ResumeHandling events on the
 * EventHub.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JulietApp = RallaLia.PKM.JulietApplication;
using RallaLia.PKM.AssemblyManagement;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.ErrorManagement;
using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Producer;
using RallaLia.Extensibility.Producer.Tasks;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.UserInterface.PartsExplosion;
using RallaLia.PKM.InversionOfControl;
using RallaLia.PKM.JulietApplication.FileManager;
using RallaLia.PKM.JulietApplication.UserInterface.Components;
using RallaLia.PKM.JulietApplication.UserInterface.Components.PartsTree;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.UserInterface.Controls;
using RallaLia.PKM.Animation;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Animation.Events;
using Timer = System.Windows.Forms.Timer;
using KnowledgeObject = RallaLia.Extensibility.KnowledgeObject;
using JulietApplication = RallaLia.PKM.JulietApplication;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus;
using RallaLia.PKM.HierarchyTaskLinking.Task;
using RallaLia.PKM.SCORM;
using CreateAnimation = RallaLia.PKM.Animation.Events.CreateAnimation;
using DuplicateAnimation = RallaLia.PKM.Animation.Events.DuplicateAnimation;
using RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard;
using RallaLia.PKM.JulietApplication.Publishing;


#endregion

namespace RallaLia.PKM.JulietApplication.UserInterface.Windows
{
    internal partial class ConfigurationModeForm : MainFormBase
    {
        public ConfigurationModeForm(
            SessionManager sessionManager,
            PreferenceManager preferenceManager,
            Producer producerContext,
            object eventHubKey,
            IProducerHost host,
            RallaLia.PKM.Extensibility.InversionOfControl.IContainerInstance container)
            : base(sessionManager, preferenceManager, producerContext, eventHubKey)
        {
            // A null host is rejected before any control is created, so a failed construction
            // leaves no half-built explorers behind.
            Precondition.ArgumentNotNull(host, "host");

            // The designer controls must exist before the lines below, which pass this form to the
            // explorers and attach to controls such as PartsExplosionToolStripDropDownButton and
            // MainDockContainer.
            InitializeComponent();

            m_SnapshotExplorer = new Components.SnapshotTree.SnapshotExplorer(this);

            m_PartsTreeExplorer = new PartsTreeExplorer(this);

            m_CalloutExplorer = new CalloutExplorer(this);

            m_ViewerTreeExplorer = new Components.HierarchyTree.HierarchyExplorer(this);

            m_LinksExplorer = new LinkExplorer();

            // The first argument is true only when FeatureFlags.IsFree is false; the Paid_Feature
            // resource text is passed alongside it.
            FloatingCalloutToolStripWindow calloutToolStripWindow = new FloatingCalloutToolStripWindow(!RallaLia.Extensibility.Producer.FeatureFlags.IsFree, JulietApplication.Properties.Resources.Paid_Feature);
            calloutToolStripWindow.Location = CalloutFormattingToolStripLocation;

            m_CalloutToolStripWindow = calloutToolStripWindow;
            // The connector line style, outline width and line colour events all go to the same
            // OnCalloutConnectorLinePropertyChanged handler.
            m_CalloutToolStripWindow.CalloutPropertyChanged += OnCalloutPropertyChanged;
            m_CalloutToolStripWindow.CalloutConnectorLineStyleChanged += OnCalloutConnectorLinePropertyChanged;
            m_CalloutToolStripWindow.CalloutConnectorOutLineWidthChanged += OnCalloutConnectorLinePropertyChanged;
            m_CalloutToolStripWindow.CalloutLineColorChanged += OnCalloutConnectorLinePropertyChanged;
            m_CalloutToolStripWindow.CalloutStyleCleared += OnCalloutStyleCleared;

            m_PartsExplosionControl = new PartsExplosionControl();
            // The explosion control hooks itself onto the existing drop-down button rather than
            // being placed on the form directly.
            m_PartsExplosionControl.AttachToToolStripDropDownButton(
                this.PartsExplosionToolStripDropDownButton);

            // The flow explorer receives the dock container, while the flow palette receives the
            // form itself.
            m_FlowsExplorer = new Components.Flows.FlowExplorer(MainDockContainer);
            m_FlowPalette = new Components.Flows.FlowPalette(this);

            // OnCalloutStyleCleared and the task and animation menu handlers read m_Host.Context,
            // so they depend on this assignment.
            m_Host = host;

            // Register reference to palette to enable resetting its location when returning from the flow pathway.
            container.Register<Components.Flows.FlowToolStrip>(m_FlowToolStrip);
            // These registrations put these exact instances in the container, so anything that
            // later resolves the palette or explorer type from it gets the form's objects.
            container.Register<Components.Flows.FlowPalette>(m_FlowPalette);
            container.Register<Components.Flows.FlowExplorer>(m_FlowsExplorer);

            // Free-version setup runs last, after every component it might adjust has been created
            // and registered.
            SetupForFreeVersion();
        }

        private void OnCalloutStyleCleared(object sender, RallaLia.Extensibility.Events.EventArgs<ICallout> e)
        {
            // When the callout tool strip reports that a callout's style was cleared, the
            // callout's properties are re-applied through CalloutGrid using the host's callout
            // manager, the session's style manager and this form's event hub key.
            Utility.CalloutStyles.CalloutGrid.UpdateCalloutProperties(e.Value, m_Host.Context.CalloutManager, SessionManager.CalloutStyleManager, m_EventHubKey);
        }


        /// <summary>
        /// The display frame palette is created with the form and then shown or hidden by
        /// HandlePaletteVisibilityMenuItemClick. It is never recreated here.
        /// </summary>
        private DisplayFramePalette m_DisplayFramePalette = new DisplayFramePalette();

        /// <summary>
        /// The task explorer is created eagerly. TasksCommandButton_Click docks it, and the task
        /// preview handler reads its SelectedTask.
        /// </summary>
        private HierarchyTaskLinking.Task.GUI.TaskExplorer m_TaskExplorer = new HierarchyTaskLinking.Task.GUI.TaskExplorer();

        /// <summary>
        /// ViewerSettingsCommandButtonClick shows and hides this settings window. Its menu item's
        /// check mark tracks whether it is visible.
        /// </summary>
        private MobilizerSettings m_MobilizerTemplateExplorer = new MobilizerSettings();
        public LineDrawingPalette LineDrawingPalette = new LineDrawingPalette();

        /// <summary>
        /// The field is readonly, so the list reference stays fixed while its contents can still
        /// change.
        /// </summary>
        private readonly List<ICallout> m_VisibleCalloutsWhenLeavingKnowledgeMode = new List<ICallout>();

        #region File Open/Save Event Handlers

        /// <summary>
        /// Each handler in this region calls one event binder method and adds no logic of its own.
        /// Menu and toolbar entries for the same command call the same method.
        /// </summary>
        private void OnSaveAsImageCommandButtonClick(object sender, EventArgs e)
        {
            m_EventBinder.SaveAsImage();
        }

        private void RefreshStartupStateCommandButton_Click(object sender, EventArgs e)
        {
            m_EventBinder.ReloadStartupSnapshot();
        }

        private void SetPartLoadingOrderCommandButton_Click(object sender, EventArgs e)
        {
            m_EventBinder.SetPartLoadingOrder();
        }

        private void ExportToLowerResolutionCommandButton_Click(object sender, EventArgs e)
        {
            m_EventBinder.ExportToLowerResolution();
        }

        private void ExportDKOCommandButton_Click(object sender, EventArgs e)
        {
            m_EventBinder.ExportDKO();
        }

        private void BackgroundButton_Click(object sender, EventArgs e)
        {
            m_EventBinder.ChangeBackgroundImage();
        }

        private void BackgroundToolStripButton_Click(object sender, EventArgs e)
        {
            m_EventBinder.ChangeBackgroundImage();
        }

        private void BackgroundColorPickerToolStripButton_Click(object sender, EventArgs e)
        {
            m_EventBinder.ChangeBackgroundColor();
        }

        private void BackgroundColorPicker_Click(object sender, EventArgs e)
        {
            m_EventBinder.ChangeBackgroundColor();
        }

        private void ConfigurationManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_EventBinder.LaunchConfigurationManager();
        }

        private void ConfigurationManagerToolStripButton_Click(object sender, EventArgs e)
        {
            m_EventBinder.LaunchConfigurationManager();
        }

        private void SwitchConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_EventBinder.LaunchSwitchConfigurationDialog();
        }

        #endregion

        #region Global View Commands

        private void SetStartSnapshotCommandButton_Click(object sender, EventArgs e)
        {
            // The startup snapshot is given the viewer tree's currently collapsed nodes as well,
            // so the tree's collapse state is passed along with the snapshot request.
            m_EventBinder.SetStartupSnapshot(
                m_ViewerTreeExplorer.GetCollapsedNodes());
        }

        private void SetStartupSnapshotToolStripButton_Click(object sender, EventArgs e)
        {
            m_EventBinder.SetStartupSnapshot(
                m_ViewerTreeExplorer.GetCollapsedNodes());
        }

        private void PreviewConfigurationCommandButton_Click(object sender, EventArgs e)
        {
            m_EventBinder.PreviewConfiguration();
        }

        private void PreviewToolStripButton_Click(object sender, EventArgs e)
        {
            m_EventBinder.PreviewConfiguration();
        }

        private void OnPreviewCurrentTaskMenuItemClick(object sender, EventArgs e)
        {
            // When no task is selected in the task explorer, the command does nothing.
            if (m_TaskExplorer.SelectedTask != null)
            {
                m_EventBinder.PreviewTask(m_TaskExplorer.SelectedTask.ID);
            }
        }

        private void PublishHTMLCommandButton_Click(object sender, EventArgs e)
        {
            // HTML publishing goes through PublishConfiguration with an output format, while the
            // two SCORM entries below go through PublishScorm with a package version.
            m_EventBinder.PublishConfiguration(OutputFormat.HTML);
        }

        private void PublishToScorm12CommandButton_Click(object sender, EventArgs e)
        {
            m_EventBinder.PublishScorm(PackageVersion.SCORM1_2);
        }

        private void PublishToScorm2004CommandButton_Click(object sender, EventArgs e)
        {
            m_EventBinder.PublishScorm(PackageVersion.SCORM2004);
        }

        private void ResetToStartupSnapshotToolStripButton_Click(object sender, EventArgs e)
        {
            m_EventBinder.ReloadStartupSnapshot();
        }

        #endregion

        #region Configurations Commands

        private void OnConfigurationsComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // Selection changes are ignored until a workspace with a knowledge object context
            // exists, so no configuration switch is attempted without one.
            if (SessionManager.Workspace == null || SessionManager.Workspace.KnowledgeObjectContext == null)
            {
                return;
            }

            // Null or empty text is skipped, which matches string.IsNullOrEmpty. The binder is
            // called with the configuration's display name, not its index.
            if (ConfigurationsComboBox.Text != null && ConfigurationsComboBox.Text != string.Empty)
            {
                m_EventBinder.SwitchConfiguration(ConfigurationsComboBox.Text);
            }
        }

        private void OnConfigurationsComboBoxDropDown(object sender, EventArgs e)
        {
            // The Configuration ComboBox in the Command Toolstrip needs to expand it's drop-down width with the length of the Configuration name
            // Walks the list finding the Configuration with the longest name, measure string for ComboBox item and then set DropDownWidth
            var configurationName = string.Empty;
            var configurationMaxLengthName = string.Empty;
            // The strictly-greater comparison keeps the first of equally long names. For example,
            // with items "A", "Long name" and "Mid", the result is "Long name". With no items, the
            // name stays empty.
            foreach (var item in ConfigurationsComboBox.Items)
            {
                // GetItemText gives the text the combo box actually displays for each item, so the
                // measured name matches what the user sees.
                configurationName = ConfigurationsComboBox.ComboBox.GetItemText(item);
                if (configurationName.Length > configurationMaxLengthName.Length)
                {
                    configurationMaxLengthName = configurationName;
                }
            }

            // The text is measured in pixels with the combo box's own font, so character count
            // decides only which name is measured, not the final width.
            var textSize = TextRenderer.MeasureText(configurationMaxLengthName, ConfigurationsComboBox.Font);

            // The drop-down never becomes narrower than the combo box. For a 120-pixel box, a
            // 200-pixel name gives 200, and an 80-pixel name gives 120.
            ConfigurationsComboBox.DropDownWidth = Math.Max(
                ConfigurationsComboBox.Width,
                textSize.Width);
        }

        #endregion

        #region Display Commands

        /// <summary>
        /// The method is virtual, so a derived form can replace the X-ray behaviour. The cursor is
        /// refreshed after the toggle so it reflects the new view state.
        /// </summary>
        protected virtual void OnXrayViewClick(object sender, EventArgs e)
        {
            
            m_EventBinder.ToggleXRayView();
            RefreshStateCursor();
        }

        private void OnLineDrawingViewClick(object sender, EventArgs e)
        {
            
            // As with X-ray, the cursor is refreshed only after the view mode has changed.
            m_EventBinder.ToggleLineDrawingView();
            RefreshStateCursor();
        }

        private void OnLineDrawingSettingPaletteClick(object sender, EventArgs e)
        {
            ToggleLineDrawingPalette();
        }

        private void DisplayFrameCommandButton_Click(object sender, EventArgs e)
        {
            HandlePaletteVisibilityMenuItemClick(DisplayFrameCommandButton, m_DisplayFramePalette);
        }


        /// <summary>
        /// The menu item's Checked value at the moment the handler runs decides the action. When it
        /// is checked, the palette is shown with this form as its owner, so it stays above the
        /// form. Otherwise the palette is hidden and focus returns to the form. View buttons are
        /// refreshed in both cases.
        /// </summary>
        private void HandlePaletteVisibilityMenuItemClick(ToolStripMenuItem menuItem, Form palette)
        {
            if (menuItem.Checked)
            {
                palette.Show(this);
            }
            else
            {
                palette.Hide();
                Focus();
            }

            RefreshViewButtons();
        }

        /// <summary>
        /// The explorer handlers below only bring an already created control forward in the dock
        /// container. None of them creates a control.
        /// </summary>
        private void PartsManagerCommandButton_Click(object sender, EventArgs e)
        {
            MainDockContainer.ShowControl(m_PartsTreeExplorer);
        }

        private void ViewerTreeExplorerCommandButtonClicked(object sender, EventArgs e)
        {
            MainDockContainer.ShowControl(m_ViewerTreeExplorer);
        }

        private void CalloutsExplorerCommandButton_Click(object sender, EventArgs e)
        {
            MainDockContainer.ShowControl(m_CalloutExplorer);
        }

        private void LinksMenuItemOnClick(object sender, EventArgs e)
        {
            MainDockContainer.ShowControl(m_LinksExplorer);
        }

        private void FlowsMenuItemOnClick(object sender, EventArgs e)
        {
            // Unlike the other explorers, the flow explorer reveals itself, using the dock
            // container it received in the constructor.
            m_FlowsExplorer.Reveal();
        }

        private void TasksCommandButton_Click(object sender, EventArgs e)
        {
            MainDockContainer.ShowControl(m_TaskExplorer);
        }

        private void OnTaskStoryboardMenuClick(object sender, EventArgs e)
        {
            MainDockContainer.ShowControl(m_TaskStoryBoardPanel);
        }

        private void AnimationExplorerCommandButton_Click(object sender, EventArgs e)
        {
            MainDockContainer.ShowControl(m_AnimationExplorer);
        }

        private void AnimationTimelineCommandButton_Click(object sender, EventArgs e)
        {
            MainDockContainer.ShowControl(m_AnimationTimeline);
        }

        private void SnapshotExplorerCommandButton_Click(object sender, EventArgs e)
        {
            
            // The snapshot explorer is docked only on first use, through DockControls with the
            // links explorer and DockStyle.Fill as arguments. Later clicks skip this and only show
            // it.
            if(!MainDockContainer.ContainsControl(m_SnapshotExplorer))
            {
                MainDockContainer.DockControls(
                    new Control[] { m_SnapshotExplorer }, m_SnapshotExplorer, m_LinksExplorer, DockStyle.Fill);
            }

            MainDockContainer.ShowControl(m_SnapshotExplorer);
        }

        private void LabelEditorToolStripButton_Click(object sender, EventArgs e)
        {
            m_EventBinder.ShowLabelsEditor();
        }

        private void LabelEditorCommandButton_Click(object sender, EventArgs e)
        {
            m_EventBinder.ShowLabelsEditor();
        }

        private void ViewerSettingsCommandButtonClick(object sender, EventArgs e)
        {
            // Unlike HandlePaletteVisibilityMenuItemClick, this handler sets Checked itself. The
            // current check mark decides whether the window is hidden or shown with this form as
            // owner.
            if (viewerSettingsToolStripMenuItem.Checked)
            {
                m_MobilizerTemplateExplorer.Hide();
                viewerSettingsToolStripMenuItem.Checked = false;
            }
            else
            {
                m_MobilizerTemplateExplorer.Show(this);
                viewerSettingsToolStripMenuItem.Checked = true;
            }
        }

        /// <summary>
        /// Exposes the task UI manager as read-only. The Tasks menu and task commands in this form
        /// use the same instance.
        /// </summary>
        public ITaskUIManager TaskUIManager
        {
            get { return m_TaskUIManager; }
        }

        #endregion

        #region Animation Event Handlers

        private void AnimationMenuItemOpening(object sender, EventArgs e)
        {
            // The menu is rebuilt every time it opens, so its items reflect the current animation,
            // selection and player state.
            ResetAnimationMenu();
        }

        private void ResetAnimationMenu()
        {
            // Both flags start true only when an animation manager with an engine exists.
            // isStartingViewDuplicated keeps that value, and hasKeyFrameDictionary is narrowed
            // below.
            bool hasKeyFrameDictionary = (m_AnimationManager != null && m_AnimationManager.Engine != null);
            bool isStartingViewDuplicated = (m_AnimationManager != null && m_AnimationManager.Engine != null);

            // hasKeyFrameDictionary stays true only when the engine has a current keyframe
            // dictionary and that dictionary's ID is registered in the manager's
            // KeyFrameDictionaries.
            if (hasKeyFrameDictionary && m_AnimationManager.Engine.CurrentKeyFrameDictionary == null)
            {
                hasKeyFrameDictionary = false;
            }
            else if(hasKeyFrameDictionary)
            {
                hasKeyFrameDictionary = m_AnimationManager.KeyFrameDictionaries.ContainsKey(m_AnimationManager.Engine.CurrentKeyFrameDictionary.ID);
            }

            // Creating an animation needs only a manager with an engine, not a current animation.
            CreateAnimationMenuItem.Enabled = isStartingViewDuplicated;

            // The chained assignment gives duplicate, reverse, delete and export one shared value.
            // The player-state switch below may then turn them off again.
            CreateDuplicateAnimationMenuItem.Enabled = 
                CreateReverseAnimationMenuItem.Enabled = 
                DeleteAnimationMenuItem.Enabled = 
                ExportAnimationMenuItem.Enabled = hasKeyFrameDictionary;

            if (hasKeyFrameDictionary)
            {
                // Capturing the view requires at least one selected time span on the timeline.
                ViewCaptureWorkSpaceItem.Enabled =
                    m_AnimationManager.SelectedTimeSpans.Count > 0;

                // Showing a keyframe and capturing everything both require exactly one selected
                // keyframe in the animation explorer.
                ShowAnimationKeyFrameItem.Enabled = 
                    AllCaptureWorkSpaceItem.Enabled = 
                    m_AnimationExplorer.IsSingleKeyFrameSelected();

                IKnowledgeObjectContext context = m_Host.Context;
                // When the host has no context, the part position and visibility items keep
                // whatever Enabled values they had before. Otherwise they need at least one
                // selected node and one selected time span.
                if (context != null)
                {
                    PartPositionCaptureWorkSpaceItem.Enabled =
                        PartVisibilityCaptureWorkSpaceItem.Enabled =
                        context.SelectedNodesIDList().Count != 0 && 
                        m_AnimationManager.SelectedTimeSpans.Count > 0;
                }

                // The parent capture item is evaluated after its children and is enabled when any
                // of the four is enabled.
                CaptureWorkspaceInKeyFrameItem.Enabled =
                        PartVisibilityCaptureWorkSpaceItem.Enabled ||
                        PartPositionCaptureWorkSpaceItem.Enabled ||
                        ViewCaptureWorkSpaceItem.Enabled ||
                        AllCaptureWorkSpaceItem.Enabled;

                // Capturing visible callouts also needs at least one callout selected in the
                // callout explorer.
                SelectedCalloutsVisibleCaptureWorkSpaceItem.Enabled = CaptureWorkspaceInKeyFrameItem.Enabled &&
                                                                      m_CalloutExplorer.GetSelectedCallouts().Count > 0;

                // The player state overrides the earlier choices. Opening disables all three
                // transport items. Paused enables Play and Stop. Playing enables Pause and Stop.
                // Both Paused and Playing also disable the editing and capture items, including
                // CreateTaskFromAnimation. Stopped enables only Play and leaves the editing items
                // as computed above.
                switch (m_AnimationManager.Player.CurrentState)
                {
                    case PlayerState.Opening:
                        PauseAnimationMenuItem.Enabled = false;
                        PlayAnimationMenuItem.Enabled = false;
                        StopAnimationMenuItem.Enabled = false;
                        break;
                    case PlayerState.Paused:
                        PauseAnimationMenuItem.Enabled = false;
                        PlayAnimationMenuItem.Enabled = true;
                        StopAnimationMenuItem.Enabled = true;
                        CreateDuplicateAnimationMenuItem.Enabled =
                            CreateReverseAnimationMenuItem.Enabled =
                            DeleteAnimationMenuItem.Enabled =
                            CreateAnimationMenuItem.Enabled =
                            CreateTaskFromAnimation.Enabled =
                            ShowAnimationKeyFrameItem.Enabled =
                            CaptureWorkspaceInKeyFrameItem.Enabled =
                            ExportAnimationMenuItem.Enabled =
                            false;
                        break;
                    case PlayerState.Playing:
                        PauseAnimationMenuItem.Enabled = true;
                        PlayAnimationMenuItem.Enabled = false;
                        StopAnimationMenuItem.Enabled = true;
                        CreateDuplicateAnimationMenuItem.Enabled =
                            CreateReverseAnimationMenuItem.Enabled =
                            DeleteAnimationMenuItem.Enabled =
                            CreateAnimationMenuItem.Enabled =
                            ShowAnimationKeyFrameItem.Enabled =
                            CaptureWorkspaceInKeyFrameItem.Enabled =
                            CreateTaskFromAnimation.Enabled =
                            ExportAnimationMenuItem.Enabled =
                            false;
                        break;
                    case PlayerState.Stopped:
                        PauseAnimationMenuItem.Enabled = false;
                        PlayAnimationMenuItem.Enabled = true;
                        StopAnimationMenuItem.Enabled = false;
                        break;
                    default:
                        // Any player state not listed above throws, so a new state value requires
                        // a matching case here.
                        throw new ApplicationException("Unrecongized animation player state");
                }
            }
            else
            {
                // Without a current registered animation, transport, keyframe display and the
                // capture parent are disabled. The individual capture child items are left
                // unchanged.
                PauseAnimationMenuItem.Enabled = false;
                StopAnimationMenuItem.Enabled = false;
                PlayAnimationMenuItem.Enabled = false;
                ShowAnimationKeyFrameItem.Enabled = false;
                CaptureWorkspaceInKeyFrameItem.Enabled = false;
            }

            // Visibility is decided separately from Enabled. The export item and its separator
            // appear only when an animation manager exists and reports that it can export AVI.
            ExportAnimationMenuItem.Visible = 
                toolStripSeparator25.Visible = 
                m_AnimationManager != null && m_AnimationManager.CanExportAvi;
        }

        #endregion

        #region Task Event Handlers

        private void OnTasksMenuItemDropDownOpening(object sender, EventArgs e)
        {
            // The whole menu depends on m_TaskUIManager, so a null manager fails here before any
            // item is touched.
            Precondition.ObjectNotNull(m_TaskUIManager, "m_TaskUIManager");
            m_CreateTaskItem.Enabled = m_TaskUIManager.ShouldAllowCreateTask;
            CreateTaskFromAnimation.Enabled = m_TaskUIManager.ShouldAllowCreateTaskFromAnimation;
            // Previewing a task is enabled by the same rule as deleting one.
            m_PreviewTaskMenuItem.Enabled = m_DeleteTaskItem.Enabled = m_TaskUIManager.ShouldAllowDeleteTask;
            m_AddInteractionStepItem.Enabled = m_AddMultipleChoiceItem.Enabled = m_AddShortAnswerItem.Enabled = m_TaskUIManager.ShouldAllowAddStep;
            // Each line both sets a child item's Enabled and ORs that value into the flag, so the
            // Start State parent is enabled when any child is enabled. Because |= on bool does not
            // short-circuit, every right-hand side still runs, including both
            // PrepareTaskStepStateCaptureMenu calls.
            bool isStartStateMutuallyExclusive = false;
            isStartStateMutuallyExclusive |= m_StartStateShowItem.Enabled = m_TaskUIManager.ShouldAllowShowStartState;
            isStartStateMutuallyExclusive |= m_StartStateCaptureAllItem.Enabled = m_TaskUIManager.SelectedTaskItemsCount == 1 && m_TaskUIManager.ShouldAllowManipulateStepStates;
            // PrepareTaskStepStateCaptureMenu receives the menu item itself and returns the value
            // used as its Enabled state.
            isStartStateMutuallyExclusive |= m_StartStateCaptureWorkspaceItem.Enabled = m_TaskUIManager.PrepareTaskStepStateCaptureMenu(CaptureOptionMenuItems.CaptureTarget.Workspace, m_StartStateCaptureWorkspaceItem);
            isStartStateMutuallyExclusive |= m_StartStateCaptureBinsItem.Enabled = m_TaskUIManager.PrepareTaskStepStateCaptureMenu(CaptureOptionMenuItems.CaptureTarget.PartsBins, m_StartStateCaptureBinsItem);
            // Setting a start animation requires exactly one selected task item and a continuous
            // selection in the host context.
            isStartStateMutuallyExclusive |= m_StartStateSetStartAnimationItem.Enabled = m_TaskUIManager.SelectedTaskItemsCount == 1 &&
                TransitionAnimationCreator.IsCurrentSelectionContinuous(m_Host.Context);
            isStartStateMutuallyExclusive |= m_StartStateClearAllItem.Enabled = m_TaskUIManager.ShouldAllowClearStartState;
            m_StartStateItem.Enabled = isStartStateMutuallyExclusive;

            bool isEndStateMutuallyExclusive = false;
            isEndStateMutuallyExclusive |= m_EndStateSetSuccessAnimationItem.Enabled = m_TaskUIManager.SelectedTaskItemsCount == 1 &&
                                           TransitionAnimationCreator.IsCurrentSelectionContinuous(m_Host.Context);
            // The show and capture-all items share one value through the chained assignment. The
            // End State parent is enabled when either this value or the success animation item is
            // true.
            isEndStateMutuallyExclusive |= m_EndStateShowItem.Enabled = m_EndStateCaptureAllItem.Enabled = m_TaskUIManager.ShouldAllowManipulateStepStates &&
                                                                     m_TaskUIManager.SelectedTaskItemsCount == 1;
            m_EndStateItem.Enabled = isEndStateMutuallyExclusive;

            m_EditQuestionItem.Enabled = m_TaskUIManager.ShouldAllowEditQuestion;

            // The tolerance items are configured entirely by the task UI manager. Their Enabled
            // state is not set in this method.
            m_TaskUIManager.PrepareConstraintToleranceMenu(m_SpecifyToleranceItem, RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus.ConstraintToleranceMenuItems.ConstraintToleranceMenuType.Specification);
            m_TaskUIManager.PrepareConstraintToleranceMenu(m_ShowHideToleranceItem, RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus.ConstraintToleranceMenuItems.ConstraintToleranceMenuType.ShowHide);

            m_StepPropertiesItem.Enabled = m_TaskUIManager.ShouldAllowEditStepActions;
            m_DeleteStepItem.Enabled = m_TaskUIManager.ShouldAllowDeleteStep;
            m_CreateDuplicateTaskItem.Enabled = m_TaskUIManager.ShouldAllowCreateDuplicateTask;
            m_CombineTasksItem.Enabled = m_TaskUIManager.ShouldAllowCombineTasks;
            // Editing a step needs at least one selected task item, however many are selected.
            m_EditStepMenuItem.Enabled = m_TaskUIManager.SelectedTaskItemsCount > 0;
        }

        private void OnCreateTaskItemClick(object sender, EventArgs e)
        {
            // Creation runs before the task explorer is activated. The handlers below activate the
            // explorer first and then act.
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            m_EventBinder.CreateTask(m_TaskUIManager);
            ActivateTaskExplorer();
        }

        private void OnDeleteTaskItemClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.DeleteSelectedTask(m_TaskUIManager);
        }

        private void OnAddInteractionStepItemClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.AddNewInteractionStep(m_TaskUIManager);
        }

        private void OnAddMultipleChoiceItemClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.AddNewQuestionStep(m_TaskUIManager, QuestionType.MultipleChoice);
        }

        private void OnAddShortAnswerItemClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.AddNewQuestionStep(m_TaskUIManager, QuestionType.ShortAnswer);
        }

        private void OnDeleteStepItemClick(object sender, EventArgs e)
        {
            Precondition.ObjectNotNull(m_EventBinder, "m_EventBinder");
            ActivateTaskExplorer();
            m_EventBinder.DeleteSelectedTaskStep(m_TaskUIManager);
        }

        #endregion

        #region Animation Event Handlers

        private void OnAnimationPauseClick(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_EventHubKey, "m_EventHubKey");
            Invariant.ObjectNotNull(m_EventBinder, "m-EventBinder");

            // The animation manager is passed to the binder as it is. Only the event hub key and
            // the binder are checked here.
            m_EventBinder.PauseAnimation(m_AnimationManager);
        }

        private void OnAnimationStopClick(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_EventHubKey, "m_EventHubKey");
            Invariant.ObjectNotNull(m_EventBinder, "m-EventBinder");

            m_EventBinder.StopAnimation(m_AnimationManager);
        }

        private void OnAnimationShowKeyFrameClick(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_EventBinder, "m_EventBinder");
            Invariant.ObjectNotNull(m_AnimationManager, "m_AnimationManager");
            Invariant.ObjectNotNull(m_AnimationExplorer, "m_AnimationExplorer");

            // The selected keyframe index comes from the animation explorer, and the call runs
            // through ExecuteWhileRetainingTimelineFocus.
            ExecuteWhileRetainingTimelineFocus(() =>
                m_EventBinder.ShowAnimationKeyFrame(m_AnimationManager, m_AnimationExplorer.GetSelectedKeyframeIndex()));
        }

        private void OnAnimationPlayClick(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_EventHubKey, "m_EventHubKey");
            Invariant.ObjectNotNull(m_EventBinder, "m-EventBinder");

            m_EventBinder.PlayAnimation(m_AnimationManager);
        }

        private void OnAnimationCreateClick(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_EventHubKey, "m_EventHubKey");

            // Animation creation is published as a CreateAnimation event on the EventHub with
            // DefaultAnimationName, rather than being called on the binder. The event's
            // subscribers do the work.
            EventHub.Events[typeof(CreateAnimation)].Invoke(
                this,
                new CreateAnimation.Arguments(
                    new CreateAnimation.Arguments.Values(
                        DefaultAnimationName)));
        }

        private void OnAnimationDuplicateCreateClick(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_AnimationManager, "m_AnimationManager");

            // The ID is read from the engine's current keyframe dictionary. ResetAnimationMenu
            // enables the duplicate item only when such a dictionary exists and is registered, and
            // never while playing or paused.
            string duplicateID = m_AnimationManager.Engine.CurrentKeyFrameDictionary.ID;

            EventHub.Events[typeof(DuplicateAnimation)].Invoke(
                this,
                new DuplicateAnimation.Arguments(
                    new DuplicateAnimation.Arguments.Values(
                        duplicateID)));
        }

        private void OnCaptureWorkspaceInKeyFrameFrameClick(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_AnimationManager, "m_AnimationManager");

            // Updates every part of the workspace state in the current keyframe through the
            // binder, while keeping timeline focus.
            ExecuteWhileRetainingTimelineFocus(
                () => m_EventBinder.UpdateWorkSpaceFromKeyFrame(m_AnimationManager));
        }

        private void OnPartVisibilityCaptureWorkspaceInKeyFrameClick(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_AnimationManager, "m_AnimationManager");
            Invariant.ObjectNotNull(m_AnimationExplorer, "m_AnimationExplorer");

            ExecuteWhileRetainingTimelineFocus(
                () =>
                {
                    // The selected keyframes are identified by their TimeSpan positions on the
                    // timeline.
                    List<TimeSpan> keyFramesToUpdate = m_AnimationExplorer.SelectedKeyFrames;
                    
                    // Animation Timeline Updates will now happen as a single "undo-able" global update after this handler yields a return
                    EventHub eventHub = EventHub;
                    // SuspendHandling is raised before the engine update and ResumeHandling after
                    // it, so handlers see the update as one change.
                    eventHub.Events[typeof(SuspendHandling)].Invoke(this, null);

                    m_AnimationManager.Engine.UpdateKeyFramePartsVisibility(keyFramesToUpdate);

                    eventHub.Events[typeof(ResumeHandling)].Invoke(this, null);
                });
        }

        private void OnVisibleCalloutsCaptureWorkspaceInKeyFrameClick(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_AnimationManager, "m_AnimationManager");
            Invariant.ObjectNotNull(m_AnimationExplorer, "m_AnimationExplorer");

            ExecuteWhileRetainingTimelineFocus(
                () =>
                {
                    // Uses the same suspend, update and resume order as the part visibility
                    // capture, applied to visible callouts in the selected keyframes.
                    List<TimeSpan> keyFramesToUpdate = m_AnimationExplorer.SelectedKeyFrames;

                    // Animation Timeline Updates will now happen as a single "undo-able" global update after this handler yields a return
                    EventHub eventHub = EventHub;
                    eventHub.Events[typeof(SuspendHandling)].Invoke(this, null);

                    m_AnimationManager.Engine.UpdateVisibleCallouts(keyFramesToUpdate);

                    eventHub.Events[typeof(ResumeHandling)].Invoke(this, null);
                });
        }

        private void OnFlowVisibilitiesCaptureWorkspaceInKeyFrameClick(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_AnimationManager, "m_AnimationManager");
            Invariant.ObjectNotNull(m_AnimationExplorer, "m_AnimationExplorer");

            ExecuteWhileRetainingTimelineFocus(
                () =>
                {
                    List<TimeSpan> keyFramesToUpdate = m_AnimationExplorer.SelectedKeyFrames;
                    
                    // Animation Timeline Updates will now happen as a single "undo-able" global update
                    EventHub.Events[typeof(SuspendHandling)].Invoke(this, null);
                    // The finally block raises ResumeHandling even when the flow state update
                    // throws, so event handling is not left suspended.
                    try
                    {
                        m_AnimationManager.Engine.UpdateKeyFrameFlowStateReferences(keyFramesToUpdate);
                    }
                    finally
                    {
                        EventHub.Events[typeof(ResumeHandling)].Invoke(this, null);
                    }
                });
        }
        #endregion
    }
}
