/*
 * Callback signature that receives a task and a task step.
 */
using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.PKM.Mobilizer.Tasks
{
    internal delegate void TaskStepChangedHandler(ITask task, ITaskStep taskStep);
}
