/*
 * Represents a task action that is tied to its step, typed by ActionType, and able to clone
 * itself.
 */
using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.Extensibility.Plugins.Tasks
{
    public interface ITaskAction
    {
        string ActionType   { get; }
        string Name         { get; }
        ITaskStep Step      { get; }

        ITaskAction Clone();
    }
}
