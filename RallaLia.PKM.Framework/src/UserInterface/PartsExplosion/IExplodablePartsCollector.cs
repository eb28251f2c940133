/*
 * Contract for filling a supplied ExplodablePartsCollection with parts from a knowledge object
 * context.
 */
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.UserInterface.PartsExplosion
{
  interface IExplodablePartsCollector
  {
    void CollectParts(IKnowledgeObjectContext context, ExplodablePartsCollection collectionToBuild);
  }
}
