/*
 * Keeps one FlowVisualizationController per flow of the loaded configuration, keyed by flow id,
 * but only while the visualizer is both enabled and has a configuration. Show subscribes to the
 * flow manager's create and delete events and builds a controller for each existing flow. Hide
 * unsubscribes and disposes every controller, and m_Shown makes each of these run only once per
 * transition. Configuration load and close go through the event hub. The time source calls back
 * into WillInvalidate and Invalidate, and Invalidate turns the smart invalidator's collected
 * region into an InvalidateRegion event on the hub.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Flows.Common.N3DServices;
using RallaLia.PKM.Flows.Common.Visualization.Time;
using RallaLia.PKM.Flows.Common.Visualization.WorkspaceObjectBuilders;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Utility;

namespace RallaLia.PKM.Flows.Common.Visualization
{
    /// <summary>
    /// Draws the flows of the loaded configuration into its workspace: one controller per flow,
    /// sharing pools of vertex handles, edge lines and indicators, one camera zoom and one time
    /// source. Changed objects are redrawn through the smart invalidator as part of the primary
    /// canvas's next update. While disabled or with no configuration loaded nothing is drawn.
    /// </summary>
    internal sealed class FlowVisualizer : IFlowVisualizer
    {
        /// <summary>
        /// The grey level used for all three colour channels of the vertex handle sphere.
        /// </summary>
        private const int VertexHandleShade = 230;

        private readonly EventHub m_EventHub;
        private readonly SmartInvalidator m_SmartInvalidator = new SmartInvalidator();
        private readonly CameraZoom m_CameraZoom;
        private readonly VisualizationTimeSource m_VisualizationTimeSource;
        private readonly EventHubSubscriptions m_EventHubSubscriptions = new EventHubSubscriptions();
        private readonly Dictionary<Guid, FlowVisualizationController> m_Controllers = new Dictionary<Guid, FlowVisualizationController>();

        private bool m_Enabled = true;
        /// <summary>
        /// True while the flow-manager handlers are attached and the controllers exist. Show and
        /// Hide test it, so they subscribe and unsubscribe once each.
        /// </summary>
        private bool m_Shown;
        private IKnowledgeObjectConfiguration m_Configuration;
        private I3DFactory m_Factory;
        /// <summary>
        /// Created for each loaded configuration; the three pools are null while none is loaded.
        /// </summary>
        private WorkspaceObjectPool m_VertexHandlePool;
        private WorkspaceObjectPool m_EdgeLinePool;
        private WorkspaceObjectPool m_IndicatorPool;

        public FlowVisualizer(EventHub eventHub, AsyncInvalidator asyncInvalidator)
        {
            Precondition.ArgumentNotNull(eventHub, "eventHub");
            Precondition.ArgumentNotNull(asyncInvalidator, "asyncInvalidator");

            m_EventHub = eventHub;
            // Both subscribe to the configuration events before this object does, so they know
            // the new configuration when the flow controllers are made.
            m_CameraZoom = new CameraZoom(eventHub);
            // Gets WillInvalidate and Invalidate as callbacks. It also gets m_SmartInvalidator,
            // the same invalidator that the pools' builders are wrapped with.
            m_VisualizationTimeSource = new VisualizationTimeSource(eventHub, asyncInvalidator, WillInvalidate, Invalidate, m_SmartInvalidator);
            m_EventHubSubscriptions.Subscribe(eventHub, new Delegate[]
            {
                new ConfigurationLoaded.Delegate(HandleConfigurationLoaded),
                new ConfigurationClosing.Delegate(HandleConfigurationClosing)
            });
        }

        public bool Enabled
        {
            set
            {
                // Setting the same value does nothing. Enabling shows the flows if a configuration
                // is loaded, and disabling disposes every controller.
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (value) Show(); else Hide();
            }
        }

        public bool TryGetFlowVertex(IVPixelCube visualizedVertexHandleVpc, out IFlowVertex flowVertex)
        {
            Precondition.ArgumentNotNull(visualizedVertexHandleVpc, "visualizedVertexHandleVpc");
            // Asks each controller in turn and returns the first one that recognises the cube; if
            // none does, flowVertex is null.
            foreach (FlowVisualizationController controller in m_Controllers.Values)
            {
                if (controller.TryGetFlowVertex(visualizedVertexHandleVpc, out flowVertex))
                {
                    return true;
                }
            }
            flowVertex = null;
            return false;
        }

        public IEnumerable<IWorkspaceObject> GetNonInteractiveWorkspaceObjects()
        {
            // This is a lazy iterator, so it walks a copy of the controllers. A flow created or
            // deleted while the caller is still enumerating would otherwise change the dictionary
            // mid-loop and throw.
            foreach (FlowVisualizationController controller in new List<FlowVisualizationController>(m_Controllers.Values))
            {
                foreach (IWorkspaceObject workspaceObject in controller.GetNonInteractiveWorkspaceObjects())
                {
                    yield return workspaceObject;
                }
            }
        }

        public void Dispose()
        {
            // Unsubscribing from the hub first keeps configuration events from reshowing flows
            // during teardown. Hide must run while m_Configuration is still set, because it reads
            // the flow manager from it.
            m_EventHubSubscriptions.UnsubscribeAll();
            Hide();
            m_Configuration = null;
            m_VisualizationTimeSource.Dispose();
            m_CameraZoom.Dispose();
        }

        #region Event handling

        private void HandleConfigurationLoaded(object sender, ConfigurationLoaded.Arguments arguments)
        {
            Precondition.ArgumentNotNull(arguments, "arguments");
            IKnowledgeObjectConfiguration configuration = arguments.ValueObject.Configuration;
            Precondition.ObjectNotNull(configuration, "configuration");

            // Hide runs before m_Configuration is replaced, so it unsubscribes from the old flow
            // manager and disposes the controllers built on the old pools.
            Hide();
            m_Configuration = configuration;
            // The pools belong to the configuration's workspace, so each configuration gets its
            // own.
            m_Factory = configuration.ParentContext.N3DFactory;
            IWorkspace workspace = configuration.Workspace;
            m_VertexHandlePool = CreatePool(workspace, new SphereBuilder(VertexVisualizationController.HandleRadius, VertexHandleShade, VertexHandleShade, VertexHandleShade));
            m_EdgeLinePool = CreatePool(workspace, new UnitLineBuilder());
            m_IndicatorPool = CreatePool(workspace, new ArrowBuilder(IndicatorEdge.ArrowShaftRadius, IndicatorEdge.ArrowShaftLength,
                IndicatorEdge.ArrowConeRadius, IndicatorEdge.ArrowConeLength, 255, 255, 255));
            // Does nothing while disabled; the flows appear later when Enabled is set to true.
            Show();
        }

        private void HandleConfigurationClosing(object sender, ConfigurationClosing.Arguments arguments)
        {
            // Hide runs first for the same reason as on load: it needs the configuration that is
            // being cleared.
            Hide();
            m_Configuration = null;
            m_Factory = null;
            m_VertexHandlePool = m_EdgeLinePool = m_IndicatorPool = null;
        }

        private void HandleFlowCreated(object sender, EventArgs<IFlow> e)
        {
            // Reached only while shown, because Show attaches this handler and Hide detaches it.
            AddController(e.Value);
        }

        private void HandleFlowDeleted(object sender, EventArgs<Guid> e)
        {
            RemoveController(e.Value);
        }

        #endregion

        private WorkspaceObjectPool CreatePool(IWorkspace workspace, IWorkspaceObjectBuilder builder)
        {
            // Wraps the shape builder in InstancedVSpaceBuilder and then in
            // SmartInvalidatingWorkspaceObjectBuilder with the shared invalidator. m_Factory must
            // already be set, which is why HandleConfigurationLoaded assigns it before creating
            // the pools.
            return new WorkspaceObjectPool(workspace,
                new SmartInvalidatingWorkspaceObjectBuilder(m_SmartInvalidator, new InstancedVSpaceBuilder(builder)),
                m_Factory);
        }

        private void Show()
        {
            // Needs all three conditions. For example, Enabled set to true with no configuration
            // loaded returns here, and HandleConfigurationLoaded shows the flows later.
            if (!m_Enabled || m_Configuration == null || m_Shown) return;
            m_Shown = true;
            IFlowManager flowManager = m_Configuration.FlowManager;
            flowManager.FlowCreated += HandleFlowCreated;
            flowManager.FlowDeleted += HandleFlowDeleted;
            foreach (IFlow flow in flowManager.Flows)
            {
                AddController(flow);
            }
        }

        private void Hide()
        {
            if (!m_Shown) return;
            m_Shown = false;
            IFlowManager flowManager = m_Configuration.FlowManager;
            flowManager.FlowCreated -= HandleFlowCreated;
            flowManager.FlowDeleted -= HandleFlowDeleted;
            // Iterates a copy of the keys because RemoveController removes entries from the
            // dictionary.
            foreach (Guid id in new List<Guid>(m_Controllers.Keys))
            {
                RemoveController(id);
            }
        }

        private void AddController(IFlow flow)
        {
            // Dictionary.Add throws ArgumentException if a controller for this flow id already
            // exists.
            m_Controllers.Add(flow.Id, new FlowVisualizationController(m_Factory, flow, m_VertexHandlePool, m_EdgeLinePool,
                m_IndicatorPool, m_VisualizationTimeSource, m_CameraZoom));
        }

        private void RemoveController(Guid flowId)
        {
            FlowVisualizationController controller;
            // An id with no controller is ignored.
            if (m_Controllers.TryGetValue(flowId, out controller))
            {
                m_Controllers.Remove(flowId);
                controller.Dispose();
            }
        }

        /// <summary>
        /// Only the updates of the loaded configuration's primary canvas carry the flows.
        /// </summary>
        private bool WillInvalidate(IRenderCanvas renderCanvas)
        {
            // Returns false for any other canvas, and also while disabled or with no configuration
            // loaded.
            return m_Enabled && m_Configuration != null
                && ReferenceEquals(renderCanvas, m_Configuration.ParentContext.PrimaryCanvas);
        }

        /// <summary>
        /// Adds the screen area of the flow objects changed since the last call to the region
        /// being redrawn.
        /// </summary>
        private void Invalidate()
        {
            if (m_Configuration == null) return;
            // The canvas must be a WinForms Control, because its ClientSize bounds the region.
            var canvas = m_Configuration.ParentContext.PrimaryCanvas as Control;
            if (canvas == null) return;
            Rectangle region = m_SmartInvalidator.TakeInvalidationRegion(m_Configuration.Workspace, canvas.ClientSize);
            // An empty region, meaning nothing changed since the last call, raises no event.
            if (region.Width <= 0 || region.Height <= 0) return;
            // Converts the System.Drawing rectangle into the factory's IRect2D, which
            // InvalidateRegion.Arguments takes.
            IRect2D rect = m_Factory.PrimitivesFactory.CreateRect2D(region.X, region.Y, region.Width, region.Height);
            m_EventHub.Events[typeof(InvalidateRegion)].Invoke(this, new InvalidateRegion.Arguments(rect));
        }
    }
}
