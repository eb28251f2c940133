/*
 * Draws a straight line inside a bounding rectangle, optionally with a white border fill under it
 * and an arrowhead at its end. The line's direction (NW, SE, NE or SW) decides which two corners
 * of that rectangle the path joins. RecalculateOutlinePath derives the start and end points from
 * the direction, and the handles, the connection point and the horizontal and vertical checks all
 * read those stored points. Resizing can flip the direction when a drag carries an edge past the
 * opposite one. SetEndPoints rebuilds both direction and rectangle from two absolute points, and
 * the direction and both flags survive cloning and XML round trips.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Xml;
using System.Xml.XPath;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement
{
	public class Line2D : OutlineDrawing
	{
		/// <summary>
		/// Colour painted over the border path before the line is stroked, when the line is
		/// bordered.
		/// </summary>
		private static readonly Color BorderFillColor = Color.White;
		/// <summary>
		/// Height of the arrowhead triangle and the base inset given to the custom end cap; the
		/// triangle's base runs from x = -2 to x = 2, so it is as wide as it is tall.
		/// </summary>
		private static readonly int ArrowCapLength = 4;

		private bool m_IsBorderedLine;
		private bool m_IsArrowLine;

		/// <summary>
		/// Start and end of the line relative to the drawing's rectangle; only
		/// RecalculateOutlinePath writes them.
		/// </summary>
		private Point m_StartPoint;
		private Point m_EndPoint;

		/// <summary>
		/// Stays None until a direction is given; with None no outline path is built and no
		/// resizing handles are produced.
		/// </summary>
		private LineDirection m_LineDirection = LineDirection.None;

		private IContainer components;
	
	    #region Property
		public bool IsArrowLine {
			get { return m_IsArrowLine; }
		}

		public bool IsBorderedLine {
			get { return m_IsBorderedLine; }
		}

		public LineDirection LineDirection
		{
            get { return m_LineDirection; }
            set { m_LineDirection = value; }
		}

		/// <summary>
		/// Compares the stored relative points, so it reflects the last path recalculation; a line
		/// whose Y values were moved to their midpoint by RecalculateOutlinePath reads as
		/// horizontal.
		/// </summary>
		public bool IsHorizontal
		{
			get {
				Precondition.ObjectNotNull(m_StartPoint, "m_StartPoint");
				Precondition.ObjectNotNull(m_EndPoint, "m_EndPoint");
				return (m_StartPoint.Y == m_EndPoint.Y); 
			}
		}

		/// <summary>
		/// Same as IsHorizontal, but true when both points share an X value.
		/// </summary>
		public bool IsVertical
		{
			get {
				Precondition.ObjectNotNull(m_StartPoint, "m_StartPoint");
				Precondition.ObjectNotNull(m_EndPoint, "m_EndPoint");
				return (m_StartPoint.X == m_EndPoint.X);
			}
		}
		#endregion


	    #region Constructor
		/// <summary>
		/// Builds the bounding rectangle of two absolute points, placing its corner at the smaller
		/// coordinates and sizing it by their absolute differences, and derives the direction from
		/// the start-to-end vector. Example: (30,40) to (10,10) gives rectangle (10,10,20,30) and
		/// direction NW.
		/// </summary>
		public Line2D(Point startPoint, Point endPoint, bool isBorderedLine, bool isArrowLine, EventHub eventHub)
			: this(startPoint, new Rectangle(Math.Min(startPoint.X, endPoint.X), Math.Min(startPoint.Y, endPoint.Y), Math.Abs(startPoint.X - endPoint.X), Math.Abs(startPoint.Y - endPoint.Y)), isBorderedLine, isArrowLine, GetLineDirection(startPoint, endPoint), eventHub) 
		{
		}

		/// <summary>
		/// Builds the line from a rectangle and a known direction, as Clone does; the connection
		/// point is the rectangle's position plus the start point as it stands after
		/// UpdateOutlinePath.
		/// </summary>
		internal Line2D(Rectangle absoluteCustomRectangle, bool isBorderedLine, bool isArrowLine, LineDirection lineDirection, EventHub eventHub)
			: base(absoluteCustomRectangle, eventHub) {
			InitializeComponent();

			// Set Properties
			m_IsBorderedLine = isBorderedLine;
			m_IsArrowLine = isArrowLine;
            m_LineDirection = lineDirection;
			UpdateOutlinePath();

			ConnectionPoint = new Point(AbsoluteCustomRectangle.X + m_StartPoint.X, AbsoluteCustomRectangle.Y + m_StartPoint.Y);
		}

        /// <summary>
        /// Used by the public constructor; the start point goes to the base constructor, and no
        /// connection point is set here.
        /// </summary>
        internal Line2D(Point startPoint, Rectangle absoluteCustomRectangle, bool isBorderedLine, bool isArrowLine, LineDirection lineDirection, EventHub eventHub)
			: base(startPoint, absoluteCustomRectangle, eventHub) {
			InitializeComponent();

			// Set Properties
			m_IsBorderedLine = isBorderedLine;
			m_IsArrowLine = isArrowLine;
			m_LineDirection = lineDirection;
			UpdateOutlinePath();
		}
		#endregion


		#region Override - Method
		/// <summary>
		/// Rebuilds the line from the current absolute rectangle and direction, then copies the
		/// base state and the line's flags onto the new instance.
		/// </summary>
		public override IOutlineDrawing Clone() {
			Line2D cloneObject = new Line2D(AbsoluteCustomRectangle, m_IsBorderedLine, m_IsArrowLine, m_LineDirection, CurrentEventHub);
			CopyProperties(cloneObject);
			
			return cloneObject;
		}
        #endregion

        #region serialize
        /// <summary>
        /// Writes the arrow, border and direction attributes after the base attributes; Deserialize
        /// reads the same three names back.
        /// </summary>
        internal override void Serialize(XmlElement xmlElement)
        {
            base.Serialize(xmlElement);
            xmlElement.SetAttribute(Serializer.XmlName.IsArrowLine, XmlConvert.ToString(IsArrowLine));
            xmlElement.SetAttribute(Serializer.XmlName.IsBorderedLine, XmlConvert.ToString(IsBorderedLine));
            xmlElement.SetAttribute(Serializer.XmlName.Direction, Serializer.GetXmlString(LineDirection));
        }

        internal override void Deserialize(XPathNavigator xPathNode, Size viewportSize, IHierarchyNodeCollection allParts)
        {
            base.Deserialize(xPathNode, viewportSize, allParts);
            // GetAttribute returns an empty string for a missing attribute, and
            // XmlConvert.ToBoolean rejects that with a FormatException, so both flags must be
            // present in the XML.
            m_IsArrowLine = XmlConvert.ToBoolean(xPathNode.GetAttribute(Serializer.XmlName.IsArrowLine, string.Empty));
            m_IsBorderedLine = XmlConvert.ToBoolean(xPathNode.GetAttribute(Serializer.XmlName.IsBorderedLine, string.Empty));
            m_LineDirection = (LineDirection)Serializer.GetEnumFromXmlString(xPathNode.GetAttribute(Serializer.XmlName.Direction, string.Empty), typeof(LineDirection));
            // The path is rebuilt because the loaded direction decides which corners the stored
            // points come from.
            UpdateOutlinePath();
        }
        #endregion

        /// <summary>
        /// Fits the line to two absolute points by recomputing the direction and spanning both
        /// points with a rectangle. Each side is at least the matching MinSize dimension, so a
        /// purely horizontal or vertical line still gets a non-empty rectangle. Each property is
        /// assigned only when its value changes.
        /// </summary>
        public void SetEndPoints(Point startPoint, Point endPoint)
		{
			LineDirection newDirect = GetLineDirection(startPoint, endPoint);
			if (newDirect != LineDirection)
			{
				LineDirection = newDirect;
			}

			Rectangle newCustomRect = new Rectangle(Math.Min(startPoint.X, endPoint.X), Math.Min(startPoint.Y, endPoint.Y), Math.Max(Math.Abs(startPoint.X - endPoint.X), MinSize.Width), Math.Max(Math.Abs(startPoint.Y - endPoint.Y), MinSize.Height));
			if (!newCustomRect.Equals(AbsoluteCustomRectangle)) {
				AbsoluteCustomRectangle = newCustomRect;
			}
		}

		/// <summary>
		/// The rect argument is not used; the end point is moved from local coordinates by Left and
		/// Top.
		/// </summary>
		public override Point GetShapeLocalConnectionPoint(Rectangle rect)
		{
			// Always return the endpoint of the line as connection point.
			return new Point(m_EndPoint.X + Left, m_EndPoint.Y + Top);
		}


		#region Override - property
		/// <summary>
		/// Clamps the width to at least 1, so 0 or -3 both become 1.
		/// </summary>
		public override int OutlineWidth {
			set {
                base.OutlineWidth = Math.Max(1, value);
			}
		}

	
		/// <summary>
		/// The region is the border outline path; while the line is selected and has a direction,
		/// each resizing handle's path is added so the handles belong to the region too.
		/// </summary>
		protected override Region CustomRegion {
			get {
				Region retCustomRegion = new Region(GetOutlinePathBorder());
				if (IsSelected && !LineDirection.Equals(LineDirection.None))
				{
					foreach (DragHandle dragHandle in GetResizingHandles())
					{
						retCustomRegion.Union(dragHandle.Path);
					}
				}
				return retCustomRegion;
			}
		}

		/// <summary>
		/// An arrow line adds twice the outline width to the base thickness; for example, width 3
		/// adds 6.
		/// </summary>
		protected override int OutlineThickness {
			get {
				int retThickness = base.OutlineThickness;
				if (m_IsArrowLine) {
					retThickness += OutlineWidth * 2;
				}
				return retThickness;
			}
		}

		///<summary>
		///	Checks whether the resizing border is visible for the drawing object.
		///</summary>
		protected override bool IsResizingBorderVisible {
			get { return false; }
		}

		///<summary>
		///	Checks whether the rotation handle is visible for the drawing object.
		///</summary>
		protected override bool IsRotationHandleVisible {
			get { return false; }
		}
		#endregion



		#region Override - private method
		///<summary>
		///	Returns a list of drag handles used to resize the drawing object.
		///</summary>
		protected override List<DragHandle> GetResizingHandles() {
			List<DragHandle> retHandles = new List<DragHandle>();
			// Each handle position is moved half a handle length up and to the left of its end
			// point, so a handle of that length centres on the point.
			int endMarkerSize = DragHandle.Length / 2;
			Point start = new Point(m_StartPoint.X - endMarkerSize, m_StartPoint.Y - endMarkerSize);
			Point end = new Point(m_EndPoint.X - endMarkerSize, m_EndPoint.Y - endMarkerSize);
			// The handle type follows the rectangle corner each point sits on, matching
			// RecalculateOutlinePath; for NW the end is top-left and the start bottom-right. With
			// None the list comes back empty.
			switch (m_LineDirection)
			{
			case LineDirection.NW:
				retHandles.Add(new DragHandle(end, DragHandle.DragHandleType.TopLeft, GetRelativeRotationMatrix()));
				retHandles.Add(new DragHandle(start, DragHandle.DragHandleType.BottomRight, GetRelativeRotationMatrix()));
				break;
			case LineDirection.SE:
				retHandles.Add(new DragHandle(start, DragHandle.DragHandleType.TopLeft, GetRelativeRotationMatrix()));
				retHandles.Add(new DragHandle(end, DragHandle.DragHandleType.BottomRight, GetRelativeRotationMatrix()));
				break;
			case LineDirection.NE:
				retHandles.Add(new DragHandle(end, DragHandle.DragHandleType.TopRight, GetRelativeRotationMatrix()));
				retHandles.Add(new DragHandle(start, DragHandle.DragHandleType.BottomLeft, GetRelativeRotationMatrix()));
				break;
			case LineDirection.SW:
				retHandles.Add(new DragHandle(start, DragHandle.DragHandleType.TopRight, GetRelativeRotationMatrix()));
				retHandles.Add(new DragHandle(end, DragHandle.DragHandleType.BottomLeft, GetRelativeRotationMatrix()));
				break;
			}
			return retHandles;
		}

		///<summary>
		///	Copies the properties of the context object to the destination object.
		///</summary>
		protected override void CopyProperties(GraphicDrawing destinationObject) {
			// Only another Line2D is accepted; base state is copied first, then the line's own
			// flags and direction.
			Line2D destinationLine = destinationObject as Line2D;
			Precondition.Check(destinationLine != null, "Framework.ObjectManagement.GraphicDrawingManagement.DrawingLine.CopyProperties().destinationObject is in wrong type");

			base.CopyProperties(destinationObject);

			destinationLine.m_IsArrowLine = m_IsArrowLine;
			destinationLine.m_IsBorderedLine = m_IsBorderedLine;
			destinationLine.m_LineDirection = m_LineDirection;
		}

		///<summary>
		///	Recalculates the outline path.
		///</summary>
		protected override GraphicsPath RecalculateOutlinePath() {
			// Without a direction there is no path, and null is returned.
			if (m_LineDirection == LineDirection.None)
			{
				return null;
			}

			GraphicsPath outlinePath = new GraphicsPath();
			Rectangle customerRect = GetRelativeCustomerRectangle();
			Point startPoint = new Point();
			Point endPoint = new Point();
			// Each direction names where the end lies from the start, and the points are the
			// matching opposite corners of the relative rectangle; NE, for example, runs from
			// bottom-left to top-right.
			switch(m_LineDirection)
			{
			case LineDirection.NW:
				startPoint = new Point(customerRect.Right, customerRect.Bottom);
				endPoint = new Point(customerRect.Left, customerRect.Top);
				break;
			case LineDirection.SE:
				startPoint = new Point(customerRect.Left, customerRect.Top);
				endPoint = new Point(customerRect.Right, customerRect.Bottom);
				break;
			case LineDirection.NE:
				startPoint = new Point(customerRect.Left, customerRect.Bottom);
				endPoint = new Point(customerRect.Right, customerRect.Top);
				break;
			case LineDirection.SW:
				startPoint = new Point(customerRect.Right, customerRect.Top);
				endPoint = new Point(customerRect.Left, customerRect.Bottom);
				break;
			}

			int xDis = endPoint.X - startPoint.X;
			int yDis = endPoint.Y - startPoint.Y;
			// When the horizontal span equals MinSize.Height, both X values move to their midpoint
			// and the line becomes vertical; otherwise, when the vertical span equals
			// MinSize.Width, the Y values meet instead. With a minimum of 4, X values of 10 and 14
			// both become 12.
			if (Math.Abs(xDis) == MinSize.Height) 
			{
				startPoint.X = endPoint.X = (endPoint.X + startPoint.X)/2;
			}
			else if (Math.Abs(yDis) == MinSize.Width) 
			{
				startPoint.Y = endPoint.Y = (endPoint.Y + startPoint.Y)/2;
			}
			m_StartPoint = startPoint;
			m_EndPoint = endPoint;

			outlinePath.AddLine(m_StartPoint, m_EndPoint);

			return outlinePath;
		}
		
		///<summary>
		///	Returns the resizing bounds of the drawing object.
		///</summary>
		///<param name="newBounds">A Rectangle that represents the new bouding rectangle for the drawing object.</param>
		///<remarks>The new bouding rectangle must be relative to the parent control.</remarks>
		protected override Rectangle GetResizingBounds(Rectangle newBounds) {
			// After the base computes the new bounds, each case compares them with the current
			// rectangle to see whether the drag carried an edge past the opposite one. The
			// direction is then changed so the line follows the mirrored corners, which means this
			// method changes m_LineDirection as a side effect.
			Rectangle retRect = base.GetResizingBounds(newBounds);
			Rectangle absoluteRect = AbsoluteCustomRectangle;
			// Each case runs three checks in order. If top or bottom is unchanged and left and
			// right crossed, the direction mirrors horizontally, and the inner break leaves the
			// switch. If both corners crossed, it turns to the opposite direction; if left or
			// right is unchanged and top and bottom crossed, it mirrors vertically. Example: NW at
			// left 10, right 30, top 10 dragged to left 30, right 40 keeps its top, and its new
			// left equals the old right, so it becomes NE.
			switch(m_LineDirection)
			{
			case LineDirection.NW:
				if (absoluteRect.Top == retRect.Top  || absoluteRect.Bottom == retRect.Bottom) {
					if (absoluteRect.Left == retRect.Right || absoluteRect.Right == retRect.Left) {
						m_LineDirection = LineDirection.NE;
						break;
					}
				}
				if (absoluteRect.Right == retRect.Left && absoluteRect.Bottom == retRect.Top || absoluteRect.Left == retRect.Right && absoluteRect.Top == retRect.Bottom) {
						m_LineDirection = LineDirection.SE;
				} else if (absoluteRect.Left == retRect.Left || absoluteRect.Right == retRect.Right) {
					if (absoluteRect.Bottom == retRect.Top || absoluteRect.Top == retRect.Bottom) {
						m_LineDirection = LineDirection.SW;
					}
				}
				break;
			case LineDirection.SE:
				if (absoluteRect.Top == retRect.Top || absoluteRect.Bottom == retRect.Bottom) {
					if (absoluteRect.Left == retRect.Right || absoluteRect.Right == retRect.Left) {
						m_LineDirection = LineDirection.SW;
						break;
					}
				}
				if (absoluteRect.Right == retRect.Left && absoluteRect.Bottom == retRect.Top || absoluteRect.Left == retRect.Right && absoluteRect.Top == retRect.Bottom) {
					m_LineDirection = LineDirection.NW;
				} else if (absoluteRect.Left == retRect.Left || absoluteRect.Right == retRect.Right) {
					if (absoluteRect.Bottom == retRect.Top || absoluteRect.Top == retRect.Bottom) {
						m_LineDirection = LineDirection.NE;
					}
				}
				break;
			case LineDirection.NE:
				if (absoluteRect.Top == retRect.Top || absoluteRect.Bottom == retRect.Bottom) {
					if (absoluteRect.Left == retRect.Right || absoluteRect.Right == retRect.Left) {
						m_LineDirection = LineDirection.NW;
						break;
					}
				}
				if (absoluteRect.Right == retRect.Left && absoluteRect.Bottom == retRect.Top || absoluteRect.Left == retRect.Right && absoluteRect.Top == retRect.Bottom) {
					m_LineDirection = LineDirection.SW;
				} else if (absoluteRect.Left == retRect.Left || absoluteRect.Right == retRect.Right) {
					if (absoluteRect.Bottom == retRect.Top || absoluteRect.Top == retRect.Bottom) {
						m_LineDirection = LineDirection.SE;
					}
				}
				break;
			case LineDirection.SW:
				if (absoluteRect.Top == retRect.Top || absoluteRect.Bottom == retRect.Bottom) {
					if (absoluteRect.Left == retRect.Right || absoluteRect.Right == retRect.Left) {
						m_LineDirection = LineDirection.SE;
						break;
					}
				}
				if (absoluteRect.Right == retRect.Left && absoluteRect.Bottom == retRect.Top || absoluteRect.Left == retRect.Right && absoluteRect.Top == retRect.Bottom) {
					m_LineDirection = LineDirection.NE;
				} else if (absoluteRect.Left == retRect.Left || absoluteRect.Right == retRect.Right) {
					if (absoluteRect.Bottom == retRect.Top || absoluteRect.Top == retRect.Bottom) {
						m_LineDirection = LineDirection.NW;
					}
				}
				break;
			}
			return retRect;
		}

		///<summary>
		///	Draws the outline of the drawing object.
		///</summary>
		///<param name="graphics">A <see cref="Graphics"/> object onto which the outline is drawn.</param>
		protected override void DrawOutline(Graphics graphics) {
			Pen outlinePen = OutlinePen;
			// The pen width must be non-zero, and this check runs before anything is drawn.
			Precondition.Check(outlinePen.Width != 0.0f, "GraphicDrawingManagement.Line2D.DrawOutline()->outlinePen.Width can not be zero");

			base.DrawOutline(graphics);

			// The white border fill is painted before the line is stroked, so the line lies on top
			// of it.
			if (m_IsBorderedLine) {
				graphics.FillPath(new SolidBrush(BorderFillColor), GetOutlinePathBorder());
			}

			if (m_IsArrowLine) {
				// The arrow triangle is the cap's fill path, with no stroke path, ArrowAnchor as
				// the base cap and ArrowCapLength as the base inset; it is set on the pen before
				// the path is drawn.
				outlinePen.CustomEndCap = new CustomLineCap(ArrowCapPath, null, LineCap.ArrowAnchor, ArrowCapLength);
			}

			graphics.DrawPath(outlinePen, GetOutlinePathCopy());
		}
		#endregion

		#region Private
		/// <summary>
		/// Triangle in cap coordinates with its tip at the origin, where the line ends, and its
		/// base ArrowCapLength back at y = -4; a new path is built on every read.
		/// </summary>
		private GraphicsPath ArrowCapPath
		{
			get
			{
				// |--- Line ----|
				//       |              |
				//       |              |
				//      \ /             |
				//       V             |
				//    startPoint    endPoint
				GraphicsPath arrowCapPath = new GraphicsPath();
				Point basePoint = new Point(-ArrowCapLength /2 , -ArrowCapLength);
				Point rightUpDir = new Point(ArrowCapLength /2 , -ArrowCapLength);
				Point startPoint = new Point(0,0);
				arrowCapPath.AddLine(basePoint, rightUpDir);
				arrowCapPath.AddLine(rightUpDir, startPoint);
				arrowCapPath.AddLine(startPoint, basePoint);

				return arrowCapPath;
			}
		}

		/// <summary>
		/// Classifies the line by the signs of the start-to-end vector, with Y growing downward so
		/// positive Y means south. A zero X difference counts as west and a zero Y difference as
		/// north, so None is never returned: (0,5) to (20,5) gives NE, and (10,10) to (10,30) gives
		/// SW.
		/// </summary>
		private static LineDirection GetLineDirection(Point startPoint, Point endPoint)
		{
			int xDis = endPoint.X - startPoint.X;
			int yDis = endPoint.Y - startPoint.Y;
			if (xDis > 0)
			{
				if (yDis > 0) 
				{
				    return LineDirection.SE;
				}
				return LineDirection.NE;
			}
			else
			{
				if (yDis > 0) 
				{
                    return LineDirection.SW;
				}
				return LineDirection.NW;
			}
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			// The components container is released only on explicit disposal, before the base
			// class disposes.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
	}
}
