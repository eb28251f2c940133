namespace RallaLia.PKM.Licensing.Dialogs
{
    partial class ActivationCodeEntry
    {
        private System.Windows.Forms.Label m_DescriptionLabel;
        private System.Windows.Forms.TextBox m_LicenseCodeTextBox;
        private System.Windows.Forms.Button m_OkButton;
        private System.Windows.Forms.Button m_CancelButton;

        private void InitializeComponent()
        {
            this.m_DescriptionLabel = new System.Windows.Forms.Label();
            this.m_DescriptionLabel.Name = "m_DescriptionLabel";
            this.m_LicenseCodeTextBox = new System.Windows.Forms.TextBox();
            this.m_LicenseCodeTextBox.Name = "m_LicenseCodeTextBox";
            this.m_OkButton = new System.Windows.Forms.Button();
            this.m_OkButton.Name = "m_OkButton";
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_CancelButton.Name = "m_CancelButton";
            this.SuspendLayout();
            this.m_DescriptionLabel.Location = new System.Drawing.Point(12, 9);
            this.m_DescriptionLabel.Size = new System.Drawing.Size(336, 32);
            this.m_DescriptionLabel.Text = "Enter the license code you received with your purchase.";
            this.m_LicenseCodeTextBox.Location = new System.Drawing.Point(12, 46);
            this.m_LicenseCodeTextBox.Size = new System.Drawing.Size(336, 20);
            this.m_LicenseCodeTextBox.TabIndex = 0;
            this.m_LicenseCodeTextBox.TextChanged += new System.EventHandler(this.OnLicenseCodeTextChanged);
            this.m_OkButton.Location = new System.Drawing.Point(192, 82);
            this.m_OkButton.Size = new System.Drawing.Size(75, 26);
            this.m_OkButton.TabIndex = 1;
            this.m_OkButton.Text = "OK";
            this.m_OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_CancelButton.Location = new System.Drawing.Point(273, 82);
            this.m_CancelButton.Size = new System.Drawing.Size(75, 26);
            this.m_CancelButton.TabIndex = 2;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.AcceptButton = this.m_OkButton;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(360, 120);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                this.m_DescriptionLabel, this.m_LicenseCodeTextBox, this.m_OkButton, this.m_CancelButton});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ActivationCodeEntry";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Activate License";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
