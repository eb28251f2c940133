/*
 * Presents the selected hierarchy nodes to the property explorer: a name and a count on the main
 * tab, and a labels tab (added by the PropertyTab attribute) that reads the hidden Labels
 * property. Name can be written only when the object was built in model edit mode with exactly one
 * node. Labels is rebuilt on every read, so the tab shows the parts' current labels each time it
 * asks.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.UserInterface.PropertyGrid;
using HierarchyManagement = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;

namespace RallaLia.PKM.JulietApplication.UserInterface.PropertiesObject
{
    /// <summary>
    /// The selected parts as the property explorer shows them: the name (of a single part; it
    /// can be changed in model mode) and, on the labels tab, the labels the parts share.
    /// </summary>
    [PropertyTab(typeof(LabelsPropertyTab), PropertyTabScope.Component)]
    public class PartProperties : GlobalizedPropertyObject
    {
        private const string PartCategory = "Part";

        private readonly IKnowledgeObjectContext m_Context;
        private readonly List<IHierarchyNode> m_Nodes = new List<IHierarchyNode>();
        /// <summary>
        /// Fixed at construction, so a change of mode needs a new PartProperties before renaming
        /// starts or stops working.
        /// </summary>
        private readonly bool m_IsInModelEditMode;

        public PartProperties(IKnowledgeObjectContext context, ICollection nodes, bool isInModelEditMode)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(nodes, "nodes");

            m_Context = context;
            foreach (IHierarchyNode node in nodes)
            {
                m_Nodes.Add(node);
            }
            m_IsInModelEditMode = isInModelEditMode;
        }

        [GlobalizedDisplayName("Name")]
        [GlobalizedCategory(PartCategory)]
        [GlobalizedDescription("The name of the part.")]
        [Order(0)]
        public string Name
        {
            get { return m_Nodes.Count == 1 ? m_Nodes[0].Name : string.Empty; }
            set
            {
                // Other writes are dropped silently: outside model edit mode, with several nodes,
                // or with a null or empty name, the node keeps its name.
                if (m_IsInModelEditMode && m_Nodes.Count == 1 && !string.IsNullOrEmpty(value))
                {
                    m_Nodes[0].Name = value;
                }
            }
        }

        [GlobalizedDisplayName("Parts")]
        [GlobalizedCategory(PartCategory)]
        [GlobalizedDescription("How many parts are selected.")]
        [Order(1)]
        public int Count
        {
            // Counts every selected node, including nodes that are not HierarchyPartNode and so
            // have no labels.
            get { return m_Nodes.Count; }
        }

        /// <summary>The labels all selected parts carry, with the first part's values.</summary>
        [Browsable(false)]
        public Labels Labels
        {
            get
            {
                Labels labels = new Labels();
                // Only HierarchyPartNode entries carry Details.Labels, so other nodes are left out
                // of the label comparison.
                List<HierarchyManagement.HierarchyPartNode> parts = new List<HierarchyManagement.HierarchyPartNode>();
                foreach (IHierarchyNode node in m_Nodes)
                {
                    HierarchyManagement.HierarchyPartNode part = node as HierarchyManagement.HierarchyPartNode;
                    if (part != null)
                    {
                        parts.Add(part);
                    }
                }
                if (parts.Count == 0)
                {
                    return labels;
                }
                // A label is kept only if every part has it, and its value is taken from the first
                // part. For example, parts carrying {Color, Size} and {Color} give one Color row
                // showing the first part's value.
                foreach (string name in parts[0].Details.Labels.GetLabelNames())
                {
                    if (parts.TrueForAll(p => p.Details.Labels.ContainsLabel(name)))
                    {
                        // The Label receives every part, not only the first one.
                        labels.Add(new Label(name, parts[0].Details.Labels.GetByLabelName(name), parts.ToArray()));
                    }
                }
                return labels;
            }
        }
    }
}
