/*
 * Moves the parts of a collected ExplodablePartsCollection to exploded positions, computed from
 * cached initial positions and centres rather than current ones. Unlocked parts scale their offset
 * from the collection centre by the multiplier. Locked assembly parts all shift by the same
 * amount, so each assembly moves rigidly while its centre scales away from the collection centre.
 * The display is locked during the moves; unlocking and a UI refresh are raised in the finally
 * block even if a move fails. Afterwards, attachments are reinterpreted for the hierarchy nodes of
 * every moved part.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;

namespace RallaLia.PKM.Framework.UserInterface.PartsExplosion
{
   /// <summary>
   /// Handles explosion of exploded part collections.
   /// </summary>
   internal class PartsCollectionExploder : IPartsCollectionExploder
   {
      public void ExplodeParts(IKnowledgeObjectContext context, ExplodablePartsCollection collection, EventHub eventHub, double multiplier)
      {
         Precondition.ArgumentNotNull(collection, "collection");
         Precondition.ArgumentNotNull(eventHub, "eventHub");
         Precondition.ArgumentNotNull(context, "context");
         try
         {
            eventHub.Events[typeof(LockDisplay)].Invoke(this, null);
            TraverseExplodablePartsCollection(
               collection,
               p => ExplodeUnlockedPart(collection, p, multiplier),
               (p, l) => ExplodeLockedAssemblyPart(collection, l, p, multiplier));

            // Done as a second pass so that attachments are interpreted only after every part has
            // reached its new location.
            List<IHierarchyPartNode> nodes = new List<IHierarchyPartNode>();
            TraverseExplodablePartsCollection(
               collection,
               p => nodes.Add(p.AssociatedHierarchyNode),
               (p, l) => nodes.Add(p.AssociatedHierarchyNode));
            context.ActiveAttachments.InterpretUsingCurrentLocationsForHierarchyNodes(nodes);
         }
         finally
         {
            eventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
            eventHub.Events[typeof(RefreshUserInterface)].Invoke(this, new RefreshUserInterface.Arguments(new RefreshUserInterface.Arguments.Values()));
         }
      }

      /// <summary>
      /// Unlocked parts are visited first, then each assembly's parts in turn.
      /// </summary>
      private static void TraverseExplodablePartsCollection(ExplodablePartsCollection collection, Action<IPart> unlockedPartAction, Action<IPart, LockedAssembly> lockedAssemblyPartAction)
      {
         foreach (IPart p in collection.UnlockedParts.Values)
         {
            unlockedPartAction(p);
         }
         foreach (KeyValuePair<string, LockedAssembly> lap in collection.LockedAssemblies)
         {
            foreach (KeyValuePair<string, IPart> pap in lap.Value.Parts)
            {
               lockedAssemblyPartAction(pap.Value, lap.Value);
            }
         }
      }

      private static void ExplodeLockedAssemblyPart(ExplodablePartsCollection collection, LockedAssembly lockedAssembly, IPart part, double multiplier)
      {
         IPoint3D collectionCenterPoint = collection.InitialCollectionCenterPoint;
         IPoint3D assemblyCenterPoint = lockedAssembly.InitialCenterPoint;
         // Throws KeyNotFoundException if the part's position was not cached by the collector.
         IPoint3D partInitialPosition = collection.InitialPartPositions[part.ID];

         double newPositionX = ComputeLockedAssemblyPartExplosionComponent(collectionCenterPoint.X, assemblyCenterPoint.X, partInitialPosition.X, multiplier);
         double newPositionY = ComputeLockedAssemblyPartExplosionComponent(collectionCenterPoint.Y, assemblyCenterPoint.Y, partInitialPosition.Y, multiplier);
         double newPositionZ = ComputeLockedAssemblyPartExplosionComponent(collectionCenterPoint.Z, assemblyCenterPoint.Z, partInitialPosition.Z, multiplier);
         TranslatePart(part, newPositionX, newPositionY, newPositionZ);
      }

      /// <summary>
      /// Equals initial + (assemblyCentre - collectionCentre) * (multiplier - 1); with collection
      /// centre 0, assembly centre 4, initial 5 and multiplier 2 the result is 9, and a multiplier
      /// of 1 returns the initial position.
      /// </summary>
      private static double ComputeLockedAssemblyPartExplosionComponent(double collectionCenterComponent, double assemblyCenterComponent, double initialPositionComponent, double multiplier)
      {
         return initialPositionComponent + (collectionCenterComponent * (1 - multiplier)) + (assemblyCenterComponent * (multiplier - 1));
      }

      private static void ExplodeUnlockedPart(ExplodablePartsCollection collection, IPart part, double multiplier)
      {
         IPoint3D collectionCenterPoint = collection.InitialCollectionCenterPoint;
         IPoint3D partInitialPosition = collection.InitialPartPositions[part.ID];

         double newPositionX = ComputeUnlockedPartExplosionComponent(collectionCenterPoint.X, partInitialPosition.X, multiplier);
         double newPositionY = ComputeUnlockedPartExplosionComponent(collectionCenterPoint.Y, partInitialPosition.Y, multiplier);
         double newPositionZ = ComputeUnlockedPartExplosionComponent(collectionCenterPoint.Z, partInitialPosition.Z, multiplier);

         TranslatePart(part, newPositionX, newPositionY, newPositionZ);
      }

      /// <summary>
      /// With centre 2, initial 5 and multiplier 3 the result is 2 + 3 * 3 = 11; a multiplier of 0
      /// collapses the part onto the centre.
      /// </summary>
      private static double ComputeUnlockedPartExplosionComponent(double collectionCenterComponent, double initialPositionComponent, double multiplier)
      {
         return (collectionCenterComponent + ((initialPositionComponent - collectionCenterComponent) * multiplier));
      }

      private static void TranslatePart(IPart part, double newPositionX, double newPositionY, double newPositionZ)
      {
         // Only the translation column (rows 0 to 2 of column 3) is overwritten, so the part's
         // rotation and scale are kept.
         IMatrix4x4 new_pos = part.WorldTransform;
         new_pos.Set(0, 3, newPositionX);
         new_pos.Set(1, 3, newPositionY);
         new_pos.Set(2, 3, newPositionZ);
         part.SetWorldTransform(new_pos, true);
      }
   }
}
