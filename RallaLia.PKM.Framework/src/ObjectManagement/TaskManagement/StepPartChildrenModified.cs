using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.PKM.Framework.ObjectManagement.TaskManagement
{
  /// <param name="added">True if an object was added, meaning that part was added to the step's collection.</param>
  public delegate void StepPartChildrenModified(object sender, ITaskStep step, IHierarchyNode node, bool added);
}
