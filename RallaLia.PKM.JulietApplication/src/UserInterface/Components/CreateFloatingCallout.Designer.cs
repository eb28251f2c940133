namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    partial class CreateFloatingCallout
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateFloatingCallout));
            this.m_Description = new System.Windows.Forms.Label();
            this.m_Picture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_Picture)).BeginInit();
            this.SuspendLayout();
            // 
            // m_Description
            // 
            this.m_Description.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Description.Location = new System.Drawing.Point(3, 4);
            this.m_Description.Margin = new System.Windows.Forms.Padding(3);
            this.m_Description.Name = "m_Description";
            this.m_Description.Size = new System.Drawing.Size(212, 57);
            this.m_Description.TabIndex = 0;
            this.m_Description.Text = "In the workspace a new callout appeared. Modify the size, location, and text of th" +
                "e callout.";
            // 
            // m_Picture
            // 
            this.m_Picture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_Picture.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_Picture.BackgroundImage")));
            this.m_Picture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.m_Picture.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_Picture.InitialImage = null;
            this.m_Picture.Location = new System.Drawing.Point(9, 122);
            this.m_Picture.Name = "m_Picture";
            this.m_Picture.Size = new System.Drawing.Size(200, 200);
            this.m_Picture.TabIndex = 17;
            this.m_Picture.TabStop = false;
            // 
            // CreateFloatingCallout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_Picture);
            this.Controls.Add(this.m_Description);
            this.Name = "CreateFloatingCallout";
            this.Size = new System.Drawing.Size(218, 332);
            ((System.ComponentModel.ISupportInitialize)(this.m_Picture)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label m_Description;
        private System.Windows.Forms.PictureBox m_Picture;



    }
}
