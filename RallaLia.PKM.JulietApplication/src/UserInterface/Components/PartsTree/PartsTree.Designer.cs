namespace RallaLia.PKM.JulietApplication.UserInterface.Components.PartsTree
{
    partial class PartsTree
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

            if (disposing && m_EventRegistrationManager != null)
            {
                m_EventRegistrationManager.ClearAllEvents();
                m_EventRegistrationManager = null;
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
            System.Windows.Forms.ToolStripSeparator m_ToolStripSeparator1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PartsTree));
            this.m_PartContextMenu = new RallaLia.Extensibility.Producer.UserInterfaces.ExtensibleContextMenuStrip(this.components);
            this.m_PartContextViewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_LineDrawingViewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_PartAttachMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_PartAttachToMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_SetAsRootMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ToolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.m_PartShowHideToggleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_PartShowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_PartHideMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ToolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.m_ShowCalloutsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_HideCalloutsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ToolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.m_RenamePartMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_ImageList = new System.Windows.Forms.ImageList(this.components);
            m_ToolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_PartContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ToolStripSeparator1
            // 
            m_ToolStripSeparator1.Name = "m_ToolStripSeparator1";
            resources.ApplyResources(m_ToolStripSeparator1, "m_ToolStripSeparator1");
            // 
            // m_PartContextMenu
            // 
            this.m_PartContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_PartContextViewMenuItem,
            this.m_LineDrawingViewMenuItem,
            m_ToolStripSeparator1,
            this.m_PartAttachMenuItem,
            this.m_PartAttachToMenuItem,
            this.m_SetAsRootMenuItem,
            this.m_ToolStripSeparator2,
            this.m_PartShowHideToggleMenuItem,
            this.m_PartShowMenuItem,
            this.m_PartHideMenuItem,
            this.m_ToolStripSeparator4,
            this.m_ShowCalloutsMenuItem,
            this.m_HideCalloutsMenuItem,
            this.m_ToolStripSeparator3,
            this.m_RenamePartMenuItem});
            this.m_PartContextMenu.Name = "m_PartContextMenu";
            resources.ApplyResources(this.m_PartContextMenu, "m_PartContextMenu");
            // 
            // m_PartContextViewMenuItem
            // 
            this.m_PartContextViewMenuItem.Image = RallaLia.PKM.JulietApplication.Properties.Resources.context_view;
            this.m_PartContextViewMenuItem.Name = "m_PartContextViewMenuItem";
            resources.ApplyResources(this.m_PartContextViewMenuItem, "m_PartContextViewMenuItem");
            this.m_PartContextViewMenuItem.Click += new System.EventHandler(this.OnContextMenuItemClick);
            // 
            // m_LineDrawingViewMenuItem
            // 
            this.m_LineDrawingViewMenuItem.Image = RallaLia.PKM.JulietApplication.Properties.Resources.line_drawing;
            this.m_LineDrawingViewMenuItem.Name = "m_LineDrawingViewMenuItem";
            resources.ApplyResources(this.m_LineDrawingViewMenuItem, "m_LineDrawingViewMenuItem");
            this.m_LineDrawingViewMenuItem.Click += new System.EventHandler(this.OnLineDrawingMenuItemClick);
            // 
            // m_PartAttachMenuItem
            // 
            this.m_PartAttachMenuItem.Image = RallaLia.PKM.JulietApplication.Properties.Resources.attach;
            this.m_PartAttachMenuItem.Name = "m_PartAttachMenuItem";
            resources.ApplyResources(this.m_PartAttachMenuItem, "m_PartAttachMenuItem");
            this.m_PartAttachMenuItem.Click += new System.EventHandler(this.OnAttachMenuItemClick);
            // 
            // m_PartAttachToMenuItem
            // 
            this.m_PartAttachToMenuItem.Name = "m_PartAttachToMenuItem";
            resources.ApplyResources(this.m_PartAttachToMenuItem, "m_PartAttachToMenuItem");
            // 
            // m_SetAsRootMenuItem
            // 
            this.m_SetAsRootMenuItem.Name = "m_SetAsRootMenuItem";
            resources.ApplyResources(this.m_SetAsRootMenuItem, "m_SetAsRootMenuItem");
            this.m_SetAsRootMenuItem.Click += new System.EventHandler(this.OnSetAsRootClicked);
            // 
            // m_ToolStripSeparator2
            // 
            this.m_ToolStripSeparator2.Name = "m_ToolStripSeparator2";
            resources.ApplyResources(this.m_ToolStripSeparator2, "m_ToolStripSeparator2");
            // 
            // m_PartShowHideToggleMenuItem
            // 
            this.m_PartShowHideToggleMenuItem.Name = "m_PartShowHideToggleMenuItem";
            resources.ApplyResources(this.m_PartShowHideToggleMenuItem, "m_PartShowHideToggleMenuItem");
            this.m_PartShowHideToggleMenuItem.Click += new System.EventHandler(this.OnShowHideToggleMenuItemClick);
            // 
            // m_PartShowMenuItem
            // 
            this.m_PartShowMenuItem.Name = "m_PartShowMenuItem";
            resources.ApplyResources(this.m_PartShowMenuItem, "m_PartShowMenuItem");
            this.m_PartShowMenuItem.Click += new System.EventHandler(this.OnShowMenuItemClick);
            // 
            // m_PartHideMenuItem
            // 
            this.m_PartHideMenuItem.Name = "m_PartHideMenuItem";
            resources.ApplyResources(this.m_PartHideMenuItem, "m_PartHideMenuItem");
            this.m_PartHideMenuItem.Click += new System.EventHandler(this.OnHideMenuItemClick);
            // 
            // m_ToolStripSeparator4
            // 
            this.m_ToolStripSeparator4.Name = "m_ToolStripSeparator4";
            resources.ApplyResources(this.m_ToolStripSeparator4, "m_ToolStripSeparator4");
            // 
            // m_ShowCalloutsMenuItem
            // 
            this.m_ShowCalloutsMenuItem.Name = "m_ShowCalloutsMenuItem";
            resources.ApplyResources(this.m_ShowCalloutsMenuItem, "m_ShowCalloutsMenuItem");
            this.m_ShowCalloutsMenuItem.Click += new System.EventHandler(this.OnShowCalloutsMenuItemClick);
            // 
            // m_HideCalloutsMenuItem
            // 
            this.m_HideCalloutsMenuItem.Name = "m_HideCalloutsMenuItem";
            resources.ApplyResources(this.m_HideCalloutsMenuItem, "m_HideCalloutsMenuItem");
            this.m_HideCalloutsMenuItem.Click += new System.EventHandler(this.OnHideCalloutsMenuItemClick);
            // 
            // m_ToolStripSeparator3
            // 
            this.m_ToolStripSeparator3.Name = "m_ToolStripSeparator3";
            resources.ApplyResources(this.m_ToolStripSeparator3, "m_ToolStripSeparator3");
            // 
            // m_RenamePartMenuItem
            // 
            this.m_RenamePartMenuItem.Name = "m_RenamePartMenuItem";
            resources.ApplyResources(this.m_RenamePartMenuItem, "m_RenamePartMenuItem");
            this.m_RenamePartMenuItem.Click += new System.EventHandler(this.OnRenamePartMenuItemClick);
            // 
            // m_ImageList
            // 
            this.m_ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ImageList.ImageStream")));
            this.m_ImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_ImageList.Images.SetKeyName(0, "Part_Attachments.png");
            this.m_ImageList.Images.SetKeyName(1, "Part_Attachments_Hidden.png");
            // 
            // PartsTree
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.ImageList = this.m_ImageList;
            this.LineColor = System.Drawing.Color.Black;
            this.m_PartContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private RallaLia.Extensibility.Producer.UserInterfaces.ExtensibleContextMenuStrip m_PartContextMenu;
        private System.Windows.Forms.ToolStripMenuItem m_PartContextViewMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_PartAttachMenuItem;
        private System.Windows.Forms.ToolStripSeparator m_ToolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem m_PartShowMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_PartHideMenuItem;
        private System.Windows.Forms.ImageList m_ImageList;
        private System.Windows.Forms.ToolStripMenuItem m_RenamePartMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_PartAttachToMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_SetAsRootMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_ShowCalloutsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_HideCalloutsMenuItem;
        private System.Windows.Forms.ToolStripSeparator m_ToolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem m_LineDrawingViewMenuItem;
        private System.Windows.Forms.ToolStripMenuItem m_PartShowHideToggleMenuItem;
        private System.Windows.Forms.ToolStripSeparator m_ToolStripSeparator3;
    }
}
