/*
 * Wraps the engine's task and step objects behind the plug-in interfaces ITaskProperties and
 * IStepProperties. Getters read the wrapped object at call time, and most setters write straight
 * back to the task. RestartAnywhere is the exception, an auto-property held only by the wrapper.
 * Step lists are rebuilt on every access as new ArrayLists of new StepProperties, which is why
 * StepProperties defines equality by the step it wraps. StepActionProperties reduces a step action
 * to its type string, with null standing for an absent action.
 */
using System;
using System.Collections;
using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Mobilizer.API.Tasks
{
	/// <summary>
	/// Read-mostly view of a task of the loaded configuration. The flags write through to the
	/// task itself.
	/// </summary>
	public class TaskProperties : ITaskProperties
	{
		/// <summary>
		/// Non-null by the constructor check, so members dereference it without further tests.
		/// </summary>
		private readonly ITask m_Task;

		internal TaskProperties(ITask task)
		{
			Precondition.ArgumentNotNull(task, "task");
			m_Task = task;
		}

		/// <summary>
		/// Gives code in this assembly the wrapped task itself.
		/// </summary>
		internal ITask Task
		{
			get { return m_Task; }
		}

		public string Name { get { return m_Task.Name; } }

		public string Description { get { return m_Task.Description; } }

		public string ID { get { return m_Task.ID; } }

		/// <summary>
		/// Tasks of this file format carry no success message of their own.
		/// </summary>
		public string SuccessMessage { get { return string.Empty; } }

		public int StepCount { get { return m_Task.StepList.Count; } }

		/// <summary>
		/// Each call builds a fresh list, so adding to or removing from the returned ArrayList
		/// leaves the task's steps unchanged.
		/// </summary>
		public ArrayList Steps { get { return ToStepProperties(m_Task.StepList); } }

		/// <summary>
		/// The steps in the order they are played; StepProperties compare equal when they wrap the
		/// same step, so IndexOf finds a step's position here.
		/// </summary>
		public ArrayList StepPlaylist { get { return ToStepProperties(m_Task.StepPlaylist); } }

		public Bitmap StartSnapshot { get { return null; } }

		/// <summary>
		/// Kept only in this wrapper: unlike the other flags it never reaches the task, and a new
		/// TaskProperties for the same task starts at false.
		/// </summary>
		public bool RestartAnywhere { get; set; }

		public bool CompleteStepsInAnyOrder
		{
			get { return m_Task.CompleteStepsInAnyOrder; }
			set { m_Task.CompleteStepsInAnyOrder = value; }
		}

		public bool AllowUsersToRedoSteps
		{
			get { return m_Task.AllowUsersToRedoSteps; }
			set { m_Task.AllowUsersToRedoSteps = value; }
		}

		public bool FinishTaskWhenLastListedStepCompleted
		{
			// TheLastStep reads as true; AllSteps, and any other option value, reads as false.
			// Setting false writes AllSteps.
			get { return m_Task.FinishTaskWhenLastListedStepCompleted == TaskStepCompletionRequiredOption.TheLastStep; }
			set { m_Task.FinishTaskWhenLastListedStepCompleted = value ? TaskStepCompletionRequiredOption.TheLastStep : TaskStepCompletionRequiredOption.AllSteps; }
		}

		public int LevelOfFailureActions
		{
			// Exposed as LevelOfFailureActions but passed unchanged to and from the task's
			// LevelOfFailures.
			get { return m_Task.LevelOfFailures; }
			set { m_Task.LevelOfFailures = value; }
		}

		public bool RandomizeStepOrder
		{
			get { return m_Task.RandomizeStepOrder; }
			set { m_Task.RandomizeStepOrder = value; }
		}

		public int NumberOfStepsToDisplay
		{
			get { return m_Task.NumberOfStepsToDisplay; }
			set { m_Task.NumberOfStepsToDisplay = value; }
		}

		public bool UsesPartsBin { get { return m_Task.UsesPartsBin; } }

		public bool WorkspaceScreenTipsVisible
		{
			get { return m_Task.ScreenTipsVisible; }
			set { m_Task.ScreenTipsVisible = value; }
		}

		public bool PartsBinScreenTipsVisible
		{
			get { return m_Task.PartsBinScreenTipsVisible; }
			set { m_Task.PartsBinScreenTipsVisible = value; }
		}

		public bool AutomaticPartAttachmentAllowed
		{
			get { return m_Task.IsAutomaticPartAttachmentAllowed; }
			set { m_Task.IsAutomaticPartAttachmentAllowed = value; }
		}

		public IStepProperties GetStepProperties(int index)
		{
			// The index counts in StepList order, not StepPlaylist order; with 3 steps only 0, 1
			// and 2 pass.
			Precondition.ArgumentRange(index >= 0 && index < m_Task.StepList.Count, "index");
			return new StepProperties(m_Task.StepList[index]);
		}

		private static ArrayList ToStepProperties(IStepCollection steps)
		{
			ArrayList result = new ArrayList();
			// A null collection gives an empty list, so Steps and StepPlaylist never return null.
			if (steps != null)
			{
				foreach (ITaskStep step in steps)
				{
					result.Add(new StepProperties(step));
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Read-only view of a task step.
	/// </summary>
	public class StepProperties : IStepProperties
	{
		/// <summary>
		/// Non-null by the constructor check; Equals and GetHashCode both rest on it.
		/// </summary>
		private readonly ITaskStep m_Step;

		internal StepProperties(ITaskStep step)
		{
			Precondition.ArgumentNotNull(step, "step");
			m_Step = step;
		}

		internal ITaskStep Step
		{
			get { return m_Step; }
		}

		public string Title { get { return m_Step.Name; } }

		public string FailureMessage { get { return string.Empty; } }

		public string SuccessMessage { get { return string.Empty; } }

		public string Instructions { get { return m_Step.Instruction; } }

		/// <summary>
		/// Attach and detach steps map to their StepTypes; every other kind of step is Invalid.
		/// </summary>
		public StepTypes Type
		{
			get
			{
				// Compares with the enum names, so the match is exact and case-sensitive: "Attach"
				// maps to Attach, "attach" gives Invalid.
				if (m_Step.StepType == StepTypes.Attach.ToString()) return StepTypes.Attach;
				if (m_Step.StepType == StepTypes.Detach.ToString()) return StepTypes.Detach;
				return StepTypes.Invalid;
			}
		}

		/// <summary>
		/// Builds the whole ID list just to count it, so a step with null Parts counts 0.
		/// </summary>
		public int PartCount { get { return PartIDs.Count; } }

		public ArrayList PartIDs
		{
			get
			{
				ArrayList ids = new ArrayList();
				if (m_Step.Parts != null)
				{
					// IDs come in the order the Parts collection yields its values.
					foreach (IHierarchyNode node in m_Step.Parts.Values)
					{
						ids.Add(node.ID);
					}
				}
				return ids;
			}
		}

		public Bitmap StepSnapshot { get { return null; } }

		/// <summary>
		/// The raw step type string, including values that Type reports as Invalid.
		/// </summary>
		public string Category { get { return m_Step.StepType; } }

		public string LearnerResponse { get { return m_Step.LearnerResponse; } }

		/// <summary>
		/// Null when the step has no start action, through Create.
		/// </summary>
		public IStepActionProperties StartAction { get { return StepActionProperties.Create(m_Step.StartAction); } }

		public IStepActionProperties SuccessAction { get { return StepActionProperties.Create(m_Step.SuccessAction); } }

		public ArrayList FailureActions
		{
			get
			{
				ArrayList actions = new ArrayList();
				// A null failure list gives an empty ArrayList; a null entry inside it would be
				// added as null by Create.
				if (m_Step.FailureActions != null)
				{
					foreach (ITaskAction action in m_Step.FailureActions)
					{
						actions.Add(StepActionProperties.Create(action));
					}
				}
				return actions;
			}
		}

		public override bool Equals(object obj)
		{
			StepProperties other = obj as StepProperties;
			// Two wrappers are equal only when they wrap the same step instance, so a
			// StepProperties taken from Steps equals the one for that step in a separately built
			// StepPlaylist, and IndexOf finds it.
			return other != null && ReferenceEquals(other.m_Step, m_Step);
		}

		public override int GetHashCode()
		{
			// Consistent with Equals: equal wrappers share one step object and so one hash code.
			return m_Step.GetHashCode();
		}
	}

	/// <summary>
	/// The type of a step action; null when the step has no such action.
	/// </summary>
	internal class StepActionProperties : IStepActionProperties
	{
		private readonly string m_Type;

		private StepActionProperties(string type)
		{
			m_Type = type;
		}

		internal static StepActionProperties Create(ITaskAction action)
		{
			// A null action yields null rather than a wrapper with a null type.
			return action == null ? null : new StepActionProperties(action.ActionType);
		}

		public string Type { get { return m_Type; } }
	}
}
