/*
 * Event signature naming the branch, the child node and whether the child was added.
 */
namespace RallaLia.Extensibility.KnowledgeObject.Hierarchy
{
	public delegate void DescendantModifiedEventHandler(object sender, IHierarchyBranchNode parentNode, IHierarchyNode childNode, bool added);
}
