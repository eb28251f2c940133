/*
 * Node selector that matches nodes inside the subtree under a node fixed at construction, by
 * walking Parent links upward from each tested node until it reaches that node or runs out of
 * parents.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

	/// <summary>
	/// Summary description for SubtreeNodeSelector.
	/// </summary>
	public class SubtreeNodeSelector : RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyNodeSelector
	{
		IHierarchyNode m_ParentNode;

		public SubtreeNodeSelector(IHierarchyNode parentNode)
		{
			Precondition.ArgumentNotNull(parentNode, "parentNode");
			m_ParentNode = parentNode;
		}

		public bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(partNode, "partNode");

			// A part node is judged by its parent branch, so a part anywhere below the fixed node
			// matches.
			return FindMatchingParent(partNode.Parent);
		}

		public bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(branchNode, "branchNode");

			return FindMatchingParent(branchNode);
		}

		bool FindMatchingParent(IHierarchyBranchNode branchNode)
		{
			// A part node whose Parent is null fails this precondition rather than returning
			// false.
			Precondition.ArgumentNotNull(branchNode, "branchNode");

			while (branchNode != null)
			{
				// This is a reference comparison, and the walk starts at the tested branch, so the
				// fixed node itself matches. For the chain C, B, A with A fixed, testing C
				// compares C, then B, then A, and returns true.
				if (branchNode == m_ParentNode)
				{
					return true;
				}
				branchNode = branchNode.Parent;
			}
			return false;
		}
	}
}
