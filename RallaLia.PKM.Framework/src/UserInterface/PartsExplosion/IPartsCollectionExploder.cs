/*
 * Contract for exploding a collected set of parts in a knowledge object context, given an event
 * hub and a numeric multiplier.
 */
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.UserInterface.PartsExplosion
{
  interface IPartsCollectionExploder
  {
    void ExplodeParts(IKnowledgeObjectContext context, ExplodablePartsCollection collection, EventHub eventHub, double multiplier);
  }
}
