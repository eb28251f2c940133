/*
 * Serializes the in-memory hierarchy of a knowledge object into a namespaced XML document and
 * writes it to a stream. SaveData creates a root Hierarchy element, lets BuildMetadata attach a
 * version header and hang the root on the document, then has BuildHierarchyDocument recurse
 * through the node tree. Part nodes become PartNode elements, and every other node becomes an
 * AssemblyNode element that holds its children in a nested Nodes element. The class also supplies
 * the load side with a schema and a version-dependent list of XSLT upgrade transforms.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;

using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility;
using System.Reflection;
using System.Xml.Schema;
using System.Collections.Specialized;
using System.Collections;
using RallaLia.PKM.Diagnostics;
namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement
{
	/// <summary>
	/// <see cref="HierarchyDataSaver"/> is the specialized writer for the
	/// hierarchy portion of a knowledge object.  It can take a hierarchy and
	/// serialize it to a hierarchy xml.
	/// </summary>
	public class HierarchyDataSaver : BaseDataSaver
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="HierarchyDataSaver"/> class.
		/// </summary>
		/// <param name="eventHubKey">The event hub key to which this component should be associated.</param>
		/// <param name="context">The contextual information of the knowledge object being serialized.</param>
		public HierarchyDataSaver( Object eventHubKey, KnowledgeObjectContext context )
			:base( eventHubKey, context )
		{
		}

		/// <summary>
		/// Saves the hierarchy repository to an output stream. 
		/// </summary>
		/// <param name="dataStream">The stream the hierarchy should be serialized into.</param>
		public void SaveData(Stream dataStream)
		{
			// The document is built entirely in memory and reaches the stream only at the final
			// Save, so nothing is written if building fails with an exception that escapes.
			XmlDocument hierarchyFile = new XmlDocument( );
			XmlElement documentRoot = hierarchyFile.CreateElement(HierarchyNamespacePrefix,
				"Hierarchy",
				HierarchyNamespaceUri);
			
			// BuildMetadata runs first, so the metadata header becomes the root's first child and
			// comes before the top-level Nodes element.
			this.BuildMetadata(hierarchyFile, documentRoot);
			// Starts at the children of the context's hierarchy root, so the root itself gets no
			// element and its children fill the top-level Nodes element.
			this.BuildHierarchyDocument(hierarchyFile, this.m_KnowledgeObjectContext.HierarchyRoot.Children, ref documentRoot);

			hierarchyFile.Save(dataStream);
		}

		#region Public Static Methods
		/// <summary>
		/// Loops through all known parts and creates a list of them to be serialized.
		/// </summary>
		/// <param name="hierarchyDocument">The current hierarchy document to which information is serialized.</param>
		/// <param name="context">The context passes to the component from the serializer.</param>
		public static void CreateNodeList( XmlDocument hierarchyDocument, KnowledgeObjectContext context )
		{
			// CreateNodeList expects a document that already contains a hierarchy:Nodes element,
			// such as one produced by SaveData.
			Precondition.ArgumentNotNull(hierarchyDocument,"hierarchyDocument");
			Precondition.ArgumentNotNull(context,"context");

			// The prefix used in the XPath search string resolves only through this manager, so it
			// must be registered under the same prefix the string uses.
			XmlNameTable nameTable = new NameTable();
			XmlNamespaceManager nameSpaceManager = new XmlNamespaceManager(nameTable);
			nameSpaceManager.AddNamespace(HierarchyNamespacePrefix,HierarchyNamespaceUri);

			// Takes the first descendant Nodes element in document order, which in a SaveData
			// document is the top-level one, not any nested inside an AssemblyNode.
			XmlNode nodesRootNode = hierarchyDocument.SelectSingleNode(HierarchyNodesSearchString, nameSpaceManager);

			IHierarchyNodeCollection hierarchyPartNodes = context.KnowledgeObject.AvailableParts;

			// Each available part is appended as a flat PartNode carrying only its partID, with no
			// branch grouping, after any nodes already there.
			foreach (IHierarchyPartNode currentPart in hierarchyPartNodes.Values)
			{
				XmlElement partNode = hierarchyDocument.CreateElement(HierarchyNamespacePrefix,
					PartNodeName,
					HierarchyNamespaceUri);

				// An empty prefix and namespace keep the attribute unqualified, while the elements
				// carry the hierarchy namespace.
				XmlAttribute partNameAttribute = hierarchyDocument.CreateAttribute(String.Empty, PartIDName, String.Empty);
				partNameAttribute.Value = currentPart.ID;
				partNode.Attributes.Append( partNameAttribute );
				nodesRootNode.AppendChild( partNode );
			}
		}

		#endregion

		/// <summary>
		/// Supplies the load pipeline with the "hierarchy" data type, one schema location and the
		/// transforms that HierarchyDataManager picks for the stored version.
		/// </summary>
		protected override void GetTransformationInformation(Version version, out string dataReferenceType, out StringCollection schemaLocations, out ArrayList transforms)
		{
			dataReferenceType = "hierarchy";
			schemaLocations = new StringCollection();
			schemaLocations.Add(HierarchyDataManager.SchemaLocation);
			transforms = HierarchyDataManager.PrepareTransformCollections(version);
		}

		#region Private Methods
		/// <summary>
		/// Writes one Nodes element under parentNode that holds an element for each entry in
		/// hierarchyNodes, and recurses for branch children. Nodes are written in the order the
		/// collection's Values enumerates them.
		/// </summary>
		private void BuildHierarchyDocument( XmlDocument hierarchyDocument, IHierarchyNodeCollection hierarchyNodes, ref XmlElement parentNode )
		{
			Precondition.ArgumentNotNull(hierarchyDocument,"hierarchyDocument");
			Precondition.ArgumentNotNull(parentNode,"parentNode");
			Precondition.ArgumentNotNull(hierarchyNodes, "hierarchyNodes");

			try
			{
				// All siblings are collected in this element, which is attached to the parent only
				// after the loop, at the end of the try block.
				XmlElement nodesElement = hierarchyDocument.CreateElement(HierarchyNamespacePrefix,
				  NodesElementName,
				  HierarchyNamespaceUri);
				foreach (HierarchyNodeBase currentNode in hierarchyNodes.Values)
				{
					// Any node that is not a HierarchyPartNode goes to the else branch and is
					// handled as a HierarchyBranchNode.
					if (currentNode is HierarchyPartNode)
					{
						HierarchyPartNode currentPartNode = (HierarchyPartNode)currentNode;

						XmlElement partNode = hierarchyDocument.CreateElement(HierarchyNamespacePrefix,
							PartNodeName,
							HierarchyNamespaceUri);

						XmlAttribute partNameAttribute = hierarchyDocument.CreateAttribute(String.Empty, PartIDName, String.Empty);
						partNameAttribute.Value = currentNode.ID;
						partNode.Attributes.Append( partNameAttribute );

						nodesElement.AppendChild( partNode );
					}
					else
					{						
						HierarchyBranchNode currentBranchNode = currentNode as HierarchyBranchNode;

						XmlElement assemblyNode = hierarchyDocument.CreateElement(HierarchyNamespacePrefix,
							AssemblyNodeName,
							HierarchyNamespaceUri);

						XmlAttribute assemblyNameAttribute = hierarchyDocument.CreateAttribute(String.Empty, AssemblyIDName, String.Empty);
						assemblyNameAttribute.Value = currentNode.ID;
						assemblyNode.Attributes.Append( assemblyNameAttribute );

						XmlAttribute nameAttribute = hierarchyDocument.CreateAttribute(String.Empty, NameAttributeName, String.Empty);
						nameAttribute.Value = currentNode.Name;
						assemblyNode.Attributes.Append(nameAttribute);

						// The lock and tooltip attributes are written only for locked branches, so
						// an unlocked branch has neither attribute.
						if (currentBranchNode.DescendantNodesLocked)
						{
							XmlAttribute lockAttribute = hierarchyDocument.CreateAttribute(String.Empty, LockAttributeName, String.Empty);
							lockAttribute.Value = XmlValueTrue;
							assemblyNode.Attributes.Append( lockAttribute );
							XmlAttribute toolTipTypeAttribute = hierarchyDocument.CreateAttribute(String.Empty, ToolTipTypeAttributeName, String.Empty);
							toolTipTypeAttribute.Value = currentBranchNode.ToolTipType.ToString();
							assemblyNode.Attributes.Append( toolTipTypeAttribute );
						}

						// Leaf branches are skipped here, so an empty branch gets no empty Nodes
						// child.
						if (currentBranchNode.Children.Count > 0)
						{
							// Recursion nests the children's Nodes element inside this
							// AssemblyNode, so the XML depth follows the tree depth.
							this.BuildHierarchyDocument(hierarchyDocument, currentBranchNode.Children, ref assemblyNode);
						}

						nodesElement.AppendChild(assemblyNode);
					}
				}
				parentNode.AppendChild(nodesElement);
			}
			catch ( XmlException xmle )
			{
				// XML and null-reference errors are shown in a message box and not rethrown. In
				// that case this level's Nodes element is never attached, and SaveData still saves
				// whatever was built.
				MessageBox.Show("HierarchyDataSaver.BuildHierarchy: " + xmle.Message);
			}
			catch ( NullReferenceException nre )
			{
				MessageBox.Show("HierarchyDataSaver.BuildHierarchy: " + nre.Message);
			}
		}

		/// <summary>
		/// Builds a ClippingValue element with empty Maximum and Minimum children, in that order,
		/// and returns it without attaching it to the document.
		/// </summary>
		private XmlElement ExtractClippingInformation( XmlDocument hierarchyDocument )
		{
			Precondition.Check( hierarchyDocument != null, "HierarchyDataSaver: hierarchyDocument cannot be null" );

			XmlElement clippingRoot = hierarchyDocument.CreateElement(HierarchyNamespacePrefix,
				ClippingElementName,
				HierarchyNamespaceUri);

			XmlElement maximum = hierarchyDocument.CreateElement(HierarchyNamespacePrefix,
				ClippingMaximumElementName,
				HierarchyNamespaceUri);

			clippingRoot.AppendChild( maximum );

			XmlElement minimum = hierarchyDocument.CreateElement(HierarchyNamespacePrefix, ClippingMinimumElementName,
				HierarchyNamespaceUri);

			clippingRoot.AppendChild( minimum );

			return clippingRoot;
		}

		/// <summary>
		/// Writes a 4x4 matrix as an element named nodeName containing four Vector4 children, one
		/// per row i. Each row carries x, y, z and w attributes holding Get(i,0) through Get(i,3);
		/// for example, row 2 becomes Vector4 x=Get(2,0) y=Get(2,1) z=Get(2,2) w=Get(2,3).
		/// </summary>
		private XmlElement ExtractTransformationMatrix( IMatrix4x4 transformationMatrix, XmlDocument hierarchyDocument, string nodeName )
		{
			Precondition.Check( transformationMatrix != null, "HierarchyDataSaver: transformationMatrix cannot be null." );
			Precondition.Check( hierarchyDocument != null, "HierarchyDataSaver: hierarchyDocument cannot be null." );

			XmlElement matrix = hierarchyDocument.CreateElement(HierarchyNamespacePrefix, nodeName,
				HierarchyNamespaceUri);

			try
			{
				for ( int i = 0; i < 4; i++ )
				{
					XmlElement localDataPoint = hierarchyDocument.CreateElement(HierarchyNamespacePrefix,
						Vector4ElementName,
						HierarchyNamespaceUri);

					for ( int j = 0; j < 4; j++ )
					{
						// j runs only from 0 to 3, so every pass through the switch assigns an
						// attribute before its value is set.
						XmlAttribute managedAttribute = null;

						switch( j )
						{
							case 0:
								managedAttribute = hierarchyDocument.CreateAttribute( String.Empty, 
									XNamespace,
									String.Empty );
								break;

							case 1:
								managedAttribute = hierarchyDocument.CreateAttribute( String.Empty, 
									YNamespace,
									String.Empty );
								break;

							case 2:
								managedAttribute = hierarchyDocument.CreateAttribute( String.Empty, 
									ZNamespace,
									String.Empty );
								break;

							case 3:
								managedAttribute = hierarchyDocument.CreateAttribute( String.Empty, 
									WNamespace,
									String.Empty );
								break;
						}

						managedAttribute.Value = transformationMatrix.Get( i, j ).ToString();
						localDataPoint.Attributes.Append( managedAttribute );
					}

					matrix.AppendChild( localDataPoint );
				}
			}
			catch( XmlException xmle )
			{
				// On a caught exception the partially filled matrix element is still returned,
				// holding only the rows completed before the error.
				MessageBox.Show("HierarchyDataSaver.ExtractTransformationMatrix: " + xmle.Message);
			}
			catch ( NullReferenceException nre )
			{
				MessageBox.Show("HierarchyDataSaver.ExtractTransformationMatrix: " + nre.Message);
			}
			return matrix;
		}

		/// <summary>
		/// Appends a metadata element stamped with the current data version to documentRoot, then
		/// makes documentRoot the document element. This must happen before any other node is
		/// appended at document level.
		/// </summary>
		private void BuildMetadata( XmlDocument sourceDocument, XmlElement documentRoot )
		{
			Precondition.ArgumentNotNull(sourceDocument,"sourceDocument");
			Precondition.ArgumentNotNull(documentRoot,"documentRoot");

			XmlElement headerElement = sourceDocument.CreateElement(HierarchyNamespacePrefix, 
				HeaderElementName,
				HierarchyNamespaceUri);

			// The single-argument CreateAttribute gives an attribute with no namespace.
			XmlAttribute versionAttribute = sourceDocument.CreateAttribute(HierarchyVersionAttributeName);
			versionAttribute.Value = ThreeKOKnowledgeObject.CurrentDataVersion;
			headerElement.Attributes.Append(versionAttribute);

			documentRoot.AppendChild(headerElement);
			sourceDocument.AppendChild(documentRoot);
		}

		/// <summary>
		/// Loads the hierarchy12 schema from an embedded resource, attaches a validation handler,
		/// and bundles them with the upgrade transforms for versionToBeLoaded and the current data
		/// version.
		/// </summary>
		private DataReferenceProperties RetrieveDataProperties(Version versionToBeLoaded)
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			XmlSchema schemaFile = XmlSchema.Read( executingAssembly.GetManifestResourceStream(HierarchySchemaLocation), null );

			XmlSchemaSet schemaSet = new XmlSchemaSet();
			schemaSet.Add( schemaFile );

			DataReferenceProperties dataReferenceProperties = new DataReferenceProperties("hierarchy",
				schemaSet,
				new ValidationEventHandler(SchemaValidationEventHandler),
				HierarchyDataSaver.PrepareTransformCollections(versionToBeLoaded),
				new Version(ThreeKOKnowledgeObject.CurrentDataVersion));

			return dataReferenceProperties;
		}

		/// <summary>
		/// Every validation event reported to this handler is turned into an XmlException, whatever
		/// its severity.
		/// </summary>
		private void SchemaValidationEventHandler(Object sender, ValidationEventArgs validationEventArguments)
		{
			throw new XmlException(validationEventArguments.Message);
		}


		/// <summary>
		/// Builds the XSLT upgrade chain from embedded resources, adding transforms oldest upgrade
		/// first. Version 1.0 gets hierarchy10_11, cleanMaterialAndHomeLocation and hierarchy11_12.
		/// Version 2.0 gets only the last two, and 2.1 or later gets an empty list.
		/// </summary>
		private static ArrayList PrepareTransformCollections(Version versionToBeLoaded)
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();
			ArrayList transformsToBeReturned = new ArrayList();

			// Version comparison is numeric per component, so 1.0 < 1.1 but 1.10 > 1.1.
			if (versionToBeLoaded < new Version(VersionToUseNamespaceMapping))
			{
				System.Xml.XPath.XPathDocument xPathDocument = new System.Xml.XPath.XPathDocument( executingAssembly.GetManifestResourceStream(Hierarchy10_11_Transform) ); 
				transformsToBeReturned.Add(xPathDocument); 
			}

			if (versionToBeLoaded < new Version(VersionToUseBranchGrouping))
			{
				// The material and home-location clean-up transform is added before the 1.1-to-1.2
				// transform within the same version band.
				System.Xml.XPath.XPathDocument xPathDocument = new System.Xml.XPath.XPathDocument( executingAssembly.GetManifestResourceStream(CleanMaterialAndHomeLocationTransform) ); 
				transformsToBeReturned.Add(xPathDocument);    
				
				System.Xml.XPath.XPathDocument xPathDocument2 = new System.Xml.XPath.XPathDocument( executingAssembly.GetManifestResourceStream(Hierarchy11_12_Transform) ); 
				transformsToBeReturned.Add(xPathDocument2); 
			}

			return transformsToBeReturned;
		}
		#endregion

		#region Private Statics/Consts
		private static readonly string NodesElementName = "Nodes";
		private static readonly string PartNodeName = "PartNode";
		private static readonly string AssemblyNodeName = "AssemblyNode";
		private static readonly string AssemblyIDName = "assemblyID";
		private static readonly string ClippingElementName = "ClippingValue";
		private static readonly string ClippingMaximumElementName = "Maximum";
		private static readonly string ClippingMinimumElementName = "Minimum";
		private static readonly string Vector4ElementName = "Vector4";
		private static readonly string HeaderElementName = "metadata";
		private static readonly string NameAttributeName = "name";
		private static readonly string PartIDName = "partID";
		private static readonly string LockAttributeName = "isLocked";
		private static readonly string XNamespace = "x";
		private static readonly string YNamespace = "y";
		private static readonly string ZNamespace = "z";
		private static readonly string WNamespace = "w";
		private static readonly string HierarchyVersionAttributeName = "version";
		private static readonly string ToolTipTypeAttributeName = "toolTipType";
		private static readonly string XmlValueTrue = "true";
		private static readonly string HierarchyNamespacePrefix = "hierarchy";
		private static readonly string HierarchyNamespaceUri = "urn:rallalia:pkm:hierarchy";
		/// <summary>
		/// The "hierarchy:" prefix in this XPath must match HierarchyNamespacePrefix, because that
		/// is the prefix CreateNodeList registers.
		/// </summary>
		private static readonly string HierarchyNodesSearchString = "descendant::hierarchy:Nodes";
		/// <summary>
		/// Names of embedded resources: these must match the manifest resource names exactly, or
		/// GetManifestResourceStream finds no stream.
		/// </summary>
		private static readonly string HierarchySchemaLocation = "RallaLia.PKM.Framework.Resources.Schemas.Hierarchy.hierarchy12.xsd";
		/// <summary>
		/// Versions below this get the 1.0-to-1.1 namespace transform.
		/// </summary>
		private static readonly string VersionToUseNamespaceMapping = "1.1";
		private static readonly string Hierarchy10_11_Transform = "RallaLia.PKM.Framework.Resources.Schemas.Hierarchy.hierarchy10_11.xslt";
		/// <summary>
		/// Versions below this get the clean-up transform and the 1.1-to-1.2 branch-grouping
		/// transform.
		/// </summary>
		private static readonly string VersionToUseBranchGrouping = "2.1";
		private static readonly string Hierarchy11_12_Transform = "RallaLia.PKM.Framework.Resources.Schemas.Hierarchy.hierarchy11_12.xslt";
		private static readonly string CleanMaterialAndHomeLocationTransform = "RallaLia.PKM.Framework.Resources.Schemas.Hierarchy.cleanMaterialAndHomeLocation.xslt";
		#endregion
	}
}
