namespace RallaLia.PKM.Licensing.Dialogs
{
    partial class OfflineActivationImportDialog
    {
        private System.Windows.Forms.Label m_LicenseCodeLabel;
        private System.Windows.Forms.TextBox m_LicenseCodeTextBox;
        private System.Windows.Forms.Label m_CertificateLabel;
        private System.Windows.Forms.TextBox m_CertificateTextBox;
        private System.Windows.Forms.Button m_OkButton;
        private System.Windows.Forms.Button m_CancelButton;

        private void InitializeComponent()
        {
            this.m_LicenseCodeLabel = new System.Windows.Forms.Label();
            this.m_LicenseCodeLabel.Name = "m_LicenseCodeLabel";
            this.m_LicenseCodeTextBox = new System.Windows.Forms.TextBox();
            this.m_LicenseCodeTextBox.Name = "m_LicenseCodeTextBox";
            this.m_CertificateLabel = new System.Windows.Forms.Label();
            this.m_CertificateLabel.Name = "m_CertificateLabel";
            this.m_CertificateTextBox = new System.Windows.Forms.TextBox();
            this.m_CertificateTextBox.Name = "m_CertificateTextBox";
            this.m_OkButton = new System.Windows.Forms.Button();
            this.m_OkButton.Name = "m_OkButton";
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_CancelButton.Name = "m_CancelButton";
            this.SuspendLayout();
            this.m_LicenseCodeLabel.Location = new System.Drawing.Point(12, 12);
            this.m_LicenseCodeLabel.Size = new System.Drawing.Size(100, 18);
            this.m_LicenseCodeLabel.Text = "License code:";
            this.m_LicenseCodeTextBox.Location = new System.Drawing.Point(118, 9);
            this.m_LicenseCodeTextBox.Size = new System.Drawing.Size(330, 20);
            this.m_LicenseCodeTextBox.TabIndex = 0;
            this.m_LicenseCodeTextBox.TextChanged += new System.EventHandler(this.OnTextChanged);
            this.m_CertificateLabel.Location = new System.Drawing.Point(12, 40);
            this.m_CertificateLabel.Size = new System.Drawing.Size(436, 18);
            this.m_CertificateLabel.Text = "Paste the activation certificate you received:";
            this.m_CertificateTextBox.Location = new System.Drawing.Point(12, 60);
            this.m_CertificateTextBox.Size = new System.Drawing.Size(436, 150);
            this.m_CertificateTextBox.Multiline = true;
            this.m_CertificateTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.m_CertificateTextBox.TabIndex = 1;
            this.m_CertificateTextBox.TextChanged += new System.EventHandler(this.OnTextChanged);
            this.m_OkButton.Location = new System.Drawing.Point(292, 222);
            this.m_OkButton.Size = new System.Drawing.Size(75, 26);
            this.m_OkButton.TabIndex = 2;
            this.m_OkButton.Text = "Import";
            this.m_OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_CancelButton.Location = new System.Drawing.Point(373, 222);
            this.m_CancelButton.Size = new System.Drawing.Size(75, 26);
            this.m_CancelButton.TabIndex = 3;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(460, 260);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.m_LicenseCodeLabel, this.m_LicenseCodeTextBox, this.m_CertificateLabel,
                this.m_CertificateTextBox, this.m_OkButton, this.m_CancelButton});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OfflineActivationImportDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Import Activation Certificate";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
