namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.JulietApplication.Resources.Strings;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// Provides the wizard which converts authored N3D content into
    /// tasks.
    /// </summary>
    internal class AnimationToTaskWizard : Form
    {
        #region Events
        /// <summary>
        /// Fires when the "Next" button is clicked.
        /// </summary>
        public event EventHandler NextButtonClicked;

        /// <summary>
        /// Fires when the "Finish" button is clicked.
        /// </summary>
        public event EventHandler FinishButtonClicked;

        /// <summary>
        /// Fires when the "Cancel Wizard" button is clicked.
        /// </summary>
        public event EventHandler CancelTaskButtonClicked;
        #endregion

        #region Member variables

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// This is the panel which the wizard caller populates.
        /// </summary>
        private System.Windows.Forms.Panel m_ControlPanel;

        /// <summary>
        /// The dividing line panel.
        /// </summary>
        private System.Windows.Forms.Panel m_SplitPanel;

        /// <summary>
        /// Holds the "Finish" and "Next" buttons.
        /// </summary>
        private System.Windows.Forms.Panel m_ButtonPanel;

        /// <summary>
        /// The "Finish" button.
        /// </summary>
        private System.Windows.Forms.Button m_FinishButton;

        /// <summary>
        /// The "Next" button.
        /// </summary>
        private System.Windows.Forms.Button m_NextButton;

        /// <summary>
        /// The header label in the left hand panel.
        /// </summary>
        private System.Windows.Forms.Label m_LeftHeader;

        /// <summary>
        /// Shows the progress through the wizard steps.
        /// </summary>
        private RallaLia.PKM.JulietApplication.UserInterface.Components.ProgressCircles ProgressControl;

        /// <summary>
        /// The "Cancel Task Wizard" button.
        /// </summary>
        private System.Windows.Forms.Button m_CancelTaskButton;

        /// <summary>
        /// The descriptive text in the left hand panel.
        /// </summary>
        private System.Windows.Forms.Label m_LeftDescription;
        #endregion

        /// <summary>
        /// Constructs the object.
        /// </summary>
        public AnimationToTaskWizard()
        {
            // This creates every control field, and all other members assume it has run.
            this.InitializeComponent();
        }

        #region Properties
        /// <summary>
        /// Gets the area you should populate with the middle control - usually a Paragraph control. 
        /// </summary>
        public Control ControlArea
        {
            // Controls the caller adds here are owned by the form and are disposed with it.
            get { return this.m_ControlPanel; }
        }

        /// <summary>
        /// Gets the next button.
        /// </summary>
        public Button NextButton
        {
            get { return this.m_NextButton; }
        }

        /// <summary>
        /// Gets the finish button.
        /// </summary>
        public Button FinishButton
        {
            get { return this.m_FinishButton; }
        }

        /// <summary>
        /// Gets the button to cancel the task.
        /// </summary>
        public Button CancelTaskButton
        {
            get { return this.m_CancelTaskButton; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Can be used to prevent progression.
        /// </summary>
        /// <param name="enable">The value flag you want to set.</param>
        public void EnableNextButton(bool enable)
        {
            // A disabled button raises no Click, so NextButtonClicked stays silent until this is
            // set back to true.
            this.m_NextButton.Enabled = enable;
        }

        /// <summary>
        /// Sets the header text in the left hand panel.
        /// </summary>
        /// <param name="text">String being a header.</param>
        public void SetLeftHeaderText(string text)
        {
            // Null is rejected, but an empty string is accepted and shows a blank header.
            Precondition.ObjectNotNull(text, "text");
            this.m_LeftHeader.Text = text;
        }

        /// <summary>
        /// Sets the descriptive text in the left hand panel.
        /// </summary>
        /// <param name="text">The text you would like to be descriptive.</param>
        public void SetLeftHeaderDescription(string text)
        {
            // Null is rejected, but an empty string is accepted and clears the description.
            Precondition.ObjectNotNull(text, "text");
            this.m_LeftDescription.Text = text;
        }

        /// <summary>
        /// Sets the number of steps the wizard will have.
        /// </summary>
        /// <remarks>
        /// This includes the first step of selecting an N3D file. <b>Note:</b> This
        /// does not count the number of actual AnimationStep objects, but the total 
        /// number of steps the wizard will walk.
        /// </remarks>
        /// <param name="stepCount">The number of steps.</param>
        public void SetNumberOfSteps(int stepCount)
        {
            // Zero is accepted and shows no circles. Negative counts are rejected.
            Precondition.Check(stepCount >= 0, "step count must be nonneg");

            // Bringing the circles in front of overlapping sibling controls happens only when
            // there is something to show. With zero steps the z-order is left as it is, and
            // nothing here ever sends the circles back again.
            if (stepCount > 0)
            {
                ProgressControl.BringToFront();
            }

            this.ProgressControl.TotalCircles = stepCount;
            // This repaints now rather than waiting for the next paint message, so the new count
            // shows at once.
            this.ProgressControl.Refresh();
        }

        /// <summary>
        /// Sets the current step of the wizard progress circles.
        /// </summary>
        /// <param name="currentIndex">
        /// The current index - note that dead indices can happen in situations
        /// where a step is unappliable (if there are no binary inputs, for example).
        /// This is why there is no relation between this value and the current index
        /// into the vector of wizard steps.
        /// </param>
        public void SetCurrentStep(int currentIndex)
        {
            // The bound is the current TotalCircles, so SetNumberOfSteps must come first. After
            // Finish or a confirmed cancel the total is zero, and every index fails this check
            // until the step count is set again.
            Precondition.Check(currentIndex < this.ProgressControl.TotalCircles, "index must be within step total");
            this.ProgressControl.CurrentCircle = currentIndex;
            // This repaints at once so the highlighted circle changes before the caller continues.
            this.ProgressControl.Refresh();
        }

        /// <summary>
        /// Called when the next button is clicked, raises an event for interested outside parties.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event data.</param>
        private void OnNextClicked(object sender, EventArgs e)
        {
            if (this.NextButtonClicked != null)
            {
                // The sender passed on is this wizard, not the button, so handlers can reach the
                // wizard's members through it.
                this.NextButtonClicked(this, e);
            }
        }

        /// <summary>
        /// Called when the finish button is clicked, raises an event for interested outside parties.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event data.</param>
        private void OnFinishClicked(object sender, EventArgs e)
        {
            // The circles are cleared before handlers run, so a handler sees zero steps. Reusing
            // the wizard needs a new SetNumberOfSteps call. No Refresh is done here, so the old
            // circles may stay drawn until the next repaint.
            this.ProgressControl.TotalCircles = 0;
            if (this.FinishButtonClicked != null)
            {
                this.FinishButtonClicked(this, e);
            }
        }

        /// <summary>
        /// Called when the cancel task button is clicked, raises an event for interested outside parties.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Event data.</param>
        private void OnCancelTaskClicked(object sender, EventArgs e)
        {
            // Only a Yes answer continues. No returns at once, leaving the step count untouched
            // and raising no event.
            if (MessageBox.Show(JulietApplicationStrings.TaskWizardCancelTask, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                return;
            }

            // This is reached only after the user confirms, so declining leaves the progress state
            // as it was.
            this.ProgressControl.TotalCircles = 0;
            if (this.CancelTaskButtonClicked != null)
            {
                this.CancelTaskButtonClicked(this, e);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if disposing, false otherwise.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            // The base call disposes the child controls in the Controls collection, including
            // anything the caller put in the control area.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1502:AvoidExcessiveComplexity", Justification = "The entire control was designed by the visual design environment.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Building visual controls leads to coupling.")]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AnimationToTaskWizard));
            this.m_ControlPanel = new System.Windows.Forms.Panel();
            this.m_SplitPanel = new System.Windows.Forms.Panel();
            this.m_ButtonPanel = new System.Windows.Forms.Panel();
            this.m_NextButton = new System.Windows.Forms.Button();
            this.m_FinishButton = new System.Windows.Forms.Button();
            this.m_CancelTaskButton = new System.Windows.Forms.Button();
            this.m_LeftHeader = new System.Windows.Forms.Label();
            this.m_LeftDescription = new System.Windows.Forms.Label();
            this.ProgressControl = new RallaLia.PKM.JulietApplication.UserInterface.Components.ProgressCircles();
            this.m_ButtonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ControlPanel
            // 
            resources.ApplyResources(this.m_ControlPanel, "m_ControlPanel");
            this.m_ControlPanel.BackColor = System.Drawing.SystemColors.Control;
            this.m_ControlPanel.Name = "m_ControlPanel";
            // 
            // m_SplitPanel
            // 
            this.m_SplitPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.m_SplitPanel, "m_SplitPanel");
            this.m_SplitPanel.Name = "m_SplitPanel";
            // 
            // m_ButtonPanel
            // 
            this.m_ButtonPanel.BackColor = System.Drawing.SystemColors.Control;
            this.m_ButtonPanel.Controls.Add(this.m_NextButton);
            this.m_ButtonPanel.Controls.Add(this.m_FinishButton);
            this.m_ButtonPanel.Controls.Add(this.m_CancelTaskButton);
            resources.ApplyResources(this.m_ButtonPanel, "m_ButtonPanel");
            this.m_ButtonPanel.Name = "m_ButtonPanel";
            // 
            // m_NextButton
            // 
            resources.ApplyResources(this.m_NextButton, "m_NextButton");
            this.m_NextButton.Name = "m_NextButton";
            this.m_NextButton.UseVisualStyleBackColor = true;
            this.m_NextButton.Click += new System.EventHandler(this.OnNextClicked);
            // 
            // m_FinishButton
            // 
            resources.ApplyResources(this.m_FinishButton, "m_FinishButton");
            this.m_FinishButton.Name = "m_FinishButton";
            this.m_FinishButton.UseVisualStyleBackColor = true;
            this.m_FinishButton.Click += new System.EventHandler(this.OnFinishClicked);
            // 
            // m_CancelTaskButton
            // 
            resources.ApplyResources(this.m_CancelTaskButton, "m_CancelTaskButton");
            this.m_CancelTaskButton.Name = "m_CancelTaskButton";
            this.m_CancelTaskButton.UseVisualStyleBackColor = true;
            this.m_CancelTaskButton.Click += new System.EventHandler(this.OnCancelTaskClicked);
            // 
            // m_LeftHeader
            // 
            resources.ApplyResources(this.m_LeftHeader, "m_LeftHeader");
            this.m_LeftHeader.BackColor = System.Drawing.Color.White;
            this.m_LeftHeader.Name = "m_LeftHeader";
            // 
            // m_LeftDescription
            // 
            resources.ApplyResources(this.m_LeftDescription, "m_LeftDescription");
            this.m_LeftDescription.BackColor = System.Drawing.Color.White;
            this.m_LeftDescription.Name = "m_LeftDescription";
            // 
            // ProgressControl
            // 
            resources.ApplyResources(this.ProgressControl, "ProgressControl");
            this.ProgressControl.BackColor = System.Drawing.SystemColors.Control;
            this.ProgressControl.CurrentCircle = 2;
            this.ProgressControl.Name = "ProgressControl";
            this.ProgressControl.TotalCircles = 0;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ControlBox = false;
            this.Controls.Add(this.m_SplitPanel);
            this.Controls.Add(this.m_LeftDescription);
            this.Controls.Add(this.ProgressControl);
            this.Controls.Add(this.m_ButtonPanel);
            this.Controls.Add(this.m_ControlPanel);
            this.Controls.Add(this.m_LeftHeader);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "AnimationToTaskWizard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.m_ButtonPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
