using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.XML;


namespace RallaLia.PKM.Framework.DataTransport
{

	/// <summary>
	/// This class offers the SDK users ability to get information about configurations in a knowledge object.
	/// a <see cref="System.Xml.XPath.XPathDocument" /> reference is knowledge object specific data encapsulated
	/// by the current configuration.
	/// </summary>
	/// <remarks>
	/// A References represent the core data in a configuration.  A configuration definition (metadata)
	/// contains a <see cref="DataReferenceType"/>, which is a script or constant value that identifies
	/// the external type of the references. The references themselves are stored as data in the configuration
	/// and may or may not be editable via the knowledge object editor. References are typed via a schema.
	/// That is, when a reference is stored, its data is validated against a schema identified by the
	/// reference type definition. During retrieval, the stored data is transformed and/or validated and then returned.
	/// This object model supports read-only retrieval (<see cref="RetrieveReadOnlyMetadata"/> and
	/// writable retrieval (<see cref="MetadataTranslator.RetrieveWritableMetadata"/>.
	/// Read-only retrieval performs XML transform and validation as called out in the DataReferenceType.
	/// With writable retrieval, no transform or validation occurs.
	/// </remarks>
	public class MetadataTranslator
	{
		// Xml element names
		private static readonly string Metadata = "metadata";
		private static readonly string Version = "version";

		private static readonly string NameSearchPath = "//*[local-name()='{0}']";

		/// <summary>
		/// Inner files with this extension are opened as compressed. Any other extension is read as
		/// plain XML.
		/// </summary>
		private static readonly string ZmdExtension = ".zmd";
		private static readonly string XmlExtension = ".xml";

		/// <summary>
		/// Private so the class cannot be instantiated; every member is static.
		/// </summary>
		private MetadataTranslator()
   {
   }
   /// <summary>
   /// Retrieves a document's metadata for read only purposes and returns it as an XPathDocument.
	/// </summary>
	/// <param name="threeKOPath">The path to the 3KO that we are working with.</param>
	/// <param name="configurationID">The ID of the configuration that we want to work with.</param>
	/// <param name="xmlFile">The data reference file inside the 3KO, or null to look it up by configuration.</param>
	/// <param name="dataProperties">The properties of the data reference that dictate the transformation.</param>
	/// <returns>An XPathDocument containing the references.</returns>
	/// <seealso cref="XPathDocument"/>
   private static XPathDocument GetMetadataDocument(string threeKOPath, Guid configurationID, string xmlFile, DataReferenceProperties dataProperties)
   {
		Precondition.ArgumentNotNull(threeKOPath, "threeKOPath");
		Precondition.ArgumentNotEmpty(threeKOPath, "threeKOPath");
		// Null means the file is looked up from the configuration. An empty string is rejected
		// here, so an empty value can only come from the lookup below.
		Precondition.Argument(xmlFile == null || (xmlFile != null && !xmlFile.Equals(string.Empty)), "Argument xmlFile cannot be empty.");
		Precondition.ArgumentNotNull(dataProperties, "dataProperties");

		if (xmlFile == null)
		{
			// The lookup needs a real configuration. Guid.Empty is only valid when the caller
			// names the file directly.
			Invariant.Check(configurationID != Guid.Empty, "configurationID must be specified");
			xmlFile = ConfigurationsManager.GetDataReferencePath(threeKOPath, configurationID, dataProperties);
		}

		Invariant.ObjectNotNull(xmlFile, "xmlFile");

		// An empty path from the lookup means the configuration has no data reference. Callers get
		// null instead of an exception.
		if (xmlFile == string.Empty)
		{
			return null;
		}

		ZipFile archive = new ZipFile(threeKOPath);
		// Compression is decided by extension alone. For example, "refs.zmd" is inflated and
		// "refs.xml" is read as is.
		bool isCompressed = Path.GetExtension(xmlFile) == ZmdExtension;

		using (Stream configurationDocumentStream = archive.OpenInnerFile(xmlFile, isCompressed))
		{
			// The document is fully built before the using block disposes the stream, so returning
			// from inside the block is fine.
			return GetMetadataDocument(configurationDocumentStream, dataProperties);
		}
   }

