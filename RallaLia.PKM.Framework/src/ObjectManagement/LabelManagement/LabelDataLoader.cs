/*
 * Reads label metadata, meaning label names, their properties and the values each hierarchy node
 * has for them, and applies it to a configuration's hierarchy. Both public entry points turn the
 * stream into an XPath document with the label schema and version transforms. They then pass it to
 * ExtractLabelData, which registers each label with a label data manager and builds Label objects.
 * ApplyLoadedLabelsToNodes then walks the tree and writes every label's value onto every node.
 * LoadData fills the configuration it is given, while CopyData merges into the context's active
 * configuration, renaming clashing labels and raising ContextModified.
 */
using System;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Specialized;
using System.Collections;
using System.Windows.Forms;
using Mvp.Xml.Common.XPath;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.DataTransport;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Framework.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.PKM.Framework.ObjectManagement.LabelManagement
{
    /// <summary>
    /// Loader for the labels namespace; the prefix and URI passed to the base constructor bind the
    /// "labels:" prefix used by the literal XPath queries below.
    /// </summary>
    public class LabelDataLoader : BaseDataLoader
    {
        #region Fields

        /// <summary>
        /// Key under which the failing configuration's ID is attached to an exception's Data before
        /// it is rethrown from LoadData.
        /// </summary>
        static readonly string ConfigurationExceptionDataKey = "[LabelDataLoader] Configuration";

        /// <summary>
        /// Documents at this version or later carry each label's properties on its Label element;
        /// older ones get an order taken from document position.
        /// </summary>
        static readonly Version AddedLabelPropertiesVersion = new Version("7.0");
        /// <summary>
        /// Name of the label that extraction adds when the document lacks it, subject to the check
        /// in ExtractLabelData.
        /// </summary>
        public static readonly string DescriptionLabel = "Description";

        const string LABEL_NAMESPACE_PREFIX     = "labels";
        const string LABEL_NAMESPACE_URI        = "urn:rallalia:pkm:labels";

        const string XPATH_DESCENDANT_STRING    = "descendant::labels:";
        const string XPATH_CHILD_STRING         = "child::labels:";

        const string XML_TAG_LABELS             = "Labels";
        const string XML_TAG_LABEL              = "Label";
        const string XML_TAG_NODEREFERENCES     = "NodeReferences";
        const string XML_TAG_NODEREFERENCE      = "NodeReference";

        /// <summary>
        /// Read with an empty namespace URI, so these attributes are expected unqualified; a
        /// missing attribute yields an empty string.
        /// </summary>
        const string XML_ATTRIBUTE_ID           = "id";
        const string XML_ATTRIBUTE_NODE_ID      = "hierarchyNodeId";
        const string XML_ATTRIBUTE_VALUE        = "value";

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a label data loader.
        /// </summary>
        /// <param name="eventHubKey">The key of the event hub to notify.</param>
        /// <param name="context">The knowledge object context.</param>
        public LabelDataLoader(
            object                  eventHubKey,
            IKnowledgeObjectContext context) : 
            base(eventHubKey, context, LABEL_NAMESPACE_PREFIX, LABEL_NAMESPACE_URI)
        {
        }

        #endregion

        /// <summary>
        /// Loads data from a stream.
        /// </summary>
        /// <param name="metadataStream">The stream containing the label metadata.</param>
        /// <param name="configuration">The target configuration where the label metadata needs to be loaded.</param>
        /// <param name="configurationProperties">The properties of the configuration where the label metadata needs to be loaded.</param>
        public void LoadData(
            Stream                   metadataStream,
            IKnowledgeObjectConfiguration configuration,
            ConfigurationProperties  configurationProperties)
        {
            // The configuration is checked here because the catch block below reads its ID.
            Precondition.ArgumentNotNull(metadataStream, "metadataStream");
            Precondition.ArgumentNotNull(configuration, "configuration");
            Precondition.ArgumentNotNull(configurationProperties, "configurationProperties");

            try
            {
                // Stored so that the private LoadData and ExtractLabelData, in load mode, target
                // this configuration's label manager and hierarchy instead of the active one.
                m_CurrentConfiguration = configuration;

                StringCollection schemaCollection = new StringCollection();
                schemaCollection.Add(LabelDataManager.SchemaLocation);
                XPathDocument metadataDocument = MetadataTranslator.RetrieveReadOnlyMetadata(
                    metadataStream,
                    LabelDataManager.DataReferenceType,
                    configurationProperties.Version,
                    (Assembly)null,     //	We don't expect any user-defined types
                    schemaCollection,
                    LabelDataManager.PrepareTransformCollections(configurationProperties.Version),
                    (ArrayList)null     //	No type info for BLOBs
                    );
                // A null document means nothing to load, and it is not treated as an error.
                if (metadataDocument != null)
                {
                    LoadData(metadataDocument, configurationProperties);
                }
            }
            catch (Exception e)
            {
                // The bare throw keeps the original stack trace; callers can read the
                // configuration ID from the exception's Data under this key.
                e.Data.Add(ConfigurationExceptionDataKey, configuration.ID);
                throw;
            }
        }

        public override void CopyData(Stream metadataStream, IKnowledgeObjectConfiguration configuration, ConfigurationProperties properties)
        {
            // The base class handles the stream first; the label-specific merge into the active
            // configuration follows.
            base.CopyData(metadataStream, configuration, properties);

            try
            {
                StringCollection schemaCollection = new StringCollection();
                schemaCollection.Add(LabelDataManager.SchemaLocation);
                XPathDocument metadataDocument = MetadataTranslator.RetrieveReadOnlyMetadata(
                    metadataStream,
                    LabelDataManager.DataReferenceType,
                    properties.Version,
                    (Assembly)null,     //	We don't expect any user-defined types
                    schemaCollection,
                    LabelDataManager.PrepareTransformCollections(properties.Version),
                    (ArrayList)null);   //	No type info for BLOBs

                // True makes extraction rename labels that clash with the active configuration and
                // register them with the active label manager.
                ArrayList newLabels = ExtractLabelData(metadataDocument, properties, true);
                // Values go onto the active configuration's hierarchy, not onto the configuration
                // passed in.
                ApplyLoadedLabelsToNodes(newLabels, m_KnowledgeObjectContext.ActiveConfiguration.HierarchyDataManager.HierarchyRoot);

                // The count includes a Description label added during extraction, so a document
                // without labels can still raise ContextModified when the active configuration has
                // no Description yet.
                if (newLabels.Count != 0)
                {
                    EventHub eventHub = EventHubController.Instance[EventHubKey];
                    if (eventHub != null)
                    {
                        eventHub.Events[typeof(ContextModified)].Invoke(
                            this,
                            new ContextModified.Arguments(
                                new ContextModified.Arguments.Values(m_KnowledgeObjectContext, true))); 
                    }
                }
            }
            catch (NullReferenceException e) 
            {
                // ArgumentException handlers in ExtractLabelData already absorb
                // ArgumentNullException raised during extraction, so these handlers see only
                // exceptions from the other steps here.
                MessageBox.Show(
                    "Reference Mapping: missing attribute" + Environment.NewLine +
                    e.Message,
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            }
            catch (ArgumentNullException e)
            {
                MessageBox.Show(
                    "Reference Mapping: missing attribute value" + Environment.NewLine +
                    e.Message,
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Loads the data in the specified xml document.
        /// </summary>
        /// <param name="labelDataDocument">The xml document containing the label data.</param>
        /// <param name="properties">The properties of the configuration from where the data was extracted from.</param>
        private void LoadData(
            XPathDocument           labelDataDocument,
            ConfigurationProperties properties)
        {
            Precondition.ArgumentNotNull(labelDataDocument, "labelDataDocument");

            // False skips renaming: names are registered as they stand, and one already known to
            // the manager is left as it is.
            ArrayList loadedLabels = ExtractLabelData(labelDataDocument, properties, false);
            ApplyLoadedLabelsToNodes(loadedLabels, m_CurrentConfiguration.HierarchyDataManager.HierarchyRoot);
        }

        private ArrayList ExtractLabelData(XPathDocument labelDataDocument, ConfigurationProperties properties, bool checkForDuplicate)
        {
            // Errors inside the loop are reported in a message box instead of thrown, and the
            // labels gathered up to that point are still returned.
            Precondition.Check(
                    labelDataDocument != null,
                    "ExtractLabelData: labelDataDocument cannot be null.");
            ArrayList loadedLabels = new ArrayList();

            XPathNavigator xpNavigator = labelDataDocument.CreateNavigator();
            XPathNodeIterator xpNodesIterator = XPathCache.Select("child::labels:Labels/labels:Label", xpNavigator, NamespaceManager);
            try
            {
                // Used only for documents older than AddedLabelPropertiesVersion: labels A, B, C
                // in such a file get orders 0, 1 and 2.
                int order = 0;
                ILabelDataManager labelDataManager = checkForDuplicate ? m_KnowledgeObjectContext.ActiveConfiguration.LabelDataManager : m_CurrentConfiguration.LabelDataManager;
                while (xpNodesIterator.MoveNext())
                {
                    // A missing id attribute gives an empty string, which the Label constructor's
                    // precondition rejects.
                    Label label = new Label(xpNodesIterator.Current.GetAttribute(XML_ATTRIBUTE_ID, ""));
                    if (checkForDuplicate)
                    {
                        // Renaming happens before AddLabel, so each copied label is checked
                        // against the labels already copied from the same document as well.
                        label.LabelID = UpdateForUniqueLabelName(label.LabelID);
                    }
                    // AddLabel does nothing for a name the manager already has, so an id repeated
                    // in a load keeps one properties entry while both Label objects stay in the
                    // list; the later one's node values win in SetNodeLabels.
                    labelDataManager.AddLabel(label.LabelID);

                    if (properties.Version >= AddedLabelPropertiesVersion)
                    {
                        // The properties object exists because AddLabel just created it;
                        // ParseFromNode reads it from the Label element itself.
                        labelDataManager.GetLabelProperties(label.LabelID).ParseFromNode(xpNodesIterator.Current);
                    }
                    else
                    {
                        labelDataManager.GetLabelProperties(label.LabelID).Order = order++;
                    }

                    XPathNodeIterator referenceMappingIterator =
                        XPathCache.Select("child::labels:NodeReferences/labels:NodeReference", xpNodesIterator.Current, NamespaceManager);
                    while (referenceMappingIterator.MoveNext())
                    {
                        // Each reference pairs a hierarchy node ID with this label's value on that
                        // node; missing attributes give empty strings.
                        HierarchyNodeReference reference = new HierarchyNodeReference(
                            referenceMappingIterator.Current.GetAttribute(XML_ATTRIBUTE_NODE_ID, ""),
                            referenceMappingIterator.Current.GetAttribute(XML_ATTRIBUTE_VALUE, ""));
                        label.HierarchyNodeReferenceMapping.Add(reference);
                    }
                    loadedLabels.Add(label);
                }

                // The comparison uses the label ID after any renaming, so a copied "Description"
                // that became "Description 1" does not count.
                bool containsDescription = false;
                foreach (Label l in loadedLabels)
                {
                    if (l.LabelID.Equals(DescriptionLabel))
                    {
                        containsDescription = true;
                        break;
                    }
                }

                // On load the label is added whenever it is absent; on copy it is added only if
                // the active configuration has no "Description", which is true exactly when the
                // unique-name helper returns the name unchanged.
                if (!containsDescription && (!checkForDuplicate || UpdateForUniqueLabelName(DescriptionLabel) == DescriptionLabel))
                {
                    Label description = new Label(DescriptionLabel);
                    labelDataManager.AddLabel(description.LabelID);
                    loadedLabels.Add(description);
                }
            }
            catch (NullReferenceException e)
            {
                MessageBox.Show(
                    "LabelDataLoader.LoadData: " + e.Message,
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            }
            catch (XmlException e)
            {
                MessageBox.Show(
                    "LabelDataLoader.LoadData: " + e.Message,
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            }
            catch (ArgumentException e)
            {
                MessageBox.Show(
                    "LabelDataLoader.LoadData: " + e.Message,
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            }
            // On error this list may be partial or empty, and callers apply it all the same.
            return loadedLabels;
        }

        private void ApplyLoadedLabelsToNodes(ArrayList loadedLabels, IHierarchyBranchNode branchNode)
        {
            Precondition.Check(
                    loadedLabels != null,
                    "LabelDataLoader.ApplyLoadedLabelsToNodes: invalid label collection.");
            Precondition.Check(
                    branchNode != null,
                    "LabelDataLoader.ApplyLoadedLabelsToNodes: invalid start node.");

            // The branch's own labels are set first; child branches are handled by the recursive
            // call, which sets their labels on entry, so no node is visited twice.
            SetNodeLabels(loadedLabels, branchNode);
            // Children are read as dictionary values; the concrete HierarchyBranchNode type
            // decides whether to descend.
            foreach (HierarchyNodeBase node in ((IDictionary)branchNode.Children).Values)
            {
                if (node is HierarchyBranchNode)
                {
                    ApplyLoadedLabelsToNodes(loadedLabels, node as HierarchyBranchNode);
                }
                else
                {
                    SetNodeLabels(loadedLabels, node);
                }
            }
        }

        private void SetNodeLabels(ArrayList labels, IHierarchyNode node)
        {
            string labelValue;
            foreach (Label l in labels)
            {
                // The mapping is keyed by hierarchy node ID.
                if (l.HierarchyNodeReferenceMapping.ContainsKey(node.ID))
                {
                    labelValue = l.HierarchyNodeReferenceMapping[node.ID].LabelValue;
                    // SetByLabelName requires the label to already exist in the node's collection,
                    // which AddLabel arranges for the nodes it enumerates.
                    node.Details.Labels.SetByLabelName(l.LabelID, labelValue);
                }
                else
                {
                    // Nodes without a reference get an empty value, which overwrites anything the
                    // node held for that label.
                    node.Details.Labels.SetByLabelName(l.LabelID, String.Empty);
                }
            }
        }

        /// <summary>
        /// Updates the specified name to make sure that it doesn't exists in the collection.
        /// </summary>
        /// <param name="inputName">The name to be updated if necessary.</param>
        /// <returns>A name which doesn't exist in the collection.</returns>
        private string UpdateForUniqueLabelName(string inputName)
        {
            Precondition.ArgumentNotNull(inputName, "inputName");
            Precondition.ArgumentNotEmpty(inputName, "inputName");

            // The hashtable serves only as a set of the active configuration's label names for the
            // membership test below.
            Hashtable allLabels = new Hashtable();

            IKnowledgeObjectConfiguration activeConfiguration = m_KnowledgeObjectContext.ActiveConfiguration;
            foreach (string labelName in activeConfiguration.LabelDataManager.GetAllLabelNames(false))
            {
                allLabels[labelName] = labelName;
            }

            string name = inputName;
            int i = 0;

            // Suffixes count up until one is free: if "Priority" and "Priority 1" exist, the
            // result is "Priority 2"; a free input name is returned unchanged.
            while (allLabels.Contains(name))
            {
                name = inputName + " " + (++i);
            }
            return name;
        }
    }
}
