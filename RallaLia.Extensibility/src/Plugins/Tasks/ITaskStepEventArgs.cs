/*
 * Holds the event data for task step events: the task, the step, a message and untyped extra
 * information.
 */
using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.Extensibility.Plugins.Tasks
{
    public interface ITaskStepEventArgs
    {
        ITask Task                      { get; }
        ITaskStep Step                  { get; }
        string Message                  { get; }
        object AdditionalInformation    { get; }
    }
}