	private static XPathDocument GetMetadataDocument(Stream metadataStream, DataReferenceProperties referenceProperties)
	{
		Precondition.ArgumentNotNull(metadataStream, "metadataStream");
		Precondition.ArgumentNotNull(referenceProperties, "referenceProperties");

		XPathDocument result;

		// Without stylesheets the raw stream is parsed with no transform and no schema check.
		if (referenceProperties.HasStylesheetsAvailable)
		{
			// The source is loaded into an XPathDocument first because the transform needs a
			// navigable input, not a forward-only stream.
			using (Stream transformedStream = TransformAndValidate(new XPathDocument(metadataStream), referenceProperties))
			{
				result = new XPathDocument(transformedStream);
			}
		}
		else
		{
			result = new XPathDocument(metadataStream);
		}

		return result;
	}

	private static XPathDocument GetMetadataDocument(XPathDocument inputDocument, DataReferenceProperties referenceProperties)
	{
		Precondition.ArgumentNotNull(inputDocument, "inputDocument");
		Precondition.ArgumentNotNull(referenceProperties, "referenceProperties");

		// The input document is returned unchanged when there is nothing to apply.
		XPathDocument result = inputDocument;

		if (referenceProperties.HasStylesheetsAvailable)
		{
			using (Stream transformedStream = TransformAndValidate(inputDocument, referenceProperties))
			{
				result = new XPathDocument(transformedStream);
			}
		}

		return result;
	}

	/// <summary>
   /// Retrieves a document's metadata and returns it as an XmlDocument.
   /// </summary>
	/// <param name="threeKOPath">The path to the three KO.</param>
	/// <param name="configurationID">The configuration to retrieve</param>
	/// <param name="xmlFile">The data reference file inside the 3KO, or null to look it up by configuration.</param>
	/// <param name="dataReferenceType">Indicates the type of reference data stored in the given configuration.</param>
	/// <param name="version">The version of the schema we will use.</param>
	/// <param name="schemaLocations">Display names of schemas that need to be embedded in the assembly by the caller.</param>
	/// <param name="transformCollection">A collection of XSLT stylesheets in the order for application.</param>
	/// <param name="xslArgumentsCollection">Stylesheet argument collection or null.</param>
	/// <returns>An XmlDocument containing requested metadata as found in the given configuration file.</returns>
	internal static XmlDocument RetrieveWritableMetadata(string threeKOPath, Guid configurationID, string xmlFile, string dataReferenceType,
																						   Version version, StringCollection schemaLocations,
																						   ArrayList transformCollection, ArrayList xslArgumentsCollection)
   {
		Precondition.ArgumentNotNull(threeKOPath, "threeKOPath");
		Precondition.ArgumentNotEmpty(threeKOPath, "threeKOPath");
		Precondition.ArgumentNotNull(dataReferenceType, "dataReferenceType");
		Precondition.ArgumentNotEmpty(dataReferenceType, "dataReferenceType");
		Precondition.ArgumentNotNull(schemaLocations, "schemaLocations");
		Precondition.ArgumentNotNull(transformCollection, "transformCollection");
		// Arguments are matched to stylesheets by index, so the two lists must line up one for one
		// when arguments are given.
		Precondition.Argument((xslArgumentsCollection == null || xslArgumentsCollection.Count == transformCollection.Count), "xsl arguments count is not the same as the stylesheet count.");

		// Schemas are read from the assembly that called this method. The names in schemaLocations
		// must match that assembly's manifest resource names exactly.
		Assembly schemaAssembly = Assembly.GetCallingAssembly();

		XmlSchemaSet schemas = new XmlSchemaSet();
		foreach(string sl in schemaLocations)
		{
			XmlSchema newSchema = XmlSchema.Read(schemaAssembly.GetManifestResourceStream(sl), null);
			schemas.Add(newSchema);
		}

		// Prepare container.
		DataReferenceProperties dataProperties = new DataReferenceProperties(
																		dataReferenceType, schemas,
																		new ValidationEventHandler(SchemaValidationEventHandler),
																		transformCollection, xslArgumentsCollection, version);

		if (xmlFile == null)
		{
			// Only needed when no file was named; the configuration ID drives the path lookup.
			Invariant.Check(configurationID != Guid.Empty, "empty configuration ID");
			xmlFile = ConfigurationsManager.GetDataReferencePath(threeKOPath, configurationID, dataProperties);
		}

		Invariant.ObjectNotNull(xmlFile, "xmlFile");

		// The writable path reads through ReadDataReference, which returns an empty document
		// rather than throwing when reading fails.
		return ReadDataReference(threeKOPath, xmlFile, dataProperties);
   }

