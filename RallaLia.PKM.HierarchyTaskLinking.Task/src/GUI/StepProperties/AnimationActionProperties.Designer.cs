namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties
{
    partial class AnimationActionProperties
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
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.AnimationImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_AnimationListView = new RallaLia.PKM.UserInterface.Controls.ForcedSelectionListView();
            this.NameColumn = new System.Windows.Forms.ColumnHeader();
            this.TimeColumn = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 47);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(103, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Select an animation:";
            // 
            // AnimationImageList
            // 
            this.AnimationImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.AnimationImageList.ImageSize = new System.Drawing.Size(32, 16);
            this.AnimationImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_AnimationListView
            // 
            this.m_AnimationListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.m_AnimationListView.AutoArrange = false;
            this.m_AnimationListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.NameColumn,
            this.TimeColumn});
            this.m_AnimationListView.FullRowSelect = true;
            this.m_AnimationListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_AnimationListView.HideSelection = false;
            this.m_AnimationListView.LabelWrap = false;
            this.m_AnimationListView.Location = new System.Drawing.Point(6, 66);
            this.m_AnimationListView.Margin = new System.Windows.Forms.Padding(3, 3, 6, 6);
            this.m_AnimationListView.MultiSelect = false;
            this.m_AnimationListView.Name = "m_AnimationListView";
            this.m_AnimationListView.ShowItemToolTips = true;
            this.m_AnimationListView.Size = new System.Drawing.Size(213, 178);
            this.m_AnimationListView.SmallImageList = this.AnimationImageList;
            this.m_AnimationListView.TabIndex = 3;
            this.m_AnimationListView.UseCompatibleStateImageBehavior = false;
            this.m_AnimationListView.View = System.Windows.Forms.View.Details;
            this.m_AnimationListView.SizeChanged += new System.EventHandler(this.ListViewSizeChanged);
            // 
            // NameColumn
            // 
            this.NameColumn.Text = "Name";
            this.NameColumn.Width = 25;
            // 
            // TimeColumn
            // 
            this.TimeColumn.Text = "Time";
            this.TimeColumn.Width = 25;
            // 
            // AnimationActionProperties
            // 
            this.Controls.Add(this.m_AnimationListView);
            this.Controls.Add(this.label1);
            this.Name = "AnimationActionProperties";
            this.Size = new System.Drawing.Size(225, 250);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ImageList AnimationImageList;
        private System.Windows.Forms.ColumnHeader NameColumn;
        private System.Windows.Forms.ColumnHeader TimeColumn;
        private UserInterface.Controls.ForcedSelectionListView m_AnimationListView;
    }
}
