/*
 * Wraps the selected hierarchy nodes for the property explorer, which shows Name and PartCount in
 * the order given by their Order attributes. The nodes are copied into a private list during
 * construction, so later changes to the passed collection do not affect what is shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.UserInterface.PropertyGrid;

namespace RallaLia.PKM.JulietApplication.UserInterface.PropertiesObject
{
    /// <summary>
    /// A selected assembly (branch) as the property explorer shows it: its name and how many
    /// parts it holds.
    /// </summary>
    public class AssemblyProperties : GlobalizedPropertyObject
    {
        private const string AssemblyCategory = "Assembly";

        private readonly List<IHierarchyNode> m_Nodes = new List<IHierarchyNode>();

        public AssemblyProperties(IKnowledgeObjectContext context, ICollection nodes)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(nodes, "nodes");

            // foreach casts each element, so every item in nodes must be an IHierarchyNode or the
            // constructor throws InvalidCastException.
            foreach (IHierarchyNode node in nodes)
            {
                m_Nodes.Add(node);
            }
        }

        [GlobalizedDisplayName("Name")]
        [GlobalizedCategory(AssemblyCategory)]
        [GlobalizedDescription("The name of the assembly.")]
        [Order(0)]
        public string Name
        {
            // Empty when no node or several nodes are selected, since then there is no single name
            // to show.
            get { return m_Nodes.Count == 1 ? m_Nodes[0].Name : string.Empty; }
        }

        [GlobalizedDisplayName("Parts")]
        [GlobalizedCategory(AssemblyCategory)]
        [GlobalizedDescription("How many parts the assembly holds.")]
        [Order(1)]
        public int PartCount
        {
            get
            {
                int count = 0;
                // A branch adds the number of part nodes its collector finds, and any other node
                // adds one. For example, branches holding 3 and 4 parts plus one loose part give
                // 8.
                foreach (IHierarchyNode node in m_Nodes)
                {
                    IHierarchyBranchNode branch = node as IHierarchyBranchNode;
                    count += branch != null ? branch.Collect(Framework.ObjectManagement.HierarchyManagement.NodeCollector.Selector.PartNodes).Count : 1;
                }
                return count;
            }
        }
    }
}
