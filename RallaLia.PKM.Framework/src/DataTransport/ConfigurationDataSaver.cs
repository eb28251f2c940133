/*
 * Saves the active configuration of a knowledge object through a file finder and reports progress
 * on the event hub. StartSavingConfiguration stamps the active configuration's modified time in
 * the configurations list and writes the list plus its backup. FinishSavingConfiguration compares
 * the stored configuration version with the current data version. If it is older, it rewrites the
 * configuration file and the list to the current version and to .zmd paths, then refreshes the
 * file finder. It then raises ConfigurationSaved and ContextModified. Every step reads the active
 * configuration's name or ID from the shared context, and the hub is looked up again on each call,
 * so a missing hub silently skips the events.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.Events;
using System.Windows.Forms;

namespace RallaLia.PKM.Framework.DataTransport
{
    /// <summary> Given a event hub event handlers will save the 3K knowledge object. </summary>
    public class ConfigurationDataSaver : SimpleEventAwareBase
    {
        /// <summary>
        /// Used when the configurations list could not be read: a root element in the
        /// configurationsList namespace with no configuration children.
        /// </summary>
        private static readonly string EMPTY_CONFIGURATION_XML = "<configurationsList:configurations xmlns:configurationsList=\"urn:rallalia:pkm:configurationsList\"></configurationsList:configurations>";

        private static readonly string CONFIGURATION_TAG_NAME = "configuration";
        private static readonly string NAME_ATTRIBUTE_NAME = "name";
        private static readonly string MODIFIED_ATTRIBUTE_NAME = "modified";
        private static readonly string VERSION_ATTRIBUTE_NAME = "version";

        private static readonly string CONFIGURATION_XPATH_QUERY_STRING = "descendant::{0}[@{1}=\"{2}\"]";
        private static readonly string CONFIGURATIONLIST_NAMESPACE_PREFIX = "configurationsList";
        private static readonly string CONFIGURATIONLIST_NAMESPACE_URI = "urn:rallalia:pkm:configurationsList";

        private static readonly string Version = "version";
        private static readonly string MetadataTagName = "metadata";
        /// <summary>
        /// Matching on local-name() ignores prefixes and namespaces, so these queries need no
        /// namespace manager.
        /// </summary>
        private static readonly string NameSearchPath = "//*[local-name()='{0}']";
        private static readonly string NameAndIdSearchPath = "//*[local-name()='{0}' and @id='{1}']";
        private static readonly string PathAttribute = "path";
        /// <summary>
        /// Passed to GetElementsByTagName, so it is matched as a literal qualified name including
        /// the "configuration" prefix, not evaluated as XPath.
        /// </summary>
        private static readonly string DataReferenceSearchPath = "configuration:data_reference";
        /// <summary>
        /// The C# literal is the two characters ".\", which is why the prefix is stripped with
        /// Substring(2).
        /// </summary>
        private static readonly string DirectorySeparator = ".\\";

        private static readonly string SavingMessage = "Saving configuration : {0}";
        private static readonly string UpdatingMessage = "Updating configuration : {0}";

        /// <summary>
        /// Supplies the ActiveConfiguration whose name and ID drive every lookup; it must have an
        /// active configuration before saving starts.
        /// </summary>
        private KnowledgeObjectContext m_KnowledgeObjectContext = null;

        
        /// <summary> Constructs <see cref="ConfigurationDataSaver" /> given a 
        /// hub for which it subscribes. And a value to the context for
        /// which the object is to save. </summary>
        public ConfigurationDataSaver(object eventHubKey, KnowledgeObjectContext context) : base()
        {
            Precondition.ArgumentNotNull(context, "context");

            m_KnowledgeObjectContext = context;
            this.RegisterForEventNotification(eventHubKey);
        }

        #region ' KNOWLEDGE OBJECT SAVING '

        /// <summary>Starts the configuration saving process.</summary>
        /// <param name="fileFinder">File finder of the knowledge object being saved.</param>
        public void StartSavingConfiguration(FileFinder fileFinder)
        {
            // The early checks fail before any file is touched.
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            Precondition.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObject");
            Precondition.ObjectNotNull(m_KnowledgeObjectContext.ActiveConfiguration, "ActiveConfiguration");

            // Only InvalidCastException is reported here; other failures, such as a list with no
            // configurations, propagate to the caller.
            try 
            {
                //save the new modified time on the configuration in configuration list
				UpdateActiveConfigurationLastModifiedDate(fileFinder);

                //update the status bar
                FireUpdateStatusBarEvent(string.Format(SavingMessage, m_KnowledgeObjectContext.ActiveConfiguration.Name));
            }
            catch(InvalidCastException e)
            {
                MessageBox.Show(@"SaveConfiguration: " + e.Message);
            }
        }

        ///<summary>Used to determine if the dataset needs to be updated before continuing.</summary>
        public bool ConfigurationNeedsUpdating(FileFinder fileFinder)
        {
            // Reloads the list from storage, so it compares against the last written version, not
            // an in-memory copy.
            ConfigurationProperties config = ConfigurationsListDataLoader.GetConfigurationProperties(ConfigurationsListDataLoader.GetConfigurationListDataXPathDocument(fileFinder),
                m_KnowledgeObjectContext.ActiveConfiguration.ID);
            System.Version currentVersion = new System.Version(ThreeKOKnowledgeObject.CurrentDataVersion);
            // System.Version compares component by component, e.g. 1.2 < 1.10 is true and 2.0 <
            // 2.0 is false, so an equal version skips the upgrade.
            return config.Version < currentVersion;
        }

        ///<summary>Completes the process of saving a configuration.</summary>
        public void FinishSavingConfiguration(FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            EventHub hub = EventHubController.Instance[base.EventHubKey];
          
            // Short-circuit means the version check and upgrade run only when a hub exists.
            if(hub != null && ConfigurationNeedsUpdating(fileFinder))
            {
                // The steps below run in this order: the configuration file is rewritten under its
                // .zmd path first, then the list is changed to point at that path, then the finder
                // is given the reloaded properties.
                Hashtable configs = ConfigurationsListDataLoader.GetConfigurationsProperties(fileFinder);
                string id = m_KnowledgeObjectContext.ActiveConfiguration.ID;    
                ConfigurationProperties properties = configs[id] as ConfigurationProperties;          
                FireUpdateStatusBarEvent(String.Format(UpdatingMessage, properties.Name));
                UpdateConfigurationDocument(new Guid(id), fileFinder);
                UpdateVersionInConfigurationList(fileFinder);            
                fileFinder.SetConfiguration(ConfigurationsListDataLoader.GetConfigurationProperties(fileFinder, id), true);            
            }

            FireFinishSavingConfiguration(fileFinder);
        }

        ///<summary>Writes new modified time in configuration list.</summary>
        private void UpdateActiveConfigurationLastModifiedDate(FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // Returns an empty document, with no child nodes, when the list cannot be loaded.
            XmlDocument configurationListContent = GetConfigurationList(fileFinder);
            
			//If configuration list is empty, 
			//load configuration list as a blank configuration list
            if(configurationListContent.ChildNodes.Count < 1)
            {
                // In this branch no modified date is written; an empty list is simply saved.
                configurationListContent.LoadXml(EMPTY_CONFIGURATION_XML);
            }
            else
            {
				// Throw exception if configuration list does not contain any configuration
				if (configurationListContent.GetElementsByTagName(CONFIGURATIONLIST_NAMESPACE_PREFIX+":"+CONFIGURATION_TAG_NAME).Count == 0)
				{
					// A list whose root has no configuration children is treated as corrupt rather
					// than silently rewritten.
					throw new MissingKnowledgeObjectConfigurationException();
				}
				
				// Create a new name table
				System.Xml.NameTable nt = new NameTable();

				// Create the nmaespace manager for the specified name table.
				XmlNamespaceManager nsmgr = new XmlNamespaceManager(nt);
				nsmgr.AddNamespace(CONFIGURATIONLIST_NAMESPACE_PREFIX, CONFIGURATIONLIST_NAMESPACE_URI);

				// Select the node
				XmlNode configuration = configurationListContent.DocumentElement.SelectSingleNode(string.Format(CONFIGURATION_XPATH_QUERY_STRING, CONFIGURATIONLIST_NAMESPACE_PREFIX+":"+CONFIGURATION_TAG_NAME, NAME_ATTRIBUTE_NAME, m_KnowledgeObjectContext.ActiveConfiguration.Name), nsmgr);

				//Get the attribute 
				if (configuration != null)
				{
					// The attribute is only updated when it already exists; a missing modified
					// attribute is not created.
					XmlAttribute modifiedattribute = configuration.Attributes[MODIFIED_ATTRIBUTE_NAME];
					if (modifiedattribute != null)
					{
						// The "u" pattern writes yyyy-MM-dd HH:mm:ssZ.
						modifiedattribute.Value = DateTime.Now.ToString("u");
					}
				}
            }

            // The list is saved even when no configuration matched the active name.
            PerformSerialization(fileFinder, configurationListContent);
        }

        ///<summary>Method is used to update the configuration list. Updates the version as well
        ///as the extension type corresponding to that version.</summary>
        private void UpdateVersionInConfigurationList(FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            XmlDocument configurationListContent = GetConfigurationList(fileFinder);
			
			// Every metadata element in the list, not only the active configuration's, gets the
			// current version. Each one must carry a version attribute.
			XmlNodeList nmmd = configurationListContent.SelectNodes(String.Format(NameSearchPath, MetadataTagName));
			foreach(XmlNode node in nmmd)
			{
				node.Attributes[Version].Value = ThreeKOKnowledgeObject.CurrentDataVersion;
			}

			//Update the configuration version & extension as well
			XmlNodeList configurations = configurationListContent.SelectNodes(String.Format(NameAndIdSearchPath, CONFIGURATION_TAG_NAME, m_KnowledgeObjectContext.ActiveConfiguration.ID));
			// Duplicate or missing IDs stop the upgrade before anything is written.
			Invariant.Check(configurations.Count == 1, "There should be exactly one configuration with the specified ID.");
			configurations[0].Attributes[Version].Value = ThreeKOKnowledgeObject.CurrentDataVersion;
			// Keeps the list's path in step with the .zmd file that UpdateConfigurationDocument
			// saved.
			configurations[0].Attributes[PathAttribute].Value = MetadataTranslator.UpdateFileExtensionToZmd(configurations[0].Attributes[PathAttribute].Value);                        
			
            PerformSerialization(fileFinder, configurationListContent);
        }

        ///<summary>Performs the serialization operation on the given xmlDocument, writes current xmlDocument to disk.</summary>
        private void PerformSerialization(FileFinder fileFinder, XmlDocument configurationDocumentToSerialize)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");            
            Precondition.ArgumentNotNull(configurationDocumentToSerialize, "Can not serialize an XML document that is null");

			// The list is serialized once into memory and the same bytes are written to both the
			// list and its backup.
			using (MemoryStream ms = new MemoryStream())
			{
				XmlSerializer configurationSerializer = new XmlSerializer(typeof(XmlDocument));
				configurationSerializer.Serialize(ms, configurationDocumentToSerialize);
				// Rewinding is needed before each save; without it the stream would be read from
				// its end and the file would get no content.
				ms.Position = 0;
				fileFinder.SaveStream(KOFiles.configurationsList, ms);

				// Save the Backup as well.
				ms.Position = 0;
				fileFinder.SaveStream(KOFiles.configurationList_bak, ms);
				
				ms.Close();
			}
        }

        /// <summary>Updates passed configuration document with version attribute and transformed data references.</summary>
        private void UpdateConfigurationDocument(Guid configurationID, FileFinder fileFinder)
        {
            // An empty GUID would not identify any configuration file.
            Precondition.Check(!configurationID.Equals(Guid.Empty), "UpdateConfigurationDocument: configuration ID cannot be empty.");
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            // The path is taken before the content changes and is converted to .zmd at the end, so
            // the upgraded document is saved under the new extension.
            string path  = ConfigurationsManager.GetConfigurationFilePath(fileFinder, configurationID);
            XmlDocument configurationContent = ConfigurationsManager.GetConfigurationData(fileFinder, configurationID);
            // Sets the version attribute with no namespace, which the postcondition reads back.
            configurationContent.DocumentElement.SetAttribute(VERSION_ATTRIBUTE_NAME, String.Empty, ThreeKOKnowledgeObject.CurrentDataVersion);

            XmlNodeList dataReferences = configurationContent.DocumentElement.GetElementsByTagName(DataReferenceSearchPath);            
            string currentPath;
            foreach (XmlElement currentDataReference in dataReferences)
            {
                // A path beginning with ".\" loses those two characters after the extension
                // change, e.g. ".\parts\x" becomes "parts\x".
                currentPath = MetadataTranslator.UpdateFileExtensionToZmd(currentDataReference.Attributes[PathAttribute].Value);
                //Substring to remove extraneous characters
                if (currentPath.StartsWith(DirectorySeparator)) currentPath = currentPath.Substring(2);
                currentDataReference.Attributes[PathAttribute].Value = currentPath;
            }

            path = MetadataTranslator.UpdateFileExtensionToZmd(path);
            using (MemoryStream ms = new MemoryStream())
            {
                configurationContent.Save(ms);
                // Rewound so SaveStream reads the whole saved document.
                ms.Seek(0, SeekOrigin.Begin);
                fileFinder.SaveStream(path, ms);
            }
            
            // Checks the in-memory document only, not the file written above.
            Postcondition.Check(configurationContent.DocumentElement.GetAttribute(VERSION_ATTRIBUTE_NAME).Equals(ThreeKOKnowledgeObject.CurrentDataVersion), "UpdateConfigurationDocument: version was not updated successfully.");
        }

        ///<summary>Completes the wiring of the configuration saving data.</summary>
        private void FireFinishSavingConfiguration(FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");
            EventHub currentHub = EventHubController.Instance[base.EventHubKey];
          
            if(currentHub != null)
            {
                // ConfigurationSaved fires before ContextModified. The false value passed to
                // ContextModified marks the context as no longer modified after the save.
                currentHub.Events[typeof(ConfigurationSaved)].Invoke(this, new ConfigurationSaved.Arguments(new ConfigurationSaved.Arguments.Values(fileFinder.KOPath, m_KnowledgeObjectContext, fileFinder)));

                ContextModified.Arguments.Values values = new ContextModified.Arguments.Values(m_KnowledgeObjectContext, false);
                currentHub.Events[typeof(ContextModified)].Invoke(this, new ContextModified.Arguments(values));
            }
        }

        /// <summary>Method used to update status bar messages.</summary>
        private void FireUpdateStatusBarEvent(string message)
        {
            EventHub currentHub = EventHubController.Instance[base.EventHubKey];
            if(currentHub != null)
            {
                // With no hub, the status message is dropped without error.
                currentHub.Events[typeof(UpdateStatusBar)].Invoke(this, new UpdateStatusBar.Arguments(new UpdateStatusBar.Arguments.Values(message)));
            }        
        }

        ///<summary>Given the associated file finder, returns a list of configurations.</summary>
        private XmlDocument GetConfigurationList(FileFinder fileFinder)
        {
            Precondition.ObjectNotNull(fileFinder, "fileFinder");

            // May be null when no list exists, giving the empty document that
            // UpdateActiveConfigurationLastModifiedDate checks for.
            XPathDocument configurationListDocument = ConfigurationsListDataLoader.GetConfigurationListDataXPathDocument(fileFinder);
			XmlDocument returnValue = new XmlDocument();

			if (configurationListDocument != null)
			{
				// The XPathDocument is read-only, so its markup is reparsed into an XmlDocument
				// that can be edited and saved.
				returnValue.LoadXml(configurationListDocument.CreateNavigator().InnerXml);
			}

			return returnValue;
        }

        #endregion ' KNOWLEDGE OBJECT SAVING '
    }
}
