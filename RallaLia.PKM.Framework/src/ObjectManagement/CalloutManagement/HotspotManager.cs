/*
 * Turns mouse drags on a canvas control into rectangular hotspots and keeps one controller for
 * each hotspot model, passing controller and model events outward. In edit mode, a left-button
 * drag past a small threshold creates a model and its controller, later moves resize it, and
 * mouse-up selects it and opens a link dialog, deleting the hotspot if the dialog is cancelled.
 * Mode flags set on the manager are pushed to the existing controllers and handed to new ones when
 * they are created. Border-color notifications raised while a flag changes are gathered into one
 * event. When any caller deletes a model, its Deleted event unhooks and removes the matching
 * controller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Flows.Core.Utilities;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.UserInterface.Links;

namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement
{
    /// <summary>
    /// Owns the canvas mouse subscriptions and one controller for each hotspot; Dispose releases
    /// both.
    /// </summary>
    internal sealed class HotspotManager : IDisposable
    {
        /// <summary>
        /// Pixel distance on either axis that the pointer must move from the mouse-down point
        /// before a drag creates a hotspot; with the button down at (100,100), a move to (109,105)
        /// does nothing and a move to (110,105) starts one.
        /// </summary>
        private const Int32 DragTolerance = 10;

        /// <summary>
        /// Alpha value (0–255) used for the default border color and also passed to each
        /// controller.
        /// </summary>
        private const Int32 Transparency = 180;

        private const OutlineDashStyle DefaultLineStyle = OutlineDashStyle.Solid;

        private const Int32 DefaultLineWidth = 2;

        /// <summary>
        /// Raised from the SelectedHotspot setter with the new selection, or with null when the
        /// selection is cleared.
        /// </summary>
        public event EventHandler<EventArgs<IHotspot>> HotspotSelected;

        public event EventHandler<EventArgs<IHotspot>> HotspotCreated;

        public event EventHandler<EventArgs<IHotspot>> HotspotDeleted;

        /// <summary>
        /// Carries a single hotspot when one controller reports a border change by itself, or the
        /// collected batch when a mode flag changes.
        /// </summary>
        public event EventHandler<EventArgs<IList<IHotspot>>> HotspotBorderHighlightChanged;

        //
        // Constructor
        //

        public HotspotManager(Control canvas, EventHub eventHub, IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(canvas, "canvas");
            Precondition.ArgumentNotNull(eventHub, "eventHub");
            Precondition.ArgumentNotNull(context, "context");

            Canvas = canvas;
            EventHub = eventHub;
            Context = context;

            // These three handlers drive hotspot creation; Dispose removes the same three.
            canvas.MouseDown += HandleCanvasMouseDown;
            canvas.MouseUp += HandleCanvasMouseUp;
            canvas.MouseMove += HandleCanvasMouseMove;

            // Red at alpha 180, given to each model that a drag creates.
            m_DefaultBorderColor = Color.FromArgb(Transparency, Color.Red.R, Color.Red.G, Color.Red.B);

            // Don't just set the private field to false, as the logic in the setter (disabling
            // all selected hotspots) won't be executed.
            IsEditingEnabled = false;
        }

        //
        // Public methods
        //

        public Boolean IsEditingEnabled
        {
            get
            {
                return m_IsEditingEnabled;
            }
            set
            {
                // Stored before the loop, so the delegate reads the new value and controllers
                // created later start with it too.
                m_IsEditingEnabled = value;

                // Controllers may report border-color changes as their mode changes; the batching
                // turns many such reports into one HotspotBorderHighlightChanged event with a
                // list.
                AcummulateHotspotBorderColorChangedEvents(delegate
                {
                    foreach (HotspotController controller in m_HotspotToController.Values)
                    {
                        controller.IsEditingEnabled = m_IsEditingEnabled;
                    }
                });

                Canvas.Cursor = m_IsEditingEnabled ? Cursors.Cross : Cursors.Arrow;
            }
        }

        public Boolean IsStealthViews
        {
            get
            {
                return m_IsStealthViews;
            }
            set
            {
                m_IsStealthViews = value;

                AcummulateHotspotBorderColorChangedEvents(delegate
                {
                    foreach (HotspotController controller in m_HotspotToController.Values)
                    {
                        controller.IsStealthView = m_IsStealthViews;
                    }
                });

                // Stealth view takes priority: while it is on the cursor is an arrow even in edit
                // mode; otherwise the cross shows only when editing is enabled.
                Canvas.Cursor = m_IsStealthViews ? Cursors.Arrow : m_IsEditingEnabled ? Cursors.Cross : Cursors.Arrow;
            }
        }

        public Boolean IsClickHandlingEnabled
        {
            get
            {
                return m_IsClickHandlingEnabled;
            }
            set
            {
                m_IsClickHandlingEnabled = value;

                AcummulateHotspotBorderColorChangedEvents(delegate
                {
                    foreach (HotspotController controller in m_HotspotToController.Values)
                    {
                        controller.IsClickHandlingEnabled = m_IsClickHandlingEnabled;
                    }
                });
            }
        }

        public IList<IHotspot> Hotspots
        {
            get
            {
                // Returns a new list, so callers can't change the map through it.
                return new List<IHotspot>(m_HotspotToController.Keys);
            }
            set
            {
                // Clear out the old ones, if there were any
                List<IHotspot> hotspots = new List<IHotspot>(m_HotspotToController.Keys);
                // Keys are copied first because each Delete runs HandleHotspotDeleted, which
                // removes that entry from the dictionary; removing while enumerating the
                // dictionary itself would throw.
                hotspots.ForEach(delegate(IHotspot hotspot)
                {
                    // clean up the hotspot - HandleHotspotDeleted will remove the controller
                    // from the model to controller map
                    hotspot.Delete();
                });
                // Holds only if each model's Delete raised Deleted at once, so that every
                // controller has already been removed.
                Invariant.Check(m_HotspotToController.Count == 0, "m_HotspotToController.Count != 0");

                // Create hotspot controlers for the new ones
                foreach (IHotspot hotspot in value)
                {
                    // Only rectangular hotspots are accepted here; each one then raises
                    // HotspotCreated through CreateHotspot.
                    Invariant.Check(hotspot is RectangularHotspot, "Unknown hotspot type");
                    CreateHotspot(hotspot);
                }
            }
        }

        public void ClearSelectedHotspot()
        {
            // The setter deselects every controller and raises HotspotSelected with null.
            SelectedHotspot = null;
        }

        public void PaintHotspots(Bitmap bitmap)
        {
            Precondition.ArgumentNotNull(bitmap, "bitmap");

            // Every controller draws onto one Graphics object over the caller's bitmap, in
            // dictionary order, so later hotspots can overlap earlier ones.
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                foreach (HotspotController controller in m_HotspotToController.Values)
                {
                    controller.Paint(graphics);
                }
            }
        }

        public void Dispose()
        {
            // After the first call Canvas is null, so a second Dispose skips the unhooking.
            if (Canvas != null)
            {
                Canvas.MouseDown -= HandleCanvasMouseDown;
                Canvas.MouseUp -= HandleCanvasMouseUp;
                Canvas.MouseMove -= HandleCanvasMouseMove;

                Canvas = null;
            }

            // Models are unhooked before their controllers are disposed, so a model deleted later
            // no longer reaches HandleHotspotDeleted.
            foreach (KeyValuePair<IHotspot, HotspotController> pair in m_HotspotToController)
            {
                UnsubscribeFromHotspotController(pair.Value);
                UnsubscribeFromHotspot(pair.Key);
                pair.Value.Dispose();
            }

            m_HotspotToController.Clear();
        }

        //
        // Private members
        //

        private readonly ToolTip m_ToolTip = new ToolTip();

        private Boolean m_IsEditingEnabled;

        private Boolean m_IsStealthViews;

        private Boolean m_IsClickHandlingEnabled;

        /// <summary>
        /// Location of the last mouse-down in edit mode; it is the anchor for the drag threshold
        /// and one corner of the new rectangle.
        /// </summary>
        private Point m_MouseDownPoint;

        /// <summary>
        /// True from the move that passes the threshold until the next mouse-up.
        /// </summary>
        private Boolean m_IsResizeDragging;

        /// <summary>
        /// Model created by the current drag; it is not null only between the start of the drag and
        /// mouse-up.
        /// </summary>
        private IHotspot m_HotspotInCreation;

        /// <summary>
        /// True only while AcummulateHotspotBorderColorChangedEvents runs its delegate.
        /// </summary>
        private Boolean m_IsAccumulatingHotspotBorderColorChangedEvents;

        private readonly List<IHotspot> m_AccumulateHotspotBorderColorChangedEventList = new List<IHotspot>();

        /// <summary>
        /// Keys are models and values are their controllers; the key set is the list of hotspots
        /// this manager handles.
        /// </summary>
        private readonly Dictionary<IHotspot, HotspotController> m_HotspotToController = new Dictionary<IHotspot, HotspotController>();

        private readonly Color m_DefaultBorderColor;

        /// <summary>
        /// Selection is stored in the controllers' IsSelected flags; the getter returns the first
        /// selected one it finds, or null if there is none.
        /// </summary>
        private IHotspot SelectedHotspot
        {
            get
            {
                foreach (HotspotController controller in m_HotspotToController.Values)
                {
                    if (controller.IsSelected)
                    {
                        return controller.Model;
                    }
                }

                return null;
            }
            set
            {
                foreach (HotspotController controller in m_HotspotToController.Values)
                {
                    controller.IsSelected = false;
                }

                if (value != null)
                {
                    // value must be a hotspot in the map; the dictionary indexer throws
                    // KeyNotFoundException otherwise.
                    m_HotspotToController[value].IsSelected = true;
                }

                // Raised even when the selection did not change, for example when clearing while
                // nothing is selected.
                Event.Raise(this, HotspotSelected, value);
            }
        }

        private Control Canvas { get; set; }

        private EventHub EventHub { get; set; }

        private IKnowledgeObjectContext Context { get; set; }

        private void SubscribeToHotspotController(HotspotController controller)
        {
            controller.HotspotClick += HandleHotspotClick;
            controller.HotspotEscapeKey += HandleHotspotEscapeKey;
            controller.HotspotMouseDown += HandleHotspotMouseDown;
            controller.HotspotViewBorderColorChanged += HandleHotspotViewBorderColorChanged;
        }

        private void UnsubscribeFromHotspotController(HotspotController controller)
        {
            controller.HotspotClick -= HandleHotspotClick;
            controller.HotspotEscapeKey -= HandleHotspotEscapeKey;
            controller.HotspotMouseDown -= HandleHotspotMouseDown;
            controller.HotspotViewBorderColorChanged -= HandleHotspotViewBorderColorChanged;
        }

        private void SubscribeToHotspot(IHotspot hotspot)
        {
            hotspot.Deleted += HandleHotspotDeleted;
        }

        private void UnsubscribeFromHotspot(IHotspot hotspot)
        {
            hotspot.Deleted -= HandleHotspotDeleted;
        }

        private void HandleCanvasMouseDown(Object sender, MouseEventArgs e)
        {
            if (!m_IsEditingEnabled)
            {
                return;
            }

            // Anchor for a possible drag; the canvas click also clears the current selection.
            m_MouseDownPoint = e.Location;
            ClearSelectedHotspot();
        }

        private void HandleHotspotClick(Object sender, EventArgs<IHotspot> hotspot)
        {
            if (!IsClickHandlingEnabled)
            {
                return;
            }

            // Publishes a ClickHotspot event through the hub with the context and the clicked
            // hotspot; nothing is sent while click handling is off.
            if (EventHub != null)
            {
                ClickHotspot.Arguments.Values eventValues = new ClickHotspot.Arguments.Values(Context, hotspot.Value);
                ClickHotspot.Arguments eventArguments = new ClickHotspot.Arguments(eventValues);
                EventHub.Events[typeof(ClickHotspot)].Invoke(this, eventArguments);
            }
        }

        private void HandleHotspotEscapeKey(Object sender, EventArgs<IHotspot> hotspot)
        {
            ClearSelectedHotspot();
        }

        private void HandleHotspotMouseDown(Object sender, EventArgs<IHotspot> hotspot)
        {
            if (!m_IsEditingEnabled)
            {
                return;
            }

            // Selecting a hotspot by clicking it works only in edit mode.
            SelectedHotspot = hotspot.Value;
        }

        private void HandleHotspotViewBorderColorChanged(Object sender, EventArgs<IHotspot> e)
        {
            if (m_IsAccumulatingHotspotBorderColorChangedEvents)
            {
                // During a batch, reports are only collected, and the same hotspot may appear more
                // than once.
                m_AccumulateHotspotBorderColorChangedEventList.Add(e.Value);
                return;
            }

            Event.Raise(this, HotspotBorderHighlightChanged, new List<IHotspot> { e.Value });
        }

        private void HandleCanvasMouseUp(Object sender, MouseEventArgs e)
        {
            if (!m_IsEditingEnabled)
            {
                return;
            }

            // Ends the drag state even when no hotspot was created, as in a click that never
            // passed the threshold.
            m_IsResizeDragging = false;
            if (m_HotspotInCreation != null)
            {
                // Selected before the dialog opens, so the new hotspot stays highlighted while the
                // user picks a link.
                SelectedHotspot = m_HotspotInCreation;
                if (!CreateLink(m_HotspotInCreation))
                {
                    // Its Deleted event runs HandleHotspotDeleted, which clears the selection and
                    // removes the controller.
                    m_HotspotInCreation.Delete();
                }
            }
            m_HotspotInCreation = null;
        }

        private void HandleCanvasMouseMove(Object sender, MouseEventArgs e)
        {
            if (!m_IsEditingEnabled)
            {
                return;
            }

            // Don't do anuthing unless the left mouse button is down
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // If we're not dragging right now, check to see if we've moved past the
            // drag threshold and if so, start dragging
            if (!m_IsResizeDragging)
            {
                Point thisPoint = e.Location;
                // Each axis is checked separately; reaching the threshold on either one starts the
                // drag.
                if (Math.Abs(thisPoint.X - m_MouseDownPoint.X) >= DragTolerance ||
                    Math.Abs(e.Location.Y - m_MouseDownPoint.Y) >= DragTolerance)
                {
                    m_IsResizeDragging = true;
                    // The first rectangle spans from the anchor to the current point; this move
                    // returns without a further resize.
                    m_HotspotInCreation = CreateHotspot(CreateHotspotModel(GetInclusiveRectangle(m_MouseDownPoint, e.Location))).Model;
                    return;
                }
            }

            // If we're dragging, update the size of the hotspot that is currently being created
            if (m_IsResizeDragging)
            {
                // Later moves resize through the controller, which keeps the rectangle within the
                // canvas.
                m_HotspotToController[m_HotspotInCreation].SetHotspotRectangleBoundedByCanvas(
                    GetInclusiveRectangle(m_MouseDownPoint, e.Location));
            }
        }

        private HotspotController CreateHotspot(IHotspot hotspotModel)
        {
            // The controller gets the current flags, so a new hotspot behaves like the existing
            // ones.
            HotspotController controller = new HotspotController(
                hotspotModel,
                EventHub,
                Canvas,
                m_ToolTip,
                Transparency,
                m_IsEditingEnabled,
                m_IsClickHandlingEnabled,
                m_IsStealthViews);

            SubscribeToHotspotController(controller);

            SubscribeToHotspot(hotspotModel);

            // Dictionary.Add throws ArgumentException if this model is already in the map.
            m_HotspotToController.Add(hotspotModel, controller);

            // Raised both for drawn hotspots and for those assigned through Hotspots.
            Event.Raise(this, HotspotCreated, hotspotModel);

            return controller;
        }

        private Hotspot CreateHotspotModel(Rectangle r)
        {
            // Each drawn hotspot gets a new Guid, the default border settings and an empty
            // tooltip.
            return new RectangularHotspot(Guid.NewGuid())
            {
                Rectangle = r,
                BorderColor = m_DefaultBorderColor,
                BorderLineWidth = DefaultLineWidth,
                BorderLineStyle = DefaultLineStyle,
                Tooltip = String.Empty
            };
        }

        private Boolean CreateLink(IHotspot hotspot)
        {
            // The editor gets the directory of the knowledge object's original location, plus maps
            // from id to name for animations and snapshots.
            LinkEditor linkEditor = new LinkEditor(
                System.IO.Path.GetDirectoryName(Context.KnowledgeObject.KnowledgeObjectOriginalLocation),
                Context.ActiveConfiguration.AnimationManager.GetAnimationIdsToAnimationNames(),
                Context.ActiveConfiguration.SnapshotManager.GetSnapshotIdsToSnapshotNames());

            // Only Cancel counts as rejection; any other dialog result applies the editor's link.
            if (linkEditor.ShowDialog() == DialogResult.Cancel)
            {
                return false;
            }

            hotspot.Link = linkEditor.CurrentLink;
            // The back-reference, the cleared NodeReference and the click interaction are set
            // here, whatever the editor returned.
            hotspot.Link.Hotspot = hotspot;
            hotspot.Link.NodeReference = null;
            hotspot.Link.Interaction = LinkInteraction.Click;

            return true;
        }

        private Rectangle GetInclusiveRectangle(Point point1, Point point2)
        {
            // Accepts the two corners in any order and returns the top-left corner with a
            // non-negative size; for example (50,80) and (20,100) give X=20, Y=80, width 30 and
            // height 20.
            return new Rectangle(
                Math.Min(point1.X, point2.X),
                Math.Min(point1.Y, point2.Y),
                Math.Abs(point1.X - point2.X),
                Math.Abs(point1.Y - point2.Y));
        }

        private void HandleHotspotDeleted(object sender, EventArgs<IHotspot> e)
        {
            IHotspot hotspot = e.Value;

            // The selection is cleared first, so HotspotSelected(null) fires while the controller
            // is still in the map.
            if (hotspot == SelectedHotspot)
            {
                ClearSelectedHotspot();
            }

            HotspotController controller = m_HotspotToController[hotspot];
            UnsubscribeFromHotspotController(controller);
            UnsubscribeFromHotspot(hotspot);

            m_HotspotToController.Remove(hotspot);

            Event.Raise(this, HotspotDeleted, e.Value);
        }

        private void AcummulateHotspotBorderColorChangedEvents(MethodInvoker invocation)
        {
            // The flag is set before the delegate runs; the finally block resets it and sends the
            // batch even if the delegate throws.
            m_IsAccumulatingHotspotBorderColorChangedEvents = true;

            try
            {
                invocation();
            }
            finally
            {
                m_IsAccumulatingHotspotBorderColorChangedEvents = false;
                if (m_AccumulateHotspotBorderColorChangedEventList.Count > 0)
                {
                    // The same list object is passed and then cleared right after the event, so a
                    // handler that wants to keep the hotspots must copy them.
                    Event.Raise(this, HotspotBorderHighlightChanged, m_AccumulateHotspotBorderColorChangedEventList);
                }

                m_AccumulateHotspotBorderColorChangedEventList.Clear();
            }
        }
    }
}
