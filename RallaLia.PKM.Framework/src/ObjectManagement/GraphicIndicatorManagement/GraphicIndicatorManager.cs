/*
 * Lets the user draw and erase on a GraphicIndicator with the left mouse button on the primary
 * canvas, which must be a Windows Forms control, while the context state carries the drawing flag.
 * Mouse positions are in viewport coordinates; adding m_IndicatorOffset maps them into the
 * snapshot, whose centre lines up with the viewport's centre. After each change the touched area
 * is copied from the snapshot into m_SnapshotCache, an image shown as the background of the active
 * viewport's graphic indicator viewport, and an InvalidateRegion event is raised on the event hub.
 * Event-hub events swap the indicator or context, react to resizes and device reinitialisation,
 * and switch drawing on or off.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.GraphicIndicatorManagement
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Events;
    using RallaLia.PKM.Framework.Events;
    using RallaLia.Extensibility.N3D;
    using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.PKM.N3DServices;
    using IViewport = RallaLia.Extensibility.N3D.IViewport;

    public class GraphicIndicatorManager : SimpleEventAwareBase, IGraphicIndicatorManager
    {
        #region Fields

        /// <summary>
        /// Key used to look up the EventHub in EventHubController, both for registration and for
        /// raising InvalidateRegion.
        /// </summary>
        private object m_EventHubKey;
        private IKnowledgeObjectContext m_CurrentContext;
        /// <summary>
        /// Mirrors the stateDrawing flag of the latest context state; the mouse handlers ignore
        /// input while it is false.
        /// </summary>
        private bool m_DrawingEnabled = false;
        /// <summary>
        /// True from a qualifying left-button press until any button is released; mouse moves draw
        /// only while it is set.
        /// </summary>
        private bool m_Drawing = false;
        /// <summary>
        /// Last pen position in viewport coordinates, updated in place on each pen move.
        /// </summary>
        private IScreenPoint m_LastPosition = N3DFactory.PrimitivesFactory.CreateScreenPoint(0, 0);
        /// <summary>
        /// Added to viewport coordinates to get snapshot coordinates; recomputed by
        /// CalculateOffset.
        /// </summary>
        private IScreenPoint m_IndicatorOffset = N3DFactory.PrimitivesFactory.CreateScreenPoint(0, 0);
        private IGraphicIndicator m_GraphicIndicator;
        /// <summary>
        /// Image sized to the active viewport and shown as the indicator background; UpdateViewport
        /// fills it from the snapshot.
        /// </summary>
        private IImage m_SnapshotCache;
        private Pen m_DrawingPen = new Pen(Color.Red, PEN_WIDTH);
        private GraphicIndicatorDrawingToolState m_CurrentTool;
        /// <summary>
        /// Display zoom of the snapshot; UpdateViewport and CalculateOffset use it, while a
        /// mouse-down requires it to be 1.
        /// </summary>
        private double m_Scale = 1.0f;

        /// <summary>
        /// Eraser diameter in pixels; integer division gives a radius of 10.
        /// </summary>
        private const int ERASER_WIDTH = 21;
        /// <summary>
        /// Pen width, also used as the margin around each invalidated stroke segment.
        /// </summary>
        private const int PEN_WIDTH = 3;

        #endregion

        public GraphicIndicatorManager(
            KnowledgeObjectContext currentContext,
            object eventHubKey)
        {
            // The order below matters: the indicator must exist before CalculateOffset, which
            // reads its size and the viewport's size.
            Precondition.Check(currentContext != null, "Context passed to Graphic Indicator Manager is null.");
            Precondition.Check(eventHubKey != null, "Event Hub Key passed to Graphic Indicator Manager Constructor is null");

            this.m_CurrentContext = currentContext;
            this.m_SnapshotCache =
                this.m_CurrentContext.Client.CreateImage(
                this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size.Width,
                this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size.Height);

            this.m_GraphicIndicator =
                new GraphicIndicator(
                this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size.Width,
                this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size.Height);
            this.CalculateOffset();

            this.m_EventHubKey = eventHubKey;
            this.RegisterForEventNotification(m_EventHubKey);

            // The mouse hooks below and the capture in Panel_MouseDown need the canvas to be a
            // Control.
            Invariant.Check(this.m_CurrentContext.PrimaryCanvas is Control, "Render Canvas is not forms control");

            Control control = (Control) this.m_CurrentContext.PrimaryCanvas;
            control.MouseMove += new MouseEventHandler(this.Panel_MouseMove);
            control.MouseDown += new MouseEventHandler(this.Panel_MouseDown);
            control.MouseUp += new MouseEventHandler(this.Panel_MouseUp);
        }

        #region IEventHubListener Members

        protected override void OnRegisterEvents(EventHub eventHub)
        {
            base.OnRegisterEvents(eventHub);

            eventHub.RegisterAsListenerForEvent(typeof(ContextStateChanged), new ContextStateChanged.Delegate(this.ContextStateChangedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(ChangeGraphicIndicator), new ChangeGraphicIndicator.Delegate(this.ChangeGraphicIndicatorHandler));
            eventHub.RegisterAsListenerForEvent(typeof(ViewportResized), new ViewportResized.Delegate(this.ViewportResizedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(UpdateGraphicIndicatorViewport), new UpdateGraphicIndicatorViewport.Delegate(this.UpdateGraphicIndicatorViewportHandler));
            eventHub.RegisterAsListenerForEvent(typeof(ContextChanged), new ContextChanged.Delegate(this.ContextChangedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(DisplayDeviceReinitialized),
                new DisplayDeviceReinitialized.Delegate(this.DisplayDeviceReinitializedHandler));
        }

        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            base.OnUnregisterEvents(eventHub);

            eventHub.UnRegisterAsListenerForEvent(typeof(ContextStateChanged), new ContextStateChanged.Delegate(this.ContextStateChangedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(ChangeGraphicIndicator), new ChangeGraphicIndicator.Delegate(this.ChangeGraphicIndicatorHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(ViewportResized), new ViewportResized.Delegate(this.ViewportResizedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(UpdateGraphicIndicatorViewport), new UpdateGraphicIndicatorViewport.Delegate(this.UpdateGraphicIndicatorViewportHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(ContextChanged), new ContextChanged.Delegate(this.ContextChangedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(DisplayDeviceReinitialized),
                new DisplayDeviceReinitialized.Delegate(this.DisplayDeviceReinitializedHandler));
        }

        #endregion

        #region Event Handlers

        private void ViewportResizedHandler(
            object sender,
            ViewportResized.Arguments viewportResizedArguments)
        {
            // Only the primary viewport counts; the snapshot is not resized here but grows on the
            // next mouse-down, so only the centring offset and the displayed image change.
            if (this.m_GraphicIndicator != null &&
                viewportResizedArguments.ValueObject.Viewport == this.m_CurrentContext.PrimaryViewport)
            {
                this.CalculateOffset();
                this.UpdateViewport(null);
            }
        }

        private void ChangeGraphicIndicatorHandler(
            object sender,
            ChangeGraphicIndicator.Arguments changeGraphicIndicatorArguments)
        {
            Precondition.Check(changeGraphicIndicatorArguments != null, "Change Graphic Indicator events arguments is null.");

            // The previous indicator is disposed before it is replaced.
            if (this.m_GraphicIndicator != null)
            {
                this.m_GraphicIndicator.Dispose();
            }

            if (changeGraphicIndicatorArguments.ValueObject.GraphicIndicator == null)
            {
                // A null indicator in the event means a blank one sized to the viewport.
                this.m_GraphicIndicator = new GraphicIndicator(
                    this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size.Width,
                    this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size.Height);
                this.CalculateOffset();
                this.UpdateViewport(null);
            }
            else
            {
                // A clone is kept rather than the incoming object, and it is marked as drawn on.
                this.m_GraphicIndicator = (IGraphicIndicator)changeGraphicIndicatorArguments.ValueObject.GraphicIndicator.Clone();
                this.m_GraphicIndicator.DrawnOn = true;
                this.CalculateOffset();
                // Wipes the cached image before the full refresh redraws it.
                this.ClearViewport();
                this.UpdateViewport(null);
            }
        }

        private void ContextStateChangedHandler(
            object sender,
            ContextStateChanged.Arguments contextStateChangedArguments)
        {
            // Drawing is enabled exactly when the stateDrawing bit is set in the new state,
            // whatever other bits are set.
            this.m_DrawingEnabled = (contextStateChangedArguments.ValueObject.NewState & KnowledgeObjectContextState.stateDrawing)
                == KnowledgeObjectContextState.stateDrawing;
        }

        /// <summary>
        /// Forces a full refresh; the event argument is ignored.
        /// </summary>
        private void UpdateGraphicIndicatorViewportHandler(
            object sender,
            IEventArgument unused)
        {
            this.CalculateOffset();
            this.UpdateViewport(null);
        }

        private void ContextChangedHandler(
            object sender,
            ContextChanged.Arguments contextChangedArguments)
        {
            // Starts a blank indicator sized to the new context's viewport and redraws it in full.
            this.m_CurrentContext = contextChangedArguments.ValueObject.KnowledgeObjectContext;
            this.m_GraphicIndicator = new GraphicIndicator(
                this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size.Width,
                this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size.Height);
            this.CalculateOffset();
            this.UpdateViewport(null);
        }

        private void DisplayDeviceReinitializedHandler(
            object sender,
            DisplayDeviceReinitialized.Arguments displayReinitializedArguments)
        {
            // Rebuilds the cache image at the viewport size once the display device is
            // reinitialised.
            this.m_SnapshotCache.Dispose();
            this.m_SnapshotCache = this.m_CurrentContext.PrimaryCanvas.Client.CreateImage(
                    this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size.Width,
                    this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size.Height);
        }

        private void Panel_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_DrawingEnabled && e.Button == MouseButtons.Left && m_Drawing)
            {
                // Pen: the segment from the last position to the cursor is drawn in snapshot
                // coordinates, and the invalidated area is the bounding box of both points in
                // viewport coordinates, widened by PEN_WIDTH on each side; a move from (10, 20) to
                // (15, 12) invalidates (7, 9) to (18, 23).
                if (this.m_CurrentTool == GraphicIndicatorDrawingToolState.Pen)
                {
                    this.m_GraphicIndicator.DrawLine(
                    new Point(this.m_LastPosition.X + this.m_IndicatorOffset.X, this.m_LastPosition.Y + this.m_IndicatorOffset.Y),
                    new Point(e.X + this.m_IndicatorOffset.X, e.Y + this.m_IndicatorOffset.Y),
                    m_DrawingPen);
                    this.UpdateViewport(
                        N3DFactory.PrimitivesFactory.CreateRect2D(
                        N3DFactory.PrimitivesFactory.CreateScreenPoint(Math.Min(this.m_LastPosition.X, e.X) - PEN_WIDTH,
                        Math.Min(this.m_LastPosition.Y, e.Y) - PEN_WIDTH),
                        N3DFactory.PrimitivesFactory.CreateScreenPoint(Math.Max(this.m_LastPosition.X, e.X) + PEN_WIDTH,
                        Math.Max(this.m_LastPosition.Y, e.Y) + PEN_WIDTH)));
                    // The current point becomes the start of the next segment.
                    this.m_LastPosition.X = e.X;
                    this.m_LastPosition.Y = e.Y;
                }
                else
                {
                    // Eraser: clears a disc of radius 10 around the cursor and refreshes the 21x21
                    // square centred on it.
                    this.m_GraphicIndicator.ClearCircle(
                        new Point(e.X + this.m_IndicatorOffset.X, e.Y + this.m_IndicatorOffset.Y),
                        ERASER_WIDTH / 2);

                    this.UpdateViewport(N3DFactory.PrimitivesFactory.CreateRect2D(e.X - ERASER_WIDTH / 2, e.Y - ERASER_WIDTH / 2, ERASER_WIDTH, ERASER_WIDTH));
                }
            }
        }

        private void Panel_MouseDown(object sender, MouseEventArgs e)
        {
            if (m_DrawingEnabled && m_CurrentContext.PrimaryCanvas.InteractionEnabled && e.Button == MouseButtons.Left)
            {
                // Strokes are mapped through the offset alone, which matches the display only when
                // the scale is 1.
                Precondition.Check(m_Scale == 1.0, "Scaled drawing is not implemented");

                // Grows the snapshot to the viewport before a stroke; because SnapshotSize only
                // grows, a snapshot larger than the viewport keeps its size.
                if (!this.m_GraphicIndicator.SnapshotSize.Equals(this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size))
                {
                    this.m_GraphicIndicator.SnapshotSize = this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size;
                }

                // Recomputed after any growth, since the snapshot size enters the offset.
                this.CalculateOffset();

                m_Drawing = true;

                // Mouse capture keeps move and up events coming while the cursor is outside the
                // canvas during a stroke.
                Invariant.Check(this.m_CurrentContext.PrimaryCanvas is Control, "Render canvas is not a Control");

                ((Control) this.m_CurrentContext.PrimaryCanvas).Capture = true;

                // The pen only records its start point here and draws on move; the eraser erases
                // at the press point at once.
                if (this.m_CurrentTool == GraphicIndicatorDrawingToolState.Pen)
                {   
                    m_LastPosition.X = e.X;
                    m_LastPosition.Y = e.Y;
                }
                else
                {
                    this.m_GraphicIndicator.ClearCircle(
                        new Point(e.X + this.m_IndicatorOffset.X, e.Y + this.m_IndicatorOffset.Y),
                        ERASER_WIDTH / 2);

                    this.UpdateViewport(N3DFactory.PrimitivesFactory.CreateRect2D(e.X - ERASER_WIDTH / 2, e.Y - ERASER_WIDTH / 2, ERASER_WIDTH, ERASER_WIDTH));
                }
            }
        }

        private void Panel_MouseUp(object sender, MouseEventArgs e)
        {
            // Ends a stroke when any button is released and gives up the mouse capture.
            if (m_Drawing)
            {
                m_Drawing = false;

                Invariant.Check(this.m_CurrentContext.PrimaryCanvas is Control, "Render canvas is not a Control");

                ((Control) this.m_CurrentContext.PrimaryCanvas).Capture = false;
            }
        }

        #endregion

        #region IGraphicIndicatorManager Members

        /// <summary>
        /// The indicator being drawn on; null after Dispose.
        /// </summary>
        public IGraphicIndicator ActiveGraphicIndicator
        {
            get
            {
                return m_GraphicIndicator;
            }
        }

        public GraphicIndicatorDrawingToolState CurrentDrawingTool
        {
            get
            {
                return this.m_CurrentTool;
            }
            set
            {
                this.m_CurrentTool = value;
            }
        }

        public Color CurrentColor
        {
            get
            {
                return this.m_DrawingPen.Color;
            }
            set
            {
                this.m_DrawingPen.Color = value;
            }
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Releases the indicator, pen and cache, unhooks the mouse handlers from the canvas, then
        /// lets the base class finish.
        /// </summary>
        public override void Dispose()
        {
            if (this.m_GraphicIndicator != null)
            {
                this.m_GraphicIndicator.Dispose();
                this.m_GraphicIndicator = null;
            }

            if (this.m_DrawingPen != null)
            {
                this.m_DrawingPen.Dispose();
                this.m_DrawingPen = null;
            }

            if (this.m_SnapshotCache != null)
            {
                this.m_SnapshotCache.Dispose();
                this.m_SnapshotCache = null;
            }

            if (this.m_LastPosition != null)
            {
                this.m_LastPosition = null;
            }

            if (this.m_IndicatorOffset != null)
            {
                this.m_IndicatorOffset = null;
            }

            if (this.m_CurrentContext != null && this.m_CurrentContext.PrimaryCanvas != null)
            {
                Control control = (Control) this.m_CurrentContext.PrimaryCanvas;
                // Removing freshly created delegates works because delegates for the same method
                // and target compare equal.
                control.MouseMove -= new MouseEventHandler(this.Panel_MouseMove);
                control.MouseDown -= new MouseEventHandler(this.Panel_MouseDown);
                control.MouseUp -= new MouseEventHandler(this.Panel_MouseUp);

                this.m_CurrentContext = null;
            }

            base.Dispose();
        }
        #endregion

        public void Scale(double scale)
        {
            // Must be positive; the whole viewport is then refreshed at the new scale, offset
            // included.
            Precondition.ArgumentRange(scale > 0.0, "scale");
            this.m_Scale = scale;
            this.UpdateViewport(null);
        }

        /// <summary>
        /// Makes sure the indicator viewport has an image background holding a single item that
        /// wraps a new, fully transparent cache image of the viewport's size.
        /// </summary>
        private void ResetSnapshotCache()
        {
            Precondition.ObjectNotNull(m_GraphicIndicator, "m_GraphicIndicator");
            Precondition.ObjectNotNull(m_CurrentContext, "m_CurrentContext");

            IViewport indicatorViewport = this.m_CurrentContext.PrimaryCanvas.ActiveViewport.GraphicIndicatorViewport;

            // Any other kind of background is disposed and replaced by a transparent image
            // background.
            if (!(indicatorViewport.Background is IImageBackground))
            {
                indicatorViewport.Background.Dispose();
                indicatorViewport.Background = this.m_CurrentContext.PrimaryCanvas.Client.CreateImageBackground(
                    N3DFactory.PrimitivesFactory.CreateColor(0, 0, 0, 0));
            }

            IImageBackground currentBackground = (IImageBackground)indicatorViewport.Background;

            if (this.m_SnapshotCache != null)
            {
                this.m_SnapshotCache.Dispose();
            }

            // Drops all existing items, including the one wrapping the cache image disposed above.
            currentBackground.ClearItems();

            this.m_SnapshotCache = this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Client.CreateImage(
                this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size.Width,
                this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size.Height);

            using (ISurface surface = this.m_SnapshotCache.CreateSurface())
            {
                surface.FillRectangle(
                    N3DFactory.PrimitivesFactory.CreateColor(0, 0, 0, 0),
                    this.m_SnapshotCache.Dimensions);
            }

            // The new cache is wrapped in a background item and added as the only item.
            IImageBackgroundItem backgroundImageItem = N3DFactory.WorkspaceFactory.CreateImageBackgroundItem(
                    N3DFactory.WorkspaceFactory.CreateDynamicImage(this.m_SnapshotCache));
            indicatorViewport.Background = currentBackground;

            ((IImageBackground)indicatorViewport.Background).AddItem(backgroundImageItem);
        }

        /// <summary>
        /// Copies the snapshot region behind a viewport area into the cache and requests a repaint;
        /// a null area means the whole viewport.
        /// </summary>
        private void UpdateViewport(IRect2D area)
        {
            if (this.m_GraphicIndicator == null ||
                this.m_CurrentContext.PrimaryCanvas.ActiveViewport == null)
            {
                return;
            }

            IRect2D invalidateArea = null;

            if (area != null)
            {
                // A given area is clipped to the viewport, and nothing happens if nothing of it
                // remains.
                invalidateArea = area.Intersection(this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size);

                if (invalidateArea.Width <= 0 || invalidateArea.Height <= 0)
                {
                    return;
                }
            }
            else
            {
                invalidateArea = this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size;
            }

            IViewport indicatorViewport = this.m_CurrentContext.PrimaryCanvas.ActiveViewport.GraphicIndicatorViewport;

            // The cache is rebuilt when it is missing, when the background is not an image
            // background, or when its size differs from the viewport's.
            if (this.m_SnapshotCache == null ||
                !(indicatorViewport.Background is IImageBackground) ||
                this.m_SnapshotCache.Width != this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size.Width ||
                this.m_SnapshotCache.Height != this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size.Height)
            {
                this.ResetSnapshotCache();
            }

            this.CalculateOffset();

            // Converts the area to snapshot coordinates: add the offset, then divide every edge by
            // the scale and round. At scale 1 with offset (100, 0), area (10, 10, 20, 20) maps to
            // (110, 10, 20, 20); with a 1000x600 snapshot, an 800x600 viewport and scale 2, the
            // offset is (600, 300) and the full viewport maps to (300, 150)-(700, 450), the
            // snapshot's central 400x300 stretched over the viewport.
            IRect2D snapshotArea = N3DFactory.PrimitivesFactory.CreateRect2D(
                invalidateArea.Left + this.m_IndicatorOffset.X,
                invalidateArea.Top + this.m_IndicatorOffset.Y,
                invalidateArea.Width,
                invalidateArea.Height);

            snapshotArea.Set(
                N3DFactory.PrimitivesFactory.CreateScreenPoint(
                (int)Math.Round(snapshotArea.Left/m_Scale), (int)Math.Round(snapshotArea.Top/m_Scale)),
                N3DFactory.PrimitivesFactory.CreateScreenPoint(
                (int)Math.Round(snapshotArea.Right/m_Scale), (int)Math.Round(snapshotArea.Bottom/m_Scale)));

            // The scaling Save overload stretches snapshotArea onto the same area of the cache.
            m_GraphicIndicator.Save(
                this.m_SnapshotCache,
                invalidateArea,
                snapshotArea);

            ((IImageBackground)indicatorViewport.Background).Invalidate();

            // A full refresh invalidates everything and a partial one only the clipped area;
            // nothing is raised without a key or a hub for it.
            if (area == null)
            {
                if (this.m_EventHubKey != null)
                {
                    EventHub eventHub = EventHubController.Instance[this.m_EventHubKey];
                    if (eventHub != null)
                    {
                        eventHub.Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
                    }
                }
            }
            else
            {
                if (this.m_EventHubKey != null)
                {
                    EventHub eventHub = EventHubController.Instance[this.m_EventHubKey];
                    if (eventHub != null)
                    {
                        eventHub.Events[typeof(InvalidateRegion)].Invoke(
                            this,
                            new InvalidateRegion.Arguments(invalidateArea));
                    }
                }
            }
        }

        /// <summary>
        /// Fills the whole cache with transparency and requests a full repaint, leaving the
        /// snapshot untouched.
        /// </summary>
        private void ClearViewport()
        {
            if (this.m_CurrentContext.PrimaryCanvas.ActiveViewport != null)
            {
                using (ISurface surface = this.m_SnapshotCache.CreateSurface())
                {
                    surface.FillRectangle(
                        N3DFactory.PrimitivesFactory.CreateColor(0, 0, 0, 0),
                        this.m_SnapshotCache.Dimensions);
                }

                if (this.m_CurrentContext.PrimaryCanvas.ActiveViewport.GraphicIndicatorViewport.Background is IImageBackground)
                {
                    ((IImageBackground)this.m_CurrentContext.PrimaryCanvas.ActiveViewport.GraphicIndicatorViewport.Background).Invalidate();
                }

                if (this.m_EventHubKey != null)
                {
                    EventHubController.Instance[this.m_EventHubKey].Events[typeof(InvalidateRegion)].Invoke(this, InvalidateRegion.InvalidateAll);
                }
            }
        }

        /// <summary>
        /// Half the difference between the scaled snapshot size and the viewport size, rounded, so
        /// that snapshot and viewport share a centre; a 1000x600 snapshot in an 800x600 viewport at
        /// scale 1 gives (100, 0), and the offset turns negative when the viewport is larger.
        /// </summary>
        private void CalculateOffset()
        {
            this.m_IndicatorOffset.X = (int)Math.Round((this.m_GraphicIndicator.SnapshotSize.Width*m_Scale - this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size.Width) / 2.0);
            this.m_IndicatorOffset.Y = (int)Math.Round((this.m_GraphicIndicator.SnapshotSize.Height*m_Scale - this.m_CurrentContext.PrimaryCanvas.ActiveViewport.Size.Height) / 2.0);
        }
    }
}
