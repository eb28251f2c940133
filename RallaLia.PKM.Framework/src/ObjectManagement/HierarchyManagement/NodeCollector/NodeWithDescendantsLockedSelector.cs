/*
 * Selector that accepts any part node or branch node whose DescendantNodesLocked property is true.
 * The subtree root is not read, and a null node fails the precondition check.
 */
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
	public class NodeWithDescendantsLockedSelector : IHierarchyNodeSelector
	{
		#region Methods

		public bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(partNode, "partNode");
			return partNode.DescendantNodesLocked;
		}

		public bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(branchNode, "branchNode");
			return branchNode.DescendantNodesLocked;
		}
		#endregion Methods
    }
}
