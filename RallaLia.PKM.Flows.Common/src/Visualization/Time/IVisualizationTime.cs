/*
 * Disposable source of elapsed visualization time, with an event that reports each change.
 */
using RallaLia.Extensibility.Events;
using System;

namespace RallaLia.PKM.Flows.Common.Visualization.Time
{
    internal interface IVisualizationTime : IDisposable
    {
        TimeSpan Elapsed { get; }
        event EventHandler<EventArgs<TimeSpan>> ElapsedChanged;
    }
}
