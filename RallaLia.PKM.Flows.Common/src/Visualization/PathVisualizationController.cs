/*
 * Keeps one vertex visualization for each flow vertex and one edge visualization for each
 * consecutive pair in the flow's vertex order, and keeps both sets in step with the flow's vertex
 * events. The constructor builds both sets and then subscribes to VertexAdded, VertexDeleting and
 * VertexDeleted. When a vertex is added, a vertex controller is created and the edges are
 * reconciled. While a vertex is being deleted, its controller is removed and disposed, and the
 * edges are reconciled once the flow reports the deletion. Hit testing is passed on to the vertex
 * controllers, and Dispose unsubscribes and disposes every controller.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Flows.Common.Visualization
{
  internal sealed class PathVisualizationController : IFlowVertexHandleVisualizer, IDisposable
  {
    public PathVisualizationController(I3DFactory factory, IFlow flow, WorkspaceObjectPool vertexHandlePool, WorkspaceObjectPool edgeLinePool, ICameraZoom cameraZoom)
    {
      Precondition.ArgumentNotNull(factory, "factory");
      Precondition.ArgumentNotNull(flow, "flow");
      Precondition.ArgumentNotNull(vertexHandlePool, "vertexHandlePool");
      Precondition.ArgumentNotNull(edgeLinePool, "edgeLinePool");
      Precondition.ArgumentNotNull(cameraZoom, "cameraZoom");

      m_3DFactory = factory;
      m_Flow = flow;
      m_VertexHandlePool = vertexHandlePool;
      m_EdgeLinePool = edgeLinePool;
      m_CameraZoom = cameraZoom;
      // With fewer than two vertices no edge is created, so a flow with zero or one vertex shows
      // only handles.
      InitializeVertexVisualizations();
      ReinitializeEdgeVisualizations();

      m_Flow.VertexAdded += HandleFlowVertexAdded;
      m_Flow.VertexDeleting += HandleFlowVertexDeleting;
      m_Flow.VertexDeleted += HandleFlowVertexDeleted;
    }

    /// <summary>
    /// The visualizers are asked in the order they were added, and the first one that claims the
    /// cube wins; when none match, the result is false and flowVertex is null.
    /// </summary>
    public bool TryGetFlowVertex(IVPixelCube visualizedVertexHandleVpc, out IFlowVertex flowVertex)
    {
      Precondition.ArgumentNotNull(visualizedVertexHandleVpc, "visualizedVertexHandleVpc");

      foreach (IFlowVertexHandleVisualizer vertexHandleVisualizer in m_VertexHandleVisualizers)
      {
        if (vertexHandleVisualizer.TryGetFlowVertex(visualizedVertexHandleVpc, out flowVertex))
        {
          return true;
        }
      }

      flowVertex = null;
      return false;
    }

    public void Dispose()
    {
      m_Flow.VertexAdded -= HandleFlowVertexAdded;
      m_Flow.VertexDeleting -= HandleFlowVertexDeleting;
      m_Flow.VertexDeleted -= HandleFlowVertexDeleted;

      // Both lists are disposed here, but neither is cleared.
      foreach (VertexVisualizationController vertexVisualizationController in m_VertexVisualizationControllers)
      {
        vertexVisualizationController.Dispose();
      }

      foreach (EdgeVisualizationController edgeVisualizationController in m_EdgeVisualizationControllers)
      {
        edgeVisualizationController.Dispose();
      }
    }

    private void HandleFlowVertexAdded(object sender, EventArgs<IFlowVertex> e)
    {
      IFlowVertex flowVertex = e.Value;
      InitializeVertexVisualization(flowVertex);
      ReinitializeEdgeVisualizations();
    }

    private void InitializeVertexVisualizations()
    {
      foreach (IFlowVertex flowVertex in m_Flow.Vertices)
      {
        InitializeVertexVisualization(flowVertex);
      }
    }

    private void InitializeVertexVisualization(IFlowVertex flowVertex)
    {
      I3DPrimitivesFactory primitivesFactory = m_3DFactory.PrimitivesFactory;

      VertexVisualizationController vertexVisualizationController = new VertexVisualizationController(primitivesFactory, flowVertex, m_VertexHandlePool, m_CameraZoom);
      m_VertexVisualizationControllers.Add(vertexVisualizationController);
      m_VertexHandleVisualizers.Add(vertexVisualizationController);
    }

    /// <summary>
    /// Reconciles edges with the flow's current vertex order rather than patching them. An existing
    /// controller with the same start and end is reused, missing ones are created, and leftovers
    /// are disposed. For example, going from A,B,C to A,B,D,C keeps A→B, creates B→D and D→C, and
    /// disposes B→C.
    /// </summary>
    private void ReinitializeEdgeVisualizations()
    {
      List<IFlowVertex> flowVertices = new List<IFlowVertex>(m_Flow.Vertices);
      I3DPrimitivesFactory primitivesFactory = m_3DFactory.PrimitivesFactory;

      // This is the same list object as m_EdgeVisualizationControllers, not a copy, so the
      // disposal loop must run before the Clear below empties it.
      List<EdgeVisualizationController> obsoleteVisualizations = m_EdgeVisualizationControllers;
      List<EdgeVisualizationController> visualizationsToKeep = new List<EdgeVisualizationController>(); // visualizations to keep

      // Starting at 1 pairs index i-1 with i, so n vertices give n-1 edges.
      for (int i = 1; i < flowVertices.Count; ++i)
      {
        IFlowVertex precedingFlowVertex = flowVertices[i - 1];
        IFlowVertex followingFlowVertex = flowVertices[i];

        EdgeVisualizationController edgeVisualizationController = FindOrCreateEdgeVisualizationController(primitivesFactory, precedingFlowVertex, followingFlowVertex);
        visualizationsToKeep.Add(edgeVisualizationController);
      }

      foreach (EdgeVisualizationController obsoleteVisualization in obsoleteVisualizations)
      {
        if (!visualizationsToKeep.Contains(obsoleteVisualization))
        {
          obsoleteVisualization.Dispose();
        }
      }

      m_EdgeVisualizationControllers.Clear();
      m_EdgeVisualizationControllers.AddRange(visualizationsToKeep);
    }

    private EdgeVisualizationController FindOrCreateEdgeVisualizationController(I3DPrimitivesFactory primitivesFactory, IFlowVertex precedingFlowVertex, IFlowVertex followingFlowVertex)
    {
      // The match is by vertex reference and by direction, so an existing B→A controller is not
      // reused for A→B. Find returns null when nothing matches, and that is what triggers
      // creation.
      EdgeVisualizationController edgeVisualizationController = m_EdgeVisualizationControllers.Find(o => o.StartVertex == precedingFlowVertex && o.EndVertex == followingFlowVertex);
      return edgeVisualizationController ?? CreateEdge(primitivesFactory, precedingFlowVertex, followingFlowVertex);
    }

    private EdgeVisualizationController CreateEdge(I3DPrimitivesFactory primitivesFactory, IFlowVertex startVertex, IFlowVertex endVertex)
    {
      return new EdgeVisualizationController(primitivesFactory, startVertex, endVertex, m_EdgeLinePool);
    }

    /// <summary>
    /// Only the vertex visualization goes here; edges wait for VertexDeleted, when m_Flow.Vertices
    /// no longer lists the vertex and its neighbours can be paired directly.
    /// </summary>
    private void HandleFlowVertexDeleting(object sender, EventArgs<IFlowVertex> e)
    {
      RemoveVertexVisualization(e.Value);
    }

    private void RemoveVertexVisualization(IFlowVertex flowVertex)
    {
      VertexVisualizationController vertexVisualizationController = m_VertexVisualizationControllers.Find(o => o.FlowVertex == flowVertex);
      m_VertexVisualizationControllers.Remove(vertexVisualizationController);
      // It must leave both lists, since TryGetFlowVertex walks m_VertexHandleVisualizers and would
      // otherwise still query a disposed controller.
      m_VertexHandleVisualizers.Remove(vertexVisualizationController);
      vertexVisualizationController.Dispose();
    }

    private void HandleFlowVertexDeleted(object sender, System.EventArgs e)
    {
      ReinitializeEdgeVisualizations();
    }

    private readonly I3DFactory m_3DFactory;
    private readonly IFlow m_Flow;
    private readonly WorkspaceObjectPool m_VertexHandlePool;
    private readonly WorkspaceObjectPool m_EdgeLinePool;
    private readonly ICameraZoom m_CameraZoom;
    private readonly List<VertexVisualizationController> m_VertexVisualizationControllers = new List<VertexVisualizationController>();
    private readonly List<EdgeVisualizationController> m_EdgeVisualizationControllers = new List<EdgeVisualizationController>();
    /// <summary>
    /// Holds the same controllers as m_VertexVisualizationControllers, typed as the handle
    /// interface for hit testing.
    /// </summary>
    private readonly List<IFlowVertexHandleVisualizer> m_VertexHandleVisualizers = new List<IFlowVertexHandleVisualizer>();
  }
}
