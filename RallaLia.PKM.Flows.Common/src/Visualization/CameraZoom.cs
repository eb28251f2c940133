/*
 * Tracks the zoom of the primary viewport's active camera as a factor, percent divided by 100, and
 * raises CameraZoomChanged when the value changes. The context comes from ConfigurationLoaded and
 * is cleared on ConfigurationClosing; with no context no primary camera is found, so ZoomChanged
 * events are ignored. On load the current camera zoom is read once, and after that ZoomChanged
 * events from the primary camera keep it up to date.
 */
using System;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Core.Utilities;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Flows.Common.Visualization
{
    internal sealed class CameraZoom : ICameraZoom, IDisposable
    {
        private readonly EventHubSubscriptions m_EventHubSubscriptions = new EventHubSubscriptions();

        private IKnowledgeObjectContext m_Context;

        /// <summary>
        /// Starts at 1.0, that is 100 percent, and keeps its last value after a configuration
        /// closes.
        /// </summary>
        private double m_Zoom = 1.0;

        public CameraZoom(EventHub eventHub)
        {
            Precondition.ArgumentNotNull(eventHub, "eventHub");

            m_EventHubSubscriptions.Subscribe(eventHub, new Delegate[]
            {
                new ZoomChanged.Delegate(HandleZoomChanged),
                new ConfigurationLoaded.Delegate(HandleConfigurationLoaded),
                new ConfigurationClosing.Delegate(HandleConfigurationClosing)
            });
        }

        public double Zoom
        {
            get { return m_Zoom; }
            private set
            {
                // Exact comparison: setting 1.5 twice raises the change event once.
                if (m_Zoom == value) return;

                m_Zoom = value;
                Event.Raise(this, CameraZoomChanged, m_Zoom);
            }
        }

        public event EventHandler<EventArgs<double>> CameraZoomChanged;

        public void Dispose()
        {
            m_EventHubSubscriptions.UnsubscribeAll();
        }

        private void HandleZoomChanged(object sender, ZoomChanged.Arguments arguments)
        {
            // Guarantees the cast below gives a non-null camera.
            Precondition.Argument(sender is RallaLia.Extensibility.KnowledgeObject.Camera.ICamera, "sender must implement ICamera");

            var camera = sender as RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;
            // Events from any camera other than the primary viewport's active camera are dropped;
            // with no context loaded the lookup is null and every event is dropped.
            if (FindPrimaryCamera() != camera) return;

            Zoom = FactorFromPercentage(arguments.ValueObject.NewZoom);
        }

        private RallaLia.Extensibility.KnowledgeObject.Camera.ICamera FindPrimaryCamera()
        {
            // Null when no configuration is loaded or the context has no primary viewport.
            if (m_Context == null || m_Context.PrimaryViewport == null) return null;
            return m_Context.PrimaryViewport.ActiveCamera;
        }

        #region Event handling

        private void HandleConfigurationLoaded(object sender, ConfigurationLoaded.Arguments arguments)
        {
            Precondition.ArgumentNotNull(arguments, "arguments");

            var argumentValues = arguments.ValueObject;
            Precondition.ObjectNotNull(argumentValues, "valueObject");
            var knowledgeObjectConfiguration = argumentValues.Configuration;
            Precondition.ObjectNotNull(knowledgeObjectConfiguration, "configuration");

            m_Context = knowledgeObjectConfiguration.ParentContext;

            var camera = FindPrimaryCamera();
            // Without a camera the previous zoom value stays as it is.
            if (camera != null)
            {
                Zoom = FactorFromPercentage(camera.Zoom);
            }
        }

        private void HandleConfigurationClosing(object sender, ConfigurationClosing.Arguments arguments)
        {
            // Only the context is dropped; Zoom keeps its value and raises nothing.
            m_Context = null;
        }

        #endregion

        private static double FactorFromPercentage(double percentage)
        {
            // For example 250 percent gives a factor of 2.5.
            return (percentage / 100.0);
        }
    }
}
