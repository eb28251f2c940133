/*
 * Wraps a raw visualization time and reports its elapsed time relative to the moment the raw time
 * was attached, forwarding raw ElapsedChanged events with the same offset subtracted.
 * ChangeRawVisualizationTime switches the source and resets the offset, so the reported time
 * restarts at zero after each switch.
 */
using System;
using RallaLia.Extensibility.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Core.Utilities;

namespace RallaLia.PKM.Flows.Common.Visualization.Time
{
  internal sealed class OffsetVisualizationTime : IVisualizationTime, IDisposable
  {
    public OffsetVisualizationTime(IVisualizationTime rawVisualizationTime)
    {
      Precondition.ArgumentNotNull(rawVisualizationTime, "rawVisualizationTime");

      ChangeRawVisualizationTime(rawVisualizationTime);
    }

    public void ChangeRawVisualizationTime(IVisualizationTime rawVisualizationTime)
    {
      Precondition.ArgumentNotNull(rawVisualizationTime, "rawVisualizationTime");

      RawVisualizationTime = rawVisualizationTime;
      // The offset is the raw time's elapsed value at attach. If the raw time reads 5s when
      // attached, a later raw reading of 7.5s is reported as 2.5s.
      m_ElapsedOffset = rawVisualizationTime.Elapsed;
    }

    public TimeSpan Elapsed
    {
      get { return RawVisualizationTime.Elapsed - m_ElapsedOffset; }
    }

    public event EventHandler<EventArgs<TimeSpan>> ElapsedChanged;

    public void Dispose()
    {
      // Assigning null through the property detaches the handler from the raw time.
      RawVisualizationTime = null;
    }

    private IVisualizationTime RawVisualizationTime
    {
      get
      {
        return m_RawVisualizationTime;
      }
      set
      {
        // The handler is detached from the old source first, so events from a replaced raw time no
        // longer arrive here.
        if (m_RawVisualizationTime != null)
        {
          m_RawVisualizationTime.ElapsedChanged -= HandleRawElapsedChanged;
        }

        m_RawVisualizationTime = value;
        
        if (m_RawVisualizationTime != null)
        {
          m_RawVisualizationTime.ElapsedChanged += HandleRawElapsedChanged;
        }
      }
    }

    private void HandleRawElapsedChanged(object sender, EventArgs<TimeSpan> e)
    {
      Event.Raise(this, ElapsedChanged, e.Value - m_ElapsedOffset);
    }

    private IVisualizationTime m_RawVisualizationTime;
    private TimeSpan m_ElapsedOffset;
  }
}
