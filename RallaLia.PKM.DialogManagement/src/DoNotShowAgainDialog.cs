using System;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.DialogManagement
{
	/// <summary>
	/// Replacement for a MessageBox. Instances of this class will appear like a MessageBox but
    /// will have a check box for "Do not show this dialog box again."
	/// </summary>
	public class DoNotShowAgainDialog : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Label m_DialogMessage;
        private System.Windows.Forms.PictureBox m_DialogIcon;
        private System.Windows.Forms.CheckBox m_DoNotShowAgainCheckBox;
		private System.Windows.Forms.Button m_OKButton;
		private System.Windows.Forms.Button m_CancelButton;
		private System.Windows.Forms.Button m_YesButton;
		private System.Windows.Forms.Button m_NoButton;
        private System.Windows.Forms.Panel m_BottomPanel;
        
        /// <summary>
        /// One manager per process, shared by every Show call. It is created when the class is
        /// first used; that reads the preferences file and may show its error box at that moment.
        /// </summary>
        private static DialogManager s_DialogManager = new DialogManager();
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Gets the dialog preference manager.
		/// </summary>
		public static DialogManager DialogManager
		{
			get {return DoNotShowAgainDialog.s_DialogManager;}
		}
		
		/// <summary>
		/// Constructor. Constructor is private, only accessible from the 
		/// class itself.
		/// </summary>
		private DoNotShowAgainDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Shows a dialog box.
		/// </summary>
		/// <param name="owner">The window that owns the dialog box, or null.</param>
		/// <param name="message">The message to display.</param>
		/// <param name="caption">The title of the dialog box.</param>
		/// <param name="button">The group of buttons to be shown.</param>
		/// <param name="icon">The icon to show.</param>
		/// <param name="defaultResult">The result to return if the user has
		/// previously opted to not show the dialog box.</param>
		/// <param name="id">The unique ID (unique throughout all assemblies) 
		/// associated with the dialog box.</param>
		/// <returns>One of the DialogResult values.</returns>
		public static DialogResult Show(IWin32Window owner, string message, string caption, MessageBoxButtons button,
			MessageBoxIcon icon, DialogResult defaultResult, string id)
		{
            Precondition.Check(message != null, "Message cannot be null.");
            Precondition.Check(caption != null, "Caption can not be null.");
            // SetDialogButtons lays out only these three sets.
            Precondition.Check(
				button == MessageBoxButtons.OK || 
				button == MessageBoxButtons.OKCancel || 
				button == MessageBoxButtons.YesNo, 
				"Only OK, OKCancel, and YesNo button sets are accepted.");
			// Information, Error and Warning share values with Asterisk, Hand and Exclamation, so
			// callers may pass either name.
			Precondition.Check(
				icon == MessageBoxIcon.Asterisk ||
				icon == MessageBoxIcon.Hand ||
				icon == MessageBoxIcon.Exclamation, 
				"Only Information, Error, and Warning icons are accepted.");
			Precondition.Check(	id != null, "id can not be null.");

			// A hidden dialog returns defaultResult unchanged, without showing anything or saving.
			DialogResult result = defaultResult;

			// Check if the dialog is shown before.
			if (!DoNotShowAgainDialog.s_DialogManager.Contains(id))
			{
				DoNotShowAgainDialog dialog = new DoNotShowAgainDialog();

				// Check if owner is not null.
				if (owner == null)
				{
					result = dialog.ShowMessage(message, caption, button, icon);
				}
				else
				{
					result = dialog.ShowMessage(owner, message, caption, button, icon);
				}

				// Check if the dialog does not have to be shown again.
				if (dialog.DoNotShowAgain)
				{
					DialogViewPreference dialogViewPreference = new DialogViewPreference(id);
					// Contains was checked above, so Add's duplicate precondition holds on this
					// thread.
					DoNotShowAgainDialog.s_DialogManager.Add(dialogViewPreference);
					// The whole collection is rewritten at once so the choice survives a restart.
					DoNotShowAgainDialog.s_DialogManager.SaveDialogPreferences();
				}
			}						
		
			return result;
		}

        /// <summary>
        /// Shows a dialog box.
        /// </summary>
        /// <param name="message">The message to display.</param>
        /// <param name="caption">The title of the dialog box.</param>
        /// <param name="button">The group of buttons to be shown.</param>
        /// <param name="icon">The icon to show.</param>
        /// <param name="defaultResult">The result to return if the user has
        /// previously opted to not show the dialog box.</param>
        /// <param name="id">The unique ID (unique throughout all assemblies) 
        /// associated with the dialog box.</param>
        /// <returns>One of the DialogResult values.</returns>
        public static DialogResult Show(string message, string caption, MessageBoxButtons button,
                                        MessageBoxIcon icon, DialogResult defaultResult, string id)
        {
            return Show(null, message, caption, button, icon, defaultResult, id);
        }

        #region Core Logic

        private bool DoNotShowAgain { get {return m_DoNotShowAgainCheckBox.Checked;}}

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		

        /// <summary>
        /// Set up the UI and show the message.
        /// </summary>
        /// <param name="owner">The window that owns the dialog box, or null.</param>
        /// <param name="message">The message to show.</param>
        /// <param name="caption">The title of the dialog box.</param>
        /// <param name="buttons">The group of buttons to show.</param>
        /// <param name="icon">The icon to show.</param>
        /// <returns>Returns a value indicating the user's response.</returns>
		private DialogResult ShowMessage(IWin32Window owner, string message, string caption, MessageBoxButtons buttons, 
			MessageBoxIcon icon)
		{
			// Set message.
			m_DialogMessage.Text = message;
			// MeasureString wraps the text at the label's width to find the height the message
			// needs. Both offsets are taken before resizing so the original gaps are kept.
			using (Graphics graphics = m_DialogMessage.CreateGraphics())
			{
				SizeF size = graphics.MeasureString(
					message, m_DialogMessage.Font, m_DialogMessage.Width);

				// Get the offset between dialog message and dialog bottom panel
				// and dialog bottom and height of form.
				int verticalOffset = m_BottomPanel.Top - m_DialogMessage.Bottom;
				int verticalHeightOffset = this.Height - m_BottomPanel.Bottom;
				
				// Made at least m_DialogIcon.Bottom tall (64 in the designer layout).
				m_DialogMessage.Height = Math.Max((int)size.Height, m_DialogIcon.Bottom);

				// Change the panel bottom and the form height if the difference of 
				// panel bottom and dialog message bottom is greater than the vertical
				// offset
				if (Math.Abs(m_BottomPanel.Top - m_DialogMessage.Bottom) > verticalOffset)
				{
					// Calculate the new offset by using the difference of the current bottom
					// panel top and dialog message panel bottom and the vertical offset to
					// retain the position.
					m_BottomPanel.Top = m_DialogMessage.Bottom + verticalOffset;
					// In the designer layout verticalOffset is 12 (panel top 91, message bottom
					// 79). A message measured at 120 ends at 136, so the panel moves to 148 and
					// the form grows by 57.
					this.Height = m_BottomPanel.Bottom + verticalHeightOffset;
				}
			}
			
			// Set caption.
			this.Text = caption;

			this.SetDialogIcon(icon);
			this.SetDialogButtons(buttons);

			// Show the dialog, with the owner if one is supplied.
			DialogResult dialogResult = DialogResult.OK;
			if (owner != null)
			{
				// With CenterParent the dialog is centred on owner. Closing it with the title-bar
				// button returns DialogResult.Cancel whatever the button set.
				dialogResult = this.ShowDialog(owner);
			}
			else
			{
				dialogResult = this.ShowDialog();
			}

            return dialogResult;
		}

        /// <summary>
        /// Set up the UI and show the message.
        /// </summary>
        /// <param name="message">The message to show.</param>
        /// <param name="caption">The title of the dialog box.</param>
        /// <param name="buttons">The group of buttons to show.</param>
        /// <param name="icon">The icon to show.</param>
        /// <returns>Returns a value indicating the user's response.</returns>
        private DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons, 
                                         MessageBoxIcon icon)
        {
            return ShowMessage(null, message, caption, buttons, icon);
        }
        
		/// <summary>
		/// Set the dialog's icon.
		/// </summary>
		/// <param name="icon">The icon to show.</param>
		private void SetDialogIcon(MessageBoxIcon icon)
		{
			switch (icon)
			{
				case MessageBoxIcon.Asterisk:
					m_DialogIcon.Image = SystemIcons.Information.ToBitmap();
					break;
				case MessageBoxIcon.Hand:
					m_DialogIcon.Image = SystemIcons.Error.ToBitmap();
					break;
				case MessageBoxIcon.Exclamation:
					m_DialogIcon.Image = SystemIcons.Warning.ToBitmap();
					break;
			}
		}

		/// <summary>
		/// Set the buttons that will be shown and where the buttons will be shown.
		/// The placement of the buttons is dependent on the screen width, message, buttons, and the dialog box size.
		/// The dialog box width is fixed, we are assuming that the screen
		/// width is bigger than the dialog box itself and considering only
		/// the message, buttons, and hence the placement of buttons.
		/// </summary>
		/// <param name="buttons">The group of buttons to show.</param>
		private void SetDialogButtons(MessageBoxButtons buttons)
		{
			switch (buttons)
			{
				case MessageBoxButtons.OK:
					// Change the location in the center of the panel together with its tabindex.
					m_OKButton.Location = new Point(144, 13);
					m_OKButton.Visible = true;
					m_CancelButton.Visible = false;
					m_YesButton.Visible = false;
					m_NoButton.Visible = false;
					// Focus starts on the visible button with the lowest TabIndex, so Enter
					// chooses that button.
					m_OKButton.TabIndex = 0;
					m_DoNotShowAgainCheckBox.TabIndex = 1;
					break;
				case MessageBoxButtons.OKCancel: 
					// Change the location of OK button together with its tabindex.
					// Show Cancel button with its tabindex.
					// Hide Yes and No buttons.
					m_OKButton.Location = new Point(78, 13);
					m_OKButton.Visible = true;
					m_CancelButton.Visible = true;
					m_YesButton.Visible = false;
					m_NoButton.Visible = false;
					// Cancel has focus when the dialog opens, so Enter chooses Cancel.
					m_CancelButton.TabIndex = 0;
					m_OKButton.TabIndex = 2;
					m_DoNotShowAgainCheckBox.TabIndex = 1;
					break;
				case MessageBoxButtons.YesNo:
					// Hide OK and Cancel.
					// Show Yes and No fields with their 
					// corresponding tabindex.
					m_OKButton.Visible = false;
					m_CancelButton.Visible = false;
					m_YesButton.Visible = true;
					m_NoButton.Visible = true;
					m_YesButton.TabIndex = 2;
					// No has focus when the dialog opens, so Enter chooses No. Yes and No keep
					// their designer positions.
					m_NoButton.TabIndex = 0;
					m_DoNotShowAgainCheckBox.TabIndex = 1;
					break;
			}
		}

        #endregion
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.m_DialogMessage = new System.Windows.Forms.Label();
            this.m_DialogIcon = new System.Windows.Forms.PictureBox();
            this.m_DoNotShowAgainCheckBox = new System.Windows.Forms.CheckBox();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_YesButton = new System.Windows.Forms.Button();
            this.m_NoButton = new System.Windows.Forms.Button();
            this.m_BottomPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.m_DialogIcon)).BeginInit();
            this.m_BottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_DialogMessage
            // 
            this.m_DialogMessage.Location = new System.Drawing.Point(88, 16);
            this.m_DialogMessage.Name = "m_DialogMessage";
            this.m_DialogMessage.Size = new System.Drawing.Size(304, 63);
            this.m_DialogMessage.TabIndex = 3;
            // 
            // m_DialogIcon
            // 
            this.m_DialogIcon.Location = new System.Drawing.Point(16, 16);
            this.m_DialogIcon.Name = "m_DialogIcon";
            this.m_DialogIcon.Size = new System.Drawing.Size(56, 48);
            this.m_DialogIcon.TabIndex = 4;
            this.m_DialogIcon.TabStop = false;
            // 
            // m_DoNotShowAgainCheckBox
            // 
            this.m_DoNotShowAgainCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_DoNotShowAgainCheckBox.Location = new System.Drawing.Point(10, 61);
            this.m_DoNotShowAgainCheckBox.Name = "m_DoNotShowAgainCheckBox";
            this.m_DoNotShowAgainCheckBox.Size = new System.Drawing.Size(264, 20);
            this.m_DoNotShowAgainCheckBox.TabIndex = 10;
            this.m_DoNotShowAgainCheckBox.Text = "&Do not show this again.";
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Location = new System.Drawing.Point(88, 13);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(80, 32);
            this.m_OKButton.TabIndex = 6;
            this.m_OKButton.Text = "&OK";
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.Location = new System.Drawing.Point(208, 13);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(80, 32);
            this.m_CancelButton.TabIndex = 7;
            this.m_CancelButton.Text = "&Cancel";
            // 
            // m_YesButton
            // 
            this.m_YesButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_YesButton.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.m_YesButton.Location = new System.Drawing.Point(88, 13);
            this.m_YesButton.Name = "m_YesButton";
            this.m_YesButton.Size = new System.Drawing.Size(80, 32);
            this.m_YesButton.TabIndex = 11;
            this.m_YesButton.Text = "&Yes";
            // 
            // m_NoButton
            // 
            this.m_NoButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.m_NoButton.DialogResult = System.Windows.Forms.DialogResult.No;
            this.m_NoButton.Location = new System.Drawing.Point(208, 13);
            this.m_NoButton.Name = "m_NoButton";
            this.m_NoButton.Size = new System.Drawing.Size(80, 32);
            this.m_NoButton.TabIndex = 9;
            this.m_NoButton.Text = "&No";
            // 
            // m_BottomPanel
            // 
            this.m_BottomPanel.Controls.Add(this.m_CancelButton);
            this.m_BottomPanel.Controls.Add(this.m_OKButton);
            this.m_BottomPanel.Controls.Add(this.m_NoButton);
            this.m_BottomPanel.Controls.Add(this.m_YesButton);
            this.m_BottomPanel.Controls.Add(this.m_DoNotShowAgainCheckBox);
            this.m_BottomPanel.Location = new System.Drawing.Point(16, 91);
            this.m_BottomPanel.Name = "m_BottomPanel";
            this.m_BottomPanel.Size = new System.Drawing.Size(376, 89);
            this.m_BottomPanel.TabIndex = 12;
            // 
            // DoNotShowAgainDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(410, 192);
            this.Controls.Add(this.m_DialogIcon);
            this.Controls.Add(this.m_DialogMessage);
            this.Controls.Add(this.m_BottomPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DoNotShowAgainDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.m_DialogIcon)).EndInit();
            this.m_BottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
