/*
 * Kind of collection change: an item added, an item removed, or everything cleared.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.TaskManagement
{
  internal enum CollectionAction
  {
    Added, Removed, Cleared
  }
}
