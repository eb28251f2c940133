namespace RallaLia.PKM.HierarchyTaskLinking.Task.GUI.StepProperties
{
    partial class MultipleActionsProperties
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_ActionList = new System.Windows.Forms.TreeView();
            this.m_ActionsImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_RemoveActionButton = new System.Windows.Forms.Button();
            this.m_AddActionButton = new System.Windows.Forms.Button();
            this.m_PropertiesPanel = new System.Windows.Forms.Panel();
            this.m_ActionTypeSelector = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.m_UpButton = new System.Windows.Forms.Button();
            this.m_DownButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.m_AddAttemptButton = new System.Windows.Forms.Button();
            this.m_SplitContainer = new System.Windows.Forms.SplitContainer();
            this.m_SplitContainer.Panel1.SuspendLayout();
            this.m_SplitContainer.Panel2.SuspendLayout();
            this.m_SplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ActionList
            // 
            this.m_ActionList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ActionList.FullRowSelect = true;
            this.m_ActionList.HideSelection = false;
            this.m_ActionList.ImageIndex = 0;
            this.m_ActionList.ImageList = this.m_ActionsImageList;
            this.m_ActionList.Indent = 15;
            this.m_ActionList.Location = new System.Drawing.Point(5, 76);
            this.m_ActionList.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
            this.m_ActionList.Name = "m_ActionList";
            this.m_ActionList.SelectedImageIndex = 0;
            this.m_ActionList.ShowPlusMinus = false;
            this.m_ActionList.ShowRootLines = false;
            this.m_ActionList.Size = new System.Drawing.Size(212, 192);
            this.m_ActionList.TabIndex = 1;
            this.m_ActionList.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnActionListBeforeCollapse);
            this.m_ActionList.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.OnActionListBeforeSelect);
            this.m_ActionList.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnActionListSelection);
            // 
            // m_ActionsImageList
            // 
            this.m_ActionsImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.m_ActionsImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.m_ActionsImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_RemoveActionButton
            // 
            this.m_RemoveActionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_RemoveActionButton.Enabled = false;
            this.m_RemoveActionButton.Image = global::RallaLia.PKM.HierarchyTaskLinking.Properties.Resources.Delete;
            this.m_RemoveActionButton.Location = new System.Drawing.Point(5, 274);
            this.m_RemoveActionButton.Name = "m_RemoveActionButton";
            this.m_RemoveActionButton.Size = new System.Drawing.Size(75, 24);
            this.m_RemoveActionButton.TabIndex = 3;
            this.m_RemoveActionButton.Text = "Remove";
            this.m_RemoveActionButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_RemoveActionButton.UseVisualStyleBackColor = true;
            this.m_RemoveActionButton.Click += new System.EventHandler(this.OnRemoveActionButtonClicked);
            // 
            // m_AddActionButton
            // 
            this.m_AddActionButton.Image = global::RallaLia.PKM.HierarchyTaskLinking.Properties.Resources.Add;
            this.m_AddActionButton.Location = new System.Drawing.Point(6, 46);
            this.m_AddActionButton.Name = "m_AddActionButton";
            this.m_AddActionButton.Size = new System.Drawing.Size(83, 24);
            this.m_AddActionButton.TabIndex = 2;
            this.m_AddActionButton.Text = "Add Action";
            this.m_AddActionButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_AddActionButton.UseVisualStyleBackColor = true;
            this.m_AddActionButton.Click += new System.EventHandler(this.OnAddActionButtonClicked);
            // 
            // m_PropertiesPanel
            // 
            this.m_PropertiesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_PropertiesPanel.Enabled = false;
            this.m_PropertiesPanel.Location = new System.Drawing.Point(0, 0);
            this.m_PropertiesPanel.Name = "m_PropertiesPanel";
            this.m_PropertiesPanel.Size = new System.Drawing.Size(221, 301);
            this.m_PropertiesPanel.TabIndex = 8;
            // 
            // m_ActionTypeSelector
            // 
            this.m_ActionTypeSelector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ActionTypeSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_ActionTypeSelector.FormattingEnabled = true;
            this.m_ActionTypeSelector.Location = new System.Drawing.Point(6, 20);
            this.m_ActionTypeSelector.MaxDropDownItems = 50;
            this.m_ActionTypeSelector.Name = "m_ActionTypeSelector";
            this.m_ActionTypeSelector.Size = new System.Drawing.Size(211, 21);
            this.m_ActionTypeSelector.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(113, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Select the action type:";
            // 
            // m_UpButton
            // 
            this.m_UpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_UpButton.Enabled = false;
            this.m_UpButton.Image = global::RallaLia.PKM.HierarchyTaskLinking.Properties.Resources.MoveUp;
            this.m_UpButton.Location = new System.Drawing.Point(163, 274);
            this.m_UpButton.Name = "m_UpButton";
            this.m_UpButton.Size = new System.Drawing.Size(24, 24);
            this.m_UpButton.TabIndex = 4;
            this.m_UpButton.UseVisualStyleBackColor = true;
            this.m_UpButton.Click += new System.EventHandler(this.OnUpButtonClicked);
            // 
            // m_DownButton
            // 
            this.m_DownButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DownButton.Enabled = false;
            this.m_DownButton.Image = global::RallaLia.PKM.HierarchyTaskLinking.Properties.Resources.MoveDown;
            this.m_DownButton.Location = new System.Drawing.Point(193, 274);
            this.m_DownButton.Name = "m_DownButton";
            this.m_DownButton.Size = new System.Drawing.Size(24, 24);
            this.m_DownButton.TabIndex = 5;
            this.m_DownButton.UseVisualStyleBackColor = true;
            this.m_DownButton.Click += new System.EventHandler(this.OnDownButtonClicked);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(125, 280);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(36, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Order:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_AddAttemptButton
            // 
            this.m_AddAttemptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_AddAttemptButton.AutoSize = true;
            this.m_AddAttemptButton.Image = global::RallaLia.PKM.HierarchyTaskLinking.Properties.Resources.Attempt;
            this.m_AddAttemptButton.Location = new System.Drawing.Point(92, 46);
            this.m_AddAttemptButton.Name = "m_AddAttemptButton";
            this.m_AddAttemptButton.Size = new System.Drawing.Size(125, 24);
            this.m_AddAttemptButton.TabIndex = 10;
            this.m_AddAttemptButton.Text = "Add Failure Attempt";
            this.m_AddAttemptButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_AddAttemptButton.UseVisualStyleBackColor = true;
            this.m_AddAttemptButton.Click += new System.EventHandler(this.OnAddAttemptButtonClick);
            // 
            // m_SplitContainer
            // 
            this.m_SplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_SplitContainer.Location = new System.Drawing.Point(0, 0);
            this.m_SplitContainer.Name = "m_SplitContainer";
            // 
            // m_SplitContainer.Panel1
            // 
            this.m_SplitContainer.Panel1.Controls.Add(this.m_ActionList);
            this.m_SplitContainer.Panel1.Controls.Add(this.m_AddAttemptButton);
            this.m_SplitContainer.Panel1.Controls.Add(this.m_AddActionButton);
            this.m_SplitContainer.Panel1.Controls.Add(this.label1);
            this.m_SplitContainer.Panel1.Controls.Add(this.m_RemoveActionButton);
            this.m_SplitContainer.Panel1.Controls.Add(this.m_DownButton);
            this.m_SplitContainer.Panel1.Controls.Add(this.label2);
            this.m_SplitContainer.Panel1.Controls.Add(this.m_UpButton);
            this.m_SplitContainer.Panel1.Controls.Add(this.m_ActionTypeSelector);
            // 
            // m_SplitContainer.Panel2
            // 
            this.m_SplitContainer.Panel2.Controls.Add(this.m_PropertiesPanel);
            this.m_SplitContainer.Size = new System.Drawing.Size(449, 301);
            this.m_SplitContainer.SplitterDistance = 222;
            this.m_SplitContainer.SplitterWidth = 6;
            this.m_SplitContainer.TabIndex = 11;
            this.m_SplitContainer.TabStop = false;
            this.m_SplitContainer.Paint += new System.Windows.Forms.PaintEventHandler(this.OnSplitContainerPaint);
            // 
            // MultipleActionsProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_SplitContainer);
            this.Name = "MultipleActionsProperties";
            this.Size = new System.Drawing.Size(449, 301);
            this.m_SplitContainer.Panel1.ResumeLayout(false);
            this.m_SplitContainer.Panel1.PerformLayout();
            this.m_SplitContainer.Panel2.ResumeLayout(false);
            this.m_SplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button m_RemoveActionButton;
        private System.Windows.Forms.Button m_AddActionButton;
        private System.Windows.Forms.Panel m_PropertiesPanel;
        private System.Windows.Forms.ComboBox m_ActionTypeSelector;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button m_UpButton;
        private System.Windows.Forms.Button m_DownButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button m_AddAttemptButton;
        private System.Windows.Forms.SplitContainer m_SplitContainer;
        private System.Windows.Forms.TreeView m_ActionList;
        private System.Windows.Forms.ImageList m_ActionsImageList;
    }
}
