/*
 * Shows a frame around the camera's base region. It draws the frame into a bitmap, makes that
 * bitmap the background image of an extra viewport created from the primary viewport, and hides
 * the frame by deleting that viewport. Setting Visible drives creation and teardown, and the
 * rebuild handlers act only while the frame viewport exists. The context comes from the
 * constructor and is replaced on each configuration load, which also moves the canvas and
 * base-region size handlers to the new context. A fresh bitmap must be made before each hand-off
 * to the viewport background, because the hand-off disposes it.
 */
using System;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.N3D;
using System.Windows.Forms;
using System.Drawing;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.JulietApplication;
using RallaLia.Extensibility.KnowledgeObject;
using Quaranor.Manipulators;
namespace RallaLia.PKM.JulietApplication.UserInterface.Utility
{
    internal class DisplayFrameManager : SimpleEventAwareBase
    {
        /// <summary>
        /// Read once when the type initializes and shared by every instance.
        /// </summary>
        private static I3DFactory m_N3DFactory = KnowledgeObjectContext.N3DFactory;
        private IKnowledgeObjectContext m_Context;
        /// <summary>
        /// Exists only between MakeFrameBitmap and SetBitmapToViewportBackground, which disposes
        /// it; otherwise it is null.
        /// </summary>
        private Bitmap m_FrameBitmap;
        /// <summary>
        /// Non-null from the moment Visible is set true until it is set false or the manager is
        /// disposed. Visible and the rebuild handlers all test it.
        /// </summary>
        private RallaLia.Extensibility.N3D.IViewport m_DisplayFrameViewport;
        /// <summary>
        /// Pen width in pixels. The bitmap is widened by twice this so the stroke on both sides of
        /// the base region fits.
        /// </summary>
        private static readonly int FrameLineWidth = 4;

        private EventFiringManager m_EventFiringManager;

        public bool Visible
        {
            get {
                // With no frame viewport this reads false, so a new manager reports hidden until
                // Visible is set true.
                if (m_DisplayFrameViewport == null)
                {
                    return false;
                }
                else
                {
                    return m_DisplayFrameViewport.Visible;
                }
            }
            set
            {
                // CreateFrameViewport carries over the old viewport's visibility, which is false
                // on first show, so the assignment after it is what makes the frame appear.
                if (value)
                {
                    this.CreateFrameViewport();
                    this.m_DisplayFrameViewport.Visible = value;
                }
                else
                {
                    // Hiding deletes the viewport outright instead of flagging it invisible, so
                    // showing again rebuilds it from a new bitmap.
                    this.DisposeFrameViewport();
                    this.DisposeFrameBitmap();
                }

                // Runs on both paths so the display and listeners repaint after a show or a hide.
                this.RenderFrame();
            }
        }

        public DisplayFrameManager(KnowledgeObjectContext context, object eventHubKey)
        {
            Precondition.ArgumentNotNull(context, "context");

            this.RegisterForEventNotification(eventHubKey);
            m_EventFiringManager = new EventFiringManager(this, eventHubKey);

            // Used until the first configuration load replaces it with that configuration's parent
            // context.
            m_Context = context;
        }

        public override void Dispose()
        {
            base.Dispose();

            this.DisposeFrameViewport();
            this.DisposeFrameBitmap();

            // Mirrors OnConfigurationLoaded by detaching the size handlers it attached, checking
            // each link for null first.
            if (m_Context != null)
            {
                if (m_Context.RenderCanvas != null)
                {
                    Invariant.Check(m_Context.RenderCanvas is Control, "Canvas not control");
                    ((Control)m_Context.RenderCanvas).SizeChanged -= this.OnViewportSizeChanged;
                }
                if (m_Context.ActiveConfiguration != null && m_Context.ActiveConfiguration.CameraDataManager != null)
                {
                    m_Context.ActiveConfiguration.CameraDataManager.BaseRegionSizeChanged -= this.OnBaseRegionSizeChanged;
                }
                m_Context = null;
                m_EventFiringManager = null;
            }
        }

        protected override void OnRegisterEvents(EventHub eventHub)
        {
            Precondition.ArgumentNotNull(eventHub, "eventHub in GridManager.OnRegisterEvents");

            base.OnRegisterEvents(eventHub);

            eventHub.RegisterAsListenerForEvent(
                typeof(DisplayDeviceReinitialized),
                new DisplayDeviceReinitialized.Delegate(this.OnDisplayDeviceReinitialized));

            eventHub.RegisterAsListenerForEvent(
                typeof(ConfigurationLoaded),
                new ConfigurationLoaded.Delegate(this.OnConfigurationLoaded));
        }
        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            Precondition.ArgumentNotNull(eventHub, "eventHub in GridManager.OnUnregisterEvents");

