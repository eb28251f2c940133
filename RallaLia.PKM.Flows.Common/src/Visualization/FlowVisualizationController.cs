/*
 * Keeps a flow's on-screen representation in step with its two visibility flags: IsPathVisible
 * governs a PathVisualizationController and Visible governs an IndicatorsVisualizationController.
 * The constructor checks every dependency, subscribes to both flag events and builds whichever
 * sub-controller is already wanted. Later flag changes create or dispose the matching
 * sub-controller. The pools, time source and camera zoom are only held here and handed on when a
 * sub-controller is built. Hit-testing of vertex handles and the list of non-interactive objects
 * go to whichever sub-controller currently exists, and Dispose unsubscribes before tearing both
 * down.
 */
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Common.Visualization.Time;
using System;
using System.Collections.Generic;

namespace RallaLia.PKM.Flows.Common.Visualization
{
	internal sealed class FlowVisualizationController : IFlowVertexHandleVisualizer, IHaveNonInteractiveWorkspaceObjects, IDisposable
	{
		public FlowVisualizationController(
			I3DFactory factory,
			IFlow flow,
			WorkspaceObjectPool vertexHandlePool,
			WorkspaceObjectPool edgeLinePool,
			WorkspaceObjectPool indicatorPool,
			VisualizationTimeSource visualizationTimeSource,
			ICameraZoom cameraZoom)
		{
			Precondition.ArgumentNotNull(factory, "factory");
			Precondition.ArgumentNotNull(flow, "flow");
			Precondition.ArgumentNotNull(vertexHandlePool, "vertexHandlePool");
			Precondition.ArgumentNotNull(edgeLinePool, "edgeLinePool");
			Precondition.ArgumentNotNull(indicatorPool, "indicatorPool");
			Precondition.ArgumentNotNull(visualizationTimeSource, "visualizationTimeSource");
			Precondition.ArgumentNotNull(cameraZoom, "cameraZoom");

			m_Factory = factory;
			m_Flow = flow;
			// Both Initialize methods do nothing when the controller already exists, so a flag
			// change that arrives before the checks below cannot create a second one.
			m_Flow.IsPathVisibleChanged += HandleIsPathVisibleChanged;
			m_Flow.VisibleChanged += HandleVisibleChanged;
			m_VertexHandlePool = vertexHandlePool;
			m_EdgeLinePool = edgeLinePool;
			m_IndicatorPool = indicatorPool;
			m_VisualizationTimeSource = visualizationTimeSource;
			m_CameraZoom = cameraZoom;

			if (m_Flow.IsPathVisible)
				InitializePathVisualization();

			if (m_Flow.Visible)
				InitializeIndicatorsVisualization();
		}

		/// <summary>
		/// Returns false with a null vertex whenever the path is hidden, since no handles exist
		/// then; otherwise the path controller decides whether the cube is one of its handles.
		/// </summary>
		public bool TryGetFlowVertex(IVPixelCube visualizedVertexHandleVpc, out IFlowVertex flowVertex)
		{
			Precondition.ArgumentNotNull(visualizedVertexHandleVpc, "visualizedVertexHandleVpc");
			if (m_PathVisualizationController == null)
			{
				flowVertex = null;
				return false;
			}
			return m_PathVisualizationController.TryGetFlowVertex(visualizedVertexHandleVpc, out flowVertex);
		}

		/// <summary>
		/// Only indicator objects are reported, never path objects, and nothing is yielded while
		/// the flow is not Visible. As an iterator, it reads the current controller when
		/// enumerated, not when called.
		/// </summary>
		public IEnumerable<IWorkspaceObject> GetNonInteractiveWorkspaceObjects()
		{
			if (m_IndicatorsVisualizationController != null)
			{
				foreach (var nonInteractiveWorkspaceObject in m_IndicatorsVisualizationController.GetNonInteractiveWorkspaceObjects())
					yield return nonInteractiveWorkspaceObject;
			}
		}

		/// <summary>
		/// Unsubscribes first so that no flag event can rebuild a sub-controller after teardown.
		/// </summary>
		public void Dispose()
		{
			m_Flow.IsPathVisibleChanged -= HandleIsPathVisibleChanged;
			m_Flow.VisibleChanged -= HandleVisibleChanged;
			DeinitializePathVisualization();
			DeinitializeIndicatorsVisualization();
		}

		/// <summary>
		/// e.Value is the new IsPathVisible state; repeated true or false notifications are
		/// harmless because both branches check the current field.
		/// </summary>
		private void HandleIsPathVisibleChanged(object sender, EventArgs<bool> e)
		{
			if (e.Value)
				InitializePathVisualization();
			else
				DeinitializePathVisualization();
		}

		private void HandleVisibleChanged(object sender, EventArgs<bool> e)
		{
			if (e.Value)
				InitializeIndicatorsVisualization();
			else
				DeinitializeIndicatorsVisualization();
		}

		private void InitializeIndicatorsVisualization()
		{
			if (m_IndicatorsVisualizationController == null)
			{
				m_IndicatorsVisualizationController = new IndicatorsVisualizationController(
					m_Factory,
					m_Flow,
					m_IndicatorPool,
					m_VisualizationTimeSource);
			}
		}

		private void InitializePathVisualization()
		{
			if (m_PathVisualizationController == null)
			{
				m_PathVisualizationController = new PathVisualizationController(
					m_Factory,
					m_Flow,
					m_VertexHandlePool,
					m_EdgeLinePool,
					m_CameraZoom);
			}
		}

		private void DeinitializeIndicatorsVisualization()
		{
			// The field is cleared before Dispose, so anything reached during disposal, including
			// a re-entrant call, finds no controller and cannot dispose it twice.
			var indicatorsVisualizationController = m_IndicatorsVisualizationController;
			if (indicatorsVisualizationController != null)
			{
				m_IndicatorsVisualizationController = null;
				indicatorsVisualizationController.Dispose();
			}
		}

		private void DeinitializePathVisualization()
		{
			var pathVisualizationController = m_PathVisualizationController;
			if (pathVisualizationController != null)
			{
				m_PathVisualizationController = null;
				pathVisualizationController.Dispose();
			}
		}

		private readonly I3DFactory m_Factory;
		private readonly IFlow m_Flow;
		private readonly WorkspaceObjectPool m_VertexHandlePool;
		private readonly WorkspaceObjectPool m_EdgeLinePool;
		private readonly WorkspaceObjectPool m_IndicatorPool;
		private readonly VisualizationTimeSource m_VisualizationTimeSource;
		private readonly ICameraZoom m_CameraZoom;
		/// <summary>
		/// Each of these is null while its flag is false and after Dispose, and there is never more
		/// than one live instance per flag.
		/// </summary>
		private PathVisualizationController m_PathVisualizationController;
		private IndicatorsVisualizationController m_IndicatorsVisualizationController;
	}
}
