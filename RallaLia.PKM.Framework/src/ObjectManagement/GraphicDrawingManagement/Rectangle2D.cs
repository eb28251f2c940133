/*
 * Defines a rectangle shape whose outline path is its outline rectangle and whose connection point
 * is its rotated centre. Both constructors run the designer setup, and the start-point constructor
 * then realigns the absolute rectangle using startPoint and that rectangle's centre.
 * AlignBoxOnCreation doubles a box about its centre and aligns it with this shape's centre.
 * GetCenterPoint supplies every centre used here: it clamps the box to the minimum shape size and
 * rotates the result by the shape's absolute rotation matrix.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;


namespace RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement
{
    public class Rectangle2D : Shape				
	{
        #region IOutlineDrawingBase Interface

        /// <summary>
        /// The copy gets the same absolute rectangle and event hub, and then CopyProperties is
        /// applied to it.
        /// </summary>
        public override IOutlineDrawing Clone()
        {
            Rectangle2D clone = new Rectangle2D(AbsoluteCustomRectangle,
                                                CurrentEventHub);
            CopyProperties(clone);
            return clone;
        }

        #endregion

		/// <summary>
		/// Designer container, disposed together with the shape when disposing is true.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public Rectangle2D(Rectangle absoluteCustomRectangle,RallaLia.PKM.Events.EventHub eventHub) : base(absoluteCustomRectangle,eventHub)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

        /// <summary>
        /// InitializeComponent must run first. The realignment then uses the base-constructed
        /// AbsoluteCustomRectangle and the current rotation.
        /// </summary>
        public Rectangle2D(Point startPoint, Rectangle absoluteCustomRectangle, RallaLia.PKM.Events.EventHub eventHubKey)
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
        /// Connectors attach to the rotated centre of the given rectangle.
        /// </summary>
        public override Point GetShapeLocalConnectionPoint(Rectangle rect)
        {
            return GetCenterPoint(rect);
        }

        protected override GraphicsPath RecalculateOutlinePath()
        {
            GraphicsPath path = new GraphicsPath();
            // The path traces OutlineRectangle edge for edge; no rotation is applied at this step.
            path.AddRectangle(OutlineRectangle);
            return path;
        }

        protected override Rectangle AlignBoxOnCreation(Rectangle sourceRectangle)
        {
            // Example: a 30x10 box at (0,0) becomes a 60x20 box at (-15,-5), and both are centred
            // on (15,5).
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
            // Dimensions below MinimumShapeSize are raised to it before halving. With a 10x10
            // minimum, a 4x4 box at (20,20) gives (25,25) before rotation.
            Point p = new Point(sourceRectangle.Left + Math.Max(sourceRectangle.Width, GraphicDrawing.MinimumShapeSize.Width) / 2,
                                sourceRectangle.Top + Math.Max(sourceRectangle.Height, GraphicDrawing.MinimumShapeSize.Height) / 2);
            // A degenerate line makes the path carry exactly one point through the rotation
            // transform.
            GraphicsPath path = new GraphicsPath();
            path.AddLine(p,p);
            path.Transform( GetAbsoluteRotationMatrix() );
            PointF pT = (PointF)path.PathPoints.GetValue(0);
            // Rounds to the nearest integer, with halves going to the even neighbour.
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
		/// Sets up the container and font-based autoscaling before any geometry is computed.
		/// </summary>
		private void InitializeComponent() 
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
	}
}
