/*
 * Hands out offset wrappers that share one raw visualization time, and swaps that raw time among
 * three kinds as conditions change. EnsureCorrectVisualizationTimeType runs on each Acquire,
 * Release and player state change. It picks an animation time when the current player needs one,
 * otherwise a continuous stopwatch time while any wrapper is acquired, and otherwise the
 * zero-elapsed updating display time. A swap disposes the old raw time and rebinds every acquired
 * wrapper, which restarts each wrapper's elapsed value at zero. The player is tracked from
 * configuration loaded and closing events.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Flows.Common.N3DServices;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Framework.Utility;
using Action = RallaLia.Extensibility.Action;

namespace RallaLia.PKM.Flows.Common.Visualization.Time
{
  internal sealed class VisualizationTimeSource : IDisposable
  {
    public VisualizationTimeSource(EventHub eventHub, AsyncInvalidator asyncInvalidator, Predicate<IRenderCanvas> willInvalidate, Action invalidate, SmartInvalidator smartInvalidator)
    {
      Precondition.ArgumentNotNull(eventHub, "eventHub");
      Precondition.ArgumentNotNull(asyncInvalidator, "asyncInvalidator");
      Precondition.ArgumentNotNull(invalidate, "invalidate");
      Precondition.ArgumentNotNull(willInvalidate, "willInvalidate");
      Precondition.ArgumentNotNull(smartInvalidator, "smartInvalidator");

      m_EventHub = eventHub;
      m_AsyncInvalidator = asyncInvalidator;
      m_WillInvalidate = willInvalidate;
      m_Invalidate = invalidate;
      m_SmartInvalidator = smartInvalidator;

      // The default kind is stored directly in the field, bypassing the setter, because there is
      // no earlier time to dispose and no wrapper to rebind.
      m_RawVisualizationTime = new UpdatingDisplayVisualizationTime(eventHub, m_AsyncInvalidator, willInvalidate, invalidate, smartInvalidator);
      m_EventHubSubscriptions.Subscribe(eventHub, new ConfigurationLoaded.Delegate(HandleConfigurationLoaded),
        new ConfigurationClosing.Delegate(HandleConfigurationClosing), new PlayerStateChanged.Delegate(HandlePlayerStateChanged));
    }

    public IVisualizationTime Acquire()
    {
      // The wrapper is bound to the current raw time and added before the type check. On a first
      // acquisition with no animation needed, the raw time becomes continuous and this new wrapper
      // is rebound with its offset reset.
      OffsetVisualizationTime result = new OffsetVisualizationTime(RawVisualizationTime);
      m_AcquiredVisualizationTimes.Add(result);

      EnsureCorrectVisualizationTimeType();

      return result;
    }

    public void Release(IVisualizationTime visualizationTime)
    {
      Precondition.ArgumentNotNull(visualizationTime, "visualizationTime");

      // Only wrappers made by Acquire are accepted; other IVisualizationTime implementations fail
      // the precondition.
      OffsetVisualizationTime offsetVisualizationTime = visualizationTime as OffsetVisualizationTime;
      Precondition.ObjectNotNull(offsetVisualizationTime, "visualizationTime must be of type OffsetVisualizationTime.");

      m_AcquiredVisualizationTimes.Remove(offsetVisualizationTime);

      // Releasing the last wrapper while no animation is needed switches back to the updating
      // display time, which disposes the continuous time and ends its invalidation cycle.
      EnsureCorrectVisualizationTimeType();
    }

    public void Dispose()
    {
      // These checks hold only if every wrapper was released and no animation time was in use at
      // the last type check.
      Precondition.Check(RawVisualizationTime is UpdatingDisplayVisualizationTime, "The Raw Visualization Time object should be of the expected type before Dispose occurs. The lifecycle of this VisualizationTimeSource has violated expectations.");
      Precondition.Check(m_AcquiredVisualizationTimes.Count == 0, "The acquired visualization time list should be empty before Dispose occurs. The lifecycle of this VisualizationTimeSource has violated expectations.");

      m_EventHubSubscriptions.UnsubscribeAll();
    }

    private void HandleConfigurationLoaded(object sender, ConfigurationLoaded.Arguments arguments)
    {
      // Only the player is stored here; its effect applies at the next Acquire, Release or
      // PlayerStateChanged.
      m_AnimationPlayer = arguments.ValueObject.Configuration.AnimationManager.Player;
    }

    private void HandleConfigurationClosing(object sender, ConfigurationClosing.Arguments arguments)
    {
      m_AnimationPlayer = null;
    }

    private void HandlePlayerStateChanged(object sender, PlayerStateChanged.Arguments arguments)
    {
      EnsureCorrectVisualizationTimeType();
    }

    /// <summary>
    /// Needs are checked in priority order. For example, two acquired wrappers with a player that
    /// needs no animation give the continuous time. If the player's state later calls for
    /// animation, the animation time replaces it, and with no wrappers and no animation the default
    /// returns.
    /// </summary>
    private void EnsureCorrectVisualizationTimeType()
    {
      bool needsAnimationTime = AnimationVisualizationTime.IsNeededGiven(m_AnimationPlayer);
      if (needsAnimationTime)
      {
        // These "already" checks matter because each assignment through the setter disposes the
        // current time and resets every wrapper's offset, even for a time of the same kind.
        bool isAnimationVisualizationTimeAlready = RawVisualizationTime is AnimationVisualizationTime;
        if (!isAnimationVisualizationTimeAlready)
        {
          RawVisualizationTime = new AnimationVisualizationTime(m_EventHub, m_AnimationPlayer, m_Invalidate);
        }
        return;
      }

      bool needsContinuousUpdatingDisplayTime = ContinuousUpdatingDisplayVisualizationTime.IsNeededGiven(m_AcquiredVisualizationTimes);
      if (needsContinuousUpdatingDisplayTime)
      {
        bool isContinuousUpdatingDisplayVisualizationTimeAlready = RawVisualizationTime is ContinuousUpdatingDisplayVisualizationTime;
        if (!isContinuousUpdatingDisplayVisualizationTimeAlready)
        {
          RawVisualizationTime = new ContinuousUpdatingDisplayVisualizationTime(m_EventHub, m_AsyncInvalidator, m_WillInvalidate, m_Invalidate, m_SmartInvalidator);
        }
        return;
      }

      // defaulting to updating display time
      bool isUpdatingDisplayVisualizationTimeAlready = RawVisualizationTime is UpdatingDisplayVisualizationTime;
      if (!isUpdatingDisplayVisualizationTimeAlready)
      {
        RawVisualizationTime = new UpdatingDisplayVisualizationTime(m_EventHub, m_AsyncInvalidator, m_WillInvalidate, m_Invalidate, m_SmartInvalidator);
      }
    }

    /// <summary>
    /// The setter disposes the old time before storing the new one, then rebinds the wrappers. A
    /// wrapper never points at a time that this source still holds after the swap.
    /// </summary>
    private IVisualizationTime RawVisualizationTime
    {
      get
      {
        return m_RawVisualizationTime;
      }
      set
      {
        if (m_RawVisualizationTime != null)
        {
          m_RawVisualizationTime.Dispose();
        }
        
        m_RawVisualizationTime = value;
        
        RecreateVisualizationTimes();
      }
    }

    /// <summary>
    /// The existing wrappers are kept, so callers' references stay valid, and each one moves to the
    /// new raw time with a fresh offset.
    /// </summary>
    private void RecreateVisualizationTimes()
    {
      foreach (OffsetVisualizationTime offsetVisualizationTime in m_AcquiredVisualizationTimes)
      {
        offsetVisualizationTime.ChangeRawVisualizationTime(RawVisualizationTime);
      }
    }

    private readonly EventHub m_EventHub;
    private readonly AsyncInvalidator m_AsyncInvalidator;
    private readonly Predicate<IRenderCanvas> m_WillInvalidate;
    private readonly Action m_Invalidate;
    private readonly SmartInvalidator m_SmartInvalidator;
    private readonly EventHubSubscriptions m_EventHubSubscriptions = new EventHubSubscriptions();
    private IPlayer m_AnimationPlayer;
    private readonly List<OffsetVisualizationTime> m_AcquiredVisualizationTimes = new List<OffsetVisualizationTime>();
    private IVisualizationTime m_RawVisualizationTime;
  }
}
