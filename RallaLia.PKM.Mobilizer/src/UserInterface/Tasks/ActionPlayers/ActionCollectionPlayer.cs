/*
 * Plays the actions of an ActionCollection in order, each through the player registered for its
 * action type, and reports the collection complete after the last one. Initialize activates the
 * other task action player plugins once and keys them by ActionType. PerformAction resets the
 * position, and PlayNext starts the next playable action and subscribes to its player's
 * ActionCompleted. That handler unsubscribes and calls PlayNext again. A null m_Collection means
 * no collection is playing.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;

namespace RallaLia.PKM.Mobilizer.UserInterface.Tasks.ActionPlayers
{
	/// <summary>
	/// Plays the actions of a collection one after the other, each by the player of its type (found as the
	/// task player finds its own); the collection completes when its last action has.
	/// </summary>
	public class ActionCollectionPlayer : PluginBase, ITaskActionPlayer
	{
		public event TaskActionEventHandler ActionCompleted;

		public event TaskActionEventHandler BlockingOperationCompleted;

		private IHost m_Host;
		private readonly Dictionary<string, ITaskActionPlayer> m_Players = new Dictionary<string, ITaskActionPlayer>();
		private ActionCollection m_Collection;
		/// <summary>
		/// Index of the next action to start; it is advanced before the action runs.
		/// </summary>
		private int m_Next;
		private ITaskActionPlayer m_Current;

		public string ActionType
		{
			get { return ActionCollection.ActionCollectionType; }
		}

		public override void Initialize(IHost host)
		{
			Precondition.ArgumentNotNull(host, "host");
			m_Host = host;
			IPluginLoader loader = host.PluginLoader;
			foreach (Type type in loader.FindPlugins(typeof(ITaskActionPlayer), true))
			{
				// Skipping its own type keeps Initialize from activating another collection
				// player, whose Initialize would do the same again.
				if (type == GetType())
				{
					continue;
				}
				ITaskActionPlayer player = (ITaskActionPlayer)loader.Activate(type);
				// When two players report the same ActionType, the first one found is kept; the
				// other is neither initialized nor stored.
				if (!m_Players.ContainsKey(player.ActionType))
				{
					m_Players.Add(player.ActionType, player);
					player.Initialize(host);
				}
			}
		}

		public void PerformAction(ITaskAction action)
		{
			PerformAction(action, null);
		}

		public void PerformAction(ITaskAction action, RallaLia.Extensibility.Plugin.Tasks.IStepPerformableState stepPerformableState)
		{
			Precondition.ArgumentNotNull(action, "action");
			Precondition.Check(action is ActionCollection, "Invalid action");
			Precondition.ObjectNotNull(m_Host, "m_Host");

			if (stepPerformableState != null)
			{
				stepPerformableState.Restore(m_Host.Context);
			}
			m_Collection = (ActionCollection)action;
			m_Next = 0;
			PlayNext();
		}

		private void PlayNext()
		{
			// The collection is copied on every call so it can be indexed by m_Next.
			List<ITaskAction> actions = new List<ITaskAction>(m_Collection);
			while (m_Next < actions.Count)
			{
				ITaskAction action = actions[m_Next++];
				// Actions whose type has no registered player are passed over silently.
				if (m_Players.TryGetValue(action.ActionType, out m_Current))
				{
					m_Current.ActionCompleted += OnActionCompleted;
					// A player that completes synchronously runs OnActionCompleted inside this
					// call, which re-enters PlayNext.
					m_Current.PerformAction(action);
					return;
				}
			}
			// Reached when no action is left, including for an empty collection; state is cleared
			// before the events fire so handlers may start another collection.
			m_Current = null;
			ITaskAction collection = m_Collection;
			m_Collection = null;
			if (BlockingOperationCompleted != null)
			{
				BlockingOperationCompleted(this, collection);
			}
			if (ActionCompleted != null)
			{
				ActionCompleted(this, collection);
			}
		}

		private void OnActionCompleted(object sender, ITaskAction action)
		{
			((ITaskActionPlayer)sender).ActionCompleted -= OnActionCompleted;
			// A completion that arrives after Stop finds m_Collection null and starts nothing.
			if (m_Collection != null)
			{
				PlayNext();
			}
		}

		public RallaLia.Extensibility.KnowledgeObject.Animations.IKeyFrame GetFinalState(ITaskAction action)
		{
			return null;
		}

		public void Stop()
		{
			if (m_Current != null)
			{
				m_Current.ActionCompleted -= OnActionCompleted;
				m_Current.Stop();
				m_Current = null;
			}
			m_Collection = null;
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
			Stop();
			foreach (ITaskActionPlayer player in m_Players.Values)
			{
				player.Dispose();
			}
			m_Players.Clear();
			m_Host = null;
		}
	}
}
