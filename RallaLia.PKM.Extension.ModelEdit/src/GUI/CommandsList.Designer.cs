using System;
using Palette = RallaLia.PKM.Extension.ModelEdit.GUI;

namespace RallaLia.PKM.Extension.ModelEdit.GUI
{
    public class CommandsList : System.ComponentModel.Component
    {
        private static readonly string LocationStringFormat = "Location {0}";
        private static readonly int NumberOfPartsNeededForAttachments = 2;
        private PartsManager m_PartsManager;
        private RallaLia.Extensibility.Producer.IProducerHost m_ProducerHost;
        private Palette.Insert3KOPalette m_Insert3KOPalette;
        private RallaLia.Extensibility.Producer.UserInterfaces.IGuiControl m_PartTypingPanel;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;



        #region Properties

        public ToolCommand LauchMaterialSettingsCommand
        {
            get { return m_LaunchMaterialSettingsCommand; }
        }

        public ToolCommand LaunchMaterialSettingsVisibleCommand
        {
            get { return m_LaunchMaterialSettingsVisibleCommand; }
        }

        public ToolCommand LaunchSetColorsCommand
        {
            get { return m_LaunchSetColorsCommand; }
        }

        public ToolCommand LaunchSetColorsVisibleCommand
        {
            get { return m_LaunchSetColorsVisibleCommand; }
        }

        public ToolCommand DeletePartsCommand
        {
            get { return m_DeletePartCommand; }
        }

        public ToolCommand InsertPartsCommand
        {
            get { return m_InsertPartCommand; }
        }

        public ToolCommand ViewAttachmentsCommand
        {
            get { return m_ViewAttachmentsCommand; }
        }

        public ToolCommand ViewAttachmentsVisibleCommand
        {
            get { return m_ViewAttachmentsVisibleCommand; }
        }

        public ToolCommand AddAttachmentCommand
        {
            get { return m_AddAttachmentCommand; }
        }

        public ToolCommand AddAttachmentVisibleCommand
        {
            get { return m_AddAttachmentVisibleCommand; }
        }

        public ToolCommand ShowPartsTypingPanelCommand
        {
            get { return m_ShowPartTypesPanel; }
        }

        public ToolCommand Separator
        {
            get { return m_Separator; }
        }

        public ToolCommand InsertPartSeperator
        {
            get { return m_InsertPartSeparator; }
        }
        #endregion


