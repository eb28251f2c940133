/*
 * Supplies two property-grid helpers: a modal open-file editor for a file name property, and a
 * string converter whose drop-down lists the configurations of the Mobilizer being edited.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace RallaLia.PKM.Mobilizer
{
	/// <summary>
	/// Property-grid editor of Filename: picks a knowledge object file.
	/// </summary>
	public class PathEditor : UITypeEditor
	{
		private const string FileFilter = "Knowledge Objects (*.3ko)|*.3ko|All files (*.*)|*.*";

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = FileFilter;
				// A null or non-string value opens the dialog with no file name.
				dialog.FileName = value as string ?? string.Empty;
				// Cancelling returns the incoming value, so the property keeps what it had.
				return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : value;
			}
		}
	}

	/// <summary>
	/// Property-grid converter of CurrentConfiguration: offers the configurations of the file.
	/// </summary>
	public class ConfigConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// With no context, an instance that is not a Mobilizer, or no configurations, the
			// drop-down gets an empty list rather than null.
			Mobilizer mobilizer = context == null ? null : context.Instance as Mobilizer;
			if (mobilizer == null || mobilizer.Configurations == null)
			{
				return new StandardValuesCollection(new string[0]);
			}
			return new StandardValuesCollection(mobilizer.Configurations);
		}
	}
}
