using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Mobilizer.API.Tasks;

namespace RallaLia.PKM.Mobilizer.Tasks
{
	/// <summary>
	/// Plays the tasks of the loaded configuration through the TaskPlayer and keeps the play
	/// state (none, started, paused). The task controller, the task bottom bar and the step
	/// players listen to its events.
	/// </summary>
	internal class TaskManager : IDisposable
	{
		#region Fields

		private readonly IKnowledgeObjectContext m_Context;
		private readonly TaskPlayer m_TaskPlayer;
		private readonly MultipleChoiceQuestionDialogController m_DialogController = new MultipleChoiceQuestionDialogController();
		private TaskControllerState m_State = TaskControllerState.None;
		private ITask m_ActiveTask;
		private ITaskStep m_ActiveStep;
		private object m_PausedState;

		#endregion

		#region Events

		public event TaskStateChangedHandler TaskStarted;
		public event TaskStateChangedHandler TaskPaused;
		public event TaskStateChangedHandler TaskResumed;
		public event TaskStateChangedHandler TaskStopped;
		public event TaskStateChangedHandler TaskCompleted;
		public event TaskStepChangedHandler TaskStepStarted;
		public event TaskStepEventHandler TaskStepBeforeStartActionStarted;
		public event TaskStepEventHandler TaskStepProceededOnFailure;
		public event TaskStepEventHandler TaskStepFailed;
		public event TaskStepEventHandler TaskStepOperationSucceeded;
		public event TaskStepEventHandler TaskStepOperationUnsucceeded;
		public event TaskStepEventHandler TaskStepActionCompleted;
		public event EventHandler TaskStepCompleted;

		/// <summary>
		/// A step failed; raised together with TaskStepFailed for listeners that only show the
		/// failure.
		/// </summary>
		public event TaskStepEventHandler StepFailed;

		#endregion

		#region Construction

		public TaskManager(IKnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull(context, "context");
			m_Context = context;
			m_TaskPlayer = new TaskPlayer(context);

			m_TaskPlayer.TaskCompleted += OnPlayerTaskCompleted;
			m_TaskPlayer.TaskStopped += OnPlayerTaskStopped;
			m_TaskPlayer.TaskStepStarted += OnPlayerTaskStepStarted;
			m_TaskPlayer.TaskStepBeforeStartActionStarted += OnPlayerTaskStepBeforeStartActionStarted;
			m_TaskPlayer.TaskStepFailed += OnPlayerTaskStepFailed;
			m_TaskPlayer.TaskStepOperationSucceeded += OnPlayerTaskStepOperationSucceeded;
			m_TaskPlayer.TaskStepOperationUnsucceeded += OnPlayerTaskStepOperationUnsucceeded;
			m_TaskPlayer.TaskStepActionCompleted += OnPlayerTaskStepActionCompleted;
			m_TaskPlayer.TaskStepProceededOnFailure += OnPlayerTaskStepProceededOnFailure;
			m_TaskPlayer.TaskStepCompleted += OnPlayerTaskStepCompleted;
		}

		#endregion

		#region Properties

		public TaskPlayer TaskPlayer { get { return m_TaskPlayer; } }

		public MultipleChoiceQuestionDialogController DialogController { get { return m_DialogController; } }

		public TaskControllerState State { get { return m_State; } }

		public ITask ActiveTask { get { return m_ActiveTask; } }

		public ITaskStep ActiveStep { get { return m_ActiveStep; } }

		/// <summary>
		/// Position of the active step in the task's play list; -1 with no active step.
		/// </summary>
		public int ActiveStepIndex
		{
			get
			{
				if (m_ActiveTask == null || m_ActiveStep == null)
				{
					return -1;
				}
				return m_ActiveTask.StepPlaylist.GetIndexOf(m_ActiveStep);
			}
		}

