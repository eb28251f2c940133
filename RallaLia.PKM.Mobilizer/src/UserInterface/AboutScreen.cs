using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Mobilizer.API.Extensibility;
using RallaLia.PKM.Mobilizer.Properties;
using RallaLia.PKM.Mobilizer.Utilities;

namespace RallaLia.PKM.Mobilizer.UserInterface {

    /// <summary>
    /// This class shows the application's "about" information
    /// </summary>
    internal class AboutScreen : Form {
        #region DisplayDialog methods

        /// <summary>
        /// Displays the About window.
        /// </summary>
        public static void DisplayDialog(Mobilizer viewer) {
            Precondition.ArgumentNotNull(viewer, "viewer");

            IWin32Window modalOwner;
            using (AboutScreen dialog =
                ModalDialogFactory<AboutScreen>.PrepareModalDialog(viewer, out modalOwner)) {
                // The result is ignored. The only button uses DialogResult.Cancel, and it is both
                // AcceptButton and CancelButton, so Enter, Escape or a click all close the window.
                dialog.ShowDialog(modalOwner);
            }
        }

        /// <summary>
        /// Displays the About window.
        /// </summary>
        public static void DisplayDialog(ViewerHost viewerHost) {
            Precondition.ArgumentNotNull(viewerHost, "viewerHost");
            // If Viewer is not a Mobilizer, the cast yields null and the other overload's
            // precondition rejects it.
            DisplayDialog(viewerHost.Viewer as Mobilizer);
        }
        #endregion //DisplayDialog methods

        #region MyRegion

        private AboutScreen() {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the labels whose placeholder texts
            // are overwritten here.
            SetApplicationLabel();
        }
        #endregion //MyRegion
        
        #region Dispose()

        /// <summary>
        /// Dispose of component resources.
        /// </summary>
        /// <param name="disposing">True if Dispose() has been called.</param>
        protected override void Dispose(bool disposing) {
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
        private void InitializeComponent() {
            this.m_CopyrightLabel = new System.Windows.Forms.Label();
            this.m_CloseButton = new System.Windows.Forms.Button();
            this.m_WarningLabel = new System.Windows.Forms.Label();
            this.m_ApplicationVersionLabel = new System.Windows.Forms.Label();
            this.ISBNLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_CopyrightLabel
            // 
            this.m_CopyrightLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_CopyrightLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
            this.m_CopyrightLabel.ForeColor = System.Drawing.Color.White;
            this.m_CopyrightLabel.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_CopyrightLabel.Location = new System.Drawing.Point(167, 164);
            this.m_CopyrightLabel.Name = "m_CopyrightLabel";
            this.m_CopyrightLabel.Size = new System.Drawing.Size(407, 88);
            this.m_CopyrightLabel.TabIndex = 3;
            this.m_CopyrightLabel.Text = "Product Name + Copyright + Trademark from AssemblyInfo";
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CloseButton.BackColor = System.Drawing.SystemColors.Control;
            this.m_CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CloseButton.Location = new System.Drawing.Point(514, 352);
            this.m_CloseButton.Name = "m_CloseButton";
            this.m_CloseButton.Size = new System.Drawing.Size(88, 23);
            this.m_CloseButton.TabIndex = 0;
            this.m_CloseButton.Text = "Close";
            this.m_CloseButton.UseVisualStyleBackColor = false;
            // 
            // m_WarningLabel
            // 
            this.m_WarningLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_WarningLabel.Font = new System.Drawing.Font("Segoe UI", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
            this.m_WarningLabel.ForeColor = System.Drawing.Color.White;
            this.m_WarningLabel.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.m_WarningLabel.Location = new System.Drawing.Point(168, 252);
            this.m_WarningLabel.Name = "m_WarningLabel";
            this.m_WarningLabel.Size = new System.Drawing.Size(407, 53);
            this.m_WarningLabel.TabIndex = 4;
            this.m_WarningLabel.Text = "Copyright warning + Patent info from Description in AssemblyInfo";
            // 
            // m_ApplicationVersionLabel
            // 
            this.m_ApplicationVersionLabel.BackColor = System.Drawing.Color.Transparent;
            this.m_ApplicationVersionLabel.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Bold);
            this.m_ApplicationVersionLabel.ForeColor = System.Drawing.Color.White;
            this.m_ApplicationVersionLabel.Location = new System.Drawing.Point(165, 139);
            this.m_ApplicationVersionLabel.Name = "m_ApplicationVersionLabel";
            this.m_ApplicationVersionLabel.Size = new System.Drawing.Size(389, 25);
            this.m_ApplicationVersionLabel.TabIndex = 8;
            this.m_ApplicationVersionLabel.Text = "m.n + (m.n.b.r)";
            this.m_ApplicationVersionLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // ISBNLabel
            // 
            this.ISBNLabel.BackColor = System.Drawing.Color.Transparent;
            this.ISBNLabel.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
            this.ISBNLabel.ForeColor = System.Drawing.Color.White;
            this.ISBNLabel.Location = new System.Drawing.Point(190, 355);
            this.ISBNLabel.Name = "ISBNLabel";
            this.ISBNLabel.Size = new System.Drawing.Size(137, 18);
            this.ISBNLabel.TabIndex = 9;
            this.ISBNLabel.Text = "ISBN 978-0-9865239-5-3";
            this.ISBNLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // AboutScreen
            // 
            this.AcceptButton = this.m_CloseButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BackgroundImage = global::RallaLia.PKM.Mobilizer.Properties.Resources.Viewer_About;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CancelButton = this.m_CloseButton;
            this.ClientSize = new System.Drawing.Size(633, 406);
            this.Controls.Add(this.ISBNLabel);
            this.Controls.Add(this.m_ApplicationVersionLabel);
            this.Controls.Add(this.m_WarningLabel);
            this.Controls.Add(this.m_CloseButton);
            this.Controls.Add(this.m_CopyrightLabel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutScreen";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "About RALLALIA Viewer";
            this.ResumeLayout(false);

        }
        #endregion  // Component Designer generated code

        #region Private methods

        /// <summary>
        /// Sets the application label based on the browser assembly's metadata
        /// </summary>
        private void SetApplicationLabel() {
            const string applicationLabelFormat = "{0} ({1})";

            // Gets the assembly containing this class rather than the entry assembly, so the text
            // describes this module's own file.
            Assembly browserAssembly = Assembly.GetExecutingAssembly();

            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(browserAssembly.Location);

            // The three fields are joined with single spaces, so an empty field leaves a doubled
            // or trailing space.
            m_CopyrightLabel.Text = fileVersionInfo.ProductName + " " + fileVersionInfo.LegalCopyright + " " +
                                    fileVersionInfo.LegalTrademarks;
            m_WarningLabel.Text = fileVersionInfo.Comments;
            m_ApplicationVersionLabel.Text = string.Format(applicationLabelFormat, 
                                                           fileVersionInfo.ProductVersion, 
                                                           fileVersionInfo.FileVersion);
        }
        #endregion //Private methods

        #region Private data members

        /// <summary>
        /// The label to show the copyright and trademark information.
        /// </summary>
        private Label m_CopyrightLabel;

        /// <summary>
        /// The close button.
        /// </summary>
        private Button m_CloseButton;

        /// <summary>
        /// The label to show the warning and additional copyright information.
        /// </summary>
        private Label m_WarningLabel;

        /// <summary>
        /// The Label to show the ISBN
        /// </summary>
        private Label ISBNLabel;

        /// <summary>
        /// The required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;
        private Label m_ApplicationVersionLabel;
        #endregion //Private data members
    }
}
