/*
 * Fills an ExplodablePartsCollection with everything the exploder reads later. It clears the
 * collection, then gathers selected part nodes inside the primary canvas's target workspace; if
 * there are any, only those are collected, otherwise all available parts in the workspace are.
 * Each part goes either into a locked assembly keyed by its assembly root ID or into the unlocked
 * set. It then caches the location of every part the part manager holds, and computes bounding-box
 * centres for each assembly and for the whole collection. These cached positions and centres must
 * exist before any explosion, because the exploder computes from them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.ClippingManagement;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.N3DServices;
using NodeCollector = RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;

namespace RallaLia.PKM.Framework.UserInterface.PartsExplosion
{
   internal class ExplodablePartsCollector : IExplodablePartsCollector
   {
      public void CollectParts(IKnowledgeObjectContext context, ExplodablePartsCollection collectionToBuild)
      {
         Precondition.ArgumentNotNull(context, "context");
         Precondition.ArgumentNotNull(collectionToBuild, "collectionToBuild");

         collectionToBuild.Clear();
         // Used for both collection passes and for the centre calculations; only parts contained
         // in the target workspace pass.
         Predicate<IPart> partFilter = p => context.PrimaryCanvas.TargetWorkspace.Contains(p);
         // For selected parts only
         Dictionary<IPart, IHierarchyPartNode> userSelectedParts = new Dictionary<IPart, IHierarchyPartNode>();
         // Keyed by part; Dictionary.Add throws if two collected nodes refer to the same part.
         TraverseParts(context.HierarchyRoot.Collect(NodeCollector.Selector.SelectedNodes &
                                                     NodeCollector.Selector.PartNodes)
                       , partFilter
                       , p => userSelectedParts.Add(p.Part, p));


         // Called once for each qualifying part, pass the same part collection for multiple invocations
         Action<IHierarchyPartNode>
            addToCollectionFunction =
               (p => { if (p.IsLocked) 
               {
                  // The first part of an assembly creates its entry, and later parts with the same
                  // root ID join that entry.
                  if (!collectionToBuild.LockedAssemblies.ContainsKey(p.LockedAssemblyRoot.ID))
                  {
                     collectionToBuild.LockedAssemblies.Add(p.LockedAssemblyRoot.ID, new LockedAssembly());
                  }
                  collectionToBuild.LockedAssemblies[p.LockedAssemblyRoot.ID].Parts.Add(p.Part.ID, p.Part);
               }
               else
               {
                  // Unlocked parts are keyed by the hierarchy node's ID, whereas locked assembly
                  // parts are keyed by the part's ID.
                  collectionToBuild.UnlockedParts.Add(p.ID, p.Part);
               }});

         // With no selection, every available part in the workspace is exploded.
         if (userSelectedParts.Count >= 1)
         { 
            TraverseParts(userSelectedParts, partFilter, addToCollectionFunction);
         }
         else
         {
            TraverseParts(context.KnowledgeObject.AvailableParts, partFilter, addToCollectionFunction);
         }


         // Positions are cached for every part the manager enumerates, not only collected ones, so
         // the exploder's lookup by part ID works for any collected part the manager also holds.
         foreach (IPart p in context.PartManager)
         {
            collectionToBuild.InitialPartPositions.Add(p.ID, p.Location);
         }

         foreach (KeyValuePair<string, LockedAssembly> la in collectionToBuild.LockedAssemblies)
         {
            la.Value.InitialCenterPoint = CalculateCenterPointOfPartCollection(la.Value.Parts.Values, partFilter);
         }

         // An assembly counts as one entry, so a selection of a single unlocked part is not
         // isolated and its centre comes from the whole workspace.
         bool partsAreIsolated = userSelectedParts.Count > 0 &&
                                 collectionToBuild.LockedAssemblies.Count + collectionToBuild.UnlockedParts.Count > 1;
         collectionToBuild.InitialCollectionCenterPoint = CalculateCenterPointOfPartCollection(
                  partsAreIsolated ?
                     // When parts are isolated then only operate on the isolated subset
                     // so that the center point is explodable (i.e., the initial center point
                     // is the same before and after an explosion in isolated mode.
                     (IEnumerable)userSelectedParts.Keys :
                     // Else parts aren't isolated so operate on the entire assembly ...
                     context.PartManager,
                  // ... restricted to the parts in the target workspace; the isolated
                  // subset is used as it is.
                  partsAreIsolated ? null : partFilter);
      }

      /// <summary>
      /// The filter must not be null here, and each dictionary value must be an IHierarchyPartNode,
      /// or the cast in the loop throws.
      /// </summary>
      private static void TraverseParts(IDictionary partNodes, Predicate<IPart> partFilter, Action<IHierarchyPartNode> partProcessor)
      {
         Precondition.ArgumentNotNull(partNodes, "partNodes");

         foreach (IHierarchyPartNode pn in partNodes.Values)
         {
            if (partFilter(pn.Part))
            {
               partProcessor(pn);
            }
         }
      }

      /// <summary>
      /// Returns the midpoint of the axis-aligned box around all bounding corner points of the
      /// accepted parts; corners spanning x from -2 to 6 give x = 2. With no accepted parts,
      /// MaxValue + MinValue sums to 0 on each axis, so the result is the origin. A null filter
      /// accepts every part.
      /// </summary>
      private static IPoint3D CalculateCenterPointOfPartCollection(IEnumerable parts, Predicate<IPart> partFilter)
      {
         Precondition.ArgumentNotNull(parts, "parts");

         double minX = double.MaxValue;
         double minY = double.MaxValue;
         double minZ = double.MaxValue;
         double maxX = double.MinValue;
         double maxY = double.MinValue;
         double maxZ = double.MinValue;
         foreach (IPart p in parts)
         {
            foreach (IVector4 cornerPoint in ClippingDataManager.GetBoundingCornerPoints(Hack.GetVpc(p)))
            {
               if (partFilter == null || partFilter(p))
               {
                  minX = System.Math.Min(cornerPoint.X, minX);
                  minY = System.Math.Min(cornerPoint.Y, minY);
                  minZ = System.Math.Min(cornerPoint.Z, minZ);
                  maxX = System.Math.Max(cornerPoint.X, maxX);
                  maxY = System.Math.Max(cornerPoint.Y, maxY);
                  maxZ = System.Math.Max(cornerPoint.Z, maxZ);
               }
            }
         }


         IPoint3D midPoint = N3DFactory.PrimitivesFactory.CreatePoint3D((minX + maxX) / 2,
                                                                       (minY + maxY) / 2,
                                                                       (minZ + maxZ) / 2);
         return midPoint;
      }
   }
}
