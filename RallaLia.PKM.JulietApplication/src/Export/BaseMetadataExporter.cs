/*
 * Gives metadata exporters a shared way to read and write XML data files through a FileFinder,
 * tagged with a data reference type string. Derived classes pass that type to the protected
 * constructor, load a document with LoadXml, change it, and write it back to the same path with
 * SaveXml. Two fixed version strings are exposed to the assembly through static properties.
 */
using System.IO;
using System.Xml;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.FileManagement;

namespace RallaLia.PKM.JulietApplication.Export
{
    /// <summary>
	/// Exports metadata files.
	/// </summary>
	public class BaseMetadataExporter
	{
		#region Attributes
		#region m_DataReferenceType
		/// <summary>
		/// Stays empty when a derived class uses the parameterless constructor.
		/// </summary>
		private string m_DataReferenceType = string.Empty;
		#endregion
		#endregion

		#region Constructors
		/// <summary>
		/// Defalut Constructor.
		/// </summary>
		protected BaseMetadataExporter()
		{
		}

		/// <summary>
		/// The type must be non-null and non-empty.
		/// </summary>
		protected BaseMetadataExporter(string dataReferenceType)
		{
            Precondition.ArgumentNotNull(dataReferenceType, "dataReferenceType");
            Precondition.ArgumentNotEmpty(dataReferenceType, "dataReferenceType");

            m_DataReferenceType = dataReferenceType;
		}
		#endregion

		#region Public Properties
		public string DataReferenceType
		{
			get { return m_DataReferenceType; }
		}

		static readonly private string SpOneVersionNumberString = "1.1";
		
		static internal string SpOneVersionNumber
		{
			get 
			{
				return SpOneVersionNumberString;
			}
		}

        static readonly private string ThreePointOneVersionNumberString = "2.1";
		
		static internal string ThreePointOneVersionNumber
		{
			get 
			{
				return ThreePointOneVersionNumberString;
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Opens dataRefPath through the FileFinder and parses the whole stream into a new
		/// XmlDocument; malformed XML throws from Load, and the using block disposes the stream
		/// either way.
		/// </summary>
		protected XmlDocument LoadXml(RallaLia.PKM.Framework.FileManagement.FileFinder fileFinder, string dataRefPath)
		{
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(dataRefPath, "dataRefPath");
            Precondition.ArgumentNotEmpty(dataRefPath, "dataRefPath");

			XmlDocument xmlDoc = new XmlDocument();
			int length = 0;
            using (Stream stream = fileFinder.GetStream(dataRefPath, ref length))
            {
                xmlDoc.Load(stream);
                stream.Close();
            }
			return xmlDoc;
		}

		/// <summary>
		/// Serializes the document into an in-memory stream and hands it to FileFinder.SaveStream
		/// for dataRefPath. The stream is disposed as soon as SaveStream returns, so SaveStream
		/// must have finished with it by then.
		/// </summary>
		protected void SaveXml(XmlDocument xmlDoc, FileFinder fileFinder, string dataRefPath)
		{
            Precondition.ArgumentNotNull(xmlDoc, "xmlDoc");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(dataRefPath, "dataRefPath");
            Precondition.ArgumentNotEmpty(dataRefPath, "dataRefPath");

            using (Stream stream = new MemoryStream())
            {
                xmlDoc.Save(stream);
                fileFinder.SaveStream(dataRefPath, stream);
            }
		}
		#endregion
	}
}
