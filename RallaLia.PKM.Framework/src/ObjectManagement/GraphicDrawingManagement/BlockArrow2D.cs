/*
 * Defines a filled block arrow shape that points right in its own frame and is rotated as a whole
 * by RotationDegree. RecalculateOutlinePath builds the seven-point polygon from OutlineRectangle.
 * The head takes the right quarter of the width, and the shaft is half the height, centred. When
 * the arrow is created from a start point, AlignBoxOnCreation sizes and centres the box on
 * ConnectionPoint and picks a 0 or 180 degree rotation. GetShapeLocalConnectionPoint reports the
 * tip after that rotation is applied.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Events;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

namespace RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement
{
    public class BlockArrow2D : Shape
    {
        #region Constants and Fields

        /// <summary>
        /// Determine the size of the head arrow
        /// </summary>
        private static readonly double ArrowHeadHorizontalPercentage = 0.25;
        private static readonly double ArrowHeadVerticalPercentage = 0.25;

        /// <summary>
        /// Designer container created in InitializeComponent and disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Both constructors apply this fill after InitializeComponent.
        /// </summary>
        private static readonly Color DefaultBackgroundColor = Color.Red;

        #endregion
        
        #region Public Methods
          
        public override IOutlineDrawing Clone()
        {
            // The copy is built from the same absolute rectangle and event hub, and CopyProperties
            // then carries over this shape's remaining state.
            BlockArrow2D result = new BlockArrow2D(this.AbsoluteCustomRectangle, CurrentEventHub);
            this.CopyProperties(result);
            return result;
        }
        #endregion   

        #region Constructor
        public BlockArrow2D(Rectangle absoluteCustomRectangle, EventHub eventHubKey)
            : base(absoluteCustomRectangle, eventHubKey)
        {
            this.InitializeComponent();
            this.FillColor = BlockArrow2D.DefaultBackgroundColor;
        }

        public BlockArrow2D(Point startPoint, Rectangle absoluteCustomRectangle, EventHub eventHubKey)
            : base(startPoint, absoluteCustomRectangle, eventHubKey)
        {
            this.InitializeComponent();
            this.FillColor = BlockArrow2D.DefaultBackgroundColor;
            // The box computed here is not assigned, so only the RotationDegree it sets takes
            // effect.
            this.AlignBoxOnCreation(absoluteCustomRectangle);
        }
        #endregion

        public override Point GetShapeLocalConnectionPoint(Rectangle rect)
        {
            // The connection point is the arrow tip: the midpoint of the right edge, after
            // rotation.
            return this.GetRightVerticalMidPoint(rect);
        }

        #region Overriden Methods

        protected override GraphicsPath RecalculateOutlinePath()
        {
            GraphicsPath result = new GraphicsPath();
            
            //define the points for the arrow 
            Rectangle rect = this.OutlineRectangle;
            List<Point> points = new List<Point>();
            // Points run clockwise from the tip. For rect (0,0,100,40) they are (100,20), (75,0),
            // (75,10), (0,10), (0,30), (75,30) and (75,40).
            points.Add(new Point(rect.Right, rect.Top + (rect.Height / 2)));
            // The head's back edge sits a quarter of the width in from the right, truncated to an
            // int.
            points.Add(new Point(rect.Right - (int)(rect.Width * BlockArrow2D.ArrowHeadHorizontalPercentage), rect.Top));
            points.Add(new Point(rect.Right - (int)(rect.Width * BlockArrow2D.ArrowHeadHorizontalPercentage), rect.Top + (int)(rect.Height * BlockArrow2D.ArrowHeadVerticalPercentage)));
            points.Add(new Point(rect.Left, rect.Top + (int)(rect.Height * BlockArrow2D.ArrowHeadVerticalPercentage)));
            points.Add(new Point(rect.Left, rect.Bottom - (int)(rect.Height * BlockArrow2D.ArrowHeadVerticalPercentage)));
            points.Add(new Point(rect.Right - (int)(rect.Width * BlockArrow2D.ArrowHeadHorizontalPercentage), rect.Bottom - (int)(rect.Height * BlockArrow2D.ArrowHeadVerticalPercentage)));
            points.Add(new Point(rect.Right - (int)(rect.Width * BlockArrow2D.ArrowHeadHorizontalPercentage), rect.Bottom));
            result.AddPolygon(points.ToArray());

            return result;
        }

        protected override Rectangle AlignBoxOnCreation(Rectangle sourceRectangle)
        {
            //align the shape so that it's connection point is aligned with the ConnectionPoint property
            int height = Math.Max(sourceRectangle.Height * 2, GraphicDrawing.MinimumShapeSize.Height);
           
            Rectangle align = new Rectangle(sourceRectangle.X, 
                                            this.ConnectionPoint.Y - (height / 2), 
                                            sourceRectangle.Width, 
                                            height);
            
           // If the source box extends right of ConnectionPoint.X, the arrow is flipped 180
           // degrees.
           bool rightConnect = (sourceRectangle.Right > this.ConnectionPoint.X);
           if (rightConnect == true)
           {
               this.RotationDegree = 180;
           }
           else
           {
               this.RotationDegree = 0;
           }

            //make size bigger so that rotation is possible
            if (align.Width < GraphicDrawing.MinimumShapeSize.Width)
            {
                int diff = GraphicDrawing.MinimumShapeSize.Width - align.Width;
                align.Width += diff;
                // A non-flipped arrow grows leftward so its right edge stays put. For example,
                // width 10 with a minimum of 30 gives diff 20, so X moves 20 to the left.
                if (rightConnect == false)
                {
                    align.X -= diff;
                }
            }
                    
           
            return align;
        }

        #endregion
        #region private method

        private Point GetRightVerticalMidPoint(Rectangle sourceRectangle)
        {
            Point point = new Point(sourceRectangle.Right, sourceRectangle.Top + (sourceRectangle.Height / 2));

            // A one-point path lets the rotation matrix be applied through GraphicsPath.Transform.
            GraphicsPath tempPath = new GraphicsPath();
            tempPath.AddLine(point, point);
            tempPath.Transform(this.GetAbsoluteRotationMatrix());

            PointF tempPoint = (System.Drawing.PointF)tempPath.PathPoints.GetValue(0);
            // Convert.ToInt32 rounds half to even, so 2.5 becomes 2.
            return new Point(Convert.ToInt32(tempPoint.X), Convert.ToInt32(tempPoint.Y));
        }
        #endregion


        #region Windows Designer
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
        #endregion
    }
}
