using RallaLia.PKM.N3DServices;
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.Events;
using Mvp.Xml.Common.XPath;
using RallaLia.PKM.Diagnostics;
using System.Collections.Specialized;
using System.Collections;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.PKM.Framework.DataTransport
{
    /// <summary>
    /// Loads the ConfigurationList file.
    /// </summary>
    public class ConfigurationsListDataLoader : SimpleEventAwareBase
    {
        #region Fields (20) 

        /// <summary>
        /// CONFIGURATION_LIST_PATH
        /// </summary>
        private const string CONFIGURATION_LIST_PATH = "configurationsList.xml";
        /// <summary>
        /// CONFIGURATIONLIST_SCHEMA_LOCATION
        /// </summary>
        private const string CONFIGURATIONLIST_SCHEMA_LOCATION = "RallaLia.PKM.Framework.Resources.Schemas.ConfigurationList.configurationsList.xsd";
        /// <summary>
        /// CONFIGURATIONLIST_TRANSFORM_STYLESHEET
        /// </summary>
        private const string CONFIGURATIONLIST_TRANSFORM_STYLESHEET = "RallaLia.PKM.Framework.Resources.Schemas.ConfigurationList.configurationsList.xslt";
        /// <summary>
        /// XPATH_DESCENDANT_STRING
        /// </summary>
        private const string XPATH_DESCENDANT_STRING = "descendant::configurationsList:";
        /// <summary>
        /// XPATH_CHILD_STRING
        /// </summary>
        private const string XPATH_CHILD_STRING = "child::configurationsList:";
        /// <summary>
        /// CONFIGURATIONLIST_NAMESPACE_PREFIX
        /// </summary>
        private const string CONFIGURATIONLIST_NAMESPACE_PREFIX = "configurationsList";
        /// <summary>
        /// CONFIGURATIONLIST_NAMESPACE_URI
        /// </summary>
        private const string CONFIGURATIONLIST_NAMESPACE_URI = "urn:rallalia:pkm:configurationsList";
        /// <summary>
        /// XML_ELEMENT_SEPARATOR
        /// </summary>
        private const string XML_ELEMENT_SEPARATOR = "/";
        /// <summary>
        /// XML_PREFIX_SEPARATOR
        /// </summary>
        private const string XML_PREFIX_SEPARATOR = ":";
        /// <summary>
        /// XML_TAG_CONFIGURATIONS
        /// </summary>
        private const string XML_TAG_CONFIGURATIONS = "configurations";
        private static readonly string XML_TAG_MODEL = "model";
        /// <summary>
        /// XML_TAG_CONFIGURATION
        /// </summary>
        private const string XML_TAG_CONFIGURATION = "configuration";
        /// <summary>
        /// XML_TAG_METADATA
        /// </summary>
        private const string XML_TAG_METADATA = "metadata";
        /// <summary>
        /// XML_ATTRIBUTE_ID
        /// </summary>
        private const string XML_ATTRIBUTE_ID = "id";
        private static readonly string XML_ATTRIBUTE_FILE = "file";
        private static readonly string XML_ATTRIBUTE_PATH = "path";
        /// <summary>
        /// XML_ATTRIBUTE_NAME
        /// </summary>
        private const string XML_ATTRIBUTE_NAME = "name";
        /// <summary>
        /// XML_ATTRIBUTE_DESCRIPTION
        /// </summary>
        private const string XML_ATTRIBUTE_DESCRIPTION = "description";
        /// <summary>
        /// XML_ATTRIBUTE_VERSION
        /// </summary>
        private const string XML_ATTRIBUTE_VERSION = "version";
        private static readonly string MetadataNodeSearchString = "//*[local-name()='metadata']";
        private static readonly string Version1_0 = "1.0";
        private static readonly string Version1_1 = "1.1";
        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// ConfigurationsListDataLoader
        /// </summary>
        /// <param name="eventHubKey">eventHubKey</param>
        public ConfigurationsListDataLoader(object eventHubKey)
        {
            // Registering here means OnRegisterEvents runs during construction, so every instance
            // starts listening for LoadConfigurationList right away.
            this.RegisterForEventNotification(eventHubKey);
        }

        #endregion Constructors 

        #region Methods (27) 

        // Public Methods (6) 

        /// <summary>
        /// Returns the configuration list file's version
        /// </summary>
        /// <returns></returns>
        public static Version GetMetadataVersion(FileFinder fileFinder)
        {
            // Throws if the list has no metadata version, since the empty string returned then is
            // not a valid Version.
            return new Version(GetConfigurationsListMetadataVersion(fileFinder));
        }

        /// <summary>
        /// Returns the version of the data structure in the configurations list metadata section.
        /// </summary>
        /// <param name="fileFinder">File finder of the 3KO</param>
        /// <returns>Version string in the ConfigurationList.xml metadata section</returns>
        public static string GetConfigurationsListMetadataVersion(FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            XPathDocument configurationListDocument = GetConfigurationListDataXPathDocument((IFileFinder)fileFinder);

            return GetConfigurationsListMetadataVersion(configurationListDocument);
        }

        /// <summary>
        /// Returns the version of the data structure in the configurations list metadata section.
        /// </summary>
        /// <param name="configurationsListDocument">Source document</param>
        /// <returns>Version string in the ConfigurationList.xml metadata section</returns>
        public static string GetConfigurationsListMetadataVersion(XPathDocument configurationsListDocument)
        {


            try
            {

                if (configurationsListDocument != null)
                {

                    XmlNamespaceManager nsmgr = GetConfigurationListNamespaceManager();
                    XPathNodeIterator metadataNodeIterator =
                        XPathCache.Select(XPATH_CHILD_STRING + XML_TAG_CONFIGURATIONS + XML_ELEMENT_SEPARATOR +
                                       XPATH_CHILD_STRING + XML_TAG_METADATA,
                                       configurationsListDocument.CreateNavigator(), nsmgr);
                    // Only the first metadata element is read; the loop body returns straight
                    // away.
                    while (metadataNodeIterator.MoveNext())
                    {
                        // GetAttribute returns an empty string when the version attribute is
                        // missing, so the caller gets "" and GetMetadataVersion then throws when
                        // it builds a Version from it.
                        return metadataNodeIterator.Current.GetAttribute(XML_ATTRIBUTE_VERSION, string.Empty);

                    }
                }

            }
            catch (FormatException)
            {
                throw;
            }
            catch (ArgumentNullException)
            {
                throw;
            }
            catch (ApplicationException aex)
            {
                throw aex;
            }
            catch (ArgumentOutOfRangeException)
            {
                throw;
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (XmlException)
            {
                throw;
            }
            catch (NotSupportedException)
            {
                throw;
            }


            // Reached when the document is null or has no configurations/metadata element; the
            // caller receives an empty string, not null.
            return string.Empty;
        }

        /// <summary>
        /// Returns the version of the data structure in the configurations list metadata section.
        /// </summary>
        /// <param name="threeKOPath">Location of the 3KO</param>
        /// <returns>Version string in the ConfigurationList.xml metadata section</returns>
        public static string GetConfigurationsListMetadataVersion(string threeKOPath)
        {
            Precondition.ArgumentNotNull(threeKOPath, "threeKOPath");
            Precondition.ArgumentNotEmpty(threeKOPath, "threeKOPath");

            XPathDocument configurationListDocument = GetConfigurationListDataXPathDocument(threeKOPath);

            return GetConfigurationsListMetadataVersion(configurationListDocument);
        }

        public static Hashtable GetConfigurationsProperties(string threeKOPath)
        {
            XPathDocument configurationListDocument = GetConfigurationListDataXPathDocument(threeKOPath);
            // The string overload can return an empty table, though the path is only checked by
            // the loader it calls.
            if (configurationListDocument != null)
            {
                return GetConfigurationsProperties(configurationListDocument);
            }
            return new Hashtable();
        }

        public static Hashtable GetConfigurationsProperties(FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // A knowledge object without a configuration list gives an empty table, not an
            // exception.
            if (fileFinder.FileExists(KOFiles.ConfigurationList))
            {
                using (Stream configurationListDataStream = fileFinder.GetStream(KOFiles.ConfigurationList))
                {
                    XPathDocument configurationListDataDocument = ConfigurationsListDataLoader.GetConfigurationListDataXPathDocument(configurationListDataStream);
                    return ConfigurationsListDataLoader.GetConfigurationsProperties(configurationListDataDocument);
                }
            }
            else
            {
                return new Hashtable();
            }
        }
        /// <summary>
        /// Returns the configuration properties of all the configurations in the configuration list document
        /// </summary>
        /// <param name="configurationsListDocument">The configuration list document from which configuration properties have to be extracted</param>
        /// <returns>Configuration properties table</returns>
        public static Hashtable GetConfigurationsProperties(XPathDocument configurationsListDocument)
        {


            Precondition.ArgumentNotNull(configurationsListDocument, "configurationsListDocument");
            // Retrieves the configurations from the configuration list.
            Hashtable configurationList = new Hashtable();
            try
            {

                XmlNamespaceManager nsmgr = GetConfigurationListNamespaceManager();
                XPathNodeIterator iterator =
                    XPathCache.Select(XPATH_CHILD_STRING + XML_TAG_CONFIGURATIONS + XML_ELEMENT_SEPARATOR +
                                       XPATH_CHILD_STRING + XML_TAG_CONFIGURATION,
                                       configurationsListDocument.CreateNavigator(), nsmgr);
                while (iterator.MoveNext())
                {


                    string id = iterator.Current.GetAttribute(XML_ATTRIBUTE_ID, "");
                    string name = iterator.Current.GetAttribute(XML_ATTRIBUTE_NAME, "");
                    string description = iterator.Current.GetAttribute(XML_ATTRIBUTE_DESCRIPTION, "");
                    string version_number = iterator.Current.GetAttribute(XML_ATTRIBUTE_VERSION, "");
                    string path = iterator.Current.GetAttribute(XML_ATTRIBUTE_PATH, "");
                    // The raw id string is the key, so two configurations with the same id make
                    // Hashtable.Add throw ArgumentException. A missing id or version attribute
                    // gives an empty string, which the Guid or Version constructor rejects.
                    configurationList.Add(id, new ConfigurationProperties(name, new Guid(id), description, new Version(version_number), path));

                }
            }
            catch (FormatException fe)
            {
                throw fe;
            }
            catch (ArgumentNullException ane)
            {
                throw ane;
            }
            catch (ApplicationException aex)
            {
                throw aex;
            }
            catch (ArgumentOutOfRangeException Aoore)
            {
                throw Aoore;
            }
            catch (ArgumentException ae)
            {
                throw ae;
            }
            catch (XmlException xe)
            {
                throw xe;
            }
            catch (NotSupportedException nse)
            {
                throw nse;
            }
            return configurationList;
        }

        /// <summary>
        /// Returns the configuration properties of the configuration whose id is given in the configuration list document
        /// </summary>
        /// <param name="configurationsListDocument">The configuration list document from which configuration properties have to be extracted</param>
        /// <param name="configurationID">Id of the configuration for which the configuration properties have to be extracted from the configuration list</param>
        /// <returns>Configuration properties</returns>
        public static ConfigurationProperties GetConfigurationProperties(XPathDocument configurationsListDocument, string configurationID)
        {

            ConfigurationProperties configurationProperty = null;
            try
            {


                XmlNamespaceManager nsmgr = GetConfigurationListNamespaceManager();
                XPathNodeIterator iterator =
                    XPathCache.Select(XPATH_CHILD_STRING + XML_TAG_CONFIGURATIONS + XML_ELEMENT_SEPARATOR
                                       + XPATH_CHILD_STRING + XML_TAG_CONFIGURATION + "[@id=\"" + configurationID + "\"]",
                                       configurationsListDocument.CreateNavigator(), nsmgr);
                bool isPresent = iterator.MoveNext();

                // Fails when no configuration has this id; if several match, only the first is
                // used.
                Precondition.Check(isPresent, "configuration(id=" + configurationID + ") is missing.");
                configurationProperty = new ConfigurationProperties(iterator.Current.GetAttribute(XML_ATTRIBUTE_NAME, ""), new Guid(iterator.Current.GetAttribute(XML_ATTRIBUTE_ID, "")),
                iterator.Current.GetAttribute(XML_ATTRIBUTE_DESCRIPTION, ""), new Version(iterator.Current.GetAttribute(XML_ATTRIBUTE_VERSION, "")),
                                               iterator.Current.GetAttribute(XML_ATTRIBUTE_PATH, ""));
            }
            catch (FormatException fe)
            {
                throw fe;
            }
            catch (ArgumentNullException ane)
            {
                throw ane;
            }
            catch (ApplicationException aex)
            {
                throw aex;
            }
            catch (ArgumentOutOfRangeException Aoore)
            {
                throw Aoore;
            }
            catch (ArgumentException ae)
            {
                throw ae;
            }
            catch (XmlException xe)
            {
                throw xe;
            }
            catch (NotSupportedException nse)
            {
                throw nse;
            }
            return configurationProperty;
        }

        public static string GetModelName(XPathDocument configurationsListDocument)
        {
            Precondition.ArgumentNotNull(configurationsListDocument, "configurationsListDocument");

            XmlNamespaceManager nsmgr = GetConfigurationListNamespaceManager();
            XPathNodeIterator iterator =
                XPathCache.Select(XPATH_CHILD_STRING + XML_TAG_CONFIGURATIONS + XML_ELEMENT_SEPARATOR
                                   + XPATH_CHILD_STRING + XML_TAG_MODEL,
                                   configurationsListDocument.CreateNavigator(), nsmgr);
            bool isPresent = iterator.MoveNext();

            // Returns null when the list has no model element; a model element with no file
            // attribute gives an empty string.
            if (isPresent) return iterator.Current.GetAttribute(XML_ATTRIBUTE_FILE, string.Empty);
            else return null;

        }

        /// <summary>
        /// Returns the configuration properties of the configuration whose id is given in the configuration list document
        /// </summary>
        /// <param name="fileFinder">File finder giving access to the configuration list document</param>
        /// <param name="configurationID">Id of the configuration for which the configuration properties have to be extracted from the configuration list</param>
        /// <returns>Configuration properties</returns>
        public static ConfigurationProperties GetConfigurationProperties(IFileFinder fileFinder, string configurationID)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ArgumentNotNull(configurationID, "configurationID");
            XPathDocument configurationListDocument = GetConfigurationListDataXPathDocument(fileFinder);
            if (configurationListDocument != null)
            {
                return GetConfigurationProperties(configurationListDocument, configurationID);
            }
            // Returns null only when the loader gives no document; a missing id throws in the
            // overload called above.
            return null;
        }

        // Protected Methods (1) 

        /// <summary>
        /// OnRegisterEvents
        /// </summary>
        /// <param name="eventHub"></param>
        protected override void OnRegisterEvents(EventHub eventHub)
        {
            base.OnRegisterEvents(eventHub);
            // The handler is a new delegate instance; UnRegisterAsListenerForEvent must match it
            // by target and method for unregistering to take effect.
            eventHub.RegisterAsListenerForEvent(typeof(LoadConfigurationList), new LoadConfigurationList.Delegate(GetConfigurationList));
        }

        /// <summary>
        /// OnUnregisterEvents
        /// </summary>
        /// <param name="eventHub"></param>
        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            base.OnUnregisterEvents(eventHub);
            eventHub.UnRegisterAsListenerForEvent(typeof(LoadConfigurationList), new LoadConfigurationList.Delegate(GetConfigurationList));
        }

        // Private Methods (19) 

        /// <summary>
        /// Returns a configurationsList XmlNamespaceManager which is prefixed to the configurationsList schema.
        /// </summary>
        /// <returns>Namespace manager with the configuration list document schema prefixed</returns>
        private static XmlNamespaceManager GetConfigurationListNamespaceManager()
        {
            // Create a NameTable.
            NameTable nt = new NameTable();
            // Create an XmlNamespaceManager for resolving namespaces.
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(nt);
            // Maps the empty prefix to no namespace, so names without a prefix still match
            // elements outside the configurationsList namespace.
            nsmgr.AddNamespace(string.Empty, string.Empty);
            // Every query in this class that uses the configurationsList prefix depends on this
            // mapping; the document's elements must be in this URI or the child paths match
            // nothing.
            nsmgr.AddNamespace(CONFIGURATIONLIST_NAMESPACE_PREFIX, CONFIGURATIONLIST_NAMESPACE_URI);
            return nsmgr;

        }

        private static DataReferenceProperties GetConfigurationListDataReferenceProperties(Version version)
        {
            // Prepare parameters for the MetadataTranslator.ReadDataReference() method.

            // Obtain schema.
            Assembly currentAssembly = Assembly.GetExecutingAssembly();

            // Throws if the embedded schema resource cannot be found, because the stream would
            // then be null.
            XmlSchema configurationListSchema = XmlSchema.Read(currentAssembly.GetManifestResourceStream(CONFIGURATIONLIST_SCHEMA_LOCATION),
            null);
            XmlSchemaSet configurationListSchemaSet = new XmlSchemaSet();
            configurationListSchemaSet.Add(configurationListSchema);

            DataReferenceProperties configurationListDataReferenceProperties =
              new DataReferenceProperties(CONFIGURATIONLIST_NAMESPACE_PREFIX,
                                       configurationListSchemaSet,
                                       new ValidationEventHandler(SchemaValidationEventHandler), PrepareTransformCollections(version, currentAssembly),
                                       new Version(ThreeKOKnowledgeObject.CurrentDataVersion));
            return configurationListDataReferenceProperties;
        }

        /// <summary>
        /// Loads the configuration list and sends events containing the available configurations in turn.
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="loadConfigurationListArguments"></param>
        private void GetConfigurationList(object Sender, LoadConfigurationList.Arguments loadConfigurationListArguments)
        {
            string sourceModelLocation = string.Empty;

            sourceModelLocation = loadConfigurationListArguments.ValueObject.Source3KOFilePath;

            // GetConfigurationListData throws if the list cannot be read, so the root element
            // passed on is never from a null document.
            XmlDocument xmlDocConfigurationList = GetConfigurationListData(sourceModelLocation);

            SendAvailableConfigurations(xmlDocConfigurationList.DocumentElement);

        }

        /// <summary>
        /// Sends the available configurations as an event.
        /// </summary>
        /// <param name="configurationListDocumentRoot">Root node of the configuration list 3KO file.</param>
        private void SendAvailableConfigurations(XmlElement configurationListDocumentRoot)
        {
            // Check that the root node is valid.
            Precondition.Check(configurationListDocumentRoot != null, "ConfigurationsListDataLoader: root node cannot be node.");

            // When no hub is registered under this key the event is skipped and nothing is sent.
            EventHub eventHub = EventHubController.Instance[EventHubKey];
            if (eventHub != null)
            {
                // Sent an event containing a name-value collection of the available configurations
                ConfigurationsAvailable.Arguments.Values configurationValues = new ConfigurationsAvailable.Arguments.Values();

                // Get all the configuration nodes
                XmlNamespaceManager nsmgr = GetConfigurationListNamespaceManager();
                // The descendant axis collects configuration elements at any depth, not just those
                // directly under configurations as in the other queries.
                XmlNodeList configurationListNodes = configurationListDocumentRoot.SelectNodes(XPATH_DESCENDANT_STRING + XML_TAG_CONFIGURATION, nsmgr);
                foreach (XmlNode node in configurationListNodes)
                {
                    // Build the values object
                    configurationValues.ConfigurationsDetails.Add(((XmlAttribute)node.Attributes.GetNamedItem(XML_ATTRIBUTE_NAME)).Value,
                  ((XmlAttribute)node.Attributes.GetNamedItem(XML_ATTRIBUTE_DESCRIPTION)).Value);

                }

                // Invoke the delegate
                ConfigurationsAvailable.Arguments eventArguments = new ConfigurationsAvailable.Arguments(configurationValues);
                // The ConfigurationsAvailable event is raised synchronously on the caller's
                // thread, with this loader as the sender.
                eventHub.Events[typeof(ConfigurationsAvailable)].Invoke(this, eventArguments);
            }
        }
        /// <summary>
        /// Returns the requested PCM configurations list data.
        /// </summary>
        /// <param name="sourceModelLocation"></param>
        /// <returns></returns>
        public static XmlDocument GetConfigurationListData(string sourceModelLocation)
        {
            Precondition.Check(sourceModelLocation != null && sourceModelLocation.Length > 0, "GetConfigurationListData: source model location is invalid.");

            // The path must point to a packaged knowledge object archive that holds
            // configurationsList.xml at its root.
            ZipFile zipFile = new ZipFile(sourceModelLocation);

            XmlDocument result = null;
            using (Stream fileStream = zipFile.OpenInnerFile(CONFIGURATION_LIST_PATH))
            {
                // Find out which version can the configurations list be loaded with.
                Version version = DetectListVersion(fileStream);

                result = MetadataTranslator.ReadDataReference(
                    sourceModelLocation,
                    CONFIGURATION_LIST_PATH,
                GetConfigurationListDataReferenceProperties(version));

            }
            // If the file is not an I_DEAS configurations list, result may be null.
            // (Postcondition)
            Postcondition.Check(result != null, "GetConfigurationListData must return valid XmlDocument.");

            return result;

        }
        /// <summary>
        /// Returns the requested configuration list data.
        /// </summary>
        /// <param name="fileFinder"></param>
        /// <returns></returns>
        public static XmlDocument GetConfigurationListData(FileFinder fileFinder)
        {
            Precondition.ObjectNotNull(fileFinder, "fileFinder");
            XmlDocument result = null;

            Version version;
            using (Stream fileStream = fileFinder.GetStream(KOFiles.ConfigurationList))
            {
                // Find out which version can the configurations list be loaded with.
                version = DetectListVersion(fileStream);
            }
            result = MetadataTranslator.ReadDataReference(
                    fileFinder,
                    CONFIGURATION_LIST_PATH,
                GetConfigurationListDataReferenceProperties(version));

            // If the file is not an I_DEAS configurations list, result may be null.
            // (Postcondition)
            Postcondition.Check(result != null, "GetConfigurationListData must return valid XmlDocument.");

            return result;

        }

        /// <summary>
        /// Returns the requested PCM configurations list data.
        /// </summary>
        /// <param name="sourceModelLocation"></param>
        /// <returns></returns>
        public static XPathDocument GetConfigurationListDataXPathDocument(string sourceModelLocation)
        {
            Precondition.Check(sourceModelLocation != null && sourceModelLocation.Length > 0, "GetConfigurationListData: source model location is invalid.");

            ZipFile zipFile = new ZipFile(sourceModelLocation);

            using (Stream fileStream = zipFile.OpenInnerFile(CONFIGURATION_LIST_PATH))
            {
                return GetConfigurationListData(fileStream);
            }
        }
        public static XPathDocument GetConfigurationListDataXPathDocument(IFileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(fileFinder, "file finder");
            using (Stream configList = fileFinder.GetStream(KOFiles.ConfigurationList))
            {
                return GetConfigurationListData(configList);
            }
        }

        public static XPathDocument GetConfigurationListDataXPathDocument(Stream configurationListStream)
        {
            Precondition.ArgumentNotNull(configurationListStream, "configurationListStream");
            return GetConfigurationListData(configurationListStream);
        }

        public static XPathDocument GetConfigurationListData(Stream dataStream)
        {
            Precondition.ArgumentNotNull(dataStream, "dataStream");

            // Find out which version can the configurations list be loaded with.
            // Read is as an XPathDocument

            XPathDocument metadata = new XPathDocument(dataStream);

            // The version is read from the raw document before any upgrade, because it decides
            // which transforms PrepareTransformCollections adds.
            Version version = DetectListVersion(metadata);

            Assembly executingAssembly = Assembly.GetExecutingAssembly();

            StringCollection metadataXsdLocations = new StringCollection();
            metadataXsdLocations.Add(CONFIGURATIONLIST_SCHEMA_LOCATION);

            // Validates against the embedded schema and applies the upgrade transforms for the
            // detected version, giving back a read-only document.
            return MetadataTranslator.RetrieveReadOnlyMetadata(
                metadata,
                CONFIGURATIONLIST_NAMESPACE_PREFIX,
                version,
                null,
                metadataXsdLocations,
                PrepareTransformCollections(version, executingAssembly),
                null);
        }

        /// <summary>
        /// Searches for configurationsList metadata in the stream passed in and returns its version number
        /// </summary>
        /// <param name="dataStream"></param>
        /// <returns></returns>
        private static Version DetectListVersion(Stream dataStream)
        {
            Precondition.ArgumentNotNull(dataStream, "dataStream");

            XmlDocument metadata = new XmlDocument();
            metadata.Load(dataStream);

            // The search matches on local name only, so a metadata element is found whatever
            // namespace it is in and at any depth, unlike the namespaced child path used by
            // GetConfigurationsListMetadataVersion.
            XmlNode metadataNode = metadata.DocumentElement.SelectSingleNode(MetadataNodeSearchString);
            if (metadataNode != null)
            {
                // A metadata element without a version attribute makes the indexer return null and
                // this line throws; a malformed value such as "1" or "abc" makes the Version
                // constructor throw.
                return new Version(metadataNode.Attributes[XML_ATTRIBUTE_VERSION].Value);
            }
            else
            {
                // A list with no metadata element is taken to be version 1.0, so it will be passed
                // through the upgrade stylesheet.
                return new Version(Version1_0);
            }
        }

        /// <summary>
        /// Searches for configurationsList metadata in the XPathDocument passed in and returns its version number
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        private static Version DetectListVersion(XPathDocument document)
        {
            Precondition.ArgumentNotNull(document, "document");

            XPathNavigator documentNavigator = document.CreateNavigator();
            XPathNavigator metadataNavigator = documentNavigator.SelectSingleNode(MetadataNodeSearchString);

            if (metadataNavigator != null)
            {
                string value = metadataNavigator.GetAttribute(XML_ATTRIBUTE_VERSION, string.Empty);
                // An empty or missing version attribute gives an empty string here, which the
                // Version constructor rejects, so the caller gets an exception rather than the 1.0
                // default.
                return new Version(value);
            }
            else
            {
                return new Version(Version1_0);
            }
        }

        /// <summary>
        /// Schema validation event handler that throws an exception if validation fails.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="validationEventArguments">Validation event arguments.</param>
        private static void SchemaValidationEventHandler(object sender, ValidationEventArgs validationEventArguments)
        {
            // Any schema warning or error is turned into an exception, so a list that fails
            // validation is never returned.
            throw new XmlException(validationEventArguments.Message);
        }

        private static ArrayList PrepareTransformCollections(Version version, Assembly executingAssembly)
        {
            ArrayList transformsCollection = new ArrayList();

            // Lists older than 1.1 (including files with no metadata, which count as 1.0) get the
            // embedded stylesheet so they are upgraded before use; a 1.1 or newer list gets an
            // empty collection and is read as it stands.
            if (version < new Version(Version1_1))
            {
                XPathDocument configurationListTransform =
                new XPathDocument(executingAssembly.GetManifestResourceStream(CONFIGURATIONLIST_TRANSFORM_STYLESHEET));
                transformsCollection.Add(configurationListTransform);

            }

            return transformsCollection;
        }
        #endregion Methods 
    }
}
