/*
 * Plays a task action that shows a set of callouts, keeps them on screen until the action's
 * conditions are met, then reports completion. PerformAction splits the callouts into
 * acknowledgeable and non-acknowledgeable groups and shows both. The non-acknowledgeable group is
 * hidden when a Windows Forms timer for the action's duration ticks, and the acknowledgeable group
 * is hidden when the callout manager calls back. An ActionInProgress object holds the per-action
 * state, and once both groups are done a 100 ms completion timer raises
 * BlockingOperationCompleted, then ActionCompleted. Initialize must run before playing, since
 * every path uses the host's context.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.Plugins;
using RallaLia.Extensibility.Plugins.Tasks;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks;

namespace RallaLia.PKM.Mobilizer.UserInterface.Tasks.ActionPlayers
{
    /// <summary>
    /// Player for Show callout actions
    /// </summary>
    public class ShowCalloutActionPlayer : PluginBase, ITaskActionPlayer
    {
        public event TaskActionEventHandler ActionCompleted;

        /// <summary>
        /// Raised just before ActionCompleted, with the same action, when an action finishes; Stop
        /// raises neither event.
        /// </summary>
        public event TaskActionEventHandler BlockingOperationCompleted;

        public string ActionType
        {
            // Must equal the ActionType of actions passed to PerformAction, which the precondition
            // checks.
            get { return "Show callouts"; }
        }

        public void PerformAction(ITaskAction action)
        {
            PerformAction(action, null);
        }
        /// <summary>
        /// A non-null state is restored into the host context before processing. Only one action
        /// may run at a time, and processing starts with an empty list of tracked callouts.
        /// </summary>
        public void PerformAction(ITaskAction action, RallaLia.Extensibility.Plugin.Tasks.IStepPerformableState stepPerformableState)
        {
            Precondition.ArgumentNotNull(action, "action");
            Precondition.Check(action.ActionType == ActionType
                               && action is ShowCalloutAction,
                                "Invalid action");
            Precondition.ObjectNotNull(m_Host, "m_Host");

            if (stepPerformableState != null)
            {
                stepPerformableState.Restore(m_Host.Context);
            }

            ProcessCallouts(action as ShowCalloutAction);
        }

        #region IPlugin Members

        public override void Initialize(IHost host)
        {
            Precondition.ArgumentNotNull(host, "host");
            m_Host = host;
            m_Disposed = false;
        }

        #endregion

        #region ITaskActionPlayer Members

        /// <summary>
        /// This player provides no key frame for a final state.
        /// </summary>
        public RallaLia.Extensibility.KnowledgeObject.Animations.IKeyFrame GetFinalState(ITaskAction action)
        {
            return null;
        }

        /// <summary>
        /// Cancels the running action without raising any completion event. It stops both timers,
        /// cancels pending acknowledgement, and hides again the callouts that were hidden before
        /// the action started, which also restores their saved box offsets.
        /// </summary>
        public void Stop()
        {
            if (m_ActionInProgress == null)
            {
                return;
            }

            m_ActionInProgress.StopAndDisconnectNonAcknowledgableCalloutsTimer();
            m_ActionInProgress.StopAndDisconnectActionCompleteTimer();

            m_Host.Context.CalloutManager.CancelCalloutAcknowledgement();

            this.SetCalloutsVisibility(m_VisibleCallouts, false);
            m_VisibleCallouts.Clear();
            m_OldLocations.Clear();

            m_ActionInProgress = null;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// m_Disposed is set first so that any completion reached afterwards returns without
        /// raising events; Stop then clears the running action.
        /// </summary>
        public void Dispose()
        {
            m_Disposed = true;
            Stop();
            m_Host = null;

            if (m_ActionInProgress != null)
            {
                m_ActionInProgress.StopAndDisconnectNonAcknowledgableCalloutsTimer();
                m_ActionInProgress.StopAndDisconnectActionCompleteTimer();
            }

            if (m_OldLocations != null)
            {
                m_OldLocations.Clear();
                m_OldLocations = null;
            }
        }

        #endregion

        #region ITaskActionPlayer implementation

        /// <summary>
        /// Only the action is captured, not which groups are done or how much time remains.
        /// </summary>
        public ITaskActionPlayerState GetCurrentState()
        {
            if (m_ActionInProgress == null)
            {
                return null;
            }

            return new RallaLia.PKM.Mobilizer.Tasks.SimpleTaskActionPlayerState(m_ActionInProgress.Action);
        }


        /// <summary>
        /// Resuming does not show the callouts again. It only starts the 100 ms completion timer,
        /// whose tick finishes the action whatever the two flags say.
        /// </summary>
        public void ResumeAction(ITaskActionPlayerState playerState)
        {
            Precondition.ArgumentNotNull(playerState, "playerState");
            Precondition.Check(m_ActionInProgress == null, "m_ActionInProgress != null");

            m_ActionInProgress = new ActionInProgress(playerState.Action as ShowCalloutAction);

            SetupAndStartActionCompleteTimer();
        }
        #endregion

        #region class ActionInProgress

        /// <summary>
        /// Per-action state: the action, whether each callout group is done, and the two timers
        /// together with the handlers used to unsubscribe them.
        /// </summary>
        private class ActionInProgress
        {
            #region properties

            public ActionInProgress(ShowCalloutAction action)
            {
                Action = action;
                IsNonAcknowledgableCalloutsTimedOut = false;
                IsAcknowledgableCalloutsAcknowledged = false;
            }
            public ShowCalloutAction Action
            {
                get;
                private set;
            }

            /// <summary>
            /// Outside code can only write these flags; they are read only through IsComplete.
            /// </summary>
            public bool IsNonAcknowledgableCalloutsTimedOut
            {
                private get;
                set;
            }
            public bool IsAcknowledgableCalloutsAcknowledged
            {
                private get;
                set;
            }

            public Timer NonAcknowledgableCalloutsTimer
            {
                get;
                private set;
            }
            public Timer ActionCompleteTimer
            {
                get;
                private set;
            }

            #endregion

            #region Methods

            /// <summary>
            /// Each timer may be set up once per action, and the handler is kept so it can later be
            /// removed from Tick.
            /// </summary>
            public void SetupNackTimer(int durationMs, EventHandler handler)
            {
                Precondition.Check(NonAcknowledgableCalloutsTimer == null, "NonAcknowledgableCalloutsTimer != null");
                NonAcknowledgableCalloutsTimer = CreateAndSetupTimer(durationMs, handler);
                m_NonAcknowledgableCalloutsTimerHandler = handler;
            }
            public void SetupActionCompleteTimer(int durationMs, EventHandler handler)
            {
                Precondition.Check(ActionCompleteTimer == null, "ActionCompleteTimer != null");
                ActionCompleteTimer = CreateAndSetupTimer(durationMs, handler);
                m_ActionCompleteTimerHandler = handler;
            }
            /// <summary>
            /// Both groups must be finished. A group with no callouts is marked finished up front
            /// in ProcessCallouts.
            /// </summary>
            public bool IsComplete()
            {
                return IsNonAcknowledgableCalloutsTimedOut && IsAcknowledgableCalloutsAcknowledged;
            }

            public void StopAndDisconnectActionCompleteTimer()
            {
                StopAndDisconnectTimer(ActionCompleteTimer, m_ActionCompleteTimerHandler);
            }
            public void StopAndDisconnectNonAcknowledgableCalloutsTimer()
            {
                StopAndDisconnectTimer(NonAcknowledgableCalloutsTimer, m_NonAcknowledgableCalloutsTimerHandler);
            }

            #endregion

            #region Helpers

            /// <summary>
            /// A null timer is ignored, so stopping a timer that was never set up does nothing.
            /// </summary>
            private void StopAndDisconnectTimer(Timer t, EventHandler handler)
            {
                if (t == null)
                {
                    return;
                }
                t.Stop();
                t.Tick -= handler;
            }

            private Timer CreateAndSetupTimer(int durationMs, EventHandler handler)
            {
                // A Windows Forms Timer ticks on the UI thread. Interval must be at least 1, so a
                // duration of 0 ticks after 1 ms.
                Timer timer = new Timer { Interval = Math.Max(1, durationMs) };
                timer.Tick += handler;
                return timer;
            }

            // Delegates for safe disconnecting
            private EventHandler m_NonAcknowledgableCalloutsTimerHandler;
            private EventHandler m_ActionCompleteTimerHandler;

            #endregion
        }

        #endregion

        #region Whole action processing

        /// <summary>
        /// Both groups are shown before completion is checked. An action with no resolvable
        /// callouts is complete at once and finishes synchronously inside PerformAction, with no
        /// timer. Otherwise only the non-acknowledgeable group gets a timer, and the
        /// acknowledgeable group waits for the manager's callback.
        /// </summary>
        private void ProcessCallouts(ShowCalloutAction action)
        {
            Precondition.ObjectNotNull(action, "action");
            Precondition.Check(m_ActionInProgress == null, "Pre-existing action");
            Precondition.Check(m_VisibleCallouts.Count == 0, "Processing callouts with already visible callouts.");

            BuildVisibleCallouts(action);

            // We handle acknowledgable and non-acknowlegeable CalloutsForProcedures as seperate groups
            IDictionary<ICallout, string> acknowledgableCallouts = GetCallouts(action, true);
            IDictionary<ICallout, string> nonAcknowlegeableCallouts = GetCallouts(action, false);

            m_ActionInProgress = new ActionInProgress(action);

            // Nac callouts fist...
            if (nonAcknowlegeableCallouts.Count > 0)
            {
                SetCalloutsVisibility(nonAcknowlegeableCallouts.Values, true);
            }
            else
            {
                m_ActionInProgress.IsNonAcknowledgableCalloutsTimedOut = true;
            }

            if (acknowledgableCallouts.Count > 0)
            {
                SetCalloutsVisibility(acknowledgableCallouts.Values, true);

                // Get CalloutAssociation manager to hide them
                m_Host.Context.CalloutManager.NotifyCalloutAcknowledgement(
                    acknowledgableCallouts.Keys,
                    CalloutsAcknowledged,
                    null);
            }
            else
            {
                m_ActionInProgress.IsAcknowledgableCalloutsAcknowledged = true;
            }

            if (m_ActionInProgress.IsComplete())
            {
                ActionComplete();
            }
            else
            {
                if (nonAcknowlegeableCallouts.Count > 0)
                {
                    // Duration is cast to int and multiplied by DurationToSecondsFactor, so a
                    // duration of 5 gives a 5000 ms interval.
                    m_ActionInProgress.SetupNackTimer(
                        (int)action.Duration * DurationToSecondsFactor,
                        this.ActionInProgressNackTimerTick);

                    m_ActionInProgress.NonAcknowledgableCalloutsTimer.Start();
                }
            }
        }

        //This method builds a list of the callouts which are hidden 
        //at the time when the player executes. 
        private void BuildVisibleCallouts(ShowCalloutAction action)
        {
            foreach (string calloutId in action.CalloutIDs)
            {
                ICallout callout = m_Host.Context.CalloutManager.GetCallout(calloutId);

                // Callouts that are already shown are left out, so Stop hides only callouts this
                // action made visible.
                if (callout != null && callout.IsVisible == false)
                {
                    m_VisibleCallouts.Add(calloutId);
                }
            }
        }

        #endregion

        #region Timer handling

        /// <summary>
        /// Stops and unsubscribes the completion timer so it does not tick again, then finishes the
        /// action; it returns if no action is running.
        /// </summary>
        private void ActionCompletedTimerTick(object sender, EventArgs e)
        {
            if (m_ActionInProgress == null)
            {
                return;
            }

            m_ActionInProgress.StopAndDisconnectActionCompleteTimer();
            ActionComplete();
        }
        /// <summary>
        /// Ends the display period of the non-acknowledgeable callouts by hiding them and, if
        /// acknowledgement is also done, schedules completion.
        /// </summary>
        private void ActionInProgressNackTimerTick(object sender, EventArgs e)
        {
            if (m_ActionInProgress == null)
            {
                return;
            }

            m_ActionInProgress.StopAndDisconnectNonAcknowledgableCalloutsTimer();

            // The group is rebuilt through the callout manager rather than stored.
            IDictionary<ICallout, string> callouts = GetCallouts(m_ActionInProgress.Action, false);
            SetCalloutsVisibility(callouts.Values, false);
            m_ActionInProgress.IsNonAcknowledgableCalloutsTimedOut = true;

            if (m_ActionInProgress.IsComplete())
            {
                SetupAndStartActionCompleteTimer();
            }
        }

        #endregion

        #region Handle acknowledgable CalloutsForProcedures

        /// <summary>
        /// Callback passed to NotifyCalloutAcknowledgement, which ignores its argument. It hides
        /// the acknowledgeable group and schedules completion if the timed group has already
        /// finished.
        /// </summary>
        private void CalloutsAcknowledged(object unused)
        {
            IDictionary<ICallout, string> calloutsFromAcknowledgableCalloutManager
                = GetCallouts(m_ActionInProgress.Action, true);

            this.SetCalloutsVisibility(calloutsFromAcknowledgableCalloutManager.Values, false);

            m_ActionInProgress.IsAcknowledgableCalloutsAcknowledged = true;

            if (m_ActionInProgress.IsComplete())
            {
                SetupAndStartActionCompleteTimer();
            }
        }

        #endregion

        #region Action finish

        /// <summary>
        /// Completion is deferred by ActionCompleteDelayMs on the UI timer instead of finishing
        /// inside the tick or callback that detected it.
        /// </summary>
        private void SetupAndStartActionCompleteTimer()
        {
            m_ActionInProgress.SetupActionCompleteTimer(ActionCompleteDelayMs, this.ActionCompletedTimerTick);
            m_ActionInProgress.ActionCompleteTimer.Start();
        }
        /// <summary>
        /// Clears the running action and the tracked list before raising events, so a handler can
        /// start another action through PerformAction without failing its preconditions.
        /// </summary>
        private void ActionComplete()
        {
            if (m_Disposed)
            {
                return;
            }
            Precondition.ObjectNotNull(m_ActionInProgress, "m_ActionInProgress");

            ITaskAction action = m_ActionInProgress.Action;

            m_ActionInProgress = null;

            m_VisibleCallouts.Clear();

            if (BlockingOperationCompleted != null)
            {
                BlockingOperationCompleted(this, action);
            }
            if (ActionCompleted != null)
            {
                ActionCompleted(this, action);
            }

        }



        /// <summary>
        /// Shared by Procedure linger and acknowledgement
        /// </summary>
        private void SetCalloutsVisibility(IEnumerable<string> calloutIDs, bool isVisible)
        {
            // Does nothing when there is no host, context or active configuration; IDs that the
            // callout manager cannot resolve are skipped.
            if (m_Host != null
                && m_Host.Context != null
                && m_Host.Context.ActiveConfiguration != null)
            {
                foreach (string id in calloutIDs)
                {
                    ICallout callout = m_Host.Context.CalloutManager.GetCallout(id);
                    if (callout != null)
                    {
                        SetCalloutVisibility(callout, isVisible);
                    }
                }
            }
        }
        private void SetCalloutVisibility(ICallout callout, bool isVisible)
        {
            Precondition.ArgumentNotNull(callout, "callout");

            // A shown callout stays visibility-locked until this method hides it, and hiding
            // unlocks it before clearing IsVisible.
            if (isVisible == false)
            {
                callout.IsVisibilityLocked = false;
            }

            // Has to be before callout IsVisible is set or will flip-flop arround extra saveState stuff if the
            // callout is other than the top one...
            if (isVisible)
            {
                // The offset is saved before EnsureVisible can move the box, and hiding restores
                // it and forgets it. Showing the same callout twice overwrites the saved offset
                // with the current one.
                m_OldLocations[callout] = callout.CalloutBoxCentreOffset;
                callout.CalloutBox.EnsureVisible();
            }
            else
            {
                if (m_OldLocations.ContainsKey(callout))
                {
                    callout.CalloutBoxCentreOffset = m_OldLocations[callout];
                    m_OldLocations.Remove(callout);
                }
            }

            callout.IsVisible = isVisible;

            if (isVisible)
            {
                callout.IsVisibilityLocked = true;
            }

        }

        #endregion

        #region Helpers
        /// <summary>
        /// Maps each resolved callout to its ID, keeping only those whose IsAcknowledgeable
        /// matches. If two IDs resolve to equal callouts, Dictionary.Add throws.
        /// </summary>
        private IDictionary<ICallout, string> GetCallouts(ShowCalloutAction action, bool acknowledgeable)
        {
            Precondition.ArgumentNotNull(action, "action");

            IDictionary<ICallout, string> result = new Dictionary<ICallout, string>();
            foreach (string id in action.CalloutIDs)
            {
                ICallout callout = m_Host.Context.CalloutManager.GetCallout(id);
                if (callout != null && callout.IsAcknowledgeable == acknowledgeable)
                {
                    result.Add(callout, id);
                }
            }
            return result;
        }
        #endregion

        #region Datamembers

        /// <summary>
        /// IDs of callouts that were hidden when the action started; Stop hides exactly these.
        /// </summary>
        private readonly List<string> m_VisibleCallouts = new List<string>();

        private ActionInProgress m_ActionInProgress;

        /// <summary>
        /// Box offsets saved when callouts are shown and restored when they are hidden.
        /// </summary>
        private Dictionary<ICallout, Point> m_OldLocations = new Dictionary<ICallout, Point>();

        // Static variables
        static readonly Guid PluginID = new Guid("A9EBB1EE-9B6E-4dbc-BC01-20DE5BD25B61");
        static readonly string PluginName = "Show calloutsPlayer";
        static readonly Version PluginVersion = new Version(1, 0);

        /// <summary>
        /// Multiplies action durations into milliseconds for Timer.Interval.
        /// </summary>
        static readonly int DurationToSecondsFactor = 1000; // Convert to seconds
        /// <summary>
        /// Delay between both groups finishing and the completion events.
        /// </summary>
        static readonly int ActionCompleteDelayMs = 100;

        private IHost m_Host;
        /// <summary>
        /// Set by Dispose and cleared by Initialize; it blocks completion events after disposal.
        /// </summary>
        private bool m_Disposed;
        #endregion


        #region Constructors
        /// <summary>
        /// Fills the identity fields inherited from PluginBase with this player's fixed ID, name
        /// and version.
        /// </summary>
        public ShowCalloutActionPlayer()
        {
            m_ID = PluginID;
            m_Name = PluginName;
            m_Version = PluginVersion;
        }
        #endregion
    }
}
