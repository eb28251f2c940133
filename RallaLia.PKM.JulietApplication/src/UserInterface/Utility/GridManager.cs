/*
 * Draws a dashed two-tone grid into a bitmap the size of the parent workspace and installs it as
 * the image background of a child viewport created under the primary viewport. Whether that
 * viewport exists is the grid's visible state: turning the grid on builds the bitmap and the
 * viewport, and turning it off disposes both. The bitmap only exists long enough to be handed to
 * the viewport background and is then disposed, so UpdateGrid and the display-reinitialized
 * handler redraw it before each reuse. After the constructor, Initialize must be called with an
 * event hub key so device reinitialization events arrive. Every change ends by invalidating the
 * whole display.
 */
using System;
using System.Drawing;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.JulietApplication.UserInterface.Components;
using IViewport = RallaLia.Extensibility.N3D.IViewport;
using Workspace = RallaLia.PKM.JulietApplication.UserInterface.Components.Workspace;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility
{
    /// <summary>
    /// Shows a dashed grid as the background of its own viewport covering the workspace.
    /// </summary>
    internal class GridManager : SimpleEventAwareBase
    {
        /// <summary>
        /// Read once when the type is initialized and shared by every instance, so a later change
        /// to the context's factory is not seen here.
        /// </summary>
        private static I3DFactory m_N3DFactory = 
            Framework.ObjectManagement.KnowledgeObjectContext.N3DFactory;

        /// <summary>
        /// Pixel distance between neighbouring grid lines, so a 100-pixel-wide workspace gets
        /// vertical lines at x = 40 and x = 80.
        /// </summary>
        private static readonly int GridLineSpacing = 40;

        /// <summary>
        /// Holds the rendered grid only between InitializeGridBitmap and
        /// SetGridToViewportBackground, which disposes it; otherwise null.
        /// </summary>
        private Bitmap m_GridBitmap;
        /// <summary>
        /// Non-null exactly while the grid is shown; GridVisible reads this field instead of the
        /// viewport's own Visible flag.
        /// </summary>
        private IViewport m_GridViewport;
        private Workspace m_ParentWorkspace;
        private EventFiringManager m_EventFiringManager;

        public bool GridVisible
        {
            get
            {
                return (m_GridViewport != null);
            }

            set
            {
                // If the user wants the grid visible, then create a viewport upon which to display the grid
                if (value == true)
                {
                    // The bitmap must exist before the viewport is built, because
                    // InitializeGridViewport immediately turns it into the background and then
                    // disposes it.
                    InitializeGridBitmap();
                    InitializeGridViewport();
                    // A newly created viewport starts with Visible = false from
                    // InitializeGridViewport, so it is switched on here.
                    m_GridViewport.Visible = true;
                }
                // Otherwise, dispose of the viewport if present, and the image to conserve resources
                else
                {
                    // Removing the viewport is what makes GridVisible report false; the bitmap is
                    // normally already null, so disposing it only matters if one was left behind.
                    DisposeGridViewport();
                    DisposeGridBitmap();
                }

                UpdateScreen();
            }
        }

        /// <summary>
        /// Binds the firing manager to the parent's event hub key, but listening for display events
        /// waits until Initialize is called.
        /// </summary>
        public GridManager(Workspace parent)
        {
            Precondition.ArgumentNotNull(parent, "parent workspace at GridManager's constructor");

            m_ParentWorkspace = parent;
            m_EventFiringManager = new EventFiringManager(this, parent.EventHubKey);
        }

        /// <summary>
        /// Must be called after construction for the grid to be rebuilt when the display device is
        /// reinitialized.
        /// </summary>
        public void Initialize(object eventHubKey)
        {
            Precondition.ArgumentNotNull(eventHubKey, "event hub key at GridManager.Initialize");

            RegisterForEventNotification(eventHubKey);
        }

        public override void Dispose()
        {
            base.Dispose();

            // The viewport is removed before the bitmap, and the references are cleared last
            // because both disposal helpers still need the parent workspace.
            DisposeGridViewport();
            DisposeGridBitmap();

            m_ParentWorkspace = null;
            m_EventFiringManager = null;
        }


        /// <summary>
        /// Does nothing while the grid is hidden, after Dispose, or when the workspace has no area;
        /// otherwise it redraws the bitmap at the current size, resizes the existing viewport to
        /// the full workspace and reinstalls the background.
        /// </summary>
        public void UpdateGrid()
        {
            if ((m_GridViewport != null) && (m_ParentWorkspace.Width > 0) && (m_ParentWorkspace.Height > 0))
            {
                InitializeGridBitmap();
                m_GridViewport.Resize(
                    m_N3DFactory.PrimitivesFactory.CreateRect2D(0, 0, m_ParentWorkspace.Width, m_ParentWorkspace.Height));
                SetGridToViewportBackground();
                UpdateScreen();
            }
        }

        protected override void OnRegisterEvents(EventHub eventHub)
        {
            Precondition.ArgumentNotNull(eventHub, "eventHub in GridManager.OnRegisterEvents");

            base.OnRegisterEvents(eventHub);

            // DisplayDeviceReinitialized is the only event handled, so the grid is rebuilt when
            // the display device is recreated.
            eventHub.RegisterAsListenerForEvent(
                typeof(DisplayDeviceReinitialized),
                new DisplayDeviceReinitialized.Delegate(OnDisplayDeviceReinitialized));
        }

        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            Precondition.ArgumentNotNull(eventHub, "eventHub in GridManager.OnUnregisterEvents");

            base.OnUnregisterEvents(eventHub);

            // A fresh delegate over the same instance and method compares equal to the one
            // registered, by .NET delegate equality.
            eventHub.UnRegisterAsListenerForEvent(
                typeof(DisplayDeviceReinitialized),
                new DisplayDeviceReinitialized.Delegate(OnDisplayDeviceReinitialized));
        }

        private void InitializeGridBitmap()
        {
            Invariant.ObjectNotNull(m_ParentWorkspace, "parent workspace in InitializeGridBitmap");

            // Any earlier bitmap is released first; when the width or height is zero the field
            // stays null, and SetGridToViewportBackground then skips its work.
            DisposeGridBitmap();

            if ((m_ParentWorkspace.Width > 0) && (m_ParentWorkspace.Height > 0))
            {
                m_GridBitmap = new Bitmap(m_ParentWorkspace.Width, m_ParentWorkspace.Height);
                Graphics grapicsObject = Graphics.FromImage(m_GridBitmap);
                Pen gridPen = new Pen(Color.White);
                gridPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

                // Each vertical line is two pixels wide: white at dim and gray at dim + 1. The
                // loop stops before the right edge, so a 120-pixel workspace gets lines at 40 and
                // 80 only.
                for (int dim = GridLineSpacing; dim < m_ParentWorkspace.Width; dim += GridLineSpacing)
                {
                    gridPen.Color = Color.White;
                    grapicsObject.DrawLine(gridPen, dim, 0, dim, m_ParentWorkspace.Height);
                    gridPen.Color = Color.Gray;
                    grapicsObject.DrawLine(gridPen, dim + 1, 0, dim + 1, m_ParentWorkspace.Height);
                }

                // Horizontal lines follow the same white-then-gray pattern, stepping down the
                // height.
                for (int dim = GridLineSpacing; dim < m_ParentWorkspace.Height; dim += GridLineSpacing)
                {
                    gridPen.Color = Color.White;
                    grapicsObject.DrawLine(gridPen, 0, dim, m_ParentWorkspace.Width, dim);
                    gridPen.Color = Color.Gray;
                    grapicsObject.DrawLine(gridPen, 0, dim + 1, m_ParentWorkspace.Width, dim + 1);
                }

                // Only the drawing objects are released here; the bitmap stays alive for the
                // background step.
                grapicsObject.Dispose();
                gridPen.Dispose();
            }
        }

        private void InitializeGridViewport()
        {
            Invariant.ObjectNotNull(m_ParentWorkspace, "parent workspace in InitializeGridViewport");

            // The new viewport keeps the old one's visibility; when there is no old viewport it
            // starts hidden and the caller decides.
            bool visible = false;
            if (m_GridViewport != null)
            {
                visible = m_GridViewport.Visible;
                DisposeGridViewport();
            }

            // Created as a child of the primary viewport, covering the whole workspace from the
            // origin.
            m_GridViewport = m_ParentWorkspace.KnowledgeObjectContext.PrimaryViewport.CreateViewport(
                m_N3DFactory.PrimitivesFactory.CreateRect2D(0, 0, m_ParentWorkspace.Width, m_ParentWorkspace.Height));
            m_GridViewport.VPCInterpenetration = true;
            m_GridViewport.Visible = visible;

            SetGridToViewportBackground();
            UpdateScreen();
        }

        private void SetGridToViewportBackground()
        {
            Invariant.ObjectNotNull(m_ParentWorkspace, "parent workspace in SetGridToViewportBackground");

            // Returns without changing the background when no bitmap was drawn, as happens with a
            // zero-sized workspace.
            if (m_GridBitmap == null)
            {
                return;
            }

            // The bitmap becomes an image through the active viewport's client, is wrapped as a
            // dynamic image item with ClientTopLeft alignment, and is placed in a new background
            // built with a color of four zero components.
            IImage bitmapImage = 
                m_ParentWorkspace.KnowledgeObjectContext.ActiveViewport.Client.CreateImageFromSystemImage(m_GridBitmap,
                    m_N3DFactory.PrimitivesFactory.CreateRect2D());
            IImageBackgroundItem imageItem = 
                m_N3DFactory.WorkspaceFactory.CreateImageBackgroundItem(m_N3DFactory.WorkspaceFactory.CreateDynamicImage(bitmapImage));
            imageItem.Image.Manipulators.Add(
                new Quaranor.Manipulators.Alignment(Quaranor.Manipulators.ImageAlignment.ClientTopLeft));
            IColor backgroundColor = m_N3DFactory.PrimitivesFactory.CreateColor(0, 0, 0, 0);
            IImageBackground imageBackground = 
                m_ParentWorkspace.KnowledgeObjectContext.ActiveViewport.Client.CreateImageBackground(backgroundColor);
            imageBackground.AddItem(imageItem);

            m_GridViewport.Background = imageBackground;
            // The bitmap is released as soon as it has been given to the background, so callers
            // redraw it before calling this again.
            DisposeGridBitmap();
        }

        private void UpdateScreen()
        {
            Invariant.ObjectNotNull(m_ParentWorkspace, "parent workspace in GridManager.UpdateScreen");

            // Both the display and the region listeners are told to repaint everything, not just
            // the grid area.
            m_ParentWorkspace.KnowledgeObjectContext.Display.Invalidate();
            m_EventFiringManager.InvalidateRegion(InvalidateRegion.InvalidateAll);
        }

        private void OnDisplayDeviceReinitialized(object sender, DisplayDeviceReinitialized.Arguments unused)
        {
            // Rebuilds only while the grid is shown, and the rebuilt viewport keeps the previous
            // viewport's visibility.
            if (m_GridViewport != null)
            {
                InitializeGridBitmap();
                InitializeGridViewport();
            }
        }

        private void DisposeGridViewport()
        {
            // Does nothing when no viewport exists, which lets both the setter and Dispose call it
            // unconditionally.
            if (m_GridViewport != null)
            {
                Invariant.ObjectNotNull(m_ParentWorkspace, "parent workspace in DisposeGridViewport");
                
                // The viewport is detached from the primary viewport before it is disposed, and
                // the field is nulled so GridVisible turns false.
                m_ParentWorkspace.KnowledgeObjectContext.PrimaryViewport.DeleteViewport(m_GridViewport);
                m_GridViewport.Dispose();
                m_GridViewport = null;
                System.GC.Collect();
            }
        }

        private void DisposeGridBitmap()
        {
            if (m_GridBitmap != null)
            {
                m_GridBitmap.Dispose();
                // Nulling the field lets InitializeGridBitmap and SetGridToViewportBackground tell
                // a released bitmap from a live one.
                m_GridBitmap = null;
            }
        }
    }
}
