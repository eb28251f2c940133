namespace RallaLia.PKM.Framework.UserInterface.PartsExplosion
{
    partial class PartsExplosionControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TrackBar ExplodeTrackBar;
        private System.Windows.Forms.Label InstructionLabel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.ExplodeTrackBar = new System.Windows.Forms.TrackBar();
            this.InstructionLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.ExplodeTrackBar)).BeginInit();
            this.SuspendLayout();
            // 
            // ExplodeTrackBar
            // 
            this.ExplodeTrackBar.AutoSize = false;
            this.ExplodeTrackBar.LargeChange = 10;
            this.ExplodeTrackBar.Location = new System.Drawing.Point(0, 26);
            this.ExplodeTrackBar.Margin = new System.Windows.Forms.Padding(0);
            this.ExplodeTrackBar.Maximum = 400;
            this.ExplodeTrackBar.Minimum = 100;
            this.ExplodeTrackBar.Name = "ExplodeTrackBar";
            this.ExplodeTrackBar.Size = new System.Drawing.Size(279, 32);
            this.ExplodeTrackBar.TabIndex = 0;
            this.ExplodeTrackBar.TabStop = false;
            this.ExplodeTrackBar.TickFrequency = 10;
            this.ExplodeTrackBar.Value = 100;
            this.ExplodeTrackBar.ValueChanged += new System.EventHandler(this.ExplodeTrackBarValueChanged);
            // 
            // InstructionLabel
            // 
            this.InstructionLabel.Location = new System.Drawing.Point(3, 5);
            this.InstructionLabel.Margin = new System.Windows.Forms.Padding(0);
            this.InstructionLabel.Name = "InstructionLabel";
            this.InstructionLabel.Size = new System.Drawing.Size(319, 23);
            this.InstructionLabel.TabIndex = 1;
            this.InstructionLabel.Text = "Move slider to increase the spacing between parts:";
            // 
            // PartsExplosionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.InstructionLabel);
            this.Controls.Add(this.ExplodeTrackBar);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "PartsExplosionControl";
            this.Size = new System.Drawing.Size(279, 61);
            ((System.ComponentModel.ISupportInitialize)(this.ExplodeTrackBar)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
