/*
 * Gives the handler signature for task step events, carrying the sender and the step event data.
 */
namespace RallaLia.Extensibility.Plugins.Tasks
{
    public delegate void TaskStepEventHandler(object sender, ITaskStepEventArgs args);
}
