/*
 * Draws a solid arrow head as a cone of flat triangles. The constructor builds the triangles once,
 * in local 3D space along the X axis. Each Paint maps every vertex through the final transform
 * inherited from GizmoItem, keeps only X and Y, and fills the resulting 2D polygons. AxisGizmo,
 * which creates it, forwards its offset, camera, object and screen values so both are projected
 * the same way.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints
{
    internal class ArrowHeadGizmo : GizmoItem
    {
        private static readonly int Radius = 10;

        private static readonly int Length = 30;

        /// <summary>
        /// Number of side triangles around the cone; each one spans 2π/8 = π/4, or 45°, of the base
        /// circle.
        /// </summary>
        private static readonly int Segments = 8;

        private Color m_Color;

        private List<Polygon> m_Polygons = new List<Polygon>();

        public ArrowHeadGizmo(Color arrowHeadColor, IMatrix4x4 parentOffsetTransform, double distance)
        {
            m_Color = arrowHeadColor;
            IMatrix4x4 offsetTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            // Composes the parent's offset into a newly created matrix, so this gizmo holds its
            // own instance; assigning OffsetTransform then raises OnTransformsUpdated, which
            // rebuilds the final transform.
            offsetTransform.AddTransform(parentOffsetTransform);
            OffsetTransform = offsetTransform;
            InitializePolygons(distance);
        }

        public override void Paint(Graphics graphics)
        {
            Precondition.ArgumentNotNull(graphics, "graphics");
            IMatrix4x4 finalTransform = FinalTransform;
            // Reused for every triangle and cleared before each one, so vertices from the previous
            // triangle never carry over.
            List<PointF> points = new List<PointF>();

            using (Brush brush = new SolidBrush(m_Color))
            {
                foreach (Polygon poly in m_Polygons)
                {
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        points.Clear();
                        foreach (IPoint3D point in poly.Vertices)
                        {
                            // The transformed Z coordinate is dropped; only X and Y reach the
                            // screen.
                            IPoint3D newPoint = finalTransform.MultiplyPoint(point);
                            points.Add(new PointF((float) newPoint.X, (float) newPoint.Y));
                        }
                        path.StartFigure();
                        path.AddPolygon(points.ToArray());
                        path.CloseAllFigures();
                        graphics.FillPath(brush, path);
                    }
                }
            }
        }

        private void InitializePolygons(double distance)
        {
            // Clearing first keeps the list at exactly Segments triangles even if this runs again.
            m_Polygons.Clear();
            double angle = 0;
            double angleDelta = 2*Math.PI/Segments;
            for (int i = 0; i < Segments; i++)
            {
                double startAngle = angle;
                angle += angleDelta;
                double endAngle = angle;

                // Cosine feeds Z and sine feeds Y, so the base circle lies in the YZ plane at x =
                // distance. With distance 100, triangle 0 runs from (100, 0, 10) at 0° to (100,
                // ≈7.07, ≈7.07) at 45°, with its apex at (130, 0, 0).
                double zStart = Math.Cos(startAngle)*Radius;
                double yStart = Math.Sin(startAngle)*Radius;

                double zEnd = Math.Cos(endAngle)*Radius;
                double yEnd = Math.Sin(endAngle)*Radius;

                m_Polygons.Add(
                    new Polygon(
                        N3DFactory.PrimitivesFactory.CreatePoint3D(distance, yStart, zStart),
                        N3DFactory.PrimitivesFactory.CreatePoint3D(distance, yEnd, zEnd),
                        N3DFactory.PrimitivesFactory.CreatePoint3D(Length + distance, 0, 0)));
            }
        }

        #region nested types

        /// <summary>
        /// Holds a fixed vertex array; the three-point constructor is the one used here, and it
        /// rejects null vertices.
        /// </summary>
        private class Polygon
        {
            private IPoint3D[] m_Vertices;

            public Polygon(IPoint3D[] vertices)
            {
                Precondition.ArgumentNotNull(vertices, "vertices");
                m_Vertices = vertices;
            }

            public Polygon(IPoint3D point1, IPoint3D point2, IPoint3D point3)
            {
                Precondition.ArgumentNotNull(point1, "point1");
                Precondition.ArgumentNotNull(point2, "point2");
                Precondition.ArgumentNotNull(point3, "point3");
                m_Vertices = new IPoint3D[] {point1, point2, point3};
            }

            public IPoint3D[] Vertices
            {
                get { return m_Vertices; }
            }
        }

        #endregion
    }
}
