/*
 * Draws one small round handle at a corner, edge or rotation point of a drawing and tests whether
 * a point hits it. The handle occupies a square of Length pixels whose top-left is the given
 * position. Draw paints a filled, black-outlined ellipse in that square using the Graphics'
 * current transform. HitTest uses an ellipse one pixel larger on every side, moved by the rotation
 * matrix.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement
{
    public class DragHandle
    {
        #region Static fields

        static readonly Pen DrawPen = new Pen(Color.Black);
        static readonly int HandleLength = 7;
        #endregion

        #region Handle type enum

        public enum DragHandleType
        {
            TopLeft,
            Top,
            TopRight,
            Right,
            BottomRight,
            Bottom,
            BottomLeft,
            Left,
            Rotate
        }
        #endregion

        #region Constructors

        /// <summary>
        /// position is the top-left corner of the handle's square, not its center.
        /// </summary>
        public DragHandle(Point position, DragHandleType type, Matrix rotationMatrix)
        { 
            m_type = type;
            m_rect = new Rectangle(position, new Size(Length, Length));
            m_RotationMatrix = rotationMatrix;
        }

        /// <summary>
        /// new Matrix() is the identity, so hit tests use the square where it lies.
        /// </summary>
        public DragHandle(Point position, DragHandleType type)
            : this (position, type, new Matrix())
        { }

        public DragHandle(Point position, DragHandleType type, Matrix rotationMatrix, Color fillColor)
            : this (position, type, rotationMatrix)
        { 
            m_FillBrush = new SolidBrush(fillColor);
        }
        #endregion

        #region Member variables

        Rectangle m_rect;
        /// <summary>
        /// Initialized to white before any constructor body runs; the color constructor replaces
        /// it.
        /// </summary>
        Brush m_FillBrush = new SolidBrush(Color.White);
        DragHandleType m_type;
        Matrix m_RotationMatrix = new Matrix();
        #endregion

        #region Properties

        public DragHandleType Type
        {
            get { return m_type; }
        }

        public static int Length
        {
            get { return HandleLength; }
        }

        /// <summary>
        /// Builds a new path on each access, so a caller may transform it without changing the
        /// handle. Example: a square at (10,10) of size 7 gives an ellipse bounded at (9,9) with
        /// size 9.
        /// </summary>
        public GraphicsPath Path
        {
            get
            {
                GraphicsPath thisPath = new GraphicsPath();
                thisPath.AddEllipse(EnlargeRectangle(m_rect));
                return thisPath;
            }
        }
        #endregion

        #region Help methods

        private Rectangle EnlargeRectangle(Rectangle rect)
        {
            return new Rectangle(rect.X - 1, rect.Y - 1,
                rect.Width + 2, rect.Height + 2);
        }
        #endregion

        #region Public methods

        public void Draw(Graphics graphics)
        {
            Precondition.ArgumentNotNull(graphics, "Framework.ObjectManagement.GraphicDrawingManagement.DragHandle->Draw()->graphics");

            graphics.FillEllipse(m_FillBrush, m_rect);
            graphics.DrawEllipse(DrawPen, m_rect);
        }

        public bool HitTest(Point testPoint)
        {
            Precondition.ArgumentNotNull(testPoint, "Framework.ObjectManagement.GraphicDrawingManagement.DragHandle->HitTest()->testPoint");

            // Path returns a fresh copy, so applying the rotation here leaves later calls
            // unaffected.
            GraphicsPath thisPath = Path;
            thisPath.Transform(m_RotationMatrix);
            return thisPath.IsVisible(testPoint);
        }

        #endregion

    }
}
