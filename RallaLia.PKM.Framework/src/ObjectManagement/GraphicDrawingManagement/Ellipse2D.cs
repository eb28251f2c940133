/*
 * Defines an ellipse shape that fills its outline rectangle and uses its centre as its connection
 * point. Both constructors run the designer setup first. The start-point constructor then realigns
 * the absolute rectangle using startPoint and the rectangle's own centre. GetCenterPoint is the
 * shared helper behind construction, AlignBoxOnCreation and the connection point. It clamps the
 * box to the minimum shape size and then rotates the centre by the shape's absolute rotation
 * matrix.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;


namespace RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement
{
    public class Ellipse2D : Shape				
	{
        #region IOutlineDrawingBase Interface

        /// <summary>
        /// Builds the copy from the absolute rectangle and the current event hub, then runs
        /// CopyProperties on it before returning it.
        /// </summary>
        public override IOutlineDrawing Clone()
        {
            Ellipse2D clone = new Ellipse2D(AbsoluteCustomRectangle,
                                            CurrentEventHub);
            CopyProperties(clone);
            return clone;
        }

        #endregion

		/// <summary>
		/// Designer container, created in InitializeComponent and disposed only when Dispose is
		/// called with disposing true.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public Ellipse2D(Rectangle absoluteCustomRectangle,RallaLia.PKM.Events.EventHub eventHub) : base(absoluteCustomRectangle,eventHub)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

        /// <summary>
        /// InitializeComponent runs before the realignment. The realignment reads the
        /// AbsoluteCustomRectangle set by the base constructor and rotates its centre with the
        /// current rotation matrix.
        /// </summary>
        public Ellipse2D(Point startPoint, Rectangle absoluteCustomRectangle, RallaLia.PKM.Events.EventHub eventHubKey)
            : base(startPoint, absoluteCustomRectangle, eventHubKey)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            AbsoluteCustomRectangle = AlignBoxToPoint(AbsoluteCustomRectangle,
                                                      startPoint,
                                                      GetCenterPoint(
                                                          AbsoluteCustomRectangle));
		}

        /// <summary>
        /// Connectors attach to the rotated middle of the given rectangle, not to a point on the
        /// ellipse's edge.
        /// </summary>
        public override Point GetShapeLocalConnectionPoint(Rectangle rect)
        {
            return GetCenterPoint(rect);
        }

        protected override GraphicsPath RecalculateOutlinePath()
        {
            GraphicsPath path = new GraphicsPath();
            // The ellipse is inscribed in OutlineRectangle, so a square outline gives a circle.
            path.AddEllipse(OutlineRectangle);
            return path;
        }

        protected override Rectangle AlignBoxOnCreation(Rectangle sourceRectangle)
        {
            // The box is doubled about its own centre. For example, a 10x20 box at (100,100)
            // becomes a 20x40 box at (95,90), and both have centre (105,110).
            Rectangle rect = new Rectangle(sourceRectangle.X - (sourceRectangle.Width / 2),
                                           sourceRectangle.Y - (sourceRectangle.Height / 2),
                                           sourceRectangle.Width * 2,
                                           sourceRectangle.Height * 2);
            return AlignBoxToPoint(rect,
                                   GetCenterPoint(AbsoluteCustomRectangle),
                                   GetCenterPoint(rect));
        }

        private Point GetCenterPoint(Rectangle sourceRectangle)
        {
            // Size is clamped up to MinimumShapeSize before halving. With a 10x10 minimum, a 0x0
            // box at (50,50) gives (55,55) before rotation.
            Point p = new Point(sourceRectangle.Left + Math.Max(sourceRectangle.Width, GraphicDrawing.MinimumShapeSize.Width) / 2,
                                sourceRectangle.Top + Math.Max(sourceRectangle.Height, GraphicDrawing.MinimumShapeSize.Height) / 2);
            // A one-point line lets GraphicsPath.Transform rotate a single point. PathPoints[0]
            // then holds the rotated result.
            GraphicsPath path = new GraphicsPath();
            path.AddLine(p, p);
            path.Transform(GetAbsoluteRotationMatrix());
            PointF pT = (PointF)path.PathPoints.GetValue(0);
            // Convert.ToInt32 rounds to the nearest integer and sends halves to the even one, so
            // 54.5 becomes 54.
            return new Point(Convert.ToInt32(pT.X), Convert.ToInt32(pT.Y));
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Creates the container and sets font-based autoscaling. Both constructors call this
		/// before any geometry work.
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
	}
}
