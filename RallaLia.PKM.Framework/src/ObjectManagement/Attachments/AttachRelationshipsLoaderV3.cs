namespace RallaLia.PKM.Framework.ObjectManagement.Attachments
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Reflection;
    using System.Xml;
    using System.Xml.XPath;
    using Mvp.Xml.Common.XPath;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Framework.DataTransport;
    using RallaLia.PKM.Framework.FileManagement;
    using RallaLia.Extensibility.N3DServices;
    using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;


    /// <summary>
    /// Reads the stored part hierarchy of files older than 4.0 and reduces it to a table that maps
    /// each part's layer ID to the layer ID of its parent part. Group nodes only take part while
    /// the hierarchy is resolved and never appear in the table.
    /// </summary>
    internal class AttachRelationshipsLoaderV3
    {
        private static readonly string HIERARCHY_NAMESPACE_PREFIX = "hierarchy";
        private static readonly string HIERARCHY_NAMESPACE_URI = "urn:rallalia:pkm:hierarchy";

        private static readonly string XPATH_CHILD_STRING = "child::" + HIERARCHY_NAMESPACE_PREFIX + ":";
        private static readonly string XML_TAG_HIERARCHY = "Hierarchy";
        private static readonly string XML_ELEMENT_SEPARATOR = "/";
        private static readonly string XML_PREFIX_SEPARATOR = ":";
        private static readonly string XML_TAG_NODES = "Nodes";
        private static readonly string XML_TAG_NODE = "Node";
        private static readonly string XML_TAG_ROOTANCHOR_NODE_ID = "RootAnchorNode";
        private static readonly string XML_ATTRIBUTE_NODE_ID = "nodeID";
        private static readonly string XML_ATTRIBUTE_LAYER_ID = "layerID";
        private static readonly string XML_ATTRIBUTE_ANCHOR_NODE_ID = "anchorNodeID";

        private static readonly string SCHEMA_LOCATION = "RallaLia.PKM.Framework.Resources.Schemas.Hierarchy.hierarchy12.xsd";

        private static readonly string ROOT_NODE_ID = "Root"; 

        /// <summary>
        /// Synthetic root above all top-level nodes. It is never a part, and its anchor decides
        /// which part becomes the root part.
        /// </summary>
        private Node m_RootNode = new Node();
        /// <summary>
        /// Keyed by node ID. Both dictionaries are only needed while the table is built and are set
        /// to null once reading ends, so they cannot be used after the constructor returns.
        /// </summary>
        private Dictionary<string, Node> m_PartNodeDictionary = new Dictionary<string, Node>();
        private Dictionary<string, Node> m_BranchNodeDictionary = new Dictionary<string, Node>();
        /// <summary>
        /// Keyed by child layer ID, valued by parent layer ID. The root part never appears as a
        /// key.
        /// </summary>
        private Dictionary<string, string> m_ParentIDTable = new Dictionary<string, string>();
        /// <summary>
        /// Stays null when the root anchor cannot be resolved to a part. In that case the table
        /// stays empty and HasInformationLoaded is false.
        /// </summary>
        private string m_RootNodeID;


        /// <summary>
        /// Determines whether the loader has loaded any information.
        /// </summary>
        /// <value><c>true</c> if the loader has loaded information; otherwise, <c>false</c>.</value>
        public bool HasInformationLoaded
        {
            get
            {
                // An empty table means no part has a parent. Load then falls back to generating
                // attachments from voxel counts, so RootNodeID is not read in that case.
                return (m_ParentIDTable.Count > 0);
            }
        }

        /// <summary>
        /// Gets the root node ID.
        /// </summary>
        /// <value>The root node ID.</value>
        /// <exception cref="InvalidOperationException">The root node ID is not loaded.</exception>
        public string RootNodeID
        {
            get
            {
                Precondition.ObjectNotNull(m_RootNodeID, "m_RootNodeID");
                Precondition.Check(!m_RootNodeID.Equals(String.Empty), "Root node ID is empty.");

                return m_RootNodeID;
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="AttachRelationshipsLoaderV3"/> class.
        /// </summary>
        /// <param name="fileFinder">The file finder.</param>
        /// <exception cref="ArgumentNullException">The fileFinder is null.</exception>
        public AttachRelationshipsLoaderV3(FileFinder fileFinder)
        {
            Precondition.ArgumentNotNull(fileFinder, "fileFinder");

            ArrayList xmlTransformList = null;
            // The transforms depend on the file's configuration version, so older hierarchy
            // layouts are converted before the schema is validated.
            xmlTransformList = HierarchyDataManager.PrepareTransformCollections(fileFinder.ConfigurationVersion, true);

            Invariant.ObjectNotNull(xmlTransformList, "xmlTransformList");

            StringCollection xsdList = new StringCollection();
            xsdList.Add(SCHEMA_LOCATION);

            XPathDocument document = MetadataTranslator.RetrieveReadOnlyMetadata(
                                            fileFinder.GetStream(RallaLia.Extensibility.N3DServices.KOFiles.Metadata),
                                            "hierarchy",
                                            new Version(ThreeKOKnowledgeObject.CurrentDataVersion),
                                            (Assembly)null,
                                            xsdList,
                                            xmlTransformList,
                                            (ArrayList)null);

            // The hierarchy elements are namespace-qualified, so every XPath below needs the
            // prefix bound here. Without it no element would match.
            NameTable nameTable = new NameTable();
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(nameTable);
            namespaceManager.AddNamespace(HIERARCHY_NAMESPACE_PREFIX, HIERARCHY_NAMESPACE_URI);

            ReadXmlDocument(document, namespaceManager);
        }

        /// <summary>
        /// Determines whether the child has a attach relationship.
        /// </summary>
        /// <param name="childPartID">The child part ID.</param>
        /// <returns>
        /// <c>true</c> if the child has a attach relationship; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">The argument childPartID is null.</exception>
        /// <exception cref="ArgumentException">The argument childPartID is invalid.</exception>
        /// <exception cref="InvalidOperationException">The local field m_ParentIDTable is null .</exception>
        public bool HasAttachRelationship(string childPartID)
        {
            Precondition.ArgumentNotNull(childPartID, "childPartID");
            Precondition.ArgumentNotEmpty(childPartID, "childPartID");
            Precondition.ObjectNotNull(m_ParentIDTable, "m_ParentIDTable");

            return m_ParentIDTable.ContainsKey(childPartID);
        }

        /// <summary>
        /// Gets the parent part ID.
        /// </summary>
        /// <param name="childPartID">The child part ID.</param>
        /// <returns>Returns the parent part ID for the specified child part ID.</returns>
        /// <exception cref="ArgumentNullException">The argument childPartID is null.</exception>
        /// <exception cref="ArgumentException">The argument childPartID is invalid.</exception>
        /// <exception cref="InvalidOperationException">The local field m_ParentIDTable is null .</exception>
        public string GetParentPartID(string childPartID)
        {
            Precondition.ArgumentNotNull(childPartID, "childPartID");
            Precondition.ArgumentNotEmpty(childPartID, "childPartID");
            Precondition.ObjectNotNull(m_ParentIDTable, "m_ParentIDTable");

            string parentPartID = m_ParentIDTable[childPartID];

            Postcondition.ObjectNotNull(parentPartID, "parentPartID");
            Postcondition.Check(!parentPartID.Equals(String.Empty), "parentPartID is empty");

            return parentPartID;
        }



        /// <summary>
        /// This method is called to read a XML document. <see cref="ReadXmlDocument(XPathNavigator,Node, XmlNamespaceManager)"/> is called recursively.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="namespaceManager">The namespace manager.</param>
        private void ReadXmlDocument(XPathDocument document, XmlNamespaceManager namespaceManager)
        {
            // Get navigator for the Hierarchy XML document.
            XPathNavigator navigator = document.CreateNavigator();

            // Create the root node
            m_RootNode.ID = ROOT_NODE_ID;
            m_RootNode.IsPart = false;

            // Get the anchor part id
            XPathNodeIterator rootAnchorIterator = navigator.SelectDescendants(XML_TAG_ROOTANCHOR_NODE_ID, HIERARCHY_NAMESPACE_URI, false);
            // The result of MoveNext is ignored, so the document must contain a RootAnchorNode
            // element. Otherwise Current cannot be read.
            rootAnchorIterator.MoveNext();
            string anchorNodeID = rootAnchorIterator.Current.GetAttribute(XML_ATTRIBUTE_NODE_ID, String.Empty);
            // An empty attribute leaves AnchorID null. CreateParentIDTable then returns before it
            // fills anything.
            if (!anchorNodeID.Equals(String.Empty))
            {
                m_RootNode.AnchorID = anchorNodeID;
            }

            // Get Nodes element
            XPathNodeIterator iterator = XPathCache.Select(XPATH_CHILD_STRING + XML_TAG_HIERARCHY + XML_ELEMENT_SEPARATOR + HIERARCHY_NAMESPACE_PREFIX + XML_PREFIX_SEPARATOR + XML_TAG_NODES,
                                                           navigator,
                                                           namespaceManager);

            // Process next node.
            if (iterator.MoveNext())
            {
                ReadXmlDocument(iterator.Current, m_RootNode, namespaceManager);
            }

            // Find any anchor parts that are not sub-parts.
            // Reason: All attach relationships are represented as nodes, but not every part have an attach relationships.
            FindAnchorParts();
            CreateParentIDTable();

            // Dropped after the table is built. The loader keeps only the parent table and the
            // root ID.
            m_PartNodeDictionary = null;
            m_BranchNodeDictionary = null;
        }

        /// <summary>
        /// This method is called to read a XML document.
        /// </summary>
        /// <param name="hierarchyNodesNavigator">The hierarchy nodes navigator.</param>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="namespaceManager">The namespace manager.</param>
        /// <exception cref="ArgumentNullException">The argument hierarchyNodesNavigator is null.</exception>
        /// <exception cref="ArgumentNullException">The argument parentNode is null.</exception>
        private void ReadXmlDocument(XPathNavigator hierarchyNodesNavigator, Node parentNode, XmlNamespaceManager namespaceManager)
        {
            Precondition.ArgumentNotNull(hierarchyNodesNavigator, "hierarchyNodesNavigator");
            Precondition.ArgumentNotNull(parentNode, "parentNode");

            // Iterate through all the nodes
            XPathNodeIterator iterator = XPathCache.Select(XPATH_CHILD_STRING + XML_TAG_NODE,
                                                        hierarchyNodesNavigator,
                                                        namespaceManager);
            while (iterator.MoveNext())
            {
                // Get node id.
                Node node = new Node();

                node.Parent = parentNode;

                // With an empty namespace URI the attribute is read unqualified. A missing
                // attribute yields an empty string, not null.
                node.ID = iterator.Current.GetAttribute(XML_ATTRIBUTE_NODE_ID, "");
                node.LayerID = iterator.Current.GetAttribute(XML_ATTRIBUTE_LAYER_ID, "");

                // Add node to children of parent node
                parentNode.Children.Add(node);

                // Determine if part node or group node
                if (!node.LayerID.Equals(String.Empty))
                {
                    // Part node
                    node.IsPart = true;
                    // Add throws on a duplicate node ID, so node IDs must be unique across the
                    // whole document, not just among siblings.
                    m_PartNodeDictionary.Add(node.ID, node);
                }
                else
                {
                    // Group Node
                    node.IsPart = false;
                    // Only the first nested Nodes element is followed, because MoveNext is called
                    // once below.
                    XPathNodeIterator childIterator = XPathCache.Select(XPATH_CHILD_STRING + XML_TAG_NODES,
                                                                        iterator.Current,
                                                                        namespaceManager);

                    // Get anchor if any.
                    string anchorNodeID = iterator.Current.GetAttribute(XML_ATTRIBUTE_ANCHOR_NODE_ID, "");

                    if (!anchorNodeID.Equals(String.Empty))
                    {
                        node.AnchorID = anchorNodeID;
                    }

                    // Add branch to branch node dictionary.
                    m_BranchNodeDictionary.Add(node.ID, node);

                    if (childIterator.MoveNext())
                    {
                        ReadXmlDocument(childIterator.Current, node, namespaceManager);
                    }
                }
            }
        }


        /// <summary>
        /// Finds the anchor parts for all branches.
        /// </summary>
        /// <exception cref="InvalidOperationException">The dictionaries have not been loaded.</exception>
        private void FindAnchorParts()
        {
            // This replaces each group's anchor with the part it ultimately points to, so later
            // lookups need a single step. Anchors that are already parts are left as they are.
            foreach (Node branch in m_BranchNodeDictionary.Values)
            {
                branch.AnchorID = FindAnchorPart(branch);
            }
        }

        /// <summary>
        /// Finds the anchor part for a specified branch.
        /// </summary>
        /// <param name="node">The node to resolve anchor part for.</param>
        /// <returns>The ID of the branch' anchor part</returns>
        /// <exception cref="InvalidOperationException">The dictionaries have not been loaded.</exception>
        private string FindAnchorPart(Node node)
        {
            // A group without an anchor keeps a null anchor. Any group that anchors to it also
            // resolves to null.
            if (node.AnchorID == null)
            {
                return null;
            }

            if (m_PartNodeDictionary.ContainsKey(node.AnchorID))
            {
                Invariant.Check(!node.AnchorID.Equals(String.Empty), "Invalid anchor ID");

                return node.AnchorID;
            }

            // An anchor that names neither a part nor a group makes the indexer throw
            // KeyNotFoundException. A cycle of group anchors recurses until the stack overflows.
            Node anchorBranch = m_BranchNodeDictionary[node.AnchorID];
            Invariant.ObjectNotNull(anchorBranch, "anchorBranch");

            return FindAnchorPart(anchorBranch);
        }

        /// <summary>
        /// Creates a parent ID table. This step is necessary because a node in the Hierarchy.xml file can represent either
        /// a part or a branch. In the framework there are only attach relationships between parts.
        /// </summary>
        /// <exception cref="InvalidOperationException">No attach information read.</exception>
        /// <exception cref="InvalidOperationException">The anchor of the root node is neither a part nor a branch.</exception>
        private void CreateParentIDTable()
        {
            // A hierarchy with no top-level nodes is treated as a broken file rather than as an
            // empty table.
            Precondition.Check(m_RootNode.Children.Count != 0, "No attach information loaded.");

            if (m_RootNode.AnchorID == null)
            {
                return;
            }

            #region Resolving the root node's anchor until it refers to a part.

            // The root's anchor is not rewritten by FindAnchorParts, so it is walked here. After
            // FindAnchorParts this loop runs at most twice.
            while (!m_PartNodeDictionary.ContainsKey(m_RootNode.AnchorID))
            {
                Invariant.Check(m_BranchNodeDictionary.ContainsKey(m_RootNode.AnchorID),
                    "The anchor of a branch must either be a part or a branch");
                Node anchorBranch = m_BranchNodeDictionary[m_RootNode.AnchorID];
                m_RootNode.AnchorID = anchorBranch.AnchorID;
                if (m_RootNode.AnchorID == null)
                {
                    return;
                }
            }

            #endregion

            // The table and the root ID use layer IDs, the IDs the part manager knows. Node IDs
            // are used only inside the hierarchy.
            m_RootNodeID = m_PartNodeDictionary[m_RootNode.AnchorID].LayerID;

            Invariant.ObjectNotNull(m_RootNodeID, "m_RootNodeID");
            Invariant.Check(!m_RootNode.Equals(String.Empty), "m_RootNode is empty.");


            #region Creating the ParentTable, where all attach relationships are represented

            // The parent is the anchor part of the nearest enclosing group whose anchor is not the
            // part itself. A part that anchors its own group inherits the parent of the next group
            // up. For example, if part A anchors group G1 and G1 sits in G2 anchored by B, A's
            // parent is B.
            foreach (Node partNode in m_PartNodeDictionary.Values)
            {
                //Find the first part ancestor that is a part.
                //Ancestors that are not parts are branches (= groups).
                string ancestorParentID = null;
                for (Node parentNode = partNode.Parent; parentNode != null; parentNode = parentNode.Parent)
                {
                    // At the root only a part anchor counts. A part with no enclosing group that
                    // has a different anchor gets no table entry and is attached to the root part
                    // by the caller.
                    if (parentNode.Equals(m_RootNode))
                    {
                        if (((partNode.ID != parentNode.AnchorID) && m_PartNodeDictionary.ContainsKey(parentNode.AnchorID)))
                        {
                            ancestorParentID = parentNode.AnchorID;
                        }
                        break;
                    }

                    // An ancestor group with a null anchor yields a null parent and ends the
                    // search, so the part gets no entry.
                    if (partNode.ID != parentNode.AnchorID)
                    {
                        ancestorParentID = parentNode.AnchorID;
                        break;
                    }
                }

                if (ancestorParentID != null)
                {
                    // Indexing assumes the resolved anchor is a part ID. For groups this holds
                    // after FindAnchorParts, unless the anchor resolved to null.
                    string parentPart = m_PartNodeDictionary[ancestorParentID].LayerID;
                    m_ParentIDTable[partNode.LayerID] = parentPart;
                }
            }
            #endregion
        }

        private class Node
        {

            public Node Parent;
            public bool IsPart;
            public string ID;
            public string LayerID;
            public string AnchorID;

            public List<Node> Children = new List<Node>();
        }
    }


}
