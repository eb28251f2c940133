using System;
using System.Globalization;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.FileManagement
{
	/// <summary>
	/// Summary description for RecentFileItem.
	/// </summary>
	public class RecentFileItem
	{
		#region private members
		
		private string m_ConfigurationName = string.Empty;
		// Complete configuration file path where the source .3do file is located.
		private string m_SourceModelFilePath = string.Empty;
		// Title/Description of the current configuration.
		private string m_ConfigurationDescription = string.Empty;
		// Last modification time for the current configuration.
		private DateTime m_LastModifiedTime;

		#endregion private members

		#region public methods

		public string ConfigurationName
		{
			get {return m_ConfigurationName;}
		}

		public string SourceModelFilePath
		{
			get {return m_SourceModelFilePath;}
		}

		public string ConfigurationDescription
		{
			get {return m_ConfigurationDescription;}
		}

		public DateTime LastModifiedTime
		{
			get {return m_LastModifiedTime;}
		}

		/// <summary>
		/// The name, path and time must be non-empty. The description may be empty but not null.
		/// </summary>
		public RecentFileItem(string configurationName, string sourceModelFilePath, 
			                  string configurationDescription, string lastModifiedTime)
		{
			Precondition.Check(configurationName != null && configurationName != string.Empty, 
				"RecentFileItem Constructor: configurationName not valid.");
			Precondition.Check(sourceModelFilePath != null && sourceModelFilePath != string.Empty, 
				"RecentFileItem Constructor: sourceModelFilepath not valid.");
			Precondition.Check(configurationDescription != null, 
				"RecentFileItem Constructor: configurationDescription not valid.");
			Precondition.Check(lastModifiedTime != null && lastModifiedTime != string.Empty, 
				"RecentFileItem Constrcutor: lastModifiedTime not valid.");

			m_ConfigurationName = configurationName;
			m_SourceModelFilePath = sourceModelFilePath;
			m_ConfigurationDescription = configurationDescription;

			// Convert the string to DateTime format, by using the constructor we will
			// use invariant culture and set the date time format.
			CultureInfo cultureInfo = new CultureInfo(string.Empty, true);
			// The empty culture name gives the invariant culture. Only the short date pattern is
			// overridden, so the day is read before the month.
			DateTimeFormatInfo dateTimeFormat = new DateTimeFormatInfo();
			dateTimeFormat.ShortDatePattern = "dd/MM/yyyy";
			cultureInfo.DateTimeFormat = dateTimeFormat;
			// An unparseable string throws here, after the other fields are already set.
			m_LastModifiedTime = DateTime.Parse(lastModifiedTime,cultureInfo);

		}
		#endregion public methods
	}
}
