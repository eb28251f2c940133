/*
 * Shows a modal window listing a knowledge object's source file name and folder, its model name
 * and its owner's rich-text comments. DisplayDialog checks the viewer, gets the dialog and its
 * owner window from ModalDialogFactory, shows it modally and disposes it afterwards. The
 * constructor builds the controls first and then fills them from the context in PopulateData, so
 * the text boxes exist before they are written. Enter triggers OK through AcceptButton, and Escape
 * or the Cancel button close the dialog with Cancel through CancelButton.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Mobilizer.API.Extensibility;
using RallaLia.PKM.Mobilizer.Utilities;

namespace RallaLia.PKM.Mobilizer.UserInterface {

    /// <summary>
    /// This class shows the 3KO metadata info: the original file's name and location, the model name
    /// and the owner's comments.
    /// </summary>
    internal class About3koDialog : Form {
        
        #region DisplayDialog methods

        /// <summary>
        /// Displays 3KO's About window
        /// </summary>
        /// <param name="viewer">Scene viewer - must not be null</param>
        /// <returns> The result of the dialog </returns>
        public static DialogResult DisplayDialog(ViewerHost viewer) {
            // Checked here, before viewer.Context is read to build the dialog.
            Precondition.ArgumentNotNull(viewer, "viewer host");

            IWin32Window modalOwner;
            // A form shown with ShowDialog is not disposed when it closes, so the using block
            // releases it once the modal call returns.
            using (About3koDialog dialog =
                ModalDialogFactory<About3koDialog>.PrepareModalDialog(viewer, out modalOwner, viewer.Context)) {
                return dialog.ShowDialog(modalOwner);
                }
        }
        #endregion //DisplayDialog methods

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context">KO context, containing path and information</param>
        private About3koDialog(KnowledgeObjectContext context) {
            Precondition.ArgumentNotNull(context, "context");

            // Must run before PopulateData, because the text box fields are only created inside
            // InitializeComponent.
            InitializeComponent();

            PopulateData(context);

            // The OK button should get the focus when the form opens
            m_OkBtn.Select();
        }
        #endregion //Constructors

        #region Event Processing methods
        /// <summary>
        /// OK button click event processing.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>                        
        private void OnOkBtnClick(object sender, EventArgs e) {
            // Setting OK makes the pending ShowDialog call return OK, and Close ends the modal
            // loop.
            DialogResult = DialogResult.OK;
            Close();
        }
        #endregion //Event Processing methods

        #region Private methods

        /// <summary>
        /// Populate dialog with information from the file and additional information (for 3KO content)
        /// </summary>
        /// <param name="context">KnowledgeObjectContext, containing path and information</param>
        private void PopulateData(KnowledgeObjectContext context) {
            Precondition.ArgumentNotNull(context, "context");

            // Both fields split the same location string; for "C:\models\part.3ko" the name box
            // gets "part.3ko" and the location box gets "C:\models".
            m_FileNameTB.Text = Path.GetFileName(context.KnowledgeObject.KnowledgeObjectOriginalURILocation);
            m_FilePathTB.Text = Path.GetDirectoryName(context.KnowledgeObject.KnowledgeObjectOriginalURILocation);
            m_ModelNameTB.Text = context.AboutInformation.ModelName;
            // The Rtf setter expects RTF markup, and RichTextBox throws ArgumentException for text
            // that is not valid RTF, which would abort construction.
            m_OwnerInfoTB.Rtf = context.AboutInformation.AboutInfo;
        }
        #endregion // Private methods

        #region Dispose()

        /// <summary>
        /// Dispose of component resources.
        /// </summary>
        /// <param name="disposing">True if Dispose() has been called.</param>
        protected override void Dispose(bool disposing) {
            // Designer components are released only on an explicit Dispose; the base call runs in
            // both cases.
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion  // Dispose()

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void
            InitializeComponent() {
            #region Set up Controls

            this.m_GeneralInfoGB = new GroupBox();
            this.m_ModelNameTB = new TextBox();
            this.m_ModelNameLabel = new Label();
            this.m_FilePathTB = new TextBox();
            this.m_FilePathLabel = new Label();
            this.m_FileNameTB = new TextBox();
            this.m_FileNameLabel = new Label();
            this.m_OwnerInfoLabel = new Label();
            this.m_OwnerInfoTB = new RichTextBox();
            this.m_OkBtn = new Button();
            this.m_CancelBtn = new Button();

            this.m_GeneralInfoGB.SuspendLayout();
            this.SuspendLayout();

            // 
            // generalInfoGB
            // 
            this.m_GeneralInfoGB.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_GeneralInfoGB.Controls.Add(this.m_ModelNameTB);
            this.m_GeneralInfoGB.Controls.Add(this.m_ModelNameLabel);
            this.m_GeneralInfoGB.Controls.Add(this.m_FilePathTB);
            this.m_GeneralInfoGB.Controls.Add(this.m_FilePathLabel);
            this.m_GeneralInfoGB.Controls.Add(this.m_FileNameTB);
            this.m_GeneralInfoGB.Controls.Add(this.m_FileNameLabel);
            this.m_GeneralInfoGB.Location = new System.Drawing.Point(12, 12);
            this.m_GeneralInfoGB.Name = "m_GeneralInfoGB";
            this.m_GeneralInfoGB.Size = new System.Drawing.Size(597, 100);
            this.m_GeneralInfoGB.TabIndex = 0;
            this.m_GeneralInfoGB.TabStop = false;
            this.m_GeneralInfoGB.Text = "3KO® 3D Knowledge Object Information";
            // 
            // modelNameTB
            // 
            this.m_ModelNameTB.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_ModelNameTB.BackColor = System.Drawing.SystemColors.Info;
            this.m_ModelNameTB.ForeColor = System.Drawing.SystemColors.InfoText;
            this.m_ModelNameTB.Location = new System.Drawing.Point(102, 67);
            this.m_ModelNameTB.Name = "m_ModelNameTB";
            this.m_ModelNameTB.ReadOnly = true;
            this.m_ModelNameTB.Size = new System.Drawing.Size(482, 20);
            this.m_ModelNameTB.TabIndex = 4;
            this.m_ModelNameTB.WordWrap = false;
            // 
            // modelNameLabel
            // 
            this.m_ModelNameLabel.AutoSize = true;
            this.m_ModelNameLabel.Location = new System.Drawing.Point(11, 70);
            this.m_ModelNameLabel.Name = "m_ModelNameLabel";
            this.m_ModelNameLabel.Size = new System.Drawing.Size(68, 13);
            this.m_ModelNameLabel.TabIndex = 0;
            this.m_ModelNameLabel.Text = "Model name:";
            // 
            // filePathTB
            // 
            this.m_FilePathTB.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_FilePathTB.BackColor = System.Drawing.SystemColors.Info;
            this.m_FilePathTB.ForeColor = System.Drawing.SystemColors.InfoText;
            this.m_FilePathTB.Location = new System.Drawing.Point(102, 44);
            this.m_FilePathTB.Name = "m_FilePathTB";
            this.m_FilePathTB.ReadOnly = true;
            this.m_FilePathTB.Size = new System.Drawing.Size(482, 20);
            this.m_FilePathTB.TabIndex = 3;
            this.m_FilePathTB.WordWrap = false;
            // 
            // filePathLabel
            // 
            this.m_FilePathLabel.AutoSize = true;
            this.m_FilePathLabel.Location = new System.Drawing.Point(11, 47);
            this.m_FilePathLabel.Name = "m_FilePathLabel";
            this.m_FilePathLabel.Size = new System.Drawing.Size(51, 13);
            this.m_FilePathLabel.TabIndex = 0;
            this.m_FilePathLabel.Text = "Location:";
            // 
            // fileNameTB
            // 
            this.m_FileNameTB.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_FileNameTB.BackColor = System.Drawing.SystemColors.Info;
            this.m_FileNameTB.ForeColor = System.Drawing.SystemColors.InfoText;
            this.m_FileNameTB.Location = new System.Drawing.Point(102, 21);
            this.m_FileNameTB.Name = "m_FileNameTB";
            this.m_FileNameTB.ReadOnly = true;
            this.m_FileNameTB.Size = new System.Drawing.Size(482, 20);
            this.m_FileNameTB.TabIndex = 2;
            this.m_FileNameTB.WordWrap = false;
            // 
            // fileNameLabel
            // 
            this.m_FileNameLabel.AutoSize = true;
            this.m_FileNameLabel.Location = new System.Drawing.Point(11, 24);
            this.m_FileNameLabel.Name = "m_FileNameLabel";
            this.m_FileNameLabel.Size = new System.Drawing.Size(55, 13);
            this.m_FileNameLabel.TabIndex = 0;
            this.m_FileNameLabel.Text = "File name:";
            // 
            // ownerInfoLabel
            // 
            this.m_OwnerInfoLabel.AutoSize = true;
            this.m_OwnerInfoLabel.Location = new System.Drawing.Point(12, 124);
            this.m_OwnerInfoLabel.Name = "m_OwnerInfoLabel";
            this.m_OwnerInfoLabel.Size = new System.Drawing.Size(59, 13);
            this.m_OwnerInfoLabel.TabIndex = 0;
            this.m_OwnerInfoLabel.Text = "Comments:";
            // 
            // ownerInfoTB
            // 
            this.m_OwnerInfoTB.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_OwnerInfoTB.BackColor = System.Drawing.SystemColors.Info;
            this.m_OwnerInfoTB.ForeColor = System.Drawing.SystemColors.InfoText;
            this.m_OwnerInfoTB.Location = new System.Drawing.Point(12, 140);
            this.m_OwnerInfoTB.Name = "m_OwnerInfoTB";
            this.m_OwnerInfoTB.ReadOnly = true;
            this.m_OwnerInfoTB.ScrollBars = RichTextBoxScrollBars.Vertical;
            this.m_OwnerInfoTB.Size = new System.Drawing.Size(600, 300);
            this.m_OwnerInfoTB.TabIndex = 6;
            this.m_OwnerInfoTB.Text = "";
            // 
            // OkBtn
            // 
            this.m_OkBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_OkBtn.DialogResult = DialogResult.Cancel;
            this.m_OkBtn.Location = new System.Drawing.Point(537, 450);
            this.m_OkBtn.Name = "m_OkBtn";
            this.m_OkBtn.Size = new System.Drawing.Size(75, 23);
            this.m_OkBtn.TabIndex = 1;
            this.m_OkBtn.Text = "&OK";
            this.m_OkBtn.UseVisualStyleBackColor = true;
            this.m_OkBtn.Click += OnOkBtnClick;
            // 
            // cancelBtn
            // 
            this.m_CancelBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_CancelBtn.DialogResult = DialogResult.Cancel;
            this.m_CancelBtn.Location = new System.Drawing.Point(456, 450);
            this.m_CancelBtn.Name = "m_CancelBtn";
            this.m_CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.m_CancelBtn.TabIndex = 7;
            this.m_CancelBtn.Text = "&Cancel";
            this.m_CancelBtn.UseVisualStyleBackColor = true;
            #endregion // Set up Controls

            #region Set up Form
            // 
            // form
            // 
            this.AcceptButton = this.m_OkBtn;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.m_CancelBtn;
            this.ClientSize = new System.Drawing.Size(624, 481);
            this.Controls.Add(this.m_CancelBtn);
            this.Controls.Add(this.m_OkBtn);
            this.Controls.Add(this.m_OwnerInfoTB);
            this.Controls.Add(this.m_OwnerInfoLabel);
            this.Controls.Add(this.m_GeneralInfoGB);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 400);
            this.Name = "About3koDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Properties";
            this.TopMost = true;
            this.m_GeneralInfoGB.ResumeLayout(false);
            this.m_GeneralInfoGB.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
            #endregion // Set up Form
        }
        #endregion  // Component Designer generated code

        #region Private data members

        private IContainer components;
       
        private GroupBox m_GeneralInfoGB;
        private Label m_FileNameLabel;
        private TextBox m_ModelNameTB;
        private Label m_ModelNameLabel;
        private TextBox m_FilePathTB;
        private Label m_FilePathLabel;
        private TextBox m_FileNameTB;
        private Label m_OwnerInfoLabel;
        private RichTextBox m_OwnerInfoTB;
        private Button m_OkBtn;
        private Button m_CancelBtn;

        #endregion //Private data members
    }
}
