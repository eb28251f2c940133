namespace RallaLia.PKM.Extension.ModelEdit.GUI.PartTyping
{
    partial class PartTypingPanel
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
            this.components = new System.ComponentModel.Container();
            this.m_PartTypingTree = new RallaLia.PKM.Extension.ModelEdit.GUI.PartTyping.PartTypingTree();
            this.m_ToolStrip = new System.Windows.Forms.ToolStrip();
            this.NewTypeButton = new System.Windows.Forms.ToolStripButton();
            this.m_GuiControl = new RallaLia.Extensibility.Producer.UserInterfaces.GuiControlImpl(this.components);
            this.m_ToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_PartTypingTree
            // 
            this.m_PartTypingTree.AllowDrop = true;
            this.m_PartTypingTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_PartTypingTree.CursorNode = null;
            this.m_PartTypingTree.LabelEdit = true;
            this.m_PartTypingTree.Location = new System.Drawing.Point(3, 31);
            this.m_PartTypingTree.Name = "m_PartTypingTree";
            this.m_PartTypingTree.Size = new System.Drawing.Size(244, 307);
            this.m_PartTypingTree.TabIndex = 0;
            // 
            // m_ToolStrip
            // 
            this.m_ToolStrip.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ToolStrip.AutoSize = false;
            this.m_ToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.m_ToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.NewTypeButton});
            this.m_ToolStrip.Location = new System.Drawing.Point(3, 0);
            this.m_ToolStrip.Name = "m_ToolStrip";
            this.m_ToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.m_ToolStrip.Size = new System.Drawing.Size(244, 28);
            this.m_ToolStrip.Stretch = true;
            this.m_ToolStrip.TabIndex = 3;
            // 
            // NewTypeButton
            // 
            this.NewTypeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.NewTypeButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.NewTypeButton.Name = "NewTypeButton";
            this.NewTypeButton.Size = new System.Drawing.Size(71, 25);
            this.NewTypeButton.Text = "Create Type";
            this.NewTypeButton.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.NewTypeButton.Click += new System.EventHandler(this.OnNewTypeButtonClicked);
            // 
            // m_GuiControl
            // 
            this.m_GuiControl.Control = this;
            this.m_GuiControl.DockingLocation = RallaLia.Extensibility.Producer.UserInterfaces.DockAreaLocation.Bottom;
            this.m_GuiControl.ParentControl = "ConstraintsPanel";
            // 
            // PartTypingPanel
            // 
            this.Controls.Add(this.m_ToolStrip);
            this.Controls.Add(this.m_PartTypingTree);
            this.Name = "PartTypingPanel";
            this.Size = new System.Drawing.Size(250, 341);
            this.m_ToolStrip.ResumeLayout(false);
            this.m_ToolStrip.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private PartTypingTree m_PartTypingTree;
        private System.Windows.Forms.ToolStrip m_ToolStrip;
        private System.Windows.Forms.ToolStripButton NewTypeButton;
        private RallaLia.Extensibility.Producer.UserInterfaces.GuiControlImpl m_GuiControl;
    }
}
