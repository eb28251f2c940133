/*
 * Keeps a package's configurations list and its per-configuration XML files in step, reading and
 * writing them through a FileFinder or straight from a 3KO zip file path. Static readers resolve a
 * configuration id to a file path with an XPath query on the list. They then load that file and
 * validate it against an embedded schema. When the validator yields an empty document, they run an
 * embedded XSLT upgrade and validate again. Instance methods work on the list loaded in the
 * constructor: they add or delete configurations, add, find or remove data_reference entries and
 * change attributes, saving the edited XML back through the FileFinder each time. A shared
 * namespace manager, built lazily by the constructor and some static paths, binds the
 * configuration and configurationsList prefixes used in the queries, and save history records the
 * running product version in the list, newest first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Xsl;
using Mvp.Xml.Common.XPath;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.DataTransport;
using RallaLia.PKM.Framework.Resources;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.Framework.XML;
using RallaLia.PKM.Framework.XML.Schema;
using RallaLia.PKM.N3DServices;
#pragma warning disable 1591

namespace RallaLia.PKM.Framework.DataTransport
{
	/// <summary>
	/// Instance state is the FileFinder and the list document loaded through it; each instance
	/// method that edits the list writes the whole document back to storage afterwards.
	/// </summary>
	public class ConfigurationsManager
	{
		/// <summary>
		/// Package storage that all instance reads and writes go through; it is set once in the
		/// constructor after a null check.
		/// </summary>
		private readonly FileFinder m_FileFinder;

		private static readonly string XML_ELEMENT_SEPARATOR = "/";
		private static readonly string XML_PREFIX_SEPARATOR = ":";

		private const string DATA_REFERENCE = "data_reference";
		private static readonly string CONFIGURATIONS = "configurations";
		private static readonly string CONFIGURATION = "configuration";
		private static readonly string CONFIGURATIONS_LIST = "configurationsList";
		private static readonly string ID = "id";
		private static readonly string NAME = "name";
		private static readonly string PATH = "path";
		private static readonly string DESCRIPTION = "description";
		private static readonly string VERSION = "version";
		private static readonly string MODIFIED = "modified";
		private static readonly string TYPE = "type";
		/// <summary>
		/// Namespace URIs bound to the configuration and configurationsList prefixes in
		/// s_NamespaceManager; prefixed queries match only elements in these namespaces.
		/// </summary>
		private static readonly string CONFIGURATION_NAMESPACE_URI = "urn:rallalia:pkm:configuration";
		private static readonly string CONFIGURATIONLIST_NAMESPACE_URI = "urn:rallalia:pkm:configurationsList";
		private static readonly string CONFIGURATIONLIST_NAMESPACE_PREFIX = "configurationsList";
		internal static readonly string SchemaLocation = "RallaLia.PKM.Framework.Resources.Schemas.Configuration.configuration.xsd";
		internal static readonly string DataReferenceType = "configurations";
		private static readonly string Configurations10To11Transform = "RallaLia.PKM.Framework.Resources.Schemas.Configuration.configuration.xslt";
		/// <summary>
		/// Files whose version is below 1.1 get the 1.0-to-1.1 stylesheet in
		/// PrepareTransformCollections.
		/// </summary>
		private static readonly Version Version1_1 = new Version("1.1");

		public static readonly string CONFIGURATION_SCHEMA_LOCATION = "RallaLia.PKM.Framework.Resources.Schemas.Configuration.configuration.xsd";
		public static readonly string CONFIGURATION_TRANSFORM_STYLESHEET = "RallaLia.PKM.Framework.Resources.Schemas.Configuration.configuration.xslt";

		/// <summary>
		/// Start of the list lookup XPath; GetConfigurationFilePathPrivate appends the rest to
		/// select a configuration element by its id attribute.
		/// </summary>
		private static readonly string CONFIGURATIONLIST_XPATH_CHILD_STRING = "child::configurationsList:";

		/// <summary>
		/// Matches an element by local name anywhere in the document, whatever its namespace; {0}
		/// is the tag name.
		/// </summary>
		private static readonly string NamespaceLessTagSearchString = "//*[local-name()='{0}']";
		/// <summary>
		/// Matches a direct child by local name and text value, used to find a version entry
		/// already in the save history.
		/// </summary>
		private static readonly string ChildLocalNameAndValueMatchString = "child::*[local-name()='{0}' and .='{1}']";

		private static readonly string SaveHistoryTagName = "saveHistory";
		private static readonly string SaveHistoryVersionTagName = "version";
		private static readonly string SavingHistoryErrorMessage = "An error has occurred while saving this file’s history. " +
			"The latest history will not be saved";
		/// <summary>
		/// Selects the last configuration element anywhere in the list, ignoring namespace; new
		/// configuration and saveHistory elements are inserted right after it.
		/// </summary>
		private static readonly string LastConfigurationNodeSearchString = "//*[local-name()='configuration'][last()]";

		/// <summary>
		/// These are keys into the framework resources, not text themselves; message texts,
		/// templates and XPath search patterns are looked up by these names where they are used.
		/// </summary>
		private static readonly string ADD_REFERENCE_ERROR = "ADD_REFERENCE_ERROR";
		private static readonly string FIND_REFERENCE_ERROR = "FIND_REFERENCE_ERROR";
		private static readonly string DELETE_REFERENCE_ERROR = "DELETE_REFERENCE_ERROR";
		private static readonly string REFERENCE_ALREADY_EXIST = "REFERENCE_ALREADY_EXIST";

		private static readonly string CONFIGURATIONLIST_XML_TEMPLATE = "CONFIGURATIONLIST_XML_TEMPLATE";
		private static readonly string CONFIGURATION_XML_TEMPLATE = "CONFIGURATION_XML_TEMPLATE";
		private static readonly string DATA_REFERENCE_TYPE_SERACH_STRING = "DATA_REFERENCE_TYPE_SERACH_STRING";
		private static readonly string CONFIGURATION_SEARCH_STRING = "CONFIGURATION_SEARCH_STRING";

		private static readonly string ZmdExtension = ".zmd";
		/// <summary>
		/// Builds package-relative paths as folder\file.zmd, so an id and "callouts" give
		/// "&lt;id&gt;\callouts.zmd"; GetConfigurationFolderPath and DeleteConfiguration cut the
		/// folder part out at the first backslash.
		/// </summary>
		private static readonly string ConfigurationFormatString = "{0}\\{1}.zmd";

		/// <summary>
		/// In-memory configurations list; the constructor replaces this initial document with the
		/// loaded one, and instance methods edit it and then persist it.
		/// </summary>
		private readonly XmlDocument m_ConfigurationsListXML = new XmlDocument();

		/// <summary>
		/// Shared by all instances and static methods and null until first built; instance methods
		/// that use it without a null check rely on the constructor having created it.
		/// </summary>
		private static XmlNamespaceManager s_NamespaceManager;

		public ConfigurationsManager(FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");

			m_FileFinder = fileFinder;

			// When the loaded document has no child nodes at all, the resource template is loaded
			// instead, so later inserts have a root element to work with.
			m_ConfigurationsListXML = ConfigurationsListDataLoader.GetConfigurationListData(m_FileFinder);

			if (m_ConfigurationsListXML.ChildNodes.Count < 1)
			{
				m_ConfigurationsListXML.LoadXml(
					FrameworkResourceManager.GetString(CONFIGURATIONLIST_XML_TEMPLATE));
			}

			// Built on first construction and reused by later instances and by the static paths.
			if (s_NamespaceManager == null)
			{
				var name = new NameTable();
				s_NamespaceManager = new XmlNamespaceManager(name);
				s_NamespaceManager.AddNamespace(CONFIGURATION, CONFIGURATION_NAMESPACE_URI);
				s_NamespaceManager.AddNamespace(CONFIGURATIONS_LIST, CONFIGURATIONLIST_NAMESPACE_URI);
			}
		}

		/// <summary>
		/// Reads the list straight from a 3KO file path; returns an empty string when the id is not
		/// listed.
		/// </summary>
		public static string GetConfigurationFilePath(string threeKOFile, Guid configurationID)
		{
			var configurationListDocument = ConfigurationsListDataLoader.GetConfigurationListDataXPathDocument(threeKOFile);
		    return GetConfigurationFilePathPrivate(ref configurationID, configurationListDocument);
		}

		public static string GetConfigurationFilePath(FileFinder fileFinder, Guid configurationID)
		{
		    var configurationListDocument = ConfigurationsListDataLoader.GetConfigurationListDataXPathDocument(fileFinder);
		    return GetConfigurationFilePathPrivate(ref configurationID, configurationListDocument);
		}

	    /// <summary>
	    /// Returns the path attribute of the first configuration element whose id attribute
	    /// matches, or an empty string when the document is null or nothing matches. Concat turns
	    /// the Guid into its lowercase hyphenated text, and XPath string equality is
	    /// case-sensitive, so the id must be stored in the list in that form.
	    /// </summary>
	    private static string GetConfigurationFilePathPrivate(ref Guid configurationID, IXPathNavigable configurationListDocument)
	    {
	        var configurationFilePath = string.Empty;

	        if (configurationListDocument != null)
	        {
	            // Built here as well because this static path can run before any instance exists.
	            if (s_NamespaceManager == null)
	            {
	                var name = new NameTable();
	                s_NamespaceManager = new XmlNamespaceManager(name);
	                s_NamespaceManager.AddNamespace(CONFIGURATION, CONFIGURATION_NAMESPACE_URI);
	                s_NamespaceManager.AddNamespace(CONFIGURATIONS_LIST, CONFIGURATIONLIST_NAMESPACE_URI);
	            }

	            var nav = configurationListDocument.CreateNavigator();

	            // The XPath expression returns the file path for the input configurationID is of form:
	            // "child::configurationsList:configurations/configurationsList:configuration[@id="A07C97FF-DF62-42ca-9A95-E3CCA7409261"]"
	            var xpathExpression = string.Concat(CONFIGURATIONLIST_XPATH_CHILD_STRING,
	                CONFIGURATIONS, XML_ELEMENT_SEPARATOR, CONFIGURATIONLIST_NAMESPACE_PREFIX, XML_PREFIX_SEPARATOR,
	                CONFIGURATION, @"[@id=""", configurationID,
	                @"""]");

	            var nodes = XPathCache.Select(xpathExpression, nav, s_NamespaceManager);
	            if (nodes.MoveNext())
	            {
	                // GetAttribute returns an empty string for a missing attribute, so a match
	                // without a path looks the same to callers as no match.
	                configurationFilePath = nodes.Current.GetAttribute(PATH, "");
	            }
	        }
	        return configurationFilePath;
	    }

	    public static XmlDocument GetConfigurationData(string threeKOFile, Guid configurationID)
		{
			var path = GetConfigurationFilePath(threeKOFile, configurationID);
			var zipFile = new ZipFile(threeKOFile);
			// The entry is parsed inside the using block, so the returned document is complete
			// before the entry stream is disposed.
			using (var file = zipFile.OpenInnerFile(path, Path.GetExtension(path).Equals(ZmdExtension)))
			{
				return GetConfigurationData(file);
			}
		}

		public static XmlDocument GetConfigurationData(FileFinder fileFinder, Guid configurationID)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			Precondition.Check(configurationID != Guid.Empty, "Empty configurationID");

			var path = GetConfigurationFilePath(fileFinder, configurationID);

			var size = 0;
			// The FileFinder stream is copied into memory because the stream overload may rewind
			// to position 0 to run the transform, which needs a seekable stream.
			using (var stream = fileFinder.GetStream(path, ref size))
			using (var memoryStream = new MemoryStream())
			{
				StreamUtil.Copy(stream, memoryStream);
				memoryStream.Position = 0;
				return GetConfigurationData(memoryStream);
			}
		}

		/// <summary>
		/// Parses, validates and, if needed, upgrades one configuration file. The stream must be
		/// seekable and positioned at the start. When the first validation returns a document whose
		/// InnerXml is empty, the stream is rewound and read again as XSLT input, and the
		/// transformed output is validated against the same schema.
		/// </summary>
		public static XmlDocument GetConfigurationData(Stream configurationFileStream)
		{
			var currentAssembly = Assembly.GetExecutingAssembly();
			// The schema is an embedded resource; if that resource name does not exist,
			// GetManifestResourceStream returns null.
			var configurationSchema = XmlSchema.Read(
                currentAssembly.GetManifestResourceStream(CONFIGURATION_SCHEMA_LOCATION), null);

			var schemaSet = new XmlSchemaSet();
			schemaSet.Add(configurationSchema);

			//Validate the configuration file.
			var xmlDocument = XMLValidator.ValidateXML(configurationFileStream, schemaSet, SchemaValidationEventHandler);

			//Apply the transform if the configuration file did not validate.
			if (xmlDocument.InnerXml.Equals(string.Empty))
			{
				var transformStylesheetXPathDocument = new XPathDocument(
					currentAssembly.GetManifestResourceStream(CONFIGURATION_TRANSFORM_STYLESHEET));

				// Rewinds so the transform reads the file from its start rather than from where
				// validation left off.
				configurationFileStream.Position = 0;
				// External resolution is off and DTDs are ignored while the file is read as
				// transform input.
				var readerSettings = new XmlReaderSettings { XmlResolver = null, DtdProcessing = DtdProcessing.Ignore };
				var configurationFileXPath = new XPathDocument(XmlReader.Create(configurationFileStream, readerSettings));
				var transform = new XslCompiledTransform();
				// XsltSettings(true, true) enables the document() function and embedded script in
				// the stylesheet; no resolver is passed for its imports.
				transform.Load(transformStylesheetXPathDocument, new XsltSettings(true, true), null);

				using (var xmlStream = new MemoryStream())
				{
					var xmlTextWriter = new SpecialXmlTextWriter(xmlStream, Encoding.UTF8);

					//Apply the transformation
					transform.Transform(configurationFileXPath, null, xmlTextWriter);

					//Validate XML again.
					xmlStream.Position = 0;
					// This second result is what gets returned, whether or not it is empty.
					xmlDocument = XMLValidator.ValidateXML(xmlStream, schemaSet, SchemaValidationEventHandler);
				}
			}
			GC.Collect();
			// Only a null result fails here; an empty document still passes.
			Postcondition.Check(xmlDocument != null, "GetConfigurationListData must return valid XmlDocument.");

			return xmlDocument;
		}

		/// <summary>
		/// Lists the type attribute of every data_reference element in the configuration namespace,
		/// in document order. Returns an empty list, without opening any configuration file, when
		/// the id is not in the configurations list. Each data_reference must carry a type
		/// attribute.
		/// </summary>
		public static ArrayList GetDataReferences(FileFinder fileFinder, Guid configurationID)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			Precondition.Check(configurationID != Guid.Empty, "Configuration Manager : ID of configuration to which data reference is to be added cannot be empty.");

			var configurationFilePath = GetConfigurationFilePath(fileFinder, configurationID);
			var dataReferenceTypes = new ArrayList();

			if (!configurationFilePath.Equals(string.Empty))
			{
				var configurationDocument = GetConfigurationData(fileFinder, configurationID);
				var dataReferences = configurationDocument.GetElementsByTagName(
					DATA_REFERENCE, CONFIGURATION_NAMESPACE_URI);

				foreach (XmlNode reference in dataReferences)
				{
					dataReferenceTypes.Add(reference.Attributes[TYPE].Value);
				}
			}
			return dataReferenceTypes;
		}

        /// <summary>
        /// Checks that the 3KO file exists, then reads both the list and the configuration straight
        /// from the zip; returns an empty string when the configuration is not listed.
        /// </summary>
        public static string GetDataReferencePath(string threeKOFile, Guid configurationID, DataReferenceProperties referenceProperties)
		{
			Precondition.ArgumentNotNull(threeKOFile, "threeKOFile");
			Precondition.ArgumentNotEmpty(threeKOFile, "threeKOFile");
			Precondition.Check(File.Exists(threeKOFile), "Configuration Manager : The input 3KO file path does not exist.");
			Precondition.Check(configurationID != Guid.Empty, "Configuration Manager : ID of configuration to which data reference is to be added cannot be empty.");
			Precondition.ArgumentNotNull(referenceProperties, "referenceProperties");

			var configurationFilePath = GetConfigurationFilePath(threeKOFile, configurationID);
			var dataPath = string.Empty;
			if (configurationFilePath != string.Empty)
			{
				var configurationDocument = GetConfigurationData(threeKOFile, configurationID);

				dataPath = GetDataReferencePathPrivate(referenceProperties, dataPath, configurationDocument);
			}
			return dataPath;
		}

		/// <summary>
		/// Copies the configuration into a temporary file stream so GetConfigurationData gets a
		/// seekable stream it can rewind, then searches the parsed document the same way as the 3KO
		/// variant.
		/// </summary>
		public static string GetDataReferencePath(FileFinder fileFinder, Guid configurationID, DataReferenceProperties referenceProperties)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			Precondition.Check(configurationID != Guid.Empty, "Configuration Manager : ID of configuration to which data reference is to be added cannot be empty.");
			Precondition.ArgumentNotNull(referenceProperties, "referenceProperties");

			var configurationFilePath = GetConfigurationFilePath(fileFinder, configurationID);
			var dataPath = string.Empty;
			if (configurationFilePath != string.Empty)
			{
				var size = 0;
				using (var stream = fileFinder.GetStream(configurationFilePath, ref size))
				{
					XmlDocument configurationDocument;
					var temporaryFilePath = TemporaryFile.CreateTempFile();
					using (var temporaryFileStream = new TemporaryFileStream(temporaryFilePath, FileMode.Create))
					{
						StreamUtil.Copy(stream, temporaryFileStream);
						temporaryFileStream.Position = 0;
						configurationDocument = GetConfigurationData(temporaryFileStream);
					}
					dataPath = GetDataReferencePathPrivate(referenceProperties, dataPath, configurationDocument);
				}
			}
		    return dataPath;
		}

        /// <summary>
        /// Selects data_reference nodes with the resource search pattern formatted with the
        /// requested type. Keeps the path attribute of the last matching node, but only when the
        /// file's major version is not above the reader's supported major version. Example: file
        /// 1.1 with LatestSupportedVersion 2.0 gives 1 &lt;= 2 and returns the path, while file 3.0
        /// leaves the passed-in dataPath unchanged.
        /// </summary>
        private static string GetDataReferencePathPrivate(DataReferenceProperties referenceProperties, string dataPath, XmlDocument configurationDocument)
		{
			var searchString = string.Format(CultureInfo.InvariantCulture,
				FrameworkResourceManager.GetString(DATA_REFERENCE_TYPE_SERACH_STRING),
				referenceProperties.DataType);
			// The document element must have a version attribute that Version can parse, such as
			// "1.1".
			var fileVersion = new Version(configurationDocument.DocumentElement.Attributes[VERSION].Value);

			// Static entry can run before any instance, so the manager is created here when
			// needed.
			if (s_NamespaceManager == null)
			{
				var name = new NameTable();
				s_NamespaceManager = new XmlNamespaceManager(name);
				s_NamespaceManager.AddNamespace(CONFIGURATION, CONFIGURATION_NAMESPACE_URI);
				s_NamespaceManager.AddNamespace(CONFIGURATIONS_LIST, CONFIGURATIONLIST_NAMESPACE_URI);
			}

			var dataReferenceTypeNodes = configurationDocument.SelectNodes(searchString,
				s_NamespaceManager);

			foreach (XmlNode child in dataReferenceTypeNodes)
			{
				// The test does not depend on the node, so either every matching node's path is
				// taken in turn, leaving the last one, or none is taken.
				if (fileVersion.Major <= referenceProperties.LatestSupportedVersion.Major)
				{
					dataPath = child.Attributes[PATH].Value;
				}
			}
			return dataPath;
		}

		/// <summary>
		/// Returns the listed path up to its first backslash, which for paths built by
		/// ConfigurationFormatString is the configuration folder: "&lt;id&gt;\&lt;id&gt;.zmd" gives
		/// "&lt;id&gt;". If the path has no backslash, IndexOf returns -1 and Substring throws
		/// ArgumentOutOfRangeException; the empty string returned for an unlisted id is such a
		/// path.
		/// </summary>
		public static string GetConfigurationFolderPath(string threeKOFile, Guid configurationID)
		{
			Precondition.Check(!string.IsNullOrEmpty(threeKOFile), "Configuration Manager : The input 3KO file path cannot be null or empty.");
			Precondition.Check(File.Exists(threeKOFile), "Configuration Manager : The input 3KO file path does not exist.");
			Precondition.Check(configurationID != Guid.Empty, "Configuration Manager : ID of configuration to which data reference is to be added cannot be empty.");

			var configurationFilePath = GetConfigurationFilePath(threeKOFile, configurationID);

			return configurationFilePath.Substring(0, configurationFilePath.IndexOf("\\", StringComparison.Ordinal));
		}

		/// <summary>
		/// Same folder extraction as the 3KO variant, but reads the list through the FileFinder.
		/// </summary>
		public static string GetConfigurationFolderPath(FileFinder fileFinder, Guid configurationID)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			Precondition.Check(configurationID != Guid.Empty, "Configuration Manager : ID of configuration to which data reference is to be added cannot be empty.");

			var configurationFilePath = GetConfigurationFilePath(fileFinder, configurationID);

			return configurationFilePath.Substring(0, configurationFilePath.IndexOf("\\", StringComparison.Ordinal));
		}

	    /// <summary>
	    /// Returns the stylesheets needed to bring a file of the given version up to date, in the
	    /// order to apply them. Only the 1.0-to-1.1 step exists: version 1.0 yields one stylesheet,
	    /// and 1.1 or later yields an empty list.
	    /// </summary>
	    internal static ArrayList PrepareTransformCollections(Version currentFileVersion)
	    {
	        var currentAssembly = Assembly.GetExecutingAssembly();

	        //It will indicate which transform is to be applied for current file version.
	        var transformCollection = new ArrayList();

	        if (currentFileVersion < Version1_1)
	        {
	            // Transform from version 1.0 to version 1.1
	            var version10To11TransformStylesheet = new XPathDocument(
	                currentAssembly.GetManifestResourceStream(Configurations10To11Transform));
	            transformCollection.Add(version10To11TransformStylesheet);
	        }

	        return transformCollection;
	    }

	    /// <summary>
	    /// Adds a configuration with two writes. First the list gets a new configuration element
	    /// and is saved, then a new configuration file built from the resource template is saved at
	    /// "&lt;id&gt;\&lt;id&gt;.zmd". The id is not checked against existing entries, so adding
	    /// the same id twice leaves two list elements.
	    /// </summary>
	    public void AddConfiguration(string name, string description, Guid id, string version)
		{
			Precondition.Check(!string.IsNullOrEmpty(name), "ConfigurationsManager : The name of the configuration to be added cannot be empty.");
			Precondition.Check(!id.Equals(Guid.Empty), "ConfigurationsManager : The id of the configuration to be added cannot be empty.");
			Precondition.Check(m_ConfigurationsListXML != null, "ConfigurationsManager : The configuration list should not be null.");
			Precondition.ArgumentNotNull(version, "version");
			Precondition.ArgumentNotEmpty(version, "version");
			Precondition.ObjectNotNull(m_FileFinder, "m_FileFinder");

			//Update the configurationslist file.
			var filePath = string.Format(CultureInfo.CurrentCulture, ConfigurationFormatString, id.ToString(), id.ToString());

			// Uses the configurationsList prefix and namespace, so the id lookup XPath can find
			// the new element.
			var configElement = m_ConfigurationsListXML.CreateElement(CONFIGURATIONS_LIST, CONFIGURATION, CONFIGURATIONLIST_NAMESPACE_URI);
			configElement.SetAttribute(ID, string.Empty, id.ToString());
			configElement.SetAttribute(NAME, string.Empty, name);
			configElement.SetAttribute(DESCRIPTION, string.Empty, description);
			configElement.SetAttribute(VERSION, string.Empty, version);
			configElement.SetAttribute(PATH, string.Empty, filePath);
			// The modified attribute starts as the text of DateTime.MinValue, formatted with the
			// current culture.
			configElement.SetAttribute(MODIFIED, string.Empty, DateTime.MinValue.ToUniversalTime().ToString());

			var nameTable = new NameTable();
			var mgr = new XmlNamespaceManager(nameTable);

			mgr.AddNamespace(CONFIGURATIONS_LIST, CONFIGURATIONLIST_NAMESPACE_URI);

			// The new element goes right after the last existing configuration; when there is
			// none, InsertAfter with a null reference node puts it first under the document
			// element.
			var lastConfigElem = m_ConfigurationsListXML.SelectSingleNode(LastConfigurationNodeSearchString);

			m_ConfigurationsListXML.DocumentElement.InsertAfter(configElement, lastConfigElem);

			using (var configStream = new MemoryStream())
			{
				// The whole list is written under KOFiles.ConfigurationsList before the
				// configuration file is created.
				m_ConfigurationsListXML.Save(configStream);
				configStream.Seek(0, SeekOrigin.Begin);
				m_FileFinder.SaveStream(KOFiles.ConfigurationsList, configStream);
			}

			//Create a new data file with the given version value.
			var dataFile = new XmlDocument();
			dataFile.LoadXml(FrameworkResourceManager.GetString(CONFIGURATION_XML_TEMPLATE));

			// The configuration file repeats id, name, description and version on its root, but
			// not the path or modified time.
			configElement = dataFile.DocumentElement;
			configElement.SetAttribute(ID, string.Empty, id.ToString());
			configElement.SetAttribute(NAME, string.Empty, name);
			configElement.SetAttribute(DESCRIPTION, string.Empty, description);
			configElement.SetAttribute(VERSION, string.Empty, version);
			var dataFileStream = new MemoryStream();
			using (dataFileStream)
			{
				dataFile.Save(dataFileStream);
				dataFileStream.Seek(0, SeekOrigin.Begin);
				// Saved at the same path written into the list's path attribute, so a later lookup
				// by id finds this file.
				m_FileFinder.SaveStream(filePath, dataFileStream);
			}
		}

		/// <summary>
		/// Searches only the in-memory list with the resource pattern formatted with the id; it
		/// does not reread storage, so it reflects edits made through this instance.
		/// </summary>
		public bool ContainsConfiguration(Guid configurationID)
		{
			Precondition.Check(configurationID != Guid.Empty, "Configuration Manager : ID of configuration to be checked cannot be null or empty.");
			Precondition.ObjectNotNull(m_ConfigurationsListXML, "m_ConfigurationsListXML");

			var currentActionNode = m_ConfigurationsListXML.SelectSingleNode(string.Format(CultureInfo.CurrentCulture,
				FrameworkResourceManager.GetString(CONFIGURATION_SEARCH_STRING),
				configurationID), s_NamespaceManager);

			return currentActionNode != null;
		}

		/// <summary>
		/// The id must be listed, since an unknown id leaves currentActionNode null and reading its
		/// attributes throws. The folder name is read from the element before the element is
		/// removed; the list is then saved and the folder deleted.
		/// </summary>
		public void DeleteConfiguration(Guid configurationID)
		{
			Precondition.Check(configurationID != Guid.Empty, "Configuration Manager : ID of configuration to be deleted cannot be null or empty.");
			Precondition.ObjectNotNull(m_FileFinder, "m_FileFinder");

			var currentActionNode = m_ConfigurationsListXML.SelectSingleNode(string.Format(CultureInfo.CurrentCulture,
				FrameworkResourceManager.GetString(CONFIGURATION_SEARCH_STRING), configurationID),
				s_NamespaceManager);

			var folderPath = currentActionNode.Attributes.GetNamedItem(PATH).Value;
			// The folder is the path text before the first backslash, such as "<id>" from
			// "<id>\<id>.zmd".
			folderPath = folderPath.Substring(0, folderPath.IndexOf("\\", StringComparison.Ordinal));

			m_ConfigurationsListXML.DocumentElement.RemoveChild(currentActionNode);

			UpdateConfigurationsListFile(m_FileFinder, m_ConfigurationsListXML);

			m_FileFinder.Folder.Delete(folderPath);

		}

		/// <summary>
		/// Finds the configuration file through the list and requires it to exist in storage (the
		/// Invariant fails otherwise). Then it searches the parsed file for a data reference of the
		/// given type.
		/// </summary>
		public bool ContainsReference(Guid configurationID, string dataType)
		{
			Precondition.Check(!configurationID.Equals(Guid.Empty), "Configuration Manager : Configuration ID cannot be empty");
			Precondition.Check(!string.IsNullOrEmpty(dataType), "Configuration Manager : dataType cannot be an empty string");
			Precondition.ObjectNotNull(m_FileFinder, "m_FileFinder");

			var filePath = GetConfigurationFilePath(m_FileFinder, configurationID);
			Invariant.Check(m_FileFinder.Folder.IsFile(filePath), FrameworkResourceManager.GetString(FIND_REFERENCE_ERROR));

			var configurationDocument = GetConfigurationData(m_FileFinder, configurationID);
			var dataReferenceNode = configurationDocument.SelectSingleNode(string.Format(CultureInfo.CurrentCulture,
				FrameworkResourceManager.GetString(DATA_REFERENCE_TYPE_SERACH_STRING), dataType),
				s_NamespaceManager);

			return dataReferenceNode != null;
		}

		/// <summary>
		/// CreateDataReference registers the reference first. The document is then saved at the
		/// returned path even when a reference of that type already existed and only a message box
		/// was shown.
		/// </summary>
		public void AddDataReference(Guid configurationID, string dataType, XmlDocument dataDocument)
		{
			Precondition.Check(configurationID != Guid.Empty, "Configuration Manager: The ID of the configuration for which the data reference is to be added cannot be empty.");
			Precondition.ArgumentNotNull(dataType, "dataType");
			Precondition.ArgumentNotEmpty(dataType, "dataType");

			//Add the data reference to the configuration file.
			var filePath = CreateDataReference(configurationID, dataType);

			using (var dataFileStream = new MemoryStream())
			{
				dataDocument.Save(dataFileStream);
				dataFileStream.Seek(0, SeekOrigin.Begin);
				m_FileFinder.SaveStream(filePath, dataFileStream);
			}
		}

		/// <summary>
		/// Same flow for animations: the reference type is AnimationManager.ANIMATION_XML_NAME, and
		/// AnimationDataSaver writes the key frames, wrapped read-only, to the computed path with
		/// the configuration id string.
		/// </summary>
		public void AddDataReference(Guid configurationID, Dictionary<string, IKeyFrameDictionary> animationsToAdd, KnowledgeObjectContext context)
		{
			Precondition.Check(configurationID != Guid.Empty, "Configuration Manager: The ID of the configuration for which the data reference is to be added cannot be empty.");
			Precondition.ArgumentNotNull(animationsToAdd, "animationsToAdd");
			Precondition.ArgumentNotNull(context, "context");

			//Add the data reference to the configuration file.
			var filePath = CreateDataReference(configurationID, AnimationManager.ANIMATION_XML_NAME);

			//Get the animation loader.
			var saveData = new AnimationDataSaver(context.EventHubKey, context);
			saveData.SaveData(m_FileFinder, new ReadonlyDictionary<string, IKeyFrameDictionary>(animationsToAdd),
				filePath, configurationID.ToString());
		}

		/// <summary>
		/// Appends a data_reference element in the configuration namespace with type and path
		/// attributes and saves the file back to its listed path. Only one reference per type is
		/// added: when the search pattern finds an existing one, the resource message is shown in a
		/// message box and nothing is written.
		/// </summary>
		public void AddDataReferenceToConfiguration(Guid configurationID, string dataType, string dataReferencePath)
		{
			Precondition.Check(configurationID != Guid.Empty, "Configuration Manager : ID of configuration to which data reference is to be added cannot be empty.");
			Precondition.ArgumentNotNull(dataType, "dataType");
			Precondition.ArgumentNotEmpty(dataType, "dataType");
			Precondition.ArgumentNotNull(dataReferencePath, "dataReferencePath");
			Precondition.ArgumentNotEmpty(dataReferencePath, "dataReferencePath");
			Precondition.ObjectNotNull(m_FileFinder, "m_FileFinder");

			var configurationFilePath = GetConfigurationFilePath(m_FileFinder, configurationID);
			var configurationDocument = GetConfigurationData(m_FileFinder, configurationID);

			//Check to see if there already exists a data reference of the input type.
			var dataReferenceNode = configurationDocument.SelectSingleNode(string.Format(CultureInfo.CurrentCulture,
				FrameworkResourceManager.GetString(DATA_REFERENCE_TYPE_SERACH_STRING), dataType), s_NamespaceManager);

			//Do not add a reference if one already exists.
			if (dataReferenceNode != null)
			{
				DisplayError(FrameworkResourceManager.GetString(REFERENCE_ALREADY_EXIST));
			}
			else
			{
				//Create a new data reference node.
				var newDataReferenceNode = configurationDocument.CreateElement(CONFIGURATION,
					DATA_REFERENCE, CONFIGURATION_NAMESPACE_URI);
				newDataReferenceNode.SetAttribute(TYPE, string.Empty, dataType);
				newDataReferenceNode.SetAttribute(PATH, string.Empty, dataReferencePath);
				configurationDocument.DocumentElement.AppendChild(newDataReferenceNode);

				//Save the configuration file.
				using (var configurationStream = new MemoryStream())
				{
					configurationDocument.Save(configurationStream);
					configurationStream.Seek(0, SeekOrigin.Begin);
					m_FileFinder.SaveStream(configurationFilePath, configurationStream);
				}
			}
		}

		/// <summary>
		/// Removes the first data reference of the given type and saves; when no such reference
		/// exists, it returns without writing. The configuration file must exist in storage or the
		/// precondition fails.
		/// </summary>
		public void DeleteDataReference(Guid configurationID, string dataType)
		{
			Precondition.Check(configurationID != Guid.Empty, "Configuration Manager : ID of configuration to which data reference is to be deleted cannot be null or empty.");
			Precondition.Check(!string.IsNullOrEmpty(dataType), "Configuration Manager : Type of the data reference to be deleted can't be null or empty.");
			Precondition.ObjectNotNull(m_FileFinder, "m_FileFinder");

			var filePath = GetConfigurationFilePath(m_FileFinder, configurationID);
			Precondition.Check(m_FileFinder.Folder.IsFile(filePath), FrameworkResourceManager.GetString(DELETE_REFERENCE_ERROR));

			var dataFile = GetConfigurationData(m_FileFinder, configurationID);

			// Search for the data reference.
			var actionNode = dataFile.SelectSingleNode(string.Format(CultureInfo.CurrentCulture,
				FrameworkResourceManager.GetString(DATA_REFERENCE_TYPE_SERACH_STRING),
				dataType),
				s_NamespaceManager);

			//Do not delete a reference if one doesn't exist.
			if (actionNode == null)
			{
				return;
			}

			actionNode.ParentNode.RemoveChild(actionNode);

			//Save the configuration file.
			using (var dataFileStream = new MemoryStream())
			{
				dataFile.Save(dataFileStream);
				dataFileStream.Seek(0, SeekOrigin.Begin);
				m_FileFinder.SaveStream(filePath, dataFileStream);
			}
		}

		/// <summary>
		/// Sets one attribute, named by type, to newValue on the configuration's list element and
		/// on the root of its configuration file, saving the list first. Example: type "name"
		/// renames the configuration in both places. An id missing from the in-memory list returns
		/// before either write; the list element must already have the attribute, while
		/// SetAttribute creates it on the file root if absent.
		/// </summary>
		public void SetConfigurationAttribute(Guid configurationID, string type, string newValue)
		{
			Precondition.Check(!configurationID.Equals(Guid.Empty), "Configuration Manager : configuration ID cannot be empty.");
			Precondition.Check(!string.IsNullOrEmpty(type), "Configuration Manager : Attribute name can't be empty or null.");
			Precondition.ObjectNotNull(m_FileFinder, "m_FileFinder");

			var filePath = GetConfigurationFilePath(m_FileFinder, configurationID);
			Precondition.Check(m_FileFinder.Folder.IsFile(filePath), DELETE_REFERENCE_ERROR);
			if (s_NamespaceManager == null)
			{
				var name = new NameTable();
				s_NamespaceManager = new XmlNamespaceManager(name);
				s_NamespaceManager.AddNamespace(CONFIGURATION, CONFIGURATION_NAMESPACE_URI);
				s_NamespaceManager.AddNamespace(CONFIGURATIONS_LIST, CONFIGURATIONLIST_NAMESPACE_URI);
			}

			//Update the configuration in configurationslist.
			var configNode = m_ConfigurationsListXML.DocumentElement.SelectSingleNode(string.Format(
                CultureInfo.CurrentCulture, FrameworkResourceManager.GetString(CONFIGURATION_SEARCH_STRING), configurationID), s_NamespaceManager);
			if (configNode == null)
			{
				return;
			}
			configNode.Attributes[type].Value = newValue;

			UpdateConfigurationsListFile(m_FileFinder, m_ConfigurationsListXML);

			//Update the configuration item in corresponding configuration.xml
			var configXML = GetConfigurationData(m_FileFinder, configurationID);
			configXML.DocumentElement.SetAttribute(type, string.Empty, newValue);
			using (var dataFileStream = new MemoryStream())
			{
				configXML.Save(dataFileStream);
				dataFileStream.Seek(0, SeekOrigin.Begin);
				m_FileFinder.SaveStream(filePath, dataFileStream);
			}
		}

		// GetDataXmlName is hardcoded to provide the xml associated with the passed dataType.
		private static string GetDataXmlName(string dataType)
		{
			Precondition.Check(!string.IsNullOrEmpty(dataType), "Configuration Manager : The input dataType cannot be null or empty.");

			// Matching is case-sensitive: "callout" maps to "callouts" and "SceneState" to
			// "sceneState", while "Callout" or any unlisted type falls to default and is used
			// unchanged as the file name.
			switch (dataType)
			{
				case "callout":
					return "callouts";

				case "camera":
					return "camera";

				case "guide":
					return "guides";

				case "hierarchy":
					return "hierarchy";

				case "label":
					return "labels";

				case "link":
					return "links";

				case "SceneState":
					return "sceneState";

				case "task":
					return "tasks";

				default:
					return dataType;
			}
		}

		/// <summary>
		/// Serializes the whole list into memory and replaces the stored configurations list with
		/// it; AddConfiguration does the same steps inline.
		/// </summary>
		private static void UpdateConfigurationsListFile(FileFinder fileFinder, XmlDocument configurationList)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			Precondition.ArgumentNotNull(configurationList, "configuration list in UpdateConfigurationsListFile");

			using (var configurationsListStream = new MemoryStream())
			{
				configurationList.Save(configurationsListStream);
				configurationsListStream.Seek(0, SeekOrigin.Begin);
				fileFinder.SaveStream(KOFiles.ConfigurationsList, configurationsListStream);
			}
		}

		/// <summary>
		/// Shows an informational message box titled with the product name; it blocks until the
		/// user closes it.
		/// </summary>
		private static void DisplayError(string errorMessage)
		{
		    MessageBox.Show(errorMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		/// <summary>
		/// Each schema validation event that reaches this handler, warnings included, becomes an
		/// XmlException carrying the event's message.
		/// </summary>
		private static void SchemaValidationEventHandler(object sender, ValidationEventArgs validationEventArguments)
		{
			throw new XmlException(validationEventArguments.Message);
		}

		/// <summary>
		/// Works out the data file path for a type and records it in the configuration before
		/// anything is written there. Example: an id plus "guide" gives "&lt;id&gt;\guides.zmd".
		/// The configuration file must already exist in storage, or the precondition fails with the
		/// ADD_REFERENCE_ERROR resource text.
		/// </summary>
		private string CreateDataReference(Guid configurationID, string dataType)
		{
			Precondition.Check(configurationID != Guid.Empty, "Configuration Manager: The ID of the configuration for which the data reference is to be added cannot be empty.");
			Precondition.ArgumentNotNull(dataType, "dataType");
			Precondition.ArgumentNotEmpty(dataType, "dataType");

			var configurationFilePath = GetConfigurationFilePath(m_FileFinder, configurationID);
			Precondition.Check(m_FileFinder.Folder.IsFile(configurationFilePath), FrameworkResourceManager.GetString(ADD_REFERENCE_ERROR));

			var xmlName = GetDataXmlName(dataType);

			var filePath = string.Format(CultureInfo.CurrentCulture, ConfigurationFormatString, configurationID.ToString(), xmlName);
			AddDataReferenceToConfiguration(configurationID, dataType, filePath);

			return filePath;
		}


		/// <summary>
		/// Catches any exception from the update and reports it to the user as a message box with a
		/// fixed text, so the exception does not reach the caller.
		/// </summary>
		public static void UpdateSaveHistoryInConfigurationList(FileFinder fileFinder)
		{
			try
			{
				UpdateSaveHistoryInConfigurationListInternal(fileFinder);
			}
			catch (Exception)
			{
				MessageBox.Show(SavingHistoryErrorMessage);
			}
		}

		/// <summary>
		/// Reads a fresh copy of the list from storage rather than an instance's copy. Adds a
		/// saveHistory element if none exists and the running product version if it is not yet
		/// recorded, and saves only when one of those changed. Example: with 2.0 already stored,
		/// saving under 2.0 writes nothing, while saving under 2.1 puts 2.1 first and writes the
		/// list.
		/// </summary>
		private static void UpdateSaveHistoryInConfigurationListInternal(FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");

			var configurationList = ConfigurationsListDataLoader.GetConfigurationListData(fileFinder);
			Invariant.ObjectNotNull(configurationList, "configuration list");

			var listUpdated = false;

			// The lookup ignores namespaces, so a saveHistory element in any namespace counts as
			// existing.
			var saveHistoryNode = SelectNodeInConfigurationList(configurationList, SaveHistoryTagName);
			if (saveHistoryNode == null)
			{
				saveHistoryNode = AddSaveHistoryNodeToList(configurationList);
				listUpdated = true;
			}

			var currentVersion = GetProductVersion();

			var versionAlreadyStored = SelectHistoryVersionNode(saveHistoryNode, currentVersion);
			if (versionAlreadyStored == null)
			{
				AddNewVersionToHistory(configurationList, saveHistoryNode, currentVersion);
				listUpdated = true;
			}

			if (listUpdated)
			{
				UpdateConfigurationsListFile(fileFinder, configurationList);
			}

		}

		/// <summary>
		/// Reads ProductVersion from the file of the entry assembly, the executable that started
		/// the process, not from this library.
		/// </summary>
		private static string GetProductVersion()
		{
			var executableFileName = Assembly.GetEntryAssembly().Location;

			var fileVersionInformation = FileVersionInfo.GetVersionInfo(executableFileName);
			return fileVersionInformation.ProductVersion;
		}


		/// <summary>
		/// Creates saveHistory in the configurationsList namespace after the last configuration
		/// element, or first under the root when there is none.
		/// </summary>
		private static XmlNode AddSaveHistoryNodeToList(XmlDocument configurationList)
		{
			Precondition.ArgumentNotNull(configurationList, "configurationList in AddSaveHistoryNodeToList");

			var saveHistoryNode = configurationList.CreateElement(CONFIGURATIONLIST_NAMESPACE_PREFIX,
																  SaveHistoryTagName,
																  CONFIGURATIONLIST_NAMESPACE_URI);

			var lastConfigElem = configurationList.SelectSingleNode(LastConfigurationNodeSearchString);
			configurationList.DocumentElement.InsertAfter(saveHistoryNode, lastConfigElem);
			return saveHistoryNode;
		}


		/// <summary>
		/// Prepends, so the history lists versions newest first.
		/// </summary>
		private static void AddNewVersionToHistory(XmlDocument configurationList, XmlNode saveHistoryNode, string currentVersion)
		{
			Precondition.ArgumentNotNull(configurationList, "configurationList in AddNewVersionToHistory");
			Precondition.ArgumentNotNull(saveHistoryNode, "saveHistoryNode in AddNewVersionToHistory");
			Precondition.ArgumentNotNull(currentVersion, "version string in AddNewVersionToHistory");
			Precondition.ArgumentNotEmpty(currentVersion, "version string in AddNewVersionToHistory");

			var versionNode = configurationList.CreateElement(CONFIGURATIONLIST_NAMESPACE_PREFIX, SaveHistoryVersionTagName,
																CONFIGURATIONLIST_NAMESPACE_URI);
			versionNode.InnerText = currentVersion;
			saveHistoryNode.PrependChild(versionNode);
		}

		/// <summary>
		/// Returns the first element anywhere in the document with this local name, whatever its
		/// namespace, or null.
		/// </summary>
		private static XmlNode SelectNodeInConfigurationList(XmlDocument configurationList, string nodeName)
		{
			Precondition.ArgumentNotNull(configurationList, "configurationList in SelectNodeInConfigurationList");
			Precondition.ArgumentNotNull(nodeName, "node name in SelectNodeInConfigurationList");
			Precondition.ArgumentNotEmpty(nodeName, "node name in SelectNodeInConfigurationList");

			return configurationList.SelectSingleNode(string.Format(CultureInfo.CurrentCulture, NamespaceLessTagSearchString, nodeName));
		}

		private static XmlNode SelectHistoryVersionNode(XmlNode historyNode, string version)
		{
			Precondition.ArgumentNotNull(historyNode, "historyNode in SelectHistoryVersionNode");
			Precondition.ArgumentNotNull(version, "version string in SelectHistoryVersionNode");
			Precondition.ArgumentNotEmpty(version, "version string in SelectHistoryVersionNode");

			return historyNode.SelectSingleNode(string.Format(CultureInfo.CurrentCulture, ChildLocalNameAndValueMatchString,
																SaveHistoryVersionTagName, version));
		}
	}
}
