/*
 * Builds a toolbar of two image-only buttons, both tagged with the tool strip name "Model Edit",
 * bound to the material-settings and part-colour commands from CommandsList. GetExtensibleMenus
 * returns the top-level items that are IToolItem.
 */
using System.Windows.Forms;
using System.ComponentModel;
using RallaLia.Extensibility.Producer.UserInterfaces;
using RallaLia.PKM.Diagnostics;
using System.Collections.Generic;

namespace RallaLia.PKM.Extension.ModelEdit.GUI
{
    public class ModelEditToolStrip : ToolStrip
    {
        private CommandsList m_CommandsList;
        private System.ComponentModel.IContainer components;
        private RallaLia.Extensibility.Producer.UserInterfaces.ToolButton m_SetMaterialButton;
        private RallaLia.Extensibility.Producer.UserInterfaces.ToolButton m_SetColorButton;

        public ModelEditToolStrip(CommandsList commandsList)
        {
            // This check runs before InitializeComponent, so a missing list is reported before any
            // button is built.
            Precondition.ArgumentNotNull(commandsList, "commandsList");

            InitializeComponent();

            m_CommandsList = commandsList;

            m_CommandsList.LauchMaterialSettingsCommand.BindToToolItem(m_SetMaterialButton);
            m_CommandsList.LaunchSetColorsCommand.BindToToolItem(m_SetColorButton);
        }

        /// <summary>
        /// Uses the same filtering as the menu strips, but on IToolItem, and builds a new list on
        /// each call.
        /// </summary>
        public IEnumerable<IToolItem> GetExtensibleMenus()
        {
            List<IToolItem> extendableMenus = new List<IToolItem>();
            foreach (ToolStripItem item in Items)
            {
                if (item is IToolItem)
                {
                    extendableMenus.Add((IToolItem)item);
                }

            }

            return extendableMenus;
        }

        /// <summary>
        /// Unlike the other two strips, components is assigned in InitializeComponent, and both
        /// buttons are constructed with that container, which is disposed here.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( this.components != null) )
            {
                this.components.Dispose();
            }
            base.Dispose( disposing );
        }
        
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModelEditToolStrip));
            this.m_SetMaterialButton = new RallaLia.Extensibility.Producer.UserInterfaces.ToolButton(this.components);
            this.m_SetColorButton = new RallaLia.Extensibility.Producer.UserInterfaces.ToolButton(this.components);
            this.SuspendLayout();
            // 
            // m_SetMaterialButton
            // 
            this.m_SetMaterialButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_SetMaterialButton.Image = ((System.Drawing.Image)(resources.GetObject("m_SetMaterialButton.Image")));
            this.m_SetMaterialButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_SetMaterialButton.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.m_SetMaterialButton.Name = "m_SetMaterialButton";
            this.m_SetMaterialButton.Size = new System.Drawing.Size(23, 22);
            this.m_SetMaterialButton.Text = "Adjust Material Settings...";
            this.m_SetMaterialButton.ToolStripName = "Model Edit";
            // 
            // m_SetColorButton
            // 
            this.m_SetColorButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_SetColorButton.Image = ((System.Drawing.Image)(resources.GetObject("m_SetColorButton.Image")));
            this.m_SetColorButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_SetColorButton.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.m_SetColorButton.Name = "m_SetColorButton";
            this.m_SetColorButton.Size = new System.Drawing.Size(23, 22);
            this.m_SetColorButton.Text = "Select Part Color...";
            this.m_SetColorButton.ToolStripName = "Model Edit";
            // 
            // ModelEditToolStrip 
            // 
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_SetMaterialButton,
            this.m_SetColorButton});
            this.ResumeLayout(false);
        }
    }
}
