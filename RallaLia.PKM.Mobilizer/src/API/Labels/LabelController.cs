/*
 * Reads and writes named labels on the nodes of the parent Mobilizer's hierarchy. Every access
 * goes through Context, which fails its precondition once the parent reference is null, including
 * after Dispose. Callers pass node IDs that may be in the legacy form; NodeIDTranslation maps them
 * to the current form before any node lookup. CreateLabel keeps a label's name on the hierarchy
 * root and copies it to every descendant. The root's label names are the list that GetLabelNames
 * and LabelCount report.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Mobilizer.API.Hierarchy;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Mobilizer.API.Labels
{
	/// <summary>
	/// Wrapper class around Mobilizer and Flash to encapsulate the label controls.
	/// </summary>
	[Guid( "37370DE4-F858-43b9-AE7F-41FE67A4BB96" )]
	[ClassInterface( ClassInterfaceType.None )]
	public class LabelController : ILabelController, IDisposable
	{
		#region Static Constants
		private const string PREFIX = "";
		private const string NAMESPACE_URI = "";
        #endregion

        #region Private Member Variables
        private Mobilizer m_ParentMobilizer = null;
        #endregion

        #region Private Data

        private XmlNamespaceManager m_XmlNamespaceManager =
            new XmlNamespaceManager(new NameTable());

        #endregion

        #region Internal Properties

        internal string XmlNamespacePrefix
        {
            get
            {
                return PREFIX;
            }
        }

        internal string XmlNamespaceUri
        {
            get
            {
                return NAMESPACE_URI;
            }
        }

        [Browsable(false)]
        internal XmlNamespaceManager XmlNamespaces
        {
            get
            {
                // The getter fails unless the manager already has a namespace registered for
                // PREFIX.
                Precondition.Check(m_XmlNamespaceManager.HasNamespace(PREFIX),
                    "XmlNamespaces for the LabelController failed to set.");

                return m_XmlNamespaceManager;
            }
        }

        #endregion

        #region Public Properties

        [Browsable(false)]
        public XmlDocument LoadedLabels
        {
            get
            {
                return new XmlDocument();
            }
        }

        public int LabelCount
        {
            get
            {
                // Builds a new list from the root's labels on each read, so this is the count of
                // label names on the root.
                return GetLabelNames().Count;
            }
        }

        #endregion

        #region Constructor
        internal LabelController(Mobilizer parentMobilizer)
        {
            Precondition.Check(parentMobilizer != null,
                "Mobilizer object must not be null when constructing the Label controller");

            m_ParentMobilizer = parentMobilizer;

            Postcondition.Check(parentMobilizer != null,
                "Mobilizer object must not be null after constructing the Label controller");
        }

        #endregion

        #region Public Methods

        // Dispose - clean up any allocated resources.
        public void Dispose()
        {
            m_ParentMobilizer = null;
        }

        public ArrayList GetLabelNames()
        {
            // Label names are read from the root only, which is where CreateLabel records each new
            // label.
            ICollection labelNames = Context.HierarchyRoot.Details.Labels.GetLabelNames();

            return new ArrayList(labelNames);
        }

        /// <summary>
        /// Returns a string value for the given node id and label name as a string
        /// </summary>
        /// <remarks>
        /// This method returns a string value when given a node id and a label name
        /// If the node id or the label name are not found in the model, null is return
        /// </remarks>
        /// <param name="labelName">String value indicating the label name</param>
        /// <param name="nodeID">String value indication the node id</param>
        /// <returns>String value of the label or null if the node id or label name were
        /// not found in the model</returns>
        public string GetLabelValue(String labelName, string nodeID)
        {
            // A null or empty nodeID fails a precondition inside the translation, not this null
            // return. A missing node or label name gives null only as far as FindNode and
            // GetByLabelName return it.
            if ((Context != null) && (Context.ActiveConfiguration != null))
            {
                IHierarchyNode node =
                    Context.ActiveConfiguration.HierarchyDataManager.FindNode(NodeIDTranslation.GetCurrentNodeID(nodeID, m_ParentMobilizer.FileLoader));

                if (node != null)
                {
                    return node.Details.Labels.GetByLabelName(labelName);
                }
            }

            return null;
        }

        public void SetLabelValue(string nodeID, string labelName, string labelValue)
        {
            // A null or empty label name, or a null value, makes the call do nothing without
            // error. An empty string is still accepted as a value.
            if ((Context != null)
                && (Context.ActiveConfiguration != null)
                && (labelName != null)
                && (labelName != String.Empty)
                && (labelValue != null))
            {
                IHierarchyNode hierarchyNode =
                    Context.ActiveConfiguration.HierarchyDataManager.FindNode(NodeIDTranslation.GetCurrentNodeID(nodeID, m_ParentMobilizer.FileLoader));

                if (hierarchyNode != null)
                {
                    //Make sure label exists
                    CreateLabel(labelName);

                    Invariant.Check(hierarchyNode.Details.Labels.ContainsLabel(labelName),
                        "Label not created properly.");

                    hierarchyNode.Details.Labels.SetByLabelName(labelName, labelValue);
                }
            }
        }

        public void CreateLabel(string labelName)
        {
            Precondition.ArgumentNotEmpty(labelName, "labelName");
            Precondition.ObjectNotNull(Context, "Context");
            Precondition.ObjectNotNull(Context.ActiveConfiguration, "Context.ActiveConfiguration");

            IHierarchyBranchNode rootNode = Context.HierarchyRoot;

            Invariant.ObjectNotNull(rootNode, "rootNode");

            // Descendants are visited only when the root lacks the label. If the root already has
            // it, a descendant without it is left as it is.
            if (!rootNode.Details.Labels.ContainsLabel(labelName))
            {
                // New entries start as an empty string. Nodes that already hold the label keep
                // their current value.
                rootNode.Details.Labels.Add(labelName, string.Empty);

                foreach (IHierarchyNode node in
                    rootNode.Enumerate(NodeCollector.Selector.DescendantNodesOnly))
                {
                    if (!node.Details.Labels.ContainsLabel(labelName))
                    {
                        node.Details.Labels.Add(labelName, string.Empty);
                    }
                }
            }
        }
        #endregion

        #region Protected Properties

        protected RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext Context
        {
            get
            {
                // After Dispose clears the parent, every member that reads Context fails here.
                Precondition.Check(m_ParentMobilizer != null, "Null Mobilizer Control reference");
                return m_ParentMobilizer.KnowledgeObjectContext;
            }
        }

        protected string FilePath
        {
            get
            {
                // Stays empty when there is no context.
                String returnString = string.Empty;

                if (Context != null)
                {
                    returnString = Context.KnowledgeObject.KnowledgeObjectFilePath;
                }

                return returnString;
            }
        }

        #endregion
    }
}
