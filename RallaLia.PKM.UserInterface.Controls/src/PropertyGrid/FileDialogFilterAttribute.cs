using System;

namespace RallaLia.PKM.UserInterface.PropertyGrid
{
	/// <summary>
	/// The filter and title of the open-file dialog that CustomFilterFileNameEditor shows for the
	/// property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class FileDialogFilterAttribute : Attribute
	{
		private readonly string m_Filter;
		private readonly string m_Title;

		/// <param name="filter">A file dialog filter, e.g. "Text (*.txt)|*.txt".</param>
		/// <param name="title">The dialog's title.</param>
		public FileDialogFilterAttribute(string filter, string title)
		{
			m_Filter = filter;
			m_Title = title;
		}

		public string Filter
		{
			get { return m_Filter; }
		}

		public string Title
		{
			get { return m_Title; }
		}
	}
}
