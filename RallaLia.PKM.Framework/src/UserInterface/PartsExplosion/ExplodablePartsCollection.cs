using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Parts;

namespace RallaLia.PKM.Framework.UserInterface.PartsExplosion
{
   /// <summary>
   /// Represents a collection of parts that can be exploded, and maintains cached
   /// positions of those parts so that explosion back to their unexploded positions
   /// can take place rapidly. Of course any user movements of parts will not be recorded
   /// in this cache, so those explosions back into their unexploded state still require
   /// actual changes in part positions!
   /// </summary>
   internal class ExplodablePartsCollection
   {
      private readonly Dictionary<string, IPart> m_UnlockedParts = new Dictionary<string, IPart>();
      private readonly Dictionary<string, LockedAssembly> m_LockedAssemblies = new Dictionary<string, LockedAssembly>();
      private readonly Dictionary<string, RallaLia.Extensibility.N3D.IPoint3D> m_InitialPartPositions = new Dictionary<string, RallaLia.Extensibility.N3D.IPoint3D>();
      /// <summary>
      /// One shared origin point is reused by the constructor and by Clear.
      /// </summary>
      private readonly RallaLia.Extensibility.N3D.IPoint3D m_DefaultCollectionCenterPoint = N3DServices.N3DFactory.PrimitivesFactory.CreatePoint3D(0, 0, 0);

      /// <summary>
      /// Initializes a new instance.
      /// </summary>
      public ExplodablePartsCollection()
      {
         // Starts at the origin so a collection that has never been collected still has a usable
         // explosion center.
         InitialCollectionCenterPoint = m_DefaultCollectionCenterPoint;
      }

      /// <summary>
      /// Clears the members of this instance.
      /// </summary>
      public void Clear()
      {
         m_UnlockedParts.Clear();
         m_LockedAssemblies.Clear();
         m_InitialPartPositions.Clear();
         // Resets the center to the origin as well, so that no center left from an earlier
         // collection outlives the parts it was computed from.
         InitialCollectionCenterPoint = m_DefaultCollectionCenterPoint;
      }

      /// <summary>
      /// Gets the unlocked parts populating this collection, if any.
      /// </summary>
      public Dictionary<string, IPart> UnlockedParts
      {
         get { return m_UnlockedParts; }
      }

      /// <summary>
      /// Gets the locked assemblies populating this collection, if any.
      /// </summary>
      public Dictionary<string, LockedAssembly> LockedAssemblies
      {
         get { return m_LockedAssemblies; }
      }

      /// <summary>
      /// Gets the initial part positions that are stored as cache.
      /// </summary>
      public Dictionary<string, RallaLia.Extensibility.N3D.IPoint3D> InitialPartPositions
      {
         get { return m_InitialPartPositions; }
      }
      /// <summary>Gets or sets the center point of the part collection that was
      /// used to explode this collection. </summary>
      public RallaLia.Extensibility.N3D.IPoint3D InitialCollectionCenterPoint
      {
         get; set;
      }
   }
}
