using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.DialogManagement;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.DataTransport;
using HelpRequested = RallaLia.PKM.Framework.Events.HelpRequested;
using RallaLia.PKM.Framework.Help;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.JulietApplication.Resources.Strings;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    /// <summary>
    ///  Implements the dialog used to to delete the existing KO configurations and 
    ///  add new configuration for a given composition.
    /// </summary>
    public class ManageConfigurationDialog : Form
    {
        #region Private Constants
        private const string HelpAnchor = "managing-configurations";
        private static readonly string DeleteConfigurationMessageKey = "CONFIGURATIONS_DELETE_PROMPT";
        private static readonly string ConfigurationDeleteWarningDialogId = "ConfigurationDeleteWarningDialog";
        private static readonly string Dot = ".";
        private static readonly string Space = " ";
        private static readonly string DataTableSelectExpression = "[{0}] = '{1}'";
        private static readonly string TabIndent = "        ";
        #endregion Private Constants

        #region Private Fields
        private string m_ActiveConfiguration;
        private object m_EventHubKey;
        private readonly IConstraintManager m_ConstraintManager;
        private System.ComponentModel.IContainer components;
        private System.Data.DataView m_ConfigurationsView;
        private System.Windows.Forms.DataGridView m_ConfigurationsGrid;
        private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.Button m_CancelButton;
        private System.Windows.Forms.Button m_HelpButton;
        private System.Windows.Forms.Button m_NewButton;
        private System.Windows.Forms.Button m_CopyButton;
        private System.Windows.Forms.Button m_DeleteButton;
        private System.Data.DataTable m_ConfigurationsTable;
        private System.Data.DataColumn m_IdColumn;
        private System.Data.DataColumn m_NameColumn;
        private System.Data.DataColumn m_DescriptionColumn;
        private System.Data.DataColumn m_CopiedColumn;
        private System.Data.DataSet m_ConfigurationsDataSet;
        private System.Windows.Forms.DataGridViewTextBoxColumn idDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn copiedDataGridViewCheckBoxColumn;
        #endregion Private Fields

        #region Public Properties
        /// <summary>
        ///  A System.Data.DataTable that contains the configuration information for a given
        ///  KO context.
        /// </summary>
        /// <value>The current configuration table.</value>
        public DataTable CurrentConfigurationTable
        {
            get
            {
                // The table is created in InitializeComponent, so this holds for any constructed
                // dialog.
                Invariant.ObjectNotNull(m_ConfigurationsTable, "m_ConfigurationsTable");
                return m_ConfigurationsTable;
            }
        }

        /// <summary>
        /// Returns false unless exactly one row is selected.
        /// </summary>
        private bool IsActiveConfigurationSelected
        {
            get
            {
                if (m_ConfigurationsGrid.SelectedRows.Count == 1)
                {
                    // SelectedRows[0].Index is a grid row index, and it equals the view index
                    // since the grid is bound to the sorted view.
                    DataRow row = m_ConfigurationsView[m_ConfigurationsGrid.SelectedRows[0].Index].Row;
                    string id = row[m_IdColumn] as string;
                    // Rows added in this dialog get fresh GUID ids, so they never match the active
                    // id.
                    return (id == m_ActiveConfiguration);
                }

                return false;
            }
        }

        #endregion Public Properties

        #region Public Methods
        /// <summary>
        ///  Displays a dialog to allow the user to create and delete 
        ///  the KO configuration information.
        /// </summary>
        /// <param name="knowledgeObjectContext">Knowledge Object context that contains the
        ///  configuration information.</param>
        /// <param name="configurationProperties">Hashtables that contains configuration information.
        ///  System.String is used as the key that represents configuration identifier.
        ///  RallaLia.PKM.Framework.DataTransport.ConfigurationProperties is used to store the configuration
        ///  information.</param>
        /// <param name="eventHubKey">EventHubKey facilitating hooking of Help requested events.</param>
        public ManageConfigurationDialog(KnowledgeObjectContext knowledgeObjectContext,
            Hashtable configurationProperties, object eventHubKey)
        {
            Precondition.Check(knowledgeObjectContext != null,
                "ManageConfigurationDialog : knowledgeObjectContext cannot be null.");
            Precondition.Check(configurationProperties != null,
                "ManageConfigurationDialog : configurationProperties cannot be null.");
            Precondition.Check(eventHubKey != null,
                "ManageConfigurationDialog : eventHubKey cannot be null.");

            // Must run first, because every control, column and table field used below is created
            // here.
            InitializeComponent();

            // The active id is read once. Later changes to the context are not seen by this
            // dialog.
            m_ActiveConfiguration = knowledgeObjectContext.ActiveConfiguration.ID;
            m_ConstraintManager = knowledgeObjectContext.ConstraintManager;
            m_EventHubKey = eventHubKey;

            // Suspending grid validation to avoid validation happening when a row
            // is added to the view. Turning on validation after the view is populated.
            m_ConfigurationsGrid.CausesValidation = false;
            FillConfigurationsTable(configurationProperties);
            m_ConfigurationsGrid.CausesValidation = true;
        }
        #endregion Public Methods

        #region Protected Methods
        /// <summary>
        /// This method is called after the Form is loaded.
        /// </summary>
        /// <param name="e">Host event arguments.</param>
        protected override void OnLoad(EventArgs e)
        {
            // The filter literal is quoted, so each single quote in the id is doubled: an id of
            // O'Neil becomes [Id] = 'O''Neil'. A null active id searches for the empty string.
            DataRow[] existingConfigRow = m_ConfigurationsTable.Select(string.Format(
                DataTableSelectExpression, m_IdColumn.ColumnName,
                (m_ActiveConfiguration ?? string.Empty).Replace("'", "''")));

            // Id is the primary key, so at most one row can match. None matches when the active
            // configuration is missing from the properties passed to the constructor.
            Invariant.Check(existingConfigRow.Length == 1, "Should have only one active configuration.");
            // Find searches on the view's sort key, which is Name. The returned index is also the
            // grid row index, because the grid is bound to this view.
            int viewIndex = m_ConfigurationsView.Find(existingConfigRow[0][m_NameColumn] as string);
            Invariant.Check(viewIndex != -1, "Row not found");

            // Select the active configuration row and then set it to the 
            // current cell.
            m_ConfigurationsGrid.Rows[viewIndex].Selected = true;
            // Cell 1 is the Name column. The grid columns run Id, Name, Description, Copied.
            m_ConfigurationsGrid.CurrentCell = m_ConfigurationsGrid.Rows[viewIndex].Cells[1];
            base.OnLoad(e);
        }

        /// <summary>
        /// Return in an edited cell ends the edit as a click in the grid does (EndGridEdit).
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Enter && m_ConfigurationsGrid.IsCurrentCellInEditMode)
            {
                EndGridEdit(m_ConfigurationsGrid, EventArgs.Empty);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Ends a cell edit with its row held in edit, then puts the row in place and keeps it
        /// current. Mono's grid rebuilds its rows when the sorted view moves a renamed row, and
        /// throws if that happens while it is still ending the edit (on Return or a click).
        /// </summary>
        private void EndGridEdit(object sender, EventArgs e)
        {
            if (!m_ConfigurationsGrid.IsCurrentCellInEditMode)
            {
                return;
            }
            DataRowView row = m_ConfigurationsView[m_ConfigurationsGrid.CurrentCell.RowIndex];
            row.BeginEdit();
            if (m_ConfigurationsGrid.EndEdit())
            {
                try
                {
                    row.EndEdit();
                }
                catch (ConstraintException)
                {
                    // A name the validation refused as taken stays out, as when the grid
                    // commits the cell itself.
                    row.CancelEdit();
                    return;
                }
                int viewIndex = m_ConfigurationsView.Find(row[m_NameColumn.ColumnName]);
                m_ConfigurationsGrid.Rows[viewIndex].Selected = true;
                m_ConfigurationsGrid.CurrentCell = m_ConfigurationsGrid.Rows[viewIndex].Cells[1];
            }
        }

        /// <summary>
        /// This method is called after rows are removed from the configuration grid.
        /// If no row is selected any more, the first row is selected and made
        /// the current cell.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Host eventargs</param>
        private void OnGridRowsRemoved(object sender,
            DataGridViewRowsRemovedEventArgs e)
        {
            // After a delete the selection can be empty. Selecting the first row raises
            // SelectionChanged again, which resets the Copy and Delete buttons. The count check
            // keeps an empty grid from being indexed.
            if (m_ConfigurationsGrid.SelectedRows.Count == 0 && m_ConfigurationsGrid.Rows.Count > 0)
            {
                m_ConfigurationsGrid.Rows[0].Selected = true;
                m_ConfigurationsGrid.CurrentCell = m_ConfigurationsGrid.Rows[0].Cells[1];
            }
        }

        /// <summary>
        /// This method is called when the user tries to delete a row in the
        /// configuration grid. By default, all the configurations except
        /// the active one are selected. This method checks the constraints
        /// that are animated using the configurations selected to be deleted.
        /// It displays  a prompt to the delete if any constraint is animated
        /// with the configurations. Else if displays "normal" prompt.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Host eventargs</param>
        private void OnGridUserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // Keyboard deletes go ahead only for a single selected row that is not the active
            // configuration. Deleting the active row is cancelled without any prompt.
            bool showConfirmDialog = m_ConfigurationsGrid.SelectedRows.Count == 1 &&
                !IsActiveConfigurationSelected;

            DataRow configRow = m_ConfigurationsView[m_ConfigurationsGrid.SelectedRows[0].Index].Row;
            
            // Because of short-circuiting, the confirmation dialog is never shown when deletion is
            // not allowed.
            if (!showConfirmDialog || !ShowConfirmDeleteDialog(configRow[m_IdColumn].ToString()))
            {
                // Cancel the delete action if not confirmed by the user.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Called when the user clicks the New button.
        /// </summary>
        /// <param name="sender"> Event sender</param>
        /// <param name="e"> Host event arguments</param>
        private void OnNewButtonClick(object sender, EventArgs e)
        {
            string configName = null;

            // Generate a unique configuration name. This name will be displayed
            // in the configuration grid.
            int nameSuffix = 0;
            // Suffixes start at 1 and rise until no row in the view has that name. Rows.Add would
            // otherwise throw on the unique Name constraint. If names for 1 and 2 exist, 3 is
            // used.
            do
            {
                nameSuffix++;
                configName = string.Format(JulietApplicationStrings.DefaultConfigurationName,
                    nameSuffix);
            } while (m_ConfigurationsView.Find(configName) >= 0);

            string description = string.Format(
                JulietApplicationStrings.DefaultConfigurationDescription, configName);


            // Add a new row to the m_ConfigurationTable.
            DataRow configRow = m_ConfigurationsTable.NewRow();
            configRow[m_NameColumn] = configName;
            configRow[m_DescriptionColumn] = description;
            // A new GUID keeps the primary key unique and never equals the active id.
            configRow[m_IdColumn] = Guid.NewGuid().ToString();
            m_ConfigurationsTable.Rows.Add(configRow);

            // Select the newly added configuration row and then set it to the current cell
            int newRowViewIndex = m_ConfigurationsView.Find(configRow[m_NameColumn]);
            Invariant.Check(newRowViewIndex != -1, "Row not found");
            m_ConfigurationsGrid.Rows[newRowViewIndex].Selected = true;
            m_ConfigurationsGrid.CurrentCell = 
                m_ConfigurationsGrid.Rows[newRowViewIndex].Cells[1];
        }

        /// <summary>
        /// Called when the user clicks the "Delete" button.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Host event arguments.</param>
        private void OnDeleteClick(object sender, EventArgs e)
        {
            // The active configuration is not checked here. Protection relies on the Delete button
            // being disabled while the active row is selected.
            Precondition.Check(m_ConfigurationsGrid.SelectedRows.Count == 1,
                "No row or more than one row is selected.");

            DataRow selectedRow = m_ConfigurationsView[
                m_ConfigurationsGrid.SelectedRows[0].Index].Row;

            if (!ShowConfirmDeleteDialog(selectedRow[m_IdColumn].ToString()))
            {
                return;
            }

            // On a loaded, unchanged row, Delete only marks it Deleted. It stays in the table but
            // drops out of the view. On a row added in this dialog, Delete removes it entirely.
            selectedRow.Delete();
        }

        /// <summary>
        /// handles validation when the cell value changes.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnGridCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            string errorMessage = null;
            bool validationResult = true;

            // The grid column index is used directly as a table column index. This holds only
            // while the grid columns stay in the same order as the table columns.
            if (m_ConfigurationsTable.Columns[e.ColumnIndex] == m_NameColumn)
            {
                validationResult = ValidateConfigName(e.FormattedValue as string,
                    e.RowIndex, out errorMessage);
            }
            else if (m_ConfigurationsTable.Columns[e.ColumnIndex] == m_DescriptionColumn)
            {
                validationResult = ValidateConfigDescription(e.FormattedValue as string,
                    out errorMessage);
            }


            if (validationResult == false)
            {
                DisplayErrorMessage(errorMessage);
                // Cancel row editing; e.Cancel keeps Mono's grid from committing the typed value.
                m_ConfigurationsGrid.CancelEdit();
                e.Cancel = true;
            }
        }

        /// <summary>
        ///  User clicked on Help button.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Help event arguments.</param>
        private void OnHelpButtonClick(object sender, EventArgs e)
        {
            HelpManager.Instance.ProcessHelpRequest(HelpAnchor);
        }

        /// <summary>
        /// User requested help for this dialog.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="hlpevent">Host help event arguments.</param>
        private void OnHelpRequested(object sender, System.Windows.Forms.HelpEventArgs hlpevent)
        {
            HelpManager.Instance.ProcessHelpRequest(HelpAnchor);
        }

        /// <summary>
        /// This method is called when the grid row selection changes.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Host event arguments.</param>
        private void OnGridRowsSelectionChanged(object sender, EventArgs e)
        {
            // Copy is enabled only for the active row and Delete only for other rows, so the
            // active configuration can never be deleted from the buttons.
            if (m_ConfigurationsGrid.SelectedRows.Count == 1)
            {
                bool isActiveRowSelected = this.IsActiveConfigurationSelected;

                // Enable the copy button only if the active configuration is selected.
                m_CopyButton.Enabled = isActiveRowSelected;
                m_DeleteButton.Enabled = !isActiveRowSelected;
            }
            else
            {
                m_CopyButton.Enabled = m_DeleteButton.Enabled = false;
            }
        }

        /// <summary>
        /// This methods creates a copy of the selected configuration. Thi method can be 
        /// called only when the active configuration is selected.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Host event arguments.</param>
        private void OnCopyButtonClick(object sender, EventArgs e)
        {
            Precondition.Check(m_ConfigurationsGrid.SelectedRows.Count == 1,
                "No row or more than one row is selected.");

            DataRow copiedRow = m_ConfigurationsView[
                m_ConfigurationsGrid.SelectedRows[0].Index].Row;

            // Generate a unique name for the copied configuration.
            string configName = string.Format(
                JulietApplicationStrings.DefaultCopiedConfigurationName,
                copiedRow[m_NameColumn] as string);

            int nameSuffix = 0;
            // The plain copy name is tried first. After that the suffix goes inside the format
            // argument: for a source named Main, the candidates are format("Main"), then
            // format("Main 1"), then format("Main 2").
            while (m_ConfigurationsView.Find(configName) >= 0)
            {
                nameSuffix++;
                configName = string.Format(
                    JulietApplicationStrings.DefaultCopiedConfigurationName,
                    (copiedRow[m_NameColumn] as string) + ManageConfigurationDialog.Space +
                    nameSuffix);
            }

            // Add a new row to the m_ConfigurationTable.
            DataRow configRow = m_ConfigurationsTable.NewRow();
            configRow[m_NameColumn] = configName;
            // The description is carried over unchanged.
            configRow[m_DescriptionColumn] = copiedRow[m_DescriptionColumn] as string;
            configRow[m_IdColumn] = Guid.NewGuid().ToString();

            // If this column (m_CopiedColumn) is not set (DBNull), then set this value to
            // the copied configuration's id. This is used to persist configuration ids.
            if (copiedRow[m_CopiedColumn] is DBNull || copiedRow[m_CopiedColumn] == null)
            {
                configRow[m_CopiedColumn] = copiedRow[m_IdColumn];
            }
            else
            {
                configRow[m_CopiedColumn] = copiedRow[m_CopiedColumn];
            }


            m_ConfigurationsTable.Rows.Add(configRow);

            // Select the newly added configuration row and then set it to the current cell
            int newRowViewIndex = m_ConfigurationsView.Find(configRow[m_NameColumn]);
            Invariant.Check(newRowViewIndex != -1, "Row not found");
            m_ConfigurationsGrid.Rows[newRowViewIndex].Selected = true;
            m_ConfigurationsGrid.CurrentCell =
                m_ConfigurationsGrid.Rows[newRowViewIndex].Cells[1];
        }
        #endregion Protected Methods

        #region Private Methods
        /// <summary>
        ///  Fills the configuration table using the specified configuration information.
        /// </summary>
        /// <param name="configurationProperties">Configuration information.</param>
        private void FillConfigurationsTable(Hashtable configurationProperties)
        {
            // The table must already exist, so this runs after InitializeComponent.
            Precondition.ObjectNotNull(m_ConfigurationsTable, "m_ConfigurationsTable");
            Precondition.ArgumentNotNull(configurationProperties, "configurationProperties");

            // Fill the configurations table with the specified information.
            m_ConfigurationsTable.BeginLoadData();
            // Hashtable enumeration order does not matter here, because the view sorts by name.
            // Loaded rows leave Copied as DBNull.
            foreach (ConfigurationProperties configProperties in configurationProperties.Values)
            {
                DataRow dataRow = m_ConfigurationsTable.NewRow();
                dataRow[m_IdColumn] = configProperties.ID;
                dataRow[m_NameColumn] = configProperties.Name;
                dataRow[m_DescriptionColumn] = configProperties.Description;
                m_ConfigurationsTable.Rows.Add(dataRow);
            }
            m_ConfigurationsTable.EndLoadData();

            // Accept all the changes made to the m_ConfigurationsTable.
            m_ConfigurationsTable.AcceptChanges();
        }

        /// <summary>
        /// This method is called by the grid valdation logic 
        /// to validate the configuration name.
        /// </summary>
        /// <param name="name">Configuration name to be validated.</param>
        /// <param name="rowIndex">Index of the row that's being validated.</param>
        /// <param name="errorMessage">An error message is supplied if validation fails.</param>
        /// <returns>True, if valid; else false.</returns>
        private bool ValidateConfigName(string name, int rowIndex, out string errorMessage)
        {
            errorMessage = null;

            // Configuration name cannot be blank.
            if (name == null || name == string.Empty)
            {
                errorMessage = ErrorMessages.ConfigurationNameCannotBeBlank;
                return false;
            }

            // End with "." and " " is not allowed for Configuration Names
            if (name.EndsWith(Dot) || name.EndsWith(Space))
            {
                errorMessage = ErrorMessages.ConfigurationCannotEndWithPeriodOrSpace;
                return false;
            }

            // Following characters are not allowed in Configuration names.
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
            {
                errorMessage = ErrorMessages.ConfigurationContainsInvalidCharacters;
                return false;
            }

            // The Configuration name should be unique case insensitively.
            for (int viewIndex = 0; viewIndex < m_ConfigurationsView.Count; ++viewIndex)
            {
                DataRowView confiRow = m_ConfigurationsView[viewIndex];
                // The comparison ignores case, so MAIN is rejected when Main exists on another
                // row.
                if (string.Compare(confiRow.Row[m_NameColumn] as string, name, true) == 0 &&
                    rowIndex != viewIndex)
                {
                    errorMessage = ErrorMessages.ConfigurationNameAlreadyExists;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Validates the description field.
        /// </summary>
        /// <param name="description">Description to be validated.</param>
        /// <param name="errorMessage">An error string is supplied if validation fails.</param>
        /// <returns>True if validation succeeds, else false.</returns>
        private bool ValidateConfigDescription(string description, out string errorMessage)
        {
            errorMessage = null;

            // Configuration description cannot be blank.
            if (description == null || description == string.Empty)
            {
                errorMessage = ErrorMessages.ConfigurationDescriptionCannotBeBlank;
                return false;
            }

            return true;
        }

        private void ActivateHelp(string namespaceName, string anchor)
        {
            HelpRequested.Arguments.Values eventValues =
                new HelpRequested.Arguments.Values(namespaceName, anchor);
            HelpRequested.Arguments eventArguments =
                new HelpRequested.Arguments(eventValues);

            // Raise the Help requested event.
            EventHubController.Instance[m_EventHubKey].Events[typeof(HelpRequested)].Invoke(
                this, eventArguments);
        }

        /// <summary>
        /// This method is used to display an error message.
        /// </summary>
        /// <param name="message">Error message to be displayed.</param>
        private void DisplayErrorMessage(string message)
        {
            Precondition.Check(message != null, "ManageConfigurationsDialog: error message cannot be null.");
            MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private bool ShowConfirmDeleteDialog(string configId)
        {
            string message = Juliet.GetString(DeleteConfigurationMessageKey);

            // The result is copied into a list because it is read more than once: once for the
            // names and once for the in-use check.
            List<IConstraint> affectedConstraints = new List<IConstraint>(
                m_ConstraintManager.GetAnimatedConstraintsWithConfigId(configId));

            if (affectedConstraints.Count > 0)
            {
                var nameList = new List<string>();
                affectedConstraints.ForEach((IConstraint c) => { nameList.Add(c.Name); });
                MessageUtility.NumberStringListElements(nameList);

                // Layout: the prompt, a blank line, then the warning with each numbered constraint
                // name on its own line, indented by eight spaces.
                message = message
                    + Environment.NewLine                                        
                    + Environment.NewLine
                    + string.Format(JulietApplicationStrings.DeleteConfigurationConstraintWarning, 
                    TabIndent + string.Join((Environment.NewLine + TabIndent), nameList.ToArray()));
            }

            // Returns true only when the user answers Yes and the constraint manager reports none
            // of the affected constraints in use. That check runs only after a Yes.
            return DoNotShowAgainDialog.Show(message,
                Application.ProductName, MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning,
                DialogResult.Yes,
                ConfigurationDeleteWarningDialogId) == DialogResult.Yes &&
                !m_ConstraintManager.CheckAndShowConstraintsInUseErrorMessage(
                    affectedConstraints);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Boolean parameter to indicate whether to release
        ///   releases both managed and unmanaged resources; false, to explicitly release
        ///   only unmanaged resouces.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManageConfigurationDialog));
            this.m_ConfigurationsView = new System.Data.DataView();
            this.m_ConfigurationsTable = new System.Data.DataTable();
            this.m_IdColumn = new System.Data.DataColumn();
            this.m_NameColumn = new System.Data.DataColumn();
            this.m_DescriptionColumn = new System.Data.DataColumn();
            this.m_CopiedColumn = new System.Data.DataColumn();
            this.m_ConfigurationsGrid = new System.Windows.Forms.DataGridView();
            this.idDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.descriptionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.copiedDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_CancelButton = new System.Windows.Forms.Button();
            this.m_HelpButton = new System.Windows.Forms.Button();
            this.m_NewButton = new System.Windows.Forms.Button();
            this.m_CopyButton = new System.Windows.Forms.Button();
            this.m_DeleteButton = new System.Windows.Forms.Button();
            this.m_ConfigurationsDataSet = new System.Data.DataSet();
            ((System.ComponentModel.ISupportInitialize)(this.m_ConfigurationsView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ConfigurationsTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ConfigurationsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ConfigurationsDataSet)).BeginInit();
            this.SuspendLayout();
            // 
            // m_ConfigurationsView
            // 
            this.m_ConfigurationsView.Sort = "Name";
            this.m_ConfigurationsView.Table = this.m_ConfigurationsTable;
            // 
            // m_ConfigurationsTable
            // 
            this.m_ConfigurationsTable.Columns.AddRange(new System.Data.DataColumn[] {
            this.m_IdColumn,
            this.m_NameColumn,
            this.m_DescriptionColumn,
            this.m_CopiedColumn});
            this.m_ConfigurationsTable.Constraints.AddRange(new System.Data.Constraint[] {
            new System.Data.UniqueConstraint("Constraint2", new string[] {
                        "Name"}, false),
            new System.Data.UniqueConstraint("Constraint1", new string[] {
                        "Id"}, true)});
            this.m_ConfigurationsTable.PrimaryKey = new System.Data.DataColumn[] {
        this.m_IdColumn};
            this.m_ConfigurationsTable.TableName = "ConfigurationsList";
            // 
            // m_IdColumn
            // 
            this.m_IdColumn.AllowDBNull = false;
            this.m_IdColumn.ColumnName = "Id";
            // 
            // m_NameColumn
            // 
            this.m_NameColumn.AllowDBNull = false;
            this.m_NameColumn.ColumnName = "Name";
            // 
            // m_DescriptionColumn
            // 
            this.m_DescriptionColumn.AllowDBNull = false;
            this.m_DescriptionColumn.ColumnName = "Description";
            // 
            // m_CopiedColumn
            // 
            this.m_CopiedColumn.ColumnName = "Copied";
            // 
            // m_ConfigurationsGrid
            // 
            this.m_ConfigurationsGrid.AllowUserToAddRows = false;
            this.m_ConfigurationsGrid.AutoGenerateColumns = false;
            this.m_ConfigurationsGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.m_ConfigurationsGrid.BackgroundColor = System.Drawing.SystemColors.Control;
            this.m_ConfigurationsGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_ConfigurationsGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.m_ConfigurationsGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.m_ConfigurationsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_ConfigurationsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.idDataGridViewTextBoxColumn,
            this.nameDataGridViewTextBoxColumn,
            this.descriptionDataGridViewTextBoxColumn,
            this.copiedDataGridViewCheckBoxColumn});
            this.m_ConfigurationsGrid.DataSource = this.m_ConfigurationsView;
            this.m_ConfigurationsGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnF2;
            resources.ApplyResources(this.m_ConfigurationsGrid, "m_ConfigurationsGrid");
            this.m_ConfigurationsGrid.MultiSelect = false;
            this.m_ConfigurationsGrid.Name = "m_ConfigurationsGrid";
            this.m_ConfigurationsGrid.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            this.m_ConfigurationsGrid.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.m_ConfigurationsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_ConfigurationsGrid.StandardTab = true;
            this.m_ConfigurationsGrid.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.OnGridCellValidating);
            this.m_ConfigurationsGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.EndGridEdit);
            this.m_ConfigurationsGrid.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.OnGridRowsRemoved);
            this.m_ConfigurationsGrid.SelectionChanged += new System.EventHandler(this.OnGridRowsSelectionChanged);
            this.m_ConfigurationsGrid.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.OnGridUserDeletingRow);
            // 
            // idDataGridViewTextBoxColumn
            // 
            this.idDataGridViewTextBoxColumn.DataPropertyName = "Id";
            resources.ApplyResources(this.idDataGridViewTextBoxColumn, "idDataGridViewTextBoxColumn");
            this.idDataGridViewTextBoxColumn.Name = "idDataGridViewTextBoxColumn";
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            resources.ApplyResources(this.nameDataGridViewTextBoxColumn, "nameDataGridViewTextBoxColumn");
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            this.nameDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // descriptionDataGridViewTextBoxColumn
            // 
            this.descriptionDataGridViewTextBoxColumn.DataPropertyName = "Description";
            resources.ApplyResources(this.descriptionDataGridViewTextBoxColumn, "descriptionDataGridViewTextBoxColumn");
            this.descriptionDataGridViewTextBoxColumn.Name = "descriptionDataGridViewTextBoxColumn";
            this.descriptionDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // copiedDataGridViewCheckBoxColumn
            // 
            this.copiedDataGridViewCheckBoxColumn.DataPropertyName = "Copied";
            resources.ApplyResources(this.copiedDataGridViewCheckBoxColumn, "copiedDataGridViewCheckBoxColumn");
            this.copiedDataGridViewCheckBoxColumn.Name = "copiedDataGridViewCheckBoxColumn";
            this.copiedDataGridViewCheckBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.copiedDataGridViewCheckBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // m_OKButton
            // 
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseVisualStyleBackColor = true;
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.m_CancelButton, "m_CancelButton");
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.UseVisualStyleBackColor = true;
            // 
            // m_HelpButton
            // 
            resources.ApplyResources(this.m_HelpButton, "m_HelpButton");
            this.m_HelpButton.Name = "m_HelpButton";
            this.m_HelpButton.UseVisualStyleBackColor = true;
            this.m_HelpButton.Click += new System.EventHandler(this.OnHelpButtonClick);
            // 
            // m_NewButton
            // 
            resources.ApplyResources(this.m_NewButton, "m_NewButton");
            this.m_NewButton.Name = "m_NewButton";
            this.m_NewButton.UseVisualStyleBackColor = true;
            this.m_NewButton.Click += new System.EventHandler(this.OnNewButtonClick);
            // 
            // m_CopyButton
            // 
            resources.ApplyResources(this.m_CopyButton, "m_CopyButton");
            this.m_CopyButton.Name = "m_CopyButton";
            this.m_CopyButton.UseVisualStyleBackColor = true;
            this.m_CopyButton.Click += new System.EventHandler(this.OnCopyButtonClick);
            // 
            // m_DeleteButton
            // 
            resources.ApplyResources(this.m_DeleteButton, "m_DeleteButton");
            this.m_DeleteButton.Name = "m_DeleteButton";
            this.m_DeleteButton.UseVisualStyleBackColor = true;
            this.m_DeleteButton.Click += new System.EventHandler(this.OnDeleteClick);
            // 
            // m_configurationsDataSet
            // 
            this.m_ConfigurationsDataSet.DataSetName = "Configurations";
            this.m_ConfigurationsDataSet.Tables.AddRange(new System.Data.DataTable[] {
            this.m_ConfigurationsTable});
            // 
            // ManageConfigurationDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_CancelButton;
            this.Controls.Add(this.m_DeleteButton);
            this.Controls.Add(this.m_CopyButton);
            this.Controls.Add(this.m_NewButton);
            this.Controls.Add(this.m_HelpButton);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_ConfigurationsGrid);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ManageConfigurationDialog";
            this.ShowInTaskbar = false;
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.m_ConfigurationsView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ConfigurationsTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ConfigurationsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ConfigurationsDataSet)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        #endregion Private Methods
    }
}
