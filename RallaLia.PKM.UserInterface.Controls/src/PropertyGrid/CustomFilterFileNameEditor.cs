using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace RallaLia.PKM.UserInterface.PropertyGrid
{
	/// <summary>
	/// A file name editor whose open-file dialog takes its filter and title from the property's
	/// FileDialogFilter attribute.
	/// </summary>
	public class CustomFilterFileNameEditor : FileNameEditor
	{
		private FileDialogFilterAttribute m_Filter;

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context != null && context.PropertyDescriptor != null)
				m_Filter = context.PropertyDescriptor.Attributes[typeof(FileDialogFilterAttribute)] as FileDialogFilterAttribute;
			// Mono's FileNameEditor throws from EditValue and InitializeDialog (not implemented), so
			// the dialog is shown here as .NET's FileNameEditor shows it.
			using (OpenFileDialog openFileDialog = new OpenFileDialog())
			{
				InitializeDialog(openFileDialog);
				if (value is string)
					openFileDialog.FileName = (string)value;
				if (openFileDialog.ShowDialog() == DialogResult.OK)
					value = openFileDialog.FileName;
			}
			return value;
		}

		protected override void InitializeDialog(OpenFileDialog openFileDialog)
		{
			if (m_Filter == null)
				return;
			openFileDialog.Filter = m_Filter.Filter;
			openFileDialog.Title = m_Filter.Title;
		}
	}
}
