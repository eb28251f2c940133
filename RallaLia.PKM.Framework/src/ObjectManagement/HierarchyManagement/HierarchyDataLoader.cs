using System;
using System.Collections;
using System.IO;
using System.Collections.Specialized;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;
using Mvp.Xml.Common.XPath;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.FileManagement;
using RallaLia.PKM.N3DServices;


namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement
{
	/// <summary>
	///  Class to load hierarchy data
	/// </summary>
	public class HierarchyDataLoader : BaseDataLoader
	{
		/// <summary>
		/// The prefix used in these XPath paths must match HIERARCHY_NAMESPACE_PREFIX, which is
		/// bound to the URI through the base class namespace manager.
		/// </summary>
		private static readonly string      XPATH_CHILD_STRING				 = "child::hierarchy:";
        private static readonly string      HIERARCHY_NAMESPACE_PREFIX       = "hierarchy";
        private static readonly string      HIERARCHY_NAMESPACE_URI          = "urn:rallalia:pkm:hierarchy";

        // XML element names
        private static readonly string  XML_ELEMENT_HIERARCHY                = "Hierarchy";
        private static readonly string  XML_ELEMENT_NODES                    = "Nodes";
        private static readonly string  XML_ELEMENT_PART_NODE                = "PartNode";
        private static readonly string  XML_ELEMENT_ASSEMBLY_NODE            = "AssemblyNode";
        private static readonly string  XML_ELEMENT_METADATA                 = "metadata";

        // XML attribute names
        private static readonly string  XML_ATTRIBUTE_PART_ID                = "partID";
        private static readonly string  XML_ATTRIBUTE_ASSEMBLY_ID            = "assemblyID";
        private static readonly string  XML_ATTRIBUTE_IS_LOCKED              = "isLocked";
        private static readonly string  XML_ATTRIBUTE_NAME                   = "name";
        private static readonly string  XML_ATTRIBUTE_VERSION                = "version";
        private static readonly string  XML_ATTRIBUTE_TOOLTIPTYPE            = "toolTipType";

        /// <summary>
        /// This is the key under which the configuration ID is stored in Exception.Data.
        /// </summary>
        private static readonly string  ConfigurationExceptionDataKey        = "[HierarchyDataLoader] Configuration";


		private Version						m_CurrentLoadedVersion;
		private IHierarchyBranchNode		m_RootNode					 = null;
		private XPathNavigator				m_HierarchyNavigator		 = null;
		private string						m_DataReferencePath			 = null;
		private bool						m_MultiStageLoad			 = false;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="eventHubKey">Key for the Event Hub to fire events.</param>
		/// <param name="context">The KnowledgeObjectContext.</param>
		public HierarchyDataLoader(object eventHubKey, IKnowledgeObjectContext context) : base(eventHubKey, context, HIERARCHY_NAMESPACE_PREFIX, HIERARCHY_NAMESPACE_URI)
		{			
		}

		/// <summary>
		/// Load hierarchy data.
		/// </summary>
		/// <param name="metadataStream">Stream to XSLT transformed XML document. Used to read version number.</param>
		/// <param name="configuration">IKnowledgeObjectConfiguration instance.</param>
		/// <param name="configurationProperties">Configurationproperties instance.</param>
		/// <param name="dataReferencePath">Reference path of the dataditem in the KO.</param>
		public void LoadData(Stream metadataStream, IKnowledgeObjectConfiguration configuration, ConfigurationProperties configurationProperties, string dataReferencePath)
		{
			Precondition.ArgumentNotNull(metadataStream, "metadataStream");
			Precondition.ArgumentNotNull(configuration, "configuration");
			Precondition.ArgumentNotNull(configurationProperties, "configurationProperties");
			try
			{	
				XPathDocument hierarchyDataDocument = new XPathDocument(metadataStream);
				
				// Set configuration
				m_CurrentConfiguration = configuration;
						
				// Get the current loaded version from xml
				CaptureCurrentlyLoadedVersion(hierarchyDataDocument.CreateNavigator());
							
				// In case the currently loaded version is null(due to some issue with the file) we can load
				// the file of the newer version
				if (m_CurrentLoadedVersion == null)
				{
					// If the stored data has no metadata version, it is treated as already being
					// the configured version, so the transforms are prepared from that version.
					m_CurrentLoadedVersion = configurationProperties.Version;
				}

				// Update to latest version
				StringCollection schemaLocations = new StringCollection();
				schemaLocations.Add(HierarchyDataManager.SchemaLocation);
				// This upgrades the stored data to configurationProperties.Version, using
				// transforms chosen from the version that was read from the file.
				XPathDocument latestVersionData = MetadataTranslator.RetrieveReadOnlyMetadata(hierarchyDataDocument, 
					                                                                          "hierarchy",
					                                                                          configurationProperties.Version,
					                                                                          (Assembly)null,
					                                                                          schemaLocations,
					                                                                          HierarchyDataManager.PrepareTransformCollections(m_CurrentLoadedVersion),
					                                                                          (ArrayList)null);
				// When the translator returns null, no tree is built and no DataReferenceLoaded
				// event is fired for this call.
				if(latestVersionData != null)
				{
					// This flag stops the private LoadData from calling FinishLoading, so it stays
					// true until a caller invokes FinishLoading after a later stage.
					m_MultiStageLoad = true;
					this.LoadData(latestVersionData, dataReferencePath);
				}
			}
			catch (Exception e)
			{
				// On any exception, add the configuration ID to the
				// data bag and rethrow
				e.Data.Add(ConfigurationExceptionDataKey, configuration.ID);
				// A bare throw keeps the original stack trace, and the configuration ID added
				// above travels with the exception.
				throw;
			}
		}

		/// <summary>
		/// Gets the xml document representing the hierarchy data.
		/// </summary>
		/// <param name="fileFinder">FileFinder instance for the task.</param>
		/// <param name="configurationID">The GUID of the configuration.</param>
		/// <param name="versionToBeLoaded">Version number to be loaded.</param>
		/// <returns>Returns the hierarchy data</returns>
		public static XmlDocument GetHierarchyData(FileFinder fileFinder, string configurationID, Version versionToBeLoaded)
		{
			Precondition.ArgumentNotNull(fileFinder, "fileFinder");
			// Both null and empty IDs are rejected before new Guid is tried.
			Precondition.Check(configurationID != null && configurationID != string.Empty, "HierarchyDataLoader.GetHierarchyData: configurationID is invalid.");
			XmlDocument hierarchyData = null;
			try
			{
				StringCollection schemaLocations = new StringCollection();
				schemaLocations.Add(HierarchyDataManager.SchemaLocation);
				hierarchyData = MetadataTranslator.RetrieveWritableMetadata(fileFinder, 
					                                                        new Guid(configurationID),
					                                                        null,
					                                                        "hierarchy",
					                                                        versionToBeLoaded,
					                                                        schemaLocations,
					                                                        HierarchyDataManager.PrepareTransformCollections(versionToBeLoaded),
					                                                        (ArrayList)null);
			}
			catch(FormatException)
			{
			}
			finally
			{
				// The method never returns null. A FormatException, such as new Guid rejecting a
				// malformed configurationID, yields an empty XmlDocument.
				if(hierarchyData == null)
				{
					hierarchyData = new XmlDocument();
				}
			}
			return hierarchyData;
		}

		/// <summary>
		/// Loads hierarchy information.
		///	Reads the hierarchy data and creates the root node.
		///	Reads the hierarchy data and creates a nested structure of hierarchy nodes containing references to the underlying
		///	part	model data.
		/// </summary>
		/// <param name="hierarchyDataDocument">The XPathDocument containing hierarchy information.</param>
		/// <param name="dataReferencePath">Reference path of the dataditem in the KO.</param>
		private void LoadData(XPathDocument hierarchyDataDocument, string dataReferencePath)
		{
			m_HierarchyNavigator = hierarchyDataDocument.CreateNavigator();
			m_DataReferencePath = dataReferencePath;

			// Get the currently loaded version from the hierarchyStream
			CaptureCurrentlyLoadedVersion(m_HierarchyNavigator);

			EventHub hub = EventHubController.Instance[this.EventHubKey];
			Invariant.ObjectNotNull(hub, "hub");

			// Create root node
			XPathNodeIterator nodesIterator = XPathCache.Select(XPATH_CHILD_STRING + XML_ELEMENT_HIERARCHY + "/" + HIERARCHY_NAMESPACE_PREFIX + ":" + XML_ELEMENT_NODES, 
				                                                m_HierarchyNavigator, 
				                                                NamespaceManager);

			// Without a Nodes element, m_RootNode keeps its earlier value, which is null on a
			// first load, but the event below still fires.
			if (nodesIterator.MoveNext())
			{
				// Set the name of the IKnowledgeObject as the name of the root hierarchy node, since it 
				// encapsulates the remaining hierarchy
				string koFileName = Path.GetFileName(m_KnowledgeObjectContext.KnowledgeObject.KnowledgeObjectFilePath); ;
				// The file name serves as both the ID and the display name, and a null parent
				// marks this node as the root.
				m_RootNode = new HierarchyBranchNode(koFileName, koFileName, null, false, EventHubKey, m_KnowledgeObjectContext);
								
				// suspend event hub event firing, to prevent event being fired in delegates who are pre/post on subscribed to 
				// that event - which causes some problems such as the ShapeViewPre/PostDelegate
				hub.Events[typeof(SuspendHandling)].Invoke(this, null);
				try
				{
					// Recursively create hierarchy nodes under the newly created root hierarchy node
					PopulateHierarchyCollection(nodesIterator.Current, m_RootNode);
				}
				finally
				{
					// resume event hub event firing
					hub.Events[typeof(ResumeHandling)].Invoke(this, null);
				}
			}
			
			ArrayList rootNodes = new ArrayList();
			// The event always carries a list with exactly one entry, which may be null as noted
			// above.
			rootNodes.Add(m_RootNode);
			if(!m_MultiStageLoad)
			{
				FinishLoading();
			}

			// Fire the event, signalling the data has been loaded
			hub.Events[typeof(DataReferenceLoaded)].Invoke(this, new DataReferenceLoaded.Arguments(new DataReferenceLoaded.Arguments.Values("hierarchy", 
				                                                                                                                            rootNodes, 
				                                                                                                                            m_DataReferencePath,
																																			 m_KnowledgeObjectContext)));
		}
																																	 																															 
		/// <summary>
		/// Gets the Mid point of the specified box.
		/// </summary>
		/// <returns>IPoint3D</returns>
		private IPoint3D GetMidPoint(ICubeInt3D Box)
		{
			// Dividing by 2d forces floating-point math. For example, a min of 1 and a max of 4
			// give 2.5 instead of a truncated 2.
			return N3DFactory.PrimitivesFactory.CreatePoint3D((Box.MaxPoint.X + Box.MinPoint.X) / 2d,
				(Box.MaxPoint.Y + Box.MinPoint.Y) / 2d, 
				(Box.MaxPoint.Z + Box.MinPoint.Z) / 2d);
		}

		/// <summary>
		///  Recursively populate the hierarchy nodes
		/// </summary>
		/// <param name="nodesNavigator">XPathnavigator identifying nodes element.</param>
		/// <param name="parentNode">Root hierarchy node to which other nodes are to be added.</param>
		private void PopulateHierarchyCollection(XPathNavigator nodesNavigator, IHierarchyBranchNode parentNode)
		{
			Precondition.ArgumentNotNull(nodesNavigator, "nodesNavigator");
			Precondition.ArgumentNotNull(parentNode, "parentNode");
			
			Invariant.Check(m_KnowledgeObjectContext != null, "HierarchyDataLoader's KnowledgeObjectContext is null");
			Invariant.Check(m_KnowledgeObjectContext.KnowledgeObject != null, "HierarchyDataLoader's KnowledgeObjectContext's KnowledgeObject is null");

			// clone the current navigator position
			XPathNavigator childNodes = nodesNavigator.Clone();

			// if there're no child nodes, then return
			if (!childNodes.MoveToFirstChild()) 
			{
				// An empty Nodes element leaves the parent with no children, which is not treated
				// as an error.
				return;
			}

			// there're child nodes, so do things nice and simple with a do-while loop
			do 
			{
				if(childNodes.LocalName == XML_ELEMENT_PART_NODE)
				{
					CreatePartNode(childNodes, parentNode);
				}
				else
				{
					// Any child element other than PartNode must be an AssemblyNode, or the
					// invariant check fails.
					Invariant.Check(childNodes.LocalName == XML_ELEMENT_ASSEMBLY_NODE, "Invalid hierarchy node");

					CreateAssemblyNode(childNodes, parentNode);
				}				
			} 
			while(childNodes.MoveToNext());
		}

		/// <summary>
		/// Create a part node
		/// </summary>
		/// <param name="nodeNavigator">XPathNavigator identifying part element.</param>
		/// <param name="parentNode">Part node's parent node.</param>
		private void CreatePartNode(XPathNavigator nodeNavigator, IHierarchyBranchNode parentNode)
		{
			string partID = nodeNavigator.GetAttribute(XML_ATTRIBUTE_PART_ID, string.Empty);
			
			// Part nodes are not created here. The existing node is looked up by partID, and IDs
			// that are not among the available parts are skipped silently.
			IHierarchyPartNode part = m_KnowledgeObjectContext.KnowledgeObject.AvailableParts.GetByKey(partID) as IHierarchyPartNode;
			
			if (part != null)
			{
				// The node is reparented and linked back from its part, so the part and the tree
				// refer to the same node object.
				part.Parent = parentNode;
				part.Part.SetParentPartNode(part);
				parentNode.Children.Add(part);
			}
		}

		/// <summary>
		/// Create an assembly node.
		/// </summary>
		/// <param name="nodeNavigator">XPathNavigator identifying assembly element.</param>
		/// <param name="parentNode">Assembly node's parent node.</param>
		private void CreateAssemblyNode(XPathNavigator nodeNavigator, IHierarchyBranchNode parentNode)
		{
			Invariant.ObjectNotNull(this.m_KnowledgeObjectContext, "m_KnowledgeObjectContext");
			Precondition.ArgumentNotNull(nodeNavigator, "nodeNavigator");
			
			string assemblyID		= nodeNavigator.GetAttribute(XML_ATTRIBUTE_ASSEMBLY_ID, string.Empty);

			// if node is excluded, then return
			if (m_KnowledgeObjectContext.ActiveConfiguration.ExcludedNodesManager.IsNodeExcluded(assemblyID))
			{
				// An excluded assembly is dropped together with its whole subtree, because no
				// descendants are visited.
				return;
			}

			string assemblyName		= nodeNavigator.GetAttribute(XML_ATTRIBUTE_NAME, string.Empty);			
			// A missing isLocked attribute means unlocked.
			bool   isNodeLocked		= this.GetBooleanAttribute(XML_ATTRIBUTE_IS_LOCKED, nodeNavigator);

			HierarchyBranchNode childNode;
			childNode = new HierarchyBranchNode(assemblyID, assemblyName, parentNode, isNodeLocked, EventHubKey, m_KnowledgeObjectContext);

			// Get the tool tip type
			if(isNodeLocked == true)
			{
				// The tooltip type is read only for locked nodes. If it is absent, the node's
				// default ToolTipType is left unchanged.
				string toolTipTypeString = nodeNavigator.GetAttribute(XML_ATTRIBUTE_TOOLTIPTYPE, string.Empty);
				if(toolTipTypeString != string.Empty)
				{
					// Enum.Parse is case-sensitive here and throws ArgumentException for a name
					// that is not defined in LockedAssemblyToolTipTypes.
					childNode.ToolTipType = (LockedAssemblyToolTipTypes) Enum.Parse(typeof(LockedAssemblyToolTipTypes), toolTipTypeString);
				}
			}
			
			// The node is attached to its parent before its own children are populated.
			parentNode.Children.Add(childNode);

			// Recursively populate the hierarchy nodes
			if (nodeNavigator.HasChildren)
			{
				XPathNavigator childNodes = nodeNavigator.Clone();
				if (childNodes.MoveToFirstChild())
				{
					//	recursively populate children
					PopulateHierarchyCollection(childNodes, childNode);
				}
			}
			
		}

		/// <summary>
		/// Finish the loading process
		/// </summary>
		public void FinishLoading()
		{
			// This must be called to end a multi-stage load. Until then, later private loads skip
			// this call.
			this.m_MultiStageLoad = false;
		}
		
		/// <summary>
		/// Returns a boolean flag for an attribute. If attribute does not exist returns false
		/// </summary>
		/// <param name="attributeName">Attribute's catalog.</param>
		/// <param name="nodeNavigator">XmlNode that identifies node with attribute.</param>
		/// <returns>The boolean attribute value.</returns>
		private bool GetBooleanAttribute(string attributeName, XPathNavigator nodeNavigator)
		{
			string attributeValue = nodeNavigator.GetAttribute(attributeName, string.Empty);
			// bool.Parse ignores case, so "True" and "true" both give true. Any other non-empty
			// value throws FormatException.
			return (attributeValue == string.Empty) ? false : bool.Parse(attributeValue);
		}

		/// <summary>
		/// Capture the version of the currently to be loaded hierarchy
		/// </summary>
		private void CaptureCurrentlyLoadedVersion(Stream hierarchyStream) 
		{
			Precondition.ArgumentNotNull(hierarchyStream, "hierarchyStream");
		
			XmlDocument hierarchyDocument = new XmlDocument();
			hierarchyDocument.Load(hierarchyStream);
			// DocumentElement is null for a document without a root element. XmlDocument.Load also
			// throws on malformed XML before this point.
			XPathNavigator hierarchyNavigator = hierarchyDocument.DocumentElement.CreateNavigator();
			CaptureCurrentlyLoadedVersion(hierarchyNavigator);
		}

		/// <summary>
		/// Capture the version of the currently to be loaded hierarchy
		/// </summary>
		private void CaptureCurrentlyLoadedVersion(XPathNavigator hierarchyNavigator) 
		{
			Precondition.ArgumentNotNull(hierarchyNavigator, "hierarchyNavigator");
		
			// Only the first metadata element in the hierarchy namespace is used, and later ones
			// are ignored.
			XPathNodeIterator metadataElementNode = hierarchyNavigator.SelectDescendants(XML_ELEMENT_METADATA, HIERARCHY_NAMESPACE_URI, false);
			if (metadataElementNode.MoveNext()) 
			{
				m_CurrentLoadedVersion = new Version(metadataElementNode.Current.GetAttribute(XML_ATTRIBUTE_VERSION, string.Empty));
			}
		}
	}
}
