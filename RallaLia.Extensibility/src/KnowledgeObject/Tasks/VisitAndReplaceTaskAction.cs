using RallaLia.Extensibility.Plugins.Tasks;

namespace RallaLia.Extensibility.KnowledgeObject.Tasks
{
	/// <summary>
	/// Provides the signature for a delegate used to both do operations on a ITaskAction or decide if that 
	/// object can be handled by the process using it. 
	/// </summary>
    /// <typeparam name="TTaskAction">type parameter defining the kind of task action that the visitor will accept</typeparam>
	/// <param name="taskAction">the task action to process</param>
	/// <returns>
	/// null indicates the task action is not handled and should not be returned by the EnumerateTaskActions() method.
	/// a non-null return value indicates that the returned value is a suitable replacement that the EnumerateTaskActions()
	/// function should return. This allows filtering of different kinds of actions and (future) generation of a ITaskAction 
	/// in the EnumerateTaskActions() if that is desired.
	/// </returns>
    public delegate ITaskAction VisitAndReplaceTaskAction<in TTaskAction>(TTaskAction taskAction) where TTaskAction : ITaskAction;
}
