/*
 * Keeps one pooled line object stretched between two flow vertices. The controller borrows a line
 * from the pool, listens to LocationChanged on both vertices and recomputes the line's scale and
 * world transform whenever either moves. The start vertex can be swapped later, which moves the
 * subscription with it. Dispose unsubscribes from both vertices and returns the line to the pool.
 */
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Flows;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Common.Visualization.WorkspaceObjectBuilders;
using RallaLia.PKM.Framework.Utility;

namespace RallaLia.PKM.Flows.Common.Visualization
{
    internal sealed class EdgeVisualizationController : System.IDisposable
    {
        private readonly I3DPrimitivesFactory m_PrimitivesFactory;
        private readonly IFlowVertex m_EndVertex;
        private readonly WorkspaceObjectPool m_LinePool;

        private readonly IWorkspaceObject m_Line;
        private IFlowVertex m_StartVertex;

        public EdgeVisualizationController(I3DPrimitivesFactory primitivesFactory,
                                           IFlowVertex startVertex, IFlowVertex endVertex,
                                           WorkspaceObjectPool linePool)
        {
            Precondition.ArgumentNotNull(primitivesFactory, "primitivesFactory");
            Precondition.ArgumentNotNull(startVertex, "startVertex");
            Precondition.ArgumentNotNull(endVertex, "endVertex");
            Precondition.ArgumentNotNull(linePool, "linePool");

            m_PrimitivesFactory = primitivesFactory;

            // Assigned through the property so the LocationChanged subscription is set up in one
            // place.
            StartVertex = startVertex;

            m_EndVertex = endVertex;
            m_EndVertex.LocationChanged += HandleVertexLocationChanged;

            m_LinePool = linePool;
            m_Line = m_LinePool.Borrow();
            m_Line.Visible = true;

            // Runs only after both vertices and the line are set, since PositionEdge reads all
            // three.
            PositionEdge();
        }

        public IFlowVertex EndVertex
        {
            get { return m_EndVertex; }
        }

        public IFlowVertex StartVertex
        {
            get
            {
                return m_StartVertex;
            }

            private set
            {
                // Reassigning the same vertex returns early so the handler is not subscribed
                // twice; there is no null check here, the constructor and ChangeStartVertex check
                // before assigning.
                if (m_StartVertex == value)
                {
                    return;
                }

                if (m_StartVertex != null)
                {
                    m_StartVertex.LocationChanged -= HandleVertexLocationChanged;
                }

                m_StartVertex = value;
                m_StartVertex.LocationChanged += HandleVertexLocationChanged;
            }
        }

        public void ChangeStartVertex(IFlowVertex newStartVertex)
        {
            Precondition.ArgumentNotNull(newStartVertex, "newStartVertex");

            StartVertex = newStartVertex;
            // Repositions at once because switching vertices raises no LocationChanged event.
            PositionEdge();
        }

        public void Dispose()
        {
            m_StartVertex.LocationChanged -= HandleVertexLocationChanged;
            m_EndVertex.LocationChanged -= HandleVertexLocationChanged;

            m_LinePool.Return(m_Line);
        }

        private void HandleVertexLocationChanged(object sender, EventArgs<IPoint3D, IPoint3D> e)
        {
            PositionEdge();
        }

        private void PositionEdge()
        {
            // Coinciding vertices hide the line, since a zero-length direction vector gives
            // nothing to rotate the x axis onto.
            if (m_StartVertex.Location.Equals(m_EndVertex.Location))
            {
                m_Line.Visible = false;
            }
            else
            {
                m_Line.Visible = true;
                PositionEdgeLine();
            }
        }

        private void PositionEdgeLine()
        {
            IPoint3D startVertexLocation = m_StartVertex.Location;
            IPoint3D endVertexLocation = m_EndVertex.Location;

            IPoint3D directionVector = m_PrimitivesFactory.CreatePoint3D(endVertexLocation.X - startVertexLocation.X,
                                                                         endVertexLocation.Y - startVertexLocation.Y,
                                                                         endVertexLocation.Z - startVertexLocation.Z);

            double length = MathLibrary.Magnitude(directionVector);

            // Lengths above 16383 are capped, e.g. a distance of 20000 gives a scale of 16383, so
            // the drawn line then stops short of the end vertex.
            if (length > 16383)
            {
                length = 16383;
            }

            // The line is stretched along its local x axis only; y and z keep scale 1.
            IPoint3D lineScale = m_PrimitivesFactory.CreatePoint3D(length, 1, 1);
            m_Line.LocalScale = lineScale;

            IMatrix4x4 scaleTranslation = m_PrimitivesFactory.CreateMatrix4x4();
            // Shifts by half the length along x before the rotation is applied.
            IPoint3D lengthTranslation = m_PrimitivesFactory.CreatePoint3D(length * 0.5, 0, 0);
            scaleTranslation.AddTranslation(lengthTranslation);

            IPoint3D rotationFrom = m_PrimitivesFactory.CreatePoint3D(1, 0, 0);
            IPoint3D rotationTo = directionVector;
            IMatrix4x4 rotation = m_PrimitivesFactory.CreateMatrix4x4();
            // Builds the rotation that turns the x axis onto the direction from start to end.
            MathLibrary.Rotate(rotationFrom, rotationTo, m_PrimitivesFactory, rotation);

            IMatrix4x4 finalTranslation = m_PrimitivesFactory.CreateMatrix4x4();
            finalTranslation.AddTranslation(startVertexLocation);

            // Combined in order: half-length shift, rotation, then move to the start vertex; a
            // different order would place the line elsewhere.
            IMatrix4x4 transform = m_PrimitivesFactory.CreateMatrix4x4();
            transform.AddTransform(scaleTranslation);
            transform.AddTransform(rotation);
            transform.AddTransform(finalTranslation);
            m_Line.SetWorldTransform(transform, false);
        }
    }
}
