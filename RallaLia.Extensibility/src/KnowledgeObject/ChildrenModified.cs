using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// Called when a node is added to (<paramref name="added"/> true) or removed from a node collection.
	/// </summary>
	public delegate void ChildrenModified(object sender, IHierarchyNode node, bool added);
}
