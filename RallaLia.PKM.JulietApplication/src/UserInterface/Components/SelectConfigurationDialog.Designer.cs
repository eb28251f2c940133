namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
	partial class SelectConfigurationDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button m_OKButton;
		private System.Windows.Forms.Button m_CancelButton;
		private System.Windows.Forms.DataGridView m_ConfigurationsGrid;
		private System.Windows.Forms.BindingSource m_ConfigurationPropertiesBindingSource;
	}
}
