using System;
using System.Collections;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Soap;
using System.Reflection;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.Extensibility;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.FileManagement;
using Mvp.Xml.Common.XPath;

namespace  RallaLia.PKM.Framework.DataTransport
{
	///<summary> Given a event hub event handlers will load the 3K data for active
	///view objects.</summary>
	public class ConfigurationDataLoader : SimpleEventAwareBase
	{
		///<summary>The relative path to Configurations list file as stored in NGN file.</summary>
		private const string CONFIGURATION_LIST_PATH = "configurationsList.xml";

		///<summary>Metadata file reference type for task.</summary>
		private const string TASK_REFERENCE_TYPE = "task";

		///<summary>Metadata file reference type for label.</summary>
		private const string LABEL_REFERENCE_TYPE = "label";

		///<summary>Metadata file reference type for link.</summary>
		private const string LINK_REFERENCE_TYPE = "link";

		///<summary>Metadata file reference type for callout.</summary>
		private const string CALLOUT_REFERENCE_TYPE = "callout";

		///<summary>Metadata file reference type for hierarchy</summary>
		private const string HIERARCHY_REFERENCE_TYPE = "hierarchy";
	
		///<summary>Metadata file reference type for guide</summary>
		private const string GUIDE_REFERENCE_TYPE = "guide";
	
		///<summary>Metadata file reference type for general setting</summary>
		private const string GENERAL_SETTINGS_REFERENCE_TYPE = "setting";

		///<summary>Metadata file reference type for mobilizer settings</summary>
		private const string MOBILIZER_SETTINGS_REFERENCE_TYPE = "mobilizerSetting";
	
		///<summary>Metadata file reference type for viewport </summary>
		private const string VIEWPORT_REFERENCE_TYPE = "viewport";

		///<summary>Metadata file reference type for animations element</summary>
		private const string ANIMATION_REFERENCE_TYPE = "animations";

		///<summary> Metadata file reference type for camera information element</summary>
		private const string CAMERA_REFERENCE_TYPE = "camera";

		///<summary> Metadata file reference type for Startup configuration element </summary>
		private const string START_UP_REFERENCE_TYPE = "startup";

		///<summary>Constant used to prefix the configuration namespace.</summary>
		private const string CONFIGURATION_NAMESPACE_PREFIX = "configuration";

		///<summary>Constant for information namespace.</summary>
		private const string CONFIGURATION_NAMESPACE_URI = "urn:rallalia:pkm:configuration";

		///<summary>XPath 1.0 descendant axis.</summary>
		private const string XPATH_DESCENDANT_STRING = "descendant::configuration:";

		///<summary>XPath 1.0 child axis.</summary>
		private const string XPATH_CHILD_STRING = "child::configuration:";

		///<summary>String that identifies knowledge object data reference in a Configuration file</summary>
		private const string HIERARCHY_DATA_REFERENCE = "data_reference[@type=\"hierarchy\"]";

		///<summary>Constant used as an element separator.</summary>
		private const string XML_ELEMENT_SEPARATOR = "/";

		///<summary>Constant used as an prefix separator.</summary>
		private const string XML_PREFIX_SEPARATOR = ":";

		///<summary>Constant for configuration element name.</summary>
		private const string XML_TAG_CONFIGURATION = "configuration";

		///<summary>Constant for data reference element.</summary>
		private const string XML_TAG_DATA_REFERENCE = "data_reference";

		///<summary>Constant for data reference path attribute.</summary>
		private const string XML_ATTRIBUTE_PATH = "path";

		///<summary>Constant for data reference type attribute.</summary>
		private const string XML_ATTRIBUTE_TYPE = "type";

		///<summary>String that identifies a callout data reference in a configuration file.</summary>
		private const string CalloutDataReference = "data_reference[@type=\"callout\"]";

		///<summary>Contains information that can be retrieved as part of the three knowledge object.</summary>
		private IKnowledgeObjectContext m_KnowledgeObjectContext = null;

		///<summary>Contains metadata reference types as keys and the xml attributes associated as value</summary>
		private Hashtable m_ReferenceTypeCollection = new Hashtable();

		///<summary>Constructor.</summary>
		public ConfigurationDataLoader(object eventHubKey, IKnowledgeObjectContext context) : base()
		{
			//Verify the context is not null
			Precondition.Check(context != null, "ConfigurationDataLoader Constructor: context object is null.");
			// The context is stored before registering with the hub, so a handler raised during
			// registration never sees a null context.
			m_KnowledgeObjectContext = context;   
			this.RegisterForEventNotification(eventHubKey);
		}

