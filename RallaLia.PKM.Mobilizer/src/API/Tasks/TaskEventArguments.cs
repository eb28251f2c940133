/*
 * Immutable argument objects for the task and step events, built only inside this assembly through
 * internal constructors and read by clients through getters; AutoDual gives each class a dual COM
 * class interface. Task-level arguments derive from TaskStateChangedEventArguments and carry a
 * task ID. Step-level arguments derive from TaskStepStartedEventArguments and carry the task and
 * step property wrappers, with failures adding the part. TaskStoppedEventArguments and
 * TaskSelectedEventArguments stand alone.
 */
using System.Runtime.InteropServices;
using RallaLia.PKM.Mobilizer.API.Hierarchy;

namespace RallaLia.PKM.Mobilizer.API.Tasks
{
	/// <summary>
	/// A task changed state (started, paused, resumed, completed).
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class TaskStateChangedEventArguments
	{
		/// <summary>
		/// Stored as given; nothing here checks the ID, so a null passes through to TaskID.
		/// </summary>
		private readonly string m_TaskID;

		internal TaskStateChangedEventArguments(string taskID)
		{
			m_TaskID = taskID;
		}

		public string TaskID { get { return m_TaskID; } }
	}

	/// <summary>
	/// Derives from the state-change arguments, so it carries TaskID as well; StartStep is stored
	/// unchecked, so its range rests on whoever builds it.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class TaskStartedEventArguments : TaskStateChangedEventArguments
	{
		private readonly int m_StartStep;

		internal TaskStartedEventArguments(string taskID, int startStep)
			: base(taskID)
		{
			m_StartStep = startStep;
		}

		/// <summary>
		/// Index of the step the task was started at.
		/// </summary>
		public int StartStep { get { return m_StartStep; } }
	}

	/// <summary>
	/// Not derived from TaskStateChangedEventArguments, so a handler typed to that base never
	/// receives it, and the ID is read from StoppedTaskID rather than TaskID.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class TaskStoppedEventArguments
	{
		private readonly string m_StoppedTaskID;

		internal TaskStoppedEventArguments(string stoppedTaskID)
		{
			m_StoppedTaskID = stoppedTaskID;
		}

		public string StoppedTaskID { get { return m_StoppedTaskID; } }
	}

	/// <summary>
	/// Adds no data: the type alone tells success apart from the other state changes.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class TaskSucceededEventArguments : TaskStateChangedEventArguments
	{
		internal TaskSucceededEventArguments(string taskID)
			: base(taskID)
		{
		}
	}

	/// <summary>
	/// A task came to its end; Succeeded is false when it was stopped before its last step.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class TaskCompletedEventArguments : TaskStateChangedEventArguments
	{
		private readonly bool m_Succeeded;

		internal TaskCompletedEventArguments(string taskID, bool succeeded)
			: base(taskID)
		{
			m_Succeeded = succeeded;
		}

		public bool Succeeded { get { return m_Succeeded; } }
	}

	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class TaskSelectedEventArguments
	{
		private readonly string m_NewTaskID;
		/// <summary>
		/// Both IDs are kept as given, with no check that they differ.
		/// </summary>
		private readonly string m_PreviousTaskID;

		internal TaskSelectedEventArguments(string newTaskID, string previousTaskID)
		{
			m_NewTaskID = newTaskID;
			m_PreviousTaskID = previousTaskID;
		}

		public string NewTaskID { get { return m_NewTaskID; } }

		public string PreviousTaskID { get { return m_PreviousTaskID; } }
	}

	/// <summary>
	/// A step of a task; the base of the step events.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class TaskStepStartedEventArguments
	{
		private readonly TaskProperties m_Task;
		/// <summary>
		/// The wrappers are held by reference, so they read the live task and step when their
		/// properties are asked.
		/// </summary>
		private readonly StepProperties m_Step;

		internal TaskStepStartedEventArguments(TaskProperties task, StepProperties step)
		{
			m_Task = task;
			m_Step = step;
		}

		public TaskProperties Task { get { return m_Task; } }

		public StepProperties Step { get { return m_Step; } }
	}

	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class TaskStepSucceededEventArguments : TaskStepStartedEventArguments
	{
		internal TaskStepSucceededEventArguments(TaskProperties task, StepProperties step)
			: base(task, step)
		{
		}
	}

	/// <summary>
	/// A step failed on a part.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class TaskStepFailedEventArguments : TaskStepStartedEventArguments
	{
		/// <summary>
		/// The part node on which the step failed.
		/// </summary>
		private readonly IHierarchyNodeProperties m_Part;

		internal TaskStepFailedEventArguments(TaskProperties task, StepProperties step, IHierarchyNodeProperties part)
			: base(task, step)
		{
			m_Part = part;
		}

		public IHierarchyNodeProperties Part { get { return m_Part; } }
	}

	/// <summary>
	/// Derives from the step-succeeded arguments, so a handler of that type also receives this one;
	/// it adds no data.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class StepSucceededEventArguments : TaskStepSucceededEventArguments
	{
		internal StepSucceededEventArguments(TaskProperties task, StepProperties step)
			: base(task, step)
		{
		}
	}

	/// <summary>
	/// Carries the same task, step and part as its base and adds nothing.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class StepFailedEventArguments : TaskStepFailedEventArguments
	{
		internal StepFailedEventArguments(TaskProperties task, StepProperties step, IHierarchyNodeProperties part)
			: base(task, step, part)
		{
		}
	}
}
