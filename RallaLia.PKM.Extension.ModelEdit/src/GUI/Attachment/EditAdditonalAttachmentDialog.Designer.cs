namespace RallaLia.PKM.Extension.ModelEdit.GUI.Attachment
{
    partial class EditAdditonalAttachmentDialog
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.m_CaptureButton = new System.Windows.Forms.Button();
            this.m_AttachPartLabel = new System.Windows.Forms.Label();
            this.m_AttachLocationGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_AttachLocationGroupBox
            // 
            this.m_AttachLocationGroupBox.Controls.Add(this.m_CaptureButton);
            this.m_AttachLocationGroupBox.Controls.Add(this.m_AttachPartLabel);
            this.m_AttachLocationGroupBox.Size = new System.Drawing.Size(319, 126);
            this.m_AttachLocationGroupBox.Controls.SetChildIndex(this.m_LocationNameLabel, 0);
            this.m_AttachLocationGroupBox.Controls.SetChildIndex(this.m_AttachLocationComboBox, 0);
            this.m_AttachLocationGroupBox.Controls.SetChildIndex(this.m_AttachPartLabel, 0);
            this.m_AttachLocationGroupBox.Controls.SetChildIndex(this.m_CaptureButton, 0);
            this.m_AttachLocationComboBox.TextChanged += new System.EventHandler(this.OnAttachLocationChanged);
            // 
            // m_HidePartsCheckBox
            // 
            this.m_HidePartsCheckBox.Location = new System.Drawing.Point(11, 147);
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Location = new System.Drawing.Point(255, 147);
            // 
            // m_OKButton
            // 
            this.m_OKButton.Location = new System.Drawing.Point(173, 147);
            // 
            // m_CaptureButton
            // 
            this.m_CaptureButton.Location = new System.Drawing.Point(229, 92);
            this.m_CaptureButton.Name = "m_CaptureButton";
            this.m_CaptureButton.Size = new System.Drawing.Size(75, 23);
            this.m_CaptureButton.TabIndex = 5;
            this.m_CaptureButton.Text = "&Capture";
            this.m_CaptureButton.UseVisualStyleBackColor = true;
            this.m_CaptureButton.Click += new System.EventHandler(this.OnCaptureButtonClick);
            // 
            // m_AttachPartLabel
            // 
            this.m_AttachPartLabel.Location = new System.Drawing.Point(9, 68);
            this.m_AttachPartLabel.Name = "m_AttachPartLabel";
            this.m_AttachPartLabel.Size = new System.Drawing.Size(295, 21);
            this.m_AttachPartLabel.TabIndex = 4;
            this.m_AttachPartLabel.Text = "Move the part to its new attach location and click Capture:";
            // 
            // EditAdditonalAttachmentDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(341, 182);
            this.Name = "EditAdditonalAttachmentDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Edit Additional Attachment";
            this.m_AttachLocationGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button m_CaptureButton;
        private System.Windows.Forms.Label m_AttachPartLabel;
    }
}
