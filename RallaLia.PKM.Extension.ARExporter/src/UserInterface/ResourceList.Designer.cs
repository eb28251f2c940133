namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
  partial class ResourceList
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
      this.panel99 = new System.Windows.Forms.Panel();
      this.m_ResourceTextAndList = new System.Windows.Forms.Panel();
      this.label1 = new System.Windows.Forms.Label();
      this.m_ButtonPanel = new System.Windows.Forms.Panel();
      this.m_AddResourceButton = new System.Windows.Forms.Button();
      this.m_TopPanel = new System.Windows.Forms.Panel();
      this.label2 = new System.Windows.Forms.Label();
      this.m_TabNameBox = new System.Windows.Forms.TextBox();
      this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
      this.m_RowArea = new RallaLia.PKM.Extension.ARExporter.UserInterface.ReorderableControls();
      this.panel99.SuspendLayout();
      this.m_ResourceTextAndList.SuspendLayout();
      this.m_TopPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // panel99
      // 
      this.panel99.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.panel99.Controls.Add(this.m_ResourceTextAndList);
      this.panel99.Controls.Add(this.m_ButtonPanel);
      this.panel99.Controls.Add(this.m_TopPanel);
      this.panel99.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel99.Location = new System.Drawing.Point(0, 0);
      this.panel99.Name = "panel99";
      this.panel99.Size = new System.Drawing.Size(416, 218);
      this.panel99.TabIndex = 2;
      // 
      // m_ResourceTextAndList
      // 
      this.m_ResourceTextAndList.BackColor = System.Drawing.SystemColors.Window;
      this.m_ResourceTextAndList.Controls.Add(this.label1);
      this.m_ResourceTextAndList.Controls.Add(this.m_RowArea);
      this.m_ResourceTextAndList.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_ResourceTextAndList.Location = new System.Drawing.Point(0, 34);
      this.m_ResourceTextAndList.Name = "m_ResourceTextAndList";
      this.m_ResourceTextAndList.Size = new System.Drawing.Size(414, 182);
      this.m_ResourceTextAndList.TabIndex = 8;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(5, 7);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(61, 13);
      this.label1.TabIndex = 6;
      this.label1.Text = "Resources:";
      // 
      // m_ButtonPanel
      // 
      this.m_ButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.m_ButtonPanel.Location = new System.Drawing.Point(0, 216);
      this.m_ButtonPanel.Name = "m_ButtonPanel";
      this.m_ButtonPanel.Size = new System.Drawing.Size(414, 0);
      this.m_ButtonPanel.TabIndex = 6;
      // 
      // m_AddResourceButton
      // 
      this.m_AddResourceButton.Location = new System.Drawing.Point(276, 4);
      this.m_AddResourceButton.Name = "m_AddResourceButton";
      this.m_AddResourceButton.Size = new System.Drawing.Size(107, 23);
      this.m_AddResourceButton.TabIndex = 0;
      this.m_AddResourceButton.Text = "+ Add Resource";
      this.m_AddResourceButton.UseVisualStyleBackColor = true;
      this.m_AddResourceButton.Click += new System.EventHandler(this.AddResourceClickedHandler);
      // 
      // m_TopPanel
      // 
      this.m_TopPanel.Controls.Add(this.m_AddResourceButton);
      this.m_TopPanel.Controls.Add(this.label2);
      this.m_TopPanel.Controls.Add(this.m_TabNameBox);
      this.m_TopPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this.m_TopPanel.Location = new System.Drawing.Point(0, 0);
      this.m_TopPanel.Name = "m_TopPanel";
      this.m_TopPanel.Size = new System.Drawing.Size(414, 34);
      this.m_TopPanel.TabIndex = 8;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
      this.label2.Location = new System.Drawing.Point(2, 9);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(60, 13);
      this.label2.TabIndex = 1;
      this.label2.Text = "Tab Name:";
      // 
      // m_TabNameBox
      // 
      this.m_TabNameBox.Location = new System.Drawing.Point(68, 6);
      this.m_TabNameBox.Name = "m_TabNameBox";
      this.m_TabNameBox.Size = new System.Drawing.Size(202, 20);
      this.m_TabNameBox.TabIndex = 2;
      this.m_TabNameBox.TextChanged += new System.EventHandler(this.ReorderableControlsModifiedHandler);
      // 
      // m_RowArea
      // 
      this.m_RowArea.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.m_RowArea.AutoScroll = true;
      this.m_RowArea.BackColor = System.Drawing.SystemColors.Window;
      this.m_RowArea.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.m_RowArea.Location = new System.Drawing.Point(70, 3);
      this.m_RowArea.Name = "m_RowArea";
      this.m_RowArea.SelectedIndex = 0;
      this.m_RowArea.Size = new System.Drawing.Size(341, 176);
      this.m_RowArea.TabIndex = 5;
      // 
      // ResourceList
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.panel99);
      this.Name = "ResourceList";
      this.Size = new System.Drawing.Size(416, 218);
      this.panel99.ResumeLayout(false);
      this.m_ResourceTextAndList.ResumeLayout(false);
      this.m_ResourceTextAndList.PerformLayout();
      this.m_TopPanel.ResumeLayout(false);
      this.m_TopPanel.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Panel panel99;
    private System.Windows.Forms.TextBox m_TabNameBox;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Panel m_ButtonPanel;
    private System.Windows.Forms.Button m_AddResourceButton;
    private System.Windows.Forms.Panel m_ResourceTextAndList;
    private System.Windows.Forms.Panel m_TopPanel;
    private ReorderableControls m_RowArea;
    private System.Windows.Forms.ToolTip m_ToolTip;
    private System.Windows.Forms.Label label1;
  }
}
