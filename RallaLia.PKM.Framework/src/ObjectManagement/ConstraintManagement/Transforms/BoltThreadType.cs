/*
 * Two thread handedness values a bolt thread can take: left or right.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Transforms
{
  public enum BoltThreadType
  {
    LeftHanded,
    RightHanded,
  }
}
