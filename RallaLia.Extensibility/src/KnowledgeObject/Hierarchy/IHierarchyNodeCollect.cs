/*
 * Gathers the nodes that a selector picks into a node collection.
 */
namespace RallaLia.Extensibility.KnowledgeObject.Hierarchy
{
	public interface IHierarchyNodeCollect
	{
		IHierarchyNodeCollection Collect(IHierarchyNodeSelector nodeSelectionExpression);
	}
}
