using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Mobilizer.Tasks
{
	/// <summary>
	/// The state of an action player that only needs to know which action it was performing to
	/// resume it.
	/// </summary>
	internal class SimpleTaskActionPlayerState : ITaskActionPlayerState
	{
		private readonly ITaskAction m_Action;

		public SimpleTaskActionPlayerState(ITaskAction action)
		{
			Precondition.ArgumentNotNull(action, "action");
			m_Action = action;
		}

		public ITaskAction Action
		{
			get { return m_Action; }
		}
	}
}
