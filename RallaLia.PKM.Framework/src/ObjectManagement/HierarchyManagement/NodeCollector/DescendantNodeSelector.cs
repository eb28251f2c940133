/*
 * Selector that accepts every part node and every branch node except the subtree root itself. Both
 * methods require a non-null subtree root.
 */
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
	public class DescendantNodeSelector : IHierarchyNodeSelector
	{
		#region Methods

		public bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
		{
			Invariant.Check(subtreeRootNode != null, "A DescendantNodeSelector is invalid with the current iterator.");
			
			return true;
		}

		public bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
		{
			Invariant.Check(subtreeRootNode != null, "A DescendantNodeSelector is invalid with the current iterator.");
			
			// The comparison is by reference, so only the exact root instance is excluded.
			return branchNode != subtreeRootNode;
		}
		#endregion Methods
	}
}
