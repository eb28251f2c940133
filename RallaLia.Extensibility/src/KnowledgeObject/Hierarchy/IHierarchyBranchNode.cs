/*
 * Declares an inner node of the part hierarchy: it has children, reaches the knowledge object
 * context and raises DescendantModified. It can apply modifiers to nodes, collect them or
 * enumerate them as chosen by a selector.
 */
using System;
using System.Collections;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject.Hierarchy
{
	public interface IHierarchyBranchNode : IHierarchyNode, IDisposable, IHierarchyNodeApply, IHierarchyNodeCollect
	{
		event DescendantModifiedEventHandler DescendantModified;

		IKnowledgeObjectContext KnowledgeObjectContext { get; }
		IHierarchyNodeCollection Children { get; }
		bool HasChildren { get; }

		IEnumerable Enumerate(IHierarchyNodeSelector nodeSelectionExpression);

		void SetBranchHighlight(bool highlight);
	}
}
