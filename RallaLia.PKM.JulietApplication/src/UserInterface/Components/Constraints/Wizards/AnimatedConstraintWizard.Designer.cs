namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Constraints.Wizards
{
    partial class AnimatedConstraintWizard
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
            this.m_HiddenPartsCheckbox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.Location = new System.Drawing.Point(368, 333);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.Size = new System.Drawing.Size(75, 22);
            this.m_CancelButton.TabIndex = 0;
            this.m_CancelButton.Text = "Cancel";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            // 
            // m_HiddenPartsCheckbox
            // 
            this.m_HiddenPartsCheckbox.AutoSize = true;
            this.m_HiddenPartsCheckbox.Location = new System.Drawing.Point(12, 337);
            this.m_HiddenPartsCheckbox.Name = "m_HiddenPartsCheckbox";
            this.m_HiddenPartsCheckbox.Size = new System.Drawing.Size(101, 17);
            this.m_HiddenPartsCheckbox.TabIndex = 1;
            this.m_HiddenPartsCheckbox.Text = "Hide other parts";
            this.m_HiddenPartsCheckbox.UseVisualStyleBackColor = true;
            this.m_HiddenPartsCheckbox.Visible = false;
            this.m_HiddenPartsCheckbox.CheckedChanged += new System.EventHandler(this.OnHideOtherPartsCheckedChanged);
            // 
            // AnimatedConstraintWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_CancelButton;
            this.ClientSize = new System.Drawing.Size(455, 371);
            this.Controls.Add(this.m_HiddenPartsCheckbox);
            this.Controls.Add(this.m_CancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnimatedConstraintWizard";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Animated";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button m_CancelButton;
        private System.Windows.Forms.CheckBox m_HiddenPartsCheckbox;
    }
}
