using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using N3D = RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints
{
    /// <summary>
    /// A line on the constraint showing where one moving part starts and ends.
    /// </summary>
    internal class EndPointGizmo : GizmoItem
    {
        private static readonly Color EndPointAColor = Color.Yellow;
        private static readonly Color EndPointBColor = Color.Blue;
        /// <summary>
        /// Radius in screen pixels of the dots drawn at each end of the line.
        /// </summary>
        private static readonly int EndPointRadius = 6;

        // line width for the dotted line indicating the moving part is in the constraint middle
        private static readonly int LineWidth = 5;

        /// <summary>
        /// The type of end point used to determine the color of the gizmo.
        /// </summary>
        public enum EndPointType
        {
            /// <summary>
            /// First part constrained
            /// </summary>
            PartA,

            /// <summary>
            /// Second part constrained
            /// </summary>
            PartB,
        }

        /// <summary>
        /// Kept for reference only; the colour is settled in the constructor.
        /// </summary>
        private EndPointType m_EndPointType;
        private double m_StartPosition;
        private double m_EndPosition;
        private Color m_EndPointColor;
        private bool m_IsVisible = true;
        #region Properties
        /// <summary>
        /// Gets and sets the start position of the line gizmo.
        /// </summary>
        public double StartPosition    
        {
            get { return m_StartPosition; }
            set { m_StartPosition = value; }
        }

        /// <summary>
        /// Gets and sets the end position of the line gizmo.
        /// </summary>
        public double EndPosition
        {
            get { return m_EndPosition; }
            set { m_EndPosition = value; }
        }


        /// <summary>
        /// Gets and sets value indicating whether the gizmo is visible.
        /// </summary>
        public bool IsVisible
        {
            get { return this.m_IsVisible; }
            set { this.m_IsVisible = value; }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public EndPointGizmo(EndPointType endPointType)
        {
            m_EndPointType = endPointType;

            // Any value outside the two known ones leaves the colour at default(Color), which is
            // Color.Empty.
            switch (endPointType)
            {
                case EndPointType.PartA:
                    m_EndPointColor = EndPointAColor;
                    break;
                case EndPointType.PartB:
                    m_EndPointColor = EndPointBColor;
                    break;
                default:
                    break;
            }

            // Scale correction is switched off for end-point gizmos.
            UseScaleCorrection = false;
        }

        /// <summary>
        /// Constructor allowing for an aribtrary color to be set.
        /// </summary>
        public EndPointGizmo(EndPointType type, Color specialColor) : this(type)
        {
            // Rejects only Color.Empty, which is the same value an unknown EndPointType leaves in
            // place.
            Precondition.Argument(specialColor != Color.Empty, "Invalid color for drawing");
            m_EndPointColor = specialColor;
        }

        #endregion


        #region methods
        /// <summary>
        /// Handles drawing the gizmo.
        /// </summary>
        public override void Paint(Graphics graphics)
        {
            // The visibility check comes before the argument check, so a hidden gizmo accepts a
            // null Graphics.
            if (m_IsVisible == true)
            {
                Precondition.ArgumentNotNull(graphics, "graphics");

                    // Positions run along the local Y axis; X is always 0, so the line follows the
                    // constraint direction.
                    PointF startPoint = new PointF(0, (float)this.StartPosition);
                    PointF endPoint = new PointF(0, (float)this.EndPosition);

                    startPoint = this.TransformPoint(startPoint);
                    endPoint = this.TransformPoint(endPoint);
                 
                    using (Pen pen = new Pen(this.m_EndPointColor, (float)LineWidth))
                    {
                        pen.DashStyle = DashStyle.Dash;
                        
                        graphics.DrawLine(pen, startPoint,endPoint);
                    }
          
                    using (SolidBrush brush = new SolidBrush(this.m_EndPointColor))
                    {
                        // The ellipses are placed after transformation, so the dots stay a fixed
                        // pixel size whatever the view scale.
                        graphics.FillEllipse(brush,
                        startPoint.X - EndPointRadius, startPoint.Y - EndPointRadius,
                        EndPointRadius * 2, EndPointRadius * 2);

                        graphics.FillEllipse(brush,
                         endPoint.X - EndPointRadius, endPoint.Y - EndPointRadius,
                         EndPointRadius * 2, EndPointRadius * 2);
                    }
            }
        }
        #endregion

        /// <summary>
        /// Gets an array of two PointF so the gizmo can be highlighted when selected.
        /// </summary>
        public System.Collections.Generic.ICollection<PointF>
            GetTransformedEndPointsOnScreen()
        {
            // Always returns exactly two points, start then end, built the same way as in Paint so
            // highlighting and the redraw region line up with the drawing.
            return new System.Collections.Generic.List<PointF>
                {
                    TransformPoint(new PointF(0, (float)StartPosition)),
                    TransformPoint(new PointF(0, (float)EndPosition))
                };
        }
    }
}
