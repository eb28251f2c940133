/*
 * Provides a visualization time that counts real time with a stopwatch started at construction and
 * keeps the display redrawing. Each UpdatingDisplay event whose canvas passes the willInvalidate
 * predicate raises ElapsedChanged with the current elapsed time, invalidates, and pends another
 * asynchronous invalidation request, so one update leads to the next. The constructor pends the
 * first request to start this cycle, and pending invalidations reported by the smart invalidator
 * also pend a request. Dispose detaches from both sources.
 */
using System;
using RallaLia.Extensibility;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Flows.Common.N3DServices;
using RallaLia.PKM.Flows.Core.Utilities;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Utility;
using Action = RallaLia.Extensibility.Action;

namespace RallaLia.PKM.Flows.Common.Visualization.Time
{
  internal sealed class ContinuousUpdatingDisplayVisualizationTime : IVisualizationTime, IDisposable
  {
    public ContinuousUpdatingDisplayVisualizationTime(EventHub eventHub, AsyncInvalidator asyncInvalidator, Predicate<IRenderCanvas> willInvalidate, Action invalidate, SmartInvalidator smartInvalidator)
    {
      Precondition.ArgumentNotNull(eventHub, "eventHub");
      Precondition.ArgumentNotNull(asyncInvalidator, "asyncInvalidator");
      Precondition.ArgumentNotNull(willInvalidate, "willInvalidate");
      Precondition.ArgumentNotNull(invalidate, "invalidate");
      Precondition.ArgumentNotNull(smartInvalidator, "smartInvalidator");

      m_EventHub = eventHub;
      m_AsyncInvalidator = asyncInvalidator;
      m_WillInvalidate = willInvalidate;
      m_Invalidate = invalidate;
      m_SmartInvalidator = smartInvalidator;
      m_SmartInvalidator.HasPendingInvalidations += HandleSmartInvalidatorHasPendingInvalidations;

      m_EventHubSubscriptions.Subscribe(m_EventHub, new UpdatingDisplay.Delegate(HandleUpdatingDisplay));

      m_AsyncInvalidator.PendAnInvalidationRequestIfNoneArePending();
    }

    /// <summary>
    /// Only the count is checked, so any acquired time, even one, makes this time needed, and an
    /// empty collection gives false.
    /// </summary>
    public static bool IsNeededGiven(System.Collections.ICollection acquiredVisualizationTimes)
    {
      bool hasAnyTimers = acquiredVisualizationTimes.Count > 0;
      return hasAnyTimers;
    }

    public TimeSpan Elapsed
    {
      get { return m_Stopwatch.Elapsed; }
    }

    public event EventHandler<EventArgs<TimeSpan>> ElapsedChanged;

    public void Dispose()
    {
      m_SmartInvalidator.HasPendingInvalidations -= HandleSmartInvalidatorHasPendingInvalidations;
      m_EventHubSubscriptions.UnsubscribeAll();
    }

    private void HandleSmartInvalidatorHasPendingInvalidations(object sender, System.EventArgs e)
    {
      m_AsyncInvalidator.PendAnInvalidationRequestIfNoneArePending();
    }

    private void HandleUpdatingDisplay(object sender, UpdatingDisplay.Arguments arguments)
    {
      // A control that is not an IRenderCanvas fails the precondition instead of being skipped.
      IRenderCanvas renderCanvas = arguments.ValueObject.Control as IRenderCanvas;
      Precondition.ObjectNotNull(renderCanvas, "renderCanvas");
      if (!m_WillInvalidate(renderCanvas))
      {
        return;
      }

      // ElapsedChanged is raised before invalidating, so listeners can take the new time before
      // the redraw.
      Event.Raise(this, ElapsedChanged, Elapsed);
      m_Invalidate();
      // Requesting another invalidation after each redraw is what makes the updates continuous
      // while this time is in use.
      m_AsyncInvalidator.PendAnInvalidationRequestIfNoneArePending();
    }

    private readonly EventHubSubscriptions m_EventHubSubscriptions = new EventHubSubscriptions();
    private readonly EventHub m_EventHub;
    /// <summary>
    /// The stopwatch starts when the object is created, so Elapsed counts from construction, not
    /// from the first display update.
    /// </summary>
    private readonly System.Diagnostics.Stopwatch m_Stopwatch = System.Diagnostics.Stopwatch.StartNew();
    private readonly AsyncInvalidator m_AsyncInvalidator;
    private readonly Predicate<IRenderCanvas> m_WillInvalidate;
    private readonly Action m_Invalidate;
    private readonly SmartInvalidator m_SmartInvalidator;
  }
}
