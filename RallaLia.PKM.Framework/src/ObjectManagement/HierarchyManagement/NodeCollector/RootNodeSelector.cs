/*
 * Node selector that matches a branch node only when it is the hierarchy root, and never matches a
 * part node; neither test looks at the subtree root argument.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

	/// <summary>
	/// Summary description for RootNodeSelector.
	/// </summary>
	public class RootNodeSelector : RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyNodeSelector
	{
		public bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
		{
			// Part nodes are rejected before any null check, so a null part node also yields false
			// here.
			return false;
		}

		public bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(branchNode, "branchNode");

			return branchNode.IsRoot;
		}
	}
}
