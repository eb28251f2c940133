using System;
using System.Xml.XPath;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Mvp.Xml.Common.XPath;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Framework.ObjectManagement.LabelManagement
{
    /// <summary>
    /// Manages the labels of a configuration and their properties.
    /// </summary>
    public class LabelDataManager :
            BaseDataManager,
            ILabelDataManager
    {
        #region Constants

        public const string DataReferenceType = "label";

        public const string LABEL_XML_NAME  = "labels";
        public static readonly string SchemaLocation =
            "RallaLia.PKM.Framework.Resources.Schemas.Label.labels.xsd";
        static readonly Version Version1_1  = new Version("1.1");
        static readonly string LabelTransformStylesheet1_1 =
            "RallaLia.PKM.Framework.Resources.Schemas.Label.labels.xslt";
        static readonly Version Version4_0  = new Version("4.0");
        static readonly string LabelTransformStylesheet4_0 =
            "RallaLia.PKM.Framework.Resources.Schemas.Label.Labels4_0.xslt";

        #endregion

        #region Fields

        readonly Dictionary<string, ILabelProperties> m_LabelProperties = new Dictionary<string, ILabelProperties>();

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a label data manager.
        /// </summary>
        public LabelDataManager(
            object eventHubKey,
            IKnowledgeObjectContext context) :
            base(eventHubKey, context)
        {
        }

        #endregion

        #region ILabelDataManager Members

        /// <summary>
        /// Adds a label to the configuration and to every hierarchy node.
        /// </summary>
        /// <param name="name">The label name.</param>
        public void AddLabel(string name)
        {
            Precondition.ArgumentNotNull(name, "name");
            Precondition.ArgumentNotEmpty(name, "name");
            // Adding an existing name does nothing, so neither its properties nor node values are
            // reset.
            if (!IsLabelAvailable(name))
            {
                m_LabelProperties[name] = new LabelProperties();
                // Every node, branch or leaf, gets the label with an empty value, which keeps all
                // nodes holding the same label set.
                foreach (IHierarchyNode node in m_KnowledgeObjectContext.HierarchyRoot.Enumerate(NodeCollector.Selector.AllNodes))
                {
                    node.Details.Labels.Add(name, string.Empty);
                }
            }
        }

        /// <summary>
        /// Removes a label from the configuration and from every hierarchy node.
        /// </summary>
        /// <param name="name">The label name.</param>
        public void RemoveLabel(string name)
        {
            Precondition.ArgumentNotNull(name, "name");
            Precondition.ArgumentNotEmpty(name, "name");
            // Removing an unknown name is a no-op.
            if (IsLabelAvailable(name))
            {
                // Remove all label properties.
                m_LabelProperties.Remove(name);
                foreach (IHierarchyNode node in m_KnowledgeObjectContext.HierarchyRoot.Enumerate(NodeCollector.Selector.AllNodes))
                {
                    node.Details.Labels.Remove(name);
                }
            }
        }

        /// <summary>
        /// Renames a label, keeping its properties and node values.
        /// </summary>
        /// <param name="oldName">The current label name.</param>
        /// <param name="newName">The new label name.</param>
        public void RenameLabel(string oldName, string newName)
        {
            Precondition.ArgumentNotNull(oldName, "oldName");
            Precondition.ArgumentNotEmpty(oldName, "oldName");
            Precondition.ArgumentNotNull(newName, "newName");
            Precondition.ArgumentNotEmpty(newName, "newName");
            // An unknown old name does nothing, and neither does a new name that is already in
            // use, so existing labels are never overwritten.
            if (IsLabelAvailable(oldName) && !IsLabelAvailable(newName))
            {
                // Move the old label properties.
                ILabelProperties properties = m_LabelProperties[oldName];
                m_LabelProperties.Remove(oldName);
                // The properties object moves with the name, so order and visibility are kept.
                m_LabelProperties[newName] = properties;

                foreach (IHierarchyNode node in m_KnowledgeObjectContext.HierarchyRoot.Enumerate(NodeCollector.Selector.AllNodes))
                {
                    ILabelCollection labels = node.Details.Labels;
                    // Each node's value is read before removal and re-added under the new name, so
                    // values are kept per node.
                    string value = labels.GetByLabelName(oldName);
                    labels.Remove(oldName);
                    labels.Add(newName, value);
                }
            }
        }

        /// <summary>
        /// Indicates whether a label with the given name exists.
        /// </summary>
        /// <param name="name">The label name.</param>
        /// <returns>True if the label exists.</returns>
        public bool IsLabelAvailable(string name)
        {
            Precondition.ArgumentNotNull(name, "name");
            Precondition.ArgumentNotEmpty(name, "name");
            return m_LabelProperties.ContainsKey(name);
        }

        /// <summary>
        /// Returns the properties of the given label.
        /// </summary>
        /// <param name="name">The label name.</param>
        /// <returns>The label properties, or null if the label does not exist.</returns>
        public ILabelProperties GetLabelProperties(string name)
        {
            Precondition.ArgumentNotNull(name, "name");
            Precondition.ArgumentNotEmpty(name, "name");
            // Unknown names give null, so callers that chain on the result must be sure the label
            // exists.
            if (IsLabelAvailable(name))
                return m_LabelProperties[name];
            return null;
        }

        /// <summary>
        /// Returns all label names.
        /// </summary>
        /// <param name="sortByOrder">Indicates whether the label names are sorted by its order.</param>
        /// <returns>A collection of label names.</returns>
        public IEnumerable<string> GetAllLabelNames(bool sortByOrder)
        {
            // Without sorting, the order is the dictionary's and is not guaranteed.
            List<string> names = new List<string>(m_LabelProperties.Keys);
            if (sortByOrder)
                SortByOrder(names);
            return names;
        }

        /// <summary>
        /// Returns all visible label names.
        /// </summary>
        /// <param name="sortByOrder">Indicates whether the label names are sorted by its order.</param>
        /// <returns>A collection of label names.</returns>
        public IEnumerable<string> GetVisibleLabelNames(bool sortByOrder)
        {
            List<string> names = new List<string>();
            foreach (KeyValuePair<string, ILabelProperties> keyValuePair in m_LabelProperties)
            {
                if (keyValuePair.Value.Visible)
                    names.Add(keyValuePair.Key);
            }
            if (sortByOrder)
                SortByOrder(names);
            return names;
        }

        #endregion

        /// <summary>
        /// Transforms are added oldest first, so metadata older than 1.1 gets both stylesheets in
        /// sequence and metadata from 1.1 up to 4.0 only the second; 4.0 and later get none.
        /// </summary>
        static internal ArrayList PrepareTransformCollections(Version versionToBeLoaded)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            ArrayList transformCollections = new ArrayList();
            if (versionToBeLoaded < Version1_1)
            {
                // Read the transform style sheet.
                XPathDocument xslTransform = new XPathDocument(
                    executingAssembly.GetManifestResourceStream(LabelTransformStylesheet1_1));
                transformCollections.Add(xslTransform);
            }
            if (versionToBeLoaded < Version4_0)
            {
                // Read the transform style sheet.
                XPathDocument xslTransform = new XPathDocument(
                    executingAssembly.GetManifestResourceStream(LabelTransformStylesheet4_0));
                transformCollections.Add(xslTransform);
            }
            return transformCollections;
        }

        #region Helpers

        /// <summary>
        /// Sorts the passed in names by each label's order.
        /// </summary>
        /// <param name="names">The names to be sorted.</param>
        private void SortByOrder(List<string> names)
        {
            Precondition.ArgumentNotNull(names, "names");

            names.Sort(
                delegate(string nameA, string nameB)
                {
                    // Labels with equal order may come out in any order, since List.Sort is not
                    // stable.
                    return m_LabelProperties[nameA].Order.CompareTo(m_LabelProperties[nameB].Order);
                });
        }

        #endregion
    }
}
