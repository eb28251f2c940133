/*
 * Applies modifiers to nodes: one modifier with or without a selector, several modifiers at once,
 * or a list of modifier and selector items.
 */
using System.Collections.Generic;

namespace RallaLia.Extensibility.KnowledgeObject.Hierarchy
{
	public interface IHierarchyNodeApply
	{
		void Apply(IHierarchyNodeModifier modifier);
		void Apply(IHierarchyNodeModifier modifier, IHierarchyNodeSelector nodeSelectionExpression);
		void Apply(params IHierarchyNodeModifier[] args);
        void Apply(params object[] args);
		void Apply(List<IHierarchyNodeModifierItem> items);
	}
}
