/*
 * Shows a handle for one flow vertex in the 3D workspace. The constructor borrows a handle object
 * from a shared WorkspaceObjectPool, styles it, and subscribes to the vertex's selection and
 * location events and to camera zoom changes. Those handlers keep the handle painted while the
 * vertex is selected, placed at the vertex location and scaled inversely to the camera zoom.
 * Dispose unsubscribes all three handlers and gives the handle back to the pool, which hides it
 * for reuse.
 */
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using System;

namespace RallaLia.PKM.Flows.Common.Visualization
{
    internal sealed class VertexVisualizationController : IFlowVertexHandleVisualizer, IDisposable
    {
        internal const int HandleRadius = 18;
        /// <summary>
        /// Integer times double yields a double, so this is 18 * 0.5 = 9.0.
        /// </summary>
        internal const double HandleDisplayScale = HandleRadius * 0.5d;

        private readonly I3DPrimitivesFactory m_PrimitivesFactory;
        private readonly IFlowVertex m_FlowVertex;
        private readonly WorkspaceObjectPool m_HandlePool;
        private readonly ICameraZoom m_CameraZoom;
        private readonly IWorkspaceObject m_Handle;

        public VertexVisualizationController(I3DPrimitivesFactory primitivesFactory, IFlowVertex flowVertex, WorkspaceObjectPool handlePool, ICameraZoom cameraZoom)
        {
            Precondition.ArgumentNotNull(primitivesFactory, "primitivesFactory");
            Precondition.ArgumentNotNull(flowVertex, "flowVertex");
            Precondition.ArgumentNotNull(handlePool, "handlePool");
            Precondition.ArgumentNotNull(cameraZoom, "cameraZoom");

            m_PrimitivesFactory = primitivesFactory;
            m_FlowVertex = flowVertex;

            m_FlowVertex.IsSelectedChanged += HandleIsSelectedChanged;
            m_FlowVertex.LocationChanged += HandleLocationChanged;

            m_HandlePool = handlePool;

            m_CameraZoom = cameraZoom;
            m_CameraZoom.CameraZoomChanged += HandleCameraZoomChanged;

            // A pooled object may be a reused one, so material, colour, painted state, scale and
            // position are all set here before it is shown; the pool hands objects out hidden.
            m_Handle = m_HandlePool.Borrow();
            m_Handle.Material = primitivesFactory.CreateVPCMaterial(0.0d, 1.0d, 0.4d, 50.0d);
            m_Handle.PaintColor = primitivesFactory.CreateColor(0, 204, 255);
            m_Handle.Painted = m_FlowVertex.IsSelected;
            ScaleAndPositionHandle();
            m_Handle.Visible = true;
        }

        public IFlowVertex FlowVertex
        {
            get { return m_FlowVertex; }
        }

        public bool TryGetFlowVertex(IVPixelCube visualizedVertexHandleVpc, out IFlowVertex flowVertex)
        {
            Precondition.ArgumentNotNull(visualizedVertexHandleVpc, "visualizedVertexHandleVpc");

            // The answer depends only on this controller's single handle and vertex, passed to
            // VpcEquivalenceHelper together with the queried cube.
            return VpcEquivalenceHelper.TryGet(m_Handle, m_FlowVertex, visualizedVertexHandleVpc, out flowVertex);
        }

        public void Dispose()
        {
            // Unsubscribing before returning the handle stops later vertex or zoom events from
            // repainting or moving an object the pool may already have lent to another controller.
            m_FlowVertex.IsSelectedChanged -= HandleIsSelectedChanged;
            m_FlowVertex.LocationChanged -= HandleLocationChanged;
            m_CameraZoom.CameraZoomChanged -= HandleCameraZoomChanged;
            m_HandlePool.Return(m_Handle);
        }

        private void HandleIsSelectedChanged(object sender, EventArgs<bool> e)
        {
            // Only selection drives the paint state; location and zoom changes leave it untouched.
            m_Handle.Painted = e.Value;
        }

        private void HandleLocationChanged(object sender, EventArgs<IPoint3D, IPoint3D> e)
        {
            ScaleAndPositionHandle();
        }

        private void ScaleAndPositionHandle()
        {
            // Example: zoom 2.0 gives 9 / 2 / 36 = 0.125 on every axis, and zoom 0.5 gives 9 / 0.5
            // / 36 = 0.5.
            var scale = HandleDisplayScale / m_CameraZoom.Zoom / (HandleRadius * 2);
            var handleLocalScale = m_PrimitivesFactory.CreatePoint3D(scale, scale, scale);
            m_Handle.LocalScale = handleLocalScale;

            // The world transform is rebuilt from a new matrix on every call and translated to the
            // vertex location, while scale travels separately through LocalScale.
            var translationMatrix = m_PrimitivesFactory.CreateMatrix4x4();
            translationMatrix.AddTranslation(m_FlowVertex.Location);
            m_Handle.SetWorldTransform(translationMatrix, false);
        }

        private void HandleCameraZoomChanged(object sender, EventArgs<double> e)
        {
            ScaleAndPositionHandle();
        }
    }
}
