/*
 * Decides whether a candidate VPixelCube belongs to a workspace object by comparing Ids with the
 * object's Vpc, unwrapping a wrapped object once first.
 */
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Common.N3DServices;
using RallaLia.PKM.N3DServices;
using Quaranor;

namespace RallaLia.PKM.Flows.Common.Visualization
{
  static class VpcEquivalenceHelper
  {

    /// <summary>
    /// On a match it returns true and passes goalResult through as candidateResult; otherwise it
    /// returns false with default(T). A goal that is not a BaseVoxelObject after unwrapping fails
    /// the precondition.
    /// </summary>
    public static bool TryGet<T>(IWorkspaceObject goal, T goalResult, IVPixelCube candidate, out T candidateResult)
    {
      Precondition.ArgumentNotNull(goal, "goal");
      Precondition.ArgumentNotNull(goalResult, "goalResult");
      Precondition.ArgumentNotNull(candidate, "candidate");

      // Only one level of wrapping is removed before the BaseVoxelObject check.
      if (goal is IWrappedWorkspaceObject)
      {
        goal = ((IWrappedWorkspaceObject)goal).WrappedWorkspaceObject;
      }

      Precondition.Argument(goal is BaseVoxelObject, "goal seeked must be BaseVoxelObject");

      bool equivalentVPC = candidate.Id == ((BaseVoxelObject)goal).Vpc.Id;
      candidateResult = equivalentVPC ? goalResult : default(T);
      
      return equivalentVPC;
    }

  }
}
