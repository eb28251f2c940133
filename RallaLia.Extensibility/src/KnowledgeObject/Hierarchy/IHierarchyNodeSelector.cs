/*
 * Decides for each node whether it is chosen; each test also receives the subtree root.
 */
namespace RallaLia.Extensibility.KnowledgeObject.Hierarchy
{
	public interface IHierarchyNodeSelector
	{
		bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode);
		bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode);
	}
}
