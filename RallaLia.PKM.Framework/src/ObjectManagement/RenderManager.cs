/*
 * Redraws a canvas in response to event hub events, with nested locking and a pending dirty
 * region. Invalidation requests merge into m_DirtyRegion, and while the lock count is zero each
 * request, or the unlock that brings the count to zero, calls Render. Render holds one extra lock
 * count while DoRender runs and retries once after OutOfMemoryException with a different camera
 * filter. DoRender raises UpdatingDisplay, asks the client to redraw the whole screen or the part
 * of the region inside the control, then invalidates and paints the WinForms control on its own
 * thread. Once a render is asked for, SceneUpdated is raised.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.N3DServices;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.Extensibility.N3D;

using static RallaLia.PKM.Framework.ObjectManagement.DisplayContext;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.PKM.Framework.Events;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;

namespace RallaLia.PKM.Framework.ObjectManagement
{
    /// <summary>
    /// Class responsible for managing the update of the visual component
    /// associated with a canvas. Updates are performed according to
    /// the priority: fitness, speed, graphical quality.
    /// </summary>
    public class RenderManager : SimpleEventAwareBase
    {
        /// <summary>
        /// Shared sentinel meaning "redraw everything". DoRender compares m_DirtyRegion to it by
        /// reference and then calls UpdateScreen with null instead of a clipped area.
        /// InvalidateRegion stops merging regions once it is pending.
        /// </summary>
        private static readonly IRect2D s_EmptyRegion = N3DFactory.PrimitivesFactory.CreateRect2D();
        private delegate void InvalidateDelegate(Rectangle area, bool invalidateChildren);
        private delegate void UpdateDelegate();

        /// <summary>
        /// Nesting count from LockDisplay and UnlockDisplay. Render also holds one count for the
        /// length of a draw, so a call that reaches Render or InvalidateRegion during a draw sees
        /// it above zero and doesn't start a second draw.
        /// </summary>
        private int m_RenderLock = 0 ;
        /// <summary>
        /// Region waiting to be drawn. Null means nothing is pending, the sentinel means the whole
        /// screen, and anything else is the merged set of invalidated areas. Render sets it back to
        /// null after each draw attempt that isn't retried.
        /// </summary>
        private IRect2D m_DirtyRegion = null;
        private RenderCanvas m_Control = null;
        private IClient m_Client = null;
        private KOContextTag m_ContextTag = null;
        /// <summary>
        /// Passed as the invalidateChildren argument to Control.Invalidate after each draw,
        /// deciding whether child controls repaint too.
        /// </summary>
        private bool m_RedrawChildrenOnInvalidate = true;

        /// <summary>
        /// The fields are assigned before registering, so any handler that runs after registration
        /// finds the canvas, client and context tag in place.
        /// </summary>
        public RenderManager(RenderCanvas control, IClient client, object eventHubKey, KOContextTag contextTag)
        {
            m_ContextTag = contextTag;
            m_Client = client;
            m_Control = control;

            RegisterForEventNotification(eventHubKey);
        }


        /// <summary>
        /// Includes the count that Render holds during a draw, so it can read 1 while drawing even
        /// with no outside lock.
        /// </summary>
        public int RenderLockCount
        {
            get { return m_RenderLock; }
        }

        internal bool RedrawChildrenOnInvalidate
        {
            set
            {
                m_RedrawChildrenOnInvalidate = value;
            }
            get
            {
                return m_RedrawChildrenOnInvalidate;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the control is currently locked for
        /// updates.
        /// </summary>
        /// <returns>
        /// true if the control is locked for updates; false otherwise.
        /// </returns>
        internal bool IsDisplayLocked()
        {
            return (m_RenderLock > 0);
        }

        /// <summary>
        /// Locks the control to temporarily prevent updates from being
        /// rendered. This method can be called multiple times to nest lock
        /// and unlock calls.
        /// </summary>
        internal void LockDisplay()
        {
            // Counting only happens while the context is active, so lock and unlock calls made
            // while it is inactive are both ignored. A lock taken while active stays counted until
            // an unlock arrives while active.
            if (m_ContextTag.Active == true)
            {
                m_RenderLock++;
            }
        }

        /// <summary>
        /// Unlocks the control to allow updates to be rendered.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">
        /// The control has been disposed.
        /// </exception>
        internal void UnlockDisplay()
        {
            if (m_ContextTag.Active == true)
            {
                // The count stops at zero, so an extra unlock still leads to a draw. Example:
                // Lock, Lock, Unlock leaves 1 and draws nothing; the next Unlock reaches 0 and
                // draws.
                if (m_RenderLock > 0)
                {
                    m_RenderLock--;
                }

                if (m_RenderLock == 0)
                {
                    // With nothing pending, the sentinel is passed so the whole screen is drawn
                    // rather than nothing.
                    if (m_DirtyRegion == null)
                    {
                        this.Render(s_EmptyRegion);
                    }
                    else
                    {
                        this.Render(m_DirtyRegion);
                    }

                    // SceneUpdated is raised after every unlock that reaches zero, even when
                    // Render returns without drawing.
                    this.OnSceneUpdated();
                }
            }
        }

        /// <summary>
        /// Invalidates the control.
        /// </summary>
        /// <param name="region">
        /// Represents the region to invalidate or null for infinite region.
        /// </param>
        /// <exception cref="System.ObjectDisposedException">
        /// The control has been disposed.
        /// </exception>
        internal void InvalidateRegion(IRect2D region)
        {
            if (m_ContextTag.Active == true)
            {
                // A null region adds nothing but can still draw what is already pending. Once the
                // sentinel is pending, later regions are ignored because a full redraw covers
                // them.
                if (region != null && object.ReferenceEquals(m_DirtyRegion, s_EmptyRegion) == false)
                {
                    // Invalid regions and regions equal in value to the sentinel both turn the
                    // pending work into a full redraw.
                    if (!region.IsValid)
                    {
                        m_DirtyRegion = s_EmptyRegion;
                    }
                    else if (region.Equals(s_EmptyRegion))
                    {
                        m_DirtyRegion = s_EmptyRegion;
                    }
                    else if (m_DirtyRegion == null)
                    {
                        // The first region is kept as given and later ones are merged in with
                        // Union, so several invalidations before a draw lead to one update.
                        m_DirtyRegion = region;
                    }
                    else
                    {
                        m_DirtyRegion = m_DirtyRegion.Union(region);
                    }
                }

                // While locked, regions only accumulate. The UnlockDisplay that brings the count
                // to zero draws them.
                if (m_RenderLock == 0)
                {
                    this.Render(m_DirtyRegion);
                    this.OnSceneUpdated();
                }
            }
        }

        /// <summary>
        /// Clears the references held for rendering, then lets the base class finish disposal.
        /// </summary>
        public override void Dispose()
        {
            m_ContextTag = null;
            m_Client = null;
            m_Control = null;
            m_DirtyRegion = null;

            base.Dispose();
        }

        /// <summary>
        /// Subscribes the four handlers that drive rendering: context switches, lock requests,
        /// unlock requests and invalidation requests.
        /// </summary>
        protected override void OnRegisterEvents(EventHub eventHub)
        {
            base.OnRegisterEvents(eventHub);

            eventHub.RegisterAsListenerForEvent(typeof(ContextActivated), new ContextActivated.Delegate(OnContextActivated));
            eventHub.RegisterAsListenerForEvent(typeof(LockDisplay), new LockDisplay.Delegate(OnLockDisplay));
            eventHub.RegisterAsListenerForEvent(typeof(UnlockDisplay), new UnlockDisplay.Delegate(OnUnlockDisplay));
            eventHub.RegisterAsListenerForEvent(typeof(InvalidateRegion), new InvalidateRegion.Delegate(OnInvalidateRegion));
        }

        /// <summary>
        /// New delegates built from the same instance methods compare equal in .NET, which is how
        /// they identify the handlers registered above.
        /// </summary>
        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            base.OnUnregisterEvents(eventHub);

            eventHub.UnRegisterAsListenerForEvent(typeof(ContextActivated), new ContextActivated.Delegate(OnContextActivated));
            eventHub.UnRegisterAsListenerForEvent(typeof(LockDisplay), new LockDisplay.Delegate(OnLockDisplay));
            eventHub.UnRegisterAsListenerForEvent(typeof(UnlockDisplay), new UnlockDisplay.Delegate(OnUnlockDisplay));
            eventHub.UnRegisterAsListenerForEvent(typeof(InvalidateRegion), new InvalidateRegion.Delegate(OnInvalidateRegion));
        }



        private void OnContextActivated(object sender, ContextActivated.Arguments arguments)
        {
            // If this context is the one being left, it draws once more. If it is the one becoming
            // current, the pending region is replaced by the sentinel so the whole screen is
            // redrawn. Render still needs the context tag to be active at that moment.
            if (arguments.ValueObject.OldContext != null && m_ContextTag.Context == arguments.ValueObject.OldContext)
            {
                this.Render(s_EmptyRegion);
            }
            else if (arguments.ValueObject.NewContext != null && m_ContextTag.Context == arguments.ValueObject.NewContext)
            {
                m_DirtyRegion = s_EmptyRegion;
                this.Render(s_EmptyRegion);
            }
        }

        private void OnLockDisplay(object sender, IEventArgument unused)
        {
            this.LockDisplay();
        }

        private void OnUnlockDisplay(object sender, IEventArgument unused)
        {
            this.UnlockDisplay();
        }

        private void OnInvalidateRegion(object sender, InvalidateRegion.Arguments arguments)
        {
            this.InvalidateRegion(arguments.ValueObject);
        }

        private void OnSceneUpdated()
        {
            // The hub is looked up by key on every call. If none is registered under the key, no
            // event is raised.
            EventHub owner = EventHubController.Instance[this.EventHubKey];
            if (owner != null)
            {
                owner.Events[typeof(SceneUpdated)].Invoke(this, null);
            }
        }

        private void Render( IRect2D region)
        {
            // Draws only when unlocked and active. Because the count is raised below, any call
            // made during a draw returns at once.
            if(m_RenderLock == 0 && m_ContextTag.Active == true)
            {
                // keepGoing marks a retry after OutOfMemoryException. The count taken on the first
                // pass is kept across the retry, and the finally block clears the region and
                // releases the count only when no retry follows.
                bool keepGoing = false;
                do
                {
                    try
                    {
                        if (keepGoing == false)
                        {
                            ++m_RenderLock;
                        }

                        DoRender(region);
                        keepGoing = false;
                    }
                    catch (OutOfMemoryException)
                    {
                        RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext viewerContext = m_ContextTag.Context;
                        ICamera camera = viewerContext.PrimaryViewport.ActiveCamera;
                        // Only one retry happens. Example: the filter is not AllDispatchesOn,
                        // DoRender throws, the filter is switched and the loop runs again. A
                        // second failure, or a failure with the filter already switched, rethrows
                        // after finally has released the count and cleared the region.
                        if (keepGoing == false && camera.Filter != CameraFilterType.AllDispatchesOn)
                        {
                            camera.Filter = CameraFilterType.AllDispatchesOn;
                            keepGoing = true;
                        }
                        else
                        {
                            keepGoing = false;
                            throw;
                        }
                    }
                    finally
                    {
                        if (keepGoing == false)
                        {
                            m_DirtyRegion = null;
                            --m_RenderLock;
                        }
                    }
                } while (keepGoing == true);
            }
        }

        private void DoRender(IRect2D region)
        {
            // UpdatingDisplay receives the region passed in, before anything is drawn. The drawing
            // below uses m_DirtyRegion instead.
            EventHub eventHub = EventHubController.Instance[EventHubKey];
            if (eventHub != null)
            {
                eventHub.Events[typeof(RallaLia.PKM.Framework.Events.UpdatingDisplay)].Invoke(this, new RallaLia.PKM.Framework.Events.UpdatingDisplay.Arguments(new RallaLia.PKM.Framework.Events.UpdatingDisplay.Arguments.Values(m_Control, region)));
            }

            RallaLia.Extensibility.KnowledgeObject.IViewport vp = m_Control.ActiveViewport;
            Precondition.ObjectNotNull(vp, "viewport");

            // With nothing pending, only the event above is raised and neither the screen nor the
            // control is updated.
            if (m_DirtyRegion != null)
            {
                // The overscaled VPCs are hidden only for the screen update and are shown again in
                // finally, even if the update throws.
                vp.HideOverscaledVPCs();
                try
                {
                    region = m_DirtyRegion;
                    if (object.ReferenceEquals(m_DirtyRegion, s_EmptyRegion) == true)
                    {
                        m_Client.UpdateScreen(null);
                    }
                    else
                    {
                        IScreenPoint topLeftClip = N3DFactory.PrimitivesFactory.CreateScreenPoint(0, 0);
                        // Width and Height are exclusive bounds, so subtracting 1 gives the last pixel
                        // inside. Example: width 100 gives a clip from x 0 to 99.
                        IScreenPoint bottomRightClip = N3DFactory.PrimitivesFactory.CreateScreenPoint(m_Control.ClientSize.Width - 1, m_Control.ClientSize.Height - 1);
                        IRect2D clip = N3DFactory.PrimitivesFactory.CreateRect2D(topLeftClip, bottomRightClip);
                        // The pending region is cut down to the control's client area. If nothing
                        // is left, for example when the region lies wholly outside the control,
                        // the area update is skipped.
                        region = clip.Intersection(region);
                        if (region.Width > 0 && region.Height > 0)
                        {
                            m_Client.UpdateScreenArea(null, region, region);
                        }
                    }
                }
                finally
                {
                    vp.ShowOverscaledVPCs();
                }

                // The control is repainted only when the hub exists. It uses the final region,
                // which is the clipped one, or the sentinel's own bounds for a full redraw.
                if (eventHub != null)
                {
                    Rectangle updateRect = new Rectangle(region.Left, region.Top, region.Width, region.Height);

                    // Off the UI thread, each call is marshalled with Invoke, which blocks until
                    // the control's thread has run it, so invalidation comes before the paint.
                    if (m_Control.InvokeRequired == true)
                    {
                        m_Control.Invoke(new InvalidateDelegate(InvalidateControl), new object[] { updateRect, m_RedrawChildrenOnInvalidate });
                        m_Control.Invoke(new UpdateDelegate(UpdateControl));
                    }
                    else
                    {
                        this.InvalidateControl(updateRect, m_RedrawChildrenOnInvalidate);
                        this.UpdateControl();
                    }
                }
            }
        }


        /// <summary>
        /// Draws a red and black focus rectangle straight onto the control's window over the given
        /// region, outside the normal paint cycle. The Graphics is disposed right away.
        /// </summary>
        private void WriteTraceMessage(IRect2D region)
        {
            // Rectangle isn't really needed here, but it cleans up the code a bit.
            var updateRect = new Rectangle(region.Left, region.Top, region.Width, region.Height);

            using (Graphics g = Graphics.FromHwnd(m_Control.Handle))
            {
                ControlPaint.DrawFocusRectangle(g, updateRect, Color.Red, Color.Black);
            }
        }

        private void InvalidateControl(Rectangle area, bool invalidateChildren)
        {
            Invariant.ObjectNotNull(m_Control, "m_Control");
            Precondition.ArgumentNotNull(area, "Rectangle: area");

            m_Control.Invalidate(area, invalidateChildren);
        }

        /// <summary>
        /// Update makes the control paint its invalid area right away, so the new image is on
        /// screen before DoRender returns.
        /// </summary>
        private void UpdateControl()
        {
            Invariant.ObjectNotNull(m_Control, "m_Control");

            m_Control.Update();
        }
    }
}
