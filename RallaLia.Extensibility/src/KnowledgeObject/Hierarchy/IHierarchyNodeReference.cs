/*
 * Refers to a node by a reference ID, with a settable label.
 */
namespace RallaLia.Extensibility.KnowledgeObject.Hierarchy
{
	public interface IHierarchyNodeReference
	{
		string LabelValue { get; set; }
		string ReferenceID { get; set; }
	}
}