	internal static XmlDocument RetrieveWritableMetadata(FileFinder fileFinder, Guid configurationID, string xmlFile, string dataReferenceType,
																						   Version version, StringCollection schemaLocations,
																						   ArrayList transformCollection, ArrayList xslArgumentsCollection)
	{
		Precondition.ArgumentNotNull(fileFinder, "fileFinder");
		Precondition.ArgumentNotNull(dataReferenceType, "dataReferenceType");
		Precondition.ArgumentNotEmpty(dataReferenceType, "dataReferenceType");
		Precondition.ArgumentNotNull(schemaLocations, "schemaLocations");
		Precondition.ArgumentNotNull(transformCollection, "transformCollection");
		Precondition.Argument((xslArgumentsCollection == null || xslArgumentsCollection.Count == transformCollection.Count), "xsl arguments count is not the same as the stylesheet count.");

		// Same rule as the path-based overload: the caller's own assembly must embed the schemas.
		Assembly schemaAssembly = Assembly.GetCallingAssembly();

		XmlSchemaSet schemas = new XmlSchemaSet();
		foreach (string sl in schemaLocations)
		{
			XmlSchema newSchema = XmlSchema.Read(schemaAssembly.GetManifestResourceStream(sl), null);
			schemas.Add(newSchema);
		}

		// Prepare container.
		DataReferenceProperties dataProperties = new DataReferenceProperties(
																		dataReferenceType, schemas,
																		new ValidationEventHandler(SchemaValidationEventHandler),
																		transformCollection, xslArgumentsCollection, version);

		if (xmlFile == null)
		{
			Invariant.Check(configurationID != Guid.Empty, "empty configuration ID");
			// This overload resolves the path through the FileFinder instead of opening the
			// archive by path.
			xmlFile = ConfigurationsManager.GetDataReferencePath(fileFinder, configurationID, dataProperties);
		}

		Invariant.ObjectNotNull(xmlFile, "xmlFile");
		
		return ReadDataReference(fileFinder, xmlFile, dataProperties);
	}


  /// <summary>
  /// Loads the Data Reference into a <see cref="System.Xml.XPath.XPathDocument"/>.
  /// </summary>
  /// <returns>An <see cref="System.Xml.XPath.XPathDocument"/></returns>
  /// <remarks>
  /// Checks to see if the Data Reference XML needs to be validated and contains stylesheets. If so
  /// the Data Reference XML will be validated accorting to the Schemas and then transformed.
  /// The method will return an <see cref="System.Xml.XPath.XPathDocument"/>.
  /// </remarks>
   public static XPathDocument LoadDataReference(string threeKOPath, string xmlFile, DataReferenceProperties referenceProperties)
   {
      ZipFile archive = new ZipFile(threeKOPath);

      Stream inputStream = archive.OpenInnerFile(xmlFile, Path.GetExtension(xmlFile).Equals(ZmdExtension));

      return GetMetadataDocument(inputStream, referenceProperties);
   }

