/*
 * Draws one labelled coordinate axis: a 100-unit line along its local X, a letter label at 150
 * units, and an ArrowHeadGizmo whose base sits at the line's end. For the Y and Z axes the
 * constructor sets a 90-degree rotation as the offset transform, so the same X-aligned geometry
 * serves all three axes. OnTransformsUpdated copies the camera, object and screen values to the
 * arrow head so it is projected like the line.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints
{
    internal class AxisGizmo : GizmoItem
    {
        private static readonly char XAxisChar = 'X';

        private static readonly char YAxisChar = 'Y';

        private static readonly char ZAxisChar = 'Z';

        private static readonly double AxisRotationDegree = 90;

        private static readonly Color XAxisColor = Color.Red;

        private static readonly Color YAxisColor = Color.LimeGreen;

        private static readonly Color ZAxisColor = Color.Blue;

        private static readonly int LineLength = 100;

        private static readonly int StringLocation = 150;

        private static readonly int LineWidth = 3;

        private static readonly Font PaintFont = new Font(FontFamily.GenericSansSerif, 20);

        private Axis m_Axis;

        private Color m_Color;

        private char m_AxisChar;

        private ArrowHeadGizmo m_ArrowHead;

        private SizeF m_StringSize;

        public AxisGizmo(Axis axis)
        {
            m_Axis = axis;
            IMatrix4x4 matrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            // X needs no rotation and keeps the offset inherited from GizmoItem; Y rotates about
            // (0, 0, 1) and Z about (0, 1, 0).
            if (axis != Axis.XAxis)
            {
                IPoint3D vector = N3DFactory.PrimitivesFactory.CreatePoint3D(0, (axis == Axis.ZAxis) ? 1 : 0, (axis == Axis.YAxis) ? 1 : 0);
                matrix.AddRotation(vector, AxisRotationDegree);
                // This assignment raises OnTransformsUpdated while m_ArrowHead is still null,
                // which is why the override checks for null.
                OffsetTransform = matrix;
            }

            switch (axis)
            {
                case Axis.XAxis:
                    m_Color = XAxisColor;
                    m_AxisChar = XAxisChar;
                    break;

                case Axis.YAxis:
                    m_Color = YAxisColor;
                    m_AxisChar = YAxisChar;
                    break;

                case Axis.ZAxis:
                    m_Color = ZAxisColor;
                    m_AxisChar = ZAxisChar;
                    break;
            }

            // Created after the offset is set and given a copy of it, with distance 100 so the
            // cone spans 100 to 130 along local X, between the line end and the label at 150.
            m_ArrowHead = new ArrowHeadGizmo(m_Color, OffsetTransform, LineLength);
        }

        internal double GetZDepth()
        {
            // Reads entry (2,0) of a copy of the composed final transform; no other entry is used.
            return FinalTransform.Get(2, 0);
        }

        public override void Paint(Graphics graphics)
        {
            Precondition.ArgumentNotNull(graphics, "graphics");
            GraphicsPath path = new GraphicsPath();
            path.AddLine(0, 0, LineLength, 0);
            // TransformPath returns a new path, so the source path and the transformed path are
            // each disposed separately.
            GraphicsPath transformedPath = TransformPath(path);
            path.Dispose();
            using (Pen pen = new Pen(m_Color, LineWidth))
            {
                graphics.DrawPath(pen, transformedPath);
            }
            transformedPath.Dispose();

            // The label size is measured on the first paint and cached after that; SizeF.IsEmpty
            // is true only while width and height are both zero.
            if (m_StringSize.IsEmpty)
            {
                m_StringSize = graphics.MeasureString(new string(m_AxisChar, 1), PaintFont);
            }
            PointF textLocationPoint = new PointF(StringLocation, 0);
            // The label anchor is transformed like the line, then shifted back by half the
            // measured size so the letter is centred on it.
            textLocationPoint = TransformPoint(textLocationPoint);
            TextRenderingHint originalRenderingHint = graphics.TextRenderingHint;
            CompositingMode originalMode = graphics.CompositingMode;
            // The rendering hint and compositing mode are switched for the label only and restored
            // right after, so later drawing on the same Graphics is unaffected.
            graphics.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
            graphics.CompositingMode = CompositingMode.SourceCopy;
            graphics.DrawString(new string(m_AxisChar, 1), PaintFont, new SolidBrush(m_Color), new PointF(textLocationPoint.X - m_StringSize.Width/2f, textLocationPoint.Y - m_StringSize.Height/2f));
            graphics.TextRenderingHint = originalRenderingHint;
            graphics.CompositingMode = originalMode;

            // Painted last so the cone covers the end of the line.
            m_ArrowHead.Paint(graphics);
        }

        protected override void OnTransformsUpdated(EventArgs args)
        {
            if (m_ArrowHead != null)
            {
                // Forwarding these builds the arrow head's final transform from the same camera,
                // object and screen values as this axis.
                m_ArrowHead.CameraTransform = CameraTransform;
                m_ArrowHead.ObjectTransform = ObjectTransform;
                m_ArrowHead.ScreenSize = ScreenSize;
            }
            base.OnTransformsUpdated(args);
        }

        #region nested types

        public enum Axis
        {
            XAxis,
            YAxis,
            ZAxis
        }

        #endregion
    }
}
