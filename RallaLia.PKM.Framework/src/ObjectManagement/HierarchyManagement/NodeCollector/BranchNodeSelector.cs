/*
 * Selector that accepts branch nodes and rejects part nodes. Neither argument is read, so the
 * subtree root may be null.
 */
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
	public class BranchNodeSelector : IHierarchyNodeSelector
	{
		#region Methods

		public bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
		{
			return false;
		}

		public bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
		{
			return true;
		}
		#endregion Methods
	}
}
