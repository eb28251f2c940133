/*
 * Draws a move-and-turn gizmo over the primary canvas and hit-tests it in pixels. The constructor
 * hooks the canvas's BufferPainting event; the handler projects the stored placement through the
 * inverse of the active camera transform and draws an arrow and a ring for each axis.
 * TryGizmoSelection projects the same way and measures the mouse's distance to those shapes.
 * Visible, the scene flag and the stored placement gate both drawing and hit-testing. Changes to
 * them, or to the highlighted piece, invalidate the canvas so the handler redraws. Dispose removes
 * the handler.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.PartGizmo
{
    /// <summary>
    /// The pieces of the part gizmo: an arrow (move) and a ring (turn) per axis, drawn with GDI+
    /// over the primary canvas at the gizmo's placement, and hit-tested in canvas pixels. The
    /// camera's units are pixels (as CoordinateConverter.WorldToScreen takes them), so the
    /// pieces keep their size on screen whatever the zoom.
    /// </summary>
    internal class GizmoGeometry : IDisposable
    {
        /// <summary>The ID that means no piece.</summary>
        public const string NoPieceID = "0";

        private const float ArrowLength = 80f;
        private const float RingRadius = 55f;
        /// <summary>
        /// A mouse point within 6 pixels of an arrow or ring segment counts as a hit.
        /// </summary>
        private const float HitDistance = 6f;
        private const int RingSegments = 48;

        /// <summary>
        /// Indexed by axis, 0 to 2 for X, Y and Z; a ring and an arrow of the same axis share its
        /// colour.
        /// </summary>
        private static readonly Color[] AxisColors = { Color.Red, Color.LimeGreen, Color.Blue };

        private readonly KnowledgeObjectContext m_Context;
        private IMatrix4x4 m_Placement;
        private bool m_Visible;
        /// <summary>
        /// The placement stays null until UpdateGizmoTransform, and nothing is drawn or hit until
        /// then.
        /// </summary>
        private bool m_InScene = true;
        private string m_HighlightedPiece = NoPieceID;

        public GizmoGeometry(KnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(context, "context");
            m_Context = context;
            // The event keeps a reference to this handler until Dispose removes it.
            Canvas.BufferPainting += OnCanvasPainting;
        }

        /// <summary>The context's primary canvas, which the gizmo draws on.</summary>
        private RenderCanvas Canvas
        {
            get { return (RenderCanvas)m_Context.PrimaryCanvas; }
        }

        /// <summary>
        /// Rings are "1" to "3" and arrows "4" to "6" for X, Y and Z. Hit-testing and painting
        /// build these as axis + 1 and axis + 4, so both must stay in step.
        /// </summary>
        public string XRingID { get { return "1"; } }
        public string YRingID { get { return "2"; } }
        public string ZRingID { get { return "3"; } }
        public string XArrowID { get { return "4"; } }
        public string YArrowID { get { return "5"; } }
        public string ZArrowID { get { return "6"; } }

        public bool Visible
        {
            get { return m_Visible; }
            set
            {
                if (m_Visible != value)
                {
                    m_Visible = value;
                    Canvas.Invalidate();
                }
            }
        }

        /// <summary>Moves and turns the gizmo to the given placement (a copy is kept).</summary>
        public void UpdateGizmoTransform(IMatrix4x4 placement)
        {
            Precondition.ArgumentNotNull(placement, "placement");
            // Invalidating makes the paint handler redraw at the new placement.
            m_Placement = placement.Clone();
            Canvas.Invalidate();
        }

        /// <summary>Stops drawing the gizmo, e.g. while the scene is being captured.</summary>
        public void RemoveGizmoFromScene(IScene scene)
        {
            // Only the flag changes; nothing is invalidated, so the gizmo goes at the next
            // repaint.
            m_InScene = false;
        }

        public void ReinsertGizmoIntoScene(IScene scene)
        {
            m_InScene = true;
        }

        /// <summary>
        /// The piece under the canvas point (NoPieceID when none). While the mouse button is
        /// down the piece picked at the press stays picked.
        /// </summary>
        public string TryGizmoSelection(Point location, bool isMouseDown)
        {
            // During a drag the piece picked at the press is returned even after the pointer
            // leaves it.
            if (isMouseDown && m_HighlightedPiece != NoPieceID)
            {
                return m_HighlightedPiece;
            }

            string piece = NoPieceID;
            if (m_Visible && m_InScene && m_Placement != null)
            {
                PointF origin;
                PointF[] axes;
                Project(out origin, out axes);
                // Arrows are tested before rings, X to Z, and the first hit ends both loops. Where
                // an arrow crosses a ring, the arrow wins.
                for (int axis = 0; axis < 3 && piece == NoPieceID; axis++)
                {
                    if (DistanceToSegment(location, origin, Add(origin, axes[axis], ArrowLength)) <= HitDistance)
                    {
                        piece = (axis + 4).ToString();
                    }
                }
                for (int axis = 0; axis < 3 && piece == NoPieceID; axis++)
                {
                    // An axis's ring lies in the plane of the other two axes; the X ring spans the
                    // Y and Z directions.
                    PointF[] ring = Ring(origin, axes[(axis + 1) % 3], axes[(axis + 2) % 3]);
                    for (int i = 0; i < ring.Length - 1 && piece == NoPieceID; i++)
                    {
                        if (DistanceToSegment(location, ring[i], ring[i + 1]) <= HitDistance)
                        {
                            piece = (axis + 1).ToString();
                        }
                    }
                }
            }

            // The canvas is invalidated only when the highlight changes, so hovering over the same
            // piece causes no repaint.
            if (piece != m_HighlightedPiece)
            {
                m_HighlightedPiece = piece;
                Canvas.Invalidate();
            }
            return piece;
        }

        public void Dispose()
        {
            Canvas.BufferPainting -= OnCanvasPainting;
        }

        private void OnCanvasPainting(object sender, PaintEventArgs e)
        {
            if (!m_Visible || !m_InScene || m_Placement == null)
            {
                return;
            }

            PointF origin;
            PointF[] axes;
            Project(out origin, out axes);
            for (int axis = 0; axis < 3; axis++)
            {
                // The highlighted piece is drawn twice as thick: the ring at 3 instead of 1.5, the
                // arrow at 4 instead of 2.
                float ringWidth = m_HighlightedPiece == (axis + 1).ToString() ? 3f : 1.5f;
                using (Pen ringPen = new Pen(AxisColors[axis], ringWidth))
                {
                    e.Graphics.DrawLines(ringPen, Ring(origin, axes[(axis + 1) % 3], axes[(axis + 2) % 3]));
                }
                float arrowWidth = m_HighlightedPiece == (axis + 4).ToString() ? 4f : 2f;
                using (Pen arrowPen = new Pen(AxisColors[axis], arrowWidth))
                {
                    arrowPen.CustomEndCap = new AdjustableArrowCap(4, 4);
                    e.Graphics.DrawLine(arrowPen, origin, Add(origin, axes[axis], ArrowLength));
                }
            }
        }

        /// <summary>
        /// The canvas point of the gizmo's centre and the on-screen directions (unit length, or
        /// zero when an axis points at the viewer) of its three axes.
        /// </summary>
        private void Project(out PointF origin, out PointF[] axes)
        {
            // The camera's units are pixels, so ToCanvas only has to centre and flip the result.
            IMatrix4x4 toCamera = m_Context.PrimaryViewport.ActiveCamera.Transformation.Inverse();
            Size size = Canvas.ClientSize;
            IPoint3D center = m_Placement.Translation;
            origin = ToCanvas(toCamera.Transform(center), size);

            axes = new PointF[3];
            for (int axis = 0; axis < 3; axis++)
            {
                // The placement maps the unit point on each axis to its end. Only the on-screen
                // direction from the origin is kept, so arrows are 80 pixels long at any scale. A
                // tip 3 and 4 pixels from the origin gives (0.6, 0.8), and the arrow ends 48 and
                // 64 pixels away.
                IPoint3D unit = N3DFactory.PrimitivesFactory.CreatePoint3D(axis == 0 ? 1 : 0, axis == 1 ? 1 : 0, axis == 2 ? 1 : 0);
                IPoint3D end = m_Placement.Transform(unit);
                PointF tip = ToCanvas(toCamera.Transform(end), size);
                float dx = tip.X - origin.X;
                float dy = tip.Y - origin.Y;
                float length = (float)Math.Sqrt(dx * dx + dy * dy);
                // An axis pointing at the viewer has almost no projected length. An empty
                // direction shrinks its arrow to a point and flattens its ring into a line, and
                // avoids dividing by zero.
                axes[axis] = length < 1e-6f ? PointF.Empty : new PointF(dx / length, dy / length);
            }
        }

        private static PointF ToCanvas(IPoint3D cameraPoint, Size size)
        {
            // The camera's y points up and the canvas's y down. On an 800 x 600 canvas, camera
            // point (10, 20) lands at (410, 280).
            return new PointF((float)(size.Width * 0.5 + cameraPoint.X), (float)(size.Height * 0.5 - cameraPoint.Y));
        }

        private static PointF Add(PointF point, PointF direction, float length)
        {
            return new PointF(point.X + direction.X * length, point.Y + direction.Y * length);
        }

        /// <summary>The ring spanned by two axis directions, as a closed polyline.</summary>
        private static PointF[] Ring(PointF origin, PointF first, PointF second)
        {
            // With 49 points the last, at angle 2π, equals the first, so DrawLines and the hit
            // test cover the whole loop.
            PointF[] points = new PointF[RingSegments + 1];
            for (int i = 0; i <= RingSegments; i++)
            {
                double angle = 2 * Math.PI * i / RingSegments;
                float c = (float)Math.Cos(angle) * RingRadius;
                float s = (float)Math.Sin(angle) * RingRadius;
                // The two directions are generally not perpendicular on screen, so the ring shows
                // as an ellipse.
                points[i] = new PointF(origin.X + first.X * c + second.X * s, origin.Y + first.Y * c + second.Y * s);
            }
            return points;
        }

        private static float DistanceToSegment(Point p, PointF a, PointF b)
        {
            float dx = b.X - a.X;
            float dy = b.Y - a.Y;
            float lengthSquared = dx * dx + dy * dy;
            // The projection onto the segment is clamped to 0..1 to give its nearest point; a
            // zero-length segment uses a. For a (0, 0), b (10, 0) and p (15, 3), t = 1.5 is
            // clamped to 1 and the distance is √34 ≈ 5.83, a hit.
            float t = lengthSquared == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / lengthSquared));
            float ex = a.X + t * dx - p.X;
            float ey = a.Y + t * dy - p.Y;
            return (float)Math.Sqrt(ex * ex + ey * ey);
        }
    }
}
