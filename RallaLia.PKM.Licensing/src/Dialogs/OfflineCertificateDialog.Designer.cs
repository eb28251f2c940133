namespace RallaLia.PKM.Licensing.Dialogs
{
    partial class OfflineCertificateDialog
    {
        private System.Windows.Forms.Label m_DescriptionLabel;
        private System.Windows.Forms.Label m_DeviceIdLabel;
        private System.Windows.Forms.TextBox m_DeviceIdTextBox;
        private System.Windows.Forms.Label m_LicenseCodeLabel;
        private System.Windows.Forms.TextBox m_LicenseCodeTextBox;
        private System.Windows.Forms.Label m_CertificateLabel;
        private System.Windows.Forms.TextBox m_CertificateTextBox;
        private System.Windows.Forms.Button m_CopyButton;
        private System.Windows.Forms.Button m_EmailButton;
        private System.Windows.Forms.Button m_NextButton;
        private System.Windows.Forms.Button m_CancelButton;

        private void InitializeComponent()
        {
            this.m_DescriptionLabel = new System.Windows.Forms.Label();
            this.m_DescriptionLabel.Name = "m_DescriptionLabel";
            this.m_DeviceIdLabel = new System.Windows.Forms.Label();
            this.m_DeviceIdLabel.Name = "m_DeviceIdLabel";
            this.m_DeviceIdTextBox = new System.Windows.Forms.TextBox();
            this.m_DeviceIdTextBox.Name = "m_DeviceIdTextBox";
            this.m_LicenseCodeLabel = new System.Windows.Forms.Label();
            this.m_LicenseCodeLabel.Name = "m_LicenseCodeLabel";
            this.m_LicenseCodeTextBox = new System.Windows.Forms.TextBox();
            this.m_LicenseCodeTextBox.Name = "m_LicenseCodeTextBox";
            this.m_CertificateLabel = new System.Windows.Forms.Label();
            this.m_CertificateLabel.Name = "m_CertificateLabel";
            this.m_CertificateTextBox = new System.Windows.Forms.TextBox();
            this.m_CertificateTextBox.Name = "m_CertificateTextBox";
            this.m_CopyButton = new System.Windows.Forms.Button();
            this.m_CopyButton.Name = "m_CopyButton";
            this.m_EmailButton = new System.Windows.Forms.Button();
            this.m_EmailButton.Name = "m_EmailButton";
            this.m_NextButton = new System.Windows.Forms.Button();
            this.m_NextButton.Name = "m_NextButton";
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_CancelButton.Name = "m_CancelButton";
            this.SuspendLayout();
            this.m_DescriptionLabel.Location = new System.Drawing.Point(12, 9);
            this.m_DescriptionLabel.Size = new System.Drawing.Size(436, 32);
            this.m_DeviceIdLabel.Location = new System.Drawing.Point(12, 50);
            this.m_DeviceIdLabel.Size = new System.Drawing.Size(100, 18);
            this.m_DeviceIdLabel.Text = "Device ID:";
            this.m_DeviceIdTextBox.Location = new System.Drawing.Point(118, 47);
            this.m_DeviceIdTextBox.Size = new System.Drawing.Size(330, 20);
            this.m_DeviceIdTextBox.ReadOnly = true;
            this.m_LicenseCodeLabel.Location = new System.Drawing.Point(12, 76);
            this.m_LicenseCodeLabel.Size = new System.Drawing.Size(100, 18);
            this.m_LicenseCodeLabel.Text = "License code:";
            this.m_LicenseCodeTextBox.Location = new System.Drawing.Point(118, 73);
            this.m_LicenseCodeTextBox.Size = new System.Drawing.Size(330, 20);
            this.m_LicenseCodeTextBox.ReadOnly = true;
            this.m_CertificateLabel.Location = new System.Drawing.Point(12, 102);
            this.m_CertificateLabel.Size = new System.Drawing.Size(100, 18);
            this.m_CertificateLabel.Text = "Certificate:";
            this.m_CertificateTextBox.Location = new System.Drawing.Point(12, 122);
            this.m_CertificateTextBox.Size = new System.Drawing.Size(436, 120);
            this.m_CertificateTextBox.Multiline = true;
            this.m_CertificateTextBox.ReadOnly = true;
            this.m_CertificateTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.m_CopyButton.Location = new System.Drawing.Point(12, 252);
            this.m_CopyButton.Size = new System.Drawing.Size(120, 26);
            this.m_CopyButton.Text = "Copy to Clipboard";
            this.m_CopyButton.Click += new System.EventHandler(this.OnCopyButtonClicked);
            this.m_EmailButton.Location = new System.Drawing.Point(138, 252);
            this.m_EmailButton.Size = new System.Drawing.Size(120, 26);
            this.m_EmailButton.Text = "Create E-mail";
            this.m_EmailButton.Click += new System.EventHandler(this.OnEmailButtonClicked);
            this.m_NextButton.Location = new System.Drawing.Point(292, 292);
            this.m_NextButton.Size = new System.Drawing.Size(75, 26);
            this.m_NextButton.Text = "Next";
            this.m_NextButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_CancelButton.Location = new System.Drawing.Point(373, 292);
            this.m_CancelButton.Size = new System.Drawing.Size(75, 26);
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.AcceptButton = this.m_NextButton;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(460, 330);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.m_DescriptionLabel, this.m_DeviceIdLabel, this.m_DeviceIdTextBox, this.m_LicenseCodeLabel,
                this.m_LicenseCodeTextBox, this.m_CertificateLabel, this.m_CertificateTextBox, this.m_CopyButton,
                this.m_EmailButton, this.m_NextButton, this.m_CancelButton});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OfflineCertificateDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
