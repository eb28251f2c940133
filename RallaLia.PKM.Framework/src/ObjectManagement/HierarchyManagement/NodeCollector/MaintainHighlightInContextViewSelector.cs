/*
 * Selects only the part nodes whose MaintainHighlightInContextView flag is set, and rejects every
 * branch node.
 */
using System.Diagnostics.CodeAnalysis;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
    public class MaintainHighlightInContextViewSelector : IHierarchyNodeSelector
    {
        public bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
        {
            // The subtree root is ignored, so the choice depends only on the part node's own flag.
            return partNode.MaintainHighlightInContextView;
        }

        public bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
        {
            return false;
        }
    }
}
