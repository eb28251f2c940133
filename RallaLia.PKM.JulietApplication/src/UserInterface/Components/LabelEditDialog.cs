/*
 * Lets the user add, rename, delete, reorder and show or hide the labels of a
 * KnowledgeObjectContext's active configuration, and applies those edits to its label data manager
 * only when the dialog closes with OK. The constructor fills the grid from the data manager and
 * seeds m_LabelsHashtable with one current-name-to-original-name entry per label. The button and
 * cell handlers then change only the grid and that dictionary. On closing with OK, the labels
 * absent from the dictionary's values are removed, renamed labels pass through unique interim
 * names, new labels are added, and each row's visibility and position are written back before
 * change events fire.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.PKM.DialogManagement;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.Help;
using RallaLia.PKM.JulietApplication.Resources.Strings;
using RallaLia.PKM.JulietApplication.UserInterface.Utility;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.Producer;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    public class LabelEditDialog : Form
    {
        private Button m_CreateNewLabelButton;
        private GroupBox m_Separator;
        private Button m_CloseButton;
        private Button m_SubmitButton;
        private Button m_DeleteLabelButton;
        private DataGridView m_LabelPropertiesTable;
        private Label m_TipsLabel;
        private Button m_UpButton;
        private Button m_DownButton;
        private Label m_ScreenTipLabel;
        /// <summary>
        /// Holds the label name; the closing handler reads it as the final name of each row.
        /// </summary>
        private DataGridViewTextBoxColumn LabelNameColumn;
        private DataGridViewCheckBoxColumn DisplayInViewerColumn;
        /// <summary>
        /// Holds each label's stored order and is used only to sort rows on load; the order saved
        /// on close comes from row position instead.
        /// </summary>
        private DataGridViewTextBoxColumn LabelOrderColumn;
        private Button m_HelpButton;

        #region Data Members

        /// <summary>
        /// Name the label cell had when editing began, so validation can skip the self-conflict
        /// check and CellEndEdit knows which dictionary key to move.
        /// </summary>
        private string m_EditedName = String.Empty;

        // stores the renaming relationship between the new label name and the old one
        // if label is new, hashtable will contain key-value (labelname, String.Empty)
        // if label is modified, hashtable will contain key-value (new label name, old label name)
        // if label is deleted, hashtable will contain key-values pairs that does not have a corresponding key in m_LabelList
        private readonly Dictionary<string, string> m_LabelsHashtable = new Dictionary<string, string>();

        // labels of the current context when Label Editor is launched
        // it is used to detect whether a label has been deleted
        private IEnumerable<string> m_OldLabels;

        // stores the current context that is being edited
        private KnowledgeObjectContext m_CurrentContext;

        // firing manager
        private EventFiringManager m_EventFiringManager;

        // used in generating new label name
        private static int NewLabelSeed = 1;
        /// <summary>
        /// Key passed to DoNotShowAgainDialog along with the delete prompt.
        /// </summary>
        private static readonly string LabelDeleteWarningDialog = "LabelDeleteWarningDialog";
        private static readonly string Comma = ",";
        private static readonly string DescriptionLabel = "Description";
        private static readonly string HelpAnchor = "labels";

        #endregion

        #region Construction, Destruction, Initialization

        public LabelEditDialog(KnowledgeObjectContext currentContext)
        {
            // The grid and its columns must exist before InitializeLabelListAndLabelTree adds rows
            // to them.
            InitializeComponent();

            m_CurrentContext = currentContext;
            m_EventFiringManager = new EventFiringManager(this, currentContext.EventHubKey);

            InitializeLabelListAndLabelTree();

            // In the free edition the visibility column is hidden and the tip shows upgrade text
            // instead.
            bool isFree = FeatureFlags.Instance.IsFree;
            DisplayInViewerColumn.Visible = !isFree;
            m_TipsLabel.Text = isFree ? JulietApplicationStrings.UpgradeToHideLabelValueTip : JulietApplicationStrings.HideLabelValueTip;

            SetToolTips();
        }

        /// <summary>
        /// Empties the lookup dictionary and drops the context references before the base form is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_LabelsHashtable != null)
            {
                m_LabelsHashtable.Clear();
            }

            m_OldLabels = null;
            m_CurrentContext = null;
            m_EventFiringManager = null;

            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LabelEditDialog));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.m_CreateNewLabelButton = new System.Windows.Forms.Button();
            this.m_Separator = new System.Windows.Forms.GroupBox();
            this.m_CloseButton = new System.Windows.Forms.Button();
            this.m_SubmitButton = new System.Windows.Forms.Button();
            this.m_DeleteLabelButton = new System.Windows.Forms.Button();
            this.m_LabelPropertiesTable = new System.Windows.Forms.DataGridView();
            this.LabelNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DisplayInViewerColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.LabelOrderColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_TipsLabel = new System.Windows.Forms.Label();
            this.m_UpButton = new System.Windows.Forms.Button();
            this.m_DownButton = new System.Windows.Forms.Button();
            this.m_ScreenTipLabel = new System.Windows.Forms.Label();
            this.m_HelpButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.m_LabelPropertiesTable)).BeginInit();
            this.SuspendLayout();
            // 
            // m_CreateNewLabelButton
            // 
            resources.ApplyResources(this.m_CreateNewLabelButton, "m_CreateNewLabelButton");
            this.m_CreateNewLabelButton.Name = "m_CreateNewLabelButton";
            this.m_CreateNewLabelButton.Click += new System.EventHandler(this.OnCreateNewLabelButtonClicked);
            // 
            // m_Separator
            // 
            resources.ApplyResources(this.m_Separator, "m_Separator");
            this.m_Separator.Name = "m_Separator";
            this.m_Separator.TabStop = false;
            // 
            // m_CloseButton
            // 
            resources.ApplyResources(this.m_CloseButton, "m_CloseButton");
            this.m_CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_CloseButton.Name = "m_CloseButton";
            // 
            // m_SubmitButton
            // 
            resources.ApplyResources(this.m_SubmitButton, "m_SubmitButton");
            this.m_SubmitButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_SubmitButton.Name = "m_SubmitButton";
            // 
            // m_DeleteLabelButton
            // 
            resources.ApplyResources(this.m_DeleteLabelButton, "m_DeleteLabelButton");
            this.m_DeleteLabelButton.Name = "m_DeleteLabelButton";
            this.m_DeleteLabelButton.Click += new System.EventHandler(this.OnDeleteLabelButtonClicked);
            // 
            // m_LabelPropertiesTable
            // 
            this.m_LabelPropertiesTable.AllowUserToAddRows = false;
            this.m_LabelPropertiesTable.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.m_LabelPropertiesTable, "m_LabelPropertiesTable");
            this.m_LabelPropertiesTable.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_LabelPropertiesTable.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.m_LabelPropertiesTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_LabelPropertiesTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.LabelNameColumn,
            this.DisplayInViewerColumn,
            this.LabelOrderColumn});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_LabelPropertiesTable.DefaultCellStyle = dataGridViewCellStyle2;
            this.m_LabelPropertiesTable.MultiSelect = false;
            this.m_LabelPropertiesTable.Name = "m_LabelPropertiesTable";
            this.m_LabelPropertiesTable.RowHeadersVisible = false;
            this.m_LabelPropertiesTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_LabelPropertiesTable.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.OnLabelPropertiesTableCellBeginEdit);
            this.m_LabelPropertiesTable.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnLabelPropertiesTableCellEndEdit);
            this.m_LabelPropertiesTable.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.OnLabelPropertiesTableCellValidating);
            this.m_LabelPropertiesTable.SelectionChanged += new System.EventHandler(this.OnLabelPropertiesTableSelectionChanged);
            // 
            // LabelNameColumn
            // 
            this.LabelNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.LabelNameColumn.DefaultCellStyle = dataGridViewCellStyle3;
            resources.ApplyResources(this.LabelNameColumn, "LabelNameColumn");
            this.LabelNameColumn.Name = "LabelNameColumn";
            this.LabelNameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DisplayInViewerColumn
            // 
            this.DisplayInViewerColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.DisplayInViewerColumn.FalseValue = "false";
            resources.ApplyResources(this.DisplayInViewerColumn, "DisplayInViewerColumn");
            this.DisplayInViewerColumn.Name = "DisplayInViewerColumn";
            this.DisplayInViewerColumn.TrueValue = "true";
            // 
            // LabelOrderColumn
            // 
            resources.ApplyResources(this.LabelOrderColumn, "LabelOrderColumn");
            this.LabelOrderColumn.Name = "LabelOrderColumn";
            // 
            // m_TipsLabel
            // 
            resources.ApplyResources(this.m_TipsLabel, "m_TipsLabel");
            this.m_TipsLabel.Name = "m_TipsLabel";
            // 
            // m_UpButton
            // 
            resources.ApplyResources(this.m_UpButton, "m_UpButton");
            this.m_UpButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.MoveUp;
            this.m_UpButton.Name = "m_UpButton";
            this.m_UpButton.UseVisualStyleBackColor = true;
            this.m_UpButton.Click += new System.EventHandler(this.OnUpButtonClicked);
            // 
            // m_DownButton
            // 
            resources.ApplyResources(this.m_DownButton, "m_DownButton");
            this.m_DownButton.Image = global::RallaLia.PKM.JulietApplication.Properties.Resources.MoveDown;
            this.m_DownButton.Name = "m_DownButton";
            this.m_DownButton.UseVisualStyleBackColor = true;
            this.m_DownButton.Click += new System.EventHandler(this.OnDownButtonClicked);
            // 
            // m_ScreenTipLabel
            // 
            resources.ApplyResources(this.m_ScreenTipLabel, "m_ScreenTipLabel");
            this.m_ScreenTipLabel.Name = "m_ScreenTipLabel";
            // 
            // m_HelpButton
            // 
            resources.ApplyResources(this.m_HelpButton, "m_HelpButton");
            this.m_HelpButton.Name = "m_HelpButton";
            this.m_HelpButton.UseVisualStyleBackColor = true;
            this.m_HelpButton.Click += new System.EventHandler(this.OnHelpButtonClicked);
            // 
            // LabelEditDialog
            // 
            this.AcceptButton = this.m_SubmitButton;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CancelButton = this.m_CloseButton;
            this.Controls.Add(this.m_HelpButton);
            this.Controls.Add(this.m_ScreenTipLabel);
            this.Controls.Add(this.m_DownButton);
            this.Controls.Add(this.m_UpButton);
            this.Controls.Add(this.m_TipsLabel);
            this.Controls.Add(this.m_LabelPropertiesTable);
            this.Controls.Add(this.m_DeleteLabelButton);
            this.Controls.Add(this.m_SubmitButton);
            this.Controls.Add(this.m_CloseButton);
            this.Controls.Add(this.m_Separator);
            this.Controls.Add(this.m_CreateNewLabelButton);
            this.MinimizeBox = false;
            this.Name = "LabelEditDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LabelEditDialog_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.m_LabelPropertiesTable)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Label Cell Validation

        /// <summary>
        /// Checks whether the label value entered is valid.
        /// </summary>
        private void OnLabelPropertiesTableCellValidating(object sender, DataGridViewCellValidatingEventArgs args)
        {
            // only validate label name and in edit mode
            if ((args.ColumnIndex == LabelNameColumn.Index) && m_LabelPropertiesTable[args.ColumnIndex, args.RowIndex].IsInEditMode)
            {
                // The conflict check below is skipped when the typed name matches the name at edit
                // start, ignoring case, so re-confirming a label or changing only its case is
                // allowed.
                string newName = args.FormattedValue.ToString();

                // The checks run in order and stop at the first failure; the blank check must come
                // before the leading-digit check, because Char.IsDigit(newName, 0) throws on an
                // empty string.
                if ((newName != null) && !newName.Equals(m_EditedName, StringComparison.OrdinalIgnoreCase)
                    && (HasConflictingLabel(newName)))
                {
                    DisplayError(ErrorMessages.LabelNameConflict);
                    // Cancelling keeps the cell in edit mode until the user enters an acceptable
                    // name.
                    args.Cancel = true;
                }
                else if (newName.Equals(JulietApplicationStrings.DescriptionLabelName, StringComparison.OrdinalIgnoreCase))
                {
                    DisplayError(ErrorMessages.LabelCannotUseDescription);
                    args.Cancel = true;
                }
                else if (newName.Equals(JulietApplicationStrings.NameLabelName, StringComparison.OrdinalIgnoreCase))
                {
                    DisplayError(ErrorMessages.LabelCannotUseName);
                    args.Cancel = true;
                }
                else if (newName.Contains(Comma))
                {
                    DisplayError(JulietApplicationStrings.CannotContainCommas);
                    args.Cancel = true;
                }
                else if (newName.Equals(String.Empty))
                {
                    DisplayError(ErrorMessages.LabelCannotBeBlank);
                    args.Cancel = true;
                }
                else if (Char.IsDigit(newName,0))
                {
                    DisplayError(ErrorMessages.LabelCannotStartWithNumber);
                    args.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Returns whether a label with newName already exists in the lookup hashtable.
        /// </summary>
        /// <param name="newName">Label name to check for conflict.</param>
        /// <returns>True if there is a name conflict, false otherwise.</returns>
        private bool HasConflictingLabel(string newName)
        {
            // The comparison ignores case, so a grid holding "Foo" rejects a new "foo".
            Precondition.ArgumentNotNull(newName, "newName");

            foreach (string label in m_LabelsHashtable.Keys)
            {
                if (label.Equals(newName, StringComparison.OrdinalIgnoreCase))
                {
                    // name conflict
                    return true;
                }
            }

            // no conflict
            return false;
        }

        /// <summary>
        /// Validates all changes made to labels before closing the dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LabelEditDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // FormClosing also fires for Cancel and the window close box; only OK applies the
            // staged edits to the data manager.
            if (this.DialogResult == DialogResult.OK)
            {
                ILabelDataManager labelDataManager = m_CurrentContext.ActiveConfiguration.LabelDataManager;

                // iterate through old labels and removes unused ones
                foreach (string oldLabel in m_OldLabels)
                {
                    // An original name is removed only when no dictionary entry still maps to it;
                    // a renamed label keeps its original name as a value and is not removed here.
                    if (!oldLabel.Equals(JulietApplicationStrings.DescriptionLabelName) 
                        && !m_LabelsHashtable.ContainsValue(oldLabel))
                    {
                        labelDataManager.RemoveLabel(oldLabel);
                    }
                }

                // Renamed labels first move to unique interim names, so no final name is still held
                // by another label when the renames below are applied.
                Dictionary<string, string> interimNames = new Dictionary<string, string>();
                foreach (KeyValuePair<string, string> entry in m_LabelsHashtable)
                {
                    // Entries with an empty value are new labels and entries whose key equals
                    // their value are unchanged. Example: swapping "A" and "B" leaves {B:A, A:B},
                    // so A becomes an interim name A_x and B becomes B_y; the row loop then
                    // renames A_x to B and B_y to A without either name clashing.
                    if (!entry.Value.Equals(String.Empty) && !entry.Value.Equals(entry.Key))
                    {
                        string interimName = entry.Value + "_" + Guid.NewGuid().ToString("N");
                        labelDataManager.RenameLabel(entry.Value, interimName);
                        interimNames[entry.Key] = interimName;
                    }
                }

                // iterate through labels and processes accordingly
                foreach (DataGridViewRow row in m_LabelPropertiesTable.Rows)
                {
                    // Every remaining row has a key in the dictionary, because create adds one and
                    // CellEndEdit moves it on each rename.
                    string newLabelName = row.Cells[LabelNameColumn.Name].Value.ToString();

                    if (m_LabelsHashtable.ContainsKey(newLabelName))
                    {
                        string oldLabelName = m_LabelsHashtable[newLabelName];

                        if (oldLabelName.Equals(String.Empty))
                        {
                            // new label, add to data manager
                            labelDataManager.AddLabel(newLabelName);
                        }
                        else if (!oldLabelName.Equals(newLabelName))
                        {
                            // label changed, tell data manager
                            labelDataManager.RenameLabel(interimNames[newLabelName], newLabelName);
                        }
                    }

                    // set the visibility and order property of a label on Labelview
                    ILabelProperties copy = labelDataManager.GetLabelProperties(newLabelName);

                    // Convert.ToBoolean accepts both the 1 placed in new rows and the stored
                    // visibility values.
                    copy.Visible = Convert.ToBoolean(row.Cells[DisplayInViewerColumn.Index].Value);
                    // Row position becomes the saved order, so the top row gets 1, the next 2, and
                    // so on, reflecting any up and down moves.
                    copy.Order = (row.Index + 1);
                }

                // notify subscribers and refresh screen
                m_EventFiringManager.ContextModified(m_CurrentContext, true);
                // Runs after ContextModified, so the user interface refreshes once all label
                // changes have been made.
                m_EventFiringManager.RefreshUserInterface();
            }
            // The seed is static and shared by every instance, so it is reset on each close, for
            // OK and Cancel alike.
            NewLabelSeed = 1;
        }

        #endregion

        #region Button Handlers

        /// <summary>
        /// Create a new label
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="unused"></param>
        private void OnCreateNewLabelButtonClicked(Object sender, EventArgs unused)
        {
            Precondition.ArgumentNotNull(m_CurrentContext, "m_CurrentContext");
            Precondition.ObjectNotNull(m_CurrentContext.ActiveConfiguration, "m_CurrentContext.ActiveConfiguration");

            // create the new label in the label table
            string newLabel = GenerateNewLabel();
            // The visibility cell starts as 1, which is read as true on close, and the order cell
            // takes the current row count.
            int createdIndex = m_LabelPropertiesTable.Rows.Add(new Object[] {newLabel, 1, m_LabelPropertiesTable.Rows.Count});
            // Recording the placeholder as the edited name keeps validation from flagging it
            // against its own dictionary entry.
            m_EditedName = newLabel;
            // An empty value marks the label as new, so on close it is added rather than renamed.
            m_LabelsHashtable.Add(newLabel, String.Empty);

            // begin editing the new cell
            m_LabelPropertiesTable.CurrentCell = m_LabelPropertiesTable[LabelNameColumn.Index, createdIndex];
            // Passing true selects the whole placeholder text, so typing replaces it.
            m_LabelPropertiesTable.BeginEdit(true);
        }

        /// <summary>
        /// Deletes an existing label
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="unused"></param>
        private void OnDeleteLabelButtonClicked(Object sender, EventArgs unused)
        {
            Precondition.ArgumentNotNull(m_CurrentContext, "m_CurrentContext");
            Precondition.ObjectNotNull(m_CurrentContext.ActiveConfiguration, "m_CurrentContext.ActiveConfiguration");

            if (DoNotShowAgainDialog.Show(JulietMessages.DeleteLabelPrompt, Application.ProductName, 
                MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, DialogResult.Yes, LabelDeleteWarningDialog)
                == DialogResult.Yes)
            {
                // The delete button is enabled only while a row is selected, and the grid allows a
                // single selection.
                DataGridViewRow selectedRow = m_LabelPropertiesTable.SelectedRows[0];

                // remove label from table and lookup hashtable
                string labelName = selectedRow.Cells[LabelNameColumn.Name].Value.ToString();
                // Dropping the key removes this label's original name from the dictionary's
                // values, which makes the closing handler remove it; a label that was new is
                // simply never added.
                m_LabelsHashtable.Remove(labelName);
                m_LabelPropertiesTable.Rows.Remove(selectedRow);
            }
        }

        #endregion Button Handlers

        #region Initialization

        /// <summary>
        /// Initializes the data table
        /// </summary>
        private void InitializeLabelListAndLabelTree()
        {
            ILabelDataManager labelDataManager = m_CurrentContext.ActiveConfiguration.LabelDataManager;

            // The full name list is kept so the closing handler can detect originals that no
            // longer have an entry.
            m_OldLabels = labelDataManager.GetAllLabelNames(false);

            // populating list
            foreach (string label in m_OldLabels)
            {
                // skip over description label
                if (label.Equals(DescriptionLabel))
                {
                    // The description label is never shown or edited here, and the closing handler
                    // also leaves it out of removal.
                    continue;
                }
                // get label properties
                ILabelProperties properties = labelDataManager.GetLabelProperties(label);

                // add a new row to the table
                m_LabelPropertiesTable.Rows.Add(new Object[] { label, properties.Visible, properties.Order });

                // add label-newLabelId association to the lookup hashtable
                m_LabelsHashtable.Add(label, label);
            }

            // sort list by "Order" column
            m_LabelPropertiesTable.Sort(LabelOrderColumn, ListSortDirection.Ascending);
        }

        #endregion

        #region UI Helpers

        /// <summary>
        /// Sets the tooltips of the buttons
        /// </summary>
        private void SetToolTips()
        {
            ToolTip createButtonTip = new ToolTip();
            createButtonTip.Active = true;
            createButtonTip.SetToolTip(m_CreateNewLabelButton, JulietApplicationStrings.NewLabelButtonText);

            ToolTip deleteButtonTip = new ToolTip();
            deleteButtonTip.Active = true;
            deleteButtonTip.SetToolTip(m_DeleteLabelButton, JulietApplicationStrings.DeleteLabel);
        }

        /// <summary>
        /// Generates a label that is unique in the Hashtable
        /// </summary>
        /// <returns>A unique label</returns>
        private string GenerateNewLabel()
        {
            // Starts from the shared seed and counts upward until the formatted name matches no
            // grid row exactly; for example, if the names for seeds 1 and 2 are in the grid, the
            // result uses 3 and the seed stays at 3 for later calls.
            string tempLabel = String.Format(JulietApplicationStrings.DefaultLabelName, NewLabelSeed);

            string[] currentLabels = GetAllLabelsInTable();
            while (Array.IndexOf(currentLabels, tempLabel) >= 0)
            {
                ++NewLabelSeed;
                tempLabel = String.Format(JulietApplicationStrings.DefaultLabelName, NewLabelSeed);
            }
            return tempLabel;
        }

        /// <summary>
        /// Geta ll the labels in the data table
        /// </summary>
        /// <returns>Label in the data table</returns>
        private string[] GetAllLabelsInTable()
        {
            // The array is indexed by row position, so its order follows the grid's current order.
            string[] labels = new string[m_LabelPropertiesTable.Rows.Count];
            foreach (DataGridViewRow row in m_LabelPropertiesTable.Rows)
            {
                labels.SetValue(row.Cells[LabelNameColumn.Index].Value.ToString(), row.Index);
            }
            return labels;
        }

        /// <summary>
        /// Displays the error in a message box
        /// </summary>
        /// <param name="message"></param>
        private void DisplayError(string message)
        {
            MessageBox.Show(message, System.Windows.Forms.Application.ProductName,
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        #endregion

        #region UI Event Handlers

        private void OnDownButtonClicked(Object sender, EventArgs unused)
        {
            // Exactly one row must be selected; the grid's single-selection mode and the button
            // enabling in the selection handler keep this true.
            Invariant.Check(m_LabelPropertiesTable.SelectedRows.Count == 1, "Invalid number of selected rows.");
            MoveRowByCount(m_LabelPropertiesTable.SelectedRows[0], 1);
        }

        private void OnUpButtonClicked(Object sender, EventArgs unused)
        {
            Invariant.Check(m_LabelPropertiesTable.SelectedRows.Count == 1, "Invalid number of selected rows.");
            MoveRowByCount(m_LabelPropertiesTable.SelectedRows[0], -1);
        }

        private void MoveRowByCount(DataGridViewRow row, int count)
        {
            Precondition.ArgumentNotNull(row, "row");
            // Only moves of one row are made here; the selection handler disables Up on the first
            // row and Down on the last, so newIndex stays in range.
            Precondition.ArgumentRange(Math.Abs(count) < m_LabelPropertiesTable.Rows.Count, "count");
            int newIndex = row.Index + count;
            Precondition.Argument(newIndex < m_LabelPropertiesTable.Rows.Count, "Cannot move row to outside of table range.");

            // newIndex is computed before the removal; for a one-step move it is still the right
            // slot after the row is taken out and reinserted.
            m_LabelPropertiesTable.Rows.Remove(row);
            m_LabelPropertiesTable.Rows.Insert(newIndex, row);

            // Reselecting the moved row lets the user press Up or Down again, and it fires
            // SelectionChanged, which updates the button states for the new position.
            m_LabelPropertiesTable.ClearSelection();
            m_LabelPropertiesTable.Rows[newIndex].Selected = true;
        }

        private void OnLabelPropertiesTableSelectionChanged(object sender, EventArgs unused)
        {
            Invariant.Check(m_LabelPropertiesTable.SelectedRows.Count <= 1, "Only one row should be selected at a time.");

            if (m_LabelPropertiesTable.SelectedRows.Count > 0)
            {
                DataGridViewRow selectedRow = m_LabelPropertiesTable.SelectedRows[0];

                // Up is enabled only below the first row and Down only above the last row, for
                // example neither with a single row.
                m_UpButton.Enabled = selectedRow.Index > 0;
                m_DownButton.Enabled = selectedRow.Index < m_LabelPropertiesTable.Rows.Count - 1;
            }
            else
            {
                m_UpButton.Enabled = m_DownButton.Enabled = false;
            }

            m_DeleteLabelButton.Enabled = m_LabelPropertiesTable.SelectedRows.Count > 0;
        }

        private void OnLabelPropertiesTableCellBeginEdit(object sender, DataGridViewCellCancelEventArgs args)
        {
            if (args.ColumnIndex == LabelNameColumn.Index)
            {
                // Captures the name before the edit so CellEndEdit can find its dictionary entry.
                m_EditedName = m_LabelPropertiesTable[args.ColumnIndex, args.RowIndex].Value.ToString();
            }
        }

        private void OnLabelPropertiesTableCellEndEdit(object sender, DataGridViewCellEventArgs args)
        {
            if (args.ColumnIndex == LabelNameColumn.Index)
            {
                // Reads the committed value, which validation has already accepted.
                string newName = m_LabelPropertiesTable[args.ColumnIndex, args.RowIndex].Value.ToString();

                Invariant.ObjectNotNull(m_CurrentContext, "m_CurrentContext");
                Invariant.ObjectNotNull(m_CurrentContext.ActiveConfiguration, "m_CurrentContext.ActiveConfiguration");

                // pre-calculate some data before remove
                Invariant.Check(m_LabelsHashtable.ContainsKey(m_EditedName), "Label name does not exist.");

                // The comparison is case-sensitive, so a change only in case still moves the key.
                if (!m_EditedName.Equals(newName))
                {
                    // update lookup hashtable
                    string oldLabelName = m_LabelsHashtable[m_EditedName].ToString();
                    m_LabelsHashtable.Remove(m_EditedName);
                    m_LabelsHashtable.Add(newName, oldLabelName);
                }
            }
        }

        private void OnHelpButtonClicked(object sender, EventArgs e)
        {
            // Opens help at the labels topic.
            HelpManager.Instance.ProcessHelpRequest(HelpAnchor);
        }

        private void OnHelpRequsted(object sender, HelpEventArgs hlpevent)
        {
            HelpManager.Instance.ProcessHelpRequest(HelpAnchor);
            // Marking the request handled stops it from being passed on to parent controls.
            hlpevent.Handled = true;
        }

        #endregion
    }
}
