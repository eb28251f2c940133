/*
 * Builds the workspace menu strip from extensibility menu items and wires each one to a command
 * taken from a CommandsList. The constructor first creates and lays out the items, then binds
 * them, so the bindings act on items that already exist. GetExtensibleMenus returns the items that
 * implement IMenuItem, in their strip order, and Dispose releases the designer container before
 * the base strip.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.Producer.UserInterfaces;
using System.Windows.Forms;
namespace RallaLia.PKM.Extension.ModelEdit.GUI
{
    public class WorkspaceContextMenu :MenuStrip
    {
        public static String ParentControl = "Workspace";
        private CommandsList m_CommandsList;
        private System.ComponentModel.IContainer components = null;
        private RallaLia.Extensibility.Producer.UserInterfaces.Separator m_Separator1;
        private RallaLia.Extensibility.Producer.UserInterfaces.MenuItem m_SetMaterialButton;
        private RallaLia.Extensibility.Producer.UserInterfaces.MenuItem m_SetColorButton;
        private RallaLia.Extensibility.Producer.UserInterfaces.Separator m_Separator2;
        private RallaLia.Extensibility.Producer.UserInterfaces.MenuItem m_DeletePartButton;
        private RallaLia.Extensibility.Producer.UserInterfaces.MenuItem m_ViewAttachmentButton;
        private RallaLia.Extensibility.Producer.UserInterfaces.MenuItem m_AddAttachmentButton;

        public WorkspaceContextMenu(CommandsList commandsList)
        {
            // Must run before the bindings below, because the item fields stay null until it
            // creates them.
            this.InitializeComponent();
           
            this.m_CommandsList = commandsList;

            this.m_CommandsList.LaunchMaterialSettingsVisibleCommand.BindToToolItem(this.m_SetMaterialButton);

            this.m_CommandsList.LaunchSetColorsVisibleCommand.BindToToolItem(this.m_SetColorButton);

            this.m_CommandsList.DeletePartsCommand.BindToToolItem(this.m_DeletePartButton);

            m_CommandsList.ViewAttachmentsVisibleCommand.BindToToolItem(m_ViewAttachmentButton);

            m_CommandsList.AddAttachmentVisibleCommand.BindToToolItem(m_AddAttachmentButton);

            // The same Separator command is bound to both separator items.
            this.m_CommandsList.Separator.BindToToolItem(this.m_Separator2);
            this.m_CommandsList.Separator.BindToToolItem(this.m_Separator1);
        }
        public IEnumerable<IMenuItem> GetExtensibleMenus()
        {
            List<IMenuItem> items = new List<IMenuItem>();            
            // Walks Items in insertion order and keeps only IMenuItem implementers, so any other
            // ToolStripItem is skipped and an empty strip yields an empty list.
            foreach (System.Windows.Forms.ToolStripItem item in this.Items)
            {
                if (item is IMenuItem)
                {
                    items.Add(item as IMenuItem);
                }
            }
            return items;         
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Adds the seven items in display order; the two attachment items use MergeAction.Insert
        /// with MergeIndex 6 and 7 to set where they go when merged into another strip.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkspaceContextMenu));
            this.m_Separator1 = new RallaLia.Extensibility.Producer.UserInterfaces.Separator();
            this.m_SetMaterialButton = new RallaLia.Extensibility.Producer.UserInterfaces.MenuItem();
            this.m_SetColorButton = new RallaLia.Extensibility.Producer.UserInterfaces.MenuItem();
            this.m_Separator2 = new RallaLia.Extensibility.Producer.UserInterfaces.Separator();
            this.m_DeletePartButton = new RallaLia.Extensibility.Producer.UserInterfaces.MenuItem();
            this.m_ViewAttachmentButton = new RallaLia.Extensibility.Producer.UserInterfaces.MenuItem();
            this.m_AddAttachmentButton = new RallaLia.Extensibility.Producer.UserInterfaces.MenuItem();
            this.SuspendLayout();
            // 
            // m_Separator1
            // 
            this.m_Separator1.Name = "m_Separator1";
            this.m_Separator1.ParentMenuName = null;
            this.m_Separator1.Size = new System.Drawing.Size(6, 20);
            // 
            // m_SetMaterialButton
            // 
            this.m_SetMaterialButton.Image = ((System.Drawing.Image)(resources.GetObject("m_SetMaterialButton.Image")));
            this.m_SetMaterialButton.Name = "m_SetMaterialButton";
            this.m_SetMaterialButton.ParentMenuName = null;
            this.m_SetMaterialButton.Size = new System.Drawing.Size(161, 20);
            this.m_SetMaterialButton.Text = "Ad&just Material Settings...";
            // 
            // m_SetColorButton
            // 
            this.m_SetColorButton.Image = ((System.Drawing.Image)(resources.GetObject("m_SetColorButton.Image")));
            this.m_SetColorButton.Name = "m_SetColorButton";
            this.m_SetColorButton.ParentMenuName = null;
            this.m_SetColorButton.Size = new System.Drawing.Size(127, 20);
            this.m_SetColorButton.Text = "Se&lect Part Color...";
            // 
            // m_Separator2
            // 
            this.m_Separator2.Name = "m_Separator2";
            this.m_Separator2.ParentMenuName = null;
            this.m_Separator2.Size = new System.Drawing.Size(6, 20);
            // 
            // m_DeletePartButton
            // 
            this.m_DeletePartButton.Name = "m_DeletePartButton";
            this.m_DeletePartButton.ParentMenuName = null;
            this.m_DeletePartButton.Size = new System.Drawing.Size(73, 20);
            this.m_DeletePartButton.Text = "&Delete Part";
            // 
            // m_ViewAttachmentButton
            // 
            this.m_ViewAttachmentButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_ViewAttachmentButton.MergeIndex = 6;
            this.m_ViewAttachmentButton.Name = "m_ViewAttachmentButton";
            this.m_ViewAttachmentButton.ParentMenuName = null;
            this.m_ViewAttachmentButton.Size = new System.Drawing.Size(105, 20);
            this.m_ViewAttachmentButton.Text = "&View Attachments";
            // 
            // m_AddAttachmentButton
            // 
            this.m_AddAttachmentButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_AddAttachmentButton.MergeIndex = 7;
            this.m_AddAttachmentButton.Name = "m_AddAttachmentButton";
            this.m_AddAttachmentButton.ParentMenuName = null;
            this.m_AddAttachmentButton.Size = new System.Drawing.Size(112, 20);
            this.m_AddAttachmentButton.Text = "Add an Attach&ment";
            // 
            // WorkspaceContextMenu
            // 
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_Separator1,
            this.m_SetMaterialButton,
            this.m_SetColorButton,
            this.m_Separator2,
            this.m_DeletePartButton,
            this.m_ViewAttachmentButton,
            this.m_AddAttachmentButton});
            this.ResumeLayout(false);

        }
    }
}
