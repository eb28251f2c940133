/*
 * Exposes the camera zoom factor and an event that signals its change.
 */
using RallaLia.Extensibility.Events;
using System;

namespace RallaLia.PKM.Flows.Common.Visualization
{
    internal interface ICameraZoom
    {
        double Zoom { get; }
        event EventHandler<EventArgs<double>> CameraZoomChanged;
    }
}
