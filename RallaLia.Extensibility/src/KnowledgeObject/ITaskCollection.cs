using System.Collections;
using RallaLia.Extensibility.KnowledgeObject.Tasks;

namespace RallaLia.Extensibility.KnowledgeObject
{
	///<summary>Represents a collection of task information objects.</summary>
	public interface ITaskCollection: ICollection, System.IDisposable
	{
		/// <summary>Occurs when an item in the collection changes.</summary>
		event System.EventHandler ItemChanged;

		/// <summary>Gets a task with a specified id.</summary>
		/// <param name="id">Id of the task to get.</param>
		/// <returns>The task information for the task with the specified Id.</returns>
		ITask GetValue(string id);

		///<summary>Adds a task to the collection.</summary>
		///<param name="newTask">New task.</param>
		void Add(ITask newTask);

		///<summary>Determines if the collection contains the specified task.</summary>
		///<param name="task">Task to evaluate.</param>
		///<returns>True if the collection contains the specified task, false otherwise.</returns>
		bool Contains(ITask task);

		///<summary>Determines if the collection contains the task with the specified name.</summary>
		///<param name="taskName">Name of the task to contains.</param>
		///<returns>True if the collection contains the task with the specified name;
		///otherwise, false.</returns>
		bool Contains(string taskName);

		///<summary>
		/// Clears the collection of tasks
		/// </summary>
		void Clear();

		///<summary>Removes a task from the collection.</summary>
		///<param name="task">Task to be removed.</param>
		void Remove(ITask task);

		/// <summary>Gets the collection of values of the collection.</summary>
		ICollection Values { get; }

	}//ITaskCollection
}//namespace RallaLia.Extensibility.KnowledgeObject
