/*
 * Node selector that passes through each node's own Selected flag, for part and branch nodes
 * alike, ignoring the subtree root argument.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

	/// <summary>
	/// Summary description for SelectedNodeSelector.
	/// </summary>
	public class SelectedNodeSelector : RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyNodeSelector
	{
		public bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
		{
			// A null node fails the precondition instead of being treated as unselected.
			Precondition.ArgumentNotNull(partNode, "partNode");

			return partNode.Selected;
		}

		public bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(branchNode, "branchNode");

			return branchNode.Selected;
		}
	}
}
