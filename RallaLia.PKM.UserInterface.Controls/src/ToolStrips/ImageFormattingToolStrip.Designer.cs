namespace RallaLia.PKM.UserInterface.Controls.ToolStrips
{
    partial class ImageFormattingToolStrip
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageFormattingToolStrip));
            this.InsertImageToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.ImageAlignmentDropDownButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.ImageAlignmentButtonGrid = new RallaLia.PKM.UserInterface.Controls.ToolStrips.ImageAlignmentToolStripButtonGrid();
            this.RemoveImageToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.SuspendLayout();
            // 
            // InsertImageToolStripButton
            // 
            this.InsertImageToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.InsertImageToolStripButton.Image = global::RallaLia.PKM.UserInterface.Controls.Properties.Resources.image;
            this.InsertImageToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.InsertImageToolStripButton.Name = "InsertImageToolStripButton";
            this.InsertImageToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.InsertImageToolStripButton.Text = "Insert Background Image";
            this.InsertImageToolStripButton.ToolTipText = "Insert Background Image";
            this.InsertImageToolStripButton.Click += new System.EventHandler(this.OnInsertBackgroundImageButtonClick);
            // 
            // ImageAlignmentDropDownButton
            // 
            this.ImageAlignmentDropDownButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ImageAlignmentDropDownButton.Image = global::RallaLia.PKM.UserInterface.Controls.Properties.Resources.ImageAlign;
            this.ImageAlignmentDropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ImageAlignmentDropDownButton.Name = "ImageAlignmentDropDownButton";
            this.ImageAlignmentDropDownButton.Size = new System.Drawing.Size(29, 22);
            this.ImageAlignmentDropDownButton.Text = "Background Image Alignment";
            // 
            // ImageAlignmentButtonGrid
            // 
            this.ImageAlignmentButtonGrid.Location = new System.Drawing.Point(0, 0);
            this.ImageAlignmentButtonGrid.Name = "ImageAlignmentButtonGrid";
            this.ImageAlignmentButtonGrid.Size = new System.Drawing.Size(70, 68);
            this.ImageAlignmentButtonGrid.TabIndex = 0;
            this.ImageAlignmentButtonGrid.AlignmentButtonClicked += new System.EventHandler<RallaLia.PKM.UserInterface.Controls.ToolStrips.ImageAlignmentToolStripButtonGrid.AlignmentEventArgs>(this.OnImageAlignmentButtonClicked);
            // 
            // RemoveImageToolStripButton
            // 
            this.RemoveImageToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.RemoveImageToolStripButton.Image = global::RallaLia.PKM.UserInterface.Controls.Properties.Resources.ImageRemove;
            this.RemoveImageToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.RemoveImageToolStripButton.Name = "RemoveImageToolStripButton";
            this.RemoveImageToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.RemoveImageToolStripButton.Text = "Remove Background Image";
            this.RemoveImageToolStripButton.Click += new System.EventHandler(this.OnRemoveImageButtonClick);
            // 
            // ImageFormattingToolStrip
            // 
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.InsertImageToolStripButton,
            this.ImageAlignmentDropDownButton,
            this.RemoveImageToolStripButton});
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ToolStripButton InsertImageToolStripButton;
        private System.Windows.Forms.ToolStripDropDownButton ImageAlignmentDropDownButton;
        private ImageAlignmentToolStripButtonGrid ImageAlignmentButtonGrid;
        private System.Windows.Forms.ToolStripButton RemoveImageToolStripButton;
    }
}
