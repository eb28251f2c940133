/*
 * Groups parts locked to one assembly root, keyed by part ID, together with the assembly's cached
 * bounding-box centre.
 */
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Parts;

namespace RallaLia.PKM.Framework.UserInterface.PartsExplosion
{
   internal class LockedAssembly
   {
      public LockedAssembly()
      {
         Parts = new Dictionary<string, IPart>();
      }

      public Dictionary<string, IPart> Parts { get; set; }
      public RallaLia.Extensibility.N3D.IPoint3D InitialCenterPoint { get; set; }
   }
}