		///<summary>Releases the held context.</summary>
		public override void Dispose()
		{
			// The base releases its hub registration first; the context is cleared afterwards, so
			// later calls on this instance would see a null context.
			base.Dispose();
			m_KnowledgeObjectContext = null;
		}

		///<summary>Reads the configuration schema file to get allowed list of metadata references and metadata attributes</summary>
		private DataReferenceProperties GetConfigurationDataReferenceProperties()
		{
			// The schema and the transform stylesheet are both read from resources embedded in
			// this assembly, not from the knowledge file.
			Assembly myAssembly = Assembly.GetExecutingAssembly();
			XmlSchema configurationSchema = XmlSchema.Read(myAssembly.GetManifestResourceStream(ConfigurationsManager.CONFIGURATION_SCHEMA_LOCATION), null);
			XmlSchemaSet schemaSet = new XmlSchemaSet();
			schemaSet.Add(configurationSchema);

			// Data references are validated against the embedded schema, and any validation
			// problem is raised as an exception by the handler below. The current data version is
			// the target for upgrading older configurations.
			DataReferenceProperties properties = new DataReferenceProperties(CONFIGURATION_NAMESPACE_PREFIX, schemaSet, new System.Xml.Schema.ValidationEventHandler(SchemaValidationEventHandler), 
				PrepareTransformCollections(myAssembly), new Version(ThreeKOKnowledgeObject.CurrentDataVersion));
			return properties;
		}

		///<summary>Used to Schema validations.</summary>
		private void SchemaValidationEventHandler(object sender, ValidationEventArgs validationEventArguments)
		{
			// Warnings are treated like errors here, so any validation event stops the load
			// instead of being logged.
			throw new XmlException(validationEventArguments.Message);
		}	
		///<summary>Changes the active configuration with the given configuration name.</summary>
		public void SetActiveConfiguration(ConfigurationProperties configuration, FileFinder fileFinder)
		{
			// no exceptions are caught while the active configuration is being set
			SetActiveConfiguration(configuration, true, fileFinder);
		}

		///<summary>Changes the active configuration with the given configuration name.</summary>
		///<remarks>Allows to specify if the initial state should be set or not.</remarks>
		public void SetActiveConfiguration(ConfigurationProperties configuration, bool setInitialState, FileFinder fileFinder)
		{
			// no exceptions are caught while the active configuration is being set
			SetActiveConfiguration(configuration, setInitialState, fileFinder, new ExcludedNodesManager());
		}

		///<summary>Changes the active configuration with the given configuration name.</summary>
		///<remarks>Allows to specify if the initial state should be set or not.</remarks>
		public void SetActiveConfiguration(ConfigurationProperties configuration, bool setInitialState, FileFinder fileFinder, IExcludedNodesManager excludedPartsManager)
		{
			// A new configuration object is built on every call, and the caller's excluded-nodes
			// manager is passed through unchanged.
			KnowledgeObjectConfiguration context = new KnowledgeObjectConfiguration(configuration.Name, configuration.ID, base.EventHubKey, m_KnowledgeObjectContext, fileFinder, excludedPartsManager);

			// Activation is only supported for the framework's own context type, because the cast
			// below relies on it.
			Invariant.Check(m_KnowledgeObjectContext is Framework.ObjectManagement.KnowledgeObjectContext, "Unsupported type");
		
			((Framework.ObjectManagement.KnowledgeObjectContext)m_KnowledgeObjectContext).SetActiveConfiguration(context, setInitialState, fileFinder);
		}

