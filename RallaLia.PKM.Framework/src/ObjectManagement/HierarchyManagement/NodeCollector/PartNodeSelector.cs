/*
 * Selector that accepts every part node and rejects every branch node. Neither argument is read,
 * so null values are accepted.
 */
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
	public class PartNodeSelector : IHierarchyNodeSelector
	{
		#region Methods

		public bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
		{
			return true;
		}

		public bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
		{
			return false;
		}
		#endregion Methods
	}
}
