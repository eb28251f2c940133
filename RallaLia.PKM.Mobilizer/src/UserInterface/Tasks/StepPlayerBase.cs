/*
 * Serves as the base for players that run one task step: PlayStep records the step and switches
 * the host's constraints to match that step's end state. Derived classes report progress through
 * the protected On methods, which raise the four events. The GetNodeList overloads turn part and
 * node lists into one text line. Nothing here assigns m_Host apart from clearing it, so a derived
 * class has to set it before PlayStep is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins;
using RallaLia.Viewer.Extensibility.Tasks;

namespace RallaLia.PKM.Mobilizer.UserInterface.Tasks
{
	public abstract class StepPlayerBase : PluginBase, ITaskStepPlayer
	{
		#region Events
		public event TaskStepPlayerEventHandler StepFailed;
		
		public event TaskStepPlayerEventHandler StepOperationSucceeded;

		public event TaskStepPlayerEventHandler StepOperationUnsucceeded;
		
		public event EventHandler StepCompleted;
		#endregion

		#region Members
		protected RallaLia.Extensibility.Plugins.IHost m_Host;
		protected ITaskStep m_Step;
		protected string m_StepType;
		#endregion

		/// <summary>
		/// The type of task step that this instance can execute.
		/// </summary>
		public string StepType => this.m_StepType;

		/// <summary>
		/// The task step that is currently being executed.
		/// </summary>
		public ITaskStep CurrentStep => this.m_Step;

		/// <summary>
		/// A part named "Bolt" with ID 7 becomes "Bolt[7] ". The trailing space separates entries,
		/// so two parts give "Bolt[7] Nut[8] ".
		/// </summary>
		protected static readonly string PartsListItemFormat = "{0}[{1}] ";

		public abstract override void Initialize(RallaLia.Extensibility.Plugins.IHost host);

		public virtual void PlayStep(ITaskStep step)
		{
			Precondition.ArgumentNotNull(step, "step");

			// The step is stored before the constraints change, so CurrentStep already returns the
			// new step while EnableConstraints runs.
			this.m_Step = step;

			// Enable the required constraints
			this.EnableConstraints(step);
		}

		public virtual void Stop()
		{
		}

		public virtual void Dispose()
		{
			// After Dispose, a later PlayStep fails the m_Host invariant check in
			// EnableConstraints instead of reusing a released host.
			this.m_Host = null;
			this.m_Step = null;
		}

		public virtual void Suspend()
		{
		}

		public virtual void Resume()
		{
		}

		protected void OnStepFailed(ITaskStepPlayerEventArgs args)
		{
			Precondition.ArgumentNotNull(args, "args");

			// The handler is copied to a local first, so a subscriber that detaches between the
			// null check and the call cannot cause a null invocation.
			TaskStepPlayerEventHandler handler = this.StepFailed;

			if (handler != null)
				handler(this, args);
		}

		protected void OnStepOperationSucceeded(ITaskStepPlayerEventArgs args)
		{
			Precondition.ArgumentNotNull(args, "args");

			TaskStepPlayerEventHandler handler = this.StepOperationSucceeded;

			if (handler != null)
				handler(this, args);
		}

		protected void OnStepOperationUnsucceeded(ITaskStepPlayerEventArgs args)
		{
			Precondition.ArgumentNotNull(args, "args");

			TaskStepPlayerEventHandler handler = this.StepOperationUnsucceeded;

			if (handler != null)
				handler(this, args);
		}

		protected void OnStepCompleted()
		{
			EventHandler handler = this.StepCompleted;

			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// Enables the constraints.
		/// </summary>
		/// <param name="step">The current step.</param>
		protected virtual void EnableConstraints(ITaskStep step)
		{
			Precondition.ArgumentNotNull(step, "step");
			Invariant.ObjectNotNull(this.m_Host, "m_Host");

			// The end state's constraint dictionary keys are the constraints this step needs.
			ICollection<IConstraint> constraints = step.EndState.Constraints.Keys;

			// Every available constraint is set, not just the needed ones, so a constraint left
			// enabled by an earlier step is turned off unless this step also needs it.
			foreach (IConstraint constraint in this.m_Host.Context.ConstraintManager.AvailableConstraints)
				constraint.Enabled = constraints.Contains(constraint);
		}

		protected virtual string GetNodeList(IHierarchyNodeCollection nodes)
		{
			Precondition.ArgumentNotNull(nodes, "nodes");

			StringBuilder sb = new StringBuilder();

			// An empty collection yields an empty string, not null.
			foreach (IHierarchyNode node in nodes.Values)
			{
				sb.Append(string.Format(PartsListItemFormat, node.Name, node.ID));
			}

			return sb.ToString();
		}

		protected virtual string GetNodeList(System.Collections.Generic.List<ITaskPart> nodes)
		{
			Precondition.ArgumentNotNull(nodes, "nodes");

			StringBuilder sb = new StringBuilder();

			foreach (ITaskPart part in nodes)
			{
				sb.Append(string.Format(PartsListItemFormat, part.Name, part.ID));
			}

			return sb.ToString();
		}

		protected virtual string GetNodeList(IList<IHierarchyPartNode> nodes)
		{
			Precondition.ArgumentNotNull(nodes, "nodes");

			StringBuilder sb = new StringBuilder();

			foreach (IHierarchyPartNode node in nodes)
			{
				sb.Append(string.Format(PartsListItemFormat, node.Name, node.ID));
			}

			return sb.ToString();
		}
	}
}
