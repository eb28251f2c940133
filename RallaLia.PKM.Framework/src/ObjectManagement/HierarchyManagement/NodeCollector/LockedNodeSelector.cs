/*
 * Selector that accepts any part node or branch node whose IsLocked is true. It ignores the
 * subtree root, and a null node fails the precondition check in either method.
 */
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
	public class LockedNodeSelector : IHierarchyNodeSelector
	{
		#region Methods

		public bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(partNode, "partNode");
			return partNode.IsLocked;
		}

		public bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(branchNode, "branchNode");
			return branchNode.IsLocked;
		}
		#endregion Methods
    }
}
