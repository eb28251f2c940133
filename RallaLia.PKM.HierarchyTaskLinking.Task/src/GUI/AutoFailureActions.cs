using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using RallaLia.PKM.HierarchyTaskLinking.PartsBin;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Framework.ObjectManagement.TaskManagement;

namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI
{
	/// <summary>
	/// This control is used by ProceduralTask as part of the model editing process.  Please
	/// follow the directions in that task's documentation to learn how to apply
	/// a procedural task to a process.
	/// </summary>
	public class AutoFailureActions : System.Windows.Forms.UserControl
	{
        private System.ComponentModel.IContainer components;
        private TextBox m_ProceedOnFailMessage;
        private Label m_FailureMessageLabel;
        private CheckBox m_ProceedOnFailCheckBox;
        private GroupBox m_SecondLevelGroup;
        private CheckBox m_IncludeSecondLevelFeedbackBox;
        private CheckBox m_IncludeFirstLevelFeedbackBox;
        private GroupBox m_FirstLevelGroup;
        private FailureCalloutProperties m_FirstLevelProperties;
        private FailureCalloutProperties m_SecondLevelProperties;
        private GroupBox m_AddLastFailureGroup;

        #region Public Properties/Methods
        /// <summary>
        /// The flag that determines whether the first failed attempt generates call-out feedback.
        /// </summary>
        public bool IncludeFirstLevelFeedback
        {
            get { return m_IncludeFirstLevelFeedbackBox.Checked; }
            // Setting Checked to a new value raises CheckedChanged, which runs the handlers.
            // Setting this to false also clears the second-level box. When restoring state, set
            // this before IncludeSecondLevelFeedback so a saved second-level value is not cleared
            // afterwards.
            set { m_IncludeFirstLevelFeedbackBox.Checked = value; }
        }

		  /// <summary>
		  /// The flag that determines whether the second failed attempt generates call-out feedback.
		  /// </summary>
        public bool IncludeSecondLevelFeedback
        {
            get { return m_IncludeSecondLevelFeedbackBox.Checked; }
            set { m_IncludeSecondLevelFeedbackBox.Checked = value; }
        }

        /// <summary>
        /// The call-out displayed for a first failed attempt.
        /// </summary>
        public string FirstLevelCalloutText 
        { 
            // These properties keep no state of their own. They read and write the child controls
            // directly.
            get { return m_FirstLevelProperties.CalloutText; }
            set { m_FirstLevelProperties.CalloutText = value; }
        }

        /// <summary>
        /// The prompt displayed for a first failed attempt.
        /// </summary>
        public string FirstLevelPromptText 
        { 
            get { return m_FirstLevelProperties.PromptText; }
            set { m_FirstLevelProperties.PromptText = value; }
        }

        /// <summary>
        /// The call-out displayed for a second failed attempt.
        /// </summary>
        public string SecondLevelCalloutText 
        { 
            get { return m_SecondLevelProperties.CalloutText; }
            set { m_SecondLevelProperties.CalloutText = value; }
        }

        /// <summary>
        /// The prompt displayed for a second failed attempt.
        /// </summary>
        public string SecondLevelPromptText 
        { 
            get { return m_SecondLevelProperties.PromptText; }
            set { m_SecondLevelProperties.PromptText = value; }
        }

        /// <summary>
        /// The flag that determines whether the first failed attempt's call-out is a part or entity call-out.
        /// </summary>
        public bool FirstCalloutPointsToPart 
        { 
            // The designer starts this false for the first level and true for the second.
            get { return m_FirstLevelProperties.IsPartCallout; }
            set { m_FirstLevelProperties.IsPartCallout = value; }
        }

        /// <summary>
        /// The flag that determines whether the second failed attempt's call-out is a part or entity call-out.
        /// </summary>
        public bool SecondCalloutPointsToPart 
        { 
            get { return m_SecondLevelProperties.IsPartCallout; }
            set { m_SecondLevelProperties.IsPartCallout = value; }
        }

        /// <summary>
        /// The flag that determines whether the task proceeds even when an incorrect attemp is made.
        /// </summary>
        public bool AddProceedOnFailAction 
        {
            get { return m_ProceedOnFailCheckBox.Checked; }
            set { m_ProceedOnFailCheckBox.Checked = value; }
        }

        /// <summary>
        /// A message that is displayed when the task is set to proceed on an incorrect attempt.
        /// </summary>
        public string ProceedOnFailActionMessage
        {
            get { return m_ProceedOnFailMessage.Text; }
            set { m_ProceedOnFailMessage.Text = value; }
        }

        /// <summary>
        /// Transfers the UI properties to the task.
        /// </summary>
        /// <param name="proceedeOnFailure">Determines whether or not the task is set to proceed</param>
		  /// <param name="proceedeOnFailureMessage">Fill with the message to display when a task proceeds</param>
        /// <param name="automaticActions">Fill with the list of actions the task should take on failures.</param>
        public void PopulateTask(out bool proceedeOnFailure, out string proceedeOnFailureMessage, out List<IAutoTaskAction> automaticActions)
        {
            proceedeOnFailure = AddProceedOnFailAction;
				// The message is handed back even when proceeding on failure is off.
				proceedeOnFailureMessage = ProceedOnFailActionMessage;
            // A new list is built on every call, so the caller never gets null. It is empty when
            // neither level is checked.
            automaticActions = new List<IAutoTaskAction>();
            if (IncludeFirstLevelFeedback)
                automaticActions.Add(new AutoTaskAction(FirstLevelCalloutText, FirstLevelPromptText, !FirstCalloutPointsToPart));
            if (IncludeSecondLevelFeedback)
                automaticActions.Add(new AutoTaskAction(SecondLevelCalloutText, SecondLevelPromptText, !SecondCalloutPointsToPart));
        }
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
		  public AutoFailureActions()
		  {
				InitializeComponent();
		  }

        #region Private Methods
        /// <summary>
        /// Handles setting up the state of the control when a level is enabled or disabled.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnFirstLevelCheckChanged(object sender, System.EventArgs e)
        {
            if (!m_IncludeFirstLevelFeedbackBox.Checked)
            {
                // This keeps the second level from being on without the first. Clearing it raises
                // the second box's own handler, so RefreshUI runs twice here.
                m_IncludeSecondLevelFeedbackBox.Checked = false;
            }
            RefreshUI();
        }

        /// <summary>
        /// Handles setting up the state of the control when the second level is enabled or disabled.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnSecondLevelCheckChanged(object sender, System.EventArgs e)
        {
            RefreshUI();
        }

        /// <summary>
        /// Handles setting up the state of the control when the proceed option is enabled or disabled.
        /// </summary>
        /// <param name="sender">Sender of this event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnProceedOnFailCheckChanged(object sender, System.EventArgs e)
        {
            RefreshUI();
        }

        /// <summary>
        /// Updates the enabled states of all UI elements.
        /// </summary>
        private void RefreshUI()
        {
            // One value drives both controls. The second-level check box can only be changed while
            // the first level is on.
            m_FirstLevelGroup.Enabled = m_IncludeSecondLevelFeedbackBox.Enabled = m_IncludeFirstLevelFeedbackBox.Checked;
            // The second-level settings need both boxes checked. The first box is tested again
            // because the second box's Checked value can be set from code while it is disabled.
            m_SecondLevelGroup.Enabled = m_IncludeFirstLevelFeedbackBox.Checked && m_IncludeSecondLevelFeedbackBox.Checked;
            // The label and message box follow the proceed check box only. They do not depend on
            // either feedback level.
            m_FailureMessageLabel.Enabled = m_ProceedOnFailMessage.Enabled = m_ProceedOnFailCheckBox.Checked;
        }
        #endregion

        /// <summary>
        /// Cleans up the control when it is being disposed.
        /// </summary>
        /// <param name="disposing">User has called dispose and not finalize.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoFailureActions));
            this.m_ProceedOnFailMessage = new System.Windows.Forms.TextBox();
            this.m_FailureMessageLabel = new System.Windows.Forms.Label();
            this.m_ProceedOnFailCheckBox = new System.Windows.Forms.CheckBox();
            this.m_SecondLevelGroup = new System.Windows.Forms.GroupBox();
            this.m_IncludeSecondLevelFeedbackBox = new System.Windows.Forms.CheckBox();
            this.m_IncludeFirstLevelFeedbackBox = new System.Windows.Forms.CheckBox();
            this.m_FirstLevelGroup = new System.Windows.Forms.GroupBox();
            this.m_AddLastFailureGroup = new System.Windows.Forms.GroupBox();
            this.m_SecondLevelProperties = new RallaLia.PKM.HierarchyTaskLinking.Task.GUI.FailureCalloutProperties();
            this.m_FirstLevelProperties = new RallaLia.PKM.HierarchyTaskLinking.Task.GUI.FailureCalloutProperties();
            this.m_SecondLevelGroup.SuspendLayout();
            this.m_FirstLevelGroup.SuspendLayout();
            this.m_AddLastFailureGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ProceedOnFailMessage
            // 
            resources.ApplyResources(this.m_ProceedOnFailMessage, "m_ProceedOnFailMessage");
            this.m_ProceedOnFailMessage.Name = "m_ProceedOnFailMessage";
            // 
            // m_FailureMessageLabel
            // 
            resources.ApplyResources(this.m_FailureMessageLabel, "m_FailureMessageLabel");
            this.m_FailureMessageLabel.Name = "m_FailureMessageLabel";
            // 
            // m_ProceedOnFailCheckBox
            // 
            resources.ApplyResources(this.m_ProceedOnFailCheckBox, "m_ProceedOnFailCheckBox");
            this.m_ProceedOnFailCheckBox.Name = "m_ProceedOnFailCheckBox";
            this.m_ProceedOnFailCheckBox.UseVisualStyleBackColor = true;
            this.m_ProceedOnFailCheckBox.CheckedChanged += new System.EventHandler(this.OnProceedOnFailCheckChanged);
            // 
            // m_SecondLevelGroup
            // 
            resources.ApplyResources(this.m_SecondLevelGroup, "m_SecondLevelGroup");
            this.m_SecondLevelGroup.Controls.Add(this.m_SecondLevelProperties);
            this.m_SecondLevelGroup.Name = "m_SecondLevelGroup";
            this.m_SecondLevelGroup.TabStop = false;
            // 
            // m_IncludeSecondLevelFeedbackBox
            // 
            resources.ApplyResources(this.m_IncludeSecondLevelFeedbackBox, "m_IncludeSecondLevelFeedbackBox");
            this.m_IncludeSecondLevelFeedbackBox.Name = "m_IncludeSecondLevelFeedbackBox";
            this.m_IncludeSecondLevelFeedbackBox.UseVisualStyleBackColor = true;
            this.m_IncludeSecondLevelFeedbackBox.CheckedChanged += new System.EventHandler(this.OnSecondLevelCheckChanged);
            // 
            // m_IncludeFirstLevelFeedbackBox
            // 
            resources.ApplyResources(this.m_IncludeFirstLevelFeedbackBox, "m_IncludeFirstLevelFeedbackBox");
            this.m_IncludeFirstLevelFeedbackBox.Name = "m_IncludeFirstLevelFeedbackBox";
            this.m_IncludeFirstLevelFeedbackBox.UseVisualStyleBackColor = true;
            this.m_IncludeFirstLevelFeedbackBox.CheckedChanged += new System.EventHandler(this.OnFirstLevelCheckChanged);
            // 
            // m_FirstLevelGroup
            // 
            resources.ApplyResources(this.m_FirstLevelGroup, "m_FirstLevelGroup");
            this.m_FirstLevelGroup.Controls.Add(this.m_FirstLevelProperties);
            this.m_FirstLevelGroup.Name = "m_FirstLevelGroup";
            this.m_FirstLevelGroup.TabStop = false;
            // 
            // m_AddLastFailureGroup
            // 
            resources.ApplyResources(this.m_AddLastFailureGroup, "m_AddLastFailureGroup");
            this.m_AddLastFailureGroup.Controls.Add(this.m_ProceedOnFailMessage);
            this.m_AddLastFailureGroup.Controls.Add(this.m_FailureMessageLabel);
            this.m_AddLastFailureGroup.Name = "m_AddLastFailureGroup";
            this.m_AddLastFailureGroup.TabStop = false;
            // 
            // m_SecondLevelProperties
            // 
            resources.ApplyResources(this.m_SecondLevelProperties, "m_SecondLevelProperties");
            this.m_SecondLevelProperties.CalloutText = "This is the correct part.";
            this.m_SecondLevelProperties.IsPartCallout = true;
            this.m_SecondLevelProperties.Name = "m_SecondLevelProperties";
            this.m_SecondLevelProperties.PromptText = "Click to Continue";
            // 
            // m_FirstLevelProperties
            // 
            this.m_FirstLevelProperties.CalloutText = "Wrong part.";
            this.m_FirstLevelProperties.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.m_FirstLevelProperties, "m_FirstLevelProperties");
            this.m_FirstLevelProperties.IsPartCallout = false;
            this.m_FirstLevelProperties.Name = "m_FirstLevelProperties";
            this.m_FirstLevelProperties.PromptText = "Click to Continue";
            // 
            // AutoFailureActions
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_ProceedOnFailCheckBox);
            this.Controls.Add(this.m_IncludeSecondLevelFeedbackBox);
            this.Controls.Add(this.m_AddLastFailureGroup);
            this.Controls.Add(this.m_IncludeFirstLevelFeedbackBox);
            this.Controls.Add(this.m_SecondLevelGroup);
            this.Controls.Add(this.m_FirstLevelGroup);
            resources.ApplyResources(this, "$this");
            this.Name = "AutoFailureActions";
            this.m_SecondLevelGroup.ResumeLayout(false);
            this.m_FirstLevelGroup.ResumeLayout(false);
            this.m_AddLastFailureGroup.ResumeLayout(false);
            this.m_AddLastFailureGroup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
	}
}