		///<summary>Adds the metadata file to the configuration file.</summary>
		public static void AddMetadataPath(XmlDocument configurationDocument, string referenceType, string referencePath)
		{
			// Validate the Argument
			Precondition.ArgumentNotNull(configurationDocument, "configurationDocument");
			Precondition.ArgumentNotNull(referenceType, "referenceType");
			Precondition.ArgumentNotEmpty(referenceType, "referenceType");
			Precondition.ArgumentNotNull(referencePath, "referencePath");
			Precondition.ArgumentNotEmpty(referencePath, "referencePath");

			// Create new data reference element
			XmlElement referenceElement = configurationDocument.CreateElement(CONFIGURATION_NAMESPACE_PREFIX, XML_TAG_DATA_REFERENCE, CONFIGURATION_NAMESPACE_URI);

			// Create a new attribute called type
			XmlAttribute typeAttribute = configurationDocument.CreateAttribute(XML_ATTRIBUTE_TYPE);
			typeAttribute.Value = referenceType;

			// Append the attribute to the element.
			referenceElement.Attributes.Append(typeAttribute);

			// Create a new attribute called path
			XmlAttribute pathAttribute = configurationDocument.CreateAttribute(XML_ATTRIBUTE_PATH);
			pathAttribute.Value = referencePath;

			// Append the attribute to the element.
			referenceElement.Attributes.Append(pathAttribute);
			// The new reference is always appended as the last child of the document element;
			// adding the same type and path twice gives two elements.
			configurationDocument.DocumentElement.AppendChild(referenceElement);
		}

		///<summary>Retrieves the list of metadata paths contained in the configuration file.</summary>
		public static XPathNodeIterator GetMetadataPaths(XPathDocument configurationDocument)
		{
			Precondition.ArgumentNotNull(configurationDocument, "configurationDocument");

			// Create navigator and namespace manager
			XPathNavigator configurationNavigator = configurationDocument.CreateNavigator();
			System.Xml.XmlNamespaceManager namespaceManager = new XmlNamespaceManager(configurationNavigator.NameTable);
			// The configuration prefix must be registered, because XPath 1.0 cannot match prefixed
			// element names without a namespace binding.
			namespaceManager.AddNamespace(String.Empty, String.Empty);
			namespaceManager.AddNamespace(CONFIGURATION_NAMESPACE_PREFIX, CONFIGURATION_NAMESPACE_URI);

			return GetMetadataPaths(configurationDocument, configurationNavigator, namespaceManager);
		}

		///<summary>Retrieves the list of metadata paths contained in the configuration file.</summary>
		private static XPathNodeIterator GetMetadataPaths(XPathDocument configurationDocument, XPathNavigator configurationNavigator, XmlNamespaceManager namespaceManager)
		{		
			// The query is child::configuration:configuration/configuration:data_reference. It
			// only matches references directly under a root configuration element in the
			// configuration namespace, and an empty document gives an empty iterator.
			return XPathCache.Select(XPATH_CHILD_STRING + XML_TAG_CONFIGURATION + XML_ELEMENT_SEPARATOR + CONFIGURATION_NAMESPACE_PREFIX + XML_PREFIX_SEPARATOR + XML_TAG_DATA_REFERENCE, configurationNavigator, namespaceManager);
		}

		///<summary>Shows the exception message.</summary>
		private void ShowLoadingFailMessage(string errorMessage)
		{
			// This blocks the caller until the user closes the box, so it must be called on the UI
			// thread.
			MessageBox.Show(errorMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		///<summary>Completes the wiring of the configuration loading.</summary>
		private void FinishLoadingConfiguration(KnowledgeObjectConfiguration newConfiguration)
		{
			Precondition.Check(newConfiguration != null, "FinishLoadingConfiguration: newConfiguration cannot be null.");
			// Without a hub registered for this key the event is skipped without notice rather
			// than raising an error.
			EventHub currentHub = EventHubController.Instance[base.EventHubKey];

			if (currentHub != null)
			{
				ConfigurationLoaded.Arguments.Values values = new ConfigurationLoaded.Arguments.Values(newConfiguration, m_KnowledgeObjectContext);
				ConfigurationLoaded.Arguments args = new ConfigurationLoaded.Arguments(values);

				// fire the framework events through the helper method
				currentHub.Events[typeof(ConfigurationLoaded)].Invoke(this, args);
			}
		}

        ///<summary>Prepares the transform collections.</summary>
        private ArrayList PrepareTransformCollections(Assembly executingAssembly)
        {
            // The list holds only the default stylesheet, so every upgrade runs through that
            // single transform.
            ArrayList CompleteTransformCollection = new ArrayList();

            //Reading the Default StyleSheet
            XPathDocument XD = new XPathDocument(executingAssembly.GetManifestResourceStream(ConfigurationsManager.CONFIGURATION_TRANSFORM_STYLESHEET));
            CompleteTransformCollection.Add(XD);
            return CompleteTransformCollection;
        }
	}
}
