/*
 * Shows the attach relationships in which the given node's part is either parent or child, split
 * over four read-only grids on two tabs. Primary relationships go to the default grids and
 * Secondary ones to the additional grids. The constructor fills the grids from the session
 * context's relationship collection, fills in the tab titles, then sorts the grids and clears
 * their selection. The selection handlers let only one row be selected across all four grids and
 * set Edit and Delete from it; Delete works only on additional rows. Each cell's Tag holds the
 * part or relationship object that the edit, delete and close handlers read back.
 */
namespace RallaLia.PKM.Extension.ModelEdit.GUI.Attachment
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.ComponentModel;

    using RallaLia.Extensibility.Producer;
    using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.Extensibility.KnowledgeObject.Parts;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
    using RallaLia.Extensibility.KnowledgeObject.Attachments;
    using RallaLia.PKM.Framework.ObjectManagement.Attachments;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Extension.ModelEdit.UndoRedo;

    /// <summary>
    /// Defines a dialog used to display additional and default attachments of a part.
    /// </summary>
    public class ListAttachmentsDialog : Form
    {
        #region Static Member Variables

        /// <summary>
        /// Cells are indexed by column name, so each constant must equal the Name given to its
        /// column in InitializeComponent, or the cell lookups fail.
        /// </summary>
        private static readonly string ChildDefPart         = "ChildDefaultPart";     // columm name
        private static readonly string ChildDefAttach       = "ChildDefaultAttach";   // column name
        private static readonly string ChildAddPart         = "ChildAdditionalPart";     // columm name
        private static readonly string ChildAddAttach       = "ChildAdditionalAttach";   // column name
        private static readonly string ParentDefPart        = "ParentDefaultPart";     // columm name
        private static readonly string ParentDefAttach      = "ParentDefaultAttach";   // column name
        private static readonly string ParentAddPart        = "ParentAdditionalPart";     // columm name
        private static readonly string ParentAddAttach      = "ParentAdditionalAttach";   // column name

        #endregion

        #region Member Variables

        /// <summary>
        /// Each flag is true only while its grid's SelectionChanged handler is calling
        /// RemoveSelectionFromOtherGrids, so that call leaves that grid's new selection alone and
        /// clears the others.
        /// </summary>
        private bool m_ChildAddAttachChanging           = false;
        private bool m_ChildDefAttachChanging           = false;
        private bool m_ParentAddAttachChanging          = false;
        private bool m_ParentDefAttachChanging          = false;
        /// <summary>
        /// Its part is compared with each relationship's Parent and Child when the grids are
        /// filled. It is also the first node in the collection handed to the edit dialogs.
        /// </summary>
        private IHierarchyPartNode m_NodeToDisplayAttachments ;
        /// <summary>
        /// Supplies the Context, which holds the relationships and the active configuration, and
        /// the UndoRedoStack used by the delete action.
        /// </summary>
        private ISession m_ProducerSession ;

        private System.ComponentModel.IContainer components ;
        private System.Windows.Forms.Button m_EditButton ;
        private System.Windows.Forms.Button m_DeleteButton;
        private System.Windows.Forms.Button m_CloseButton;
        private System.Windows.Forms.TabControl m_ViewAttachmentTab;
        private System.Windows.Forms.TabPage m_ParentPartsTabPage;
        private System.Windows.Forms.TabPage m_ChildPartsTabPage;
        private System.Windows.Forms.Label m_ParentAdditionalAttachmentsLabel;
        private System.Windows.Forms.Label m_ParentDefaultAttachmentsLabel;
        private System.Windows.Forms.Label m_ParentAttachmentTitle;
        private System.Windows.Forms.DataGridView m_ParentAddAttachGrid;
        private System.Windows.Forms.DataGridView m_ParentDefAttachGrid;
        private System.Windows.Forms.Label m_ChildAdditionalAttachmentsLabel;
        private System.Windows.Forms.Label m_ChildDefaultAttachmentsLabel;
        private System.Windows.Forms.Label m_ChildAttachmentTitle;
        private System.Windows.Forms.DataGridView m_ChildAddAttachGrid;
        private System.Windows.Forms.DataGridView m_ChildDefAttachGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn ChildDefaultPart;
        private System.Windows.Forms.DataGridViewTextBoxColumn ChildDefaultAttach;
        private System.Windows.Forms.DataGridViewTextBoxColumn ChildAdditionalPart;
        private System.Windows.Forms.DataGridViewTextBoxColumn ChildAdditionalAttach;
        private System.Windows.Forms.DataGridViewTextBoxColumn ParentAdditionalPart;
        private System.Windows.Forms.DataGridViewTextBoxColumn ParentAdditionalAttach;
        private System.Windows.Forms.DataGridViewTextBoxColumn ParentDefaultPart;
        private System.Windows.Forms.DataGridViewTextBoxColumn ParentDefaultAttach;

        #endregion


        #region Constructor(s)

        /// <summary>
        /// Initializes a new instance of the ListAttachmentsDialog class.
        /// </summary>
        /// <param name="nodeToDisplayAttachments">The node to display attachments of</param>
        /// <param name="producerSession">The producer session being used</param>
        public ListAttachmentsDialog(IHierarchyPartNode nodeToDisplayAttachments, 
            ISession producerSession)
        {
            // Both arguments are checked before any control is built, so a null argument never
            // leaves a half-built form.
            Precondition.ArgumentNotNull(nodeToDisplayAttachments, "node to display attachments of");
            Precondition.ArgumentNotNull(producerSession, "producerSession");

            // Must run first because it creates the grids and columns that PopulateGrid and the
            // title formatting use.
            InitializeComponent();
            m_NodeToDisplayAttachments          = nodeToDisplayAttachments;
            m_ProducerSession                   = producerSession;
            
            // PopulateGrid reads m_ProducerSession, so the assignments above must come first.
            PopulateGrid(nodeToDisplayAttachments);

            // Setting the additional attachments titles.
            m_ChildAttachmentTitle.Text         = String.Format(
                                                    m_ChildAttachmentTitle.Text, nodeToDisplayAttachments.Name);
            // The designer text holds a {0} placeholder. For a node named Frame, "{0} attaches to
            // the following parts." becomes "Frame attaches to the following parts.". The text is
            // formatted once, and the result no longer has a placeholder.
            m_ParentAttachmentTitle.Text        = String.Format(
                                                    m_ParentAttachmentTitle.Text, nodeToDisplayAttachments.Name);
            // Runs after PopulateGrid so the sort covers every row. Clearing the selection leaves
            // no row selected when the dialog opens.
            SortAndClearGrid();
        }

        #endregion
    
        #region Control Event Handling
        
        /// <summary>
        /// Handles event when the tab selected index is changed.
        /// </summary>
        /// <param name="sender">The tab control</param>
        /// <param name="e">Any arguments</param>
        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing tabs clears all four grids, so no row stays selected on the hidden tab
            // while Edit or Delete acts on it.
            this.m_ChildAddAttachGrid.ClearSelection();
            this.m_ChildDefAttachGrid.ClearSelection();
            this.m_ParentAddAttachGrid.ClearSelection();
            this.m_ParentDefAttachGrid.ClearSelection();
        }

        /// <summary>
        /// The flag keeps this grid's own row selected while the other three grids are cleared.
        /// Clearing them can raise their own SelectionChanged handlers, which set the buttons from
        /// their empty grids. The button assignment here therefore has to come after the Remove
        /// call, so this grid's state wins.
        /// </summary>
        private void OnChildAddAttachmentSelectionChanged(object sender, EventArgs e)
        {
            m_ChildAddAttachChanging            = true;
            RemoveSelectionFromOtherGrids();
            m_ChildAddAttachChanging            = false;
            // Additional rows can be both edited and deleted, so both buttons follow this grid's
            // selection.
            m_DeleteButton.Enabled              = m_EditButton.Enabled =
                                                    (m_ChildAddAttachGrid.SelectedRows.Count > 0);
        }

        /// <summary>
        /// Handles the same sequence as the additional-grid handler, except that default rows can
        /// never be deleted.
        /// </summary>
        private void OnChildDefAttachmentSelectionChanged(object sender, EventArgs e)
        {            
            m_ChildDefAttachChanging            = true;
            RemoveSelectionFromOtherGrids();
            m_ChildDefAttachChanging            = false;            
            // Delete stays off for default rows, and OnDeleteButtonClicked checks again that no
            // default row is selected.
            m_DeleteButton.Enabled              = false;
            m_EditButton.Enabled                = (m_ChildDefAttachGrid.SelectedRows.Count > 0);
        }

        /// <summary>
        /// Same flag-then-clear order as the child handlers, applied to the parent additional grid.
        /// </summary>
        private void OnParentAddAttachmentSelectionChanged(object sender, EventArgs e)
        {
            m_ParentAddAttachChanging           = true;
            RemoveSelectionFromOtherGrids();
            m_ParentAddAttachChanging           = false;
            m_DeleteButton.Enabled              = m_EditButton.Enabled =
                                                   (m_ParentAddAttachGrid.SelectedRows.Count > 0);
        }

        /// <summary>
        /// Parent default rows, like child default rows, may be edited but not deleted.
        /// </summary>
        private void OnParentDefAttachmentSelectionChanged(object sender, EventArgs e)
        {
            m_ParentDefAttachChanging           = true;
            RemoveSelectionFromOtherGrids();
            m_ParentDefAttachChanging           = false;
            m_DeleteButton.Enabled              = false;
            m_EditButton.Enabled                = (m_ParentDefAttachGrid.SelectedRows.Count > 0);
        }

        /// <summary>
        /// Handles delete button clicked event.
        /// Interacts with the UndoRedo stack.
        /// </summary>
        /// <param name="sender">Delete button</param>
        /// <param name="e">An argument</param>
        private void OnDeleteButtonClicked(object sender, EventArgs e)
        {
            // These checks hold whenever Delete is enabled, because the selection handlers keep at
            // most one grid selected and turn Delete off for default grids.
            Invariant.Check(m_ChildDefAttachGrid.SelectedRows.Count == 0,
                "cannot delete a default attachment");
            Invariant.Check(m_ParentDefAttachGrid.SelectedRows.Count == 0,
                "cannot delete a default attachment");
            IAttachRelationship relationship            = null;
            // Because only one grid can be selected, at most one of these branches runs. The
            // relationship comes from the Tag set in PopulateGrid.
            if (m_ChildAddAttachGrid.SelectedRows.Count > 0)
            {
                relationship                            = 
                    m_ChildAddAttachGrid.SelectedRows[0].Cells[ChildAddAttach].Tag
                    as IAttachRelationship;
                // The row is taken out of the grid before the action runs, so the list already
                // reflects the deletion.
                m_ChildAddAttachGrid.Rows.Remove(m_ChildAddAttachGrid.SelectedRows[0]);
            }
            else if (m_ParentAddAttachGrid.SelectedRows.Count > 0)
            {
                relationship                            = m_ParentAddAttachGrid.SelectedRows[0].
                    Cells[ParentAddAttach].Tag as IAttachRelationship;
                m_ParentAddAttachGrid.Rows.Remove(m_ParentAddAttachGrid.SelectedRows[0]);
            }            
            // Fails when neither additional grid had a selected row, or when the Tag did not hold
            // an IAttachRelationship.
            Invariant.ObjectNotNull(relationship, "relationship");
            DeleteAttachmentAction deleteAction         = new DeleteAttachmentAction
                (m_ProducerSession.Context, relationship);
            // The action is committed first and then pushed onto the session's undo/redo stack.
            deleteAction.Commit();
            m_ProducerSession.UndoRedoStack.Push(deleteAction);
        }

        /// <summary>
        /// Handles close button clicked event.
        /// </summary>
        /// <param name="sender">Close button</param>
        /// <param name="e">An argument</param>
        private void OnCloseButtonClick(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Handles edit button clicked event.
        /// </summary>
        /// <param name="sender">Edit button</param>
        /// <param name="e">An argument</param>
        private void OnEditButtonClicked(object sender, EventArgs e)
        {
            // The collection starts with this dialog's node. Each branch below then adds the
            // hierarchy node of the part on the other side of the selected relationship.
            IHierarchyNodeCollection nodeCollection     = 
                m_ProducerSession.Context.ActiveConfiguration.HierarchyDataManager.CreateHierarchyCollection();
            nodeCollection.Add(m_NodeToDisplayAttachments);
            EditDefaultAttachmentDialog dialog          = null;
            // The grids are checked in the same order as in OnEditButtonClicked's close handler.
            // Additional rows open EditAdditonalAttachmentDialog and default rows open
            // EditDefaultAttachmentDialog. The first is stored in a variable of the second's type,
            // so it must be assignable to it.
            if (m_ChildAddAttachGrid.SelectedRows.Count > 0)
            {
                nodeCollection.Add((m_ChildAddAttachGrid.SelectedRows[0].Cells[ChildAddPart].Tag 
                    as IPart).AssociatedHierarchyNode);
                IAttachRelationship relationship        = 
                    m_ChildAddAttachGrid.SelectedRows[0].Cells[ChildAddAttach].Tag as IAttachRelationship;
                dialog                                  = new EditAdditonalAttachmentDialog(relationship,
                    m_ProducerSession, nodeCollection);
            }
            else if (m_ChildDefAttachGrid.SelectedRows.Count > 0)
            {
                nodeCollection.Add((m_ChildDefAttachGrid.SelectedRows[0].Cells[ChildDefPart].Tag 
                    as IPart).AssociatedHierarchyNode);
                IAttachRelationship relationship        = 
                    m_ChildDefAttachGrid.SelectedRows[0].Cells[ChildDefAttach].Tag as IAttachRelationship;
                dialog                                  = new EditDefaultAttachmentDialog(relationship,
                    m_ProducerSession, nodeCollection);
            }
            else if (m_ParentAddAttachGrid.SelectedRows.Count > 0)
            {
                nodeCollection.Add((m_ParentAddAttachGrid.SelectedRows[0].Cells[ParentAddPart].Tag 
                    as IPart).AssociatedHierarchyNode);
                IAttachRelationship relationship        = 
                    m_ParentAddAttachGrid.SelectedRows[0].Cells[ParentAddAttach].Tag as IAttachRelationship;
                dialog                                  = new EditAdditonalAttachmentDialog(relationship,
                    m_ProducerSession, nodeCollection);
            }
            else if (m_ParentDefAttachGrid.SelectedRows.Count > 0)
            {
                nodeCollection.Add((m_ParentDefAttachGrid.SelectedRows[0].Cells[ParentDefPart].Tag 
                    as IPart).AssociatedHierarchyNode);
                IAttachRelationship relationship        = 
                    m_ParentDefAttachGrid.SelectedRows[0].Cells[ParentDefAttach].Tag as IAttachRelationship;
                dialog                                  = new EditDefaultAttachmentDialog(relationship,
                    m_ProducerSession, nodeCollection);
            }
            // The dialog is null when no grid has a selected row.
            Invariant.ObjectNotNull(dialog, "dialog");
            // The edit dialog is shown modelessly, with this form as owner, and this form hides.
            // The selection is kept while hidden, so OnEditDialogClosed can find the same row, and
            // that handler shows this form again.
            dialog.FormClosed                           +=  new FormClosedEventHandler(OnEditDialogClosed);
            dialog.Show(this);
            this.Hide();
        }
        
        #endregion
    
        #region Helper Methods

        /// <summary>
        /// Handles edit dialog closed event.
        /// </summary>
        /// <param name="sender">The edit default attachment dialog that was closed</param>
        /// <param name="e">An event argument</param>
        private void OnEditDialogClosed(object sender, FormClosedEventArgs e)
        {
            // Both edit dialog classes pass this cast, because the additional dialog is assignable
            // to the default one.
            EditDefaultAttachmentDialog dialog          = sender as EditDefaultAttachmentDialog;
            Invariant.Check(dialog != null, "the sender was not a edit default attachment dialog");
            // The row is updated only when the user closed the edit dialog with an OK result. Any
            // other close just brings this form back.
            if (e.CloseReason == CloseReason.UserClosing && dialog.DialogResult == DialogResult.OK)
            {
                IAttachRelationship attach              = dialog.EditedAttachment;
                DataGridViewCell cell                   = null;
                // Uses the same grid order as OnEditButtonClicked. This relies on the selection
                // not changing while this form was hidden, so the cell found is the one that was
                // edited.
                if (m_ChildAddAttachGrid.SelectedRows.Count > 0)
                {
                    cell                                = 
                        m_ChildAddAttachGrid.SelectedRows[0].Cells[ChildAddAttach];
                }
                else if (m_ChildDefAttachGrid.SelectedRows.Count > 0)
                {
                    cell                                =
                        m_ChildDefAttachGrid.SelectedRows[0].Cells[ChildDefAttach];
                }
                else if (m_ParentAddAttachGrid.SelectedRows.Count > 0)
                {
                    cell                                =
                        m_ParentAddAttachGrid.SelectedRows[0].Cells[ParentAddAttach];
                }
                else if (m_ParentDefAttachGrid.SelectedRows.Count > 0)
                {
                    cell                                =
                        m_ParentDefAttachGrid.SelectedRows[0].Cells[ParentDefAttach];
                }
                Invariant.ObjectNotNull(cell, "cell to update");
                // The Tag is replaced by the edited relationship, so a later Edit or Delete acts
                // on it. The shown value uses the same rule as PopulateGrid: the location when it
                // is user-specified, otherwise an empty string.
                cell.Tag                                = attach;
                cell.Value                              =
                    (attach.HasUserSpecifiedLocation ? attach.Location : String.Empty);
            }
            // Runs in every case, including cancel, because OnEditButtonClicked hid this form.
            this.Show();
        }
        
        /// <summary>
        /// Populates the grid with the relationships.
        /// </summary>
        /// <param name="nodeToDisplayAttachments">The node to display attachments of</param>
        private void PopulateGrid(IHierarchyPartNode nodeToDisplayAttachments)
        {
            // A relationship whose Parent is the node's part lists its child in the Child grids.
            // One whose Child is the node's part lists its parent in the Parent grids. Because of
            // the else-if, a relationship with the part on both sides lands only in the Child
            // grids. Types other than Primary and Secondary are skipped.
            ICollection<IAttachRelationship> AttachRelationships    = m_ProducerSession.Context.AttachRelationships.GetAttachRelationships();
            foreach (IAttachRelationship relationship in AttachRelationships)
            {
                if (relationship.Parent.Equals(nodeToDisplayAttachments.Part))
                {
                    if (relationship.Type.Equals(AttachRelationshipTypes.Primary))
                    {
                        // Rows.Add returns the new row's index. The part cell shows the name of
                        // the child's hierarchy node and tags the child part. The attach cell
                        // shows the location, or an empty string when none is user-specified, and
                        // tags the relationship itself.
                        int row                     = m_ChildDefAttachGrid.Rows.Add();
                        DataGridViewRow DGVRow      = m_ChildDefAttachGrid.Rows[row];
                        DGVRow.Cells[ChildDefPart].Value = ((relationship.Child as IPart).AssociatedHierarchyNode).Name;
                        DGVRow.Cells[ChildDefPart].Tag = relationship.Child;
                        DGVRow.Cells[ChildDefAttach].ValueType = typeof(string);
                        DGVRow.Cells[ChildDefAttach].Value = (relationship.HasUserSpecifiedLocation ?
                            relationship.Location : string.Empty);
                        DGVRow.Cells[ChildDefAttach].Tag = relationship;
                    }
                    else if (relationship.Type.Equals(AttachRelationshipTypes.Secondary))
                    {
                        // Same row layout as the default branch, written to the additional grid
                        // for Secondary relationships.
                        int row                     = m_ChildAddAttachGrid.Rows.Add();
                        DataGridViewRow DGVRow      = m_ChildAddAttachGrid.Rows[row];
                        DGVRow.Cells[ChildAddPart].Value = ((relationship.Child as IPart).AssociatedHierarchyNode).Name;
                        DGVRow.Cells[ChildAddPart].Tag = relationship.Child;
                        DGVRow.Cells[ChildAddAttach].ValueType = typeof(string);
                        DGVRow.Cells[ChildAddAttach].Value = (relationship.HasUserSpecifiedLocation ?
                           relationship.Location : string.Empty);
                        DGVRow.Cells[ChildAddAttach].Tag = relationship;
                    }
                }
                else if (relationship.Child.Equals(nodeToDisplayAttachments.Part))
                {
                    // Here the node's part is the child, so the part cells show and tag the
                    // relationship's Parent.
                    if (relationship.Type.Equals(AttachRelationshipTypes.Primary))
                    {
                        int row                     = m_ParentDefAttachGrid.Rows.Add();
                        DataGridViewRow DGVRow      = m_ParentDefAttachGrid.Rows[row];
                        DGVRow.Cells[ParentDefPart].Value   = ((relationship.Parent as IPart).AssociatedHierarchyNode).Name;
                        DGVRow.Cells[ParentDefPart].Tag = relationship.Parent;
                        DGVRow.Cells[ParentDefAttach].ValueType = typeof(string);
                        DGVRow.Cells[ParentDefAttach].Value = (relationship.HasUserSpecifiedLocation ?
                            relationship.Location : string.Empty);
                        DGVRow.Cells[ParentDefAttach].Tag   = relationship;
                    }
                    else if (relationship.Type.Equals(AttachRelationshipTypes.Secondary))
                    {
                        int row                     = m_ParentAddAttachGrid.Rows.Add();
                        DataGridViewRow DGVRow      = m_ParentAddAttachGrid.Rows[row];
                        DGVRow.Cells[ParentAddPart].Value   = ((relationship.Parent as IPart).AssociatedHierarchyNode).Name;
                        DGVRow.Cells[ParentAddPart].Tag = relationship.Parent;
                        DGVRow.Cells[ParentAddAttach].ValueType = typeof(string);
                        DGVRow.Cells[ParentAddAttach].Value = (relationship.HasUserSpecifiedLocation ?
                           relationship.Location : string.Empty);
                        DGVRow.Cells[ParentAddAttach].Tag   = relationship;
                    }
                }
            }
        }

        /// <summary>
        /// Sorts the grids and clears their selection.
        /// </summary>
        private void SortAndClearGrid()
        {
            // Column 0 is the part-name column in every grid, so the rows are ordered by part
            // name. Each grid is then cleared so nothing starts out selected.
            this.m_ChildDefAttachGrid.Sort(m_ChildDefAttachGrid.Columns[0], ListSortDirection.Ascending);
            this.m_ChildDefAttachGrid.ClearSelection();
            this.m_ChildAddAttachGrid.Sort(m_ChildAddAttachGrid.Columns[0], ListSortDirection.Ascending);
            this.m_ChildAddAttachGrid.ClearSelection();
            this.m_ParentDefAttachGrid.Sort(m_ParentDefAttachGrid.Columns[0], ListSortDirection.Ascending);
            this.m_ParentDefAttachGrid.ClearSelection();
            this.m_ParentAddAttachGrid.Sort(m_ParentAddAttachGrid.Columns[0], ListSortDirection.Ascending);
            this.m_ParentAddAttachGrid.ClearSelection();
        }

        /// <summary>
        /// Removes the selection from other grids.
        /// </summary>
        private void RemoveSelectionFromOtherGrids()
        {
            // Clears each grid whose flag is false. A grid whose handler is still running keeps
            // its selection, including during nested calls raised by the clearing itself.
            if (!m_ChildAddAttachChanging)
            {
                this.m_ChildAddAttachGrid.ClearSelection();
            }
            if (!m_ChildDefAttachChanging)
            {
                this.m_ChildDefAttachGrid.ClearSelection();
            }
            if (!m_ParentAddAttachChanging)
            {
                this.m_ParentAddAttachGrid.ClearSelection();
            }
            if (!m_ParentDefAttachChanging)
            {
                this.m_ParentDefAttachGrid.ClearSelection();
            }
        }

        #endregion

        #region Clean Up Resources

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, when disposing is
            // true, and only if it was ever created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_EditButton = new System.Windows.Forms.Button();
            this.m_DeleteButton = new System.Windows.Forms.Button();
            this.m_CloseButton = new System.Windows.Forms.Button();
            this.m_ViewAttachmentTab = new System.Windows.Forms.TabControl();
            this.m_ParentPartsTabPage = new System.Windows.Forms.TabPage();
            this.m_ParentAdditionalAttachmentsLabel = new System.Windows.Forms.Label();
            this.m_ParentDefaultAttachmentsLabel = new System.Windows.Forms.Label();
            this.m_ParentAttachmentTitle = new System.Windows.Forms.Label();
            this.m_ParentAddAttachGrid = new System.Windows.Forms.DataGridView();
            this.ParentAdditionalPart = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ParentAdditionalAttach = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_ParentDefAttachGrid = new System.Windows.Forms.DataGridView();
            this.ParentDefaultPart = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ParentDefaultAttach = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_ChildPartsTabPage = new System.Windows.Forms.TabPage();
            this.m_ChildAdditionalAttachmentsLabel = new System.Windows.Forms.Label();
            this.m_ChildDefaultAttachmentsLabel = new System.Windows.Forms.Label();
            this.m_ChildAttachmentTitle = new System.Windows.Forms.Label();
            this.m_ChildAddAttachGrid = new System.Windows.Forms.DataGridView();
            this.ChildAdditionalPart = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ChildAdditionalAttach = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_ChildDefAttachGrid = new System.Windows.Forms.DataGridView();
            this.ChildDefaultPart = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ChildDefaultAttach = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_ViewAttachmentTab.SuspendLayout();
            this.m_ParentPartsTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ParentAddAttachGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ParentDefAttachGrid)).BeginInit();
            this.m_ChildPartsTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_ChildAddAttachGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ChildDefAttachGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // m_EditButton
            // 
            this.m_EditButton.Enabled = false;
            this.m_EditButton.Location = new System.Drawing.Point(49, 366);
            this.m_EditButton.Name = "m_EditButton";
            this.m_EditButton.Size = new System.Drawing.Size(75, 23);
            this.m_EditButton.TabIndex = 5;
            this.m_EditButton.Text = "Edit...";
            this.m_EditButton.UseVisualStyleBackColor = true;
            this.m_EditButton.Click += new System.EventHandler(this.OnEditButtonClicked);
            // 
            // m_DeleteButton
            // 
            this.m_DeleteButton.Enabled = false;
            this.m_DeleteButton.Location = new System.Drawing.Point(144, 366);
            this.m_DeleteButton.Name = "m_DeleteButton";
            this.m_DeleteButton.Size = new System.Drawing.Size(75, 23);
            this.m_DeleteButton.TabIndex = 6;
            this.m_DeleteButton.Text = "Delete";
            this.m_DeleteButton.UseVisualStyleBackColor = true;
            this.m_DeleteButton.Click += new System.EventHandler(this.OnDeleteButtonClicked);
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Location = new System.Drawing.Point(239, 366);
            this.m_CloseButton.Name = "m_CloseButton";
            this.m_CloseButton.Size = new System.Drawing.Size(75, 23);
            this.m_CloseButton.TabIndex = 7;
            this.m_CloseButton.Text = "Close";
            this.m_CloseButton.UseVisualStyleBackColor = true;
            this.m_CloseButton.Click += new System.EventHandler(this.OnCloseButtonClick);
            // 
            // m_ViewAttachmentTab
            // 
            this.m_ViewAttachmentTab.Controls.Add(this.m_ParentPartsTabPage);
            this.m_ViewAttachmentTab.Controls.Add(this.m_ChildPartsTabPage);
            this.m_ViewAttachmentTab.Location = new System.Drawing.Point(3, 3);
            this.m_ViewAttachmentTab.Name = "m_ViewAttachmentTab";
            this.m_ViewAttachmentTab.SelectedIndex = 0;
            this.m_ViewAttachmentTab.Size = new System.Drawing.Size(365, 357);
            this.m_ViewAttachmentTab.TabIndex = 8;
            this.m_ViewAttachmentTab.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);
            // 
            // m_ParentPartsTabPage
            // 
            this.m_ParentPartsTabPage.Controls.Add(this.m_ParentAdditionalAttachmentsLabel);
            this.m_ParentPartsTabPage.Controls.Add(this.m_ParentDefaultAttachmentsLabel);
            this.m_ParentPartsTabPage.Controls.Add(this.m_ParentAttachmentTitle);
            this.m_ParentPartsTabPage.Controls.Add(this.m_ParentAddAttachGrid);
            this.m_ParentPartsTabPage.Controls.Add(this.m_ParentDefAttachGrid);
            this.m_ParentPartsTabPage.Location = new System.Drawing.Point(4, 22);
            this.m_ParentPartsTabPage.Name = "m_ParentPartsTabPage";
            this.m_ParentPartsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.m_ParentPartsTabPage.Size = new System.Drawing.Size(357, 331);
            this.m_ParentPartsTabPage.TabIndex = 0;
            this.m_ParentPartsTabPage.Text = "Parent Parts";
            this.m_ParentPartsTabPage.UseVisualStyleBackColor = true;
            // 
            // m_ParentAdditionalAttachmentsLabel
            // 
            this.m_ParentAdditionalAttachmentsLabel.Location = new System.Drawing.Point(4, 113);
            this.m_ParentAdditionalAttachmentsLabel.Name = "m_ParentAdditionalAttachmentsLabel";
            this.m_ParentAdditionalAttachmentsLabel.Size = new System.Drawing.Size(289, 18);
            this.m_ParentAdditionalAttachmentsLabel.TabIndex = 9;
            this.m_ParentAdditionalAttachmentsLabel.Text = "Additional attachments:";
            // 
            // m_ParentDefaultAttachmentsLabel
            // 
            this.m_ParentDefaultAttachmentsLabel.Location = new System.Drawing.Point(8, 29);
            this.m_ParentDefaultAttachmentsLabel.Name = "m_ParentDefaultAttachmentsLabel";
            this.m_ParentDefaultAttachmentsLabel.Size = new System.Drawing.Size(315, 19);
            this.m_ParentDefaultAttachmentsLabel.TabIndex = 8;
            this.m_ParentDefaultAttachmentsLabel.Text = "Default attachments:";
            // 
            // m_ParentAttachmentTitle
            // 
            this.m_ParentAttachmentTitle.Location = new System.Drawing.Point(8, 8);
            this.m_ParentAttachmentTitle.Name = "m_ParentAttachmentTitle";
            this.m_ParentAttachmentTitle.Size = new System.Drawing.Size(341, 17);
            this.m_ParentAttachmentTitle.TabIndex = 7;
            this.m_ParentAttachmentTitle.Text = "{0} attaches to the following parts.";
            // 
            // m_ParentAddAttachGrid
            // 
            this.m_ParentAddAttachGrid.AllowUserToAddRows = false;
            this.m_ParentAddAttachGrid.AllowUserToDeleteRows = false;
            this.m_ParentAddAttachGrid.AllowUserToResizeColumns = false;
            this.m_ParentAddAttachGrid.AllowUserToResizeRows = false;
            this.m_ParentAddAttachGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_ParentAddAttachGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_ParentAddAttachGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ParentAdditionalPart,
            this.ParentAdditionalAttach});
            this.m_ParentAddAttachGrid.Location = new System.Drawing.Point(7, 134);
            this.m_ParentAddAttachGrid.MultiSelect = false;
            this.m_ParentAddAttachGrid.Name = "m_ParentAddAttachGrid";
            this.m_ParentAddAttachGrid.ReadOnly = true;
            this.m_ParentAddAttachGrid.RowHeadersVisible = false;
            this.m_ParentAddAttachGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_ParentAddAttachGrid.Size = new System.Drawing.Size(341, 188);
            this.m_ParentAddAttachGrid.TabIndex = 6;
            this.m_ParentAddAttachGrid.SelectionChanged += new System.EventHandler(this.OnParentAddAttachmentSelectionChanged);
            // 
            // ParentAdditionalPart
            // 
            this.ParentAdditionalPart.FillWeight = 60F;
            this.ParentAdditionalPart.HeaderText = "Part";
            this.ParentAdditionalPart.Name = "ParentAdditionalPart";
            this.ParentAdditionalPart.ReadOnly = true;
            // 
            // ParentAdditionalAttach
            // 
            this.ParentAdditionalAttach.DataPropertyName = "AttachLocationColumn";
            this.ParentAdditionalAttach.FillWeight = 40F;
            this.ParentAdditionalAttach.HeaderText = "Attach Location";
            this.ParentAdditionalAttach.Name = "ParentAdditionalAttach";
            this.ParentAdditionalAttach.ReadOnly = true;
            // 
            // m_ParentDefAttachGrid
            // 
            this.m_ParentDefAttachGrid.AllowUserToAddRows = false;
            this.m_ParentDefAttachGrid.AllowUserToDeleteRows = false;
            this.m_ParentDefAttachGrid.AllowUserToResizeColumns = false;
            this.m_ParentDefAttachGrid.AllowUserToResizeRows = false;
            this.m_ParentDefAttachGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_ParentDefAttachGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_ParentDefAttachGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ParentDefaultPart,
            this.ParentDefaultAttach});
            this.m_ParentDefAttachGrid.Location = new System.Drawing.Point(7, 50);
            this.m_ParentDefAttachGrid.MultiSelect = false;
            this.m_ParentDefAttachGrid.Name = "m_ParentDefAttachGrid";
            this.m_ParentDefAttachGrid.ReadOnly = true;
            this.m_ParentDefAttachGrid.RowHeadersVisible = false;
            this.m_ParentDefAttachGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_ParentDefAttachGrid.Size = new System.Drawing.Size(341, 48);
            this.m_ParentDefAttachGrid.TabIndex = 5;
            this.m_ParentDefAttachGrid.SelectionChanged += new System.EventHandler(this.OnParentDefAttachmentSelectionChanged);
            // 
            // ParentDefaultPart
            // 
            this.ParentDefaultPart.FillWeight = 60F;
            this.ParentDefaultPart.HeaderText = "Part";
            this.ParentDefaultPart.Name = "ParentDefaultPart";
            this.ParentDefaultPart.ReadOnly = true;
            // 
            // ParentDefaultAttach
            // 
            this.ParentDefaultAttach.FillWeight = 40F;
            this.ParentDefaultAttach.HeaderText = "Attach Location";
            this.ParentDefaultAttach.Name = "ParentDefaultAttach";
            this.ParentDefaultAttach.ReadOnly = true;
            // 
            // m_ChildPartsTabPage
            // 
            this.m_ChildPartsTabPage.Controls.Add(this.m_ChildAdditionalAttachmentsLabel);
            this.m_ChildPartsTabPage.Controls.Add(this.m_ChildDefaultAttachmentsLabel);
            this.m_ChildPartsTabPage.Controls.Add(this.m_ChildAttachmentTitle);
            this.m_ChildPartsTabPage.Controls.Add(this.m_ChildAddAttachGrid);
            this.m_ChildPartsTabPage.Controls.Add(this.m_ChildDefAttachGrid);
            this.m_ChildPartsTabPage.Location = new System.Drawing.Point(4, 22);
            this.m_ChildPartsTabPage.Name = "m_ChildPartsTabPage";
            this.m_ChildPartsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.m_ChildPartsTabPage.Size = new System.Drawing.Size(357, 331);
            this.m_ChildPartsTabPage.TabIndex = 1;
            this.m_ChildPartsTabPage.Text = "Child Parts";
            this.m_ChildPartsTabPage.UseVisualStyleBackColor = true;
            // 
            // m_ChildAdditionalAttachmentsLabel
            // 
            this.m_ChildAdditionalAttachmentsLabel.Location = new System.Drawing.Point(8, 209);
            this.m_ChildAdditionalAttachmentsLabel.Name = "m_ChildAdditionalAttachmentsLabel";
            this.m_ChildAdditionalAttachmentsLabel.Size = new System.Drawing.Size(289, 18);
            this.m_ChildAdditionalAttachmentsLabel.TabIndex = 9;
            this.m_ChildAdditionalAttachmentsLabel.Text = "Additional attachments:";
            // 
            // m_ChildDefaultAttachmentsLabel
            // 
            this.m_ChildDefaultAttachmentsLabel.Location = new System.Drawing.Point(8, 29);
            this.m_ChildDefaultAttachmentsLabel.Name = "m_ChildDefaultAttachmentsLabel";
            this.m_ChildDefaultAttachmentsLabel.Size = new System.Drawing.Size(315, 19);
            this.m_ChildDefaultAttachmentsLabel.TabIndex = 8;
            this.m_ChildDefaultAttachmentsLabel.Text = "Default attachments:";
            // 
            // m_ChildAttachmentTitle
            // 
            this.m_ChildAttachmentTitle.Location = new System.Drawing.Point(8, 8);
            this.m_ChildAttachmentTitle.Name = "m_ChildAttachmentTitle";
            this.m_ChildAttachmentTitle.Size = new System.Drawing.Size(341, 17);
            this.m_ChildAttachmentTitle.TabIndex = 7;
            this.m_ChildAttachmentTitle.Text = "The following parts attach to {0}.";
            // 
            // m_ChildAddAttachGrid
            // 
            this.m_ChildAddAttachGrid.AllowUserToAddRows = false;
            this.m_ChildAddAttachGrid.AllowUserToDeleteRows = false;
            this.m_ChildAddAttachGrid.AllowUserToResizeColumns = false;
            this.m_ChildAddAttachGrid.AllowUserToResizeRows = false;
            this.m_ChildAddAttachGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_ChildAddAttachGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_ChildAddAttachGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ChildAdditionalPart,
            this.ChildAdditionalAttach});
            this.m_ChildAddAttachGrid.Location = new System.Drawing.Point(7, 229);
            this.m_ChildAddAttachGrid.MultiSelect = false;
            this.m_ChildAddAttachGrid.Name = "m_ChildAddAttachGrid";
            this.m_ChildAddAttachGrid.ReadOnly = true;
            this.m_ChildAddAttachGrid.RowHeadersVisible = false;
            this.m_ChildAddAttachGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_ChildAddAttachGrid.Size = new System.Drawing.Size(341, 93);
            this.m_ChildAddAttachGrid.TabIndex = 6;
            this.m_ChildAddAttachGrid.SelectionChanged += new System.EventHandler(this.OnChildAddAttachmentSelectionChanged);
            // 
            // ChildAdditionalPart
            // 
            this.ChildAdditionalPart.FillWeight = 60F;
            this.ChildAdditionalPart.HeaderText = "Part";
            this.ChildAdditionalPart.Name = "ChildAdditionalPart";
            this.ChildAdditionalPart.ReadOnly = true;
            // 
            // ChildAdditionalAttach
            // 
            this.ChildAdditionalAttach.DataPropertyName = "AttachLocationColumn";
            this.ChildAdditionalAttach.FillWeight = 40F;
            this.ChildAdditionalAttach.HeaderText = "Attach Location";
            this.ChildAdditionalAttach.Name = "ChildAdditionalAttach";
            this.ChildAdditionalAttach.ReadOnly = true;
            // 
            // m_ChildDefAttachGrid
            // 
            this.m_ChildDefAttachGrid.AllowUserToAddRows = false;
            this.m_ChildDefAttachGrid.AllowUserToDeleteRows = false;
            this.m_ChildDefAttachGrid.AllowUserToResizeColumns = false;
            this.m_ChildDefAttachGrid.AllowUserToResizeRows = false;
            this.m_ChildDefAttachGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_ChildDefAttachGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_ChildDefAttachGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ChildDefaultPart,
            this.ChildDefaultAttach});
            this.m_ChildDefAttachGrid.Location = new System.Drawing.Point(7, 50);
            this.m_ChildDefAttachGrid.MultiSelect = false;
            this.m_ChildDefAttachGrid.Name = "m_ChildDefAttachGrid";
            this.m_ChildDefAttachGrid.ReadOnly = true;
            this.m_ChildDefAttachGrid.RowHeadersVisible = false;
            this.m_ChildDefAttachGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_ChildDefAttachGrid.Size = new System.Drawing.Size(341, 146);
            this.m_ChildDefAttachGrid.TabIndex = 5;
            this.m_ChildDefAttachGrid.SelectionChanged += new System.EventHandler(this.OnChildDefAttachmentSelectionChanged);
            // 
            // ChildDefaultPart
            // 
            this.ChildDefaultPart.FillWeight = 60F;
            this.ChildDefaultPart.HeaderText = "Part";
            this.ChildDefaultPart.Name = "ChildDefaultPart";
            this.ChildDefaultPart.ReadOnly = true;
            // 
            // ChildDefaultAttach
            // 
            this.ChildDefaultAttach.FillWeight = 40F;
            this.ChildDefaultAttach.HeaderText = "Attach Location";
            this.ChildDefaultAttach.Name = "ChildDefaultAttach";
            this.ChildDefaultAttach.ReadOnly = true;
            // 
            // ListAttachmentsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(372, 401);
            this.Controls.Add(this.m_ViewAttachmentTab);
            this.Controls.Add(this.m_CloseButton);
            this.Controls.Add(this.m_DeleteButton);
            this.Controls.Add(this.m_EditButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ListAttachmentsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "View Attachments ";
            this.m_ViewAttachmentTab.ResumeLayout(false);
            this.m_ParentPartsTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_ParentAddAttachGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ParentDefAttachGrid)).EndInit();
            this.m_ChildPartsTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_ChildAddAttachGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ChildDefAttachGrid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
