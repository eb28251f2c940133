/*
 * Provides a visualization time whose elapsed value never advances and only drives redraws. On
 * each UpdatingDisplay event whose canvas passes willInvalidate it calls invalidate, and when the
 * smart invalidator reports pending invalidations it pends an asynchronous invalidation request.
 * Unlike the continuous variant, it pends no request from the constructor or after a redraw, so
 * updates happen only when something else asks for them. Dispose detaches both subscriptions.
 */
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
using System;
using Action = RallaLia.Extensibility.Action;

namespace RallaLia.PKM.Flows.Common.Visualization.Time
{
  internal sealed class UpdatingDisplayVisualizationTime : IVisualizationTime, IDisposable
  {
    public UpdatingDisplayVisualizationTime(EventHub eventHub, AsyncInvalidator asyncInvalidator, Predicate<IRenderCanvas> willInvalidate, Action invalidate, SmartInvalidator smartInvalidator)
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
    }

    /// <summary>
    /// An offset wrapper that switches to this time records an offset of zero, so it reports zero
    /// as well.
    /// </summary>
    public TimeSpan Elapsed
    {
      get { return TimeSpan.Zero; }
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
      IRenderCanvas renderCanvas = arguments.ValueObject.Control as IRenderCanvas;
      // A control that is not an IRenderCanvas fails this precondition rather than being ignored.
      Precondition.ObjectNotNull(renderCanvas, "renderCanvas");
      if (!m_WillInvalidate(renderCanvas))
      {
        return;
      }

      // The redraw happens without a follow-up invalidation request and without raising
      // ElapsedChanged, since this time does not advance.
      m_Invalidate();
    }

    private void RaiseElapsedChanged(TimeSpan elapsed)
    {
      Event.Raise(this, ElapsedChanged, elapsed);
    }

    private readonly EventHubSubscriptions m_EventHubSubscriptions = new EventHubSubscriptions();
    private readonly EventHub m_EventHub;
    private readonly AsyncInvalidator m_AsyncInvalidator;
    private readonly Predicate<IRenderCanvas> m_WillInvalidate;
    private readonly Action m_Invalidate;
    private readonly SmartInvalidator m_SmartInvalidator;
  }
}
