/*
 * A modal Windows Forms dialog for augmented reality export that wraps a content control and
 * exposes its equipment, work order, flow and resource data through read-only properties. After
 * construction, callers must call Initialize to load an AkoFile into the content control and to
 * start tracking edits. The Enabled state of the save button serves as the unsaved-changes flag:
 * edits in the content control turn it on, and a save turns it off. A save raises
 * SaveDataRequested so the owner can persist the data. Export closes the dialog with OK and Close
 * closes it with Cancel. If unsaved changes remain on closing, the user is asked whether to save,
 * discard or stay.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using RallaLia.PKM.Extension.ARExporter.UserInterface;
using RallaLia.PKM.Extension.ARExporter.Properties;
using RallaLia.PKM.Extension.ARExporter.Flows;
using RallaLia.PKM.Extension.ARExporter.ExternalResources;
using RallaLia.PKM.Extension.ARExporter.FileStructure;
using RallaLia.PKM.Framework.Help;

namespace RallaLia.PKM.Extension.ARExporter
{
    /// <summary>
    /// Dialog for augmented reality export
    /// </summary>
    public class ARExporterForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Topic key passed to the shared help manager when the help button is clicked.
        /// </summary>
        private static readonly string HelpAnchor = "augmented-reality";

        /// <summary>
        /// Event raised when the data in the form is being saved.
        /// </summary>
        public event EventHandler SaveDataRequested;

        #region Constructor

        //----------------------------------------------------------------------
        public ARExporterForm()
        {
            // Creates every child control, including m_TabAreaControl, so Initialize can only be
            // called after this.
            InitializeComponent();
        }
        #endregion

        #region Properties

        //----------------------------------------------------------------------
        public string EquipmentName
        {
            // Each property reads straight from the content control at call time, so the values
            // reflect the current state of the dialog rather than a snapshot.
            get { return m_TabAreaControl.EquipmentName; }
        }

        //----------------------------------------------------------------------
        public string EquipmentImagePath
        {
            get { return m_TabAreaControl.EquipmentThumbnailPath; }
        }

        //----------------------------------------------------------------------
        public IEnumerable<WorkOrderState> WorkOrders
        {
            get { return m_TabAreaControl.WorkOrders; }
        }

        //----------------------------------------------------------------------
        public IEnumerable<FlowState> FlowStates
        {
            get { return m_TabAreaControl.FlowStates; }
        }

        //----------------------------------------------------------------------
        public ResourceListData Vidoes
        {
            get { return m_TabAreaControl.Videos; }
        }

        //----------------------------------------------------------------------
        public ResourceListData Images
        {
            get { return m_TabAreaControl.Images; }
        }
        #endregion

        #region Methods
        //----------------------------------------------------------------------
        public void Initialize(AkoFile akoFile)
        {
            // The file is loaded before DataModified is subscribed, so any change notice the
            // content control raises while loading does not enable the save button.
            m_TabAreaControl.Initialize(akoFile);
            m_ToolTip.SetToolTip(m_SaveChangesButton, Resources.SaveChangesButtonTooltip);
            m_ToolTip.SetToolTip(m_ExportButton, Resources.ExportButtonTooltip);
            // Initialize subscribes again on every call, but the handler only sets Enabled to
            // true, so duplicate subscriptions have no further effect.
            m_TabAreaControl.DataModified += new EventHandler(TabDataChangedHandler);
        }

        //----------------------------------------------------------------------
        private void ExportClickedHandler(object sender, EventArgs e)
        {
            // Close still runs FormClosingHandler, so unsaved changes trigger the prompt, and
            // answering Cancel keeps the dialog open.
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
        }

        //----------------------------------------------------------------------
        private void CloseClickedHandler(object sender, EventArgs e)
        {
            // Pressing Escape reaches this handler too, because the designer makes m_CloseButton
            // the form's CancelButton.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        //----------------------------------------------------------------------
        private void SaveChangesClickedHandler(object sender, EventArgs e)
        {
            // The event is raised before the button is disabled, so the unsaved-changes flag is
            // cleared only after subscribers have handled the save.
            this.OnSaveRequested();
            m_SaveChangesButton.Enabled = false;
        }

        //----------------------------------------------------------------------
        void OnSaveRequested()
        {
            // Skips raising the event when no owner has subscribed, so the save button then just
            // turns off and nothing is persisted.
            if (this.SaveDataRequested != null)
            {
                this.SaveDataRequested(this, EventArgs.Empty);
            }
        }

        //----------------------------------------------------------------------
        private void TabDataChangedHandler(object sender, EventArgs e)
        {
            // Any modification reported by the content control marks the dialog as having unsaved
            // changes.
            this.m_SaveChangesButton.Enabled = true;
        }

        //----------------------------------------------------------------------
        private void FormClosingHandler(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With no pending changes, the dialog closes without asking.
            if (m_SaveChangesButton.Enabled == true)
            {
                System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show(
                    Extension.ARExporter.Properties.Resources.FormClosingWithUnsavedChangesWarning,
                    Extension.ARExporter.Properties.Resources.FormClosingWithUnsavedChangesCaption,
                    System.Windows.Forms.MessageBoxButtons.YesNoCancel,
                    System.Windows.Forms.MessageBoxIcon.Warning,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
                // Closing is allowed by default. Yes saves and then closes, No closes without
                // saving, and Cancel, which includes dismissing the message box, keeps the dialog
                // open.
                e.Cancel = false;
                if (result == System.Windows.Forms.DialogResult.Yes)
                {
                    OnSaveRequested();
                }
                if (result == System.Windows.Forms.DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        //----------------------------------------------------------------------
        private void OnHelpButtonClicked(object sender, EventArgs e)
        {
            // The help manager receives only the anchor and is reached through its shared
            // singleton instance.
            HelpManager.Instance.ProcessHelpRequest(HelpAnchor);
        }
        #endregion
        
        #region Designer

        //----------------------------------------------------------------------
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container owns m_ToolTip, so disposing it releases the tooltip along
            // with the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        //----------------------------------------------------------------------
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ARExporterForm));
            this.m_HeaderPanel = new System.Windows.Forms.Panel();
            this.m_HeaderText = new System.Windows.Forms.PictureBox();
            this.m_BottomButtonsPanel = new System.Windows.Forms.Panel();
            this.m_CloseButton = new System.Windows.Forms.Button();
            this.m_ExportButton = new System.Windows.Forms.Button();
            this.m_ContentPanel = new System.Windows.Forms.Panel();
            this.m_TabAreaControl = new UserInterface.ContentControl();
            this.m_SaveChangesPanel = new System.Windows.Forms.Panel();
            this.m_SaveChangesButton = new System.Windows.Forms.Button();
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_HelpButton = new System.Windows.Forms.Button();
            this.m_HeaderPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_HeaderText)).BeginInit();
            this.m_BottomButtonsPanel.SuspendLayout();
            this.m_ContentPanel.SuspendLayout();
            this.m_SaveChangesPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_HeaderPanel
            // 
            this.m_HeaderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(18)))), ((int)(((byte)(18)))), ((int)(((byte)(18)))));
            this.m_HeaderPanel.Controls.Add(this.m_HeaderText);
            resources.ApplyResources(this.m_HeaderPanel, "m_HeaderPanel");
            this.m_HeaderPanel.Name = "m_HeaderPanel";
            // 
            // m_HeaderText
            // 
            this.m_HeaderText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(18)))), ((int)(((byte)(18)))), ((int)(((byte)(18)))));
            this.m_HeaderText.Image = global::RallaLia.PKM.Extension.ARExporter.Properties.Resources.ARB_text;
            resources.ApplyResources(this.m_HeaderText, "m_HeaderText");
            this.m_HeaderText.Name = "m_HeaderText";
            this.m_HeaderText.TabStop = false;
            // 
            // m_BottomButtonsPanel
            // 
            this.m_BottomButtonsPanel.Controls.Add(this.m_HelpButton);
            this.m_BottomButtonsPanel.Controls.Add(this.m_CloseButton);
            this.m_BottomButtonsPanel.Controls.Add(this.m_ExportButton);
            resources.ApplyResources(this.m_BottomButtonsPanel, "m_BottomButtonsPanel");
            this.m_BottomButtonsPanel.Name = "m_BottomButtonsPanel";
            // 
            // m_CloseButton
            // 
            resources.ApplyResources(this.m_CloseButton, "m_CloseButton");
            this.m_CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CloseButton.Name = "m_CloseButton";
            this.m_CloseButton.UseVisualStyleBackColor = true;
            this.m_CloseButton.Click += new System.EventHandler(this.CloseClickedHandler);
            // 
            // m_ExportButton
            // 
            resources.ApplyResources(this.m_ExportButton, "m_ExportButton");
            this.m_ExportButton.Name = "m_ExportButton";
            this.m_ExportButton.UseVisualStyleBackColor = true;
            this.m_ExportButton.Click += new System.EventHandler(this.ExportClickedHandler);
            // 
            // m_ContentPanel
            // 
            this.m_ContentPanel.Controls.Add(this.m_TabAreaControl);
            resources.ApplyResources(this.m_ContentPanel, "m_ContentPanel");
            this.m_ContentPanel.Name = "m_ContentPanel";
            // 
            // m_TabAreaControl
            // 
            resources.ApplyResources(this.m_TabAreaControl, "m_TabAreaControl");
            this.m_TabAreaControl.Name = "m_TabAreaControl";
            // 
            // m_SaveChangesPanel
            // 
            this.m_SaveChangesPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_SaveChangesPanel.Controls.Add(this.m_SaveChangesButton);
            resources.ApplyResources(this.m_SaveChangesPanel, "m_SaveChangesPanel");
            this.m_SaveChangesPanel.Name = "m_SaveChangesPanel";
            // 
            // m_SaveChangesButton
            // 
            resources.ApplyResources(this.m_SaveChangesButton, "m_SaveChangesButton");
            this.m_SaveChangesButton.Name = "m_SaveChangesButton";
            this.m_SaveChangesButton.UseVisualStyleBackColor = true;
            this.m_SaveChangesButton.Enabled = false;
            this.m_SaveChangesButton.Click += new System.EventHandler(this.SaveChangesClickedHandler);
            // 
            // m_HelpButton
            // 
            resources.ApplyResources(this.m_HelpButton, "m_HelpButton");
            this.m_HelpButton.Name = "m_HelpButton";
            this.m_HelpButton.UseVisualStyleBackColor = true;
            this.m_HelpButton.Click += new System.EventHandler(this.OnHelpButtonClicked);
            // 
            // ARExporterForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_CloseButton;
            this.Controls.Add(this.m_ContentPanel);
            this.Controls.Add(this.m_SaveChangesPanel);
            this.Controls.Add(this.m_BottomButtonsPanel);
            this.Controls.Add(this.m_HeaderPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ARExporterForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.m_HeaderPanel.ResumeLayout(false);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormClosingHandler);
            ((System.ComponentModel.ISupportInitialize)(this.m_HeaderText)).EndInit();
            this.m_BottomButtonsPanel.ResumeLayout(false);
            this.m_ContentPanel.ResumeLayout(false);
            this.m_SaveChangesPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel m_HeaderPanel;
        private System.Windows.Forms.Panel m_BottomButtonsPanel;
        private System.Windows.Forms.Panel m_ContentPanel;
        private System.Windows.Forms.Button m_CloseButton;
        private System.Windows.Forms.Button m_ExportButton;
        private UserInterface.ContentControl m_TabAreaControl;
        private System.Windows.Forms.Panel m_SaveChangesPanel;
        /// <summary>
        /// Disabled at design time and enabled only by TabDataChangedHandler, this button's Enabled
        /// value is what FormClosingHandler checks for unsaved changes.
        /// </summary>
        private System.Windows.Forms.Button m_SaveChangesButton;
        private System.Windows.Forms.PictureBox m_HeaderText;
        private System.Windows.Forms.ToolTip m_ToolTip;
        private System.Windows.Forms.Button m_HelpButton;
        #endregion
    }
} // RallaLia.PKM.Extension.ARExporter
