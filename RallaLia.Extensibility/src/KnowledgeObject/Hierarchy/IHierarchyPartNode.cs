/*
 * A hierarchy node that holds a part, with highlight flags and a redeclared ToString.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject.Parts;

namespace RallaLia.Extensibility.KnowledgeObject.Hierarchy
{
	public interface IHierarchyPartNode : IHierarchyNode, IDisposable
	{
		IPart Part { get; }
		bool Highlighted { get; set; }
        bool MaintainHighlightInContextView { get; set; }

        string ToString();
	}
}
