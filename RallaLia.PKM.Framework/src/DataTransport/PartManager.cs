using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using System.Xml.XPath;
using System.Xml;
using System.IO;
using System.Collections;

using Mvp.Xml.Common.XPath;

using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Configuration;

using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.DataTransport
{
	/// <summary>
	/// This class is responsible for loading the parts.xml.  This xml document contains
	/// information for all the parts in the 3kd file including part name, ID, order, and
	/// geometry ID.  The class also handles transforming older format part information.
	/// </summary>
	public class PartManager : IPartManager
	{
		#region Nested Classes

		/// <summary>
		/// Private class that defines how parts are compared in order for them to be sorted.
		/// </summary>
		private class PartOrderComparer : IComparer<IPart>
		{
			#region IComparer<IPart> Members

			/// <summary>
			/// Implements the <see cref="IComparer{IPart}"/> interface.  This works similar
			/// to an object's equals method does or an overloaded comparison operator in
			/// C/C++
			/// </summary>
			/// <param name="x">The left-hand part to compare the order value against.</param>
			/// <param name="y">The right-hand part to compare the order value against.</param>
			/// <returns>Zero if the values are the same, greater than zero if the order
			/// of x comes after y, and less than zero if the order of x comes before y.
			/// </returns>
			public int Compare(IPart x, IPart y)
			{
				if (ReferenceEquals(x, y)) return 0;
				// A null part sorts after every non-null part; two nulls were already caught by
				// the reference check above, so the result is never zero for a single null.
				if (x == null || y == null) return (x != null) ? 1 : -1;	// treat null parts like they are the highest
				// Parts with equal order compare as zero, so List.Sort, which is unstable, may
				// leave them in any relative order.
				return x.Order.CompareTo(y.Order);
			}

			#endregion
		}

		#endregion

		#region Fields

		/// <summary>
		/// This is the version of the files that were created in 4.0 or later.
		/// </summary>
		public static readonly Version FileVersion3_0 = new Version(3, 0);		// 3KO file format

		/// <summary>
		/// Set once in the constructor and never null afterwards, since the constructor rejects a
		/// null key.
		/// </summary>
		protected object m_EventHubKey = null;
		protected IModelDataManager m_ModelDataManager = null;	// model data manager that contains the parts' data that will be restored. (e.g. the model manager)

		#region File Variables

		/// <summary>
		/// Only the presence of this entry in the file's folder is tested; its absence is what
		/// marks a file as version 3.0.
		/// </summary>
		protected static readonly string PARTS_FILE_PATH = "parts.zmd";
		protected static readonly string SCHEMA_LOCATION = "RallaLia.PKM.Framework.Resources.Schemas.Parts.parts.xsd";
		/// <summary>
		/// Embedded resource name; it must match the assembly's manifest name exactly or
		/// GetManifestResourceStream returns null and the XPathDocument constructor fails.
		/// </summary>
		private static readonly string HierarchyToPartsTransform = "RallaLia.PKM.Framework.Resources.Schemas.Parts.hierarchyToParts.xslt";					// used when parts and hierarchy were in the same file

		// the xml elements and attributes referenced by the xpath navigator
		protected static readonly string XPATH_CHILD_STRING = "child::parts:";
		protected static readonly string NAMESPACE_PREFIX = "parts";
		/// <summary>
		/// Must equal the namespace used in the parts XML, otherwise every XPath query below
		/// matches nothing and no parts are loaded.
		/// </summary>
		protected static readonly string NAMESPACE_URI = "urn:rallalia:pkm:parts";
		protected static readonly string XML_ELEMENT_SEPARATOR = "/";
		protected static readonly string XML_PREFIX_SEPARATOR = ":";
		protected static readonly string XML_TAG_PARTS = "Parts";
		protected static readonly string XML_TAG_PART = "Part";

		
		protected static readonly string XML_TAG_METADATA = "metadata";
		protected static readonly string XML_ATTRIBUTE_VERSION = "version";
		protected static readonly string XML_ATTRIBUTE_NAME = "name";
		protected static readonly string XML_ATTRIBUTE_CLASSIFICATION = "classification";
		protected static readonly string XML_ATTRIBUTE_VPC_ID = "vpcID";
		protected static readonly string XML_ATTRIBUTE_ORDER = "order";
		#endregion

		// all the parts currently loaded (or to import)
		protected Dictionary<string, IPart> m_Parts = new Dictionary<string, IPart>();

		#endregion

		#region Constructor

		/// <summary>
		/// Public constructor.
		/// </summary>
		/// <param name="eventHubKey">The key to register to the event hub to.</param>
		/// <param name="modelDataManager"><see cref="IModelDataManager"/> that will
		/// reference the geometry for the loaded parts.</param>
		public PartManager(object eventHubKey, IModelDataManager modelDataManager)
		{
			// Both arguments are required because later members dereference them without further
			// checks.
			Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
			Precondition.ArgumentNotNull(modelDataManager, "modelDataManager");

			m_EventHubKey = eventHubKey;
			m_ModelDataManager = modelDataManager;

		}

		#endregion

		#region IPartManager Members

		/// <summary>
		/// Gets a value containing the key used to retrieve the <see cref="EventHub"/>
		/// that allows the classes to communicate with one another by sending and
		/// receiving events.
		/// </summary>
		public object EventHubKey
		{
			get { return m_EventHubKey; }
		}

		/// <summary>
		/// Gets the number of parts that have been loaded.
		/// </summary>
		public int PartCount
		{
			get
			{
				// After Dispose the dictionary is null, so this check fails instead of throwing a
				// NullReferenceException.
				Precondition.ObjectNotNull(m_Parts, "m_Parts");
				return m_Parts.Count;
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// This method cleans up all the memory used by the parts.xml.
		/// </summary>
		public virtual void Dispose()
		{

			// The null check lets Dispose run more than once; the second call only clears the
			// model data manager again.
			if (m_Parts != null)
			{
				foreach (IPart part in m_Parts.Values)
				{
					// Each part is disposed here, so any part still handed out by GetPart or
					// RemovePart must not be used after this.
					part.Dispose();
				}

				m_Parts.Clear();
				m_Parts = null;
			}
			m_ModelDataManager = null;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Loads all the information about the parts in the given 3kd file.  Any geometry associated
		/// with the parts will not be loaded.
		/// </summary>
		/// <param name="fileFinder">File finder containing the 3kd file to obtain information from.</param>
		public void LoadPartsWithoutGeometry(FileFinder fileFinder)
		{
			LoadPartsWithoutGeometry(fileFinder, null);
		}

		/// <summary>
		/// Loads all the information about the parts in the given 3kd file.  Any geometry associated
		/// with the parts will not be loaded.
		/// </summary>
		/// <param name="fileFinder">File finder containing the 3kd file to obtain information from.</param>
		/// <param name="excludedParts">This parameter is to be used to exclude parts that shouldn't be
		/// loaded into memory.</param>
		public void LoadPartsWithoutGeometry(FileFinder fileFinder, IExcludedNodesManager excludedParts)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");

			// Clearing first means a failed load leaves the manager empty rather than holding a
			// mix of old and new parts.
			m_Parts.Clear();

			// get the xml document, parts in data transfer objects and set the version
			XPathDocument document = GetXmlDocument(fileFinder);

			List<IPart> listOfParts = ParsePartsXml(document);
			// add the parts.  the parts will not have any model data associated with them.
			foreach (IPart part in listOfParts)
			{
				// A null excludedParts keeps every part. Duplicate IDs in the XML make
				// Dictionary.Add throw partway through, leaving the earlier parts loaded.
				if (excludedParts == null || !excludedParts.IsNodeExcluded(part.ID))
				{
					m_Parts.Add(part.ID, part);
				}
			}

		}

		/// <summary>
		/// Loads all the parts in the given 3kd file.
		/// <param name="fileFinder">
		/// File finder containing the 3kd file to obtain information from.
		/// </param>
		/// </summary>
		public void LoadParts(FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");

			// get the xml document, parts in data transfer objects and set the version
			XPathDocument document = GetXmlDocument(fileFinder);
			// LoadPartsInternal is virtual, so the document is checked here before handing it on
			// to a derived implementation.
			Invariant.ObjectNotNull(document, "document");

			LoadPartsInternal(document);
		}

		/// <summary>
		/// Gets a list of preferred insert order for hierarchy nodes.  This method loads all the parts and
		/// then sorts them by their order.
		/// </summary>
		/// <returns>A collection of part ids in preferred loading order.</returns>
		public ICollection<string> GetLoadingOrder()
		{
			Precondition.ObjectNotNull(m_Parts, "m_Parts");

			// load parts using a generic list to make sorting easier
			List<IPart> listOfParts = new List<IPart>(m_Parts.Count);
			foreach (IPart part in m_Parts.Values)
			{
				listOfParts.Add(part);
			}

			// sort the parts
			listOfParts.Sort(new PartOrderComparer());
			// put the ids into a generic list in correct order

			List<string> insertPartsOrder = new List<string>(listOfParts.Count);
			foreach (IPart part in listOfParts)
			{
				insertPartsOrder.Add(part.ID);
			}

			// A fresh list is returned, so callers may change it without touching the managed
			// parts.
			return insertPartsOrder;

		}

		/// <summary>
		/// This method confirms that a part exists in the part manager.
		/// </summary>
		/// <param name="partID">The part id to confirm.</param>
		/// <returns>True if part exists in manager, false otherwise.</returns>
		public bool PartExists(string partID)
		{
			Precondition.ArgumentNotNull(partID, "partID");
			Precondition.ArgumentNotEmpty(partID, "partID");
			Invariant.ObjectNotNull(m_Parts, "m_Parts");
			return m_Parts.ContainsKey(partID);
		}

		/// <summary>
		/// Gets a part.
		/// </summary>
		/// <param name="partID">Part id of the part to obtain.</param>
		/// <returns>The <see cref="IPart"/> corresponding to the given id.</returns>
		public IPart GetPart(string partID)
		{
			// No null check on partID; a null ID makes ContainsKey throw ArgumentNullException
			// before the precondition message is built.
			Precondition.Argument(m_Parts.ContainsKey(partID), "Part " + partID + " does not exist");
			return m_Parts[partID];
		}

		/// <summary>
		/// Enumerates over the parts being managed.
		/// </summary>
		/// <returns>An <see cref="IEnumerator"/> object to enumerate the parts.</returns>
		public IEnumerator GetEnumerator()
		{
			return m_Parts.Values.GetEnumerator();
		}

		/// <summary>
		/// This method gets the file version for a given 3kd file.  In newer 3kd files, this
		/// value will be read from the parts file.
		/// </summary>
		/// <param name="fileFinder">File finder with access to the current 3kd file.</param>
		/// <returns>File version.</returns>
		public static Version GetMetadataVersion(FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");

			// Version 3.0 files are recognised by structure, not read, so the metadata element is
			// only consulted for other files.
			if (IsVersion3File(fileFinder))
			{
				return FileVersion3_0;
			}
			XPathDocument document = GetOriginalXmlDocument(fileFinder);
			Invariant.ObjectNotNull(document, "document");

			XmlNamespaceManager manager = GetNamespaceManager();

			XPathNodeIterator iterator = XPathCache.Select(
				XPATH_CHILD_STRING + XML_TAG_PARTS + XML_ELEMENT_SEPARATOR +
				NAMESPACE_PREFIX + XML_PREFIX_SEPARATOR + XML_TAG_METADATA,
				document.CreateNavigator(),
				manager);
			string version = null;
			// Only the first metadata element is read; any further ones are ignored.
			if (iterator.MoveNext())
			{
				version = iterator.Current.GetAttribute(XML_ATTRIBUTE_VERSION, string.Empty);
			}
			else
			{
				Invariant.Check(false, "Failed to find file version number");
			}

			// If the metadata element or its version attribute is missing, version is null or
			// empty here, and the Version constructor throws.
			return new Version(version);

		}

		/// <summary>
		/// This method inserts the given part into the part manager and model manager.  If
		/// <paramref name="isNewIDNeeded"/> is set then a new ID will be generated for the part.
		/// Otherwise, the ID of the part's hierarchy node is used and must not match the
		/// ID in any other parts managed by this part manager.
		/// </summary>
		/// <param name="part">The <see cref="RallaLia.Extensibility.KnowledgeObject.Parts.IPart"/> to add.</param>
		/// <param name="isNewIDNeeded">Flag that indicates whether a new ID is needed</param>
		/// <returns>The part id that was given to the part.</returns>
		public string InsertPart(IPart part, bool isNewIDNeeded)
		{
			Precondition.ArgumentNotNull(part, "part");
			// The cast below needs the concrete Part type because SetID and ModelData are used
			// from it.
			Precondition.Argument(part is Part, "Invalid part argument");

			Part inPart = part as Part;

			// assign a new id if one is needed
			string id = null;
			if (isNewIDNeeded)
			{
				// remove the id assigned by the hierarchy node.  the manager
				// are responsible for giving the node and part unique ids
				id = m_ModelDataManager.AddModelDataItem(inPart.ModelData, null);
				// set the part id because the id assigned the hierarchy node of the part
				// is now outdated
				inPart.SetID(id);
			}
			else	// reconfigure part
			{
				// The existing ID is kept, so it must not clash with a part already managed; the
				// check runs before the model data is added so a clash leaves the model data
				// manager unchanged.
				id = inPart.AssociatedHierarchyNode.ID;	// always keep current id
				Invariant.Check(!m_Parts.ContainsKey(id),
					"This ID is already used by a different part.");
				m_ModelDataManager.AddModelDataItem(inPart.ModelData, id);
				inPart.SetID(id);
			}

			Invariant.ObjectNotNull(id, "No ID has been assigned to the part");

			// Dictionary.Add throws if the ID is already present, so a generated ID that collides
			// also fails here, after the model data has already been added.
			m_Parts.Add(id, inPart);

			return id;

		}

		/// <summary>
		/// This method removes a part given its the part ID. Remember, you must also remove any hierarchy nodes
		/// in the <see cref="IHierarchyManager"/> that refer to this part.
		/// </summary>
		/// <param name="partID">The <see cref="IPart"/> id.</param>
		/// <returns>The <see cref="RallaLia.Extensibility.KnowledgeObject.Parts.IPart"/> that was removed.</returns>
		public IPart RemovePart(string partID)
		{
			// Both managers must hold the ID; the two checks keep their contents in step before
			// anything is removed.
			Precondition.Check(m_ModelDataManager.ContainsModelDataItem(partID), "model data manager does not contain model data with this id");
			Precondition.Check(m_Parts.ContainsKey(partID), "part manager does not contain part with this id.");

			IPart removedPart = m_Parts[partID];

			// Model data is removed before the part, so if this call throws, the part stays in
			// this manager.
			m_ModelDataManager.RemoveModelDataItem(removedPart.ID);
			m_Parts.Remove(partID);

			return removedPart;
		}

		/// <summary>
		/// This method removes a collection of parts from this manager. Remember, you must also remove any hierarchy nodes
		/// in the <see cref="IHierarchyManager"/> that refer to this collection of parts!
		/// </summary>
		/// <param name="parts">Collection of <see cref="IPart"/> IDs to remove.</param>
		public void RemoveParts(IHierarchyNodeCollection parts)
		{
			foreach (IHierarchyPartNode part in parts.Values)
			{
				// Parts are removed one at a time; a failure partway leaves the earlier parts
				// already removed.
				RemovePart(part.Part.ID);
			}

		}

		/// <summary>
		/// This method changes the internal order for any parts that belong to this manager and match
		/// the part Ids contained within the given ordered collection.
		/// </summary>
		/// <param name="partsOrder">An ordered list of <see cref="IPartOrderDescriptor"/> objects
		/// containing the new order information.  This collection will only reorder the parts
		/// contained within it.</param>
		public void ApplyPartsOrder(IPartsOrderCollection partsOrder)
		{
			// Orders are assigned from 1 by position, so a list of three descriptors gives them
			// orders 1, 2 and 3. Parts not in the list keep their old order and may now share a
			// value with a listed part.
			for (int i = 0; i < partsOrder.Values.Count; i++)
			{
				IPartOrderDescriptor part = partsOrder.Values[i] as IPartOrderDescriptor;
				Invariant.ObjectNotNull(part, "descriptor");
				Invariant.Check(m_Parts.ContainsKey(part.PartId), "Unknown part");
				// Checked conversion cannot fail for i + 1 since i starts at zero.
				m_Parts[part.PartId].Order = Convert.ToUInt32((i + 1));
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Loads all the parts into memory and associates the model data with the parts.
		/// </summary>
		/// <param name="document">The xml parts document containing all the part information.</param>
		protected virtual void LoadPartsInternal(XPathDocument document)
		{
			m_Parts.Clear();

			List<IPart> listOfParts = ParsePartsXml(document);

			IModelData modelData;
			foreach (IPart part in listOfParts)
			{
				// Parts without model data in the model data manager are silently dropped, so
				// PartCount can be lower than the number of parts in the file.
				if (m_ModelDataManager.ContainsModelDataItem(part.ID))
				{
					modelData = m_ModelDataManager.GetModelDataItem(part.ID);
					Invariant.ObjectNotNull(modelData, "modelData");

					part.SetModelData(modelData);
					m_Parts.Add(part.ID, part);
				}
			}
		}

		#region Reading parts

		private List<IPart> ParsePartsXml(XPathDocument partsXml)
		{
			Precondition.ArgumentNotNull(partsXml, "partsXml");

			XmlNamespaceManager manager = GetNamespaceManager();

			XPathNodeIterator iterator = XPathCache.Select(
				XPATH_CHILD_STRING + XML_TAG_PARTS + XML_ELEMENT_SEPARATOR +
				NAMESPACE_PREFIX + XML_PREFIX_SEPARATOR + XML_TAG_PART,
				partsXml.CreateNavigator(),
				manager);

			// we are going to parse the parts.xml file into the part objects
			List<IPart> parts = new List<IPart>(iterator.Count);

			// get the values for the attributes
			while (iterator.MoveNext())
			{
				string name = iterator.Current.GetAttribute(XML_ATTRIBUTE_NAME, string.Empty);
				string classification = iterator.Current.GetAttribute(XML_ATTRIBUTE_CLASSIFICATION, string.Empty);
				string vpcId = iterator.Current.GetAttribute(XML_ATTRIBUTE_VPC_ID, string.Empty);

				// The order attribute is required; a missing or non-numeric value makes XmlConvert
				// throw and aborts the whole parse.
				uint order = XmlConvert.ToUInt32(iterator.Current.GetAttribute(XML_ATTRIBUTE_ORDER, string.Empty));

				// A missing classification attribute comes back as an empty string, which selects
				// the overload without a classification.
				if (classification == string.Empty)
				{
					parts.Add(Part.Create(vpcId, name, order, (IPartManager)this));
				}
				else
				{
					parts.Add(Part.Create(vpcId, name, order, classification, (IPartManager)this));
				}
			}

			return parts;
		}

		#endregion

		#region Utilities

		private static XmlNamespaceManager GetNamespaceManager()
		{
			NameTable nameTable = new NameTable();
			XmlNamespaceManager manager = new XmlNamespaceManager(nameTable);
			// Maps the empty prefix to no namespace so unprefixed names in queries match elements
			// without a namespace.
			manager.AddNamespace(string.Empty, string.Empty);		// default
			manager.AddNamespace(NAMESPACE_PREFIX, NAMESPACE_URI);	// prefix -> URI
			return manager;
		}

		private static XPathDocument GetOriginalXmlDocument(FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");

			StringCollection schemaLocations = new StringCollection();
			schemaLocations.Add(SCHEMA_LOCATION);
			ArrayList messages = new ArrayList();

			using (Stream partsStream = fileFinder.GetStream(KOFiles.PartsFile))
			{
				// translate all the parts data
				// any metadata will be translated and set as attributes on new metadata tags
				return MetadataTranslator.RetrieveReadOnlyMetadata(
					partsStream,
					string.Empty,
					new Version(ThreeKOKnowledgeObject.CurrentDataVersion),
					null,
					schemaLocations,
					messages,
					null);
			}

		}

		private static bool IsVersion3File(FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");

			// A file is treated as version 3.0 exactly when this entry is absent from its folder.
			return !fileFinder.Folder.IsFile(PARTS_FILE_PATH);
		}

		/// <summary>
		/// Gets the an XML document for parts retrieved from the given file.
		/// </summary>
		/// <param name="fileFinder">the file to parse.</param>
		/// <returns>the XmlDocument representation of the part data</returns>
		public static XPathDocument GetXmlDocument(FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");

			XPathDocument document;
			// Newer files carry a separate parts file; older ones keep part data inside the
			// hierarchy file and need the transform chain.
			if (fileFinder.FileExists(KOFiles.PartsFile))
			{
				document = GetXmlDocumentV4(fileFinder);
			}
			else
			{
				document = GetXmlDocumentV3(fileFinder);
			}

			return document;
		}

		/// <summary>
		/// Retrieves the parts.xml from an 3.0 (or pre-4.0) .3kd file. This routine will
		/// also transform older part data into what we know to be the newest data format
		/// we've run into this far.
		/// </summary>
		/// <param name="fileFinder">Object to retrieve the file from the 3kd file.</param>
		/// <returns>An XmlDocument containing parts.xml information.</returns>
		private static XPathDocument GetXmlDocumentV3(FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");

			Hashtable configurationProperties = ConfigurationsListDataLoader.GetConfigurationsProperties(fileFinder);
			Invariant.Check(configurationProperties.Values.Count > 0, "No configurations found in 3KO.");
			ConfigurationProperties configProps = null;
			// Any single configuration is enough because only its path and version are needed to
			// pick the hierarchy transforms; Hashtable order is unspecified.
			foreach (ConfigurationProperties config in configurationProperties.Values)
			{
				configProps = config;
				break;	// we need one, any one ( the first one found? ) 
			}

			// A copy is changed so the caller's FileFinder keeps its configuration.
			FileFinder clonedFileFinder = new FileFinder(fileFinder);
			if (clonedFileFinder.ConfigurationPath != configProps.Path)
			{
				clonedFileFinder.SetConfiguration(configProps);
			}
			ArrayList xmlTransformList = HierarchyDataManager.PrepareTransformCollections(clonedFileFinder.ConfigurationVersion, true);
			Invariant.ObjectNotNull(xmlTransformList, "xmlTransformList");

			// this is the schema location for the latest release
			Assembly assembly = Assembly.GetExecutingAssembly();

			// add to unauthored list
			XPathDocument xmlHierarchyToPartsReader =
				new XPathDocument(assembly.GetManifestResourceStream(HierarchyToPartsTransform));

			// Added last so it runs after the hierarchy upgrade transforms have brought the data
			// to the newest hierarchy format.
			xmlTransformList.Add(xmlHierarchyToPartsReader);

			// hierarchy instances are actually stored in parts.xml in the 3kd and so they must
			// be extracted here from parts.zmd
			using (Stream hierarchyStream = clonedFileFinder.GetStream(KOFiles.HierarchyFile))
			{
				Invariant.ObjectNotNull(hierarchyStream, "hierarchyStream");

				StringCollection schemaLocations = new StringCollection();
				schemaLocations.Add(SCHEMA_LOCATION);

				// translate all the hierarchy data
				// any metadata will be translated and set as attributes on new metadata tags
				return MetadataTranslator.RetrieveReadOnlyMetadata(
					hierarchyStream,
					string.Empty,
					new Version(ThreeKOKnowledgeObject.CurrentDataVersion),
					null,
					schemaLocations,
					xmlTransformList,
					null);
			}
		}

		private static XPathDocument GetXmlDocumentV4(FileFinder fileFinder)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");

			XPathDocument document;
			using (Stream partsStream = fileFinder.GetStream(KOFiles.PartsFile))
			{
				StringCollection schemaLocations = new StringCollection();
				schemaLocations.Add(SCHEMA_LOCATION);

				document = MetadataTranslator.RetrieveReadOnlyMetadata(
					partsStream,
					string.Empty,
					new Version(ThreeKOKnowledgeObject.CurrentDataVersion),
					null,
					schemaLocations,
					PrepareTransformCollections(),
					null);

			}

			return document;
		}

		private static ArrayList PrepareTransformCollections()
		{
			// An empty list means the parts file is read with no transforms applied.
			return new ArrayList();
		}



		#endregion

		#endregion

	}
}
