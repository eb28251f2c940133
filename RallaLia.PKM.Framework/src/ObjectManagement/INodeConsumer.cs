/*
 * Contract for objects that check whether a collection of hierarchy nodes could affect them,
 * record that status, and expose it through PotentiallyAffected.
 */
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.PKM.Framework.ObjectManagement
{
  public interface INodeConsumer
  {
    bool PotentiallyAffected { get; }
    bool IsPotentiallyImpactedBy(IHierarchyNodeCollection nodes);
    void UpdatePotentiallyImpactedStatus(IHierarchyNodeCollection nodes);
  }
}
