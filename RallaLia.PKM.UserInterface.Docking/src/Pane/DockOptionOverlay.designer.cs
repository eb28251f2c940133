namespace RallaLia.PKM.UserInterface.Docking.Pane
{
    partial class DockOptionOverlay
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
            this.BottomDockPanel = new System.Windows.Forms.PictureBox();
            this.TopDockPanel = new System.Windows.Forms.PictureBox();
            this.LeftDockPanel = new System.Windows.Forms.PictureBox();
            this.RightDockPanel = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.BottomDockPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TopDockPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LeftDockPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RightDockPanel)).BeginInit();
            this.SuspendLayout();
            // 
            // BottomDockPanel
            // 
            this.BottomDockPanel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.BottomDockPanel.Image = global::RallaLia.PKM.UserInterface.Docking.Properties.Resources.PanelBottom;
            this.BottomDockPanel.Location = new System.Drawing.Point(186, 356);
            this.BottomDockPanel.Name = "BottomDockPanel";
            this.BottomDockPanel.Size = new System.Drawing.Size(28, 32);
            this.BottomDockPanel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.BottomDockPanel.TabIndex = 3;
            this.BottomDockPanel.TabStop = false;
            // 
            // TopDockPanel
            // 
            this.TopDockPanel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.TopDockPanel.Image = global::RallaLia.PKM.UserInterface.Docking.Properties.Resources.PanelTop;
            this.TopDockPanel.Location = new System.Drawing.Point(186, 12);
            this.TopDockPanel.Name = "TopDockPanel";
            this.TopDockPanel.Size = new System.Drawing.Size(28, 32);
            this.TopDockPanel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.TopDockPanel.TabIndex = 2;
            this.TopDockPanel.TabStop = false;
            // 
            // LeftDockPanel
            // 
            this.LeftDockPanel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.LeftDockPanel.Image = global::RallaLia.PKM.UserInterface.Docking.Properties.Resources.PanelLeft;
            this.LeftDockPanel.Location = new System.Drawing.Point(12, 186);
            this.LeftDockPanel.Name = "LeftDockPanel";
            this.LeftDockPanel.Size = new System.Drawing.Size(32, 28);
            this.LeftDockPanel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.LeftDockPanel.TabIndex = 1;
            this.LeftDockPanel.TabStop = false;
            // 
            // RightDockPanel
            // 
            this.RightDockPanel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.RightDockPanel.Image = global::RallaLia.PKM.UserInterface.Docking.Properties.Resources.PanelRight;
            this.RightDockPanel.Location = new System.Drawing.Point(356, 186);
            this.RightDockPanel.Name = "RightDockPanel";
            this.RightDockPanel.Size = new System.Drawing.Size(32, 28);
            this.RightDockPanel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.RightDockPanel.TabIndex = 0;
            this.RightDockPanel.TabStop = false;
            // 
            // DockOptionOverlay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(400, 400);
            this.Controls.Add(this.BottomDockPanel);
            this.Controls.Add(this.TopDockPanel);
            this.Controls.Add(this.LeftDockPanel);
            this.Controls.Add(this.RightDockPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DockOptionOverlay";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "DockOptionOverlay";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.BottomDockPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TopDockPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LeftDockPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RightDockPanel)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox RightDockPanel;
        private System.Windows.Forms.PictureBox LeftDockPanel;
        private System.Windows.Forms.PictureBox TopDockPanel;
        private System.Windows.Forms.PictureBox BottomDockPanel;
    }
}