  /// <summary>
  /// Reads the Data Reference form disk into a <see cref="System.Xml.XmlDocument"/>.
  /// </summary>
  /// <returns>An <see cref="System.Xml.XmlDocument"/></returns>
  /// <remarks>
  /// Checks to see if the Data Reference XML needs to be validated and contains stylesheets. If so
  /// the Data Reference XML will be validated accorting to the Schemas and then transformed.
  /// The method will return an <see cref="System.Xml.XmlDocument"/>; an empty document if reading fails.
  /// </remarks>
   public static XmlDocument ReadDataReference(string threeKOPath, string xmlFile, DataReferenceProperties referenceProperties)
   {
      XmlDocument document = new XmlDocument();

      try
      {
         ZipFile archive = new ZipFile(threeKOPath);

         // Assume default configuration file was included in KO.
         using (Stream inputStream = archive.OpenInnerFile(xmlFile))
         {
            XmlReader reader = XmlReader.Create(inputStream);

            if (referenceProperties.HasStylesheetsAvailable)
            {
               using (Stream transformedStream = TransformAndValidate(new XPathDocument(reader), referenceProperties))
               {
                  document.Load(transformedStream);
               }
            }
            else
            {
               document.Load(reader);
            }
         }
      }
      catch (System.Exception)
      {
      }
      finally
      {
         // initialize the document
         if (document == null)
         {
            document = new XmlDocument();
         }
      }

      return document;
   }

	public static XmlDocument ReadDataReference(FileFinder fileFinder, string xmlFile, DataReferenceProperties referenceProperties)
	{
		XmlDocument document = new XmlDocument();

		try
		{
			int fileLength = 0;
			// The length is filled in by GetStream but is not used after the call.
			using (Stream inputStream = fileFinder.GetStream(xmlFile, ref fileLength))
			{
				XmlReader reader = XmlReader.Create(inputStream);

				// With stylesheets, the result is the output of the whole chain. Without them, the
				// file is loaded as stored.
				if (referenceProperties.HasStylesheetsAvailable)
				{
					using (Stream transformedStream = TransformAndValidate(new XPathDocument(reader), referenceProperties))
					{
						document.Load(transformedStream);
					}
				}
				else
				{
					document.Load(reader);
				}
			}
		}
		catch (System.Exception)
		{
		}
		finally
		{
			// initialize the document
			if (document == null)
			{
				document = new XmlDocument();
			}
		}

		return document;
	}

   /// <summary>
   /// Retrieves metadata from the given configuration for read-only purposes.  The metadata is
   /// transformed with the given stylesheets before the method returns it.
	/// </summary>
	/// <param name="threeKOPath">The path to the three KO.</param>
	/// <param name="configurationID">The configuration to retrieve</param>
	/// <param name="dataReferenceType">Indicates the type of reference data stored in the given configuration.</param>
	/// <param name="version">The version of the schema we will use.</param>
	/// <param name="schemaAssembly">The assembly that holds the embedded schemas, or null for the calling assembly.</param>
	/// <param name="schemaLocations">Display names of schemas that need to be embedded in the assembly by the caller.</param>
	/// <param name="transformCollection">A collection of XSLT stylesheets in the order for application.</param>
	/// <param name="xslArgumentsCollection">Stylesheet argument collection or null.</param>
	/// <returns>An XPathDocument</returns>
	public static XPathDocument RetrieveReadOnlyMetadata(string threeKOPath, Guid configurationID, string dataReferenceType,
																									 Version version, Assembly schemaAssembly, StringCollection schemaLocations,
																									 ArrayList transformCollection, ArrayList xslArgumentsCollection)
		{
				 // The calling assembly is captured here. When schemaAssembly is null, the assembly
				 // used is whichever one called this method.
				 DataReferenceProperties dataProperties = PrepareDataReferenceProperties(dataReferenceType, version, schemaAssembly != null ? schemaAssembly : Assembly.GetCallingAssembly(),
                                                                                 schemaLocations,
                                                                                 transformCollection, xslArgumentsCollection);
				 // Guid.Empty is never passed here, so the file is always found by configuration
				 // ID.
				 return GetMetadataDocument(threeKOPath, configurationID, null, dataProperties);
		}

	public static XPathDocument RetrieveReadOnlyMetadata(string threeKOPath, string xmlFile, string dataReferenceType,
																								Version version, Assembly schemaAssembly, StringCollection schemaLocations,
																								ArrayList transformCollection, ArrayList xslArgumentsCollection)
	{
		DataReferenceProperties dataProperties = PrepareDataReferenceProperties(dataReferenceType, version, schemaAssembly != null ? schemaAssembly : Assembly.GetCallingAssembly(),
                                                                                 schemaLocations,
																																								 transformCollection, xslArgumentsCollection);
		// Guid.Empty is passed deliberately. A non-null xmlFile skips the configuration lookup, so
		// the ID is never checked.
		return GetMetadataDocument(threeKOPath, Guid.Empty, xmlFile, dataProperties);
	}

