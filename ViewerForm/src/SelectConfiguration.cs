/*
 * Lets the user pick one configuration name from those a Mobilizer reports, and exposes the choice
 * through SelectedConfiguration. When exactly one configuration exists, ShowDialog returns OK
 * without opening a window. Otherwise it builds the controls, fills the list and shows the form
 * modally. Selecting a list entry records the choice and enables OK.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using RallaLia.PKM.Mobilizer;

namespace ViewerForm
{
	internal class SelectConfiguration : Form
	{
		/// <summary>
		/// Stays null when no Mobilizer was passed, and then the dialog shows an empty list.
		/// </summary>
		private ArrayList m_AvailableConfigurations;
		private string m_SelectedConfiguration;

		public string SelectedConfiguration
		{
			get
			{
				return m_SelectedConfiguration;
			}
		}

		public SelectConfiguration(Mobilizer mobilizer)
		{
			if (mobilizer != null)
				m_AvailableConfigurations = mobilizer.Configurations;
		}

		/// <summary>
		/// Because this is declared with new, only calls through a SelectConfiguration reference
		/// take the single-configuration shortcut.
		/// </summary>
		public new DialogResult ShowDialog()
		{
			if (m_AvailableConfigurations != null && m_AvailableConfigurations.Count == 1)
			{
				m_SelectedConfiguration = m_AvailableConfigurations[0] as string;
				return DialogResult.OK;
			}

			InitializeDialog();
			return base.ShowDialog();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
				m_AvailableConfigurations = null;
			}
			base.Dispose(disposing);
		}

		#region Designer generated code

		private System.Windows.Forms.ComboBox m_ComboBoxConfigurations;
		private System.Windows.Forms.Button m_ButtonOK;
		private System.Windows.Forms.Button m_ButtonCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_ComboBoxConfigurations = new System.Windows.Forms.ComboBox();
			this.m_ButtonOK = new System.Windows.Forms.Button();
			this.m_ButtonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_Configurations
			// 
			this.m_ComboBoxConfigurations.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_ComboBoxConfigurations.Location = new System.Drawing.Point(32, 32);
			this.m_ComboBoxConfigurations.Name = "m_Configurations";
			this.m_ComboBoxConfigurations.Size = new System.Drawing.Size(224, 21);
			this.m_ComboBoxConfigurations.TabIndex = 0;
			this.m_ComboBoxConfigurations.SelectedIndexChanged += new System.EventHandler(this.ConfigurationsSelectedIndexChanged);
			// 
			// buttonOK
			// 
			this.m_ButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_ButtonOK.Location = new System.Drawing.Point(64, 80);
			this.m_ButtonOK.Name = "buttonOK";
			this.m_ButtonOK.TabIndex = 1;
			this.m_ButtonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.m_ButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_ButtonCancel.Location = new System.Drawing.Point(144, 80);
			this.m_ButtonCancel.Name = "buttonCancel";
			this.m_ButtonCancel.TabIndex = 2;
			this.m_ButtonCancel.Text = "Cancel";
			// 
			// SelectConfiguration
			// 
			this.AcceptButton = this.m_ButtonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_ButtonCancel;
			this.ClientSize = new System.Drawing.Size(288, 118);
			this.Controls.Add(this.m_ButtonCancel);
			this.Controls.Add(this.m_ButtonOK);
			this.Controls.Add(this.m_ComboBoxConfigurations);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectConfiguration";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Configuration";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Controls are created here rather than in the constructor, so the shortcut path never
		/// builds them. Setting SelectedIndex to 0 raises SelectedIndexChanged, which enables OK
		/// and stores the first name. With no configurations, OK stays disabled.
		/// </summary>
		private void InitializeDialog()
		{
			InitializeComponent();

			m_ButtonOK.Enabled = false;

			m_ComboBoxConfigurations.Items.Clear();
			if (m_AvailableConfigurations != null && m_AvailableConfigurations.Count > 0)
			{
				foreach (string configuration in m_AvailableConfigurations)
				{
					m_ComboBoxConfigurations.Items.Add(configuration);
				}
				m_ComboBoxConfigurations.SelectedIndex = 0;
			}
		}

		private void ConfigurationsSelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_ButtonOK.Enabled = (m_ComboBoxConfigurations.SelectedIndex > -1);

			m_SelectedConfiguration = m_ComboBoxConfigurations.SelectedItem as string;
		}
	}
}
