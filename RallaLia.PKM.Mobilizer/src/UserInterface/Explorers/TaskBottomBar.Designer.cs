using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System;
using RallaLia.PKM.Mobilizer.Properties;

namespace RallaLia.PKM.Mobilizer.UserInterface.Explorers
{
    partial class TaskBottomBar
    {
        #region Designer Generated Code

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.m_TableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.m_StepNameLabel = new System.Windows.Forms.Label();
            this.m_StepDescriptionLabel = new System.Windows.Forms.Label();
            this.m_TopToolstrip = new System.Windows.Forms.ToolStrip();
            this.m_TasksLabel = new System.Windows.Forms.ToolStripLabel();
            this.m_TaskListDropDown = new System.Windows.Forms.ToolStripComboBox();
            this.m_PlayButton = new System.Windows.Forms.ToolStripButton();
            this.m_PauseButton = new System.Windows.Forms.ToolStripButton();
            this.m_StopButton = new System.Windows.Forms.ToolStripButton();
            this.m_TasksStepsSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.m_StepsLabel = new System.Windows.Forms.ToolStripLabel();
            this.m_StepListSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.m_StepListDropDown = new System.Windows.Forms.ToolStripDropDownButton();
            this.m_TitleBar = new RallaLia.PKM.Mobilizer.UserInterface.ExplorerTitleBar();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.m_TableLayoutPanel.SuspendLayout();
            this.m_TopToolstrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.m_TableLayoutPanel);
            this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(695, 109);
            this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolStripContainer1.Location = new System.Drawing.Point(0, 16);
            this.toolStripContainer1.Name = "toolStripContainer1";
            this.toolStripContainer1.Size = new System.Drawing.Size(695, 134);
            this.toolStripContainer1.TabIndex = 1;
            this.toolStripContainer1.Text = "toolStripContainer1";
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.m_TopToolstrip);
            // 
            // m_TableLayoutPanel
            // 
            this.m_TableLayoutPanel.AutoScroll = true;
            this.m_TableLayoutPanel.BackColor = System.Drawing.Color.White;
            this.m_TableLayoutPanel.ColumnCount = 1;
            this.m_TableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_TableLayoutPanel.Controls.Add(this.m_StepNameLabel, 0, 0);
            this.m_TableLayoutPanel.Controls.Add(this.m_StepDescriptionLabel, 0, 1);
            this.m_TableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_TableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.m_TableLayoutPanel.Name = "m_TableLayoutPanel";
            this.m_TableLayoutPanel.RowCount = 2;
            this.m_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_TableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.m_TableLayoutPanel.Size = new System.Drawing.Size(695, 109);
            this.m_TableLayoutPanel.TabIndex = 0;
            // 
            // m_StepNameLabel
            // 
            this.m_StepNameLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.m_StepNameLabel.AutoSize = true;
            this.m_StepNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_StepNameLabel.Location = new System.Drawing.Point(347, 0);
            this.m_StepNameLabel.Name = "m_StepNameLabel";
            this.m_StepNameLabel.Size = new System.Drawing.Size(0, 24);
            this.m_StepNameLabel.TabIndex = 0;
            this.m_StepNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_StepDescriptionLabel
            // 
            this.m_StepDescriptionLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.m_StepDescriptionLabel.AutoSize = true;
            this.m_StepDescriptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_StepDescriptionLabel.Location = new System.Drawing.Point(347, 24);
            this.m_StepDescriptionLabel.Name = "m_StepDescriptionLabel";
            this.m_StepDescriptionLabel.Size = new System.Drawing.Size(0, 17);
            this.m_StepDescriptionLabel.TabIndex = 1;
            this.m_StepDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_TopToolstrip
            // 
            this.m_TopToolstrip.Dock = System.Windows.Forms.DockStyle.None;
            this.m_TopToolstrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_TopToolstrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_TasksLabel,
            this.m_TaskListDropDown,
            this.m_PlayButton,
            this.m_PauseButton,
            this.m_StopButton,
            this.m_TasksStepsSeparator,
            this.m_StepsLabel,
            this.m_StepListSeparator,
            this.m_StepListDropDown});
            this.m_TopToolstrip.Location = new System.Drawing.Point(0, 0);
            this.m_TopToolstrip.Name = "m_TopToolstrip";
            this.m_TopToolstrip.Size = new System.Drawing.Size(695, 25);
            this.m_TopToolstrip.Stretch = true;
            this.m_TopToolstrip.TabIndex = 0;
            // 
            // m_TasksLabel
            // 
            this.m_TasksLabel.Name = "m_TasksLabel";
            this.m_TasksLabel.Size = new System.Drawing.Size(34, 22);
            this.m_TasksLabel.Text = "Task:";
            // 
            // m_TaskListDropDown
            // 
            this.m_TaskListDropDown.AutoSize = false;
            this.m_TaskListDropDown.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_TaskListDropDown.MaxDropDownItems = 100;
            this.m_TaskListDropDown.Name = "m_TaskListDropDown";
            this.m_TaskListDropDown.Size = new System.Drawing.Size(120, 23);
            this.m_TaskListDropDown.ToolTipText = "Select a task to play";
            this.m_TaskListDropDown.DropDown += new System.EventHandler(this.OnTaskListDropDownShown);
            this.m_TaskListDropDown.DropDownClosed += new System.EventHandler(this.OnTaskListDropDownClosed);
            this.m_TaskListDropDown.SelectedIndexChanged += new System.EventHandler(this.OnTaskListDropDownSelectedIndexChanged);
            // 
            // m_PlayButton
            // 
            this.m_PlayButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_PlayButton.Enabled = false;
            this.m_PlayButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.Play;
            this.m_PlayButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_PlayButton.Name = "m_PlayButton";
            this.m_PlayButton.Size = new System.Drawing.Size(23, 22);
            this.m_PlayButton.Text = "Play";
            this.m_PlayButton.ToolTipText = "Start Task";
            this.m_PlayButton.Click += new System.EventHandler(this.OnPlayButtonClicked);
            // 
            // m_PauseButton
            // 
            this.m_PauseButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_PauseButton.Enabled = false;
            this.m_PauseButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.Pause;
            this.m_PauseButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_PauseButton.Name = "m_PauseButton";
            this.m_PauseButton.Size = new System.Drawing.Size(23, 22);
            this.m_PauseButton.Text = "Suspend";
            this.m_PauseButton.ToolTipText = "Suspend Task";
            this.m_PauseButton.Visible = false;
            this.m_PauseButton.Click += new System.EventHandler(this.OnPauseButtonClicked);
            // 
            // m_StopButton
            // 
            this.m_StopButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_StopButton.Enabled = false;
            this.m_StopButton.Image = global::RallaLia.PKM.Mobilizer.Properties.Resources.Stop;
            this.m_StopButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_StopButton.Name = "m_StopButton";
            this.m_StopButton.Size = new System.Drawing.Size(23, 22);
            this.m_StopButton.Text = "Stop";
            this.m_StopButton.ToolTipText = "Stop Task";
            this.m_StopButton.Click += new System.EventHandler(this.OnStopButtonClicked);
            // 
            // m_TasksStepsSeparator
            // 
            this.m_TasksStepsSeparator.Name = "m_TasksStepsSeparator";
            this.m_TasksStepsSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // m_StepsLabel
            // 
            this.m_StepsLabel.Enabled = false;
            this.m_StepsLabel.Name = "m_StepsLabel";
            this.m_StepsLabel.Size = new System.Drawing.Size(53, 22);
            this.m_StepsLabel.Text = "Step: 0/0";
            // 
            // m_StepListSeparator
            // 
            this.m_StepListSeparator.Name = "m_StepListSeparator";
            this.m_StepListSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // m_StepListDropDown
            // 
            this.m_StepListDropDown.Enabled = false;
            this.m_StepListDropDown.Name = "m_StepListDropDown";
            this.m_StepListDropDown.Size = new System.Drawing.Size(69, 22);
            this.m_StepListDropDown.Text = "Steps List";
            this.m_StepListDropDown.ToolTipText = "Select the step to jump to";
            // 
            // m_TitleBar
            // 
            this.m_TitleBar.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TitleBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_TitleBar.ForeColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.m_TitleBar.Location = new System.Drawing.Point(0, 0);
            this.m_TitleBar.Name = "m_TitleBar";
            this.m_TitleBar.Size = new System.Drawing.Size(695, 16);
            this.m_TitleBar.TabIndex = 0;
            this.m_TitleBar.Text = "Tasks";
            // 
            // TaskBottomBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.toolStripContainer1);
            this.Controls.Add(this.m_TitleBar);
            this.Name = "TaskBottomBar";
            this.Size = new System.Drawing.Size(695, 150);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.m_TableLayoutPanel.ResumeLayout(false);
            this.m_TableLayoutPanel.PerformLayout();
            this.m_TopToolstrip.ResumeLayout(false);
            this.m_TopToolstrip.PerformLayout();
            this.ResumeLayout(false);

        }

        private ExplorerTitleBar m_TitleBar;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.ToolStrip m_TopToolstrip;
        private System.Windows.Forms.ToolStripComboBox m_TaskListDropDown;
        private System.Windows.Forms.ToolStripButton m_PlayButton;
        private System.Windows.Forms.ToolStripButton m_StopButton;
        private System.Windows.Forms.ToolStripSeparator m_TasksStepsSeparator;
        private System.Windows.Forms.ToolStripLabel m_StepsLabel;
        private System.Windows.Forms.ToolStripDropDownButton m_StepListDropDown;
        private System.Windows.Forms.ToolStripLabel m_TasksLabel;
        private System.Windows.Forms.ToolStripButton m_PauseButton;
        private System.Windows.Forms.TableLayoutPanel m_TableLayoutPanel;
        private System.Windows.Forms.Label m_StepNameLabel;
        private System.Windows.Forms.Label m_StepDescriptionLabel;
        private System.Windows.Forms.ToolStripSeparator m_StepListSeparator;

        #endregion

        #region Fields

        private static readonly string StepCountLabelText = "Step: {0} of {1}";
        private static readonly string DefaultStepLabelText = "Select a Task to Play";

        private static readonly string StartTaskConfirmation = 
            "Are you sure you want to start a new task before completing the last one?";

        private static readonly Bitmap StepIconSucceeded = new Bitmap(
            Assembly.GetExecutingAssembly().GetManifestResourceStream("RallaLia.PKM.Mobilizer.UserInterface.Resources.Icons.Task_Check_Mark_Viewer.png"));

        private static readonly Bitmap StepIconFailed = new Bitmap(
            Assembly.GetExecutingAssembly().GetManifestResourceStream("RallaLia.PKM.Mobilizer.UserInterface.Resources.Icons.Task_Red_X_Viewer.png"));

        private static readonly Bitmap StepIconActive = new Bitmap(
            Assembly.GetExecutingAssembly().GetManifestResourceStream("RallaLia.PKM.Mobilizer.UserInterface.Resources.Icons.Task_Arrow_Viewer.png"));

        private static readonly Bitmap StepIconBullet = new Bitmap(
            Assembly.GetExecutingAssembly().GetManifestResourceStream("RallaLia.PKM.Mobilizer.UserInterface.Resources.Icons.Task_Bullet_Viewer.png"));

        private static readonly int DropDownTextBufferRoom = 10;
        private static readonly string ResumeTaskTooltip = "Resume Task";
        private static readonly string StartTaskTooltip = "Start Task";
        #endregion
    }
}