            base.OnUnregisterEvents(eventHub);

            eventHub.UnRegisterAsListenerForEvent(
                typeof(DisplayDeviceReinitialized),
                new DisplayDeviceReinitialized.Delegate(this.OnDisplayDeviceReinitialized));
            
            eventHub.UnRegisterAsListenerForEvent(
                typeof(ConfigurationLoaded),
                new ConfigurationLoaded.Delegate(this.OnConfigurationLoaded));
        }

        private void MakeFrameBitmap()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");

            // Any earlier bitmap is released first, so repeated rebuilds on resize do not keep old
            // bitmaps alive.
            DisposeFrameBitmap();

            int baseRegionWidth = m_Context.ActiveConfiguration.CameraDataManager.BaseRegionSize.Width;
            int baseRegionHeight = m_Context.ActiveConfiguration.CameraDataManager.BaseRegionSize.Height;

            // The frame is the base region plus one line width on each side, clamped to the canvas
            // size and to at least 1 pixel, so Bitmap never gets a zero dimension.
            Size frameSize = new Size(
                Math.Max(1, Math.Min(baseRegionWidth + FrameLineWidth * 2, ((Control)m_Context.PrimaryCanvas).Width)),
                Math.Max(1, Math.Min(baseRegionHeight + FrameLineWidth * 2, ((Control)m_Context.PrimaryCanvas).Height))
                );
            // Centers the frame in a possibly clipped bitmap. Example: base width 800 on a
            // 1000-wide canvas gives width 808 and offset 0, so the whole frame fits. On a
            // 600-wide canvas it gives width 600 and offset 104, so the bitmap shows frame x 104
            // to 704 and the side edges fall outside.
            Point frameOffset = new Point((baseRegionWidth - frameSize.Width) / 2 + FrameLineWidth,
                (baseRegionHeight - frameSize.Height) / 2 + FrameLineWidth);

