using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Framework.ObjectManagement.LabelManagement
{
    /// <summary>
    /// The LabelDataSaver class is the primary workhorse class responsible for converting local
    /// label data into a serialized form readable by other applications and data resources.
    /// </summary>
    public class LabelDataSaver : BaseDataSaver
    {
        /// <summary>
        /// These are the element, attribute and namespace names written into the serialized
        /// document. Changing any of them changes the format that other tools and the version
        /// transforms read.
        /// </summary>
        private static readonly string LabelNamespacePrefix = "labels";
        private static readonly string LabelNamespaceURL    = "urn:rallalia:pkm:labels";
        private static readonly string Metadata             = "metadata";
        private static readonly string Version              = "version";
        private static readonly string Label                = "Label";
        private static readonly string Id                   = "id";
        private static readonly string NodeReference        = "NodeReference";
        private static readonly string NodeReferences       = "NodeReferences";
        private static readonly string HierarchyNodeId      = "hierarchyNodeId";
        private static readonly string Value                = "value";

        /// <summary>
        /// Constructor for the LabelDataSaver class.
        /// </summary>
        /// <param name="tag">The tag passed with the serialization construct to provide object
        /// identification.</param>
        /// <param name="context">The KnowledgeObjectContext instance to save the data state.</param>
        /// <remarks>
        /// This constructor ultimately initializes the BaseDataSaver inheritance tree.
        /// </remarks>
        public LabelDataSaver(object tag, KnowledgeObjectContext context)
            : base(tag, context)
        {
        }

        /// <summary>
        /// This method processes and writes the serialized contents of the labels to a stream.
        /// </summary>
        /// <param name="dataStream">Stream for serialized data.</param>
        /// <remarks>
        /// This method represents the first phase of the transport process. It converts internal data
        /// into an XML based format as defined in the annexed schema definitions. Further refinement
        /// is not done on the data other than to provide for namespace aliases and other information
        /// that may be deemed necessary for some storage engines.
        /// </remarks>
        public void SaveData(Stream dataStream)
        {
            // Reality checks.
            Precondition.ArgumentNotNull(dataStream, "dataStream");

            // Create an XML document to contain the serialized data.
            XmlDocument document = new XmlDocument();
            // The root, metadata, Label and node reference elements all share this prefix and
            // namespace URL. The namespace is therefore declared once on the root.
            XmlElement documentRoot = document.CreateElement(LabelNamespacePrefix, "Labels", LabelNamespaceURL);

            // Build the metadata portion of the document.
            BuildMetadata(document, documentRoot);

            // Build the labels portion of the document.
            BuildLabelsDocument(document, documentRoot);

            // Save the document.
            document.Save(dataStream);
        }

        /// <summary>
        /// This method provides the information needed to transform the serialized label document.
        /// </summary>
        /// <param name="version">The Knowledge Object serialized data version.</param>
        /// <param name="dataReferenceType">The reference type value for the serialized XML document.</param>
        /// <param name="schemaLocations">The location for the XML schema containing tag descriptions for
        /// the serialized document.</param>
        /// <param name="transforms">An array list containing transform descriptions needed to change the
        /// document to conform to other versions of the data.</param>
        protected override void GetTransformationInformation(Version version, out string dataReferenceType, out StringCollection schemaLocations, out ArrayList transforms)
        {
            // Identifies this document as label data, so the label schema and the version
            // transforms below apply to it.
            dataReferenceType = "label";
            schemaLocations = new StringCollection();
            schemaLocations.Add(LabelDataManager.SchemaLocation);
            // The transforms depend on the requested version, while the schema location does not.
            transforms = LabelDataManager.PrepareTransformCollections(version);
        }

        /// <summary>
        /// This method processes and copies the local data metadata to the local serialized XML document.
        /// </summary>
        /// <param name="sourceDocument">XML document being authored.</param>
        /// <param name="documentRoot">Root object for XML document.</param>
        private void BuildMetadata(XmlDocument sourceDocument, XmlElement documentRoot)
        {
            // Reality checks.
            Precondition.ArgumentNotNull(sourceDocument, "sourceDocument");
            // The root element must be supplied by the caller, because this method attaches it to
            // the document.
            Precondition.ArgumentNotNull(documentRoot, "documentRoot");

            // Create a metadata section in the serialized document.
            XmlElement metadata = sourceDocument.CreateElement(LabelNamespacePrefix, Metadata, LabelNamespaceURL);

            // Set the version attribute on the metadata section.
            XmlAttribute version = sourceDocument.CreateAttribute(Version);
            // The document is always stamped with the current data version, not with the version
            // passed to GetTransformationInformation.
            version.Value = ThreeKOKnowledgeObject.CurrentDataVersion;

            // Register the version attribute to the metadata section.
            metadata.Attributes.Append(version);

            // Add the metadata section to the document.
            documentRoot.AppendChild(metadata);
            // The root element becomes part of the document only here, so BuildMetadata must run
            // before anything is saved. The label sections appended later reach the output through
            // this same root element object.
            sourceDocument.AppendChild(documentRoot);
        }

        /// <summary>
        /// This method processes and copies the local label information to the local serialized XML document.
        /// </summary>
        /// <param name="sourceDocument">XML document being authored.</param>
        /// <param name="documentRoot">Root object for XML document.</param>
        private void BuildLabelsDocument(XmlDocument sourceDocument, XmlElement documentRoot)
        {
            ArrayList labels = CreateLabelCollectionForSerialization();
            // Properties are looked up by the same LabelID that comes from the hierarchy root's
            // label names.
            ILabelDataManager labelDataManager = m_KnowledgeObjectContext.ActiveConfiguration.LabelDataManager;

            // Copy each label to the XML document.
            foreach (Label label in labels)
            {
                // Create a label section within the serialized document.
                XmlElement labelXML = sourceDocument.CreateElement(LabelNamespacePrefix, Label, LabelNamespaceURL);

                // Populate the label section with the properties.
                ILabelProperties labelProperties = labelDataManager.GetLabelProperties(label.LabelID);
                // The properties are written first, so any child content they add comes before the
                // NodeReferences child appended below.
                labelProperties.SaveToNode(labelXML);

                // Create the label identifier attribute.
                XmlAttribute id = sourceDocument.CreateAttribute(string.Empty, Id, string.Empty);
                // The id attribute is created with an empty namespace, so it stays unqualified
                // even though its element is in the labels namespace.
                id.Value = label.LabelID;

                // Register the attribute with the label xml element.
                labelXML.Attributes.Append(id);

                // Create a label node reference section.
                XmlElement referenceList = sourceDocument.CreateElement(LabelNamespacePrefix, NodeReferences, LabelNamespaceURL);
                // Each label's NodeReferences section holds one element per mapping entry. From
                // RetrieveLabelsFromNodes that is one element per collected hierarchy node.
                foreach (HierarchyNodeReference reference in label.HierarchyNodeReferenceMapping.Values)
                {
                    // Create a node reference section.
                    XmlElement referenceXML = sourceDocument.CreateElement(LabelNamespacePrefix, NodeReference, LabelNamespaceURL);

                    // Create the reference identifier attribute.
                    XmlAttribute hierarchyNodeId = sourceDocument.CreateAttribute(string.Empty, HierarchyNodeId, string.Empty);
                    // Like id, hierarchyNodeId and value are unqualified attributes.
                    hierarchyNodeId.Value = reference.ReferenceID;

                    // Register the attribute with the node reference xml element.
                    referenceXML.Attributes.Append(hierarchyNodeId);

                    // Create the label value attribute.
                    XmlAttribute valueAttribute = sourceDocument.CreateAttribute(string.Empty, Value, string.Empty);
                    valueAttribute.Value = reference.LabelValue;

                    // Register the value attribute with the node reference xml element.
                    referenceXML.Attributes.Append(valueAttribute);

                    // Add the node reference to the node reference list.
                    referenceList.AppendChild(referenceXML);
                }

                // Register the node reference collection to the label xml elements.
                labelXML.AppendChild(referenceList);

                // Add the label section to the document.
                documentRoot.AppendChild(labelXML);
            }
        }

        /// <summary>
        /// This method pre-caches label information prior to serialization.
        /// </summary>
        /// <returns>ArrayList of Label objects.</returns>
        private ArrayList CreateLabelCollectionForSerialization()
        {
            // Label names are read from this root's details, so the root must exist before any
            // label can be collected.
            Invariant.ObjectNotNull(m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.HierarchyRoot, "HierarchyRoot");

            // Create an instance of ArrayList to store the label properties.
            ArrayList labels = new ArrayList();
            // Each label's LabelID is its name as defined on the hierarchy root. The same name
            // later looks up the label's properties and its per-node values.
            foreach (string label in m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.HierarchyRoot.Details.Labels.GetLabelNames())
            {
                labels.Add(new Label(label));
            }

            // Iterate through the hierarchy.
            RetrieveLabelsFromNodes(
                labels,
                m_KnowledgeObjectContext.HierarchyRoot.Collect(NodeCollector.Selector.AllNodes));

            // A configuration whose hierarchy root defines no label names fails here instead of
            // writing a Labels document with only metadata.
            Postcondition.Check(labels.Count >= 1, "LabelDataSaver.CreateLabelCollectionForSerialization: error in collecting label information.");

            // Return the list of labels.
            return labels;
        }

        /// <summary>
        /// This private method locates the labels assigned to the given nodes and records the information for
        /// later processing.
        /// </summary>
        /// <param name="labels">The labels to record the node references in.</param>
        /// <param name="nodes">The hierarchy nodes selected for processing.</param>
        private void RetrieveLabelsFromNodes(ArrayList labels, IHierarchyNodeCollection nodes)
        {
            // Both lists are required. An empty node collection simply leaves every label without
            // references.
            Precondition.ArgumentNotNull(labels, "labels");
            Precondition.ArgumentNotNull(nodes, "nodes");

            // Check the nodes for label usage.
            foreach (IHierarchyNode node in nodes.Values)
            {
                // Nodes form the outer loop, so every label's mapping is filled in the same node
                // order.
                foreach (Label label in labels)
                {
                    // Every label gets one reference for every node, whether or not the node holds
                    // a value for it. The value stored is whatever the node returns for that label
                    // name. For example, 3 labels over 10 nodes give 30 references, 10 per label.
                    label.HierarchyNodeReferenceMapping.Add(new HierarchyNodeReference(node.ID, node.Details.Labels.GetByLabelName(label.LabelID)));
                }
            }
        }
    }
}
