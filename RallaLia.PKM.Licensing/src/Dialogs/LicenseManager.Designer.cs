namespace RallaLia.PKM.Licensing.Dialogs
{
    partial class LicenseManager
    {
        private System.Windows.Forms.PictureBox m_ProducerImage;
        private System.Windows.Forms.Panel m_ContentPanel;
        private System.Windows.Forms.Label m_ProducerLabel;
        private System.Windows.Forms.Label m_DescriptionLabel;
        private System.Windows.Forms.Button m_ActivateButton;
        private System.Windows.Forms.Button m_HelpButton;
        private System.Windows.Forms.Button m_CloseButton;
        private System.Windows.Forms.Panel m_BottomPanel;
        private System.Windows.Forms.Label m_ContactLabel;
        private System.Windows.Forms.Label m_RemainingDaysLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label m_LicenseTypeLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox DeviceIdTextbox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button m_ReturnLicenseButton;
        private System.Windows.Forms.Button m_ImportActivationLicenseButton;
        
        private System.Windows.Forms.TextBox LicenseCodeTextbox;
        private System.Windows.Forms.Label label4;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseManager));
            this.m_ProducerImage = new System.Windows.Forms.PictureBox();
            this.m_ContentPanel = new System.Windows.Forms.Panel();
            this.LicenseCodeTextbox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_ReturnLicenseButton = new System.Windows.Forms.Button();
            this.m_ImportActivationLicenseButton = new System.Windows.Forms.Button();
            this.DeviceIdTextbox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_RemainingDaysLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_LicenseTypeLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.m_ContactLabel = new System.Windows.Forms.Label();
            this.m_ActivateButton = new System.Windows.Forms.Button();
            this.m_DescriptionLabel = new System.Windows.Forms.Label();
            this.m_ProducerLabel = new System.Windows.Forms.Label();
            this.m_HelpButton = new System.Windows.Forms.Button();
            this.m_CloseButton = new System.Windows.Forms.Button();
            this.m_BottomPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.m_ProducerImage)).BeginInit();
            this.m_ContentPanel.SuspendLayout();
            this.m_BottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ProducerImage
            // 
            this.m_ProducerImage.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.m_ProducerImage, "m_ProducerImage");
            this.m_ProducerImage.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ProducerImage.Name = "m_ProducerImage";
            this.m_ProducerImage.TabStop = false;
            // 
            // m_ContentPanel
            // 
            this.m_ContentPanel.BackColor = System.Drawing.Color.White;
            this.m_ContentPanel.Controls.Add(this.LicenseCodeTextbox);
            this.m_ContentPanel.Controls.Add(this.label4);
            this.m_ContentPanel.Controls.Add(this.m_ReturnLicenseButton);
            this.m_ContentPanel.Controls.Add(this.m_ImportActivationLicenseButton);
            this.m_ContentPanel.Controls.Add(this.DeviceIdTextbox);
            this.m_ContentPanel.Controls.Add(this.label3);
            this.m_ContentPanel.Controls.Add(this.m_RemainingDaysLabel);
            this.m_ContentPanel.Controls.Add(this.label2);
            this.m_ContentPanel.Controls.Add(this.m_LicenseTypeLabel);
            this.m_ContentPanel.Controls.Add(this.label1);
            this.m_ContentPanel.Controls.Add(this.m_ContactLabel);
            this.m_ContentPanel.Controls.Add(this.m_ActivateButton);
            this.m_ContentPanel.Controls.Add(this.m_DescriptionLabel);
            this.m_ContentPanel.Controls.Add(this.m_ProducerLabel);
            resources.ApplyResources(this.m_ContentPanel, "m_ContentPanel");
            this.m_ContentPanel.Name = "m_ContentPanel";
            // 
            // LicenseCodeTextbox
            // 
            this.LicenseCodeTextbox.BackColor = System.Drawing.Color.White;
            this.LicenseCodeTextbox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.LicenseCodeTextbox, "LicenseCodeTextbox");
            this.LicenseCodeTextbox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.LicenseCodeTextbox.Name = "LicenseCodeTextbox";
            this.LicenseCodeTextbox.ReadOnly = true;
            this.LicenseCodeTextbox.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // m_ReturnLicenseButton
            // 
            resources.ApplyResources(this.m_ReturnLicenseButton, "m_ReturnLicenseButton");
            this.m_ReturnLicenseButton.Name = "m_ReturnLicenseButton";
            this.m_ReturnLicenseButton.UseVisualStyleBackColor = true;
            this.m_ReturnLicenseButton.Click += new System.EventHandler(this.OnReturnLicenseClicked);
            // 
            // m_ImportActivationLicenseButton
            // 
            resources.ApplyResources(this.m_ImportActivationLicenseButton, "m_ImportActivationLicenseButton");
            this.m_ImportActivationLicenseButton.Name = "m_ImportActivationLicenseButton";
            this.m_ImportActivationLicenseButton.UseVisualStyleBackColor = true;
            this.m_ImportActivationLicenseButton.Click += new System.EventHandler(this.OnImportActivationLicenseClicked);
            // 
            // DeviceIdTextbox
            // 
            this.DeviceIdTextbox.BackColor = System.Drawing.Color.White;
            this.DeviceIdTextbox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.DeviceIdTextbox, "DeviceIdTextbox");
            this.DeviceIdTextbox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.DeviceIdTextbox.Name = "DeviceIdTextbox";
            this.DeviceIdTextbox.ReadOnly = true;
            this.DeviceIdTextbox.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // m_RemainingDaysLabel
            // 
            resources.ApplyResources(this.m_RemainingDaysLabel, "m_RemainingDaysLabel");
            this.m_RemainingDaysLabel.Name = "m_RemainingDaysLabel";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // m_LicenseTypeLabel
            // 
            resources.ApplyResources(this.m_LicenseTypeLabel, "m_LicenseTypeLabel");
            this.m_LicenseTypeLabel.Name = "m_LicenseTypeLabel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_ContactLabel
            // 
            resources.ApplyResources(this.m_ContactLabel, "m_ContactLabel");
            this.m_ContactLabel.Name = "m_ContactLabel";
            // 
            // m_ActivateButton
            // 
            resources.ApplyResources(this.m_ActivateButton, "m_ActivateButton");
            this.m_ActivateButton.BackColor = System.Drawing.SystemColors.Control;
            this.m_ActivateButton.Name = "m_ActivateButton";
            this.m_ActivateButton.UseVisualStyleBackColor = true;
            this.m_ActivateButton.Click += new System.EventHandler(this.OnActivateButtonClicked);
            // 
            // m_DescriptionLabel
            // 
            resources.ApplyResources(this.m_DescriptionLabel, "m_DescriptionLabel");
            this.m_DescriptionLabel.Name = "m_DescriptionLabel";
            // 
            // m_ProducerLabel
            // 
            resources.ApplyResources(this.m_ProducerLabel, "m_ProducerLabel");
            this.m_ProducerLabel.Name = "m_ProducerLabel";
            // 
            // m_HelpButton
            // 
            resources.ApplyResources(this.m_HelpButton, "m_HelpButton");
            this.m_HelpButton.Name = "m_HelpButton";
            this.m_HelpButton.Click += new System.EventHandler(this.OnHelpButtonClicked);
            // 
            // m_CloseButton
            // 
            resources.ApplyResources(this.m_CloseButton, "m_CloseButton");
            this.m_CloseButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_CloseButton.Name = "m_CloseButton";
            this.m_CloseButton.Click += new System.EventHandler(this.OnCloseButtonClicked);
            // 
            // m_BottomPanel
            // 
            this.m_BottomPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_BottomPanel.Controls.Add(this.m_CloseButton);
            this.m_BottomPanel.Controls.Add(this.m_HelpButton);
            resources.ApplyResources(this.m_BottomPanel, "m_BottomPanel");
            this.m_BottomPanel.Name = "m_BottomPanel";
            // 
            // LicenseManager
            // 
            this.AcceptButton = this.m_CloseButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.m_ContentPanel);
            this.Controls.Add(this.m_ProducerImage);
            this.Controls.Add(this.m_BottomPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LicenseManager";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.m_ProducerImage)).EndInit();
            this.m_ContentPanel.ResumeLayout(false);
            this.m_ContentPanel.PerformLayout();
            this.m_BottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
