/*
 * Selector that accepts only the single node instance given at construction, whether that node is
 * a part or a branch. The subtree root argument is ignored in both methods.
 */
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
	public class IsNodeSelector : IHierarchyNodeSelector
	{
		#region Data members

		private IHierarchyNode m_NodeToSelect;

		#endregion Data members

		#region Constructors and destructors

		public IsNodeSelector(IHierarchyNode nodeToSelect)
		{
			Precondition.ArgumentNotNull(nodeToSelect, "nodeToSelect");
			m_NodeToSelect = nodeToSelect;
		}

		#endregion Constructors and destructors

		#region Methods

		public bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(partNode, "partNode");
			// On interface types, == compares references, so another node with equal content or
			// the same ID is not selected.
			return partNode == m_NodeToSelect;
		}

		public bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(branchNode, "branchNode");
			return branchNode == m_NodeToSelect;
		}
		#endregion Methods
    }
}
