/*
 * Internal handler signature receiving the sender and task collection event arguments.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.TaskManagement
{
  internal delegate void TaskCollectionEventHandler(object sender, TaskCollectionEventArgs args);
}