	public static XPathDocument RetrieveReadOnlyMetadata(Stream metadataStream, string dataReferenceType,
                                                    Version version, Assembly schemaAssembly, StringCollection schemaLocations,
                                                    ArrayList transformCollection, ArrayList xslArgumentsCollection)
	{
		// Prepare data reference.
		DataReferenceProperties dataProperties = PrepareDataReferenceProperties(dataReferenceType, version, schemaAssembly != null ? schemaAssembly : Assembly.GetCallingAssembly(),
                                                                                 schemaLocations,
                                                                                 transformCollection, xslArgumentsCollection);

		// The stream is neither rewound nor disposed here; the caller owns it and must position it
		// at the start of the XML.
		return GetMetadataDocument(metadataStream, dataProperties);
	}

	public static XPathDocument RetrieveReadOnlyMetadata(XPathDocument inputDocument,
                                                            string dataReferenceType,
                                                            Version version, Assembly schemaAssembly, StringCollection schemaLocations,
                                                            ArrayList transformCollection, ArrayList xslArgumentsCollection)
   {
      // Prepare data reference.
      DataReferenceProperties dataProperties = PrepareDataReferenceProperties(dataReferenceType, version, schemaAssembly != null ? schemaAssembly : Assembly.GetCallingAssembly(),
                                                                              schemaLocations,
                                                                              transformCollection, xslArgumentsCollection);

      // When no stylesheets are given, the same instance that was passed in is returned.
      return GetMetadataDocument(inputDocument, dataProperties);
   }

	private static DataReferenceProperties PrepareDataReferenceProperties(string dataReferenceType, Version version, Assembly schemaAssembly,
                                                                           StringCollection schemaLocations,
                                                                           ArrayList transformCollection, ArrayList xslArgumentsCollection)
	{
		Precondition.ArgumentNotNull(dataReferenceType, "dataReferenceType");
		// Version is required here, unlike the writable overloads, which pass it through
		// unchecked.
		Precondition.ArgumentNotNull(version, "version");
		Precondition.ArgumentNotNull(schemaLocations, "schemaLocations");
		Precondition.ArgumentNotNull(transformCollection, "transformCollection");
		Precondition.Argument((xslArgumentsCollection == null || xslArgumentsCollection.Count == transformCollection.Count), "xsl arguments count is not the same as the stylesheet count.");

		// A null schemaAssembly falls back to the assembly that called this helper.
		Assembly assemblyToUse = schemaAssembly != null ? schemaAssembly : Assembly.GetCallingAssembly();

		XmlSchemaSet schemas = new XmlSchemaSet();
		foreach(string sl in schemaLocations)
		{
			XmlSchema newSchema = XmlSchema.Read(assemblyToUse.GetManifestResourceStream(sl), null);
			// A resource name that matches nothing stops here through the invariant instead of
			// failing later during validation.
			Invariant.ObjectNotNull(newSchema, "schema");
			schemas.Add(newSchema);
		}

		// Prepare container.
		DataReferenceProperties dataProperties = new DataReferenceProperties(
																		dataReferenceType, schemas,
																		new ValidationEventHandler(SchemaValidationEventHandler),
																		transformCollection, xslArgumentsCollection, version);
		return dataProperties;
	}

