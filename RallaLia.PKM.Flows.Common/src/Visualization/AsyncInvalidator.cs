/*
 * Merges invalidation requests into single InvalidateRegion events raised on the event hub, fired
 * either by a WinForms timer or when the application goes idle. Callers use
 * PendAnInvalidationRequestIfNoneArePending, and repeated calls before the event fires only set
 * one pending flag. After the first Application.Idle the invalidator switches to idle mode, where
 * the timer only acts as a watchdog: a 1 ms tick rearms it at 83 ms, and if that fires with the
 * request still pending, it falls back to timer mode and invalidates. A request made while the
 * event is being raised restarts the timer once raising ends.
 */
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.N3DServices.Utilities;
using RallaLia.PKM.Events;
using System;
using System.Windows.Forms;

namespace RallaLia.PKM.Flows.Common.Visualization
{
    internal sealed class AsyncInvalidator : IDisposable
    {
        private readonly EventHub m_EventHub;
        /// <summary>
        /// Intervals in milliseconds; the tick handler tells which stage fired by the current
        /// interval, so these three values must stay distinct.
        /// </summary>
        private const int TimerModeTimerInterval = 16;
        private const int IdleModeTimerInterval = 1;
        private const int IdleModeWatchdogTimerInterval = 83;
        private readonly Timer m_Timer;
        /// <summary>
        /// True after an Application.Idle; reset to false when the watchdog fires before the next
        /// Idle.
        /// </summary>
        private bool m_InvalidateOnlyInApplicationIdle;
        private bool m_IsInvalidationPending;
        private bool m_IsInvalidating;
        /// <summary>
        /// Thread that built the invalidator; Idle events on other threads are ignored.
        /// </summary>
        private readonly int m_ThreadId = Environment.CurrentManagedThreadId;

        public AsyncInvalidator(EventHub eventHub)
        {
            Precondition.ArgumentNotNull(eventHub, "eventHub");

            m_EventHub = eventHub;

            m_Timer = new Timer { Interval = TimerModeTimerInterval };
            m_Timer.Tick += HandleTimerTick;

            Application.Idle += HandleApplicationIdle;
        }

        public void PendAnInvalidationRequestIfNoneArePending()
        {
            if (!m_IsInvalidationPending)
            {
                m_IsInvalidationPending = true;
                // Chosen by the current mode so the tick handler can tell which stage it is in,
                // e.g. 1 in idle mode, 16 in timer mode.
                m_Timer.Interval = m_InvalidateOnlyInApplicationIdle ? IdleModeTimerInterval : TimerModeTimerInterval;
                // While the event is being raised, the timer is left stopped; the finally block in
                // InvalidateIfInvalidationPending starts it when raising ends.
                if (!m_IsInvalidating)
                {
                    m_Timer.Start();
                }
            }
        }

        public void Dispose()
        {
            m_Timer.Stop();
            m_Timer.Dispose();
            Application.Idle -= HandleApplicationIdle;
        }

        #region Invalidation

        private void HandleTimerTick(object sender, EventArgs e)
        {
            // The timer is not stopped on this early return, so it ticks again after the same
            // interval and retries.
            if (ApplicationHack.IsExecutingDoEvents) return; // Avoid deep recursion.

            m_Timer.Stop();

            if (!m_InvalidateOnlyInApplicationIdle)
            {
                // In timer mode only the 16 ms interval is expected; any other value means mode
                // and interval disagree, and this throws.
                if (m_Timer.Interval != TimerModeTimerInterval)
                {
                    string message = string.Format("Tick received with idle = {0} and interval = {1}",
                        m_InvalidateOnlyInApplicationIdle, m_Timer.Interval);
                    throw new Exception(message);
                }
                InvalidateIfInvalidationPending();
            }
            else
            {
                switch (m_Timer.Interval)
                {
                    // First idle-mode tick: the timer is rearmed as an 83 ms watchdog, since
                    // Application.Idle stops the timer and invalidates if it arrives first.
                    case IdleModeTimerInterval:
                        m_Timer.Interval = IdleModeWatchdogTimerInterval;
                        m_Timer.Start();
                        break;
                    // Idle did not come within the watchdog interval, so the pending request is
                    // handled now and later requests use 16 ms timer ticks until the next Idle.
                    case IdleModeWatchdogTimerInterval:
                        Invariant.Check(m_IsInvalidationPending, "Watchdog timer fired without pended invalidation.");
                        m_InvalidateOnlyInApplicationIdle = false;
                        InvalidateIfInvalidationPending();
                        break;
                    default:
                        string message = string.Format("Tick received with idle = {0} and interval = {1}",
                            m_InvalidateOnlyInApplicationIdle, m_Timer.Interval);
                        throw new Exception(message);
                }
            }
        }

        #endregion

        #region Event handling

        private void HandleApplicationIdle(object sender, EventArgs e)
        {
            if (Environment.CurrentManagedThreadId != m_ThreadId) return; // Mono raises Idle on every thread's loop.
            // Stopped because any pending request is handled right here.
            m_Timer.Stop();

            // Only the first Idle after timer mode switches the mode; the next pend sets the
            // interval again anyway.
            if (!m_InvalidateOnlyInApplicationIdle)
            {
                m_InvalidateOnlyInApplicationIdle = true;
                m_Timer.Interval = IdleModeTimerInterval;
            }

            InvalidateIfInvalidationPending();
        }

        private void InvalidateIfInvalidationPending()
        {
            // Without a pending request nothing is raised, e.g. an Idle with no request does no
            // work.
            if (!m_IsInvalidationPending) return;

            // Cleared before raising, so a request made by a handler during the event sets the
            // flag again and is not lost.
            m_IsInvalidationPending = false;

            m_IsInvalidating = true;
            try
            {
                m_EventHub.Events[typeof (InvalidateRegion)].Invoke(this, new InvalidateRegion.Arguments(null));
            }
            finally
            {
                m_IsInvalidating = false;

                // Such a request found the timer stopped and did not start it, so it is started
                // here with the interval the pend chose.
                if (m_IsInvalidationPending)
                {
                    m_Timer.Start();
                }
            }
        }

        #endregion
    }
}
