/*
 * Pairs a modifier with the selector that chooses its nodes.
 */
namespace RallaLia.Extensibility.KnowledgeObject.Hierarchy
{
	public interface IHierarchyNodeModifierItem
	{
		IHierarchyNodeModifier Modifier { get; }
		IHierarchyNodeSelector NodeSelectionExpression { get; }
	}
}
