/*
 * Wraps a TaskManager for automation clients. Initialize binds a loaded configuration by building
 * a new manager, giving it the stored ShowAnimations choice and subscribing to its events;
 * Uninitialize and Dispose drop it again. Queries read tasks through m_Context and return fresh
 * TaskProperties or StepProperties wrappers. While nothing is bound they return null, -1, None or
 * empty results instead. Starting a task records the selection and then hands the task to the
 * manager. The manager's callbacks come back through the On handlers and are republished as public
 * events or, via Raise, as internal ones.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Mobilizer.Tasks;
using RallaLia.Viewer.Extensibility.Tasks;

namespace RallaLia.PKM.Mobilizer.API.Tasks
{
	/// <summary>
	/// Automation wrapper over the task manager: lists the tasks of the loaded configuration,
	/// plays them and turns the manager's events into the API's event arguments.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces(typeof(ITasksEvents))]
	public class TaskController : ITaskController, IDisposable
	{
		#region delegates, events

		/// <summary>
		/// COM clients connect to the public events through the ITasksEvents source interface,
		/// which matches events by member name. Renaming an event therefore changes what those
		/// sinks receive.
		/// </summary>
		public delegate void TaskSelectedDelegate(object sender, TaskSelectedEventArguments arguments);
		public delegate void TaskStartedDelegate(object sender, TaskStartedEventArguments arguments);
		public delegate void TaskStateChangedDelegate(object sender, TaskStateChangedEventArguments arguments);
		public delegate void TaskStoppedDelegate(object sender, TaskStoppedEventArguments arguments);
		public delegate void TaskCompletedDelegate(object sender, TaskCompletedEventArguments arguments);
		public delegate void TaskStepStartedDelegate(object sender, TaskStepStartedEventArguments arguments);
		public delegate void StepFailedDelegate(object sender, TaskStepFailedEventArguments arguments);
		public delegate void StepSucceededDelegate(object sender, TaskStepSucceededEventArguments arguments);

		public event TaskSelectedDelegate TaskSelected;
		public event TaskStartedDelegate TaskStarted;
		/// <summary>
		/// Pause and resume share one delegate and argument type, which carries only the task ID.
		/// </summary>
		public event TaskStateChangedDelegate TaskPaused;
		public event TaskStateChangedDelegate TaskResumed;
		public event TaskStoppedDelegate TaskStopped;
		/// <summary>
		/// The active task came to its last step.
		/// </summary>
		public event TaskStateChangedDelegate TaskCompleted;
		/// <summary>
		/// The active task ended, completed or not.
		/// </summary>
		public event TaskCompletedDelegate TaskEnded;
		public event TaskStepStartedDelegate TaskStepStarted;
		public event TaskStepStartedDelegate TaskStepBeforeStartActionStarted;
		public event StepFailedDelegate StepFailed;
		public event StepSucceededDelegate StepSucceeded;

		/// <summary>
		/// These internal events relay the manager's step events through Raise to code inside the
		/// assembly; COM clients do not see them.
		/// </summary>
		internal event EventHandler<TaskStepEventArgs> TaskStepFailed;
		internal event EventHandler<TaskStepEventArgs> TaskStepOperationSucceeded;
		internal event EventHandler<TaskStepEventArgs> TaskStepOperationUnsucceeded;
		internal event EventHandler<TaskStepEventArgs> TaskStepProceededOnFailure;
		internal event EventHandler<TaskStepEventArgs> TaskStepActionCompleted;

		#endregion

		#region Fields

		private readonly Mobilizer m_ParentMobilizer;
		private TaskManager m_TaskManager;
		private IKnowledgeObjectContext m_Context;
		/// <summary>
		/// An empty string, never null, means no task is selected, and both SelectTask and
		/// Uninitialize keep it that way.
		/// </summary>
		private string m_SelectedTaskID = string.Empty;
		private bool m_ShowTaskSuccessMessage = true;
		/// <summary>
		/// Outlives Initialize and Uninitialize and is copied into each new manager's TaskPlayer,
		/// so a value set before a configuration loads still applies.
		/// </summary>
		private bool m_ShowAnimations = true;

		#endregion

		internal TaskController(Mobilizer parentMobilizer)
		{
			Precondition.ArgumentNotNull(parentMobilizer, "parentMobilizer");
			m_ParentMobilizer = parentMobilizer;
		}

		#region Internal

		/// <summary>
		/// Null before Initialize and after Uninitialize or Dispose.
		/// </summary>
		internal TaskManager TaskManager
		{
			get { return m_TaskManager; }
		}

		/// <summary>
		/// The task data of the loaded configuration.
		/// </summary>
		internal ITaskDataManager TaskDataManager
		{
			// Needs Initialize to have run; with m_Context null this getter throws
			// NullReferenceException.
			get { return m_Context.ActiveConfiguration.TaskDataManager; }
		}

		/// <summary>
		/// Binds the controller to a newly loaded configuration.
		/// </summary>
		internal void Initialize(IKnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull(context, "context");
			// Re-initializing disposes the previous manager and clears the selection before the
			// new manager is created and subscribed.
			Uninitialize();

			m_Context = context;
			m_TaskManager = new TaskManager(context);
			// The stored ShowAnimations choice is pushed in before any handler is attached.
			m_TaskManager.TaskPlayer.ShowAnimations = m_ShowAnimations;
			m_TaskManager.TaskStarted += OnTaskStarted;
			m_TaskManager.TaskPaused += OnTaskPaused;
			m_TaskManager.TaskResumed += OnTaskResumed;
			m_TaskManager.TaskStopped += OnTaskStopped;
			m_TaskManager.TaskCompleted += OnTaskCompleted;
			m_TaskManager.TaskStepStarted += OnTaskStepStarted;
			m_TaskManager.TaskStepBeforeStartActionStarted += OnTaskStepBeforeStartActionStarted;
			m_TaskManager.TaskStepFailed += OnTaskStepFailed;
			m_TaskManager.TaskStepOperationSucceeded += OnTaskStepOperationSucceeded;
			m_TaskManager.TaskStepOperationUnsucceeded += OnTaskStepOperationUnsucceeded;
			m_TaskManager.TaskStepProceededOnFailure += OnTaskStepProceededOnFailure;
			m_TaskManager.TaskStepActionCompleted += OnTaskStepActionCompleted;
		}

		/// <summary>
		/// Stops any task and lets go of the configuration.
		/// </summary>
		internal void Uninitialize()
		{
			// A second call finds m_TaskManager null and only resets the context and selection.
			// Clearing the selection here does not raise TaskSelected.
			if (m_TaskManager != null)
			{
				m_TaskManager.Dispose();
				m_TaskManager = null;
			}
			m_Context = null;
			m_SelectedTaskID = string.Empty;
		}

		/// <summary>
		/// Makes a task the selected one and tells the listeners which task it replaces.
		/// </summary>
		internal void SelectTask(string taskID)
		{
			// Example: with "A" selected, SelectTask(null) stores "" and raises TaskSelected("",
			// "A"). Calling SelectTask("A") while "A" is already selected raises nothing.
			string previous = m_SelectedTaskID;
			m_SelectedTaskID = taskID ?? string.Empty;
			if (previous != m_SelectedTaskID && TaskSelected != null)
			{
				TaskSelected(this, new TaskSelectedEventArguments(m_SelectedTaskID, previous));
			}
		}

		#endregion

		#region ITaskController Members

		public TaskProperties CurrentTask
		{
			get
			{
				if (m_TaskManager == null || m_TaskManager.ActiveTask == null)
				{
					return null;
				}
				// A new wrapper is built on each read.
				return new TaskProperties(m_TaskManager.ActiveTask);
			}
		}

		public int CurrentStepIndex
		{
			// -1 while no manager exists; otherwise the manager's own value.
			get { return m_TaskManager == null ? -1 : m_TaskManager.ActiveStepIndex; }
		}

		public StepProperties CurrentStep
		{
			get
			{
				if (m_TaskManager == null || m_TaskManager.ActiveStep == null)
				{
					return null;
				}
				return new StepProperties(m_TaskManager.ActiveStep);
			}
		}

		public int TaskCount
		{
			// Rebuilds the whole ID list on each call.
			get { return TaskIDs.Count; }
		}

		public ArrayList TaskIDs
		{
			get
			{
				ArrayList ids = new ArrayList();
				// The list is empty while no configuration is bound, and its order follows the
				// task data manager's enumeration.
				if (m_Context != null && m_Context.ActiveConfiguration != null)
				{
					foreach (ITask task in m_Context.ActiveConfiguration.TaskDataManager.Tasks)
					{
						ids.Add(task.ID);
					}
				}
				return ids;
			}
		}

		public TaskControllerState State
		{
			// None while uninitialized.
			get { return m_TaskManager == null ? TaskControllerState.None : m_TaskManager.State; }
		}

		public bool ShowTaskSuccessMessage
		{
			get { return m_ShowTaskSuccessMessage; }
			set { m_ShowTaskSuccessMessage = value; }
		}

		public bool ShowAnimations
		{
			get { return m_ShowAnimations; }
			set
			{
				// Stored even without a manager so that Initialize can apply it later.
				m_ShowAnimations = value;
				if (m_TaskManager != null)
				{
					m_TaskManager.TaskPlayer.ShowAnimations = value;
				}
			}
		}

		public void StartTask(string taskID)
		{
			// Same as starting at step 0.
			StartTaskAtStep(taskID, 0);
		}

		public void StartTaskAtStep(string taskID, int startStep)
		{
			// Precondition guards against use before Initialize and against an unknown task ID.
			// The selection changes only after both checks pass, and TaskSelected is raised before
			// the manager's Start is called. startStep is passed on unchecked.
			Precondition.ObjectNotNull(m_TaskManager, "m_TaskManager");
			ITask task = m_Context.ActiveConfiguration.TaskDataManager.GetTask(taskID);
			Precondition.Check(task != null, "Task " + taskID + " does not exist.");

			SelectTask(taskID);
			m_TaskManager.Start(task, startStep);
		}

		public void Pause()
		{
			if (m_TaskManager != null)
			{
				m_TaskManager.Pause();
			}
		}

		public void Resume()
		{
			if (m_TaskManager != null)
			{
				m_TaskManager.Resume();
			}
		}

		public void Stop()
		{
			if (m_TaskManager != null)
			{
				m_TaskManager.Stop(false);
			}
		}

		public string GetTaskID(int index)
		{
			ArrayList ids = TaskIDs;
			// Example: with three tasks, indexes 0 to 2 are accepted and 3 fails the range check.
			// The list is rebuilt on each call.
			Precondition.ArgumentRange(index >= 0 && index < ids.Count, "index");
			return (string)ids[index];
		}

		public TaskProperties GetTaskProperties(string taskID)
		{
			// Returns null for a missing configuration or an unknown ID, instead of going through
			// Precondition as StartTaskAtStep does.
			if (m_Context == null || m_Context.ActiveConfiguration == null)
			{
				return null;
			}
			ITask task = m_Context.ActiveConfiguration.TaskDataManager.GetTask(taskID);
			return task == null ? null : new TaskProperties(task);
		}

		/// <summary>
		/// The state of a step of the active task; Unset when no task plays or the index lies
		/// outside its steps.
		/// </summary>
		public TaskStepCompletionState GetStepCompletionState(int stepIndex)
		{
			// Example: with three entries in StepsProgress, a stepIndex of 5 or -1 gives Unset, as
			// does a missing manager or progress list.
			if (m_TaskManager == null || m_TaskManager.TaskPlayer.StepsProgress == null
				|| stepIndex < 0 || stepIndex >= m_TaskManager.TaskPlayer.StepsProgress.Count)
			{
				return TaskStepCompletionState.Unset;
			}
			switch (m_TaskManager.TaskPlayer.StepsProgress[stepIndex])
			{
				case StepCompletionState.Active:
					return TaskStepCompletionState.Active;
				case StepCompletionState.Failed:
					return TaskStepCompletionState.Failed;
				case StepCompletionState.Passed:
					return TaskStepCompletionState.Passed;
				// Every other StepCompletionState value maps to Unattempted.
				default:
					return TaskStepCompletionState.Unattempted;
			}
		}

		#endregion

		public void Dispose()
		{
			// Dispose only uninitializes, so a later Initialize can bind the controller again.
			Uninitialize();
		}

		#region Task manager events

		private void OnTaskStarted(ITask task)
		{
			if (TaskStarted != null)
			{
				// CurrentStepIndex is read when the event fires and clamped, so -1 becomes 0.
				TaskStarted(this, new TaskStartedEventArguments(task.ID, Math.Max(CurrentStepIndex, 0)));
			}
		}

		private void OnTaskPaused(ITask task)
		{
			if (TaskPaused != null)
			{
				TaskPaused(this, new TaskStateChangedEventArguments(task.ID));
			}
		}

		private void OnTaskResumed(ITask task)
		{
			if (TaskResumed != null)
			{
				TaskResumed(this, new TaskStateChangedEventArguments(task.ID));
			}
		}

		private void OnTaskStopped(ITask task)
		{
			// Only this handler allows a null task, reporting an empty ID; the other handlers read
			// task.ID directly.
			string taskID = task == null ? string.Empty : task.ID;
			if (TaskStopped != null)
			{
				TaskStopped(this, new TaskStoppedEventArguments(taskID));
			}
			// Here TaskEnded follows TaskStopped with false, and in OnTaskCompleted it follows
			// TaskCompleted with true, so TaskEnded listeners see both outcomes.
			if (TaskEnded != null)
			{
				TaskEnded(this, new TaskCompletedEventArguments(taskID, false));
			}
		}

		private void OnTaskCompleted(ITask task)
		{
			if (TaskCompleted != null)
			{
				TaskCompleted(this, new TaskStateChangedEventArguments(task.ID));
			}
			if (TaskEnded != null)
			{
				TaskEnded(this, new TaskCompletedEventArguments(task.ID, true));
			}
		}

		private void OnTaskStepStarted(ITask task, ITaskStep step)
		{
			if (TaskStepStarted != null)
			{
				// Both arguments wrap the manager's objects in new TaskProperties and
				// StepProperties.
				TaskStepStarted(this, new TaskStepStartedEventArguments(new TaskProperties(task), new StepProperties(step)));
			}
		}

		private void OnTaskStepBeforeStartActionStarted(object sender, ITaskStepEventArgs args)
		{
			if (TaskStepBeforeStartActionStarted != null)
			{
				TaskStepBeforeStartActionStarted(this, new TaskStepStartedEventArguments(new TaskProperties(args.Task), new StepProperties(args.Step)));
			}
		}

		private void OnTaskStepFailed(object sender, ITaskStepEventArgs args)
		{
			Raise(TaskStepFailed, args);
		}

		private void OnTaskStepOperationSucceeded(object sender, ITaskStepEventArgs args)
		{
			Raise(TaskStepOperationSucceeded, args);
			// The internal relay runs first, then the public StepSucceeded with the wrapped task
			// and step.
			if (StepSucceeded != null)
			{
				StepSucceeded(this, new TaskStepSucceededEventArguments(new TaskProperties(args.Task), new StepProperties(args.Step)));
			}
		}

		private void OnTaskStepOperationUnsucceeded(object sender, ITaskStepEventArgs args)
		{
			Raise(TaskStepOperationUnsucceeded, args);
		}

		private void OnTaskStepProceededOnFailure(object sender, ITaskStepEventArgs args)
		{
			Raise(TaskStepProceededOnFailure, args);
		}

		private void OnTaskStepActionCompleted(object sender, ITaskStepEventArgs args)
		{
			Raise(TaskStepActionCompleted, args);
		}

		private void Raise(EventHandler<TaskStepEventArgs> handler, ITaskStepEventArgs args)
		{
			if (handler != null)
			{
				// Arguments that already are TaskStepEventArgs pass through unchanged. Otherwise
				// Task, Step, Message and AdditionalInformation are copied into a new instance.
				// Either way, the sender becomes this controller.
				handler(this, args as TaskStepEventArgs ?? new TaskStepEventArgs(args.Task, args.Step, args.Message, args.AdditionalInformation));
			}
		}

		#endregion
	}
}
