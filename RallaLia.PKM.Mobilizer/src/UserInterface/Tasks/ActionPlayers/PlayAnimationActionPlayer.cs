/*
 * Plays a PlayAnimationAction by making its animation the animation manager's current key frame
 * dictionary and running the manager's player from time zero. The action completes when the player
 * reports the Stopped state. A missing or empty animation completes at once. With ShowAnimations
 * false, the last key frame is shown and the action completes without playing. m_Player and
 * m_ActionInProgress are set only while playback is awaited.
 */
using System;

using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;

namespace RallaLia.PKM.Mobilizer.UserInterface.Tasks.ActionPlayers
{
	/// <summary>
	/// Plays the animation a task action names. With ShowAnimations off, the animation's last
	/// key frame is shown at once instead.
	/// </summary>
	public class PlayAnimationActionPlayer : PluginBase, ITaskActionPlayer
	{
		public event TaskActionEventHandler ActionCompleted;

		public event TaskActionEventHandler BlockingOperationCompleted;

		private IHost m_Host;
		/// <summary>
		/// The action whose playback is awaited; GetCurrentState wraps it so that ResumeAction can
		/// start it again.
		/// </summary>
		private ITaskAction m_ActionInProgress;
		private IPlayer m_Player;
		private bool m_ShowAnimations = true;

		public string ActionType
		{
			get { return "Play animation"; }
		}

		/// <summary>
		/// Whether the animations are played; when false the end state is shown directly.
		/// </summary>
		public bool ShowAnimations
		{
			get { return m_ShowAnimations; }
			set { m_ShowAnimations = value; }
		}

		public override void Initialize(IHost host)
		{
			Precondition.ArgumentNotNull(host, "host");
			m_Host = host;
		}

		public void PerformAction(ITaskAction action)
		{
			PerformAction(action, null);
		}

		public void PerformAction(ITaskAction action, RallaLia.Extensibility.Plugin.Tasks.IStepPerformableState stepPerformableState)
		{
			Precondition.ArgumentNotNull(action, "action");
			// The action must carry this player's ActionType and also be a PlayAnimationAction.
			Precondition.Check(action.ActionType == ActionType && action is PlayAnimationAction, "Invalid action");
			Precondition.ObjectNotNull(m_Host, "m_Host");

			if (stepPerformableState != null)
			{
				stepPerformableState.Restore(m_Host.Context);
			}

			IAnimationManager manager = m_Host.Context.ActiveConfiguration.AnimationManager;
			IKeyFrameDictionary animation = GetAnimation(manager, ((PlayAnimationAction)action).AnimationID);
			if (animation != null)
			{
				manager.CurrentKeyFrameDictionary = animation;
				manager.Player.Engine.LoadCurrentAnimationKeyFrames();
			}
			// An unknown ID or an animation with no key frames completes the action immediately,
			// so nothing waits on playback.
			if (animation == null || animation.Count == 0)
			{
				Complete(action);
				return;
			}

			if (!m_ShowAnimations)
			{
				// Jumps to the last key frame; with 5 key frames this shows index 4.
				manager.Player.ShowKeyFrame(animation.Count - 1);
				Complete(action);
				return;
			}

			m_ActionInProgress = action;
			m_Player = manager.Player;
			// The handler is subscribed before Play so that the Stopped state at the end of
			// playback is observed.
			m_Player.StateChanged += OnPlayerStateChanged;
			m_Player.CurrentTime = TimeSpan.Zero;
			m_Player.Play();
		}

		/// <summary>
		/// The last key frame of the animation the action plays.
		/// </summary>
		public IKeyFrame GetFinalState(ITaskAction action)
		{
			Precondition.ArgumentNotNull(action, "action");
			PlayAnimationAction playAction = action as PlayAnimationAction;
			if (playAction == null || m_Host == null)
			{
				return null;
			}
			IKeyFrameDictionary animation = GetAnimation(m_Host.Context.ActiveConfiguration.AnimationManager, playAction.AnimationID);
			// Returns null for an empty or missing animation; otherwise it returns the same last
			// frame the ShowAnimations shortcut displays.
			return (animation == null || animation.Count == 0) ? null : animation[animation.Count - 1];
		}

		public void Stop()
		{
			if (m_Player != null)
			{
				// Unsubscribing before m_Player.Stop keeps the resulting state change from being
				// treated as a normal completion that raises ActionCompleted.
				m_Player.StateChanged -= OnPlayerStateChanged;
				m_Player.Stop();
				m_Player = null;
			}
			m_ActionInProgress = null;
		}

		public ITaskActionPlayerState GetCurrentState()
		{
			return m_ActionInProgress == null ? null : new RallaLia.PKM.Mobilizer.Tasks.SimpleTaskActionPlayerState(m_ActionInProgress);
		}

		public void ResumeAction(ITaskActionPlayerState playerState)
		{
			Precondition.ArgumentNotNull(playerState, "playerState");
			// Starts the action again from time zero, without any step performable state.
			PerformAction(playerState.Action);
		}

		public void Dispose()
		{
			Stop();
			m_Host = null;
		}

		private static IKeyFrameDictionary GetAnimation(IAnimationManager manager, string animationID)
		{
			if (manager == null || animationID == null)
			{
				return null;
			}
			// Linear search by ID where the first match wins; a null manager or ID gives null.
			foreach (IKeyFrameDictionary animation in manager.KeyFrameDictionaries.Values)
			{
				if (animation.ID == animationID)
				{
					return animation;
				}
			}
			return null;
		}

		private void OnPlayerStateChanged(object sender, EventArgs e)
		{
			if (m_Player != null && m_Player.CurrentState == PlayerState.Stopped)
			{
				// The fields are cleared before Complete, so handlers that start another animation
				// find this player free.
				ITaskAction action = m_ActionInProgress;
				m_Player.StateChanged -= OnPlayerStateChanged;
				m_Player = null;
				m_ActionInProgress = null;
				Complete(action);
			}
		}

		private void Complete(ITaskAction action)
		{
			// BlockingOperationCompleted is raised before ActionCompleted on every completion
			// path.
			if (BlockingOperationCompleted != null)
			{
				BlockingOperationCompleted(this, action);
			}
			if (ActionCompleted != null)
			{
				ActionCompleted(this, action);
			}
		}
	}
}