        #region Construction and Destruction
        public CommandsList(RallaLia.Extensibility.Producer.IProducerHost producerHost, 
            RallaLia.Extensibility.Producer.UserInterfaces.IGuiControl partTypingPanel)
        {
            InitializeComponent();

            m_ProducerHost = producerHost;
            m_PartTypingPanel = partTypingPanel;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="container">A component used as a container for this class.</param>
        public CommandsList(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();
        }

        public void SetPartsManager(PartsManager partsManager)
        {
            if (m_PartsManager != null)
            {
                m_PartsManager.Dispose();
            }

            m_PartsManager = partsManager;

            RefreshStatus();
        }


        private bool IsBaseAnchorSelected()
        {
            RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyBranchNode hierarchyRoot =
                m_ProducerHost.CurrentSession.Context.HierarchyRoot;

            RallaLia.Extensibility.N3DServices.IWorkspaceObject basePart =
                m_ProducerHost.CurrentSession.Context.GetBasePart();

            foreach (RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyNode node in hierarchyRoot.Enumerate(
                RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.PartNodes &
                RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.SelectedNodes))
            {
                if (((RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode)node).Part == basePart)
                    return true;
            }

            return false;
        }
        #endregion

        private void RefreshStatus()
        {
            m_DeletePartCommand.RefreshStatus();
            m_LaunchSetColorsCommand.RefreshStatus();
            m_LaunchSetColorsVisibleCommand.RefreshStatus();
            m_LaunchMaterialSettingsCommand.RefreshStatus();
            m_LaunchMaterialSettingsVisibleCommand.RefreshStatus();
            m_InsertPartCommand.RefreshStatus();
            m_ViewAttachmentsCommand.RefreshStatus();
            m_ViewAttachmentsVisibleCommand.RefreshStatus();
            m_AddAttachmentCommand.RefreshStatus();
            m_AddAttachmentVisibleCommand.RefreshStatus();
            m_ShowPartTypesPanel.RefreshStatus();
            m_Separator.RefreshStatus();
        }

        private void OnLaunchSetColorsCommandClick(object sender, EventArgs e)
        {
            SetColor();
        }

        private void SetColor()
        {
            System.Windows.Forms.ColorDialog colorDialog = m_ProducerHost.CurrentSession.CurrentColorDialog;

            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                m_ProducerHost.CurrentSession.Context.Display.LockDisplay();

                RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext kocontext = m_ProducerHost.CurrentSession.Context;
                RallaLia.Extensibility.KnowledgeObject.IHierarchyNodeCollection nodes =
                    kocontext.HierarchyRoot.Collect(RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.PartNodes &
                                                RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.SelectedNodes);
                System.Collections.Generic.Dictionary<RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode, System.Drawing.Color?> dict =
                    new System.Collections.Generic.Dictionary<RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode, System.Drawing.Color?>();
                foreach (RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.HierarchyNodeBase hierarchyNode
                    in nodes.Values)
                {
                    RallaLia.PKM.Diagnostics.Invariant.Check(hierarchyNode is
                        RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode, "node must be HierarchyPartNode");
                    dict.Add(hierarchyNode as RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode,
                             colorDialog.Color);
                }

                RallaLia.PKM.Extension.ModelEdit.UndoRedo.SetNodeColorsAction setColorAction = 
                    new RallaLia.PKM.Extension.ModelEdit.UndoRedo.SetNodeColorsAction(dict, kocontext);

                m_ProducerHost.CurrentSession.UndoRedoStack.Commit(setColorAction);

                m_ProducerHost.CurrentSession.Context.Display.UnlockDisplay();

                RefreshStatus();
            }
        }

        private void OnLaunchMaterialSettingsCommandClick(object sender, EventArgs e)
        {
            Palette.MaterialSettingsPalette materialSettingsPalette = 
                new Palette.MaterialSettingsPalette(m_ProducerHost.CurrentSession);

            materialSettingsPalette.ShowDialog();

            RefreshStatus();
        }

        private void OnShowPartTypePanelsClick(object sender, EventArgs e)
        {
            m_ProducerHost.ModelWindow.DockContainer.ShowControl(m_PartTypingPanel);
        }

        private bool ArePartsSelected()
        {
            return m_ProducerHost.CurrentSession != null &&
                   m_ProducerHost.CurrentSession.Context != null &&
                       m_ProducerHost.CurrentSession.Context.HierarchyRoot.Collect(
                               RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.PartNodes &
                               RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.SelectedNodes).Count > 0;
        }

        private int SelectedPartsCount()
        {
            if (m_ProducerHost.CurrentSession == null ||
                m_ProducerHost.CurrentSession.Context == null)
                return -1;

            return m_ProducerHost.CurrentSession.Context.HierarchyRoot.Collect(
                               RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.PartNodes &
                               RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.SelectedNodes).Count;
        }

        private void OnDeletePartCommandClick(object sender, EventArgs e)
        {
            m_PartsManager.DeleteParts();
        }

