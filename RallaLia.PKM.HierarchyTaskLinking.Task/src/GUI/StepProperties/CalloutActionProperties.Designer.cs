namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties
{
    partial class CalloutActionProperties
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
            this.m_DurationLabel = new System.Windows.Forms.Label();
            this.m_DurationUpDown = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.CalloutImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_CalloutListView = new RallaLia.PKM.UserInterface.Controls.ForcedSelectionListView();
            this.m_NameColumn = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.m_DurationUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 47);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Select &callouts:";
            // 
            // m_DurationLabel
            // 
            this.m_DurationLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_DurationLabel.AutoSize = true;
            this.m_DurationLabel.Location = new System.Drawing.Point(2, 228);
            this.m_DurationLabel.Name = "m_DurationLabel";
            this.m_DurationLabel.Size = new System.Drawing.Size(134, 13);
            this.m_DurationLabel.TabIndex = 0;
            this.m_DurationLabel.Text = "Show selected callouts for:";
            this.m_DurationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_DurationUpDown
            // 
            this.m_DurationUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_DurationUpDown.Location = new System.Drawing.Point(141, 226);
            this.m_DurationUpDown.Margin = new System.Windows.Forms.Padding(2);
            this.m_DurationUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.m_DurationUpDown.Name = "m_DurationUpDown";
            this.m_DurationUpDown.Size = new System.Drawing.Size(40, 20);
            this.m_DurationUpDown.TabIndex = 2;
            this.m_DurationUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_DurationUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(181, 228);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(47, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "seconds";
            // 
            // CalloutImageList
            // 
            this.CalloutImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.CalloutImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.CalloutImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_CalloutListView
            // 
            this.m_CalloutListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CalloutListView.AutoArrange = false;
            this.m_CalloutListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.m_NameColumn});
            this.m_CalloutListView.FullRowSelect = true;
            this.m_CalloutListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.m_CalloutListView.HideSelection = false;
            this.m_CalloutListView.LabelWrap = false;
            this.m_CalloutListView.Location = new System.Drawing.Point(6, 63);
            this.m_CalloutListView.Margin = new System.Windows.Forms.Padding(3, 3, 6, 6);
            this.m_CalloutListView.Name = "m_CalloutListView";
            this.m_CalloutListView.ShowGroups = false;
            this.m_CalloutListView.Size = new System.Drawing.Size(213, 155);
            this.m_CalloutListView.SmallImageList = this.CalloutImageList;
            this.m_CalloutListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_CalloutListView.TabIndex = 3;
            this.m_CalloutListView.UseCompatibleStateImageBehavior = false;
            this.m_CalloutListView.View = System.Windows.Forms.View.Details;
            this.m_CalloutListView.SizeChanged += new System.EventHandler(this.OnListViewSizeChanged);
            // 
            // m_NameColumn
            // 
            this.m_NameColumn.Text = "Name";
            this.m_NameColumn.Width = 209;
            // 
            // CalloutActionProperties
            // 
            this.Controls.Add(this.m_CalloutListView);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.m_DurationUpDown);
            this.Controls.Add(this.m_DurationLabel);
            this.Controls.Add(this.label1);
            this.Name = "CalloutActionProperties";
            this.Size = new System.Drawing.Size(225, 250);
            ((System.ComponentModel.ISupportInitialize)(this.m_DurationUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label m_DurationLabel;
        private System.Windows.Forms.NumericUpDown m_DurationUpDown;
        private System.Windows.Forms.ImageList CalloutImageList;
        private System.Windows.Forms.ColumnHeader m_NameColumn;
        private System.Windows.Forms.Label label3;
        private UserInterface.Controls.ForcedSelectionListView m_CalloutListView;
    }
}
