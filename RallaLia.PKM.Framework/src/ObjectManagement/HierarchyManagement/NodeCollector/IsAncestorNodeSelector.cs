/*
 * Selects, during a hierarchy walk, only the branch nodes that are ancestors of a given node, and
 * never selects part nodes. The ancestor chain is captured once in the constructor, so a later
 * reparenting of that node is not reflected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
    internal class IsAncestorNodeSelector : IHierarchyNodeSelector
    {
        /// <summary>
        /// Parent chain of the constructor's node, nearest parent first. The node itself is not in
        /// it.
        /// </summary>
        private List<IHierarchyBranchNode> m_AncestorNodes = new List<IHierarchyBranchNode>();

        public IsAncestorNodeSelector(IHierarchyNode node)
        {
            Precondition.ArgumentNotNull(node, "node");

            CaptureAncestors(node);
        }

        public bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
        {
            return false;
        }

        public bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
        {
            // Contains does a linear search using the default equality of the branch nodes, so the
            // cost grows with the depth of the captured chain.
            return m_AncestorNodes.Contains(branchNode);
        }

        private void CaptureAncestors(IHierarchyNode node)
        {
            Precondition.ArgumentNotNull(node, "node");

            // Follows Parent links upward until a node has no parent. For a root node the list
            // stays empty, so no branch is ever selected.
            for (IHierarchyBranchNode parentNode = node.Parent; parentNode != null; parentNode = parentNode.Parent)
            {
                m_AncestorNodes.Add(parentNode);
            }
        }
    }
}
