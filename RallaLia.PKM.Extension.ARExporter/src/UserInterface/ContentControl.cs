/*
 * Hosts the five editing tabs for an equipment file and presents their combined contents to the
 * caller. The constructor builds the designer layout, then takes the content control out of each
 * tab page and gives the two resource tabs their image or video dialog text and file filters.
 * Initialize must be called with an AkoFile before the getters return its data, because it loads
 * each tab and only then subscribes to their DataModified events. The read-only properties forward
 * straight to the tabs, and a change in any tab is re-raised as this control's single DataModified
 * event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using RallaLia.PKM.Extension.ARExporter.ExternalResources;
using RallaLia.PKM.Extension.ARExporter.Flows;
using RallaLia.PKM.Extension.ARExporter.FileStructure;

namespace RallaLia.PKM.Extension.ARExporter.UserInterface
{
    public class ContentControl: UserControl, IModifcationAlert
    {
        /// <summary>
        /// Typed handles to the controls hosted in each tab page, set once in the constructor from
        /// the pages' child controls, so they refer to the same objects as the designer fields
        /// below.
        /// </summary>
        private readonly WorkOrdersTab m_WorkOrdersControl;
        private readonly FlowsTab m_FlowStatesControl;
        private readonly GeneralTab m_GeneralControl;
        private readonly ResourcesTab m_ImageResourceControl;
        private readonly ResourcesTab m_VideoResourceControl;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private TabControl m_Tabs;
        private TabPage m_GeneralTab;
        private TabPage m_WorkOrdersTab;
        private TabPage m_ResourcesTab;
        private GeneralTab generalTab1;
        private WorkOrdersTab workOrdersTab1;
        private ResourcesTab m_ImageResourcesTab;
        private TabPage m_VideoResources;
        private ResourcesTab m_VideoResourcesControl;
        private TabPage m_FlowStatesTab;
        private FlowsTab m_FlowsTabControl;

        /// <summary>
        /// Raised with this control as sender whenever any of the five tabs reports a change, once
        /// Initialize has wired them up.
        /// </summary>
        public event EventHandler DataModified;

        public string EquipmentName
        {
            get
            {
                return m_GeneralControl.EquipmentName;
            }
        }

        public string EquipmentThumbnailPath
        {
            get
            {
                return m_GeneralControl.EquipmentThumbnailPath;
            }
        }

        public IEnumerable<WorkOrderState> WorkOrders
        {
            get
            {
                return m_WorkOrdersControl.WorkOrders;
            }
        }

        public IEnumerable<FlowState> FlowStates
        {
            get
            {
                return m_FlowStatesControl.FlowStates;
            }
        }

        /// <summary>
        /// Videos and Images come from two instances of the same ResourcesTab type, told apart only
        /// by which page hosts them.
        /// </summary>
        public ResourceListData Videos
        {
            get
            {
                return m_VideoResourceControl.ResourceItems;
            }
        }

        public ResourceListData Images
        {
            get
            {
                return m_ImageResourceControl.ResourceItems;
            }
        }

        public ContentControl()
        {
            // InitializeComponent has to run first because it creates the tab pages whose
            // Controls[0] are read below. The designer code gives each page exactly one child, so
            // index 0 is that child; adding another control ahead of it on a page would make these
            // casts fail.
            InitializeComponent();

            m_WorkOrdersControl = (WorkOrdersTab)m_WorkOrdersTab.Controls[0];
            m_GeneralControl = (GeneralTab)m_GeneralTab.Controls[0];
            m_FlowStatesControl = (FlowsTab)m_FlowStatesTab.Controls[0];
            m_ImageResourceControl = (ResourcesTab)m_ResourcesTab.Controls[0];
            m_VideoResourceControl = (ResourcesTab)m_VideoResources.Controls[0];

            // Both resource tabs share one type, so this dialog text and file filter are what make
            // one of them pick images and the other videos.
            m_ImageResourceControl.AddResourceDialogInstructionText = Properties.Resources.AddImageResourceInstruction;
            m_ImageResourceControl.AddResourceDialogFileFilter = Properties.Resources.AddImageResourceFileFilter;
            m_VideoResourceControl.AddResourceDialogInstructionText = Properties.Resources.AddVideoResourceInstruction;
            m_VideoResourceControl.AddResourceDialogFileFilter = Properties.Resources.AddVideoResourceFileFilter;
        }

        public void Initialize(AkoFile akoFile)
        {
            m_GeneralControl.Initialize(akoFile.EquipmentName, akoFile.EquipmentThumbnail);
            m_WorkOrdersControl.Initialize(akoFile.WorkOrders);
            m_FlowStatesControl.Initialize(akoFile.FlowStates);

            // An empty or null list name is replaced on the AkoFile itself, not only in the tab,
            // so the caller's file object keeps the default name.
            if (String.IsNullOrEmpty(akoFile.Photos.Name))
            {
                akoFile.Photos.Name = Properties.Resources.DefaultImagesTabName;
            }
            m_ImageResourceControl.Initialize(akoFile.Photos);

            if (String.IsNullOrEmpty(akoFile.Videos.Name))
            {
                akoFile.Videos.Name = Properties.Resources.DefaultVideosTabName;
            }
            m_VideoResourceControl.Initialize(akoFile.Videos);

            // Subscriptions are made after every tab is loaded, so the name text and lists set
            // while loading do not surface through this control as a user change.
            m_GeneralControl.DataModified += TabDataModifiedHandler;
            m_WorkOrdersControl.DataModified += TabDataModifiedHandler;
            m_FlowStatesControl.DataModified += TabDataModifiedHandler;
            m_ImageResourceControl.DataModified += TabDataModifiedHandler;
            m_VideoResourceControl.DataModified += TabDataModifiedHandler;
        }

        private void TabDataModifiedHandler(object sender, EventArgs e)
        {
            // Raising is skipped when nobody has subscribed, and the tab's own sender is replaced
            // by this control.
            if (DataModified != null)
            {
                DataModified(this, EventArgs.Empty);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
            this.m_Tabs = new System.Windows.Forms.TabControl();
            this.m_GeneralTab = new System.Windows.Forms.TabPage();
            this.generalTab1 = new RallaLia.PKM.Extension.ARExporter.UserInterface.GeneralTab();
            this.m_WorkOrdersTab = new System.Windows.Forms.TabPage();
            this.workOrdersTab1 = new RallaLia.PKM.Extension.ARExporter.UserInterface.WorkOrdersTab();
            this.m_FlowStatesTab = new System.Windows.Forms.TabPage();
            this.m_FlowsTabControl = new RallaLia.PKM.Extension.ARExporter.UserInterface.FlowsTab();
            this.m_ResourcesTab = new System.Windows.Forms.TabPage();
            this.m_ImageResourcesTab = new RallaLia.PKM.Extension.ARExporter.UserInterface.ResourcesTab();
            this.m_VideoResources = new System.Windows.Forms.TabPage();
            this.m_VideoResourcesControl = new RallaLia.PKM.Extension.ARExporter.UserInterface.ResourcesTab();
            this.m_Tabs.SuspendLayout();
            this.m_GeneralTab.SuspendLayout();
            this.m_WorkOrdersTab.SuspendLayout();
            this.m_FlowStatesTab.SuspendLayout();
            this.m_ResourcesTab.SuspendLayout();
            this.m_VideoResources.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_Tabs
            // 
            this.m_Tabs.Controls.Add(this.m_GeneralTab);
            this.m_Tabs.Controls.Add(this.m_WorkOrdersTab);
            this.m_Tabs.Controls.Add(this.m_FlowStatesTab);
            this.m_Tabs.Controls.Add(this.m_ResourcesTab);
            this.m_Tabs.Controls.Add(this.m_VideoResources);
            this.m_Tabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Tabs.Location = new System.Drawing.Point(0, 0);
            this.m_Tabs.Name = "m_Tabs";
            this.m_Tabs.SelectedIndex = 0;
            this.m_Tabs.Size = new System.Drawing.Size(677, 402);
            this.m_Tabs.TabIndex = 0;
            // 
            // m_GeneralTab
            // 
            this.m_GeneralTab.Controls.Add(this.generalTab1);
            this.m_GeneralTab.Location = new System.Drawing.Point(4, 22);
            this.m_GeneralTab.Name = "m_GeneralTab";
            this.m_GeneralTab.Padding = new System.Windows.Forms.Padding(3);
            this.m_GeneralTab.Size = new System.Drawing.Size(669, 376);
            this.m_GeneralTab.TabIndex = 0;
            this.m_GeneralTab.Text = "General";
            this.m_GeneralTab.UseVisualStyleBackColor = true;
            // 
            // generalTab1
            // 
            this.generalTab1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.generalTab1.Location = new System.Drawing.Point(3, 3);
            this.generalTab1.Name = "generalTab1";
            this.generalTab1.Size = new System.Drawing.Size(663, 370);
            this.generalTab1.TabIndex = 0;
            // 
            // m_WorkOrdersTab
            // 
            this.m_WorkOrdersTab.Controls.Add(this.workOrdersTab1);
            this.m_WorkOrdersTab.Location = new System.Drawing.Point(4, 22);
            this.m_WorkOrdersTab.Name = "m_WorkOrdersTab";
            this.m_WorkOrdersTab.Padding = new System.Windows.Forms.Padding(3);
            this.m_WorkOrdersTab.Size = new System.Drawing.Size(669, 376);
            this.m_WorkOrdersTab.TabIndex = 1;
            this.m_WorkOrdersTab.Text = "Actions";
            this.m_WorkOrdersTab.UseVisualStyleBackColor = true;
            // 
            // workOrdersTab1
            // 
            this.workOrdersTab1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.workOrdersTab1.Location = new System.Drawing.Point(3, 3);
            this.workOrdersTab1.Name = "workOrdersTab1";
            this.workOrdersTab1.Size = new System.Drawing.Size(663, 370);
            this.workOrdersTab1.TabIndex = 0;
            // 
            // m_FlowStatesTab
            // 
            this.m_FlowStatesTab.Controls.Add(this.m_FlowsTabControl);
            this.m_FlowStatesTab.Location = new System.Drawing.Point(4, 22);
            this.m_FlowStatesTab.Name = "m_FlowStatesTab";
            this.m_FlowStatesTab.Padding = new System.Windows.Forms.Padding(3);
            this.m_FlowStatesTab.Size = new System.Drawing.Size(669, 376);
            this.m_FlowStatesTab.TabIndex = 4;
            this.m_FlowStatesTab.Text = "Flows";
            this.m_FlowStatesTab.UseVisualStyleBackColor = true;
            // 
            // m_FlowsTabControl
            // 
            this.m_FlowsTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_FlowsTabControl.Location = new System.Drawing.Point(3, 3);
            this.m_FlowsTabControl.Name = "m_FlowsTabControl";
            this.m_FlowsTabControl.Size = new System.Drawing.Size(663, 370);
            this.m_FlowsTabControl.TabIndex = 0;
            // 
            // m_ResourcesTab
            // 
            this.m_ResourcesTab.Controls.Add(this.m_ImageResourcesTab);
            this.m_ResourcesTab.Location = new System.Drawing.Point(4, 22);
            this.m_ResourcesTab.Name = "m_ResourcesTab";
            this.m_ResourcesTab.Padding = new System.Windows.Forms.Padding(3);
            this.m_ResourcesTab.Size = new System.Drawing.Size(669, 376);
            this.m_ResourcesTab.TabIndex = 2;
            this.m_ResourcesTab.Text = "Image Resources";
            this.m_ResourcesTab.UseVisualStyleBackColor = true;
            // 
            // m_ImageResourcesTab
            // 
            this.m_ImageResourcesTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ImageResourcesTab.Location = new System.Drawing.Point(3, 3);
            this.m_ImageResourcesTab.Name = "m_ImageResourcesTab";
            this.m_ImageResourcesTab.Size = new System.Drawing.Size(663, 370);
            this.m_ImageResourcesTab.TabIndex = 0;
            // 
            // m_VideoResources
            // 
            this.m_VideoResources.Controls.Add(this.m_VideoResourcesControl);
            this.m_VideoResources.Location = new System.Drawing.Point(4, 22);
            this.m_VideoResources.Name = "m_VideoResources";
            this.m_VideoResources.Padding = new System.Windows.Forms.Padding(3);
            this.m_VideoResources.Size = new System.Drawing.Size(669, 376);
            this.m_VideoResources.TabIndex = 3;
            this.m_VideoResources.Text = "Video Resources";
            this.m_VideoResources.UseVisualStyleBackColor = true;
            // 
            // m_VideoResourcesControl
            // 
            this.m_VideoResourcesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_VideoResourcesControl.Location = new System.Drawing.Point(3, 3);
            this.m_VideoResourcesControl.Name = "m_VideoResourcesControl";
            this.m_VideoResourcesControl.Size = new System.Drawing.Size(663, 370);
            this.m_VideoResourcesControl.TabIndex = 0;
            // 
            // ContentControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_Tabs);
            this.Name = "ContentControl";
            this.Size = new System.Drawing.Size(677, 402);
            this.m_Tabs.ResumeLayout(false);
            this.m_GeneralTab.ResumeLayout(false);
            this.m_WorkOrdersTab.ResumeLayout(false);
            this.m_FlowStatesTab.ResumeLayout(false);
            this.m_ResourcesTab.ResumeLayout(false);
            this.m_VideoResources.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
