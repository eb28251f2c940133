/*
 * Asks for a password before a locked model is opened. The entry is accepted if its hash equals
 * the stored password hash, or if the raw text equals a code derived from the model's content
 * hash; the second case sets IsDefaultPasswordUsed. The content hash comes from SecurityEngine
 * through the FileFinder. The forgot-password link builds a mailto request holding the content
 * hash and the locking ID. If starting that request throws, a message box shows the same two
 * values instead. Callers check for DialogResult.OK and then read IsDefaultPasswordUsed.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement.SecurityManagement;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    internal class PasswordEntryDialog : Form
    {
        #region Dialog Construction/Shutdown

        /// <summary>
        /// Both arguments must be non-null. They are stored before InitializeComponent so the event
        /// handlers can rely on them.
        /// </summary>
        public PasswordEntryDialog(SecurityInfo securityInfo,
                                   FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(securityInfo, "securityInfo");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            m_SecurityInfo = securityInfo;
            m_FileFinder = fileFinder;

            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// True only when OK closed the dialog by way of the content-derived code; it stays false
        /// after Cancel or after a match with the stored password.
        /// </summary>
        public bool IsDefaultPasswordUsed
        {
            get { return m_IsDefaultPasswordUsed; }
        }

        /// <summary>
        /// An empty string means the hash has not been computed yet. The first read asks
        /// SecurityEngine and later reads reuse the result. An empty result is fetched again on the
        /// next read.
        /// </summary>
        private string CurrentContentHashCode
        {
            get
            {
                if (m_CurrentContentHashCode == string.Empty)
                {
                    Invariant.ObjectNotNull(m_FileFinder, "m_FileFinder");
                    m_CurrentContentHashCode =
                        SecurityEngine.GetCurrentContentHashCode(m_FileFinder);
                }

                return m_CurrentContentHashCode;
            }
        }

        #endregion

        #region Event Handlers

        private void OnOkBtnClick(object sender, EventArgs e)
        {
            Invariant.ObjectNotNull(m_SecurityInfo, "m_SecurityInfo");
            string passwordHashCode =
                SecurityEngine.ComputeHashCode(m_PasswordTB.Text);
            Invariant.Check(!String.IsNullOrEmpty(passwordHashCode),
                            "The hash code for the password entered is invalid.");

            // The stored password is held as a hash, so the typed text is hashed before this
            // comparison.
            if (passwordHashCode != m_SecurityInfo.Password)
            {
                // The accepted alternate code is the hash of the content hash, computed only when
                // the typed password does not match.
                string backdoorPassword =
                    SecurityEngine.ComputeHashCode(CurrentContentHashCode);
                Invariant.Check(!String.IsNullOrEmpty(backdoorPassword),
                                "The backdoor password is invalid.");

                // This compares the raw typed text, not its hash, against the derived code.
                if (m_PasswordTB.Text == backdoorPassword)
                {
                    m_IsDefaultPasswordUsed = true;
                }
                else
                {
                    // On a wrong entry the method shows the error label, clears and refocuses the
                    // box, and returns before DialogResult is set, so the dialog stays open.
                    m_IncorrectPasswordLabel.Visible = true;
                    m_PasswordTB.Clear();
                    m_PasswordTB.Select();
                    return;
                }
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnForgotPasswordLinkClicked(
            object sender, LinkLabelLinkClickedEventArgs e)
        {
            Invariant.ObjectNotNull(m_FileFinder, "m_FileFinder");
            Invariant.ObjectNotNull(m_SecurityInfo, "m_SecurityInfo");
            // This asks SecurityEngine directly each time and does not use the cached
            // CurrentContentHashCode.
            string contentHashCode =
                SecurityEngine.GetCurrentContentHashCode(m_FileFinder);

            try
            {
                // The body is URI-escaped because the format contains line breaks and quotes that
                // a mailto URI cannot carry as they are.
                string encodedBody = Uri.EscapeUriString(
                    string.Format(SupportEmailBodyFormat, contentHashCode,
                                  m_SecurityInfo.ProducerEncryption));
                string emailCommand = string.Format(
                    EmailCommandFormat, SupportEmailAddress,
                    SupportEmailSubject, encodedBody);
                // Starting a mailto URI opens the default mail client. Any exception here leads to
                // the manual-contact message below.
                Process.Start(emailCommand);
            }
            catch (Exception)
            {
                MessageBox.Show(
                    string.Format(ManuallyRequestUnlockMessage,
                                  contentHashCode,
                                  m_SecurityInfo.ProducerEncryption),
                    PasswordRecoveryTitle,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
        }

        #endregion

        #region Message overrides

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Initialization

        /// <summary>
        /// AcceptButton maps Enter to OnOkBtnClick and CancelButton maps Escape to Cancel. Because
        /// the Cancel button carries DialogResult.Cancel, it closes the dialog without a handler.
        /// With ControlBox off, the title bar has no close button.
        /// </summary>
        private void InitializeComponent()
        {
            m_InstructionsLabel = new Label();
            m_PasswordLabel = new Label();
            m_PasswordTB = new TextBox();
            m_OkBtn = new Button();
            m_CancelBtn = new Button();
            m_IncorrectPasswordLabel = new Label();
            m_ForgotPasswordLink = new LinkLabel();
            SuspendLayout();
            //
            // m_InstructionsLabel
            //
            m_InstructionsLabel.AutoSize = true;
            m_InstructionsLabel.Location = new System.Drawing.Point(12, 9);
            m_InstructionsLabel.Name = "m_InstructionsLabel";
            m_InstructionsLabel.Size = new System.Drawing.Size(106, 13);
            m_InstructionsLabel.TabIndex = 0;
            m_InstructionsLabel.Text = "The 3KO\x00AE is locked.";
            //
            // m_PasswordLabel
            //
            m_PasswordLabel.AutoSize = true;
            m_PasswordLabel.Location = new System.Drawing.Point(12, 31);
            m_PasswordLabel.Name = "m_PasswordLabel";
            m_PasswordLabel.Size = new System.Drawing.Size(140, 13);
            m_PasswordLabel.TabIndex = 1;
            m_PasswordLabel.Text = "Enter the password to open:";
            //
            // m_PasswordTB
            //
            m_PasswordTB.Location = new System.Drawing.Point(15, 48);
            m_PasswordTB.Name = "m_PasswordTB";
            m_PasswordTB.Size = new System.Drawing.Size(417, 20);
            m_PasswordTB.TabIndex = 2;
            m_PasswordTB.UseSystemPasswordChar = true;
            //
            // m_OkBtn
            //
            m_OkBtn.Location = new System.Drawing.Point(276, 83);
            m_OkBtn.Name = "m_OkBtn";
            m_OkBtn.Size = new System.Drawing.Size(75, 23);
            m_OkBtn.TabIndex = 3;
            m_OkBtn.Text = "OK";
            m_OkBtn.UseVisualStyleBackColor = true;
            m_OkBtn.Click += OnOkBtnClick;
            //
            // m_CancelBtn
            //
            m_CancelBtn.DialogResult = DialogResult.Cancel;
            m_CancelBtn.Location = new System.Drawing.Point(357, 83);
            m_CancelBtn.Name = "m_CancelBtn";
            m_CancelBtn.Size = new System.Drawing.Size(75, 23);
            m_CancelBtn.TabIndex = 4;
            m_CancelBtn.Text = "Cancel";
            m_CancelBtn.UseVisualStyleBackColor = true;
            //
            // m_IncorrectPasswordLabel
            //
            m_IncorrectPasswordLabel.AutoSize = true;
            m_IncorrectPasswordLabel.ForeColor = System.Drawing.Color.Red;
            m_IncorrectPasswordLabel.Location = new System.Drawing.Point(331, 31);
            m_IncorrectPasswordLabel.Name = "m_IncorrectPasswordLabel";
            m_IncorrectPasswordLabel.Size = new System.Drawing.Size(101, 13);
            m_IncorrectPasswordLabel.TabIndex = 5;
            m_IncorrectPasswordLabel.Text = "Incorrect Password.";
            m_IncorrectPasswordLabel.Visible = false;
            //
            // m_ForgotPasswordLink
            //
            m_ForgotPasswordLink.AutoSize = true;
            m_ForgotPasswordLink.Location = new System.Drawing.Point(12, 88);
            m_ForgotPasswordLink.Name = "m_ForgotPasswordLink";
            m_ForgotPasswordLink.Size = new System.Drawing.Size(114, 13);
            m_ForgotPasswordLink.TabIndex = 6;
            m_ForgotPasswordLink.TabStop = true;
            m_ForgotPasswordLink.Text = "Forgot your password?";
            m_ForgotPasswordLink.LinkClicked += OnForgotPasswordLinkClicked;
            //
            // PasswordEntryDialog
            //
            AcceptButton = m_OkBtn;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_CancelBtn;
            ClientSize = new System.Drawing.Size(444, 118);
            ControlBox = false;
            Controls.Add(m_ForgotPasswordLink);
            Controls.Add(m_IncorrectPasswordLabel);
            Controls.Add(m_CancelBtn);
            Controls.Add(m_OkBtn);
            Controls.Add(m_PasswordTB);
            Controls.Add(m_PasswordLabel);
            Controls.Add(m_InstructionsLabel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "PasswordEntryDialog";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Password";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Constant fields

        /// <summary>
        /// {0} takes the content hash and {1} takes the producer locking ID.
        /// </summary>
        private static readonly string SupportEmailBodyFormat =
            "The following 3KO model has been locked.\r\n" +
            "3KO Key: \"{0}\".\r\n" +
            "Locking ID: \"{1}\".";

        /// <summary>
        /// {0} is the address, {1} the subject and {2} the already escaped body.
        /// </summary>
        private static readonly string EmailCommandFormat =
            "mailto:{0}?subject={1}&body={2}";

        private static readonly string SupportEmailAddress =
            "licensing@vendor.example";

        private static readonly string SupportEmailSubject =
            "RALLALIA 3KO Model Unlock Request";

        private static readonly string PasswordRecoveryTitle =
            "3KO Password Recovery";

        /// <summary>
        /// Uses the same {0} and {1} values as the email body, so the user can send them by hand.
        /// </summary>
        private static readonly string ManuallyRequestUnlockMessage =
            "The default email client cannot be opened. Please contact RALLALIA" +
            "\x00AE\r\nCustomer Support at licensing@vendor.example to have the " +
            "3KO\x00AE unlocked.\r\n\r\n3KO Key: {0}\r\nLocking ID: {1}";
        #endregion

        #region Private fields

        private SecurityInfo m_SecurityInfo;
        private FileFinder m_FileFinder;
        private bool m_IsDefaultPasswordUsed = false;

        /// <summary>
        /// Empty marks the cached hash as not yet computed; see CurrentContentHashCode.
        /// </summary>
        private string m_CurrentContentHashCode = string.Empty;

        #endregion

        #region Child Controls

        private System.ComponentModel.IContainer components;
        private Label m_InstructionsLabel;
        private Label m_PasswordLabel;
        private TextBox m_PasswordTB;
        private Button m_OkBtn;
        private Button m_CancelBtn;
        private Label m_IncorrectPasswordLabel;
        private LinkLabel m_ForgotPasswordLink;

        #endregion
    }
}
