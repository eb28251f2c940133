/*
 * Selector that accepts every part node and every branch node, whatever the subtree root. Neither
 * argument is read, so null inputs are accepted.
 */
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
	public class AllNodeSelector : IHierarchyNodeSelector
	{
		#region Methods

		public bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
		{
			return true;
		}

		public bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
		{
			return true;
		}
		#endregion Methods
	}
}
