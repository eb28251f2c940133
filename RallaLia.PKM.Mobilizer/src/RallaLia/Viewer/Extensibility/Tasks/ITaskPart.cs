/*
 * Describes a part within a task: its ID and name, attachment, visibility, a write-only highlight,
 * a settable hierarchy parent, and ReturnToHome.
 */
namespace RallaLia.Viewer.Extensibility.Tasks
{
	using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
	using RallaLia.Extensibility.KnowledgeObject.Parts;
	
	public interface ITaskPart
	{
		bool Attached { get; }
		IPartDetails Details { get; }
		bool Highlight { set; }
		string ID { get; }
		bool IsDescendantOf(IHierarchyBranchNode node);
		string Name { get; set; }
		IHierarchyBranchNode Parent { get; set; }
		void ReturnToHome();
		bool Visible { get; set; }
	}
}
