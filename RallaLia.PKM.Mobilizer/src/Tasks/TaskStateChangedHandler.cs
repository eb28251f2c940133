using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.PKM.Mobilizer.Tasks
{
    /// <summary>
	/// This handler delegate is used to register to the TaskStarted, TaskStopped, and TaskSucceeded events of the TaskController class.
	/// </summary>
    internal delegate void TaskStateChangedHandler(ITask task);
}
