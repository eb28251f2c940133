/*
 * A visitor with separate callbacks for part nodes and branch nodes.
 */
namespace RallaLia.Extensibility.KnowledgeObject.Hierarchy
{
	public interface IHierarchyNodeModifier
	{
		void ModifyPartNode(IHierarchyPartNode partNode);
		void ModifyBranchNode(IHierarchyBranchNode branchNode);
	}
}
