/*
 * A modal form that shows every descendant node of the context's hierarchy as one grid row, with
 * one editable text column for each label defined on the root, and writes edited values back to
 * the nodes. The constructor and the edit-labels button both go through UpdateLabelsDataTable. It
 * rebuilds the label columns, refills the rows by walking the tree in tree-view order, and lays
 * unsaved edits back over the fresh rows. SaveLabels copies the table into the nodes' labels and
 * reports the context as modified through the EventFiringManager. The OK button and the
 * edit-labels button both call it before doing anything else.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Help;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;
using RallaLia.PKM.JulietApplication.UserInterface.Components.HierarchyTree;
using RallaLia.PKM.JulietApplication.UserInterface.PropertiesObject;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
using Label = System.Windows.Forms.Label;



namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    public class LabelsEditor : System.Windows.Forms.Form
    {
        #region m_EventHubKey
        private object m_EventHubKey;
        #endregion

        #region m_CurrentContext
        private KnowledgeObjectContext m_CurrentContext;
        #endregion

        #region m_DynamicGridColumns
        /// <summary>
        /// Grid columns added for the current label set. Each one's Tag holds the DataColumn it was
        /// built with, so both can be removed together on the next rebuild. The field is null until
        /// the first rebuild.
        /// </summary>
        private List<DataGridViewColumn> m_DynamicGridColumns;
        #endregion

        #region m_RandomString
        /// <summary>
        /// GUID text appended to every label name to form its data column name, so a label called
        /// "Name" or "NodeId" cannot clash with the fixed columns. It is set once per form, so
        /// column names stay the same across rebuilds and merged edits line up.
        /// </summary>
        private string m_RandomString;
        #endregion

        #region m_EventFiringManager
        private EventFiringManager m_EventFiringManager;
        #endregion


        #region HelpAnchor
        private static readonly string HelpAnchor = "labels";
        #endregion

        #region VisibleLabel
        /// <summary>
        /// Header format for labels whose properties are visible; for example, label "Status" shows
        /// as "√ Status".
        /// </summary>
        private static readonly string VisibleLabel = "\u221a {0}";
        #endregion

        #region InvisibleLabel
        /// <summary>
        /// Header format for labels whose properties are not visible, for example "× Status".
        /// </summary>
        private static readonly string InvisibleLabel = "\u00D7 {0}";
        #endregion

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button m_CancelButton;
        private System.Windows.Forms.Button m_EditLabelsButton;
        private System.Windows.Forms.DataGridView m_LabelsDataGrid;

        private System.Data.DataSet m_LabelsDataSet;
        private System.Data.DataTable m_LabelsDataTable;
        private System.Data.DataColumn m_NodeIdColumn;
        private System.Data.DataColumn m_NodeNameColumn;
        private System.Data.DataView m_LabelsDataView;
        private System.Windows.Forms.Panel panel1;
        private Label label1;
        private DataGridViewTextBoxColumn nodeIdGridColumn;
        private DataGridViewTextBoxColumn m_NameGridColumn;
        private Button m_HelpButton;

        #region Constructor Methods
        public LabelsEditor(KnowledgeObjectContext context, object eventHubKey)
        {
            //
            // Required for Windows Form Designer support
            //
            Precondition.ArgumentNotNull((object)context, "context");
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
            // InitializeComponent must run first, because it creates the table, view and grid that
            // UpdateLabelsDataTable works on.
            InitializeComponent();

            m_EventHubKey = eventHubKey;

            m_EventFiringManager = new EventFiringManager(this, eventHubKey);

            m_CurrentContext = context;
            // The suffix must be set before UpdateLabelsDataTable, since GetRandomizedColumnName
            // checks it is not null.
            m_RandomString = System.Guid.NewGuid().ToString();
            UpdateLabelsDataTable();
        }
        #endregion  Constructor Methods

        #region Event Handlers - Private
        private void OnEditLabelsButtonClick(object sender, System.EventArgs e)
        {
            // Pending grid edits are written to the nodes before the dialog can change the label
            // set, so values in existing label columns survive the rebuild.
            SaveLabels();
            LabelEditDialog d = new LabelEditDialog(m_CurrentContext);

            if (DialogResult.OK == d.ShowDialog())
            {
                // The columns and rows are rebuilt only when the dialog is confirmed. A cancelled
                // dialog leaves the grid as it was.
                UpdateLabelsDataTable();
            }
            // Runs whether or not the dialog was confirmed, because SaveLabels may already have
            // changed node labels.
            UpdatePropertyGrid();
        }

        private void OnOkButtonClick(object sender, System.EventArgs e)
        {
            this.SaveLabels();
            this.UpdatePropertyGrid();

            // Setting DialogResult closes the modal form. Cancel needs no handler, because the
            // Cancel button's own DialogResult closes it without saving.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void OnHelpButtonClick(object sender, EventArgs e)
        {
            HelpManager.Instance.ProcessHelpRequest(HelpAnchor);
        }

        private void OnHelpRequsted(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            HelpManager.Instance.ProcessHelpRequest(HelpAnchor);
            // Marks the F1 request as handled, so it is not also passed on to a parent control.
            hlpevent.Handled = true;
        }

        #endregion  Event Handlers - Private

        #region Methods - Private
        private void UpdateLabelsTableColumns()
        {
            Invariant.ObjectNotNull(m_CurrentContext, "m_CurrentContext");
            Invariant.ObjectNotNull(m_LabelsDataTable, "m_LabelsDataTable");

            // On a rebuild, each earlier label column is removed from both the table and the grid
            // before the new set is added.
            if (null != m_DynamicGridColumns)
            {
                foreach (DataGridViewColumn gridColumn in m_DynamicGridColumns)
                {
                    Invariant.Check(gridColumn.Tag is DataColumn, "No DataColumn is attached to the grid column");

                    DataColumn dataColumn = gridColumn.Tag as DataColumn;

                    m_LabelsDataTable.Columns.Remove(dataColumn);
                    m_LabelsDataGrid.Columns.Remove(gridColumn);
                }
                m_DynamicGridColumns.Clear();
            }
            else
            {
                m_DynamicGridColumns = new List<DataGridViewColumn>();
            }

            string[] labelNames = m_CurrentContext.HierarchyRoot.Details.Labels.GetLabelNames();
            {
                ILabelDataManager labelDataManager =
                    m_CurrentContext.ActiveConfiguration.LabelDataManager;
                foreach (string labelName in labelNames)
                {
                    // The data column is named label name plus suffix. The grid column binds to it
                    // through DataPropertyName.
                    DataColumn dataColumn = new DataColumn(GetRandomizedColumnName(labelName), typeof(string));
                    m_LabelsDataTable.Columns.Add(dataColumn);

                    DataGridViewTextBoxColumn gridColumn =
                        new DataGridViewTextBoxColumn();
                    // New columns take the same minimum width as the name column.
                    gridColumn.MinimumWidth = m_NameGridColumn.MinimumWidth;
                    gridColumn.Tag = dataColumn;
                    gridColumn.DataPropertyName = dataColumn.ColumnName;
                    // The label must exist in the active configuration before its properties are
                    // read for the header.
                    Invariant.Check(labelDataManager.IsLabelAvailable(labelName), "Invalid label");
                    gridColumn.HeaderText = labelDataManager.GetLabelProperties(labelName).Visible ? string.Format(VisibleLabel, labelName) : string.Format(InvisibleLabel, labelName);
                    gridColumn.SortMode = DataGridViewColumnSortMode.Automatic;
                    this.m_LabelsDataGrid.Columns.Add(gridColumn);
                    m_DynamicGridColumns.Add(gridColumn);
                }
            }
        }

        private void UpdateLabelsDataTable()
        {
            string oldSortProperty = null;
            string oldSort = null;
            // The sort is remembered and cleared, so the view is not sorted on a column that is
            // about to be removed.
            if (null != m_LabelsDataGrid.SortedColumn)
            {
                oldSortProperty = m_LabelsDataGrid.SortedColumn.DataPropertyName;
                oldSort = m_LabelsDataView.Sort;
                m_LabelsDataView.Sort = string.Empty;
            }

            // Takes a copy of unsaved edits, because the refill that follows clears the table. It
            // is null when nothing has changed.
            DataTable modifiedChanges = m_LabelsDataTable.GetChanges();

            UpdateLabelsTableColumns();
            FillLabelsDataTable();

            if (null != modifiedChanges)
            {
                // Rows match on the NodeId primary key. Values for labels that no longer exist are
                // dropped by MissingSchemaAction.Ignore. For example, if node n1's "Owner" cell
                // was edited to "draft" and a label "Due" was then added, n1 shows "draft" again
                // and an empty "Due".
                m_LabelsDataTable.Merge(modifiedChanges, false, MissingSchemaAction.Ignore);
            }

            // Switching to Fill and back to None sizes the columns to the grid width once, then
            // leaves them free for the user to resize.
            m_LabelsDataGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            m_LabelsDataGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

            // The old sort comes back only if its column still exists after the rebuild.
            if (null != oldSortProperty && m_LabelsDataTable.Columns.Contains(oldSortProperty))
            {
                m_LabelsDataView.Sort = oldSort;
            }
        }

        private void FillLabelsDataTable()
        {
            Invariant.ObjectNotNull(m_CurrentContext, "m_CurrentContext");
            Invariant.ObjectNotNull(m_LabelsDataTable, "m_LabelsDataTable");

            m_LabelsDataTable.Clear();

            // Suspends notifications and index upkeep while the whole tree is loaded.
            m_LabelsDataTable.BeginLoadData();

            IHierarchyBranchNode rootBranch = m_CurrentContext.HierarchyRoot;
            string[] labelNames = rootBranch.Details.Labels.GetLabelNames();
            // The root itself gets no row; only its descendants do.
            TraverseBranchNode(rootBranch, labelNames);

            // Accepting marks the loaded rows as unchanged, so GetChanges later reports only the
            // user's edits.
            m_LabelsDataTable.AcceptChanges();
            m_LabelsDataTable.EndLoadData();
        }

        private void TraverseBranchNode(IHierarchyBranchNode rootBranch, string[] labelNames)
        {
            Precondition.ArgumentNotNull(rootBranch, "rootBranch");

            System.Collections.Generic.List<IHierarchyNode> nodes = new System.Collections.Generic.List<IHierarchyNode>();

            foreach (HierarchyNodeBase node in rootBranch.Children.Values)
            {
                nodes.Add(node);
            }
            // Sorted with the tree view's comparer, so the grid rows follow the order shown in the
            // tree.
            nodes.Sort(HierarchyTreeView.TreeViewNodeComparer.Compare);

            foreach (IHierarchyNode node in nodes)
            {
                AddNodeLabel(node, labelNames);
            }
        }

        private void AddNodeLabel(IHierarchyNode node, string[] labelNames)
        {
            Precondition.ArgumentNotNull(node, "node");
            Precondition.ArgumentNotNull(labelNames, "labelNames");

            DataRow row = m_LabelsDataTable.NewRow();

            row[m_NodeIdColumn] = node.ID;
            row[m_NodeNameColumn] = node.Name;
            foreach (string labelName in labelNames)
            {
                // A label the node lacks leaves its cell as DBNull.
                if (node.Details.Labels.ContainsLabel(labelName))
                {
                    row[GetRandomizedColumnName(labelName)] =
                        node.Details.Labels.GetByLabelName(labelName);
                }
            }

            m_LabelsDataTable.Rows.Add(row);

            // The node's row is added before its children's rows, so the grid lists nodes
            // depth-first in pre-order.
            if (node is IHierarchyBranchNode)
            {
                TraverseBranchNode(node as IHierarchyBranchNode, labelNames);
            }
        }

        private void SaveLabels()
        {
            // With no edits, nothing is written and the context is not marked modified.
            if (null == m_LabelsDataTable.GetChanges())
            {
                return;
            }

            IHierarchyBranchNode root = m_CurrentContext.HierarchyRoot;
            IHierarchyNodeCollection children =
                root.Collect(NodeCollector.Selector.DescendantNodesOnly);
            string[] labelNames = root.Details.Labels.GetLabelNames();
            // Every row and every label is written back, not just the cells that changed.
            foreach (DataRow row in m_LabelsDataTable.Rows)
            {
                string nodeId = row[m_NodeIdColumn] as string;
                Invariant.ObjectNotNull(nodeId, "nodeId");
                IHierarchyNode node = children.GetByKey(nodeId);

                foreach (string labelName in labelNames)
                {
                    // DBNull and null cells become an empty string. A node that had no "Status"
                    // label therefore receives "Status" with "" once any save happens.
                    string labelValue =
                        row[GetRandomizedColumnName(labelName)] as string ??
                        string.Empty;
                    node.Details.Labels.SetByLabelName(labelName, labelValue);
                }
            }

            // The context is marked modified once, after all nodes are written. The table is then
            // accepted, so a second save finds no changes and returns early.
            MarkContextDirty();
            m_LabelsDataTable.AcceptChanges();
        }

        private string GetRandomizedColumnName(string columnName)
        {
            Precondition.ArgumentNotNull(columnName, "columnName");
            Precondition.ArgumentNotEmpty(columnName, "columnName");
            Invariant.ObjectNotNull(m_RandomString, "m_RandomString");

            return columnName + m_RandomString;
        }

        private void UpdatePropertyGrid()
        {
            Invariant.ObjectNotNull(m_EventFiringManager, "m_EventFiringManager");

            // Nothing is refreshed, or marked modified, when no nodes are selected.
            if (0 >= m_CurrentContext.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes).Count)
            {
                return;
            }
            MarkContextDirty();
            // The property explorer is rebuilt from the current selection, so it shows the label
            // values just saved.
            m_EventFiringManager.UpdatePropertyExplorer(
                new PartProperties(
                m_CurrentContext,
                m_CurrentContext.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes).Values,
                false));
        }

        private void MarkContextDirty()
        {
            Invariant.ObjectNotNull(m_EventFiringManager, "m_EventFiringManager");
            m_EventFiringManager.ContextModified(m_CurrentContext, true);
            m_EventFiringManager.RefreshUserInterface();
        }
        #endregion  Methods - Private

        #region Methods - Protected
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            // The manager is cleared, so any later MarkContextDirty or UpdatePropertyGrid call
            // fails its invariant check instead of firing events.
            m_EventFiringManager = null;

            base.Dispose(disposing);
        }
        #endregion  Methods - Protected

        #region Methods - Windows Designer
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(LabelsEditor));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            System.Windows.Forms.Button m_OkButton = new System.Windows.Forms.Button();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_EditLabelsButton = new System.Windows.Forms.Button();
            this.m_LabelsDataGrid = new System.Windows.Forms.DataGridView();
            this.nodeIdGridColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_NameGridColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_LabelsDataView = new System.Data.DataView();
            this.m_LabelsDataTable = new System.Data.DataTable();
            this.m_NodeIdColumn = new System.Data.DataColumn();
            this.m_NodeNameColumn = new System.Data.DataColumn();
            this.m_LabelsDataSet = new System.Data.DataSet();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.m_HelpButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_LabelsDataGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_LabelsDataView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_LabelsDataTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_LabelsDataSet)).BeginInit();
            this.SuspendLayout();
            // 
            // m_OkButton
            // 
            resources.ApplyResources(m_OkButton, "m_OkButton");
            m_OkButton.Name = "m_OkButton";
            m_OkButton.UseVisualStyleBackColor = true;
            m_OkButton.Click += new System.EventHandler(this.OnOkButtonClick);
            // 
            // m_CancelButton
            // 
            resources.ApplyResources(this.m_CancelButton, "m_CancelButton");
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            // 
            // m_EditLabelsButton
            // 
            resources.ApplyResources(this.m_EditLabelsButton, "m_EditLabelsButton");
            this.m_EditLabelsButton.Name = "m_EditLabelsButton";
            this.m_EditLabelsButton.UseVisualStyleBackColor = true;
            this.m_EditLabelsButton.Click += new System.EventHandler(this.OnEditLabelsButtonClick);
            // 
            // m_LabelsDataGrid
            // 
            this.m_LabelsDataGrid.AllowUserToAddRows = false;
            this.m_LabelsDataGrid.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.m_LabelsDataGrid, "m_LabelsDataGrid");
            this.m_LabelsDataGrid.AutoGenerateColumns = false;
            this.m_LabelsDataGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_LabelsDataGrid.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.m_LabelsDataGrid.BackgroundColor = System.Drawing.SystemColors.Control;
            this.m_LabelsDataGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_LabelsDataGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.m_LabelsDataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_LabelsDataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nodeIdGridColumn,
            this.m_NameGridColumn});
            this.m_LabelsDataGrid.DataSource = this.m_LabelsDataView;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.m_LabelsDataGrid.DefaultCellStyle = dataGridViewCellStyle2;
            this.m_LabelsDataGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnF2;
            this.m_LabelsDataGrid.MultiSelect = false;
            this.m_LabelsDataGrid.Name = "m_LabelsDataGrid";
            this.m_LabelsDataGrid.RowHeadersVisible = false;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_LabelsDataGrid.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.m_LabelsDataGrid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.m_LabelsDataGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            // 
            // nodeIdGridColumn
            // 
            this.nodeIdGridColumn.DataPropertyName = "NodeId";
            resources.ApplyResources(this.nodeIdGridColumn, "nodeIdGridColumn");
            this.nodeIdGridColumn.Name = "nodeIdGridColumn";
            // 
            // m_NameGridColumn
            // 
            this.m_NameGridColumn.DataPropertyName = "Name";
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.ControlLight;
            this.m_NameGridColumn.DefaultCellStyle = dataGridViewCellStyle4;
            resources.ApplyResources(this.m_NameGridColumn, "m_NameGridColumn");
            this.m_NameGridColumn.Name = "m_NameGridColumn";
            this.m_NameGridColumn.ReadOnly = true;
            // 
            // m_LabelsDataView
            // 
            this.m_LabelsDataView.Table = this.m_LabelsDataTable;
            // 
            // m_LabelsDataTable
            // 
            this.m_LabelsDataTable.Columns.AddRange(new System.Data.DataColumn[] {
            this.m_NodeIdColumn,
            this.m_NodeNameColumn});
            this.m_LabelsDataTable.Constraints.AddRange(new System.Data.Constraint[] {
            new System.Data.UniqueConstraint("Constraint1", new string[] {
                        "NodeId"}, true)});
            this.m_LabelsDataTable.PrimaryKey = new System.Data.DataColumn[] {
        this.m_NodeIdColumn};
            this.m_LabelsDataTable.TableName = "Labels";
            // 
            // m_NodeIdColumn
            // 
            this.m_NodeIdColumn.AllowDBNull = false;
            this.m_NodeIdColumn.ColumnName = "NodeId";
            // 
            // m_NodeNameColumn
            // 
            this.m_NodeNameColumn.Caption = "Name";
            this.m_NodeNameColumn.ColumnName = "Name";
            // 
            // m_LabelsDataSet
            // 
            this.m_LabelsDataSet.DataSetName = "NewDataSet";
            this.m_LabelsDataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.m_LabelsDataTable});
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Name = "panel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // m_HelpButton
            // 
            resources.ApplyResources(this.m_HelpButton, "m_HelpButton");
            this.m_HelpButton.Name = "m_HelpButton";
            this.m_HelpButton.UseVisualStyleBackColor = true;
            this.m_HelpButton.Click += new System.EventHandler(this.OnHelpButtonClick);
            // 
            // LabelsEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_CancelButton;
            this.Controls.Add(this.m_HelpButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.m_LabelsDataGrid);
            this.Controls.Add(this.m_EditLabelsButton);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(m_OkButton);
            this.MinimizeBox = false;
            this.Name = "LabelsEditor";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequsted);
            ((System.ComponentModel.ISupportInitialize)(this.m_LabelsDataGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_LabelsDataView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_LabelsDataTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_LabelsDataSet)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion  Methods - Windows Designer
    }
}
