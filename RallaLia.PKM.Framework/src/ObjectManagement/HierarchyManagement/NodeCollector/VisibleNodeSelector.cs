/*
 * Node selector that passes through each node's own Visible flag, for part and branch nodes alike,
 * ignoring the subtree root argument.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
	using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;
	using RallaLia.PKM.Diagnostics;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;


	/// <summary>
	/// Summary description for VisibleNodeSelector.
	/// </summary>
	public class VisibleNodeSelector : RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyNodeSelector
	{
		public bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
		{
			// A null node fails the precondition instead of being treated as hidden.
			Precondition.ArgumentNotNull(partNode, "partNode");

			return partNode.Visible;
		}

		public bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(branchNode, "branchNode");

			return branchNode.Visible;
		}
	}
}
