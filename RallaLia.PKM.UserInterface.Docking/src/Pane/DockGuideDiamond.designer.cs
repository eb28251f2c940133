namespace RallaLia.PKM.UserInterface.Docking.Pane
{
    partial class DockGuideDiamond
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
            this.TopPanel = new System.Windows.Forms.PictureBox();
            this.BottomPanel = new System.Windows.Forms.PictureBox();
            this.CenterPanel = new System.Windows.Forms.PictureBox();
            this.LeftPanel = new System.Windows.Forms.PictureBox();
            this.RightPanel = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.TopPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BottomPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CenterPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LeftPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RightPanel)).BeginInit();
            this.SuspendLayout();
            // 
            // TopPanel
            // 
            this.TopPanel.Image = global::RallaLia.PKM.UserInterface.Docking.Properties.Resources.PaneDiamond_top;
            this.TopPanel.Location = new System.Drawing.Point(32, 0);
            this.TopPanel.Name = "TopPanel";
            this.TopPanel.Size = new System.Drawing.Size(29, 30);
            this.TopPanel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.TopPanel.TabIndex = 6;
            this.TopPanel.TabStop = false;
            // 
            // BottomPanel
            // 
            this.BottomPanel.Image = global::RallaLia.PKM.UserInterface.Docking.Properties.Resources.PaneDiamond_bottom;
            this.BottomPanel.Location = new System.Drawing.Point(32, 64);
            this.BottomPanel.Name = "BottomPanel";
            this.BottomPanel.Size = new System.Drawing.Size(29, 31);
            this.BottomPanel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.BottomPanel.TabIndex = 7;
            this.BottomPanel.TabStop = false;
            // 
            // CenterPanel
            // 
            this.CenterPanel.Image = global::RallaLia.PKM.UserInterface.Docking.Properties.Resources.PaneDiamond_center;
            this.CenterPanel.Location = new System.Drawing.Point(32, 33);
            this.CenterPanel.Name = "CenterPanel";
            this.CenterPanel.Size = new System.Drawing.Size(29, 27);
            this.CenterPanel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.CenterPanel.TabIndex = 8;
            this.CenterPanel.TabStop = false;
            // 
            // LeftPanel
            // 
            this.LeftPanel.Image = global::RallaLia.PKM.UserInterface.Docking.Properties.Resources.PaneDiamond_left;
            this.LeftPanel.Location = new System.Drawing.Point(0, 32);
            this.LeftPanel.Name = "LeftPanel";
            this.LeftPanel.Size = new System.Drawing.Size(29, 29);
            this.LeftPanel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.LeftPanel.TabIndex = 9;
            this.LeftPanel.TabStop = false;
            // 
            // RightPanel
            // 
            this.RightPanel.Image = global::RallaLia.PKM.UserInterface.Docking.Properties.Resources.PaneDiamond_right;
            this.RightPanel.Location = new System.Drawing.Point(64, 32);
            this.RightPanel.Name = "RightPanel";
            this.RightPanel.Size = new System.Drawing.Size(30, 29);
            this.RightPanel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.RightPanel.TabIndex = 10;
            this.RightPanel.TabStop = false;
            // 
            // DockGuideDiamond
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(97, 97);
            this.ControlBox = false;
            this.Controls.Add(this.RightPanel);
            this.Controls.Add(this.LeftPanel);
            this.Controls.Add(this.CenterPanel);
            this.Controls.Add(this.BottomPanel);
            this.Controls.Add(this.TopPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DockGuideDiamond";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.TopPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BottomPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CenterPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LeftPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RightPanel)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox TopPanel;
        private System.Windows.Forms.PictureBox BottomPanel;
        private System.Windows.Forms.PictureBox CenterPanel;
        private System.Windows.Forms.PictureBox LeftPanel;
        private System.Windows.Forms.PictureBox RightPanel;
    }
}
