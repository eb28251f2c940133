/*
 * Shows the configurations other than the active one in a read-only, single-select grid and
 * reports the name of the one the user picks. The constructor checks its arguments, builds the
 * controls, filters the supplied table by ID, binds the result and then selects the first row.
 * Each selection change copies the chosen row's Name into a field, which SelectedConfigurationName
 * exposes to the caller once the dialog has closed. OK closes with Cancel when no name was ever
 * chosen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
	/// <summary>
	/// Summary description for SelectConfigurationDialog.
	/// </summary>
	public partial class SelectConfigurationDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Null until a single row is selected; only the selection handler writes it.
		/// </summary>
		private string m_SelectedConfigurationName;

		public string SelectedConfigurationName
		{
			get { return m_SelectedConfigurationName; }
		}
		
		public SelectConfigurationDialog(string activeConfiguration, Hashtable configurationProperties)
		{
			Precondition.Check(activeConfiguration != null && activeConfiguration.Length > 0,
				"SelectConfigurationDialog: activeConfiguration is invalid");

			Precondition.Check(configurationProperties != null,
				"SelectConfigurationDialog: configurationProperties cannot be null.");
			
			InitializeComponent();

			// The active configuration string is parsed as a Guid and that entry is left out, so
			// only the other configurations are offered. A string that is not in Guid format
			// throws here.
			m_ConfigurationPropertiesBindingSource.DataSource = GetInactiveConfigurations(
				configurationProperties, new Guid(activeConfiguration));

			// Selecting the first row raises SelectionChanged, which fills the selected name. With
			// no other configurations, the grid stays empty and the name stays null.
			if (m_ConfigurationsGrid.Rows.Count > 0)
			{
				m_ConfigurationsGrid.Rows[0].Selected = true;
			}
		}

		/// <summary>
		/// Hashtable value order is unspecified, so row order is not stable between openings.
		/// </summary>
		private List<ConfigurationProperties> GetInactiveConfigurations(
			Hashtable configurationProperties, Guid activeConfiguration)
		{
			List<ConfigurationProperties> inactiveConfigurations = new List<ConfigurationProperties>();

			// The foreach casts each value to ConfigurationProperties, so a value of any other
			// type throws here.
			foreach (ConfigurationProperties configurationProp in configurationProperties.Values)
			{
				// Example: three entries, one with the active ID, give two rows; if none match,
				// all entries are listed.
				if (configurationProp.ID != activeConfiguration)
				{
					inactiveConfigurations.Add(configurationProp);
				}
			}

			return inactiveConfigurations;
		}

		private void OnGridSelectionChanged(object sender, EventArgs unused)
		{
			// When the selection is cleared, the last chosen name is kept.
			if (m_ConfigurationsGrid.SelectedRows.Count != 1)
			{
				return;
			}

			// The row index is used directly as the binding-source position. This relies on the
			// grid showing the list in its own order.
			int selectedIndex = m_ConfigurationsGrid.SelectedRows[0].Index;
			ConfigurationProperties sniffer = m_ConfigurationPropertiesBindingSource[selectedIndex] as ConfigurationProperties;
			Invariant.Check(sniffer != null, "No valid configuration selected");
			m_SelectedConfigurationName = sniffer.Name;
		}

		private void OnOkClick(object sender, EventArgs unused)
		{
			// Reached when the grid was empty. The Click event runs after the button has applied
			// its preset OK result, so this assignment replaces it.
			if (m_SelectedConfigurationName == null)
			{
				DialogResult = DialogResult.Cancel;
				return;
			}
			Invariant.ObjectNotNull(m_SelectedConfigurationName, "m_SelectedConfigurationName");
			DialogResult = DialogResult.OK;
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The container owns the binding source, so disposing it releases that too.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectConfigurationDialog));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			System.Windows.Forms.DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			System.Windows.Forms.DataGridViewTextBoxColumn versionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			System.Windows.Forms.DataGridViewTextBoxColumn iDDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			System.Windows.Forms.DataGridViewTextBoxColumn pathDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_CancelButton = new System.Windows.Forms.Button();
			this.m_ConfigurationsGrid = new System.Windows.Forms.DataGridView();
			this.m_ConfigurationPropertiesBindingSource = new System.Windows.Forms.BindingSource(this.components);
			((System.ComponentModel.ISupportInitialize)(this.m_ConfigurationsGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_ConfigurationPropertiesBindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// nameDataGridViewTextBoxColumn
			// 
			nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
			resources.ApplyResources(nameDataGridViewTextBoxColumn, "nameDataGridViewTextBoxColumn");
			nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
			nameDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// descriptionDataGridViewTextBoxColumn
			// 
			descriptionDataGridViewTextBoxColumn.DataPropertyName = "Description";
			resources.ApplyResources(descriptionDataGridViewTextBoxColumn, "descriptionDataGridViewTextBoxColumn");
			descriptionDataGridViewTextBoxColumn.Name = "descriptionDataGridViewTextBoxColumn";
			descriptionDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// versionDataGridViewTextBoxColumn
			// 
			versionDataGridViewTextBoxColumn.DataPropertyName = "Version";
			resources.ApplyResources(versionDataGridViewTextBoxColumn, "versionDataGridViewTextBoxColumn");
			versionDataGridViewTextBoxColumn.Name = "versionDataGridViewTextBoxColumn";
			versionDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// iDDataGridViewTextBoxColumn
			// 
			iDDataGridViewTextBoxColumn.DataPropertyName = "ID";
			resources.ApplyResources(iDDataGridViewTextBoxColumn, "iDDataGridViewTextBoxColumn");
			iDDataGridViewTextBoxColumn.Name = "iDDataGridViewTextBoxColumn";
			iDDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// pathDataGridViewTextBoxColumn
			// 
			pathDataGridViewTextBoxColumn.DataPropertyName = "Path";
			resources.ApplyResources(pathDataGridViewTextBoxColumn, "pathDataGridViewTextBoxColumn");
			pathDataGridViewTextBoxColumn.Name = "pathDataGridViewTextBoxColumn";
			pathDataGridViewTextBoxColumn.ReadOnly = true;
			// 
			// m_OKButton
			// 
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.UseVisualStyleBackColor = true;
			this.m_OKButton.Click += new System.EventHandler(this.OnOkClick);
			// 
			// m_CancelButton
			// 
			this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.m_CancelButton, "m_CancelButton");
			this.m_CancelButton.Name = "m_CancelButton";
			this.m_CancelButton.UseVisualStyleBackColor = true;
			// 
			// m_ConfigurationsGrid
			// 
			this.m_ConfigurationsGrid.AllowUserToAddRows = false;
			this.m_ConfigurationsGrid.AllowUserToDeleteRows = false;
			this.m_ConfigurationsGrid.AutoGenerateColumns = false;
			this.m_ConfigurationsGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
			this.m_ConfigurationsGrid.BackgroundColor = System.Drawing.SystemColors.Control;
			this.m_ConfigurationsGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.m_ConfigurationsGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.m_ConfigurationsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            nameDataGridViewTextBoxColumn,
            descriptionDataGridViewTextBoxColumn,
            versionDataGridViewTextBoxColumn,
            iDDataGridViewTextBoxColumn,
            pathDataGridViewTextBoxColumn});
			this.m_ConfigurationsGrid.DataSource = this.m_ConfigurationPropertiesBindingSource;
			resources.ApplyResources(this.m_ConfigurationsGrid, "m_ConfigurationsGrid");
			this.m_ConfigurationsGrid.MultiSelect = false;
			this.m_ConfigurationsGrid.Name = "m_ConfigurationsGrid";
			this.m_ConfigurationsGrid.ReadOnly = true;
			this.m_ConfigurationsGrid.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
			this.m_ConfigurationsGrid.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.m_ConfigurationsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.m_ConfigurationsGrid.StandardTab = true;
			this.m_ConfigurationsGrid.SelectionChanged += new System.EventHandler(this.OnGridSelectionChanged);
			// 
			// m_ConfigurationPropertiesBindingSource
			// 
			this.m_ConfigurationPropertiesBindingSource.DataSource = typeof(RallaLia.PKM.Framework.DataTransport.ConfigurationProperties);
			// 
			// SelectConfigurationDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_CancelButton;
			this.Controls.Add(this.m_ConfigurationsGrid);
			this.Controls.Add(this.m_CancelButton);
			this.Controls.Add(this.m_OKButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "SelectConfigurationDialog";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this.m_ConfigurationsGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_ConfigurationPropertiesBindingSource)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
