/*
 * Builds a menu strip whose items name a parent command bar (File, Edit or Panels) and carry a
 * merge index, so they can be placed into those bars. Each item gets its behaviour from a command
 * in the CommandsList passed to the constructor. The constructor must call InitializeComponent
 * before binding, because the item fields are null until then. GetExtensibleMenus returns the
 * top-level items to callers as IMenuItem.
 */
using System.ComponentModel;
using System.Windows.Forms;
using RallaLia.Extensibility.Producer.UserInterfaces;
using System.Collections.Generic;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Extension.ModelEdit.GUI
{
    public class MainMenu : MenuStrip
    {
        /// <summary>
        /// The same CommandsList type also drives ModelEditToolStrip and PartsTreeContextMenu.
        /// </summary>
        private CommandsList m_CommandsList;
        private System.ComponentModel.IContainer components;
        private RallaLia.Extensibility.Producer.UserInterfaces.MenuItem m_MaterialSettingsMenuItem;
        private RallaLia.Extensibility.Producer.UserInterfaces.MenuItem m_PartColorMenuItem;
        private RallaLia.Extensibility.Producer.UserInterfaces.MenuItem m_InsertPartsMenuItem;
        private RallaLia.Extensibility.Producer.UserInterfaces.MenuItem m_ViewAttachments;
        private RallaLia.Extensibility.Producer.UserInterfaces.MenuItem m_AddAttachment;
        private RallaLia.Extensibility.Producer.UserInterfaces.Separator m_Separator1;
        private RallaLia.Extensibility.Producer.UserInterfaces.MenuItem m_ViewPartsPanelMenuItem;
        private RallaLia.Extensibility.Producer.UserInterfaces.Separator m_Separator2;
        private RallaLia.Extensibility.Producer.UserInterfaces.Separator m_Separator4;

        public MainMenu(CommandsList commandsList)
        {
            InitializeComponent();

            m_CommandsList = commandsList;

            // A null commandsList fails here with NullReferenceException, on the first binding.
            m_CommandsList.LauchMaterialSettingsCommand.BindToToolItem(m_MaterialSettingsMenuItem);
            m_CommandsList.LaunchSetColorsCommand.BindToToolItem(m_PartColorMenuItem);
            m_CommandsList.InsertPartsCommand.BindToToolItem(m_InsertPartsMenuItem);
            m_CommandsList.ShowPartsTypingPanelCommand.BindToToolItem(m_ViewPartsPanelMenuItem);
            // The separator is bound like a menu item, while m_Separator2 and m_Separator4 get no
            // command.
            m_CommandsList.InsertPartSeperator.BindToToolItem(m_Separator1);

            m_CommandsList.ViewAttachmentsCommand.BindToToolItem(m_ViewAttachments);
            m_CommandsList.AddAttachmentCommand.BindToToolItem(m_AddAttachment);
        }

        /// <summary>
        /// Builds a new list on each call from the top-level Items only and skips any entry that is
        /// not an IMenuItem. An empty strip gives an empty list.
        /// </summary>
        public IEnumerable<IMenuItem> GetExtensibleMenus()
        {
            List<IMenuItem> extendableMenus = new List<IMenuItem>();
            foreach (ToolStripItem item in this.Items)
            {
                if (item is IMenuItem)
                {
                    extendableMenus.Add((IMenuItem)item);
                }

            }

            return extendableMenus;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Items are routed by ParentMenuName: six go to EditCommandBar (merge indices 10 to 17),
        /// two to FileCommandBar (6 and 7) and one to PanelsCommandBar (2). The AddRange order is
        /// only their order within this strip.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainMenu));
            this.m_MaterialSettingsMenuItem = new RallaLia.Extensibility.Producer.UserInterfaces.MenuItem();
            this.m_PartColorMenuItem = new RallaLia.Extensibility.Producer.UserInterfaces.MenuItem();
            this.m_AddAttachment = new RallaLia.Extensibility.Producer.UserInterfaces.MenuItem();
            this.m_ViewAttachments = new RallaLia.Extensibility.Producer.UserInterfaces.MenuItem();
            this.m_InsertPartsMenuItem = new RallaLia.Extensibility.Producer.UserInterfaces.MenuItem();
            this.m_Separator1 = new RallaLia.Extensibility.Producer.UserInterfaces.Separator();
            this.m_Separator2 = new RallaLia.Extensibility.Producer.UserInterfaces.Separator();
            this.m_Separator4 = new RallaLia.Extensibility.Producer.UserInterfaces.Separator();
            this.m_ViewPartsPanelMenuItem = new RallaLia.Extensibility.Producer.UserInterfaces.MenuItem();
            this.SuspendLayout();
            // 
            // m_MaterialSettingsMenuItem
            // 
            this.m_MaterialSettingsMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("m_MaterialSettingsMenuItem.Image")));
            this.m_MaterialSettingsMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_MaterialSettingsMenuItem.MergeIndex = 16;
            this.m_MaterialSettingsMenuItem.Name = "m_MaterialSettingsMenuItem";
            this.m_MaterialSettingsMenuItem.ParentMenuName = "EditCommandBar";
            this.m_MaterialSettingsMenuItem.Size = new System.Drawing.Size(169, 20);
            this.m_MaterialSettingsMenuItem.Text = "Ad&just Material Settings...";
            // 
            // m_PartColorMenuItem
            // 
            this.m_PartColorMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("m_PartColorMenuItem.Image")));
            this.m_PartColorMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_PartColorMenuItem.MergeIndex = 17;
            this.m_PartColorMenuItem.Name = "m_PartColorMenuItem";
            this.m_PartColorMenuItem.ParentMenuName = "EditCommandBar";
            this.m_PartColorMenuItem.Size = new System.Drawing.Size(131, 20);
            this.m_PartColorMenuItem.Text = "Se&lect Part Color...";
            // 
            // m_AddAttachment
            // 
            this.m_AddAttachment.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_AddAttachment.MergeIndex = 11;
            this.m_AddAttachment.Name = "m_AddAttachment";
            this.m_AddAttachment.ParentMenuName = "EditCommandBar";
            this.m_AddAttachment.Size = new System.Drawing.Size(127, 20);
            this.m_AddAttachment.Text = "Add an Attach&ment";
            // 
            // m_ViewAttachments
            // 
            this.m_ViewAttachments.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_ViewAttachments.MergeIndex = 10;
            this.m_ViewAttachments.Name = "m_ViewAttachments";
            this.m_ViewAttachments.ParentMenuName = "EditCommandBar";
            this.m_ViewAttachments.Size = new System.Drawing.Size(127, 20);
            this.m_ViewAttachments.Text = "&View Attachments";
            // 
            // m_InsertPartsMenuItem
            // 
            this.m_InsertPartsMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_InsertPartsMenuItem.MergeIndex = 6;
            this.m_InsertPartsMenuItem.Name = "m_InsertPartsMenuItem";
            this.m_InsertPartsMenuItem.ParentMenuName = "FileCommandBar";
            this.m_InsertPartsMenuItem.Size = new System.Drawing.Size(112, 20);
            this.m_InsertPartsMenuItem.Text = "&Insert Geometry...";
            // 
            // m_Separator1
            // 
            this.m_Separator1.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_Separator1.MergeIndex = 7;
            this.m_Separator1.Name = "m_Separator1";
            this.m_Separator1.ParentMenuName = "FileCommandBar";
            this.m_Separator1.Size = new System.Drawing.Size(6, 20);
            // 
            // m_Separator4
            // 
            this.m_Separator4.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_Separator4.MergeIndex = 16;
            this.m_Separator4.Name = "m_Separator4";
            this.m_Separator4.ParentMenuName = "EditCommandBar";
            this.m_Separator4.Size = new System.Drawing.Size(6, 20);
            // 
            // m_Separator2
            // 
            this.m_Separator2.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_Separator2.MergeIndex = 12;
            this.m_Separator2.Name = "m_Separator2";
            this.m_Separator2.ParentMenuName = "EditCommandBar";
            this.m_Separator2.Size = new System.Drawing.Size(6, 20);
            // 
            // m_ViewPartsPanelMenuItem
            // 
            this.m_ViewPartsPanelMenuItem.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_ViewPartsPanelMenuItem.MergeIndex = 2;
            this.m_ViewPartsPanelMenuItem.Name = "m_ViewPartsPanelMenuItem";
            this.m_ViewPartsPanelMenuItem.ParentMenuName = "PanelsCommandBar";
            this.m_ViewPartsPanelMenuItem.Size = new System.Drawing.Size(74, 20);
            this.m_ViewPartsPanelMenuItem.Text = "&Part Types";
            // 
            // MainMenu
            // 
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_ViewAttachments,
            this.m_AddAttachment,
            this.m_Separator2,
            this.m_MaterialSettingsMenuItem,
            this.m_PartColorMenuItem,
            this.m_Separator4,
            this.m_InsertPartsMenuItem,
            this.m_Separator1,
            this.m_ViewPartsPanelMenuItem});
            this.ResumeLayout(false);

        }

    }
}