	/// <summary>
	/// Updates a metadata file from 3ko.
	/// </summary>
	/// <param name="configurationProperties">The configuration that has data reference that needs to be updated.</param>
	/// <param name="dataReferenceType">Indicates the type of reference data stored in the given configuration.</param>
	/// <param name="schemaLocations">A string collection of schemas that need to be embedded in the assembly by the caller.</param>
	/// <param name="transformCollection">A collection of XSLT stylesheets in the order for application.</param>
	/// <param name="xslArgumentsCollection">Stylesheet argument collection or null.</param>
	/// <param name="versionToUpdateTo">The version to which the data reference must be updated.</param>
	/// <param name="fileFinder">The FileFinder object to look files inside the 3ko</param>
	public static void UpdateMetadata(ConfigurationProperties configurationProperties, string dataReferenceType,
																						   StringCollection schemaLocations, ArrayList transformCollection,
																						   ArrayList xslArgumentsCollection, string versionToUpdateTo, FileFinder fileFinder)
	{
		Precondition.ArgumentNotNull(dataReferenceType, "dataReferenceType");
		Precondition.ArgumentNotEmpty(dataReferenceType, "dataReferenceType");
		Precondition.ArgumentNotNull(schemaLocations, "schemaLocations");
		Precondition.ArgumentNotNull(transformCollection, "transformCollection");
		Precondition.ArgumentNotNull(versionToUpdateTo, "versionToUpdateTo");
		Precondition.ArgumentNotEmpty(versionToUpdateTo, "versionToUpdateTo");
		Precondition.Argument((xslArgumentsCollection == null || xslArgumentsCollection.Count == transformCollection.Count),
		                      "xsl arguments count is not the same as the stylesheet count.");
		Precondition.ArgumentNotNull(fileFinder, "fileFinder");

		Assembly schemaAssembly = Assembly.GetCallingAssembly();

		XmlSchemaSet schemas = new XmlSchemaSet();
		foreach (string sl in schemaLocations)
		{
			XmlSchema newSchema = XmlSchema.Read(schemaAssembly.GetManifestResourceStream(sl), null);
			schemas.Add(newSchema);
		}

		// Prepare container.
		DataReferenceProperties dataProperties = new DataReferenceProperties(dataReferenceType, schemas,
		                                                                new ValidationEventHandler(
		                                                                	SchemaValidationEventHandler),
		                                                                transformCollection, xslArgumentsCollection,
		                                                                configurationProperties.Version);

		// The path is resolved first so that a configuration with no data reference (an empty
		// path) is left untouched.
		string xmlFile = ConfigurationsManager.GetDataReferencePath(fileFinder, configurationProperties.ID, dataProperties);

		if (xmlFile != string.Empty)
		{
			// The document is read at the configuration's current version. Any stylesheets
			// therefore run before the new version is stamped on.
			XmlDocument document = ReadDataReference(fileFinder, xmlFile, dataProperties);
			Invariant.Check(document.DocumentElement != null, "data reference could not be read");

			// Every element named "metadata" is stamped, at any depth and in any namespace.
			XmlNodeList nodeList = document.SelectNodes(string.Format(NameSearchPath, Metadata));

			foreach (XmlNode node in nodeList)
			{
				// Each matched element must already carry a version attribute. Otherwise the
				// indexer yields null and this line throws.
				node.Attributes[Version].Value = versionToUpdateTo;
			}

			// The result is always saved as .zmd. A loose .xml copy is removed first so that only
			// the new file remains under that name.
			if (xmlFile.EndsWith(XmlExtension) && fileFinder.FileExists(xmlFile))
			{
				//we need to delete the extracted file.
				fileFinder.Folder.Delete(xmlFile);
			}

			// For example, "data/refs.xml" becomes "data/refs.zmd". A path that is already .zmd is
			// unchanged.
			xmlFile = UpdateFileExtensionToZmd(xmlFile);

			using (MemoryStream outStream = new MemoryStream())
			{
				// After Save the stream position is at the end of the written bytes.
				document.Save(outStream);

				fileFinder.SaveStream(xmlFile, outStream);
			}
		}
	}

   public static string UpdateFileExtensionToZmd(string fileToUpdate)
	{
		Precondition.ArgumentNotNull(fileToUpdate, "file to update");
		Precondition.ArgumentNotEmpty(fileToUpdate, "file to update");
		// A path without an extension is rejected, so ChangeExtension always replaces one rather
		// than appending one.
		Precondition.Check(Path.HasExtension(fileToUpdate), "input file has no extensions.");

		return Path.ChangeExtension(fileToUpdate, ZmdExtension);
	}

