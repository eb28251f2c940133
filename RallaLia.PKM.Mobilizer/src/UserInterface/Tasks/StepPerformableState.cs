using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Mobilizer.Tasks;
using RallaLia.Viewer.Extensibility;

namespace RallaLia.PKM.Mobilizer.UserInterface.Tasks
{
	/// <summary>
	/// Manages the state required to perform a part of a task.
	/// </summary>
	internal class StepPerformableState : RallaLia.Extensibility.Plugin.Tasks.IStepPerformableState, IDisposable
	{
		/// <summary>
		/// These are owned by this instance. Dispose releases the workspace key frame and every
		/// parts-bin data object.
		/// </summary>
		readonly IKeyFrame m_WorkspaceState;
		readonly ICollection<ITaskPartsBinData> m_PartsBinState;
		readonly IEnumerable<string> m_LockedAssemblies;

		/// <summary>
		/// The workspace state required to perform a part of a task.
		/// </summary>
		public IKeyFrame WorkspaceState => this.m_WorkspaceState;

		/// <summary>
		/// The task parts bin state required to perform a part of a task.
		/// </summary>
		public ICollection<ITaskPartsBinData> PartsBinState => this.m_PartsBinState;

		public IEnumerable<string> LockedAssemblies => this.m_LockedAssemblies;

		public StepPerformableState(IKeyFrame workspaceState,
									ICollection<ITaskPartsBinData> partsBinState,
									IEnumerable<string> lockedAssemblies)
		{
			// All three are required here so that Restore and Dispose can use the fields without
			// null checks.
			Precondition.ArgumentNotNull(workspaceState, "workspaceState");
			Precondition.ArgumentNotNull(partsBinState, "partsBinState");
			Precondition.ArgumentNotNull(lockedAssemblies, "lockedAssemblies");

			this.m_WorkspaceState = workspaceState;
			this.m_PartsBinState = partsBinState;
			this.m_LockedAssemblies = lockedAssemblies;
		}

		public void Dispose()
		{
			// The parts-bin collection is the one passed to the constructor. Clearing it also
			// empties it for any other holder of that collection.
			this.m_WorkspaceState.Dispose();
			
			// delete data objects
			foreach (ITaskPartsBinData data in this.PartsBinState)
				data.Dispose();

			this.PartsBinState.Clear();
		}

		public void Restore(IKnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull(context, "context");

			// A host that is not an IViewerHost gives null here, and the invariant check then
			// fails.
			IViewerHost host = context.Host as IViewerHost;
			Invariant.ObjectNotNull(host, "host");
			Invariant.ObjectNotNull(host.PartsBin, "partsBin");
			Invariant.ObjectNotNull(host.PartsBin.PartBins, "partsBin.PartBins");

			// The saved states are applied to whichever part bins the host holds at the time of
			// the call.
			TaskUtilities.RestoreRequiredStates(context, this.m_WorkspaceState, this.m_PartsBinState, host.PartsBin.PartBins.Values, this.m_LockedAssemblies);
		}
	}
}
