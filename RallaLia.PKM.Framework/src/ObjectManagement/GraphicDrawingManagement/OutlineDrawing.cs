/*
 * Base for a transparent, windowed outline shape that can be tied to a part in a 3D hierarchy and
 * joined to a screen point by a connector. Derived classes supply the outline geometry through
 * RecalculateOutlinePath and the connector's attach point through GetShapeLocalConnectionPoint.
 * The base keeps the outline path, region and connector in step as size, rotation, width or dash
 * style change. Position is kept relative to the parent's center, and relative to the connection
 * point while a part is associated. Serialize and Deserialize share one XML attribute set, and
 * repaints go out as InvalidateRegion events.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.XPath;
    using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
    using RallaLia.Extensibility.N3D;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Events;
    using RallaLia.PKM.Framework.Events;
    using RallaLia.PKM.N3DServices;

    public abstract class OutlineDrawing : GraphicDrawing, IOutlineDrawing {
        /// <summary>
        /// Length of both the dash and the gap in the LongDash pattern; GDI+ scales pattern entries
        /// by the pen width, so a width of 2 gives 8-pixel dashes and gaps.
        /// </summary>
        private static readonly float LongDashLength = 4.0F;
        /// <summary>
        /// Lower bound for OutlineThickness, used for the widened border path and the outline
        /// inset.
        /// </summary>
        private static readonly int MinimumPenWidth = 6;
        /// <summary>
        /// Bit OR'd into the window's extended style in CreateParams.
        /// </summary>
        private static readonly int TransparentStyleCode = 32;

        /// <summary>
        /// Rebuilt in place by UpdateOutlinePath rather than replaced, so code holding this object
        /// sees the new outline.
        /// </summary>
        protected GraphicsPath m_OutlinePath = new GraphicsPath();
        private OutlineDashStyle m_OutlinePenDashStyle;
        /// <summary>
        /// Shape's top-left corner minus the connection point; UpdatePartConnection adds it back to
        /// a new connection point to move the shape with it.
        /// </summary>
        private Point m_OffsetFromTarget = Point.Empty;
        /// <summary>
        /// Size of the parent that positions are measured against; CenterOffset and SetParentSize
        /// take half of it as the parent's center. Empty until a parent is attached or Deserialize
        /// sets it.
        /// </summary>
        private Size m_ParentSize;
        private IHierarchyPartNode m_AssociatedPart;
        private IPoint3D m_TargetVoxel;
        private bool m_IsInCreation;
        private Point m_ConnectionPoint = Point.Empty;
        private ShapeConnector m_Connector;
        /// <summary>
        /// When false, setting AbsoluteCustomRectangle leaves the offset and connector alone;
        /// toggled by SuspendUpdate and ResumeUpdate.
        /// </summary>
        private bool m_ShouldUpdate = true;
        /// <summary>
        /// Lets AdjustOffsetAndConnector recompute the offset and connector even while the shape is
        /// in creation.
        /// </summary>
        private bool m_IsParentResizing;
        private IContainer components;

        public OutlineDashStyle OutlinePenDashStyle {
            get {
                return this.m_OutlinePenDashStyle;
            }
            set {
                // Only a real change resets the region and repaints, since the dash style changes
                // how the outline is stroked.
                if (this.m_OutlinePenDashStyle != value) {
                    this.m_OutlinePenDashStyle = value;
                    this.ResetRegion();
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Location relative to the parent's center, using integer halves of m_ParentSize: at (300,
        /// 200) in a 400 by 300 parent this is (100, 50).
        /// </summary>
        public Point CenterOffset {
            get {
                Point location = this.AbsoluteCustomLocation;
                return new Point(location.X - (this.m_ParentSize.Width / 2), this.AbsoluteCustomLocation.Y
                                                                              - (this.m_ParentSize.Height / 2));
            }
        }

        public IHierarchyPartNode AssociatedPart {
            get {
                return this.m_AssociatedPart;
            }
        }

        /// <summary>
        /// Returns a new point built from the stored coordinates on each call, so the stored target
        /// is never handed out; null when no part is associated.
        /// </summary>
        public IPoint3D TargetVoxel {
            get {
                if (this.AssociatedPart == null) {
                    return null;
                }

                return N3DFactory.PrimitivesFactory.CreatePoint3D(
                    this.m_TargetVoxel.X, this.m_TargetVoxel.Y, this.m_TargetVoxel.Z);
            }
        }

        public bool IsInCreation {
            get {
                return this.m_IsInCreation;
            }
        }

        public override Rectangle AbsoluteCustomRectangle {
            get {
                return base.AbsoluteCustomRectangle;
            }

            set {
                // The new rectangle is handed over before the base stores it, so the offset and
                // connector follow the shape being moved or resized; skipped while updates are
                // suspended.
                if (this.m_ShouldUpdate) {
                    this.AdjustOffsetAndConnector(value);
                }

                // While in creation the offset is set here from the new corner, because
                // AdjustOffsetAndConnector leaves it alone then: a corner at (120, 80) with the
                // connection point at (100, 50) gives (20, 30).
                if (this.IsInCreation) {
                    this.OffsetFromTarget = new Point(
                        value.Left - this.m_ConnectionPoint.X, value.Top - this.m_ConnectionPoint.Y);
                }

                base.AbsoluteCustomRectangle = value;
            }
        }

        public override bool IsSelected {
            get {
                return base.IsSelected;
            }

            set {
                base.IsSelected = value;
                // With a part associated a connector must exist; it is shown only while the shape
                // is selected.
                if (this.AssociatedPart != null) {
                    Invariant.ObjectNotNull(this.m_Connector, "m_Connector");
                    this.m_Connector.Visible = value;
                }
            }
        }

        public override double RotationDegree {
            get {
                return base.RotationDegree;
            }

            set {
                base.RotationDegree = value;
                // After the base applies the rotation, offset and connector are recomputed for the
                // unchanged rectangle; unlike the rectangle setter this ignores SuspendUpdate.
                this.AdjustOffsetAndConnector(this.AbsoluteCustomRectangle);
            }
        }

        internal Size ParentSize {
            get {
                return this.m_ParentSize;
            }

            set {
                this.m_ParentSize = value;
            }
        }

        internal ShapeConnector Connector {
            get {
                return this.m_Connector;
            }

            set {
                this.m_Connector = value;
            }
        }

        public Point OffsetFromTarget {
            get {
                return this.m_OffsetFromTarget;
            }

            set {
                this.m_OffsetFromTarget = value;
            }
        }

        internal Point ConnectionPoint {
            get {
                return this.m_ConnectionPoint;
            }

            set {
                this.m_ConnectionPoint = value;
            }
        }

        internal bool IsParentResizing {
            get {
                return this.m_IsParentResizing;
            }

            set {
                this.m_IsParentResizing = value;
            }
        }

        protected OutlineDrawing(Rectangle absoluteCustomRectangle, EventHub eventHub)
            : base(absoluteCustomRectangle, eventHub) {
            // InitializeComponent subscribes to ParentChanged. UpdateOutlinePath calls the
            // abstract RecalculateOutlinePath here, before any derived constructor body runs, so
            // overrides must not depend on state set there.
            this.InitializeComponent();
            this.UpdateOutlinePath();
            this.FitUserControl();
            // Turning off Opaque and clearing the back color to fully transparent keeps the area
            // around the outline from painting over what lies beneath.
            this.SetStyle(ControlStyles.Opaque, false);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.FromArgb(0, 0, 0, 0);
        }

        protected OutlineDrawing(Point connectionPoint, Rectangle absoluteCustomRectangle, EventHub eventHub)
            : this(absoluteCustomRectangle, eventHub) {
            // Stored after the chained constructor finishes; no connector is made here,
            // BeginCreation and Deserialize create one.
            this.m_ConnectionPoint = connectionPoint;
        }

        public void SendConnectorToBack() {
            if (this.m_Connector != null) {
                this.m_Connector.SendToBack();
            }
        }

        public void BringConnectorToFront() {
            if (this.m_Connector != null) {
                this.m_Connector.BringToFront();
            }
        }

        internal virtual void Deserialize(
            XPathNavigator xPathNode, Size viewportSize, IHierarchyNodeCollection allParts) {
            // Reads what Serialize writes. The element must be a GraphicDrawing element whose
            // class name matches this exact runtime type; a missing or malformed required
            // attribute makes XmlConvert throw.
            Precondition.ArgumentNotNull(xPathNode, "xPathNode");
            Precondition.Argument(
                xPathNode.LocalName == Serializer.XmlName.GraphicDrawingTag,
                "Can only deserialize a GraphicDrawing xml element");

            Precondition.Argument(
                xPathNode.GetAttribute(Serializer.XmlName.ClassName, string.Empty)
                == Serializer.ClassName.DrawingTypeToClassName(this.GetType()),
                "Can only serialize drawings of the same type.");

            int x = XmlConvert.ToInt32(xPathNode.GetAttribute(Serializer.XmlName.X, string.Empty));
            int y = XmlConvert.ToInt32(xPathNode.GetAttribute(Serializer.XmlName.Y, string.Empty));
            int width = XmlConvert.ToInt32(xPathNode.GetAttribute(Serializer.XmlName.Width, string.Empty));
            int height = XmlConvert.ToInt32(xPathNode.GetAttribute(Serializer.XmlName.Height, string.Empty));
            // Goes through the property setter, so with updates on the rectangle must not be
            // Rectangle.Empty, as AdjustOffsetAndConnector requires.
            this.AbsoluteCustomRectangle = new Rectangle(x, y, width, height);

            string centerOffsetXString = xPathNode.GetAttribute(Serializer.XmlName.CenterOffsetX, string.Empty);
            string centerOffsetYString = xPathNode.GetAttribute(Serializer.XmlName.CenterOffsetY, string.Empty);
            int centerXOffset;
            int centerYOffset;
            // Center offsets are optional: when both are present the parent size is rebuilt as
            // twice the distance from the offset to the location, e.g. location (300, 200) with
            // offset (100, 50) gives 400 by 300; otherwise the viewport size is used.
            if (centerOffsetXString != string.Empty && centerOffsetYString != string.Empty) {
                centerXOffset = XmlConvert.ToInt32(centerOffsetXString);
                centerYOffset = XmlConvert.ToInt32(centerOffsetYString);
                this.m_ParentSize = new Size(
                    (2 * (this.AbsoluteCustomLocation.X - centerXOffset)),
                    (2 * (this.AbsoluteCustomLocation.Y - centerYOffset)));
            }
            else {
                this.m_ParentSize = viewportSize;
            }

            this.FillColor = Color.FromArgb(
                XmlConvert.ToInt32(xPathNode.GetAttribute(Serializer.XmlName.FillColor, string.Empty)));
            this.OutlineColor = Color.FromArgb(
                XmlConvert.ToInt32(xPathNode.GetAttribute(Serializer.XmlName.OutlineColor, string.Empty)));

            this.OutlineWidth = XmlConvert.ToInt32(
                xPathNode.GetAttribute(Serializer.XmlName.OutlineWidth, string.Empty));
            this.RotationDegree = XmlConvert.ToDouble(
                xPathNode.GetAttribute(Serializer.XmlName.RotationDegree, string.Empty));

            this.OutlinePenDashStyle = (OutlineDashStyle)Serializer.GetEnumFromXmlString(
                xPathNode.GetAttribute(Serializer.XmlName.OutlinePenDashStyle, string.Empty),
                typeof(OutlineDashStyle));

            string partId = xPathNode.GetAttribute(Serializer.XmlName.AssociatedPartId, string.Empty);
            // Part attributes are read only when the ID names a node in allParts; an empty or
            // unknown ID leaves the drawing unattached and without a connector.
            if (partId != string.Empty && allParts.Contains(partId)) {
                this.m_AssociatedPart = allParts[partId] as IHierarchyPartNode;
                this.m_TargetVoxel = N3DFactory.PrimitivesFactory.CreatePoint3D(
                    XmlConvert.ToInt32(xPathNode.GetAttribute(Serializer.XmlName.TargetVoxelX, string.Empty)),
                    XmlConvert.ToInt32(xPathNode.GetAttribute(Serializer.XmlName.TargetVoxelY, string.Empty)),
                    XmlConvert.ToInt32(xPathNode.GetAttribute(Serializer.XmlName.TargetVoxelZ, string.Empty)));
                this.m_OffsetFromTarget = new Point(
                    XmlConvert.ToInt32(xPathNode.GetAttribute(Serializer.XmlName.OffsetFromTargetX, string.Empty)),
                    XmlConvert.ToInt32(
                        xPathNode.GetAttribute(Serializer.XmlName.OffsetFromTargetY, string.Empty)));
                this.m_ConnectionPoint = new Point(
                    XmlConvert.ToInt32(xPathNode.GetAttribute(Serializer.XmlName.ConnectionPointX, string.Empty)),
                    XmlConvert.ToInt32(xPathNode.GetAttribute(Serializer.XmlName.ConnectionPointY, string.Empty)));

                // The connector runs from the stored connection point to the shape's own attach
                // point for the rectangle set above.
                this.m_Connector = new ShapeConnector(
                    this.m_ConnectionPoint, this.GetShapeLocalConnectionPoint(this.AbsoluteCustomRectangle), this.CurrentEventHub);
            }

            // Rebuilds the path once size, rotation and style values are all in place.
            this.UpdateOutlinePath();
        }

        /// <summary>
        /// Writes the attributes Deserialize reads; part ID, voxel, offset and connection point are
        /// written only when a part is associated, matching the ID check on load.
        /// </summary>
        internal virtual void Serialize(XmlElement xmlElement) {
            Precondition.ArgumentNotNull(xmlElement, "xmlElement");
            Precondition.Argument(
                xmlElement.LocalName == Serializer.XmlName.GraphicDrawingTag,
                "Can only serialize onto a graphic drawing node.");

            // Element
            xmlElement.SetAttribute(
                Serializer.XmlName.ClassName, Serializer.ClassName.DrawingTypeToClassName(this.GetType()));

            // Layout
            xmlElement.SetAttribute(Serializer.XmlName.X, XmlConvert.ToString(this.AbsoluteCustomRectangle.X));
            xmlElement.SetAttribute(Serializer.XmlName.Y, XmlConvert.ToString(this.AbsoluteCustomRectangle.Y));
            // The center offset is derived from the current parent size, which lets Deserialize
            // rebuild that size later.
            xmlElement.SetAttribute(Serializer.XmlName.CenterOffsetX, XmlConvert.ToString(this.CenterOffset.X));
            xmlElement.SetAttribute(Serializer.XmlName.CenterOffsetY, XmlConvert.ToString(this.CenterOffset.Y));
            xmlElement.SetAttribute(Serializer.XmlName.Width, XmlConvert.ToString(this.AbsoluteCustomRectangle.Width));
            xmlElement.SetAttribute(Serializer.XmlName.Height, XmlConvert.ToString(this.AbsoluteCustomRectangle.Height));

            // Rendering
            xmlElement.SetAttribute(
                Serializer.XmlName.FillColor, XmlConvert.ToString(this.FillColor.ToArgb()));
            xmlElement.SetAttribute(Serializer.XmlName.OutlineWidth, XmlConvert.ToString(this.OutlineWidth));
            xmlElement.SetAttribute(
                Serializer.XmlName.OutlineColor, XmlConvert.ToString(this.OutlineColor.ToArgb()));
            xmlElement.SetAttribute(Serializer.XmlName.RotationDegree, XmlConvert.ToString(this.RotationDegree));
            xmlElement.SetAttribute(
                Serializer.XmlName.OutlinePenDashStyle, Serializer.GetXmlString(this.OutlinePenDashStyle));

            if (this.m_AssociatedPart != null) {
                xmlElement.SetAttribute(
                    Serializer.XmlName.AssociatedPartId, this.m_AssociatedPart.ID);
                xmlElement.SetAttribute(
                    Serializer.XmlName.TargetVoxelX, XmlConvert.ToString(this.m_TargetVoxel.X));
                xmlElement.SetAttribute(
                    Serializer.XmlName.TargetVoxelY, XmlConvert.ToString(this.m_TargetVoxel.Y));
                xmlElement.SetAttribute(
                    Serializer.XmlName.TargetVoxelZ, XmlConvert.ToString(this.m_TargetVoxel.Z));
                xmlElement.SetAttribute(
                    Serializer.XmlName.OffsetFromTargetX, XmlConvert.ToString(this.m_OffsetFromTarget.X));
                xmlElement.SetAttribute(
                    Serializer.XmlName.OffsetFromTargetY, XmlConvert.ToString(this.m_OffsetFromTarget.Y));
                xmlElement.SetAttribute(
                    Serializer.XmlName.ConnectionPointX, XmlConvert.ToString(this.m_ConnectionPoint.X));
                xmlElement.SetAttribute(
                    Serializer.XmlName.ConnectionPointY, XmlConvert.ToString(this.m_ConnectionPoint.Y));
            }
        }

        /// <summary>
        /// Keeps the shape at the same offset from the parent's center: with offset (100, 50), a
        /// new 600 by 500 parent moves the location to (400, 300). An equal size does nothing.
        /// </summary>
        public void SetParentSize(Size parentSize) {
            if (!this.m_ParentSize.Equals(parentSize)) {
                Point centerOffset = this.CenterOffset;
                this.m_ParentSize = parentSize;
                this.AbsoluteCustomLocation = new Point(
                    centerOffset.X + (this.m_ParentSize.Width / 2), centerOffset.Y + (this.m_ParentSize.Height / 2));
            }
        }

        /// <summary>
        /// Draws into a Graphics on the given bitmap after applying the drawing's relative
        /// rotation, so the outline lands rotated like the shape on screen.
        /// </summary>
        public override void DrawOnBitmap(Bitmap drawingBitmap) {
            Graphics graphics = Graphics.FromImage(drawingBitmap);
            graphics.MultiplyTransform(this.GetRelativeRotationMatrix());
            this.DrawOutline(graphics);
        }

        public override void Refresh(Rectangle screenRegion, Graphics graphics) {
            base.Refresh(screenRegion, graphics);
            this.DrawOutline(graphics);
        }

        /// <summary>
        /// Stores the part and a new point with the target's coordinates; the connector and offset
        /// are not touched here.
        /// </summary>
        public void SetTargetPart(IHierarchyPartNode part, IPoint3D targetVoxel) {
            Precondition.ArgumentNotNull(part, "part");
            Precondition.ArgumentNotNull(targetVoxel, "targetVoxel");

            this.m_AssociatedPart = part;
            this.m_TargetVoxel = N3DFactory.PrimitivesFactory.CreatePoint3D(
                targetVoxel.X, targetVoxel.Y, targetVoxel.Z);
        }

        /// <summary>
        /// Moves the shape so its offset from the new connection point stays as before, e.g. point
        /// (200, 150) with offset (20, 30) puts the corner at (220, 180), then asks for a repaint
        /// over the union of old and new bounds. Does nothing without an associated part.
        /// </summary>
        public virtual void UpdatePartConnection(Point newConnectionPoint) {
            if (this.AssociatedPart != null) {
                Rectangle oldBounds = this.Bounds;

                this.m_ConnectionPoint = newConnectionPoint;
                this.AbsoluteCustomLocation = new Point(
                    newConnectionPoint.X + this.OffsetFromTarget.X, newConnectionPoint.Y + this.OffsetFromTarget.Y);

                Rectangle invalidateRectangle = Rectangle.Union(oldBounds, this.Bounds);

                this.CurrentEventHub.Events[typeof(InvalidateRegion)].Invoke(
                    this, new InvalidateRegion.Arguments(
                        N3DFactory.PrimitivesFactory.CreateRect2D(
                            invalidateRectangle.X, invalidateRectangle.Y,
                        invalidateRectangle.Width, invalidateRectangle.Height)));
            }
        }

        /// <summary>
        /// Marks the shape as being drawn and replaces any existing connector with a zero-length
        /// one that starts and ends at the connection point.
        /// </summary>
        public virtual void BeginCreation() {
            this.m_IsInCreation = true;
            this.m_Connector = new ShapeConnector(this.m_ConnectionPoint, this.m_ConnectionPoint, this.CurrentEventHub);
        }

        public virtual void EndCreation() {
            this.m_IsInCreation = false;
        }

        /// <summary>
        /// Pauses offset and connector tracking in the AbsoluteCustomRectangle setter; calls do not
        /// nest, so one ResumeUpdate undoes any number of suspends.
        /// </summary>
        public virtual void SuspendUpdate() {
            this.m_ShouldUpdate = false;
        }

        public virtual void ResumeUpdate() {
            this.m_ShouldUpdate = true;
        }

        public abstract IOutlineDrawing Clone();

        /// <summary>
        /// Takes the rectangle as an argument so the attach point can be computed for a rectangle
        /// that has not been applied yet.
        /// </summary>
        public abstract Point GetShapeLocalConnectionPoint(Rectangle rect);

        protected override CreateParams CreateParams {
            get {
                CreateParams cp = base.CreateParams;
                // Adds TransparentStyleCode to the extended style used when the window handle is
                // created.
                cp.ExStyle |= TransparentStyleCode;
                return cp;
            }
        }

        protected abstract GraphicsPath RecalculateOutlinePath();

        protected virtual int OutlineThickness {
            get {
                // The larger of OutlineWidth and MinimumPenWidth: width 2 gives 6, width 10 gives
                // 10.
                if (this.OutlineWidth > MinimumPenWidth) {
                    return this.OutlineWidth;
                }

                return MinimumPenWidth;
            }
        }

        protected Rectangle OutlineRectangle {
            get {
                // The relative rectangle shrunk by the thickness, half on each side, so a stroke
                // of that thickness centered on it stays inside: (0, 0, 100, 60) with thickness 6
                // gives (3, 3, 94, 54).
                Rectangle relativeRect = this.GetRelativeCustomerRectangle();
                return new Rectangle(
                    relativeRect.X + (this.OutlineThickness / 2), relativeRect.Y + (this.OutlineThickness / 2), 
                    relativeRect.Width - this.OutlineThickness, relativeRect.Height - this.OutlineThickness);
            }
        }

        protected Pen OutlinePen {
            get {
                // A new Pen on every access, owned by the caller. LongDash gets a custom equal
                // dash and gap; every other value is cast straight to DashStyle, so those enum
                // values must line up with DashStyle's. Miter joins keep corners sharp.
                var outlinedPen = new Pen(this.OutlineColor, this.OutlineWidth);
                switch (this.OutlinePenDashStyle) {
                        case OutlineDashStyle.LongDash:
                            outlinedPen.DashStyle = DashStyle.Custom;
                            outlinedPen.DashPattern = new float[] {
                                                                                       LongDashLength, LongDashLength
                                                                                   };
                            break;
                        default:
                            outlinedPen.DashStyle = (DashStyle)this.OutlinePenDashStyle;
                            break;
                    }

                outlinedPen.LineJoin = LineJoin.Miter;

                return outlinedPen;
            }
        }

        /// <summary>
        /// Both paint overrides do nothing: the outline is drawn through Refresh and DrawOnBitmap,
        /// and skipping the background keeps the control see-through.
        /// </summary>
        protected override void OnPaint(PaintEventArgs args) {
        }

        protected override void OnPaintBackground(PaintEventArgs e) {
        }

        protected override void FitUserControl() {
            // Invalidates the parent over the old bounds, lets the base refit the control, then
            // invalidates the new bounds, so both the vacated and the newly covered areas repaint.
            // Skipped while hidden or without a parent.
            if (this.Parent != null && this.Visible) {
                this.Parent.Invalidate(this.Bounds, false);
            }

            base.FitUserControl();
            if (this.Parent != null && this.Visible) {
                this.Parent.Invalidate(this.Bounds, false);
            }
        }

        protected override void CopyProperties(GraphicDrawing destinationObject) {
            // The path and connector are cloned and the target voxel rebuilt, while the associated
            // part is shared by reference; a destination that is not an OutlineDrawing fails the
            // precondition.
            var outlineDestinationObject = destinationObject as OutlineDrawing;
            Precondition.ArgumentNotNull(outlineDestinationObject, "Framework.ObjectManagement.GraphicDrawingManagement.OutlineDrawing.CopyProperties().destinationObject is in wrong type");

            base.CopyProperties(destinationObject);

            outlineDestinationObject.m_OutlinePenDashStyle = this.m_OutlinePenDashStyle;
            outlineDestinationObject.m_OutlinePath = (GraphicsPath)this.m_OutlinePath.Clone();
            outlineDestinationObject.m_ParentSize = this.m_ParentSize;
            outlineDestinationObject.m_AssociatedPart = this.m_AssociatedPart;
            outlineDestinationObject.m_TargetVoxel = this.AssociatedPart != null
                                                         ? N3DFactory.PrimitivesFactory.CreatePoint3D(
                                                             this.m_TargetVoxel.X, this.m_TargetVoxel.Y,
                                                             this.m_TargetVoxel.Z)
                                                         : null;
            outlineDestinationObject.m_IsInCreation = this.m_IsInCreation;
            outlineDestinationObject.m_OffsetFromTarget = new Point(
                this.m_OffsetFromTarget.X, this.m_OffsetFromTarget.Y);
            outlineDestinationObject.m_ConnectionPoint = new Point(
                this.m_ConnectionPoint.X, this.m_ConnectionPoint.Y);
            if (this.m_Connector != null) {
                outlineDestinationObject.m_Connector = this.m_Connector.Clone() as ShapeConnector;
                outlineDestinationObject.m_Connector.Visible = this.m_Connector.Visible;
            }
        }

        protected GraphicsPath GetOutlinePathCopy() {
            return this.m_OutlinePath.Clone() as GraphicsPath;
        }

        protected override void OnAbsoluteCustomRectangleChanged(Rectangle oldBounds, Rectangle newBounds) {
            // Only a size change rebuilds the path; a move that keeps the size reuses it.
            if (!this.AbsoluteCustomSize.Equals(oldBounds.Size)) {
                this.UpdateOutlinePath();
            }

            base.OnAbsoluteCustomRectangleChanged(oldBounds, newBounds);
        }

        protected override void OnRotationDegreeChanged(Rectangle oldBounds, Rectangle newBounds) {
            // Rotation always rebuilds the path before the base handles the change.
            this.UpdateOutlinePath();

            base.OnRotationDegreeChanged(oldBounds, newBounds);
        }

        protected override void OnOutlineColorChanged() {
            this.Invalidate();

            base.OnOutlineColorChanged();
        }

        protected override void OnOutlineWidthChanged() {
            // A width change resets the region as well as repainting, while a color change only
            // repaints.
            this.ResetRegion();
            this.Invalidate();

            base.OnOutlineWidthChanged();
        }

        protected virtual void DrawOutline(Graphics graphics) {
            // The base only switches on anti-aliasing and draws nothing; overrides draw the
            // outline on the given Graphics.
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
        }

        protected GraphicsPath GetOutlinePathBorder() {
            // Outline path widened by OutlineThickness, so the band is at least MinimumPenWidth
            // wide; an empty path falls back to the plain relative rectangle.
            GraphicsPath borderOutlinePath = this.GetOutlinePathCopy();
            if (borderOutlinePath.PointCount > 0) {
                borderOutlinePath.Widen(new Pen(Color.Black, this.OutlineThickness));
            }
            else {
                borderOutlinePath.Reset();
                borderOutlinePath.AddRectangle(this.GetRelativeCustomerRectangle());
            }

            return borderOutlinePath;
        }

        protected void UpdateOutlinePath() {
            // Clears the path and refills it from RecalculateOutlinePath, then resets the region;
            // a null result leaves the path empty.
            this.m_OutlinePath.Reset();

            GraphicsPath shapeOutlinePath = this.RecalculateOutlinePath();
            if (shapeOutlinePath != null) {
                this.m_OutlinePath.AddPath(shapeOutlinePath, false);
            }

            this.ResetRegion();
        }

        private void OutlineDrawing_ParentChanged(object sender, EventArgs e) {
            // The first parent, while the stored size is empty, is adopted as is without moving
            // the shape; a later parent change keeps the center offset via SetParentSize. Losing
            // the parent changes nothing.
            if (this.Parent != null) {
                if (this.m_ParentSize.Equals(Size.Empty)) {
                    this.m_ParentSize = this.Parent.Size;
                }
                else {
                    this.SetParentSize(this.Parent.Size);
                }
            }
        }

        private void UpdatePartConnector(Rectangle newRectangle) {
            // Moves the connector ends to the shape's attach point for the new rectangle and to
            // the connection point, then raises InvalidateRegion over the union of its old and new
            // rectangles so both repaint.
            Invariant.ObjectNotNull(this.m_Connector, "m_Connector");

            Rectangle oldRectangle = this.m_Connector.AbsoluteCustomRectangle;
            this.m_Connector.SetEndPoints(this.GetShapeLocalConnectionPoint(newRectangle), this.m_ConnectionPoint);

            Rectangle invalidateRectangle = Rectangle.Union(
                oldRectangle, this.m_Connector.AbsoluteCustomRectangle);
            this.CurrentEventHub.Events[typeof(InvalidateRegion)].Invoke(
                this, new InvalidateRegion.Arguments(
                    N3DFactory.PrimitivesFactory.CreateRect2D(
                        invalidateRectangle.X, invalidateRectangle.Y, invalidateRectangle.Width, 
                        invalidateRectangle.Height)));
        }

        private void AdjustOffsetAndConnector(Rectangle shapeRectangle) {
            Precondition.ArgumentNotNull(shapeRectangle, "shapeRectangle");
            // A Rectangle.Empty argument fails here. During creation nothing changes unless the
            // parent is resizing.
            Precondition.Argument(shapeRectangle != Rectangle.Empty, "Invalid shape rectangle");

            if (this.AssociatedPart != null) {
                // During drawing creation, absorb changes made to offset only made when connection point is changed. So
                // the offset from target is equal to offset of the initial point at which target was found to the shape's
                // top left corner.
                if (!this.IsInCreation || this.m_IsParentResizing) {
                    this.OffsetFromTarget = new Point(
                        shapeRectangle.Left - this.m_ConnectionPoint.X, shapeRectangle.Top - this.m_ConnectionPoint.Y);

                    if (this.m_Connector != null) {
                        this.UpdatePartConnector(shapeRectangle);
                    }
                }
            }
        }

        protected override void Dispose(bool disposing) {
            // Designer components are disposed only on explicit disposal, while the connector is
            // passed the disposing flag in both cases, before the base.
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }

            if (this.m_Connector != null) {
                this.m_Connector.Dispose(disposing);
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.SuspendLayout();

            // OutlineDrawing
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "OutlineDrawing";
            this.ParentChanged += new EventHandler(this.OutlineDrawing_ParentChanged);

            this.ResumeLayout(false);
        }

        #region IGraphicDrawing implementation

        /// <summary>
        /// The explicit IGraphicDrawing members forward straight to the Control's own properties
        /// and events.
        /// </summary>
        bool IGraphicDrawing.Visible {
            get {
                return this.Visible;
            }

            set {
                this.Visible = value;
            }
        }

        Rectangle IGraphicDrawing.Bounds {
            get { return this.Bounds; }
            set {
                this.Bounds = value;
            }
        }

        Control IGraphicDrawing.Parent {
            get {
                return this.Parent;
            }
        }

        event MouseEventHandler IGraphicDrawing.MouseDown {
            add {
                this.MouseDown += value;
            }

            remove {
                this.MouseDown -= value;
            }
        }

        event MouseEventHandler IGraphicDrawing.MouseUp {
            add {
                this.MouseUp += value;
            }

            remove {
                this.MouseUp -= value;
            }
        }

        event MouseEventHandler IGraphicDrawing.MouseMove {
            add {
                this.MouseMove += value;
            }

            remove {
                this.MouseMove -= value;
            }
        }

        event EventHandler IGraphicDrawing.LocationChanged {
            add {
                this.LocationChanged += value;
            }

            remove {
                this.LocationChanged -= value;
            }
        }

        #endregion
    }
}