        private void OnInsertPartCommandClick(object sender, System.EventArgs e)
        {
            RallaLia.PKM.Diagnostics.Invariant.Check(!m_ProducerHost.ModelWindow.IsModelInEdit,
                "model should not be in edit mode already.");

            // instead of a modal form dialog, we want to show a docking palette to show command progress.

            if (m_Insert3KOPalette == null)
            {
                // open 3ko file and derive the transform transaction object
                System.Windows.Forms.OpenFileDialog fileDialog = new System.Windows.Forms.OpenFileDialog();
                fileDialog.Filter = "3KO Files|*.3ko";

                if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    m_Insert3KOPalette = new Palette.Insert3KOPalette(
                        m_ProducerHost.CurrentSession.Context, 
                        m_PartsManager, 
                        fileDialog.FileName);

                    m_Insert3KOPalette.FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnInsertPartPaletteClosed);
                    m_Insert3KOPalette.Show((m_ProducerHost.ModelWindow as System.Windows.Forms.Control).FindForm());
                    m_ProducerHost.ModelWindow.BeginModelEdit();
                    m_ProducerHost.CurrentSession.UndoRedoStack.BeginMarkedMode();
                }
            }
            else
            {
                // the palette already exists. just focus on it.
                m_Insert3KOPalette.Focus();
            }
        }

        private void OnInsertPartPaletteClosed(object sender, System.Windows.Forms.FormClosedEventArgs argument)
        {
            if (argument.CloseReason == System.Windows.Forms.CloseReason.UserClosing)
            {
                RallaLia.PKM.Diagnostics.Invariant.Check(sender.Equals(m_Insert3KOPalette), "sender is not insert 3KO palette");
                RallaLia.PKM.Diagnostics.Invariant.Check(m_ProducerHost.ModelWindow.IsModelInEdit,
                    "model should be in edit mode before the palette is fully closed.");

                m_Insert3KOPalette.FormClosed -= new System.Windows.Forms.FormClosedEventHandler(OnInsertPartPaletteClosed);
                m_ProducerHost.CurrentSession.UndoRedoStack.EndMarkedMode();
                if (m_Insert3KOPalette.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    m_PartsManager.InsertParts(m_Insert3KOPalette.InsertNodeCollection, m_Insert3KOPalette.InsertNodeAttachments);
                }

                m_ProducerHost.CurrentSession.Context.Display.Invalidate();
                m_Insert3KOPalette = null;
                m_ProducerHost.ModelWindow.EndModelEdit();
            }
        }

        private void OnViewAttachmentsCommandClick(object sender, System.EventArgs e)
        {
            RallaLia.PKM.Diagnostics.Invariant.Check(!m_ProducerHost.ModelWindow.IsModelInEdit,
                "model should not be in edit mode already.");

            RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode basePart = null;

            // this command is only enabled when model is not in edit mode and exactly one part is selected.
            // so, we can just pick out the first node in the collect.
            foreach (RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode node in 
                 m_ProducerHost.CurrentSession.Context.HierarchyRoot.Collect(
                                 RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.PartNodes &
                                 RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.SelectedNodes).Values)
            {
                basePart = node;
                break;
            }

            GUI.Attachment.ListAttachmentsDialog dialog = new RallaLia.PKM.Extension.ModelEdit.GUI.Attachment.ListAttachmentsDialog(
                basePart,
                m_ProducerHost.CurrentSession);

            dialog.FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnViewAttachmentsFormClosed);
            dialog.Show((m_ProducerHost.ModelWindow as System.Windows.Forms.Control).FindForm());
            m_ProducerHost.ModelWindow.BeginModelEdit();
        }

        private void OnViewAttachmentsFormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            if (e.CloseReason == System.Windows.Forms.CloseReason.UserClosing)
            {
                RallaLia.PKM.Diagnostics.Invariant.Check(m_ProducerHost.ModelWindow.IsModelInEdit,
                    "model should be in edit mode before the dialog is closed.");

                m_ProducerHost.ModelWindow.EndModelEdit();
            }
        }

        private void OnAddAttachmentCommandClicked(object sender, System.EventArgs e)
        {
            RallaLia.PKM.Diagnostics.Invariant.Check(!m_ProducerHost.ModelWindow.IsModelInEdit,
                "model should not be in edit mode already.");

            RallaLia.Extensibility.KnowledgeObject.IHierarchyNodeCollection spartNodes =
                m_ProducerHost.CurrentSession.Context.HierarchyRoot.Collect(
                                RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.PartNodes &
                                RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.SelectedNodes);

            // there should be exactly 2 nodes in the nodes collector. this is ensured by command disable logic.
            if (spartNodes.Count != NumberOfPartsNeededForAttachments)
            {
                System.Windows.Forms.MessageBox.Show(Resources.Strings.ErrorMessages.AddAttachmentNeedTwoParts,
                    System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }

            RallaLia.Extensibility.KnowledgeObject.Parts.IPart firstNode = null;
            RallaLia.Extensibility.KnowledgeObject.Parts.IPart secondNode = null;

            // existence of both parts is ensured by command disable logic.
            foreach (RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyPartNode node in spartNodes.Values)
            {
                if (firstNode == null)
                {
                    firstNode = node.Part;
                    secondNode = node.Part;
                }
                else
                {
                    if (firstNode.VoxelCount > node.VoxelCount)
                        firstNode = node.Part;

                    if (secondNode.VoxelCount <= node.VoxelCount)
                        secondNode = node.Part;

                    break;
                }
            }

            RallaLia.Extensibility.KnowledgeObject.Attachments.IAttachRelationship attachRelationship;

            int i = 1;
            // make a location name.
            string location = string.Format(LocationStringFormat, i.ToString());

            // find a appropriate location name for the new attachment.
            while (m_ProducerHost.CurrentSession.Context.AttachRelationships.AttachRelationshipExists(
                    firstNode, secondNode, location))
            {
                location = string.Format(LocationStringFormat, (++i).ToString());
            }

            // make the new relationship using default attachment type.
            attachRelationship = m_ProducerHost.CurrentSession.Context.AttachRelationships.NewAttachRelationship(
                "Sec",
                firstNode, secondNode, location);

            // bring up the dialog box and let the user make all relevant adjustments.
            GUI.Attachment.AddAttachmentDialog dialog = new RallaLia.PKM.Extension.ModelEdit.GUI.Attachment.AddAttachmentDialog(
                attachRelationship, m_ProducerHost.CurrentSession, spartNodes);

            dialog.FormClosed += new System.Windows.Forms.FormClosedEventHandler(OnAddAttachmentFormClosed);
            dialog.Show((m_ProducerHost.ModelWindow as System.Windows.Forms.Control).FindForm());
            m_ProducerHost.ModelWindow.BeginModelEdit();
        }

        private void OnAddAttachmentFormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            RallaLia.PKM.Diagnostics.Invariant.Check(m_ProducerHost.ModelWindow.IsModelInEdit,
                "model should be in edit mode before the dialog is closed.");

            m_ProducerHost.ModelWindow.EndModelEdit();
        }




        private void OnDeletePartCommandRefresh(object sender, EventArgs e)
        {
            m_DeletePartCommand.Visible = ArePartsSelected();
            m_DeletePartCommand.Enabled = m_DeletePartCommand.Visible && !m_ProducerHost.ModelWindow.IsModelInEdit
                && !IsBaseAnchorSelected();
        }

        private void OnInsertPartCommandRefresh(object sender, System.EventArgs e)
        {
            m_InsertPartCommand.Enabled = m_ProducerHost.CurrentSession.Context != null && !m_ProducerHost.ModelWindow.IsModelInEdit;
        }

        private void OnLaunchSetColorsCommandRefresh(object sender, EventArgs e)
        {
            m_LaunchSetColorsCommand.Enabled = ArePartsSelected() && m_LaunchSetColorsCommand.Visible && !m_ProducerHost.ModelWindow.IsModelInEdit;
        }

        private void OnLaunchSetColorsVisibleCommandRefresh(object sender, EventArgs e)
        {
            m_LaunchSetColorsVisibleCommand.Visible = ArePartsSelected() && !m_ProducerHost.ModelWindow.IsModelInEdit;
        }

        private void OnViewAttachmentsCommandRefresh(object sender, System.EventArgs e)
        {
            // view attachment should be enabled only when exactly one part is selected and is not in edit mode.
            m_ViewAttachmentsCommand.Enabled = 
                SelectedPartsCount() == 1 && !m_ProducerHost.ModelWindow.IsModelInEdit;
        }

        private void OnViewAttachmentsVisibleCommandRefresh(object sender, System.EventArgs e)
        {
            // view attachment is visible only when parts are selected and while not in edit mode.
            m_ViewAttachmentsVisibleCommand.Visible = m_ViewAttachmentsVisibleCommand.Enabled = 
                ArePartsSelected() && !m_ProducerHost.ModelWindow.IsModelInEdit;
        }

        private void OnLaunchMaterialSettingsCommandRefresh(object sender, System.EventArgs e)
        {
            m_LaunchMaterialSettingsCommand.Enabled = ArePartsSelected() && m_LaunchMaterialSettingsCommand.Visible
                && !m_ProducerHost.ModelWindow.IsModelInEdit;
        }

        private void OnLaunchMaterialSettingsVisibleCommandRefresh(object sender, System.EventArgs e)
        {
            m_LaunchMaterialSettingsVisibleCommand.Visible = ArePartsSelected() && !m_ProducerHost.ModelWindow.IsModelInEdit;
        }


        private void OnAddAttachmentCommandRefresh(object sender, System.EventArgs e)
        {
            if (m_ProducerHost.CurrentSession.Context == null)
            {
                m_AddAttachmentCommand.Enabled = false;
                return;
            }

            m_AddAttachmentCommand.Enabled =
                m_ProducerHost.CurrentSession.Context.HierarchyRoot.Collect(
                                RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.PartNodes &
                                RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.SelectedNodes).Count == 2
                                    && !m_ProducerHost.ModelWindow.IsModelInEdit;
        }

        private void OnAddAttachmentVisibleCommandRefresh(object sender, System.EventArgs e)
        {
            if (m_ProducerHost.CurrentSession.Context == null)
            {
                m_AddAttachmentVisibleCommand.Visible = false;
                return;
            }

            m_AddAttachmentVisibleCommand.Visible =
                m_ProducerHost.CurrentSession.Context.HierarchyRoot.Collect(
                                RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.PartNodes &
                                RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.SelectedNodes).Count == 2
                                    && !m_ProducerHost.ModelWindow.IsModelInEdit;
        }

        private void OnShowPartTypePanelsCommandRefresh(object sender, System.EventArgs e)
        {
            m_ShowPartTypesPanel.Enabled = true;
        }

        private void OnSeparatorRefresh(object sender, System.EventArgs e)
        {
            m_Separator.Visible = ArePartsSelected();
        }
        #region Disposal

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
        #endregion

        #region InitializeComponent
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_LaunchMaterialSettingsCommand = new ToolCommand();
            this.m_LaunchMaterialSettingsVisibleCommand = new ToolCommand();
            this.m_LaunchSetColorsCommand = new ToolCommand();
            this.m_LaunchSetColorsVisibleCommand = new ToolCommand();
            this.m_DeletePartCommand = new ToolCommand();
            this.m_InsertPartCommand = new ToolCommand();
            this.m_ViewAttachmentsCommand = new ToolCommand();
            this.m_ViewAttachmentsVisibleCommand = new ToolCommand();
            this.m_AddAttachmentCommand = new ToolCommand();
            this.m_AddAttachmentVisibleCommand = new ToolCommand();
            this.m_ShowPartTypesPanel = new ToolCommand();
            this.m_Separator = new ToolCommand();
            this.m_InsertPartSeparator = new ToolCommand();
            // 
            // m_LaunchMaterialSettingsCommand
            // 
            this.m_LaunchMaterialSettingsCommand.StatusQueried += new System.EventHandler(this.OnLaunchMaterialSettingsCommandRefresh);
            this.m_LaunchMaterialSettingsCommand.Click += new System.EventHandler(this.OnLaunchMaterialSettingsCommandClick);
            // 
            // m_LaunchMaterialSettingsVisibleCommand
            // 
            this.m_LaunchMaterialSettingsVisibleCommand.StatusQueried += new System.EventHandler(this.OnLaunchMaterialSettingsVisibleCommandRefresh);
            this.m_LaunchMaterialSettingsVisibleCommand.Click += new System.EventHandler(this.OnLaunchMaterialSettingsCommandClick);
            // 
            // m_LaunchSetColorsCommand
            // 
            this.m_LaunchSetColorsCommand.StatusQueried += new System.EventHandler(this.OnLaunchSetColorsCommandRefresh);
            this.m_LaunchSetColorsCommand.Click += new System.EventHandler(this.OnLaunchSetColorsCommandClick);
            // 
            // m_LaunchSetColorsVisibleCommand
            // 
            this.m_LaunchSetColorsVisibleCommand.StatusQueried += new System.EventHandler(this.OnLaunchSetColorsVisibleCommandRefresh);
            this.m_LaunchSetColorsVisibleCommand.Click += new System.EventHandler(this.OnLaunchSetColorsCommandClick);
            // 
            // m_DeletePartCommand
            // 
            this.m_DeletePartCommand.StatusQueried += new System.EventHandler(this.OnDeletePartCommandRefresh);
            this.m_DeletePartCommand.Click += new System.EventHandler(this.OnDeletePartCommandClick);
            // 
            // m_InsertPartCommand
            // 
            this.m_InsertPartCommand.Visible = false;
            this.m_InsertPartCommand.StatusQueried += new System.EventHandler(this.OnInsertPartCommandRefresh);
            this.m_InsertPartCommand.Click += new System.EventHandler(this.OnInsertPartCommandClick);
            // 
            // m_ViewAttachmentsCommand
            // 
            this.m_ViewAttachmentsCommand.StatusQueried += new System.EventHandler(this.OnViewAttachmentsCommandRefresh);
            this.m_ViewAttachmentsCommand.Click += new System.EventHandler(this.OnViewAttachmentsCommandClick);
            // 
            // m_ViewAttachmentsVisibleCommand
            // 
            this.m_ViewAttachmentsVisibleCommand.StatusQueried += new System.EventHandler(this.OnViewAttachmentsVisibleCommandRefresh);
            this.m_ViewAttachmentsVisibleCommand.Click += new System.EventHandler(this.OnViewAttachmentsCommandClick);
            // 
            // m_AddAttachmentCommand
            // 
            this.m_AddAttachmentCommand.StatusQueried += new System.EventHandler(this.OnAddAttachmentCommandRefresh);
            this.m_AddAttachmentCommand.Click += new System.EventHandler(this.OnAddAttachmentCommandClicked);
            // 
            // m_AddAttachmentVisibleCommand
            // 
            this.m_AddAttachmentVisibleCommand.StatusQueried += new System.EventHandler(this.OnAddAttachmentVisibleCommandRefresh);
            this.m_AddAttachmentVisibleCommand.Click += new System.EventHandler(this.OnAddAttachmentCommandClicked);
            // 
            // m_ShowPartTypesPanel
            // 
            this.m_ShowPartTypesPanel.StatusQueried += new System.EventHandler(this.OnShowPartTypePanelsCommandRefresh);
            this.m_ShowPartTypesPanel.Click += new System.EventHandler(this.OnShowPartTypePanelsClick);
            // 
            // m_Separator
            // 
            this.m_Separator.StatusQueried += new System.EventHandler(this.OnSeparatorRefresh);
            // 
            // m_InsertPartSeparator
            // 
            this.m_InsertPartSeparator.Visible = false;
        }

        #endregion

        private ToolCommand m_LaunchMaterialSettingsCommand;
        private ToolCommand m_LaunchMaterialSettingsVisibleCommand;
        private ToolCommand m_LaunchSetColorsCommand;
        private ToolCommand m_LaunchSetColorsVisibleCommand;
        private ToolCommand m_DeletePartCommand;
        private ToolCommand m_InsertPartCommand;
        private ToolCommand m_ViewAttachmentsCommand;
        private ToolCommand m_ViewAttachmentsVisibleCommand;
        private ToolCommand m_AddAttachmentCommand;
        private ToolCommand m_AddAttachmentVisibleCommand;
        private ToolCommand m_ShowPartTypesPanel;
        private ToolCommand m_Separator;
        private ToolCommand m_InsertPartSeparator;
    }
}