            m_FrameBitmap = new Bitmap(frameSize.Width, frameSize.Height);
            using(Graphics g = Graphics.FromImage(m_FrameBitmap))
            {
                g.TranslateTransform(-frameOffset.X, -frameOffset.Y);

                Pen greenPen = new Pen(Color.Green, FrameLineWidth);
                Pen cyanPen = new Pen(Color.Cyan, FrameLineWidth);
                cyanPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;


                // Draw the frame
                g.DrawRectangle(greenPen, FrameLineWidth / 2f, FrameLineWidth / 2f,
                    baseRegionWidth + FrameLineWidth, baseRegionHeight + FrameLineWidth);
                // Dotted cyan is drawn over solid green on the same rectangle, giving alternating
                // green and cyan. The rectangle is inset by half the pen width so the stroke's
                // outer edge starts at pixel 0.
                g.DrawRectangle(cyanPen, FrameLineWidth / 2f, FrameLineWidth / 2f,
                    baseRegionWidth + FrameLineWidth, baseRegionHeight + FrameLineWidth);
                cyanPen.Dispose();
                greenPen.Dispose();
            }
        }
        private void SetBitmapToViewportBackground()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");
            Invariant.ObjectNotNull(m_FrameBitmap, "m_FrameBitmap");

            // The bitmap is wrapped as an image, centered by the alignment manipulator, and placed
            // on a background whose color has every component zero, alpha included.
            IImage image = m_Context.ActiveViewport.Client.CreateImageFromSystemImage(
                m_FrameBitmap,
                m_N3DFactory.PrimitivesFactory.CreateRect2D());
            
            IImageBackgroundItem imageBackgroundItem = m_N3DFactory.WorkspaceFactory.CreateImageBackgroundItem(m_N3DFactory.WorkspaceFactory.CreateDynamicImage(image));
            imageBackgroundItem.Image.Manipulators.Add(new Alignment(ImageAlignment.CenterCenter));

            IColor color = m_N3DFactory.PrimitivesFactory.CreateColor(0, 0, 0, 0);
            IImageBackground background = m_Context.ActiveViewport.Client.CreateImageBackground(
                color);

            background.AddItem(imageBackgroundItem);

            m_DisplayFrameViewport.Background = background;
            // After the hand-off the bitmap is disposed, so the next rebuild must call
            // MakeFrameBitmap again first.
            this.DisposeFrameBitmap();
        }
        private void RepositionFrame()
        {
            Invariant.ObjectNotNull(m_DisplayFrameViewport, "m_DisplayFrameViewport");
            RallaLia.Extensibility.KnowledgeObject.IViewport viewport = m_Context.ActiveViewport;
            // Only the viewport's size is matched to the active viewport; callers rebuild the
            // bitmap themselves.
            m_DisplayFrameViewport.Resize(viewport.Size);
        }
        private void RenderFrame()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");

            // Invalidates the display and also broadcasts InvalidateAll through the event hub so
            // other listeners redraw too.
            m_Context.Display.Invalidate();
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
        }
        private void CreateFrameViewport()
        {
            Invariant.ObjectNotNull(m_Context, "m_Context");

            // Dispose of the old viewport
            bool visible = false;
            // The replaced viewport's visibility is kept, so a rebuild after a device reset leaves
            // a shown frame shown; with no prior viewport the new one starts hidden.
            if (m_DisplayFrameViewport != null)
            {
                visible = m_DisplayFrameViewport.Visible;

                m_Context.Client.DeleteViewport(m_DisplayFrameViewport);
                m_DisplayFrameViewport.Dispose();
                m_DisplayFrameViewport = null;
            }

            MakeFrameBitmap();

            // The frame viewport covers the whole primary canvas, and the center alignment places
            // the frame image in its middle.
            IRect2D canvasRegion = m_N3DFactory.PrimitivesFactory.CreateRect2D(0, 0,
                ((Control)m_Context.PrimaryCanvas).Width, ((Control)m_Context.PrimaryCanvas).Height);
            m_DisplayFrameViewport = m_Context.PrimaryViewport.CreateViewport(canvasRegion);
            m_DisplayFrameViewport.Z = 0;
            m_DisplayFrameViewport.VPCInterpenetration = true;
            m_DisplayFrameViewport.Visible = visible;
            SetBitmapToViewportBackground();
            
            RenderFrame();
        }

        private void OnDisplayDeviceReinitialized(object sender, DisplayDeviceReinitialized.Arguments unused)
        {
            // Only a frame that currently has a viewport is rebuilt; a hidden frame is rebuilt
            // when it is next shown.
            if (m_DisplayFrameViewport != null)
            {
                this.CreateFrameViewport();
            }
        }
        private void OnConfigurationLoaded(object sender, ConfigurationLoaded.Arguments arguments)
        {
            Precondition.ArgumentNotNull(arguments, "arguments");

            if (m_Context != null)
            {
                if (m_Context.RenderCanvas != null)
                {
                    Invariant.Check(m_Context.RenderCanvas is Control, "Canvas not control");
                    ((Control)m_Context.RenderCanvas).SizeChanged -= this.OnViewportSizeChanged;
                }
                if (m_Context.ActiveConfiguration != null && m_Context.ActiveConfiguration.CameraDataManager != null)
                {
                    m_Context.ActiveConfiguration.CameraDataManager.BaseRegionSizeChanged -= this.OnBaseRegionSizeChanged;
                }
            }
            // The old context's handlers are detached before switching, so repeated loads leave
            // one subscription per event on the current context.
            m_Context = arguments.ValueObject.Configuration.ParentContext;

            Invariant.Check(m_Context.RenderCanvas is Control, "Canvas not control");
            ((Control)m_Context.RenderCanvas).SizeChanged += this.OnViewportSizeChanged;
            m_Context.ActiveConfiguration.CameraDataManager.BaseRegionSizeChanged += this.OnBaseRegionSizeChanged;
        }
        private void OnViewportSizeChanged(object sender, EventArgs e)
        {
            if (m_DisplayFrameViewport != null)
            {
                // A canvas size change alters the bitmap's clamp, so the bitmap is rebuilt and the
                // viewport is resized to the active viewport.
                MakeFrameBitmap();
                SetBitmapToViewportBackground();

                RepositionFrame();
                RenderFrame();
            }
        }
        private void OnBaseRegionSizeChanged(object sender, EventArgs e)
        {
            // A base-region change affects the frame but not the canvas, so only the bitmap is
            // rebuilt and the viewport keeps its size.
            if (m_DisplayFrameViewport != null)
            {
                MakeFrameBitmap();
                SetBitmapToViewportBackground();
                RenderFrame();
            }
        }

        private void DisposeFrameViewport()
        {
            // Does nothing when no frame viewport exists, so hiding twice or disposing after a
            // hide has no further effect.
            if (m_DisplayFrameViewport != null)
            {
                Precondition.ArgumentNotNull(m_Context, "m_Context");
                Precondition.ArgumentNotNull(m_Context.Client, "m_Context.Client");

                m_Context.PrimaryViewport.DeleteViewport(m_DisplayFrameViewport);
                m_DisplayFrameViewport.Dispose();
                m_DisplayFrameViewport = null;

                // Release the memory immediately
                System.GC.Collect();
            }
        }
        private void DisposeFrameBitmap()
        {
            // Idempotent; it is also called at the start of MakeFrameBitmap and after the
            // background hand-off.
            if (m_FrameBitmap != null)
            {
                m_FrameBitmap.Dispose();
                m_FrameBitmap = null;
            }
        }
    }
}
