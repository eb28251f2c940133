using System.Collections.Generic;
using RallaLia.Extensibility.Plugins.Tasks;

namespace RallaLia.Extensibility.KnowledgeObject.Tasks
{
	/// <summary>
	/// This is a standard Visitor interface that allows an external class to go through all the ITaskActions
	/// and do processing on classes that implement this interface.  This is one mechanism for allowing the runtime 
	/// to invoke stuff that is related to the ITaskSteps/ITaskActions 
	/// </summary>
	public interface IAcceptTaskActionVisitors
	{
		/// <summary>
	    /// Enumerate the task actions using the given visitor to decide whether to include the task action and to
	    /// possibly provide modified task action to take place when this iterator gets to the next item.
	    /// Note: the visitor must not attempt to return the <param name="preRead"> taskAction</param>
        /// or attempt to return more than once for a given task action. This will result in an exception.
	    /// </summary>
	    /// <typeparam name="TTaskAction">The kind of action to be enumerated</typeparam>
	    /// <param name="visitAndReplaceTaskAction">decides whether to visit a task action and/or to provide a replacement task action </param>
	    void AcceptAndReplace<TTaskAction>(VisitAndReplaceTaskAction<TTaskAction> visitAndReplaceTaskAction) where TTaskAction : ITaskAction;

        /// <summary>
        /// Enumerates the task actions of type TTaskActions from this object.
        /// </summary>
        /// <typeparam name="TTaskAction">The kind of action to be enumerated</typeparam>
        /// <returns>a collection of task actions of type TTaskActions</returns>
	    IEnumerable<TTaskAction> EnumerateTaskActions<TTaskAction>() where TTaskAction : ITaskAction;
	}
}