   /// <summary>
   /// Triggers an XSLT transformation and validation on the given <paramref name="xmlInputDocument"/>. The method
   /// uses the StylesheetArguments in the <paramref name="referenceProperties"/> when they are present, and assumes that the
   /// <paramref name="xmlInputDocument"/> is already validated (if required).
   /// </summary>
   /// <param name="xmlInputDocument">The <see cref="XPathDocument"/> to transform.</param>
   /// <param name="referenceProperties">The properties of the reference that dictate the transformation.</param>
   /// <returns>The stream produced after the transformation(s).</returns>
   /// <exception cref="PreconditionViolationException">
   /// If <paramref name="xmlInputDocument"/> is null, <paramref name="referenceProperties"/> is null, or
   /// if there are not XSLT stylesheets to transform with.
   /// </exception>
   private static Stream TransformAndValidate(XPathDocument xmlInputDocument, DataReferenceProperties referenceProperties)
   {
      Precondition.ArgumentNotNull(xmlInputDocument, "xmlInputDocument");
      Precondition.ArgumentNotNull(referenceProperties, "referenceProperties");
      Precondition.Check(referenceProperties.HasStylesheetsAvailable,
                         "No stylesheets available for processing.");

      XslCompiledTransform translator = new XslCompiledTransform();

      // All passes share one temporary file stream. Each pass overwrites it with its output, and
      // the next pass reads from it.
      string fileName = TemporaryFile.CreateTempFile();
      Stream outputStream = new TemporaryFileStream(fileName, FileMode.Create);

		// iterate through the stylesheets and do the transformation
      for (int stylesheetIndex = 0; stylesheetIndex < referenceProperties.XslStylesheets.Count; stylesheetIndex++)
      {
         // Stylesheets are applied in list order, and each one sees the previous one's output. For
         // example, with three sheets: input → A → B → C.
         XPathDocument activeStylesheet = referenceProperties.XslStylesheets[stylesheetIndex] as XPathDocument;
			XsltArgumentList argList = null;
			if (referenceProperties.StylesheetArguments != null)
			{
				// Arguments are taken at the same index as the stylesheet, so a null entry means
				// that sheet runs without arguments.
				argList = referenceProperties.StylesheetArguments[stylesheetIndex] as XsltArgumentList;
			}

         // XsltSettings(true, true) enables the XSLT document() function and embedded script
         // blocks for every stylesheet.
         translator.Load(activeStylesheet, new XsltSettings(true, true), null);

         // On every pass after the first, the input is the previous output read back from the
         // shared stream.
         if (xmlInputDocument == null)
         {
            Invariant.ObjectNotNull(outputStream, "outputStream");

            XmlReaderSettings settings = new XmlReaderSettings();
            // CloseInput is false so that disposing or finishing the reader does not close the
            // stream that is about to be rewritten.
            settings.CloseInput = false;
            XmlReader reader = XmlReader.Create(outputStream, settings);

            // The previous output is loaded fully into memory before the stream is rewound and
            // overwritten.
            xmlInputDocument = new XPathDocument(reader);

            // This rewinds so the next transform writes over the old output from the start.
            outputStream.Position = 0;
         }
			SpecialXmlTextWriter writer = new SpecialXmlTextWriter(outputStream, System.Text.Encoding.UTF8);
			translator.Transform(xmlInputDocument, argList, writer);

         // Truncates the stream at the end of this pass. If an earlier pass wrote more bytes, its
         // trailing bytes would otherwise remain after the new output. For example, 900 bytes
         // overwritten by 600 would leave 300 stale bytes.
         outputStream.SetLength(outputStream.Position);
         // Rewound so that either the next pass or the caller reads from the beginning.
         outputStream.Position = 0;

         // Setting this to null signals the next iteration to read its input from outputStream.
         xmlInputDocument = null;
      }

      translator = null;
      GC.Collect();

		// The caller receives the stream positioned at 0 and is responsible for disposing it.
		return outputStream;
   }

   private static void SchemaValidationEventHandler(object sender, System.Xml.Schema.ValidationEventArgs validationEventArguments)
   {
      // Every validation event is turned into an exception, including warnings, so any schema
      // mismatch aborts the load.
      throw new XmlException(validationEventArguments.Message);
   }
	}
}
