/*
 * Base for box-shaped outline drawings whose subclasses choose how the box snaps while it is still
 * being created. Setting AbsoluteCustomRectangle during creation routes the value through
 * AlignBoxOnCreation. AlignBoxToPoint is a helper subclasses can use to move a box so one of its
 * points lands on a target while keeping a minimum size. The hit region and the drawing both
 * depend on whether the fill color is transparent, so changing the fill to or from transparent
 * rebuilds the region.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement
{
    public abstract class Shape : OutlineDrawing
    {
        /// <summary>
        /// Designer container, released in Dispose when it was created.
        /// </summary>
        private IContainer components;

        #region Abstract methods

        /// <summary>
        /// Called only while IsInCreation is true; receives the requested rectangle and returns the
        /// one to store.
        /// </summary>
        protected abstract Rectangle AlignBoxOnCreation(Rectangle sourceRectangle);

        #endregion

        #region Constructors

        protected Shape(Rectangle absoluteCustomRectangle, EventHub eventHub)
            : base(absoluteCustomRectangle, eventHub)
        {
            InitializeComponent();
        }

        protected Shape(Point startPoint, Rectangle absoluteCustomRectangle, EventHub eventHub)
            : base(startPoint, absoluteCustomRectangle, eventHub)
        {
            InitializeComponent();
        }

        #endregion

        override public Rectangle AbsoluteCustomRectangle
        {
            get { return base.AbsoluteCustomRectangle; }
            set
            {
                Rectangle newValue = value;
                if (IsInCreation)
                {
                    newValue = AlignBoxOnCreation(newValue);
                }
                base.AbsoluteCustomRectangle = newValue;
            }
        }

        #region Graphic Path Access routine

        /// <summary>
        /// Return a graphic path that represent the shape of the default path encloses including selection, draghandle area.
        /// </summary>
        protected override Region CustomRegion
        {
            get
            {
                // With a transparent fill only the outline border counts for hits; otherwise the
                // area inside the outline path is added so clicks inside the shape hit.
                Region mergedRgn = new Region(GetOutlinePathBorder());

                Color fillColor = this.FillColor;
                // Colors are compared by ARGB value because Color equality also compares names;
                // only the exact ARGB of Transparent, alpha 0 white, counts as no fill.
                if (fillColor.ToArgb() != Color.Transparent.ToArgb())
                {
                    // add GetOutlinePathCopy() to protect interanl HitTest when there is no outline width.
                    mergedRgn.Xor(GetOutlinePathCopy());
                    mergedRgn.Union(GetOutlinePathCopy());

                    Region interalRgn = new Region(GetOutlinePathBorder());
                    // add GetOutlinePathCopy() to protect interanl HitTest when there is no outline width.
                    interalRgn.Union(GetOutlinePathCopy());

                    mergedRgn.Union(interalRgn);
                }

                if (IsSelected)
                {
                    Region draghandleRegion = base.CustomRegion;
                    // Removing the box itself leaves only the parts of the base region outside it,
                    // such as the drag handles. A selected shape with transparent fill therefore
                    // stays hollow for hits.
                    draghandleRegion.Exclude(GetRelativeCustomerRectangle());
                    mergedRgn.Union(draghandleRegion);
                }

                return mergedRgn;
            }
        }

        #endregion

        #region Overridable method

        protected override void DrawOutline(Graphics graphics)
        {
            base.DrawOutline(graphics);

            Color fillColor = this.FillColor;
            // The fill is painted before the outline so the stroke lies on top; a zero-width pen
            // draws nothing.
            if (fillColor.ToArgb() != Color.Transparent.ToArgb())
            {
                graphics.FillPath(new SolidBrush(this.FillColor), GetOutlinePathCopy());
            }
            if (OutlinePen.Width != 0.0F)
            {
                graphics.DrawPath(OutlinePen, GetOutlinePathCopy());
            }
        }

        protected override void OnFillColorChanged(Color oldColor)
        {
            base.OnFillColorChanged (oldColor);

            Color fillColor = this.FillColor;
            // The region differs only between transparent and non-transparent fill, so it is
            // rebuilt only when the color crosses that line; any other color change just repaints.
            if (fillColor.ToArgb() == Color.Transparent.ToArgb() ||
                oldColor.ToArgb() == Color.Transparent.ToArgb())
            {
                ResetRegion();
            }

            // Redraw it.
            Invalidate ();
        }

        #endregion

        /// <summary>
        /// Shifts the box by the distance from inputConnectionPointOnRect to targetConnectionPoint,
        /// then raises width and height to MinimumShapeSize where smaller. Example: box at (10,20),
        /// target (100,100), point on rect (12,22): the new top-left is (10+100-12, 20+100-22) =
        /// (98,98).
        /// </summary>
        protected Rectangle AlignBoxToPoint(Rectangle rectangleToUpdate, Point targetConnectionPoint,
            Point inputConnectionPointOnRect)
        {
            Point upperLeftPoint = new Point(
                rectangleToUpdate.Left + targetConnectionPoint.X - inputConnectionPointOnRect.X,
                rectangleToUpdate.Top + targetConnectionPoint.Y - inputConnectionPointOnRect.Y);
            return new Rectangle(upperLeftPoint,
                new Size(Math.Max(rectangleToUpdate.Width, GraphicDrawing.MinimumShapeSize.Width),
                         Math.Max(rectangleToUpdate.Height, GraphicDrawing.MinimumShapeSize.Height)));
        }

        #region Dispose method

        /// <summary>
        /// Releases the designer container only on explicit disposal, then always lets the base
        /// class release its own resources.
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
        #endregion

        #region Windows Form Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() 
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "Shape";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
