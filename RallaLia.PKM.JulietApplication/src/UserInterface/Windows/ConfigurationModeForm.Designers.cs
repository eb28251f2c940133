using System.ComponentModel;
using System.Windows.Forms;
using RallaLia.PKM.UserInterface.Docking.Toolbar;

namespace RallaLia.PKM.JulietApplication.UserInterface.Windows
{
    partial class ConfigurationModeForm : MainFormBase
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_WorkspaceToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.ConfigurationMainMenu = new System.Windows.Forms.MenuStrip();
            this.configurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.BackgroundButton = new System.Windows.Forms.ToolStripMenuItem();
            this.BackgroundColorPicker = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.SetStartSnapshotCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.viewerSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PreviewConfigurationCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.SwitchConfigurationCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.ConfigurationManagerCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.RefreshStartupStateCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.SetPartLoadingOrderCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveAsImageCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.ExportToCommandBar = new System.Windows.Forms.ToolStripMenuItem();
            this.ExportToLowerResolutionCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.ExportDKOCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.PropertiesCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LineDrawingViewStateButton = new System.Windows.Forms.ToolStripMenuItem();
            this.XrayViewStateButton = new System.Windows.Forms.ToolStripMenuItem();
            this.DisplayFrameCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.LineDrawingSettingCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.panelsToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.AnimationExplorerCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.AnimationTimelineCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.PartsManagerCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.viwerTreeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CalloutsExplorerCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.SnapshotsCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.TasksCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.taskStoryboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LinksMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FlowsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.EditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.LabelEditorCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.GoToModelPreparationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AnimationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CreateAnimationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CreateDuplicateAnimationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CreateReverseAnimationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DeleteAnimationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator26 = new System.Windows.Forms.ToolStripSeparator();
            this.ShowAnimationKeyFrameItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CaptureWorkspaceInKeyFrameItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AllCaptureWorkSpaceItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ViewCaptureWorkSpaceItem = new System.Windows.Forms.ToolStripMenuItem();
            this.WorkspaceCaptureSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.PartPositionCaptureWorkSpaceItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PartVisibilityCaptureWorkSpaceItem = new System.Windows.Forms.ToolStripMenuItem();
            this.WorkspaceCaptureSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.SelectedCalloutsVisibleCaptureWorkSpaceItem = new System.Windows.Forms.ToolStripMenuItem();
            this.WorkspaceCaptureSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.FlowVisibilitiesCaptureWorkSpaceItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator24 = new System.Windows.Forms.ToolStripSeparator();
            this.PlayAnimationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PauseAnimationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.StopAnimationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator25 = new System.Windows.Forms.ToolStripSeparator();
            this.ExportAnimationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_TasksMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CreateTaskItem = new System.Windows.Forms.ToolStripMenuItem();
            this.CreateTaskFromAnimation = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CreateDuplicateTaskItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_CombineTasksItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_DeleteTaskItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_TaskSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_AddInteractionStepItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AddMultipleChoiceItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_AddShortAnswerItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_TaskSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_EditStepMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_EndStateCaptureAllItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_EndStateSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_StartStateItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_StartStateShowItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_StartStateSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_StartStateCaptureAllItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_StartStateCaptureWorkspaceItem = new RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus.CaptureOptionMenuItems();
            this.m_StartStateCaptureBinsItem = new RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus.CaptureOptionMenuItems();
            this.m_StartStateSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_StartStateSetStartAnimationItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_StartStateSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.m_StartStateClearAllItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_EndStateItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_EndStateShowItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_EndStateSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_EndStateSetSuccessAnimationItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_TaskSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.m_EditQuestionItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_TaskSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.m_SpecifyToleranceItem = new RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus.ConstraintToleranceMenuItems();
            this.m_ShowHideToleranceItem = new RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StoryBoard.ContextMenus.ConstraintToleranceMenuItems();
            this.m_TaskSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.m_StepPropertiesItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_TaskSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.m_DeleteStepItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_TaskSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.m_PreviewTaskMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PublishCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.PublishHTMLCommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.PublishToScorm12CommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.PublishToScorm2004CommandButton = new System.Windows.Forms.ToolStripMenuItem();
            this.m_UpSellLink = new RallaLia.PKM.JulietApplication.UserInterface.Components.ProUpsellLinkMenuControl();
            this.m_TopToolStripPanel = new System.Windows.Forms.ToolStripPanel();
            this.ConfigurationToolStrip = new RallaLia.PKM.UserInterface.Docking.Toolbar.DockableToolStrip();
            this.BackgroundToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.BackgroundColorPickerToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.SetStartupSnapshotToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.PreviewToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.ConfigurationsComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.ConfigurationManagerToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.ConfigurationViewToolstrip = new RallaLia.PKM.UserInterface.Docking.Toolbar.DockableToolStrip();
            this.LineDrawingViewToolstripButton = new System.Windows.Forms.ToolStripButton();
            this.XrayViewToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.m_WorkspaceContextMenuStrip = new RallaLia.Extensibility.Producer.UserInterfaces.ExtensibleContextMenuStrip(this.components);
            this.m_WorkspaceLineDrawingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_WorkspaceShowCalloutsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_WorkspaceHideCalloutsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AnimationToolStrip = new RallaLia.PKM.UserInterface.Docking.Toolbar.DockableToolStrip();
            this.PlayToolStripButton = new RallaLia.PKM.Animation.UserInterface.Buttons.PlayButton();
            this.PauseToolStripButton = new RallaLia.PKM.Animation.UserInterface.Buttons.PauseButton();
            this.StopToolStripButton = new RallaLia.PKM.Animation.UserInterface.Buttons.StopButton();
            this.ResetToStartupSnapshotToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.ConfigurationFileToolStrip = new RallaLia.PKM.UserInterface.Docking.Toolbar.DockableToolStrip();
            this.CalloutsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
            this.LineShapeToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.BorderLineShapeToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.LineArrowShapeToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.RectangleShapeToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.EllipseShapeToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.BlockArrowShapeToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.AnnotationToolStrip = new RallaLia.PKM.UserInterface.Docking.Toolbar.DockableToolStrip();
            this.PenDrawingToolStrip = new RallaLia.PKM.UserInterface.Docking.Toolbar.DockableToolStrip();
            this.DrawingPenColorToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.PenToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.EraserToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.ClearToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.ConfigurationEditToolStrip = new RallaLia.PKM.UserInterface.Docking.Toolbar.DockableToolStrip();
            this.PartsExplosionToolStripDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.LabelEditorToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.m_ShapeFormattingToolStrip = new RallaLia.PKM.JulietApplication.UserInterface.Components.ShapeFormattingToolStrip();
            this.m_FlowToolStrip = new RallaLia.PKM.JulietApplication.UserInterface.Components.Flows.FlowToolStrip();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.TopToolStripPanel.SuspendLayout();
            this.LeftToolStripPanel.SuspendLayout();
            this.ConfigurationMainMenu.SuspendLayout();
            this.ConfigurationToolStrip.SuspendLayout();
            this.ConfigurationViewToolstrip.SuspendLayout();
            this.m_WorkspaceContextMenuStrip.SuspendLayout();
            this.AnimationToolStrip.SuspendLayout();
            this.ConfigurationFileToolStrip.SuspendLayout();
            this.AnnotationToolStrip.SuspendLayout();
            this.PenDrawingToolStrip.SuspendLayout();
            this.ConfigurationEditToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // MainDockContainer
            // 
            this.MainDockContainer.Location = new System.Drawing.Point(24, 98);
            this.MainDockContainer.Size = new System.Drawing.Size(819, 466);
            this.MainDockContainer.DockableControlSelected += new System.Windows.Forms.ControlEventHandler(this.OnDockableControlSelected);
            // 
            // TopToolStripPanel
            // 
            this.TopToolStripPanel.Controls.Add(this.ConfigurationToolStrip);
            this.TopToolStripPanel.Controls.Add(this.AnimationToolStrip);
            this.TopToolStripPanel.Controls.Add(this.ConfigurationViewToolstrip);
            this.TopToolStripPanel.Controls.Add(this.ConfigurationEditToolStrip);
            this.TopToolStripPanel.Controls.Add(this.ConfigurationFileToolStrip);
            this.TopToolStripPanel.Controls.Add(this.ConfigurationMainMenu);
            this.TopToolStripPanel.Controls.Add(this.m_ShapeFormattingToolStrip);
            this.TopToolStripPanel.Size = new System.Drawing.Size(843, 98);
            ToolStripDockingDesigner.SetSupportToolbarDocking(this.TopToolStripPanel, true);
            this.TopToolStripPanel.Controls.SetChildIndex(this.m_ShapeFormattingToolStrip, 0);
            this.TopToolStripPanel.Controls.SetChildIndex(this.ConfigurationMainMenu, 0);
            this.TopToolStripPanel.Controls.SetChildIndex(this.ConfigurationFileToolStrip, 0);
            this.TopToolStripPanel.Controls.SetChildIndex(this.ConfigurationEditToolStrip, 0);
            this.TopToolStripPanel.Controls.SetChildIndex(this.ConfigurationViewToolstrip, 0);
            this.TopToolStripPanel.Controls.SetChildIndex(this.AnimationToolStrip, 0);
            this.TopToolStripPanel.Controls.SetChildIndex(this.ConfigurationToolStrip, 0);
            // 
            // LeftToolStripPanel
            // 
            this.LeftToolStripPanel.Controls.Add(this.AnnotationToolStrip);
            this.LeftToolStripPanel.Controls.Add(this.PenDrawingToolStrip);
            this.LeftToolStripPanel.Controls.Add(this.m_FlowToolStrip);
            this.LeftToolStripPanel.Location = new System.Drawing.Point(0, 98);
            this.LeftToolStripPanel.Size = new System.Drawing.Size(24, 466);
            ToolStripDockingDesigner.SetSupportToolbarDocking(this.LeftToolStripPanel, true);
            this.LeftToolStripPanel.Controls.SetChildIndex(this.m_FlowToolStrip, 0);
            this.LeftToolStripPanel.Controls.SetChildIndex(this.PenDrawingToolStrip, 0);
            this.LeftToolStripPanel.Controls.SetChildIndex(this.AnnotationToolStrip, 0);
            // 
            // RightToolStripPanel
            // 
            this.RightToolStripPanel.Location = new System.Drawing.Point(843, 98);
            this.RightToolStripPanel.Size = new System.Drawing.Size(0, 466);
            ToolStripDockingDesigner.SetSupportToolbarDocking(this.RightToolStripPanel, true);
            // 
            // BottomToolStripPanel
            // 
            ToolStripDockingDesigner.SetSupportToolbarDocking(this.BottomToolStripPanel, false);
            // 
            // m_WorkspaceToolStripSeparator
            // 
            this.m_WorkspaceToolStripSeparator.Name = "m_WorkspaceToolStripSeparator";
            this.m_WorkspaceToolStripSeparator.Size = new System.Drawing.Size(168, 6);
            // 
            // ConfigurationMainMenu
            // 
            this.m_ToolStripLayout.SetCellIndex(this.ConfigurationMainMenu, 1);
            this.ConfigurationMainMenu.Dock = System.Windows.Forms.DockStyle.None;
            this.ConfigurationMainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.configurationToolStripMenuItem,
            this.fileToolStripMenuItem,
            this.viewToolStripMenuItem,
            this.EditToolStripMenuItem,
            this.AnimationToolStripMenuItem,
            this.m_TasksMenuItem,
            this.PublishCommandButton,
            this.m_UpSellLink});
            this.ConfigurationMainMenu.Location = new System.Drawing.Point(0, 74);
            this.ConfigurationMainMenu.Name = "ConfigurationMainMenu";
            this.m_ToolStripLayout.SetRowIndex(this.ConfigurationMainMenu, 1);
            this.ConfigurationMainMenu.Size = new System.Drawing.Size(843, 24);
            this.ConfigurationMainMenu.TabIndex = 0;
            this.m_UpSellLink.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.m_UpSellLink.AutoSize = false;
            this.m_UpSellLink.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.m_UpSellLink.Size = new System.Drawing.Size(208, 20);
            this.m_UpSellLink.Visible = false;
            // 
            // configurationToolStripMenuItem
            // 
            this.configurationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BackgroundButton,
            this.BackgroundColorPicker,
            this.toolStripSeparator1,
            this.SetStartSnapshotCommandButton,
            this.toolStripSeparator2,
            this.viewerSettingsToolStripMenuItem,
            this.PreviewConfigurationCommandButton,
            this.toolStripSeparator3,
            this.SwitchConfigurationCommandButton,
            this.toolStripSeparator4,
            this.ConfigurationManagerCommandButton});
            this.configurationToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.configurationToolStripMenuItem.MergeIndex = 3;
            this.configurationToolStripMenuItem.Name = "configurationToolStripMenuItem";
            this.configurationToolStripMenuItem.Size = new System.Drawing.Size(84, 20);
            this.configurationToolStripMenuItem.Text = "&Configuration";
            // 
            // BackgroundButton
            // 
            this.BackgroundButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Image;
            this.BackgroundButton.Name = "BackgroundButton";
            this.BackgroundButton.Size = new System.Drawing.Size(218, 22);
            this.BackgroundButton.Text = "Select &Background Image...";
            this.BackgroundButton.Click += new System.EventHandler(this.BackgroundButton_Click);
            // 
            // BackgroundColorPicker
            // 
            this.BackgroundColorPicker.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Select_Background_Color;
            this.BackgroundColorPicker.Name = "BackgroundColorPicker";
            this.BackgroundColorPicker.Size = new System.Drawing.Size(218, 22);
            this.BackgroundColorPicker.Text = "Select Back&ground Color...";
            this.BackgroundColorPicker.Click += new System.EventHandler(this.BackgroundColorPicker_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(215, 6);
            // 
            // SetStartSnapshotCommandButton
            // 
            this.SetStartSnapshotCommandButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Startup_Snapshot;
            this.SetStartSnapshotCommandButton.Name = "SetStartSnapshotCommandButton";
            this.SetStartSnapshotCommandButton.Size = new System.Drawing.Size(218, 22);
            this.SetStartSnapshotCommandButton.Text = "&Set Startup Snapshot";
            this.SetStartSnapshotCommandButton.Click += new System.EventHandler(this.SetStartSnapshotCommandButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(215, 6);
            // 
            // viewerSettingsToolStripMenuItem
            // 
            this.viewerSettingsToolStripMenuItem.Name = "viewerSettingsToolStripMenuItem";
            this.viewerSettingsToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
            this.viewerSettingsToolStripMenuItem.Text = "&Viewer Settings";
            this.viewerSettingsToolStripMenuItem.Click += new System.EventHandler(this.ViewerSettingsCommandButtonClick);
            // 
            // PreviewConfigurationCommandButton
            // 
            this.PreviewConfigurationCommandButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Preview;
            this.PreviewConfigurationCommandButton.Name = "PreviewConfigurationCommandButton";
            this.PreviewConfigurationCommandButton.ShortcutKeys = System.Windows.Forms.Keys.F12;
            this.PreviewConfigurationCommandButton.Size = new System.Drawing.Size(218, 22);
            this.PreviewConfigurationCommandButton.Text = "&Preview";
            this.PreviewConfigurationCommandButton.Click += new System.EventHandler(this.PreviewConfigurationCommandButton_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(215, 6);
            // 
            // SwitchConfigurationCommandButton
            // 
            this.SwitchConfigurationCommandButton.Name = "SwitchConfigurationCommandButton";
            this.SwitchConfigurationCommandButton.Size = new System.Drawing.Size(218, 22);
            this.SwitchConfigurationCommandButton.Text = "S&witch Configurations...";
            this.SwitchConfigurationCommandButton.Click += new System.EventHandler(this.SwitchConfigurationToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(215, 6);
            // 
            // ConfigurationManagerCommandButton
            // 
            this.ConfigurationManagerCommandButton.Name = "ConfigurationManagerCommandButton";
            this.ConfigurationManagerCommandButton.Size = new System.Drawing.Size(218, 22);
            this.ConfigurationManagerCommandButton.Text = "&Configuration Manager...";
            this.ConfigurationManagerCommandButton.Click += new System.EventHandler(this.ConfigurationManagerToolStripMenuItem_Click);
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator5,
            this.RefreshStartupStateCommandButton,
            this.toolStripSeparator6,
            this.SetPartLoadingOrderCommandButton,
            this.SaveAsImageCommandButton,
            this.ExportToCommandBar,
            this.toolStripSeparator7,
            this.PropertiesCommandButton});
            this.fileToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "&File";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripSeparator5.MergeIndex = 2;
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(229, 6);
            // 
            // RefreshStartupStateCommandButton
            // 
            this.RefreshStartupStateCommandButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Refresh;
            this.RefreshStartupStateCommandButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.RefreshStartupStateCommandButton.MergeIndex = 3;
            this.RefreshStartupStateCommandButton.Name = "RefreshStartupStateCommandButton";
            this.RefreshStartupStateCommandButton.ShortcutKeys = System.Windows.Forms.Keys.F5;
            this.RefreshStartupStateCommandButton.Size = new System.Drawing.Size(232, 22);
            this.RefreshStartupStateCommandButton.Text = "&Reset to Startup Snapshot";
            this.RefreshStartupStateCommandButton.Click += new System.EventHandler(this.RefreshStartupStateCommandButton_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripSeparator6.MergeIndex = 4;
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(229, 6);
            // 
            // SetPartLoadingOrderCommandButton
            // 
            this.SetPartLoadingOrderCommandButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.SetPartLoadingOrderCommandButton.MergeIndex = 5;
            this.SetPartLoadingOrderCommandButton.Name = "SetPartLoadingOrderCommandButton";
            this.SetPartLoadingOrderCommandButton.Size = new System.Drawing.Size(232, 22);
            this.SetPartLoadingOrderCommandButton.Text = "Set Part &Loading Order...";
            this.SetPartLoadingOrderCommandButton.Click += new System.EventHandler(this.SetPartLoadingOrderCommandButton_Click);
            // 
            // SaveAsImageCommandButton
            // 
            this.SaveAsImageCommandButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.SaveAsImageCommandButton.MergeIndex = 9;
            this.SaveAsImageCommandButton.Name = "SaveAsImageCommandButton";
            this.SaveAsImageCommandButton.Size = new System.Drawing.Size(232, 22);
            this.SaveAsImageCommandButton.Text = "Save as &Image...";
            this.SaveAsImageCommandButton.Click += new System.EventHandler(this.OnSaveAsImageCommandButtonClick);
            // 
            // ExportToCommandBar
            // 
            this.ExportToCommandBar.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ExportToLowerResolutionCommandButton,
            this.ExportDKOCommandButton});
            this.ExportToCommandBar.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.ExportToCommandBar.MergeIndex = 11;
            this.ExportToCommandBar.Name = "ExportToCommandBar";
            this.ExportToCommandBar.Size = new System.Drawing.Size(232, 22);
            this.ExportToCommandBar.Text = "&Export";
            // 
            // ExportToLowerResolutionCommandButton
            // 
            this.ExportToLowerResolutionCommandButton.Name = "ExportToLowerResolutionCommandButton";
            this.ExportToLowerResolutionCommandButton.Size = new System.Drawing.Size(194, 22);
            this.ExportToLowerResolutionCommandButton.Text = "To Lower &Resolution...";
            this.ExportToLowerResolutionCommandButton.Click += new System.EventHandler(this.ExportToLowerResolutionCommandButton_Click);
            // 
            // ExportDKOCommandButton
            // 
            this.ExportDKOCommandButton.Name = "ExportDKOCommandButton";
            this.ExportDKOCommandButton.Size = new System.Drawing.Size(194, 22);
            this.ExportDKOCommandButton.Text = "To &DKO...";
            this.ExportDKOCommandButton.Click += new System.EventHandler(this.ExportDKOCommandButton_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripSeparator7.MergeIndex = 12;
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(229, 6);
            // 
            // PropertiesCommandButton
            // 
            this.PropertiesCommandButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.PropertiesCommandButton.MergeIndex = 13;
            this.PropertiesCommandButton.Name = "PropertiesCommandButton";
            this.PropertiesCommandButton.Size = new System.Drawing.Size(232, 22);
            this.PropertiesCommandButton.Text = "&Properties...";
            this.PropertiesCommandButton.Click += new System.EventHandler(this.OnPropertiesCommandButtonClick);
            // 
            // viewToolStripMenuItem
            // 
            this.viewToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.LineDrawingViewStateButton,
            this.XrayViewStateButton,
            this.DisplayFrameCommandButton,
            this.LineDrawingSettingCommandButton,
            this.panelsToolStripMenuItem1});
            this.viewToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new System.Drawing.Size(41, 20);
            this.viewToolStripMenuItem.Text = "&View";
            // 
            // LineDrawingViewStateButton
            // 
            this.LineDrawingViewStateButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.line_drawing;
            this.LineDrawingViewStateButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.LineDrawingViewStateButton.MergeIndex = 3;
            this.LineDrawingViewStateButton.Name = "LineDrawingViewStateButton";
            this.LineDrawingViewStateButton.Size = new System.Drawing.Size(183, 22);
            this.LineDrawingViewStateButton.Text = "&Line Drawing View";
            this.LineDrawingViewStateButton.Click += new System.EventHandler(this.OnLineDrawingViewClick);
            // 
            // XrayViewStateButton
            // 
            this.XrayViewStateButton.CheckOnClick = true;
            this.XrayViewStateButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.xray_view;
            this.XrayViewStateButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.XrayViewStateButton.MergeIndex = 4;
            this.XrayViewStateButton.Name = "XrayViewStateButton";
            this.XrayViewStateButton.Size = new System.Drawing.Size(183, 22);
            this.XrayViewStateButton.Text = "&X-ray View";
            this.XrayViewStateButton.Click += new System.EventHandler(this.OnXrayViewClick);
            // 
            // DisplayFrameCommandButton
            // 
            this.DisplayFrameCommandButton.CheckOnClick = true;
            this.DisplayFrameCommandButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.DisplayFrameCommandButton.MergeIndex = 11;
            this.DisplayFrameCommandButton.Name = "DisplayFrameCommandButton";
            this.DisplayFrameCommandButton.Size = new System.Drawing.Size(183, 22);
            this.DisplayFrameCommandButton.Text = "&Display Frame";
            this.DisplayFrameCommandButton.Click += new System.EventHandler(this.DisplayFrameCommandButton_Click);
            // 
            // LineDrawingSettingCommandButton
            // 
            this.LineDrawingSettingCommandButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.LineDrawingSettingCommandButton.MergeIndex = 12;
            this.LineDrawingSettingCommandButton.Name = "LineDrawingSettingCommandButton";
            this.LineDrawingSettingCommandButton.Size = new System.Drawing.Size(183, 22);
            this.LineDrawingSettingCommandButton.Text = "Line Dra&wing Setting";
            this.LineDrawingSettingCommandButton.Click += new System.EventHandler(this.OnLineDrawingSettingPaletteClick);
            // 
            // panelsToolStripMenuItem1
            // 
            this.panelsToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AnimationExplorerCommandButton,
            this.AnimationTimelineCommandButton,
            this.PartsManagerCommandButton,
            this.viwerTreeToolStripMenuItem,
            this.CalloutsExplorerCommandButton,
            this.SnapshotsCommandButton,
            this.TasksCommandButton,
            this.taskStoryboardToolStripMenuItem,
            this.LinksMenuItem,
            this.FlowsMenuItem});
            this.panelsToolStripMenuItem1.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.panelsToolStripMenuItem1.Name = "panelsToolStripMenuItem1";
            this.panelsToolStripMenuItem1.Size = new System.Drawing.Size(183, 22);
            this.panelsToolStripMenuItem1.Text = "Pa&nels";
            // 
            // AnimationExplorerCommandButton
            // 
            this.AnimationExplorerCommandButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.AnimationExplorerCommandButton.MergeIndex = 0;
            this.AnimationExplorerCommandButton.Name = "AnimationExplorerCommandButton";
            this.AnimationExplorerCommandButton.Size = new System.Drawing.Size(173, 22);
            this.AnimationExplorerCommandButton.Text = "A&nimations";
            this.AnimationExplorerCommandButton.Click += new System.EventHandler(this.AnimationExplorerCommandButton_Click);
            // 
            // AnimationTimelineCommandButton
            // 
            this.AnimationTimelineCommandButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.AnimationTimelineCommandButton.MergeIndex = 1;
            this.AnimationTimelineCommandButton.Name = "AnimationTimelineCommandButton";
            this.AnimationTimelineCommandButton.Size = new System.Drawing.Size(173, 22);
            this.AnimationTimelineCommandButton.Text = "Ani&mation Timeline";
            this.AnimationTimelineCommandButton.Click += new System.EventHandler(this.AnimationTimelineCommandButton_Click);
            // 
            // PartsManagerCommandButton
            // 
            this.PartsManagerCommandButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.PartsManagerCommandButton.MergeIndex = 2;
            this.PartsManagerCommandButton.Name = "PartsManagerCommandButton";
            this.PartsManagerCommandButton.Size = new System.Drawing.Size(173, 22);
            this.PartsManagerCommandButton.Text = "&Attachments";
            this.PartsManagerCommandButton.Click += new System.EventHandler(this.PartsManagerCommandButton_Click);
            // 
            // viwerTreeToolStripMenuItem
            // 
            this.viwerTreeToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.viwerTreeToolStripMenuItem.MergeIndex = 4;
            this.viwerTreeToolStripMenuItem.Name = "viwerTreeToolStripMenuItem";
            this.viwerTreeToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.viwerTreeToolStripMenuItem.Text = "&Parts";
            this.viwerTreeToolStripMenuItem.Click += new System.EventHandler(this.ViewerTreeExplorerCommandButtonClicked);
            // 
            // CalloutsExplorerCommandButton
            // 
            this.CalloutsExplorerCommandButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.CalloutsExplorerCommandButton.MergeIndex = 3;
            this.CalloutsExplorerCommandButton.Name = "CalloutsExplorerCommandButton";
            this.CalloutsExplorerCommandButton.Size = new System.Drawing.Size(173, 22);
            this.CalloutsExplorerCommandButton.Text = "Call&outs";
            this.CalloutsExplorerCommandButton.Click += new System.EventHandler(this.CalloutsExplorerCommandButton_Click);
            // 
            // SnapshotsCommandButton
            // 
            this.SnapshotsCommandButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.SnapshotsCommandButton.MergeIndex = 7;
            this.SnapshotsCommandButton.Name = "SnapshotsCommandButton";
            this.SnapshotsCommandButton.Size = new System.Drawing.Size(173, 22);
            this.SnapshotsCommandButton.Text = "&Snapshots";
            this.SnapshotsCommandButton.Click += new System.EventHandler(this.SnapshotExplorerCommandButton_Click);
            // 
            // TasksCommandButton
            // 
            this.TasksCommandButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.TasksCommandButton.MergeIndex = 8;
            this.TasksCommandButton.Name = "TasksCommandButton";
            this.TasksCommandButton.Size = new System.Drawing.Size(173, 22);
            this.TasksCommandButton.Text = "&Tasks";
            this.TasksCommandButton.Click += new System.EventHandler(this.TasksCommandButton_Click);
            // 
            // taskStoryboardToolStripMenuItem
            // 
            this.taskStoryboardToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.taskStoryboardToolStripMenuItem.MergeIndex = 9;
            this.taskStoryboardToolStripMenuItem.Name = "taskStoryboardToolStripMenuItem";
            this.taskStoryboardToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.taskStoryboardToolStripMenuItem.Text = "Tas&k Storyboard";
            this.taskStoryboardToolStripMenuItem.Click += new System.EventHandler(this.OnTaskStoryboardMenuClick);
            // 
            // LinksMenuItem
            // 
            this.LinksMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.LinksMenuItem.MergeIndex = 5;
            this.LinksMenuItem.Name = "LinksMenuItem";
            this.LinksMenuItem.Size = new System.Drawing.Size(173, 22);
            this.LinksMenuItem.Text = "Part &Links";
            this.LinksMenuItem.Click += new System.EventHandler(this.LinksMenuItemOnClick);
            // 
            // FlowsMenuItem
            // 
            this.FlowsMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.FlowsMenuItem.MergeIndex = 11;
            this.FlowsMenuItem.Name = "FlowsMenuItem";
            this.FlowsMenuItem.Size = new System.Drawing.Size(173, 22);
            this.FlowsMenuItem.Text = "Flo&ws";
            this.FlowsMenuItem.Click += new System.EventHandler(this.FlowsMenuItemOnClick);
            // 
            // EditToolStripMenuItem
            // 
            this.EditToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.LabelEditorCommandButton,
            this.toolStripSeparator8,
            this.GoToModelPreparationToolStripMenuItem});
            this.EditToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.EditToolStripMenuItem.Name = "EditToolStripMenuItem";
            this.EditToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.EditToolStripMenuItem.Text = "&Edit";
            // 
            // LabelEditorCommandButton
            // 
            this.LabelEditorCommandButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Label_Editor;
            this.LabelEditorCommandButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.LabelEditorCommandButton.MergeIndex = 13;
            this.LabelEditorCommandButton.Name = "LabelEditorCommandButton";
            this.LabelEditorCommandButton.Size = new System.Drawing.Size(177, 22);
            this.LabelEditorCommandButton.Text = "La&bels...";
            this.LabelEditorCommandButton.Click += new System.EventHandler(this.LabelEditorCommandButton_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripSeparator8.MergeIndex = 13;
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(174, 6);
            // 
            // GoToModelPreparationToolStripMenuItem
            // 
            this.GoToModelPreparationToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.GoToModelPreparationToolStripMenuItem.MergeIndex = 22;
            this.GoToModelPreparationToolStripMenuItem.Name = "GoToModelPreparationToolStripMenuItem";
            this.GoToModelPreparationToolStripMenuItem.Size = new System.Drawing.Size(177, 22);
            this.GoToModelPreparationToolStripMenuItem.Text = "Go to &Model Editing";
            this.GoToModelPreparationToolStripMenuItem.Click += new System.EventHandler(this.OnModelModeCommandButtonClick);
            // 
            // AnimationToolStripMenuItem
            // 
            this.AnimationToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CreateAnimationMenuItem,
            this.CreateDuplicateAnimationMenuItem,
            this.CreateReverseAnimationMenuItem,
            this.DeleteAnimationMenuItem,
            this.toolStripSeparator26,
            this.ShowAnimationKeyFrameItem,
            this.CaptureWorkspaceInKeyFrameItem,
            this.toolStripSeparator24,
            this.PlayAnimationMenuItem,
            this.PauseAnimationMenuItem,
            this.StopAnimationMenuItem,
            this.toolStripSeparator25,
            this.ExportAnimationMenuItem});
            this.AnimationToolStripMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.AnimationToolStripMenuItem.MergeIndex = 3;
            this.AnimationToolStripMenuItem.Name = "AnimationToolStripMenuItem";
            this.AnimationToolStripMenuItem.Size = new System.Drawing.Size(66, 20);
            this.AnimationToolStripMenuItem.Text = "&Animation";
            this.AnimationToolStripMenuItem.DropDownOpening += new System.EventHandler(this.AnimationMenuItemOpening);
            // 
            // CreateAnimationMenuItem
            // 
            this.CreateAnimationMenuItem.Name = "CreateAnimationMenuItem";
            this.CreateAnimationMenuItem.Size = new System.Drawing.Size(180, 22);
            this.CreateAnimationMenuItem.Text = "Create &Animation";
            this.CreateAnimationMenuItem.Click += new System.EventHandler(this.OnAnimationCreateClick);
            // 
            // CreateDuplicateAnimationMenuItem
            // 
            this.CreateDuplicateAnimationMenuItem.Name = "CreateDuplicateAnimationMenuItem";
            this.CreateDuplicateAnimationMenuItem.Size = new System.Drawing.Size(180, 22);
            this.CreateDuplicateAnimationMenuItem.Text = "Create &Duplicate";
            this.CreateDuplicateAnimationMenuItem.Click += new System.EventHandler(this.OnAnimationDuplicateCreateClick);
            // 
            // CreateReverseAnimationMenuItem
            // 
            this.CreateReverseAnimationMenuItem.Name = "CreateReverseAnimationMenuItem";
            this.CreateReverseAnimationMenuItem.Size = new System.Drawing.Size(180, 22);
            this.CreateReverseAnimationMenuItem.Text = "Create &Reverse";
            this.CreateReverseAnimationMenuItem.Click += new System.EventHandler(this.OnAnimationReverseCreateClick);
            // 
            // DeleteAnimationMenuItem
            // 
            this.DeleteAnimationMenuItem.Name = "DeleteAnimationMenuItem";
            this.DeleteAnimationMenuItem.Size = new System.Drawing.Size(180, 22);
            this.DeleteAnimationMenuItem.Text = "De&lete Animation";
            this.DeleteAnimationMenuItem.Click += new System.EventHandler(this.OnDeleteAnimationClick);
            // 
            // toolStripSeparator26
            // 
            this.toolStripSeparator26.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripSeparator26.MergeIndex = 12;
            this.toolStripSeparator26.Name = "toolStripSeparator26";
            this.toolStripSeparator26.Size = new System.Drawing.Size(177, 6);
            // 
            // ShowAnimationKeyFrameItem
            // 
            this.ShowAnimationKeyFrameItem.Name = "ShowAnimationKeyFrameItem";
            this.ShowAnimationKeyFrameItem.Size = new System.Drawing.Size(180, 22);
            this.ShowAnimationKeyFrameItem.Text = "&Show Key Frame";
            this.ShowAnimationKeyFrameItem.Click += new System.EventHandler(this.OnAnimationShowKeyFrameClick);
            // 
            // CaptureWorkspaceInKeyFrameItem
            // 
            this.CaptureWorkspaceInKeyFrameItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AllCaptureWorkSpaceItem,
            this.ViewCaptureWorkSpaceItem,
            this.WorkspaceCaptureSeparator1,
            this.PartPositionCaptureWorkSpaceItem,
            this.PartVisibilityCaptureWorkSpaceItem,
            this.WorkspaceCaptureSeparator2,
            this.SelectedCalloutsVisibleCaptureWorkSpaceItem,
            this.WorkspaceCaptureSeparator3,
            this.FlowVisibilitiesCaptureWorkSpaceItem});
            this.CaptureWorkspaceInKeyFrameItem.Name = "CaptureWorkspaceInKeyFrameItem";
            this.CaptureWorkspaceInKeyFrameItem.Size = new System.Drawing.Size(180, 22);
            this.CaptureWorkspaceInKeyFrameItem.Text = "&Capture Workspace";
            // 
            // AllCaptureWorkSpaceItem
            // 
            this.AllCaptureWorkSpaceItem.Name = "AllCaptureWorkSpaceItem";
            this.AllCaptureWorkSpaceItem.Size = new System.Drawing.Size(202, 22);
            this.AllCaptureWorkSpaceItem.Text = "&All";
            this.AllCaptureWorkSpaceItem.Click += new System.EventHandler(this.OnCaptureWorkspaceInKeyFrameFrameClick);
            // 
            // ViewCaptureWorkSpaceItem
            // 
            this.ViewCaptureWorkSpaceItem.Name = "ViewCaptureWorkSpaceItem";
            this.ViewCaptureWorkSpaceItem.Size = new System.Drawing.Size(202, 22);
            this.ViewCaptureWorkSpaceItem.Text = "&View";
            this.ViewCaptureWorkSpaceItem.Click += new System.EventHandler(this.OnViewCaptureWorkspaceInKeyFrameClick);
            // 
            // WorkspaceCaptureSeparator1
            // 
            this.WorkspaceCaptureSeparator1.Name = "WorkspaceCaptureSeparator1";
            this.WorkspaceCaptureSeparator1.Size = new System.Drawing.Size(199, 6);
            // 
            // PartPositionCaptureWorkSpaceItem
            // 
            this.PartPositionCaptureWorkSpaceItem.Name = "PartPositionCaptureWorkSpaceItem";
            this.PartPositionCaptureWorkSpaceItem.Size = new System.Drawing.Size(202, 22);
            this.PartPositionCaptureWorkSpaceItem.Text = "Selected Parts &Position";
            this.PartPositionCaptureWorkSpaceItem.Click += new System.EventHandler(this.OnPartPositionCaptureWorkspaceInKeyFrameClick);
            // 
            // PartVisibilityCaptureWorkSpaceItem
            // 
            this.PartVisibilityCaptureWorkSpaceItem.Name = "PartVisibilityCaptureWorkSpaceItem";
            this.PartVisibilityCaptureWorkSpaceItem.Size = new System.Drawing.Size(202, 22);
            this.PartVisibilityCaptureWorkSpaceItem.Text = "Selected Parts Visi&bility";
            this.PartVisibilityCaptureWorkSpaceItem.Click += new System.EventHandler(this.OnPartVisibilityCaptureWorkspaceInKeyFrameClick);
            // 
            // WorkspaceCaptureSeparator2
            // 
            this.WorkspaceCaptureSeparator2.Name = "WorkspaceCaptureSeparator2";
            this.WorkspaceCaptureSeparator2.Size = new System.Drawing.Size(199, 6);
            // 
            // SelectedCalloutsVisibleCaptureWorkSpaceItem
            // 
            this.SelectedCalloutsVisibleCaptureWorkSpaceItem.Enabled = false;
            this.SelectedCalloutsVisibleCaptureWorkSpaceItem.Name = "SelectedCalloutsVisibleCaptureWorkSpaceItem";
            this.SelectedCalloutsVisibleCaptureWorkSpaceItem.Size = new System.Drawing.Size(202, 22);
            this.SelectedCalloutsVisibleCaptureWorkSpaceItem.Text = "Selected &Callout Visibility";
            this.SelectedCalloutsVisibleCaptureWorkSpaceItem.Click += new System.EventHandler(this.OnVisibleCalloutsCaptureWorkspaceInKeyFrameClick);
            // 
            // WorkspaceCaptureSeparator3
            // 
            this.WorkspaceCaptureSeparator3.Name = "WorkspaceCaptureSeparator3";
            this.WorkspaceCaptureSeparator3.Size = new System.Drawing.Size(199, 6);
            // 
            // FlowVisibilitiesCaptureWorkSpaceItem
            // 
            this.FlowVisibilitiesCaptureWorkSpaceItem.Enabled = false;
            this.FlowVisibilitiesCaptureWorkSpaceItem.Name = "FlowVisibilitiesCaptureWorkSpaceItem";
            this.FlowVisibilitiesCaptureWorkSpaceItem.Size = new System.Drawing.Size(202, 22);
            this.FlowVisibilitiesCaptureWorkSpaceItem.Text = "&Flow Visibilities";
            this.FlowVisibilitiesCaptureWorkSpaceItem.Click += new System.EventHandler(this.OnFlowVisibilitiesCaptureWorkspaceInKeyFrameClick);
            // 
            // toolStripSeparator24
            // 
            this.toolStripSeparator24.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripSeparator24.MergeIndex = 12;
            this.toolStripSeparator24.Name = "toolStripSeparator24";
            this.toolStripSeparator24.Size = new System.Drawing.Size(177, 6);
            // 
            // PlayAnimationMenuItem
            // 
            this.PlayAnimationMenuItem.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Play;
            this.PlayAnimationMenuItem.Name = "PlayAnimationMenuItem";
            this.PlayAnimationMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.PlayAnimationMenuItem.Size = new System.Drawing.Size(180, 22);
            this.PlayAnimationMenuItem.Text = "&Play";
            this.PlayAnimationMenuItem.Click += new System.EventHandler(this.OnAnimationPlayClick);
            // 
            // PauseAnimationMenuItem
            // 
            this.PauseAnimationMenuItem.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Pause;
            this.PauseAnimationMenuItem.Name = "PauseAnimationMenuItem";
            this.PauseAnimationMenuItem.Size = new System.Drawing.Size(180, 22);
            this.PauseAnimationMenuItem.Text = "Pa&use";
            this.PauseAnimationMenuItem.Click += new System.EventHandler(this.OnAnimationPauseClick);
            // 
            // StopAnimationMenuItem
            // 
            this.StopAnimationMenuItem.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Stop;
            this.StopAnimationMenuItem.Name = "StopAnimationMenuItem";
            this.StopAnimationMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P)));
            this.StopAnimationMenuItem.Size = new System.Drawing.Size(180, 22);
            this.StopAnimationMenuItem.Text = "S&top";
            this.StopAnimationMenuItem.Click += new System.EventHandler(this.OnAnimationStopClick);
            // 
            // toolStripSeparator25
            // 
            this.toolStripSeparator25.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.toolStripSeparator25.MergeIndex = 12;
            this.toolStripSeparator25.Name = "toolStripSeparator25";
            this.toolStripSeparator25.Size = new System.Drawing.Size(177, 6);
            // 
            // ExportAnimationMenuItem
            // 
            this.ExportAnimationMenuItem.Name = "ExportAnimationMenuItem";
            this.ExportAnimationMenuItem.Size = new System.Drawing.Size(180, 22);
            this.ExportAnimationMenuItem.Text = "&Export To AVI...";
            this.ExportAnimationMenuItem.Click += new System.EventHandler(this.OnExportAnimationClick);
            // 
            // m_TasksMenuItem
            // 
            this.m_TasksMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_CreateTaskItem,
            this.CreateTaskFromAnimation,
            this.m_CreateDuplicateTaskItem,
            this.m_CombineTasksItem,
            this.m_DeleteTaskItem,
            this.m_TaskSeparator1,
            this.m_AddInteractionStepItem,
            this.m_AddMultipleChoiceItem,
            this.m_AddShortAnswerItem,
            this.m_TaskSeparator2,
            this.m_EditStepMenuItem,
            this.m_TaskSeparator7,
            this.m_PreviewTaskMenuItem});
            this.m_TasksMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_TasksMenuItem.MergeIndex = 4;
            this.m_TasksMenuItem.Name = "m_TasksMenuItem";
            this.m_TasksMenuItem.Size = new System.Drawing.Size(41, 20);
            this.m_TasksMenuItem.Text = "&Task";
            this.m_TasksMenuItem.DropDownOpening += new System.EventHandler(this.OnTasksMenuItemDropDownOpening);
            // 
            // m_CreateTaskItem
            // 
            this.m_CreateTaskItem.Name = "m_CreateTaskItem";
            this.m_CreateTaskItem.Size = new System.Drawing.Size(225, 22);
            this.m_CreateTaskItem.Text = "&Create Task...";
            this.m_CreateTaskItem.Click += new System.EventHandler(this.OnCreateTaskItemClick);
            // 
            // CreateTaskFromAnimation
            // 
            this.CreateTaskFromAnimation.Name = "CreateTaskFromAnimation";
            this.CreateTaskFromAnimation.Size = new System.Drawing.Size(225, 22);
            this.CreateTaskFromAnimation.Text = "&Run Task Wizard...";
            this.CreateTaskFromAnimation.Click += new System.EventHandler(this.OnCreateTaskFromAnimationClicked);
            // 
            // m_CreateDuplicateTaskItem
            // 
            this.m_CreateDuplicateTaskItem.Name = "m_CreateDuplicateTaskItem";
            this.m_CreateDuplicateTaskItem.Size = new System.Drawing.Size(225, 22);
            this.m_CreateDuplicateTaskItem.Text = "Create D&uplicate";
            this.m_CreateDuplicateTaskItem.Click += new System.EventHandler(this.OnCreateDuplicateTaskItemClick);
            // 
            // m_CombineTasksItem
            // 
            this.m_CombineTasksItem.Name = "m_CombineTasksItem";
            this.m_CombineTasksItem.Size = new System.Drawing.Size(225, 22);
            this.m_CombineTasksItem.Text = "C&ombine Tasks...";
            this.m_CombineTasksItem.Click += new System.EventHandler(this.OnCombineTasksItemClicked);
            // 
            // m_DeleteTaskItem
            // 
            this.m_DeleteTaskItem.Name = "m_DeleteTaskItem";
            this.m_DeleteTaskItem.Size = new System.Drawing.Size(225, 22);
            this.m_DeleteTaskItem.Text = "&Delete Task";
            this.m_DeleteTaskItem.Click += new System.EventHandler(this.OnDeleteTaskItemClick);
            // 
            // m_TaskSeparator1
            // 
            this.m_TaskSeparator1.Name = "m_TaskSeparator1";
            this.m_TaskSeparator1.Size = new System.Drawing.Size(222, 6);
            // 
            // m_AddInteractionStepItem
            // 
            this.m_AddInteractionStepItem.Name = "m_AddInteractionStepItem";
            this.m_AddInteractionStepItem.Size = new System.Drawing.Size(225, 22);
            this.m_AddInteractionStepItem.Text = "Add &Interaction Step";
            this.m_AddInteractionStepItem.Click += new System.EventHandler(this.OnAddInteractionStepItemClick);
            // 
            // m_AddMultipleChoiceItem
            // 
            this.m_AddMultipleChoiceItem.Name = "m_AddMultipleChoiceItem";
            this.m_AddMultipleChoiceItem.Size = new System.Drawing.Size(225, 22);
            this.m_AddMultipleChoiceItem.Text = "Add &Multiple-Choice Question";
            this.m_AddMultipleChoiceItem.Click += new System.EventHandler(this.OnAddMultipleChoiceItemClick);
            // 
            // m_AddShortAnswerItem
            // 
            this.m_AddShortAnswerItem.Name = "m_AddShortAnswerItem";
            this.m_AddShortAnswerItem.Size = new System.Drawing.Size(225, 22);
            this.m_AddShortAnswerItem.Text = "Add Short-&Answer Question";
            this.m_AddShortAnswerItem.Click += new System.EventHandler(this.OnAddShortAnswerItemClick);
            // 
            // m_TaskSeparator2
            // 
            this.m_TaskSeparator2.Name = "m_TaskSeparator2";
            this.m_TaskSeparator2.Size = new System.Drawing.Size(222, 6);
            // 
            // m_EditStepMenuItem
            // 
            this.m_EditStepMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_EndStateCaptureAllItem,
            this.m_EndStateSeparator2,
            this.m_StartStateItem,
            this.m_EndStateItem,
            this.m_TaskSeparator3,
            this.m_EditQuestionItem,
            this.m_TaskSeparator4,
            this.m_SpecifyToleranceItem,
            this.m_ShowHideToleranceItem,
            this.m_TaskSeparator5,
            this.m_StepPropertiesItem,
            this.m_TaskSeparator6,
            this.m_DeleteStepItem});
            this.m_EditStepMenuItem.Name = "m_EditStepMenuItem";
            this.m_EditStepMenuItem.Size = new System.Drawing.Size(225, 22);
            this.m_EditStepMenuItem.Text = "&Edit Step";
            // 
            // m_EndStateCaptureAllItem
            // 
            this.m_EndStateCaptureAllItem.Name = "m_EndStateCaptureAllItem";
            this.m_EndStateCaptureAllItem.Size = new System.Drawing.Size(223, 22);
            this.m_EndStateCaptureAllItem.Text = "&Recapture Step";
            this.m_EndStateCaptureAllItem.Click += new System.EventHandler(this.OnEndStateCaptureAllItemClick);
            // 
            // m_EndStateSeparator2
            // 
            this.m_EndStateSeparator2.Name = "m_EndStateSeparator2";
            this.m_EndStateSeparator2.Size = new System.Drawing.Size(220, 6);
            // 
            // m_StartStateItem
            // 
            this.m_StartStateItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_StartStateShowItem,
            this.m_StartStateSeparator1,
            this.m_StartStateCaptureAllItem,
            this.m_StartStateCaptureWorkspaceItem,
            this.m_StartStateCaptureBinsItem,
            this.m_StartStateSeparator2,
            this.m_StartStateSetStartAnimationItem,
            this.m_StartStateSeparator3,
            this.m_StartStateClearAllItem});
            this.m_StartStateItem.Name = "m_StartStateItem";
            this.m_StartStateItem.Size = new System.Drawing.Size(223, 22);
            this.m_StartStateItem.Text = "Step &Start State";
            // 
            // m_StartStateShowItem
            // 
            this.m_StartStateShowItem.Name = "m_StartStateShowItem";
            this.m_StartStateShowItem.Size = new System.Drawing.Size(295, 22);
            this.m_StartStateShowItem.Text = "&Show";
            this.m_StartStateShowItem.Click += new System.EventHandler(this.OnStartStateShowItemClick);
            // 
            // m_StartStateSeparator1
            // 
            this.m_StartStateSeparator1.Name = "m_StartStateSeparator1";
            this.m_StartStateSeparator1.Size = new System.Drawing.Size(292, 6);
            // 
            // m_StartStateCaptureAllItem
            // 
            this.m_StartStateCaptureAllItem.Name = "m_StartStateCaptureAllItem";
            this.m_StartStateCaptureAllItem.Size = new System.Drawing.Size(295, 22);
            this.m_StartStateCaptureAllItem.Text = "Capture A&ll";
            this.m_StartStateCaptureAllItem.Click += new System.EventHandler(this.OnStartStateCaptureAllItemClick);
            // 
            // m_StartStateCaptureWorkspaceItem
            // 
            this.m_StartStateCaptureWorkspaceItem.Name = "m_StartStateCaptureWorkspaceItem";
            this.m_StartStateCaptureWorkspaceItem.Size = new System.Drawing.Size(295, 22);
            this.m_StartStateCaptureWorkspaceItem.Text = "Capture &Workspace";
            // 
            // m_StartStateCaptureBinsItem
            // 
            this.m_StartStateCaptureBinsItem.Name = "m_StartStateCaptureBinsItem";
            this.m_StartStateCaptureBinsItem.Size = new System.Drawing.Size(295, 22);
            this.m_StartStateCaptureBinsItem.Text = "Capture &Parts Bin";
            // 
            // m_StartStateSeparator2
            // 
            this.m_StartStateSeparator2.Name = "m_StartStateSeparator2";
            this.m_StartStateSeparator2.Size = new System.Drawing.Size(292, 6);
            // 
            // m_StartStateSetStartAnimationItem
            // 
            this.m_StartStateSetStartAnimationItem.Name = "m_StartStateSetStartAnimationItem";
            this.m_StartStateSetStartAnimationItem.Size = new System.Drawing.Size(295, 22);
            this.m_StartStateSetStartAnimationItem.Text = "Set Selected Key Frames as Start &Animation";
            this.m_StartStateSetStartAnimationItem.Click += new System.EventHandler(this.OnStartStateSetStartAnimationItemClick);
            // 
            // m_StartStateSeparator3
            // 
            this.m_StartStateSeparator3.Name = "m_StartStateSeparator3";
            this.m_StartStateSeparator3.Size = new System.Drawing.Size(292, 6);
            // 
            // m_StartStateClearAllItem
            // 
            this.m_StartStateClearAllItem.Name = "m_StartStateClearAllItem";
            this.m_StartStateClearAllItem.Size = new System.Drawing.Size(295, 22);
            this.m_StartStateClearAllItem.Text = "&Clear All";
            this.m_StartStateClearAllItem.Click += new System.EventHandler(this.OnStartStateClearAllItemClick);
            // 
            // m_EndStateItem
            // 
            this.m_EndStateItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_EndStateShowItem,
            this.m_EndStateSeparator1,
            this.m_EndStateSetSuccessAnimationItem});
            this.m_EndStateItem.Name = "m_EndStateItem";
            this.m_EndStateItem.Size = new System.Drawing.Size(223, 22);
            this.m_EndStateItem.Text = "Step &End State";
            // 
            // m_EndStateShowItem
            // 
            this.m_EndStateShowItem.Name = "m_EndStateShowItem";
            this.m_EndStateShowItem.Size = new System.Drawing.Size(309, 22);
            this.m_EndStateShowItem.Text = "&Show";
            this.m_EndStateShowItem.Click += new System.EventHandler(this.OnEndStateShowItemClick);
            // 
            // m_EndStateSeparator1
            // 
            this.m_EndStateSeparator1.Name = "m_EndStateSeparator1";
            this.m_EndStateSeparator1.Size = new System.Drawing.Size(306, 6);
            // 
            // m_EndStateSetSuccessAnimationItem
            // 
            this.m_EndStateSetSuccessAnimationItem.Name = "m_EndStateSetSuccessAnimationItem";
            this.m_EndStateSetSuccessAnimationItem.Size = new System.Drawing.Size(309, 22);
            this.m_EndStateSetSuccessAnimationItem.Text = "Set Selected Key Frames as Success &Animation";
            this.m_EndStateSetSuccessAnimationItem.Click += new System.EventHandler(this.OnEndStateSetSuccessAnimationItemClick);
            // 
            // m_TaskSeparator3
            // 
            this.m_TaskSeparator3.Name = "m_TaskSeparator3";
            this.m_TaskSeparator3.Size = new System.Drawing.Size(220, 6);
            // 
            // m_EditQuestionItem
            // 
            this.m_EditQuestionItem.Name = "m_EditQuestionItem";
            this.m_EditQuestionItem.Size = new System.Drawing.Size(223, 22);
            this.m_EditQuestionItem.Text = "Edit &Question...";
            this.m_EditQuestionItem.Click += new System.EventHandler(this.OnEditQuestionItemClick);
            // 
            // m_TaskSeparator4
            // 
            this.m_TaskSeparator4.Name = "m_TaskSeparator4";
            this.m_TaskSeparator4.Size = new System.Drawing.Size(220, 6);
            // 
            // m_SpecifyToleranceItem
            // 
            this.m_SpecifyToleranceItem.Name = "m_SpecifyToleranceItem";
            this.m_SpecifyToleranceItem.Size = new System.Drawing.Size(223, 22);
            this.m_SpecifyToleranceItem.Text = "Speci&fy Constraint Tolerance";
            // 
            // m_ShowHideToleranceItem
            // 
            this.m_ShowHideToleranceItem.Name = "m_ShowHideToleranceItem";
            this.m_ShowHideToleranceItem.Size = new System.Drawing.Size(223, 22);
            this.m_ShowHideToleranceItem.Text = "Show Constraint &Tolerance";
            // 
            // m_TaskSeparator5
            // 
            this.m_TaskSeparator5.Name = "m_TaskSeparator5";
            this.m_TaskSeparator5.Size = new System.Drawing.Size(220, 6);
            // 
            // m_StepPropertiesItem
            // 
            this.m_StepPropertiesItem.Name = "m_StepPropertiesItem";
            this.m_StepPropertiesItem.Size = new System.Drawing.Size(223, 22);
            this.m_StepPropertiesItem.Text = "Edit Step &Actions...";
            this.m_StepPropertiesItem.Click += new System.EventHandler(this.OnStepPropertiesItemClick);
            // 
            // m_TaskSeparator6
            // 
            this.m_TaskSeparator6.Name = "m_TaskSeparator6";
            this.m_TaskSeparator6.Size = new System.Drawing.Size(220, 6);
            // 
            // m_DeleteStepItem
            // 
            this.m_DeleteStepItem.Name = "m_DeleteStepItem";
            this.m_DeleteStepItem.Size = new System.Drawing.Size(223, 22);
            this.m_DeleteStepItem.Text = "De&lete Step";
            this.m_DeleteStepItem.Click += new System.EventHandler(this.OnDeleteStepItemClick);
            // 
            // m_TaskSeparator7
            // 
            this.m_TaskSeparator7.Name = "m_TaskSeparator7";
            this.m_TaskSeparator7.Size = new System.Drawing.Size(222, 6);
            // 
            // m_PreviewTaskMenuItem
            // 
            this.m_PreviewTaskMenuItem.Name = "m_PreviewTaskMenuItem";
            this.m_PreviewTaskMenuItem.Size = new System.Drawing.Size(225, 22);
            this.m_PreviewTaskMenuItem.Text = "&Preview Task...";
            this.m_PreviewTaskMenuItem.Click += new System.EventHandler(this.OnPreviewCurrentTaskMenuItemClick);
            // 
            // PublishCommandButton
            // 
            this.PublishCommandButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PublishHTMLCommandButton,
            this.PublishToScorm12CommandButton,
            this.PublishToScorm2004CommandButton});
            this.PublishCommandButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.PublishCommandButton.MergeIndex = 6;
            this.PublishCommandButton.Name = "PublishCommandButton";
            this.PublishCommandButton.Size = new System.Drawing.Size(52, 20);
            this.PublishCommandButton.Text = "&Publish";
            // 
            // PublishHTMLCommandButton
            // 
            this.PublishHTMLCommandButton.Name = "PublishHTMLCommandButton";
            this.PublishHTMLCommandButton.Size = new System.Drawing.Size(175, 22);
            this.PublishHTMLCommandButton.Text = "To &HTML...";
            this.PublishHTMLCommandButton.Click += new System.EventHandler(this.PublishHTMLCommandButton_Click);
            // 
            // PublishToScorm12CommandButton
            // 
            this.PublishToScorm12CommandButton.Name = "PublishToScorm12CommandButton";
            this.PublishToScorm12CommandButton.Size = new System.Drawing.Size(175, 22);
            this.PublishToScorm12CommandButton.Text = "To SCORM &1.2...";
            this.PublishToScorm12CommandButton.Click += new System.EventHandler(this.PublishToScorm12CommandButton_Click);
            // 
            // PublishToScorm2004CommandButton
            // 
            this.PublishToScorm2004CommandButton.Name = "PublishToScorm2004CommandButton";
            this.PublishToScorm2004CommandButton.Size = new System.Drawing.Size(175, 22);
            this.PublishToScorm2004CommandButton.Text = "To SCORM &2004...";
            this.PublishToScorm2004CommandButton.Click += new System.EventHandler(this.PublishToScorm2004CommandButton_Click);
            // 
            // m_TopToolStripPanel
            // 
            this.m_TopToolStripPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_TopToolStripPanel.Location = new System.Drawing.Point(30, 49);
            this.m_TopToolStripPanel.Name = "m_TopToolStripPanel";
            this.m_TopToolStripPanel.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_TopToolStripPanel.RowMargin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.m_TopToolStripPanel.Size = new System.Drawing.Size(808, 0);
            ToolStripDockingDesigner.SetSupportToolbarDocking(this.m_TopToolStripPanel, false);
            // 
            // ConfigurationToolStrip
            // 
            this.m_ToolStripLayout.SetCellIndex(this.ConfigurationToolStrip, 31);
            this.ConfigurationToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.ConfigurationToolStrip.Dockable = true;
            this.ConfigurationToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.BackgroundToolStripButton,
            this.BackgroundColorPickerToolStripButton,
            this.SetStartupSnapshotToolStripButton,
            this.PreviewToolStripButton,
            this.ConfigurationsComboBox,
            this.ConfigurationManagerToolStripButton});
            this.ConfigurationToolStrip.Location = new System.Drawing.Point(3, 24);
            this.ConfigurationToolStrip.Name = "ConfigurationToolStrip";
            this.m_ToolStripLayout.SetRowIndex(this.ConfigurationToolStrip, 1);
            this.ConfigurationToolStrip.Size = new System.Drawing.Size(250, 25);
            this.ConfigurationToolStrip.TabIndex = 5;
            this.ConfigurationToolStrip.Text = "Configuration";
            // 
            // BackgroundToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.BackgroundToolStripButton, System.Windows.Forms.Keys.None);
            this.BackgroundToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BackgroundToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Image;
            this.BackgroundToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BackgroundToolStripButton.Name = "BackgroundToolStripButton";
            this.BackgroundToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.BackgroundToolStripButton.Text = "Select Background Image";
            this.BackgroundToolStripButton.Click += new System.EventHandler(this.BackgroundToolStripButton_Click);
            // 
            // BackgroundColorPickerToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.BackgroundColorPickerToolStripButton, System.Windows.Forms.Keys.None);
            this.BackgroundColorPickerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BackgroundColorPickerToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Select_Background_Color;
            this.BackgroundColorPickerToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BackgroundColorPickerToolStripButton.Name = "BackgroundColorPickerToolStripButton";
            this.BackgroundColorPickerToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.BackgroundColorPickerToolStripButton.Text = "Select Background Color";
            this.BackgroundColorPickerToolStripButton.Click += new System.EventHandler(this.BackgroundColorPickerToolStripButton_Click);
            // 
            // SetStartupSnapshotToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.SetStartupSnapshotToolStripButton, System.Windows.Forms.Keys.None);
            this.SetStartupSnapshotToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.SetStartupSnapshotToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Startup_Snapshot;
            this.SetStartupSnapshotToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.SetStartupSnapshotToolStripButton.Name = "SetStartupSnapshotToolStripButton";
            this.SetStartupSnapshotToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.SetStartupSnapshotToolStripButton.Text = "Set Startup Snapshot";
            this.SetStartupSnapshotToolStripButton.Click += new System.EventHandler(this.SetStartupSnapshotToolStripButton_Click);
            // 
            // PreviewToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.PreviewToolStripButton, System.Windows.Forms.Keys.F12);
            this.PreviewToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PreviewToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Preview;
            this.PreviewToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.PreviewToolStripButton.Name = "PreviewToolStripButton";
            this.PreviewToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.PreviewToolStripButton.Text = "Preview (F12)";
            this.PreviewToolStripButton.Click += new System.EventHandler(this.PreviewToolStripButton_Click);
            // 
            // ConfigurationsComboBox
            // 
            this.ConfigurationsComboBox.AutoSize = false;
            this.ConfigurationsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ConfigurationsComboBox.MaxDropDownItems = 20;
            this.ConfigurationsComboBox.Name = "ConfigurationsComboBox";
            this.ConfigurationsComboBox.Size = new System.Drawing.Size(121, 21);
            this.ConfigurationsComboBox.Sorted = true;
            this.ConfigurationsComboBox.ToolTipText = "Switch Configurations";
            this.ConfigurationsComboBox.DropDown += new System.EventHandler(this.OnConfigurationsComboBoxDropDown);
            this.ConfigurationsComboBox.SelectedIndexChanged += new System.EventHandler(this.OnConfigurationsComboBoxSelectedIndexChanged);
            // 
            // ConfigurationManagerToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.ConfigurationManagerToolStripButton, System.Windows.Forms.Keys.None);
            this.ConfigurationManagerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ConfigurationManagerToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.configuration_manager;
            this.ConfigurationManagerToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ConfigurationManagerToolStripButton.Name = "ConfigurationManagerToolStripButton";
            this.ConfigurationManagerToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.ConfigurationManagerToolStripButton.Text = "Configuration Manager";
            this.ConfigurationManagerToolStripButton.Click += new System.EventHandler(this.ConfigurationManagerToolStripButton_Click);
            // 
            // ConfigurationViewToolstrip
            // 
            this.ConfigurationViewToolstrip.Dock = System.Windows.Forms.DockStyle.None;
            this.ConfigurationViewToolstrip.Dockable = true;
            this.ConfigurationViewToolstrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.LineDrawingViewToolstripButton,
            this.XrayViewToolStripButton});
            this.ConfigurationViewToolstrip.Location = new System.Drawing.Point(87, 49);
            this.ConfigurationViewToolstrip.Name = "ConfigurationViewToolstrip";
            this.ConfigurationViewToolstrip.Size = new System.Drawing.Size(58, 25);
            this.ConfigurationViewToolstrip.TabIndex = 7;
            // 
            // LineDrawingViewToolstripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.LineDrawingViewToolstripButton, System.Windows.Forms.Keys.None);
            this.LineDrawingViewToolstripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.LineDrawingViewToolstripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.line_drawing;
            this.LineDrawingViewToolstripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.LineDrawingViewToolstripButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.LineDrawingViewToolstripButton.MergeIndex = 1;
            this.LineDrawingViewToolstripButton.Name = "LineDrawingViewToolstripButton";
            this.LineDrawingViewToolstripButton.Size = new System.Drawing.Size(23, 22);
            this.LineDrawingViewToolstripButton.Text = "Line Drawing View";
            this.LineDrawingViewToolstripButton.Click += new System.EventHandler(this.OnLineDrawingViewClick);
            // 
            // XrayViewToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.XrayViewToolStripButton, System.Windows.Forms.Keys.None);
            this.XrayViewToolStripButton.CheckOnClick = true;
            this.XrayViewToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.XrayViewToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.xray_view;
            this.XrayViewToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.XrayViewToolStripButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.XrayViewToolStripButton.MergeIndex = 2;
            this.XrayViewToolStripButton.Name = "XrayViewToolStripButton";
            this.XrayViewToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.XrayViewToolStripButton.Text = "X-ray View";
            this.XrayViewToolStripButton.Click += new System.EventHandler(this.OnXrayViewClick);
            // 
            // m_WorkspaceContextMenuStrip
            // 
            this.m_WorkspaceContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_WorkspaceLineDrawingMenuItem,
            this.m_WorkspaceToolStripSeparator,
            this.m_WorkspaceShowCalloutsMenuItem,
            this.m_WorkspaceHideCalloutsMenuItem});
            this.m_WorkspaceContextMenuStrip.Name = "m_WorkspaceContextMenuStrip";
            this.m_WorkspaceContextMenuStrip.Size = new System.Drawing.Size(172, 76);
            // 
            // m_WorkspaceLineDrawingMenuItem
            // 
            this.m_WorkspaceLineDrawingMenuItem.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.line_drawing;
            this.m_WorkspaceLineDrawingMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_WorkspaceLineDrawingMenuItem.MergeIndex = 1;
            this.m_WorkspaceLineDrawingMenuItem.Name = "m_WorkspaceLineDrawingMenuItem";
            this.m_WorkspaceLineDrawingMenuItem.Size = new System.Drawing.Size(171, 22);
            this.m_WorkspaceLineDrawingMenuItem.Text = "&Line Drawing View";
            this.m_WorkspaceLineDrawingMenuItem.Click += new System.EventHandler(this.OnLineDrawingViewClick);
            // 
            // m_WorkspaceShowCalloutsMenuItem
            // 
            this.m_WorkspaceShowCalloutsMenuItem.Name = "m_WorkspaceShowCalloutsMenuItem";
            this.m_WorkspaceShowCalloutsMenuItem.Size = new System.Drawing.Size(171, 22);
            this.m_WorkspaceShowCalloutsMenuItem.Text = "Sho&w Callouts";
            this.m_WorkspaceShowCalloutsMenuItem.Click += new System.EventHandler(this.OnWorkspaceShowCalloutsMenuItemClick);
            // 
            // m_WorkspaceHideCalloutsMenuItem
            // 
            this.m_WorkspaceHideCalloutsMenuItem.Name = "m_WorkspaceHideCalloutsMenuItem";
            this.m_WorkspaceHideCalloutsMenuItem.Size = new System.Drawing.Size(171, 22);
            this.m_WorkspaceHideCalloutsMenuItem.Text = "Hide Call&outs";
            this.m_WorkspaceHideCalloutsMenuItem.Click += new System.EventHandler(this.OnWorkspaceHideCalloutsMenuItemClick);
            // 
            // AnimationToolStrip
            // 
            this.m_ToolStripLayout.SetCellIndex(this.AnimationToolStrip, 40);
            this.AnimationToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.AnimationToolStrip.Dockable = true;
            this.AnimationToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PlayToolStripButton,
            this.PauseToolStripButton,
            this.StopToolStripButton});
            this.AnimationToolStrip.Location = new System.Drawing.Point(253, 24);
            this.AnimationToolStrip.Name = "AnimationToolStrip";
            this.m_ToolStripLayout.SetRowIndex(this.AnimationToolStrip, 1);
            this.AnimationToolStrip.Size = new System.Drawing.Size(81, 25);
            this.AnimationToolStrip.TabIndex = 9;
            this.AnimationToolStrip.Text = "Animation";
            // 
            // PlayToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.PlayToolStripButton, System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P);
            this.PlayToolStripButton.CheckOnClick = true;
            this.PlayToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PlayToolStripButton.Enabled = false;
            this.PlayToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Play;
            this.PlayToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.PlayToolStripButton.Name = "PlayToolStripButton";
            this.PlayToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.PlayToolStripButton.Text = "Play";
            this.PlayToolStripButton.ToolTipText = "Play (Ctrl+P)";
            // 
            // PauseToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.PauseToolStripButton, System.Windows.Forms.Keys.None);
            this.PauseToolStripButton.CheckOnClick = true;
            this.PauseToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PauseToolStripButton.Enabled = false;
            this.PauseToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Pause;
            this.PauseToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.PauseToolStripButton.Name = "PauseToolStripButton";
            this.PauseToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.PauseToolStripButton.Text = "Pause";
            this.PauseToolStripButton.ToolTipText = "Pause";
            // 
            // StopToolStripButton
            // 
            this.StopToolStripButton.AutoCheck = true;
            ToolStripShortcutDesigner.SetButtonShortcut(this.StopToolStripButton, System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P);
            this.StopToolStripButton.CheckOnClick = true;
            this.StopToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.StopToolStripButton.Enabled = false;
            this.StopToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Stop;
            this.StopToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.StopToolStripButton.Name = "StopToolStripButton";
            this.StopToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.StopToolStripButton.Text = "Stop";
            this.StopToolStripButton.ToolTipText = "Stop (Ctrl+P)";
            // 
            // ResetToStartupSnapshotToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.ResetToStartupSnapshotToolStripButton, System.Windows.Forms.Keys.F5);
            this.ResetToStartupSnapshotToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ResetToStartupSnapshotToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Refresh;
            this.ResetToStartupSnapshotToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ResetToStartupSnapshotToolStripButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.ResetToStartupSnapshotToolStripButton.MergeIndex = 2;
            this.ResetToStartupSnapshotToolStripButton.Name = "ResetToStartupSnapshotToolStripButton";
            this.ResetToStartupSnapshotToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.ResetToStartupSnapshotToolStripButton.Text = "Reset to Startup Snapshot (F5)";
            this.ResetToStartupSnapshotToolStripButton.Click += new System.EventHandler(this.ResetToStartupSnapshotToolStripButton_Click);
            // 
            // ConfigurationFileToolStrip
            // 
            this.ConfigurationFileToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.ConfigurationFileToolStrip.Dockable = true;
            this.ConfigurationFileToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ResetToStartupSnapshotToolStripButton});
            this.ConfigurationFileToolStrip.Location = new System.Drawing.Point(149, 49);
            this.ConfigurationFileToolStrip.Name = "ConfigurationFileToolStrip";
            this.ConfigurationFileToolStrip.Size = new System.Drawing.Size(35, 25);
            this.ConfigurationFileToolStrip.TabIndex = 5;
            this.ConfigurationFileToolStrip.Text = "dockableToolStrip1";
            // 
            // CalloutsToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.CalloutsToolStripButton, System.Windows.Forms.Keys.None);
            this.CalloutsToolStripButton.CheckOnClick = true;
            this.CalloutsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.CalloutsToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.callout;
            this.CalloutsToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.CalloutsToolStripButton.Name = "CalloutsToolStripButton";
            this.CalloutsToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.CalloutsToolStripButton.Text = "Callout";
            this.CalloutsToolStripButton.ToolTipText = "Callout";
            this.CalloutsToolStripButton.Click += new System.EventHandler(this.OnCalloutsToolStripItemClick);
            // 
            // toolStripSeparator21
            // 
            this.toolStripSeparator21.Name = "toolStripSeparator21";
            this.toolStripSeparator21.Size = new System.Drawing.Size(22, 6);
            // 
            // LineShapeToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.LineShapeToolStripButton, System.Windows.Forms.Keys.None);
            this.LineShapeToolStripButton.CheckOnClick = true;
            this.LineShapeToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.LineShapeToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.line;
            this.LineShapeToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.LineShapeToolStripButton.Name = "LineShapeToolStripButton";
            this.LineShapeToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.LineShapeToolStripButton.Text = "Line";
            this.LineShapeToolStripButton.Click += new System.EventHandler(this.OnLineShapeToolStripButtonClick);
            // 
            // BorderLineShapeToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.BorderLineShapeToolStripButton, System.Windows.Forms.Keys.None);
            this.BorderLineShapeToolStripButton.CheckOnClick = true;
            this.BorderLineShapeToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BorderLineShapeToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.bordered_line;
            this.BorderLineShapeToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BorderLineShapeToolStripButton.Name = "BorderLineShapeToolStripButton";
            this.BorderLineShapeToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.BorderLineShapeToolStripButton.Text = "Bordered Line";
            this.BorderLineShapeToolStripButton.Click += new System.EventHandler(this.OnBorderLineShapeToolStripButtonClick);
            // 
            // LineArrowShapeToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.LineArrowShapeToolStripButton, System.Windows.Forms.Keys.None);
            this.LineArrowShapeToolStripButton.CheckOnClick = true;
            this.LineArrowShapeToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.LineArrowShapeToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.arrow;
            this.LineArrowShapeToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.LineArrowShapeToolStripButton.Name = "LineArrowShapeToolStripButton";
            this.LineArrowShapeToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.LineArrowShapeToolStripButton.Text = "Arrow";
            this.LineArrowShapeToolStripButton.Click += new System.EventHandler(this.OnLineArrowShapeToolStripButtonClick);
            // 
            // RectangleShapeToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.RectangleShapeToolStripButton, System.Windows.Forms.Keys.None);
            this.RectangleShapeToolStripButton.CheckOnClick = true;
            this.RectangleShapeToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.RectangleShapeToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.rectangle;
            this.RectangleShapeToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.RectangleShapeToolStripButton.Name = "RectangleShapeToolStripButton";
            this.RectangleShapeToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.RectangleShapeToolStripButton.Text = "Rectangle";
            this.RectangleShapeToolStripButton.Click += new System.EventHandler(this.OnRectangleShapeToolStripButtonClick);
            // 
            // EllipseShapeToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.EllipseShapeToolStripButton, System.Windows.Forms.Keys.None);
            this.EllipseShapeToolStripButton.CheckOnClick = true;
            this.EllipseShapeToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.EllipseShapeToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.oval;
            this.EllipseShapeToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.EllipseShapeToolStripButton.Name = "EllipseShapeToolStripButton";
            this.EllipseShapeToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.EllipseShapeToolStripButton.Text = "Oval";
            this.EllipseShapeToolStripButton.Click += new System.EventHandler(this.OnEllipseShapeToolStripButtonClick);
            // 
            // BlockArrowShapeToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.BlockArrowShapeToolStripButton, System.Windows.Forms.Keys.None);
            this.BlockArrowShapeToolStripButton.CheckOnClick = true;
            this.BlockArrowShapeToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BlockArrowShapeToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.block_arrow;
            this.BlockArrowShapeToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BlockArrowShapeToolStripButton.Name = "BlockArrowShapeToolStripButton";
            this.BlockArrowShapeToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.BlockArrowShapeToolStripButton.Text = "Block Arrow";
            this.BlockArrowShapeToolStripButton.Click += new System.EventHandler(this.OnBlockArrowShapeToolStripButtonClick);
            // 
            // AnnotationToolStrip
            // 
            this.m_ToolStripLayout.SetCellIndex(this.AnnotationToolStrip, 35);
            this.AnnotationToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.AnnotationToolStrip.Dockable = true;
            this.AnnotationToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CalloutsToolStripButton,
            this.toolStripSeparator21,
            this.LineShapeToolStripButton,
            this.BorderLineShapeToolStripButton,
            this.LineArrowShapeToolStripButton,
            this.RectangleShapeToolStripButton,
            this.EllipseShapeToolStripButton,
            this.BlockArrowShapeToolStripButton});
            this.AnnotationToolStrip.Location = new System.Drawing.Point(0, 159);
            this.AnnotationToolStrip.Name = "AnnotationToolStrip";
            this.m_ToolStripLayout.SetRowIndex(this.AnnotationToolStrip, 0);
            this.AnnotationToolStrip.Size = new System.Drawing.Size(24, 178);
            this.AnnotationToolStrip.TabIndex = 5;
            this.AnnotationToolStrip.Text = "Annotation";
            // 
            // PenDrawingToolStrip
            // 
            this.m_ToolStripLayout.SetCellIndex(this.PenDrawingToolStrip, 30);
            this.PenDrawingToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.PenDrawingToolStrip.Dockable = true;
            this.PenDrawingToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DrawingPenColorToolStripButton,
            this.PenToolStripButton,
            this.EraserToolStripButton,
            this.ClearToolStripButton});
            this.PenDrawingToolStrip.Location = new System.Drawing.Point(0, 22);
            this.PenDrawingToolStrip.Name = "PenDrawingToolStrip";
            this.m_ToolStripLayout.SetRowIndex(this.PenDrawingToolStrip, 0);
            this.PenDrawingToolStrip.Size = new System.Drawing.Size(24, 103);
            this.PenDrawingToolStrip.TabIndex = 6;
            this.PenDrawingToolStrip.Text = "Pen Drawing";
            // 
            // DrawingPenColorToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.DrawingPenColorToolStripButton, System.Windows.Forms.Keys.None);
            this.DrawingPenColorToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.DrawingPenColorToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Pen_Color;
            this.DrawingPenColorToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.DrawingPenColorToolStripButton.Name = "DrawingPenColorToolStripButton";
            this.DrawingPenColorToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.DrawingPenColorToolStripButton.Text = "Pen Color";
            this.DrawingPenColorToolStripButton.Click += new System.EventHandler(this.OnDrawingPenColorButtonClick);
            // 
            // PenToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.PenToolStripButton, System.Windows.Forms.Keys.None);
            this.PenToolStripButton.CheckOnClick = true;
            this.PenToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PenToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Pen;
            this.PenToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.PenToolStripButton.Name = "PenToolStripButton";
            this.PenToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.PenToolStripButton.Text = "Pen";
            this.PenToolStripButton.ToolTipText = "Pen ";
            this.PenToolStripButton.Click += new System.EventHandler(this.OnPenItemClicked);
            // 
            // EraserToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.EraserToolStripButton, System.Windows.Forms.Keys.None);
            this.EraserToolStripButton.CheckOnClick = true;
            this.EraserToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.EraserToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Eraser;
            this.EraserToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.EraserToolStripButton.Name = "EraserToolStripButton";
            this.EraserToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.EraserToolStripButton.Text = "Eraser";
            this.EraserToolStripButton.Click += new System.EventHandler(this.OnEraserItemClicked);
            // 
            // ClearToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.ClearToolStripButton, System.Windows.Forms.Keys.None);
            this.ClearToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ClearToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Clear_All_Pen_Drawings;
            this.ClearToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ClearToolStripButton.Name = "ClearToolStripButton";
            this.ClearToolStripButton.Size = new System.Drawing.Size(22, 20);
            this.ClearToolStripButton.Text = "Clear All Pen Drawings";
            this.ClearToolStripButton.Click += new System.EventHandler(this.OnClearAllItemClick);
            // 
            // ConfigurationEditToolStrip
            // 
            this.ConfigurationEditToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.ConfigurationEditToolStrip.Dockable = true;
            this.ConfigurationEditToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator10,
            this.PartsExplosionToolStripDropDownButton,
            this.toolStripSeparator9,
            this.LabelEditorToolStripButton});
            this.ConfigurationEditToolStrip.Location = new System.Drawing.Point(7, 49);
            this.ConfigurationEditToolStrip.Name = "ConfigurationEditToolStrip";
            this.ConfigurationEditToolStrip.Size = new System.Drawing.Size(76, 25);
            this.ConfigurationEditToolStrip.TabIndex = 10;
            // 
            // PartsExplosionToolStripDropDownButton
            // 
            this.PartsExplosionToolStripDropDownButton.BackColor = System.Drawing.SystemColors.Control;
            this.PartsExplosionToolStripDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.PartsExplosionToolStripDropDownButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.parts_explosion;
            this.PartsExplosionToolStripDropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.PartsExplosionToolStripDropDownButton.Name = "PartsExplosionToolStripDropDownButton";
            this.PartsExplosionToolStripDropDownButton.Size = new System.Drawing.Size(29, 22);
            this.PartsExplosionToolStripDropDownButton.Text = "Explode Parts";
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(6, 25);
            // 
            // LabelEditorToolStripButton
            // 
            ToolStripShortcutDesigner.SetButtonShortcut(this.LabelEditorToolStripButton, System.Windows.Forms.Keys.None);
            this.LabelEditorToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.LabelEditorToolStripButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.Label_Editor;
            this.LabelEditorToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.LabelEditorToolStripButton.Name = "LabelEditorToolStripButton";
            this.LabelEditorToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.LabelEditorToolStripButton.Text = "Label Editor";
            this.LabelEditorToolStripButton.Click += new System.EventHandler(this.LabelEditorToolStripButton_Click);
            // 
            // m_ShapeFormattingToolStrip
            // 
            this.m_ShapeFormattingToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.m_ShapeFormattingToolStrip.Dockable = false;
            this.m_ShapeFormattingToolStrip.Enabled = false;
            this.m_ShapeFormattingToolStrip.GraphicDrawings = null;
            this.m_ShapeFormattingToolStrip.Location = new System.Drawing.Point(344, 99);
            this.m_ShapeFormattingToolStrip.Name = "m_ShapeFormattingToolStrip";
            this.m_ToolStripLayout.SetRowIndex(this.m_ShapeFormattingToolStrip, 1);
            this.m_ShapeFormattingToolStrip.Size = new System.Drawing.Size(139, 25);
            this.m_ShapeFormattingToolStrip.TabIndex = 0;
            this.m_ShapeFormattingToolStrip.Text = "Shape Formatting";
            this.m_ShapeFormattingToolStrip.VisibilityMode = RallaLia.PKM.JulietApplication.UserInterface.Components.ShapeFormattingToolStrip.ButtonVisibilityMode.Shapes;
            this.m_ShapeFormattingToolStrip.Visible = false;
            this.m_ShapeFormattingToolStrip.DrawingPropertyChanged += new System.EventHandler(this.OnShapePropertyChanged);
            // 
            // m_FlowToolStrip
            // 
            this.m_ToolStripLayout.SetCellIndex(this.m_FlowToolStrip, 20);
            this.m_FlowToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.m_FlowToolStrip.Dockable = true;
            this.m_FlowToolStrip.Location = new System.Drawing.Point(0, 125);
            this.m_FlowToolStrip.Name = "m_FlowToolStrip";
            this.m_ToolStripLayout.SetRowIndex(this.m_FlowToolStrip, 0);
            this.m_FlowToolStrip.Size = new System.Drawing.Size(24, 34);
            this.m_FlowToolStrip.TabIndex = 1;
            this.m_FlowToolStrip.Text = "Flows";
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(6, 25);
            // 
            // ConfigurationModeForm
            // 
            this.Name = "ConfigurationModeForm";
            this.Controls.SetChildIndex(this.TopToolStripPanel, 0);
            this.Controls.SetChildIndex(this.BottomToolStripPanel, 0);
            this.Controls.SetChildIndex(this.LeftToolStripPanel, 0);
            this.Controls.SetChildIndex(this.RightToolStripPanel, 0);
            this.Controls.SetChildIndex(this.MainDockContainer, 0);
            this.TopToolStripPanel.ResumeLayout(false);
            this.TopToolStripPanel.PerformLayout();
            this.LeftToolStripPanel.ResumeLayout(false);
            this.LeftToolStripPanel.PerformLayout();
            this.ConfigurationMainMenu.ResumeLayout(false);
            this.ConfigurationMainMenu.PerformLayout();
            this.ConfigurationToolStrip.ResumeLayout(false);
            this.ConfigurationToolStrip.PerformLayout();
            this.ConfigurationViewToolstrip.ResumeLayout(false);
            this.ConfigurationViewToolstrip.PerformLayout();
            this.m_WorkspaceContextMenuStrip.ResumeLayout(false);
            this.AnimationToolStrip.ResumeLayout(false);
            this.AnimationToolStrip.PerformLayout();
            this.ConfigurationFileToolStrip.ResumeLayout(false);
            this.ConfigurationFileToolStrip.PerformLayout();
            this.AnnotationToolStrip.ResumeLayout(false);
            this.AnnotationToolStrip.PerformLayout();
            this.PenDrawingToolStrip.ResumeLayout(false);
            this.PenDrawingToolStrip.PerformLayout();
            this.ConfigurationEditToolStrip.ResumeLayout(false);
            this.ConfigurationEditToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
