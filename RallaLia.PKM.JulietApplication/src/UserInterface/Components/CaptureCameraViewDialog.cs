/*
 * Shows a small fixed-border form where the user names a new camera view, and checks that name
 * before the form may close with OK. The Capture click handler runs three checks in order: the
 * name is not empty, it is not a preset view name, and the active configuration's camera data
 * manager has no setting with that name. When a check fails, the handler shows a message box,
 * refocuses the text box and clears m_CanLeaveDialog. The Closing handler reads that flag to
 * cancel the pending close and then resets it. Callers read NewViewName once the dialog returns.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.JulietApplication;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using MessageBox = System.Windows.Forms.MessageBox;
using Application = System.Windows.Forms.Application;
using ICameraDataManagerQueryService = RallaLia.Extensibility.KnowledgeObject.Configuration.ICameraDataManager;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
	public class CaptureCameraViewDialog
		: Form
	{
        /// <summary>
        /// Reads the text box directly, so it holds whatever was typed even after Cancel; callers
        /// should check DialogResult before using it.
        /// </summary>
        public string NewViewName
        {
            get { return m_NewViewTextBox.Text; }
        }

        #region constructors
        public CaptureCameraViewDialog(IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(context, "context");
                
            InitializeComponent();
            m_CurrentContext = context;
        }
        #endregion


		#region Component Designer generated code
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            // Drops the context reference on every call, including when disposing is false, before
            // the components and base form are released.
            m_CurrentContext = null;

            if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        private Button m_CaptureButton;
		private Button m_CancelButton;
        private TextBox m_NewViewTextBox;
		private Label NewNameTextboxLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CaptureCameraViewDialog));
            this.m_CaptureButton = new System.Windows.Forms.Button();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_NewViewTextBox = new System.Windows.Forms.TextBox();
            this.NewNameTextboxLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_CaptureButton
            // 
            resources.ApplyResources(this.m_CaptureButton, "m_CaptureButton");
            this.m_CaptureButton.Name = "m_CaptureButton";
            this.m_CaptureButton.Click += new System.EventHandler(this.m_CaptureButton_Click);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.m_CancelButton, "m_CancelButton");
            this.m_CancelButton.Name = "m_CancelButton";
            // 
            // m_NewViewTextBox
            // 
            resources.ApplyResources(this.m_NewViewTextBox, "m_NewViewTextBox");
            this.m_NewViewTextBox.Name = "m_NewViewTextBox";
            // 
            // NewNameTextboxLabel
            // 
            resources.ApplyResources(this.NewNameTextboxLabel, "NewNameTextboxLabel");
            this.NewNameTextboxLabel.Name = "NewNameTextboxLabel";
            // 
            // CaptureCameraViewDialog
            // 
            this.AcceptButton = this.m_CaptureButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.m_CancelButton;
            this.Controls.Add(this.m_NewViewTextBox);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_CaptureButton);
            this.Controls.Add(this.NewNameTextboxLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "CaptureCameraViewDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CaptureCameraViewDialog_Closing);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion


        #region private fields
        IKnowledgeObjectContext m_CurrentContext;
        #endregion private fields


        #region private methods
        private void m_CaptureButton_Click(object sender, EventArgs unused)
        {
            // Only an exactly empty string fails here; a name made only of spaces passes on to the
            // later checks.
            if (m_NewViewTextBox.Text.Equals(string.Empty))
            {
                DisplayError(ErrorMessages.CameraEmptyViewName);

                m_NewViewTextBox.Focus();

                m_CanLeaveDialog = false;
                return;
            }

            // The text is lowercased before the lookup, so "Front" is tested as "front" against
            // the preset strings exactly as they are stored, using Array.IndexOf's default string
            // equality.
            if (Array.IndexOf(presetViewNames, m_NewViewTextBox.Text.ToLower()) >= 0)
            {
                DisplayError(ErrorMessages.CameraPresetViewNameConflict);

                m_NewViewTextBox.SelectAll();
                m_NewViewTextBox.Focus();

                m_CanLeaveDialog = false;
                return;
            }

            // The duplicate check queries the active configuration at click time and passes the
            // text as typed, without the lowercasing used for the preset check.
            ICameraDataManagerQueryService serviceQuerier = m_CurrentContext.ActiveConfiguration.CameraDataManager;

            if (serviceQuerier.HasSetting(m_NewViewTextBox.Text))
            {
                DisplayError(ErrorMessages.CameraDuplicateUserDefinedView);

                m_NewViewTextBox.SelectAll();
                m_NewViewTextBox.Focus();

                m_CanLeaveDialog = false;
                return;
            }

            // All checks passed, so the dialog closes with DialogResult OK.
            m_CanLeaveDialog = true;
            DialogResult = DialogResult.OK;
        }

        private void CaptureCameraViewDialog_Closing(object sender, CancelEventArgs cancelEventArgument)
        {
            // The Capture click handler sets DialogResult OK only once its checks pass, so a failed
            // check never reaches this close.
            cancelEventArgument.Cancel = !m_CanLeaveDialog;

            // Resetting after every close attempt means a failed check cancels only one close, and
            // the next attempt, such as the window close box, goes through.
            m_CanLeaveDialog = true;
        }

        private void DisplayError(string message)
        {
            // Passing this form as owner keeps the message box in front of the dialog.
            MessageBox.Show(this,
                message,
                Application.ProductName,
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk
                );
        }

        /// <summary>
        /// Starts true so that Cancel or the close box closes the form normally until a check
        /// fails.
        /// </summary>
        private bool m_CanLeaveDialog = true;
		private readonly string[] presetViewNames =
			{
				JulietApplicationStrings.PresetViewNameLeft,
				JulietApplicationStrings.PresetViewNameRight,
				JulietApplicationStrings.PresetViewNameFront,
				JulietApplicationStrings.PresetViewNameBack,
				JulietApplicationStrings.PresetViewNameTop,
				JulietApplicationStrings.PresetViewNameBottom,
				JulietApplicationStrings.PresetViewNameNoSelection
			};
        #endregion private methods
	}
}
