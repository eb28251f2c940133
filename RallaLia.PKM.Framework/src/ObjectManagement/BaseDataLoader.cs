/*
 * Abstract base for loaders that read a metadata stream into a knowledge object configuration. The
 * constructor validates its arguments, builds a namespace manager bound to one prefix and URI
 * pair, stores the context and then registers with the event hub key. CopyData records the target
 * configuration in shared state that Dispose later clears. Schema validation problems become
 * exceptions, and errors can be shown to the user in a message box.
 */
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;

namespace RallaLia.PKM.Framework.ObjectManagement
{
	public abstract class BaseDataLoader : SimpleEventAwareBase
	{
		protected const string XML_ELEMENT_SEPARATOR = "/";
		protected const string XML_PREFIX_SEPARATOR  = ":";

		/// <summary>
		/// Used to determine the context of the project under development.
		/// </summary>
		protected IKnowledgeObjectContext m_KnowledgeObjectContext;

		/// <summary>
		/// The data loader uses this configuration as the source to knowledge objects for 
		/// development.
		/// </summary>
		protected IKnowledgeObjectConfiguration m_CurrentConfiguration;

		/// <summary>
		/// Used to navigate the configuration XML
		/// </summary>
		private XmlNamespaceManager	m_NamespaceManager;

		/// <summary>
		/// Null context or null or empty prefix or URI fail the checks before any field is set;
		/// registration happens only after both fields are assigned.
		/// </summary>
		public BaseDataLoader(object eventHubKey, IKnowledgeObjectContext context, string namespacePrefix, string namespaceURI)
		{
			Precondition.Check(context != null, "BaseDataLoader: context cannot be null");
			Precondition.Check(namespacePrefix != null && namespacePrefix.Length > 0, "BaseDataLoader: namespacePrefix cannot be a null or empty string.");
			Precondition.Check(namespaceURI != null && namespaceURI.Length > 0, "BaseDataLoader: namespaceURI cannot be a null or empty string.");

			NameTable nameTable = new NameTable();
			m_NamespaceManager  = new XmlNamespaceManager(nameTable);
			m_NamespaceManager.AddNamespace(namespacePrefix, namespaceURI);

			m_KnowledgeObjectContext = context;

			RegisterForEventNotification(eventHubKey);
		}

		/// <summary>
		/// References are released before the base class disposes.
		/// </summary>
		public override void Dispose()
		{
			m_CurrentConfiguration   = null;
			m_KnowledgeObjectContext = null;
			m_NamespaceManager       = null;

			base.Dispose();
		}

		protected XmlNamespaceManager NamespaceManager
		{
			get
			{
				return m_NamespaceManager;
			}
		}

		/// <summary>
		/// Only checks arguments and stores the configuration; properties is checked but unused
		/// here, so an override that skips base leaves m_CurrentConfiguration unset.
		/// </summary>
		public virtual void CopyData(Stream metadataStream, IKnowledgeObjectConfiguration configuration, ConfigurationProperties properties)
		{
			Precondition.ArgumentNotNull(metadataStream, "metadataStream");
			Precondition.ArgumentNotNull(configuration , "configuration" );
			Precondition.ArgumentNotNull(properties    , "properties"    );

			m_CurrentConfiguration = configuration;
		}

		/// <summary>
		/// Every validation event, warning or error, is raised as an XmlException, so the first
		/// problem stops reading.
		/// </summary>
		protected static void SchemaValidationEventHandler(object sender, ValidationEventArgs validationEventArguments)
		{
			throw new XmlException(validationEventArguments.Message);
		}

		protected void DisplayError(string message)
		{
			MessageBox.Show(message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}
	}
}
