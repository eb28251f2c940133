/*
 * Four explicitly numbered options: show part metadata, assembly metadata, both, or none.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement
{
  public enum LockedAssemblyToolTipTypes
  {
    DisplayBoth = 0,
    DisplayPartMetadata = 1,
    DisplayAssemblyMetadata = 2,
    None = 3
  }
}
