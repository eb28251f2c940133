/*
 * Shows a modal two-tab dialog that edits a model's about data (name, rich-text comments,
 * show-on-load flag) and its lock settings (lock flag and password). The constructor fills the
 * controls from the About3koInfo and SecurityInfo objects it is given. Nothing is written back
 * until OK is clicked. Then SaveAboutInformation and SaveSecuritySettings each check the controls
 * and copy their values into those same objects. If a check fails, an error box appears, the tab
 * to fix is selected and the dialog stays open. A failed security check comes after the about data
 * has already been written.
 */
#region Module using directives..

using System;
using System.Windows.Forms;


using RallaLia.PKM.Diagnostics;

using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.Framework.ObjectManagement.SecurityManagement;
using RallaLia.PKM.Framework.ObjectManagement.FileInfoManagement.FileInfo;

#endregion

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    /// <summary>
    /// Provides interface for editing about and security information for a 3ko model
    /// </summary>
    internal class FilePropertyEditor : System.Windows.Forms.Form
    {
        /// <summary>
        /// Edited in place: the dialog writes into these objects supplied by the caller rather than
        /// returning new ones.
        /// </summary>
        private About3koInfo  m_AboutInfo;
        private SecurityInfo  m_SecurityInfo;

        #region Constructor and destructor
        
        /// <summary>
        /// Both arguments are checked with Precondition before anything else runs, so the Populate
        /// and Save methods can rely on the fields being set.
        /// </summary>
        public FilePropertyEditor(About3koInfo aboutInfo, SecurityInfo securityInfo)
        {
            Precondition.ArgumentNotNull(aboutInfo, "aboutInfo");
            Precondition.ArgumentNotNull(securityInfo, "securityInfo");

            m_AboutInfo = aboutInfo;
            m_SecurityInfo = securityInfo;

            InitializeComponent();

            // Must follow InitializeComponent, because the Populate methods write into controls
            // that do not exist until it creates them.
            PopulateAboutData();
            PopulateSecurityData();
        }

        #endregion
                
        #region GUI related methods & event handlers

        //
        // private void OnOkBtnClick
        // parameter(s) - object Sender
        //                EventArgs e
        // description  - on clicking ok button, data is validated and saved.
        //
        private void OnOkBtnClick(object sender, System.EventArgs e)
        {
            //save the data and return ok
            if(SaveAboutInformation() && SaveSecuritySettings())
            {
                // Set here because the OK button has no DialogResult of its own, unlike Cancel. A
                // failed check therefore leaves the dialog open. The && also means the security
                // checks are skipped when the model name is missing, so at most one error box
                // appears per click.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        //
        // private void OnAboutInfoTBLeave
        // parameter(s) - object Sender
        //                EventArgs e
        // description  - on leaving the richtextbox, set accept button to ok button
        //
        private void OnAboutInfoTBLeave(object sender, System.EventArgs e)
        {
            // Puts Enter-to-OK back once focus leaves the comments box.
            this.AcceptButton = m_OkBtn;
        }

        //
        // private void OnAboutInfoTBEnter
        // parameter(s) - object Sender
        //                EventArgs e
        // description  - on entering the richtextbox, disable accept button
        //
        private void OnAboutInfoTBEnter(object sender, System.EventArgs e)
        {
            // Without an accept button, Enter adds a line break in the rich-text comments instead
            // of pressing OK.
            this.AcceptButton = null;	
        }

        //
        // private void OnLock3koCBCheckedChanged
        // parameter(s) - object Sender
        //                EventArgs e
        // description  - on changing the checkbox, enable/disable the locking info gb
        //
        private void OnLock3koCBCheckedChanged(object sender, System.EventArgs e)
        {
            // Keeps the password boxes usable only while locking is chosen.
            m_LockingInfoGB.Enabled = m_Lock3koCheckBox.Checked;
        }

        #endregion

        #region Privates

        //
        // private bool SaveAboutInformation
        // parameter(s) - N/A
        // description  - gets the data from the ui and validates it, if the data is pass validation,
        //                  the data is saved to the AboutInfo object.
		//
        // Returns      - True or False based on whether the save operation was successful
        //
        private bool SaveAboutInformation()
        {
			Invariant.ObjectNotNull(m_AboutInfo, "m_AboutInfo");

            // Rejects only an empty name. A name of spaces such as "   " passes and is saved as
            // is.
            if(string.IsNullOrEmpty(m_ModelNameTB.Text))
            {
                //set focus to about info tabpage
                m_PropertyTab.SelectedTab = m_AboutTabPage;

                //display error message
                DisplayPropertiesErrorMessage(JulietApplicationStrings.PropertyEditorModelNameRequired);

                //return false so that the dialog box can stay afloat
                return false;                
            }

            //save model name
            m_AboutInfo.ModelName = m_ModelNameTB.Text;
            
            //save comments
            m_AboutInfo.AboutInfo = m_AboutInfoTB.Rtf;
        
            // save whether to force about dialog box on load
            m_AboutInfo.ShowOnViewerLoad = m_ForceAboutCheckBox.Checked;
            
            //return success
            return true;
        }
        
        //
        // private bool SaveSecuritySettings
        // parameter(s) - N/A
        // description  - gets the data from the ui and validates it, if the data is pass validation,
        //                  the data is saved to the securityinfo object
		// Returns      - True or False based on whether the save operation was successful        
        private bool SaveSecuritySettings()
        {
			Invariant.ObjectNotNull(m_SecurityInfo, "m_SecurityInfo");

            // When locked, the password must be non-empty and match the confirmation before the
            // flag is set. When unlocked, the flag and the stored password are cleared and the
            // text boxes are not checked at all.
            if(m_Lock3koCheckBox.Checked)
            {
                //perform validations
                if(m_PasswordTB.Text == string.Empty)
                {
                    //set focus to security tabpage
                    m_PropertyTab.SelectedTab = m_SecurityTabPage;

                    //display error message
                    DisplayPropertiesErrorMessage(JulietApplicationStrings.PropertyEditorPasswordsRequired);

                    //return false so that the dialog box can stay afloat
                    return false;                
                }

                // Exact, case-sensitive comparison, so "abc" against "ABC" fails.
                if(m_PasswordTB.Text != m_ConfirmTB.Text)
                {
                    //set focus to security tabpage
                    m_PropertyTab.SelectedTab = m_SecurityTabPage;

                    //display error message
                    DisplayPropertiesErrorMessage(JulietApplicationStrings.PropertyEditorInvalidPasswords);

                    //return false so that the dialog box can stay afloat
                    return false;                
                }

                //save password
                //Note: we have to avoid writing to securityinfo
                //      is password has not changed, hence this 
                //      if..
                if(m_PasswordTB.Text != m_SecurityInfo.Password)
                {
                    // Because PopulateSecurityData puts the stored password into both boxes,
                    // reopening a locked file and pressing OK without retyping leaves Password
                    // unassigned.
                    m_SecurityInfo.Password = m_PasswordTB.Text;
                }
        
                //lock file
                m_SecurityInfo.Is3koLocked = true;
                
                return true;
            }
            else
            {      
                //unlock 3ko
                m_SecurityInfo.Is3koLocked = false;

                //clear password
                m_SecurityInfo.ClearPassword();

                // Any text left in the disabled password boxes is ignored in this branch.
                return true;
            }
        }

        //
        // private void PopulateAboutData
        // parameter(s) - N/A
        // description  - Populate UI elements with data from about info object
        //
        private void PopulateAboutData()
        {
            Invariant.ObjectNotNull(m_AboutInfo, "m_AboutInfo");
            
            m_ModelNameTB.Text      = m_AboutInfo.ModelName;

            // Uses Rtf, the same property SaveAboutInformation reads, so the comments keep their
            // formatting from one edit to the next.
            m_AboutInfoTB.Rtf       = m_AboutInfo.AboutInfo;
		    
            m_ForceAboutCheckBox.Checked = m_AboutInfo.ShowOnViewerLoad;
        }

        //
        // private void PopulateSecurityData
        // parameter(s) - N/A
        // description  - Populate UI elements with data from security info object
        //
        private void PopulateSecurityData()
        {
            Invariant.ObjectNotNull(m_SecurityInfo, "m_SecurityInfo");

            // Setting Checked raises CheckedChanged only when the value changes. The explicit
            // Enabled assignment below covers an unlocked file, where Checked stays false and the
            // group box keeps its initial state.
            m_Lock3koCheckBox.Checked   =  m_SecurityInfo.Is3koLocked;
            // Both boxes get the stored password, so pressing OK on an unchanged locked file
            // passes the match check.
            m_PasswordTB.Text = m_SecurityInfo.Password;
            m_ConfirmTB.Text = m_SecurityInfo.Password;

            //enable lockinginfo groupbox if lock3ko checkbox is checked
            m_LockingInfoGB.Enabled = m_Lock3koCheckBox.Checked;

        }

        //
        // private void DisplayPropertiesErrorMessage
        // parameter(s) - string message
        // description  - displays error message from properties dialog box
        //
        private void DisplayPropertiesErrorMessage(string message)
        {
            // Modal, so the caller's return false happens only after the user dismisses the box.
            // Callers select the tab to fix before calling this.
            MessageBox.Show(message, JulietApplicationStrings.PropertiesMessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        #endregion // Privates

        #region Form or Controls Methods

		//
		// protected override void Dispose
		// parameter(s) - bool disposing
		// description  - overriden Dispose method to dispose controls if disposing
		//
        protected override void Dispose( bool disposing )
        {
            // Managed parts are released only on an explicit Dispose, not during finalization.
            if( disposing )
            {
                // InitializeComponent never assigns components, so this null check is what keeps
                // Dispose from throwing.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		//
		// private void InitializeComponent
		// parameter(s) - N/A
		// description  - Initializes the components of the form
		//
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilePropertyEditor));
            this.m_PropertyTab = new System.Windows.Forms.TabControl();
            this.m_AboutTabPage = new System.Windows.Forms.TabPage();
            this.m_ForceAboutCheckBox = new System.Windows.Forms.CheckBox();
            this.m_AboutInfoTB = new System.Windows.Forms.RichTextBox();
            this.m_AboutInfoLabel = new System.Windows.Forms.Label();
            this.m_ModelNameTB = new System.Windows.Forms.TextBox();
            this.m_ModelNameLabel = new System.Windows.Forms.Label();
            this.m_SecurityTabPage = new System.Windows.Forms.TabPage();
            this.m_WarningLabel = new System.Windows.Forms.Label();
            this.m_LockingInfoGB = new System.Windows.Forms.GroupBox();
            this.m_ConfirmTB = new System.Windows.Forms.TextBox();
            this.m_ConfirmLabel = new System.Windows.Forms.Label();
            this.m_PasswordTB = new System.Windows.Forms.TextBox();
            this.m_PasswordLabel = new System.Windows.Forms.Label();
            this.m_Lock3koCheckBox = new System.Windows.Forms.CheckBox();
            this.m_Lock3koLabel = new System.Windows.Forms.Label();
            this.m_OkBtn = new System.Windows.Forms.Button();
            this.m_CancelBtn = new System.Windows.Forms.Button();
            this.m_PropertyTab.SuspendLayout();
            this.m_AboutTabPage.SuspendLayout();
            this.m_SecurityTabPage.SuspendLayout();
            this.m_LockingInfoGB.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_PropertyTab
            // 
            this.m_PropertyTab.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_PropertyTab.Controls.Add(this.m_AboutTabPage);
            this.m_PropertyTab.Controls.Add(this.m_SecurityTabPage);
            this.m_PropertyTab.Location = new System.Drawing.Point(12, 12);
            this.m_PropertyTab.Name = "m_PropertyTab";
            this.m_PropertyTab.SelectedIndex = 0;
            this.m_PropertyTab.Size = new System.Drawing.Size(634, 452);
            this.m_PropertyTab.TabIndex = 0;
            // 
            // m_AboutTabPage
            // 
            this.m_AboutTabPage.Controls.Add(this.m_ForceAboutCheckBox);
            this.m_AboutTabPage.Controls.Add(this.m_AboutInfoTB);
            this.m_AboutTabPage.Controls.Add(this.m_AboutInfoLabel);
            this.m_AboutTabPage.Controls.Add(this.m_ModelNameTB);
            this.m_AboutTabPage.Controls.Add(this.m_ModelNameLabel);
            this.m_AboutTabPage.Location = new System.Drawing.Point(4, 22);
            this.m_AboutTabPage.Name = "m_AboutTabPage";
            this.m_AboutTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.m_AboutTabPage.Size = new System.Drawing.Size(626, 426);
            this.m_AboutTabPage.TabIndex = 0;
            this.m_AboutTabPage.Text = "About 3KO";
            this.m_AboutTabPage.UseVisualStyleBackColor = true;
            // 
            // m_ForceAboutCheckBox
            // 
            this.m_ForceAboutCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_ForceAboutCheckBox.AutoSize = true;
            this.m_ForceAboutCheckBox.Location = new System.Drawing.Point(12, 398);
            this.m_ForceAboutCheckBox.Name = "m_ForceAboutCheckBox";
            this.m_ForceAboutCheckBox.Size = new System.Drawing.Size(400, 17);
            this.m_ForceAboutCheckBox.TabIndex = 4;
            this.m_ForceAboutCheckBox.Text = "Show the above 3KO information before the file is opened in RALLALIA® Viewer.";
            this.m_ForceAboutCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_AboutInfoTB
            // 
            this.m_AboutInfoTB.AcceptsTab = true;
            this.m_AboutInfoTB.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_AboutInfoTB.Location = new System.Drawing.Point(12, 92);
            this.m_AboutInfoTB.Name = "m_AboutInfoTB";
            this.m_AboutInfoTB.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.m_AboutInfoTB.Size = new System.Drawing.Size(600, 300);
            this.m_AboutInfoTB.TabIndex = 3;
            this.m_AboutInfoTB.Text = "";
            this.m_AboutInfoTB.Enter += new System.EventHandler(this.OnAboutInfoTBEnter);
            this.m_AboutInfoTB.Leave += new System.EventHandler(this.OnAboutInfoTBLeave);
            // 
            // m_AboutInfoLabel
            // 
            this.m_AboutInfoLabel.Location = new System.Drawing.Point(9, 64);
            this.m_AboutInfoLabel.Name = "m_AboutInfoLabel";
            this.m_AboutInfoLabel.Size = new System.Drawing.Size(429, 34);
            this.m_AboutInfoLabel.TabIndex = 2;
            this.m_AboutInfoLabel.Text = "Comments:\r\n(Enter information such as viewing restrictions, disclaimers or legal " +
                "credits.)";
            // 
            // m_ModelNameTB
            // 
            this.m_ModelNameTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ModelNameTB.Location = new System.Drawing.Point(12, 30);
            this.m_ModelNameTB.Name = "m_ModelNameTB";
            this.m_ModelNameTB.Size = new System.Drawing.Size(600, 20);
            this.m_ModelNameTB.TabIndex = 1;
            // 
            // m_ModelNameLabel
            // 
            this.m_ModelNameLabel.AutoSize = true;
            this.m_ModelNameLabel.Location = new System.Drawing.Point(9, 14);
            this.m_ModelNameLabel.Name = "m_ModelNameLabel";
            this.m_ModelNameLabel.Size = new System.Drawing.Size(102, 13);
            this.m_ModelNameLabel.TabIndex = 0;
            this.m_ModelNameLabel.Text = "3KO® Model Name:";
            // 
            // m_SecurityTabPage
            // 
            this.m_SecurityTabPage.Controls.Add(this.m_WarningLabel);
            this.m_SecurityTabPage.Controls.Add(this.m_LockingInfoGB);
            this.m_SecurityTabPage.Controls.Add(this.m_Lock3koCheckBox);
            this.m_SecurityTabPage.Controls.Add(this.m_Lock3koLabel);
            this.m_SecurityTabPage.Location = new System.Drawing.Point(4, 22);
            this.m_SecurityTabPage.Name = "m_SecurityTabPage";
            this.m_SecurityTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.m_SecurityTabPage.Size = new System.Drawing.Size(626, 426);
            this.m_SecurityTabPage.TabIndex = 1;
            this.m_SecurityTabPage.Text = "Security";
            this.m_SecurityTabPage.UseVisualStyleBackColor = true;
            // 
            // m_WarningLabel
            // 
            this.m_WarningLabel.ForeColor = System.Drawing.Color.Red;
            this.m_WarningLabel.Location = new System.Drawing.Point(18, 247);
            this.m_WarningLabel.Name = "m_WarningLabel";
            this.m_WarningLabel.Size = new System.Drawing.Size(426, 28);
            this.m_WarningLabel.TabIndex = 3;
            this.m_WarningLabel.Text = "Caution: After a 3KO is locked, it will open in RALLALIA Producer only after a user" +
                " enters the correct password.";
            // 
            // m_LockingInfoGB
            // 
            this.m_LockingInfoGB.Controls.Add(this.m_ConfirmTB);
            this.m_LockingInfoGB.Controls.Add(this.m_ConfirmLabel);
            this.m_LockingInfoGB.Controls.Add(this.m_PasswordTB);
            this.m_LockingInfoGB.Controls.Add(this.m_PasswordLabel);
            this.m_LockingInfoGB.Enabled = false;
            this.m_LockingInfoGB.Location = new System.Drawing.Point(18, 89);
            this.m_LockingInfoGB.Name = "m_LockingInfoGB";
            this.m_LockingInfoGB.Size = new System.Drawing.Size(426, 137);
            this.m_LockingInfoGB.TabIndex = 2;
            this.m_LockingInfoGB.TabStop = false;
            this.m_LockingInfoGB.Text = "Locking Information";
            // 
            // m_ConfirmTB
            // 
            this.m_ConfirmTB.Location = new System.Drawing.Point(19, 92);
            this.m_ConfirmTB.Name = "m_ConfirmTB";
            this.m_ConfirmTB.Size = new System.Drawing.Size(388, 20);
            this.m_ConfirmTB.TabIndex = 3;
            this.m_ConfirmTB.UseSystemPasswordChar = true;
            // 
            // m_ConfirmLabel
            // 
            this.m_ConfirmLabel.AutoSize = true;
            this.m_ConfirmLabel.Location = new System.Drawing.Point(15, 75);
            this.m_ConfirmLabel.Name = "m_ConfirmLabel";
            this.m_ConfirmLabel.Size = new System.Drawing.Size(138, 13);
            this.m_ConfirmLabel.TabIndex = 2;
            this.m_ConfirmLabel.Text = "Re-enter password to open:";
            // 
            // m_PasswordTB
            // 
            this.m_PasswordTB.Location = new System.Drawing.Point(18, 43);
            this.m_PasswordTB.Name = "m_PasswordTB";
            this.m_PasswordTB.Size = new System.Drawing.Size(388, 20);
            this.m_PasswordTB.TabIndex = 1;
            this.m_PasswordTB.UseSystemPasswordChar = true;
            // 
            // m_PasswordLabel
            // 
            this.m_PasswordLabel.AutoSize = true;
            this.m_PasswordLabel.Location = new System.Drawing.Point(15, 26);
            this.m_PasswordLabel.Name = "m_PasswordLabel";
            this.m_PasswordLabel.Size = new System.Drawing.Size(95, 13);
            this.m_PasswordLabel.TabIndex = 0;
            this.m_PasswordLabel.Text = "Password to open:";
            // 
            // m_Lock3koCheckBox
            // 
            this.m_Lock3koCheckBox.AutoSize = true;
            this.m_Lock3koCheckBox.Location = new System.Drawing.Point(18, 66);
            this.m_Lock3koCheckBox.Name = "m_Lock3koCheckBox";
            this.m_Lock3koCheckBox.Size = new System.Drawing.Size(74, 17);
            this.m_Lock3koCheckBox.TabIndex = 1;
            this.m_Lock3koCheckBox.Text = "Lock 3KO";
            this.m_Lock3koCheckBox.UseVisualStyleBackColor = true;
            this.m_Lock3koCheckBox.CheckedChanged += new System.EventHandler(this.OnLock3koCBCheckedChanged);
            // 
            // m_Lock3koLabel
            // 
            this.m_Lock3koLabel.Location = new System.Drawing.Point(15, 14);
            this.m_Lock3koLabel.Name = "m_Lock3koLabel";
            this.m_Lock3koLabel.Size = new System.Drawing.Size(429, 49);
            this.m_Lock3koLabel.TabIndex = 0;
            this.m_Lock3koLabel.Text = resources.GetString("m_Lock3koLabel.Text");
            // 
            // m_OkBtn
            // 
            this.m_OkBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OkBtn.Location = new System.Drawing.Point(490, 466);
            this.m_OkBtn.Name = "m_OkBtn";
            this.m_OkBtn.Size = new System.Drawing.Size(75, 23);
            this.m_OkBtn.TabIndex = 1;
            this.m_OkBtn.Text = "OK";
            this.m_OkBtn.UseVisualStyleBackColor = true;
            this.m_OkBtn.Click += new System.EventHandler(this.OnOkBtnClick);
            // 
            // m_CancelBtn
            // 
            this.m_CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelBtn.Location = new System.Drawing.Point(571, 466);
            this.m_CancelBtn.Name = "m_CancelBtn";
            this.m_CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.m_CancelBtn.TabIndex = 2;
            this.m_CancelBtn.Text = "Cancel";
            this.m_CancelBtn.UseVisualStyleBackColor = true;
            // 
            // FilePropertyEditor
            // 
            this.AcceptButton = this.m_OkBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_CancelBtn;
            this.ClientSize = new System.Drawing.Size(656, 495);
            this.Controls.Add(this.m_CancelBtn);
            this.Controls.Add(this.m_OkBtn);
            this.Controls.Add(this.m_PropertyTab);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 400);
            this.Name = "FilePropertyEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Properties";
            this.m_PropertyTab.ResumeLayout(false);
            this.m_AboutTabPage.ResumeLayout(false);
            this.m_AboutTabPage.PerformLayout();
            this.m_SecurityTabPage.ResumeLayout(false);
            this.m_SecurityTabPage.PerformLayout();
            this.m_LockingInfoGB.ResumeLayout(false);
            this.m_LockingInfoGB.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion//Form or Controls

        #region Control Variables declaration
        // Visual Controls
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl m_PropertyTab;
        private System.Windows.Forms.TabPage m_AboutTabPage;
        private System.Windows.Forms.TabPage m_SecurityTabPage;
        private System.Windows.Forms.Button m_OkBtn;
        private System.Windows.Forms.Button m_CancelBtn;
        /// <summary>
        /// Starts disabled. PopulateSecurityData and OnLock3koCBCheckedChanged keep Enabled equal
        /// to the lock checkbox.
        /// </summary>
        private System.Windows.Forms.GroupBox m_LockingInfoGB;
        /// <summary>
        /// Shows the system password character. On save it is compared with m_ConfirmTB and with
        /// the stored password.
        /// </summary>
        private System.Windows.Forms.TextBox m_PasswordTB;
        private System.Windows.Forms.Label m_PasswordLabel;
        private System.Windows.Forms.CheckBox m_Lock3koCheckBox;
        private System.Windows.Forms.Label m_Lock3koLabel;
        private System.Windows.Forms.Label m_WarningLabel;
        private System.Windows.Forms.TextBox m_ConfirmTB;
        private System.Windows.Forms.Label m_ConfirmLabel;
        private System.Windows.Forms.Label m_ModelNameLabel;
        private System.Windows.Forms.Label m_AboutInfoLabel;
        private System.Windows.Forms.TextBox m_ModelNameTB;
        /// <summary>
        /// Its Rtf, not its Text, is what gets stored in AboutInfo.
        /// </summary>
        private System.Windows.Forms.RichTextBox m_AboutInfoTB;
        private System.Windows.Forms.CheckBox m_ForceAboutCheckBox;

        #endregion
    }
}