		/// <summary>
		/// The tasks of the active configuration.
		/// </summary>
		public ITaskCollection Tasks
		{
			get { return m_Context.ActiveConfiguration.TaskDataManager.Tasks; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Starts the task at the given step; a task already playing is stopped first.
		/// </summary>
		public void Start(ITask task, int startStep)
		{
			Precondition.ArgumentNotNull(task, "task");

			if (m_State != TaskControllerState.None)
			{
				Stop(false);
			}

			m_ActiveTask = task;
			m_ActiveStep = null;
			m_PausedState = null;
			m_State = TaskControllerState.Started;
			m_Context.ActiveConfiguration.TaskDataManager.IsTaskPlaying = true;
			Raise(TaskStarted, task);
			m_TaskPlayer.Play(task, startStep);
		}

		public void Pause()
		{
			if (m_State == TaskControllerState.Started)
			{
				m_PausedState = m_TaskPlayer.Pause();
				m_State = TaskControllerState.Paused;
				Raise(TaskPaused, m_ActiveTask);
			}
		}

		public void Resume()
		{
			if (m_State == TaskControllerState.Paused)
			{
				m_State = TaskControllerState.Started;
				Raise(TaskResumed, m_ActiveTask);
				m_TaskPlayer.Resume(m_ActiveTask, Math.Max(ActiveStepIndex, 0), m_PausedState, true);
				m_PausedState = null;
			}
		}

		/// <summary>
		/// Stops the active task. Completed tells a task that came to its end from one that was
		/// interrupted; both leave the manager with no active task.
		/// </summary>
		public void Stop(bool completed)
		{
			if (m_State == TaskControllerState.None)
			{
				return;
			}

			ITask task = m_ActiveTask;
			m_State = TaskControllerState.None;
			m_TaskPlayer.Stop();
			// The question's window, kept between the attempts at a question, goes with the task (it must not
			// outlive the viewer's window it belongs to); the next question makes its own.
			IDisposable dialog = m_DialogController.Dialog as IDisposable;
			if (dialog != null)
			{
				dialog.Dispose();
				m_DialogController.StepCompletionState = QuestionCompletionState.Unattempted;
			}
			m_ActiveTask = null;
			m_ActiveStep = null;
			m_PausedState = null;
			m_Context.ActiveConfiguration.TaskDataManager.IsTaskPlaying = false;
			Raise(TaskStopped, task);
		}

		/// <summary>
		/// Goes to the given step of the active task.
		/// </summary>
		public void JumpToStepIndex(int stepIndex)
		{
			Precondition.ObjectNotNull(m_ActiveTask, "m_ActiveTask");
			Precondition.ArgumentRange(stepIndex >= 0 && stepIndex < m_ActiveTask.StepPlaylist.Count, "stepIndex");

			if (m_State == TaskControllerState.Paused)
			{
				m_State = TaskControllerState.Started;
				m_PausedState = null;
				Raise(TaskResumed, m_ActiveTask);
			}
			m_TaskPlayer.Play(m_ActiveTask, stepIndex, true);
		}

		public void Dispose()
		{
			Stop(false);
			m_TaskPlayer.Dispose();
		}

		#endregion

		#region Task player events

		private void OnPlayerTaskCompleted(object sender, ITask task)
		{
			Raise(TaskCompleted, task);
		}

		private void OnPlayerTaskStopped(object sender, ITask task)
		{
			// A stop the player decides on its own (the task ran out of steps or failed for good)
			// ends the play here as well.
			if (m_State != TaskControllerState.None && ReferenceEquals(task, m_ActiveTask))
			{
				Stop(false);
			}
		}

		private void OnPlayerTaskStepStarted(object sender, ITaskStepEventArgs args)
		{
			m_ActiveStep = args.Step;
			if (TaskStepStarted != null)
			{
				TaskStepStarted(args.Task, args.Step);
			}
		}

		private void OnPlayerTaskStepBeforeStartActionStarted(object sender, ITaskStepEventArgs args)
		{
			Raise(TaskStepBeforeStartActionStarted, args);
		}

		private void OnPlayerTaskStepFailed(object sender, ITaskStepEventArgs args)
		{
			Raise(TaskStepFailed, args);
			Raise(StepFailed, args);
		}

		private void OnPlayerTaskStepOperationSucceeded(object sender, ITaskStepEventArgs args)
		{
			Raise(TaskStepOperationSucceeded, args);
		}

		private void OnPlayerTaskStepOperationUnsucceeded(object sender, ITaskStepEventArgs args)
		{
			Raise(TaskStepOperationUnsucceeded, args);
		}

		private void OnPlayerTaskStepActionCompleted(object sender, ITaskStepEventArgs args)
		{
			Raise(TaskStepActionCompleted, args);
		}

		private void OnPlayerTaskStepProceededOnFailure(object sender, ITaskStepEventArgs args)
		{
			Raise(TaskStepProceededOnFailure, args);
		}

		private void OnPlayerTaskStepCompleted(object sender, EventArgs args)
		{
			if (TaskStepCompleted != null)
			{
				TaskStepCompleted(this, args);
			}
		}

		private void Raise(TaskStateChangedHandler handler, ITask task)
		{
			if (handler != null)
			{
				handler(task);
			}
		}

		private void Raise(TaskStepEventHandler handler, ITaskStepEventArgs args)
		{
			if (handler != null)
			{
				handler(this, args);
			}
		}

		#endregion
	}
}
