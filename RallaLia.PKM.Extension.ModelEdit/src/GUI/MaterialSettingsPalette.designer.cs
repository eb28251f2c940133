namespace RallaLia.PKM.Extension.ModelEdit.GUI
{
    partial class MaterialSettingsPalette
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.HighlightMinimum = new System.Windows.Forms.Label();
            this.SpecularMinimum = new System.Windows.Forms.Label();
            this.DiffuseMinimum = new System.Windows.Forms.Label();
            this.AmbientMinimum = new System.Windows.Forms.Label();
            this.HighlightMaximum = new System.Windows.Forms.Label();
            this.SpecularMaximum = new System.Windows.Forms.Label();
            this.DiffuseMaximum = new System.Windows.Forms.Label();
            this.AmbientMaximum = new System.Windows.Forms.Label();
            this.m_HighlightValue = new System.Windows.Forms.Label();
            this.m_SpecularValue = new System.Windows.Forms.Label();
            this.m_DiffuseValue = new System.Windows.Forms.Label();
            this.m_AmbientValue = new System.Windows.Forms.Label();
            this.m_HighlightLabel = new System.Windows.Forms.Label();
            this.m_SpecularLabel = new System.Windows.Forms.Label();
            this.m_DiffuseLabel = new System.Windows.Forms.Label();
            this.m_AmbientLabel = new System.Windows.Forms.Label();
            this.m_HighlghtTrackbar = new System.Windows.Forms.TrackBar();
            this.m_SpecularTrackbar = new System.Windows.Forms.TrackBar();
            this.m_DiffuseTrackbar = new System.Windows.Forms.TrackBar();
            this.m_AmbientTrackbar = new System.Windows.Forms.TrackBar();
            this.m_HidePartCheckBox = new RallaLia.PKM.Framework.UserInterface.HidePartsCheckBox();
            this.m_HelpButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_HighlghtTrackbar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SpecularTrackbar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DiffuseTrackbar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_AmbientTrackbar)).BeginInit();
            this.SuspendLayout();
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.Location = new System.Drawing.Point(191, 242);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(59, 23);
            this.m_CancelButton.TabIndex = 37;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            this.m_CancelButton.Click += new System.EventHandler(this.OnCancelButtonClick);
            // 
            // m_OKButton
            // 
            this.m_OKButton.Location = new System.Drawing.Point(126, 242);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.Size = new System.Drawing.Size(59, 23);
            this.m_OKButton.TabIndex = 36;
            this.m_OKButton.Text = "OK";
            this.m_OKButton.UseVisualStyleBackColor = true;
            this.m_OKButton.Click += new System.EventHandler(this.OnOKButtonClick);
            // 
            // HighlightMinimum
            // 
            this.HighlightMinimum.Location = new System.Drawing.Point(14, 204);
            this.HighlightMinimum.Name = "HighlightMinimum";
            this.HighlightMinimum.Size = new System.Drawing.Size(12, 23);
            this.HighlightMinimum.TabIndex = 66;
            this.HighlightMinimum.Text = "1";
            // 
            // SpecularMinimum
            // 
            this.SpecularMinimum.Location = new System.Drawing.Point(14, 148);
            this.SpecularMinimum.Name = "SpecularMinimum";
            this.SpecularMinimum.Size = new System.Drawing.Size(12, 23);
            this.SpecularMinimum.TabIndex = 65;
            this.SpecularMinimum.Text = "1";
            // 
            // DiffuseMinimum
            // 
            this.DiffuseMinimum.Location = new System.Drawing.Point(14, 93);
            this.DiffuseMinimum.Name = "DiffuseMinimum";
            this.DiffuseMinimum.Size = new System.Drawing.Size(12, 23);
            this.DiffuseMinimum.TabIndex = 64;
            this.DiffuseMinimum.Text = "1";
            // 
            // AmbientMinimum
            // 
            this.AmbientMinimum.Location = new System.Drawing.Point(14, 37);
            this.AmbientMinimum.Name = "AmbientMinimum";
            this.AmbientMinimum.Size = new System.Drawing.Size(12, 23);
            this.AmbientMinimum.TabIndex = 63;
            this.AmbientMinimum.Text = "1";
            // 
            // HighlightMaximum
            // 
            this.HighlightMaximum.Location = new System.Drawing.Point(289, 204);
            this.HighlightMaximum.Name = "HighlightMaximum";
            this.HighlightMaximum.Size = new System.Drawing.Size(25, 23);
            this.HighlightMaximum.TabIndex = 62;
            this.HighlightMaximum.Text = "100";
            // 
            // SpecularMaximum
            // 
            this.SpecularMaximum.Location = new System.Drawing.Point(289, 148);
            this.SpecularMaximum.Name = "SpecularMaximum";
            this.SpecularMaximum.Size = new System.Drawing.Size(25, 23);
            this.SpecularMaximum.TabIndex = 61;
            this.SpecularMaximum.Text = "100";
            // 
            // DiffuseMaximum
            // 
            this.DiffuseMaximum.Location = new System.Drawing.Point(289, 93);
            this.DiffuseMaximum.Name = "DiffuseMaximum";
            this.DiffuseMaximum.Size = new System.Drawing.Size(25, 23);
            this.DiffuseMaximum.TabIndex = 60;
            this.DiffuseMaximum.Text = "100";
            // 
            // AmbientMaximum
            // 
            this.AmbientMaximum.Location = new System.Drawing.Point(289, 37);
            this.AmbientMaximum.Name = "AmbientMaximum";
            this.AmbientMaximum.Size = new System.Drawing.Size(25, 23);
            this.AmbientMaximum.TabIndex = 59;
            this.AmbientMaximum.Text = "100";
            // 
            // m_HighlightValue
            // 
            this.m_HighlightValue.Location = new System.Drawing.Point(143, 182);
            this.m_HighlightValue.Name = "m_HighlightValue";
            this.m_HighlightValue.Size = new System.Drawing.Size(27, 15);
            this.m_HighlightValue.TabIndex = 58;
            this.m_HighlightValue.Text = "50";
            // 
            // m_SpecularValue
            // 
            this.m_SpecularValue.Location = new System.Drawing.Point(143, 124);
            this.m_SpecularValue.Name = "m_SpecularValue";
            this.m_SpecularValue.Size = new System.Drawing.Size(27, 23);
            this.m_SpecularValue.TabIndex = 57;
            this.m_SpecularValue.Text = "40";
            // 
            // m_DiffuseValue
            // 
            this.m_DiffuseValue.Location = new System.Drawing.Point(143, 69);
            this.m_DiffuseValue.Name = "m_DiffuseValue";
            this.m_DiffuseValue.Size = new System.Drawing.Size(27, 23);
            this.m_DiffuseValue.TabIndex = 56;
            this.m_DiffuseValue.Text = "90";
            // 
            // m_AmbientValue
            // 
            this.m_AmbientValue.Location = new System.Drawing.Point(143, 15);
            this.m_AmbientValue.Name = "m_AmbientValue";
            this.m_AmbientValue.Size = new System.Drawing.Size(27, 20);
            this.m_AmbientValue.TabIndex = 55;
            this.m_AmbientValue.Text = "10";
            // 
            // m_HighlightLabel
            // 
            this.m_HighlightLabel.Location = new System.Drawing.Point(12, 179);
            this.m_HighlightLabel.Name = "m_HighlightLabel";
            this.m_HighlightLabel.Size = new System.Drawing.Size(136, 18);
            this.m_HighlightLabel.TabIndex = 53;
            this.m_HighlightLabel.Text = "Highlight size";
            // 
            // m_SpecularLabel
            // 
            this.m_SpecularLabel.Location = new System.Drawing.Point(12, 122);
            this.m_SpecularLabel.Name = "m_SpecularLabel";
            this.m_SpecularLabel.Size = new System.Drawing.Size(136, 18);
            this.m_SpecularLabel.TabIndex = 52;
            this.m_SpecularLabel.Text = "Specular intensity";
            // 
            // m_DiffuseLabel
            // 
            this.m_DiffuseLabel.Location = new System.Drawing.Point(12, 69);
            this.m_DiffuseLabel.Name = "m_DiffuseLabel";
            this.m_DiffuseLabel.Size = new System.Drawing.Size(136, 15);
            this.m_DiffuseLabel.TabIndex = 51;
            this.m_DiffuseLabel.Text = "Diffuse intensity";
            // 
            // m_AmbientLabel
            // 
            this.m_AmbientLabel.Location = new System.Drawing.Point(12, 12);
            this.m_AmbientLabel.Name = "m_AmbientLabel";
            this.m_AmbientLabel.Size = new System.Drawing.Size(136, 18);
            this.m_AmbientLabel.TabIndex = 50;
            this.m_AmbientLabel.Text = "Ambient intensity";
            // 
            // m_HighlghtTrackbar
            // 
            this.m_HighlghtTrackbar.AutoSize = false;
            this.m_HighlghtTrackbar.Location = new System.Drawing.Point(26, 200);
            this.m_HighlghtTrackbar.Maximum = 100;
            this.m_HighlghtTrackbar.Minimum = 1;
            this.m_HighlghtTrackbar.Name = "m_HighlghtTrackbar";
            this.m_HighlghtTrackbar.Size = new System.Drawing.Size(265, 42);
            this.m_HighlghtTrackbar.TabIndex = 49;
            this.m_HighlghtTrackbar.TickFrequency = 5;
            this.m_HighlghtTrackbar.Value = 50;
            // 
            // m_SpecularTrackbar
            // 
            this.m_SpecularTrackbar.AutoSize = false;
            this.m_SpecularTrackbar.Location = new System.Drawing.Point(26, 143);
            this.m_SpecularTrackbar.Maximum = 100;
            this.m_SpecularTrackbar.Minimum = 1;
            this.m_SpecularTrackbar.Name = "m_SpecularTrackbar";
            this.m_SpecularTrackbar.Size = new System.Drawing.Size(265, 42);
            this.m_SpecularTrackbar.TabIndex = 48;
            this.m_SpecularTrackbar.TickFrequency = 5;
            this.m_SpecularTrackbar.Value = 40;
            // 
            // m_DiffuseTrackbar
            // 
            this.m_DiffuseTrackbar.AutoSize = false;
            this.m_DiffuseTrackbar.Location = new System.Drawing.Point(26, 87);
            this.m_DiffuseTrackbar.Maximum = 100;
            this.m_DiffuseTrackbar.Minimum = 1;
            this.m_DiffuseTrackbar.Name = "m_DiffuseTrackbar";
            this.m_DiffuseTrackbar.Size = new System.Drawing.Size(265, 42);
            this.m_DiffuseTrackbar.TabIndex = 47;
            this.m_DiffuseTrackbar.TickFrequency = 5;
            this.m_DiffuseTrackbar.Value = 90;
            // 
            // m_AmbientTrackbar
            // 
            this.m_AmbientTrackbar.AutoSize = false;
            this.m_AmbientTrackbar.Location = new System.Drawing.Point(24, 33);
            this.m_AmbientTrackbar.Maximum = 100;
            this.m_AmbientTrackbar.Minimum = 1;
            this.m_AmbientTrackbar.Name = "m_AmbientTrackbar";
            this.m_AmbientTrackbar.Size = new System.Drawing.Size(267, 42);
            this.m_AmbientTrackbar.TabIndex = 46;
            this.m_AmbientTrackbar.TickFrequency = 5;
            this.m_AmbientTrackbar.Value = 10;
            // 
            // m_HidePartCheckBox
            // 
            this.m_HidePartCheckBox.AutoSize = true;
            this.m_HidePartCheckBox.Checked = true;
            this.m_HidePartCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_HidePartCheckBox.Location = new System.Drawing.Point(12, 242);
            this.m_HidePartCheckBox.Name = "m_HidePartCheckBox";
            this.m_HidePartCheckBox.Size = new System.Drawing.Size(101, 17);
            this.m_HidePartCheckBox.TabIndex = 67;
            this.m_HidePartCheckBox.Text = "Hide other parts";
            this.m_HidePartCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_HelpButton
            // 
            this.m_HelpButton.Location = new System.Drawing.Point(256, 242);
            this.m_HelpButton.Name = "m_HelpButton";
            this.m_HelpButton.Size = new System.Drawing.Size(59, 23);
            this.m_HelpButton.TabIndex = 68;
            this.m_HelpButton.Text = "Help";
            this.m_HelpButton.UseVisualStyleBackColor = true;
            this.m_HelpButton.Click += new System.EventHandler(this.OnHelpButtonClick);
            // 
            // MaterialSettingsPalette
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(323, 279);
            this.Controls.Add(this.m_HelpButton);
            this.Controls.Add(this.m_HidePartCheckBox);
            this.Controls.Add(this.HighlightMinimum);
            this.Controls.Add(this.SpecularMinimum);
            this.Controls.Add(this.DiffuseMinimum);
            this.Controls.Add(this.AmbientMinimum);
            this.Controls.Add(this.HighlightMaximum);
            this.Controls.Add(this.SpecularMaximum);
            this.Controls.Add(this.DiffuseMaximum);
            this.Controls.Add(this.AmbientMaximum);
            this.Controls.Add(this.m_HighlightValue);
            this.Controls.Add(this.m_SpecularValue);
            this.Controls.Add(this.m_DiffuseValue);
            this.Controls.Add(this.m_AmbientValue);
            this.Controls.Add(this.m_HighlightLabel);
            this.Controls.Add(this.m_SpecularLabel);
            this.Controls.Add(this.m_DiffuseLabel);
            this.Controls.Add(this.m_AmbientLabel);
            this.Controls.Add(this.m_HighlghtTrackbar);
            this.Controls.Add(this.m_SpecularTrackbar);
            this.Controls.Add(this.m_DiffuseTrackbar);
            this.Controls.Add(this.m_AmbientTrackbar);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_CancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MaterialSettingsPalette";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Adjust Material Settings";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.m_HighlghtTrackbar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SpecularTrackbar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_DiffuseTrackbar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_AmbientTrackbar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button m_CancelButton;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Label HighlightMinimum;
        private System.Windows.Forms.Label SpecularMinimum;
        private System.Windows.Forms.Label DiffuseMinimum;
        private System.Windows.Forms.Label AmbientMinimum;
        private System.Windows.Forms.Label HighlightMaximum;
        private System.Windows.Forms.Label SpecularMaximum;
        private System.Windows.Forms.Label DiffuseMaximum;
        private System.Windows.Forms.Label AmbientMaximum;
        private System.Windows.Forms.Label m_HighlightValue;
        private System.Windows.Forms.Label m_SpecularValue;
        private System.Windows.Forms.Label m_DiffuseValue;
        private System.Windows.Forms.Label m_AmbientValue;
        private System.Windows.Forms.Label m_HighlightLabel;
        private System.Windows.Forms.Label m_SpecularLabel;
        private System.Windows.Forms.Label m_DiffuseLabel;
        private System.Windows.Forms.Label m_AmbientLabel;
        private System.Windows.Forms.TrackBar m_HighlghtTrackbar;
        private System.Windows.Forms.TrackBar m_SpecularTrackbar;
        private System.Windows.Forms.TrackBar m_DiffuseTrackbar;
        private System.Windows.Forms.TrackBar m_AmbientTrackbar;
        private RallaLia.PKM.Framework.UserInterface.HidePartsCheckBox m_HidePartCheckBox;
        private System.Windows.Forms.Button m_HelpButton;
    }
}
