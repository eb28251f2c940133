/*
 * Mouse event signature that passes the sender and the affected TaskItem.
 */
namespace RallaLia.PKM.Mobilizer.UserInterface.Tasks
{
    internal delegate void TaskItemMouseEventHandler(object sender, TaskItem taskItemData);
}
