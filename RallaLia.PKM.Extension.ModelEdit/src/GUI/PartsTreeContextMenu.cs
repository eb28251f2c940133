/*
 * Builds the context menu for the parts tree, offering material, colour, delete and attachment
 * actions, each bound in the constructor to a command from CommandsList. Every item has a null
 * ParentMenuName and its own merge index. The static ParentControl holds "Parts Tree".
 * GetExtensibleMenus returns the top-level IMenuItem entries.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.Producer.UserInterfaces;


namespace RallaLia.PKM.Extension.ModelEdit.GUI
{
    public class PartsTreeContextMenu : MenuStrip
    {
        private CommandsList m_CommandsList;
        private System.ComponentModel.IContainer components;
        private RallaLia.Extensibility.Producer.UserInterfaces.Separator m_Separator1;
        private RallaLia.Extensibility.Producer.UserInterfaces.MenuItem m_SetMaterialButton;
        private RallaLia.Extensibility.Producer.UserInterfaces.MenuItem m_SetColorButton;
        private RallaLia.Extensibility.Producer.UserInterfaces.Separator m_Separator2;
        private RallaLia.Extensibility.Producer.UserInterfaces.MenuItem m_DeletePartButton;
        private RallaLia.Extensibility.Producer.UserInterfaces.MenuItem m_ViewAttachmentsButton;
        private RallaLia.Extensibility.Producer.UserInterfaces.MenuItem m_AddAttachmentButton;

        public PartsTreeContextMenu(CommandsList commandsList)
        {
            InitializeComponent();

            m_CommandsList = commandsList;
            
            // A null commandsList fails here with NullReferenceException, on the first binding.
            m_CommandsList.LauchMaterialSettingsCommand.BindToToolItem(m_SetMaterialButton);
            m_CommandsList.LaunchSetColorsCommand.BindToToolItem(m_SetColorButton);
            // Of the three strips, only this menu binds DeletePartsCommand.
            m_CommandsList.DeletePartsCommand.BindToToolItem(m_DeletePartButton);
            m_CommandsList.ViewAttachmentsCommand.BindToToolItem(m_ViewAttachmentsButton);
            // m_Separator1 and m_Separator2 get no command and stay as placed.
            m_CommandsList.AddAttachmentCommand.BindToToolItem(m_AddAttachmentButton);
            
        }

        /// <summary>
        /// Builds a new list on each call from the top-level Items only and skips entries that are
        /// not IMenuItem. An empty menu gives an empty list.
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

        /// <summary>
        /// The field is public static and not readonly, so every instance sees one shared value,
        /// and any code can reassign it.
        /// </summary>
        public static string ParentControl = "Parts Tree";

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( this.components != null) )
            {
                this.components.Dispose();
            }
            base.Dispose( disposing );
        }
        
        /// <summary>
        /// Both separators and m_SetMaterialButton share MergeIndex 14. The attachment items take 5
        /// and 6, colour takes 15 and delete takes 18. The AddRange order sets only their order
        /// within this menu.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PartsTreeContextMenu));
            this.m_Separator1 = new RallaLia.Extensibility.Producer.UserInterfaces.Separator();
            this.m_SetMaterialButton = new RallaLia.Extensibility.Producer.UserInterfaces.MenuItem();
            this.m_SetColorButton = new RallaLia.Extensibility.Producer.UserInterfaces.MenuItem();
            this.m_Separator2 = new RallaLia.Extensibility.Producer.UserInterfaces.Separator();
            this.m_DeletePartButton = new RallaLia.Extensibility.Producer.UserInterfaces.MenuItem();
            this.m_ViewAttachmentsButton = new RallaLia.Extensibility.Producer.UserInterfaces.MenuItem();
            this.m_AddAttachmentButton = new RallaLia.Extensibility.Producer.UserInterfaces.MenuItem();
            this.SuspendLayout();
            // 
            // m_Separator1
            // 
            this.m_Separator1.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_Separator1.MergeIndex = 14;
            this.m_Separator1.Name = "m_Separator1";
            this.m_Separator1.ParentMenuName = null;
            this.m_Separator1.Size = new System.Drawing.Size(6, 20);
            // 
            // m_SetMaterialButton
            // 
            this.m_SetMaterialButton.Image = ((System.Drawing.Image)(resources.GetObject("m_SetMaterialButton.Image")));
            this.m_SetMaterialButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_SetMaterialButton.MergeIndex = 14;
            this.m_SetMaterialButton.Name = "m_SetMaterialButton";
            this.m_SetMaterialButton.ParentMenuName = null;
            this.m_SetMaterialButton.Size = new System.Drawing.Size(169, 20);
            this.m_SetMaterialButton.Text = "Ad&just Material Settings...";
            // 
            // m_SetColorButton
            // 
            this.m_SetColorButton.Image = ((System.Drawing.Image)(resources.GetObject("m_SetColorButton.Image")));
            this.m_SetColorButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_SetColorButton.MergeIndex = 15;
            this.m_SetColorButton.Name = "m_SetColorButton";
            this.m_SetColorButton.ParentMenuName = null;
            this.m_SetColorButton.Size = new System.Drawing.Size(131, 20);
            this.m_SetColorButton.Text = "Se&lect Part Color...";
            // 
            // m_Separator2
            // 
            this.m_Separator2.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_Separator2.MergeIndex = 14;
            this.m_Separator2.Name = "m_Separator2";
            this.m_Separator2.ParentMenuName = null;
            this.m_Separator2.Size = new System.Drawing.Size(6, 20);
            // 
            // m_DeletePartButton
            // 
            this.m_DeletePartButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_DeletePartButton.MergeIndex = 18;
            this.m_DeletePartButton.Name = "m_DeletePartButton";
            this.m_DeletePartButton.ParentMenuName = null;
            this.m_DeletePartButton.Size = new System.Drawing.Size(76, 20);
            this.m_DeletePartButton.Text = "&Delete Part";
            // 
            // m_ViewAttachmentsButton
            // 
            this.m_ViewAttachmentsButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_ViewAttachmentsButton.MergeIndex = 5;
            this.m_ViewAttachmentsButton.Name = "m_ViewAttachmentsButton";
            this.m_ViewAttachmentsButton.ParentMenuName = null;
            this.m_ViewAttachmentsButton.Size = new System.Drawing.Size(115, 20);
            this.m_ViewAttachmentsButton.Text = "&View Attachments";
            // 
            // m_AddAttachmentButton
            // 
            this.m_AddAttachmentButton.MergeAction = System.Windows.Forms.MergeAction.Insert;
            this.m_AddAttachmentButton.MergeIndex = 6;
            this.m_AddAttachmentButton.Name = "m_AddAttachmentButton";
            this.m_AddAttachmentButton.ParentMenuName = null;
            this.m_AddAttachmentButton.Size = new System.Drawing.Size(123, 20);
            this.m_AddAttachmentButton.Text = "Add an Attach&ment";
            // 
            // PartsTreeContextMenu
            // 
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_Separator1,
            this.m_SetMaterialButton,
            this.m_SetColorButton,
            this.m_Separator2,
            this.m_DeletePartButton,
            this.m_ViewAttachmentsButton,
            this.m_AddAttachmentButton});
            this.ResumeLayout(false);

        }
    }
}
