namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    partial class CreateFixedCallout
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateFixedCallout));
            this.m_Description = new System.Windows.Forms.Label();
            this.m_Picture = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_Picture)).BeginInit();
            this.SuspendLayout();
            // 
            // m_Description
            // 
            resources.ApplyResources(this.m_Description, "m_Description");
            this.m_Description.Name = "m_Description";
            // 
            // m_Picture
            // 
            resources.ApplyResources(this.m_Picture, "m_Picture");
            this.m_Picture.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_Picture.InitialImage = null;
            this.m_Picture.Name = "m_Picture";
            this.m_Picture.TabStop = false;
            // 
            // CreateFixedCallout
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_Picture);
            this.Controls.Add(this.m_Description);
            this.Name = "CreateFixedCallout";
            ((System.ComponentModel.ISupportInitialize)(this.m_Picture)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label m_Description;
        private System.Windows.Forms.PictureBox m_Picture;



    }
}
