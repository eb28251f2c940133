/*
 * Shows the message of a MessageBoxAction through the viewer and then reports the action complete.
 * The work is posted with BeginInvoke onto the viewer control's thread. PerformAction therefore
 * returns at once, and both completion events fire later, after DisplayViewerMessage returns.
 */
using System;
using System.Windows.Forms;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;
using RallaLia.Viewer.Extensibility;

namespace RallaLia.PKM.Mobilizer.UserInterface.Tasks.ActionPlayers
{
	/// <summary>
	/// Shows a message box action's message once the click that started the step is over; completes when it is closed.
	/// </summary>
	public class MessageBoxActionPlayer : PluginBase, ITaskActionPlayer
	{
		public event TaskActionEventHandler ActionCompleted;

		public event TaskActionEventHandler BlockingOperationCompleted;

		private IHost m_Host;

		public string ActionType
		{
			get { return MessageBoxAction.MessageBoxActionType; }
		}

		public override void Initialize(IHost host)
		{
			m_Host = host;
		}

		public void PerformAction(ITaskAction action)
		{
			PerformAction(action, null);
		}

		public void PerformAction(ITaskAction action, RallaLia.Extensibility.Plugin.Tasks.IStepPerformableState stepPerformableState)
		{
			// A null action also fails this check. The host must be an IViewerHost whose Viewer is
			// a Control for the cast below to succeed.
			Precondition.Check(action is MessageBoxAction, "Invalid action");
			((Control)((IViewerHost)m_Host).Viewer).BeginInvoke((MethodInvoker)delegate { Show(action); });
		}

		private void Show(ITaskAction action)
		{
			// A null or empty message shows nothing but still completes the action.
			if (!string.IsNullOrEmpty(((MessageBoxAction)action).Message))
			{
				Mobilizer.DisplayViewerMessage(((MessageBoxAction)action).Message);
			}
			if (BlockingOperationCompleted != null)
			{
				BlockingOperationCompleted(this, action);
			}
			if (ActionCompleted != null)
			{
				ActionCompleted(this, action);
			}
		}

		public RallaLia.Extensibility.KnowledgeObject.Animations.IKeyFrame GetFinalState(ITaskAction action)
		{
			return null;
		}

		public void Stop()
		{
		}

		public ITaskActionPlayerState GetCurrentState()
		{
			return null;
		}

		public void ResumeAction(ITaskActionPlayerState playerState)
		{
		}

		public void Dispose()
		{
			m_Host = null;
		}
	}
}
