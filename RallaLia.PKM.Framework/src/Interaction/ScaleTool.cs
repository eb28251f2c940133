/*
 * Zooms the active viewport's camera from the mouse: a plain click zooms in by a fixed step, or
 * out with Control held, and a drag zooms so the dragged box fills the control. MouseDown starts a
 * gesture and MouseMove requests full repaints while it lasts. On each DisplayUpdated the
 * rubber-band rectangle is drawn and a fitting factor and center are computed. MouseUp raises
 * ChangeZoom with the chosen factor and center and returns the context to the state given at
 * construction. Escape cancels the gesture, so the following MouseUp neither zooms nor restores
 * the state.
 */
using System.Drawing;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Exceptions;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Interaction
{
    public class ScaleTool : InteractionTool
    {
        #region Private Members
        private const double DEFAULT_SCALE_FACTOR = 1.0;
        /// <summary>
        /// Control-click multiplies by 0.8 (zoom out); a plain click multiplies by 1.2 (zoom in).
        /// </summary>
        private const double DEFAULT_SCALE_DOWN_FACTOR = 0.8;
        private const double DEFAULT_SCALE_UP_FACTOR = 1.2;

        /// <summary>
        /// Set by a click in MouseUp or by each DisplayUpdated during a drag; it starts at 1.0 and
        /// otherwise keeps its last value between gestures.
        /// </summary>
        private double m_ScaleFactor = DEFAULT_SCALE_FACTOR;
        private Point m_CenterPoint;
        /// <summary>
        /// True from MouseDown until MouseUp or Escape; every other handler acts only while it is
        /// set.
        /// </summary>
        private bool m_Processing;
        private bool m_DrawFocusRectangle;
        /// <summary>
        /// Context state restored after a zoom; MouseUp assigns it to CurrentContext.CurrentState
        /// whether or not ChangeZoom threw.
        /// </summary>
        private KnowledgeObjectContextState m_PreviousState;
        #endregion Private Members

        #region Public Properties
        public double ScaleFactor
        {
            get { return m_ScaleFactor; }
        }

        public Point CenterPoint
        {
            get { return m_CenterPoint; }
        }
        #endregion Public Properties

        #region Constructors
        public ScaleTool(IKnowledgeObjectContext knowledgeObjectContext, 
            KnowledgeObjectContextState previousState)
            : base(knowledgeObjectContext)
        {
            m_PreviousState = previousState;
        }
        #endregion Constructors

        #region Overrides
        public override void Dispose()
        {
            base.Dispose();
        }

        public override bool MouseDown(MouseState mouseState)
        {
            Precondition.ArgumentNotNull(mouseState, "mouseState");
            // A new press is only allowed once the previous gesture has been ended by MouseUp or
            // Escape.
            Precondition.Check(!m_Processing, "m_Processing is not cleared.");

            base.MouseDown(mouseState);
            m_Processing = true;
            // Provisional center; a click replaces it with the release point, and a drag replaces
            // it with the box midpoint once a non-empty box has been measured.
            m_CenterPoint = mouseState.Point;
            m_DrawFocusRectangle = false;            
            
            return false;
        }

        public override bool MouseUp(MouseState mouseState)
        {
            Precondition.ArgumentNotNull(mouseState, "mouseState");

            base.MouseUp(mouseState);

            if (m_Processing)
            {
                Point point = mouseState.Point;

                // Release at the press point counts as a click rather than a drag, so the fixed
                // step factors apply instead of the box-fit factor.
                if (point == InitialMousePoint)
                {
                    if ((mouseState.ModifierKeys & Keys.Control) == Keys.Control)
                        m_ScaleFactor = DEFAULT_SCALE_DOWN_FACTOR;
                    else m_ScaleFactor = DEFAULT_SCALE_UP_FACTOR;

                    m_CenterPoint = point;
                }

                try
                {
                    ChangeZoom.Arguments.Values changeZoomArgValues =
                        new ChangeZoom.Arguments.Values(
                        CurrentContext.ActiveViewport.ActiveCamera,
                        m_ScaleFactor, true, m_CenterPoint, CurrentContext);

                    EventHubController.Instance[EventHubKey].Events[typeof(ChangeZoom)].
                        Invoke(this, new ChangeZoom.Arguments(changeZoomArgValues));

                }
                catch (RallaLia.PKM.Framework.Exceptions.ZoomLevelExceededException )
                {
                    MessageBox.Show("This model cannot zoom in any further.",
                        Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                } 
                CurrentContext.CurrentState = m_PreviousState;
            }

            // Cleared in every case, including a release after Escape, so the next MouseDown
            // precondition holds.
            m_Processing = false;

            return false;
        }

        public override bool MouseMove(MouseState mouseState)
        {
            Precondition.ArgumentNotNull(mouseState, "mouseState");

            // The base result is returned unchanged unless a drag repaint was requested, in which
            // case it becomes true.
            bool result = base.MouseMove(mouseState);

            if (m_Processing)
            {
                // Only a real movement enables box drawing, so a click without movement never
                // draws a rectangle or changes the factor here.
                m_DrawFocusRectangle = true;

                EventHub eventHub = EventHubController.Instance[EventHubKey];

                if (eventHub != null)
                {
                    eventHub.Events[typeof(InvalidateRegion)].Invoke(
                        this, InvalidateRegion.InvalidateAll);
                    result = true;
                }
            }

            return result;
        }

        protected override void OnRegisterEvents(EventHub eventHub)
        {
            base.OnRegisterEvents(eventHub);

            eventHub.RegisterAsListenerForEvent(typeof(DisplayUpdated),
                new DisplayUpdated.Delegate(OnDisplayUpdated));

            eventHub.RegisterAsListenerForEvent(typeof(EscapeKeyPressed),
                new EscapeKeyPressed.EscapeKeyPressedDelegate(OnEscapeKeyPressed));
        }

        protected override void OnUnregisterEvents(EventHub eventHub)
        {
            base.OnUnregisterEvents(eventHub);

            eventHub.UnRegisterAsListenerForEvent(typeof(DisplayUpdated),
                new DisplayUpdated.Delegate(OnDisplayUpdated));

            eventHub.UnRegisterAsListenerForEvent(typeof(EscapeKeyPressed),
                new EscapeKeyPressed.EscapeKeyPressedDelegate(OnEscapeKeyPressed));
        }

        private void OnDisplayUpdated(object sender,
            DisplayUpdated.Arguments arguments)
        {
            // Runs after each repaint, so the rectangle is drawn over fresh content between the
            // press point and the latest mouse point.
            if (m_Processing && m_DrawFocusRectangle)
            {
                int width = System.Math.Abs(LastMousePoint.X - InitialMousePoint.X);
                int height = System.Math.Abs(LastMousePoint.Y - InitialMousePoint.Y);

                Rectangle rectangle = new Rectangle(
                    System.Math.Min(InitialMousePoint.X, LastMousePoint.X),
                    System.Math.Min(InitialMousePoint.Y, LastMousePoint.Y), width, height);

                DisplayUpdated.Arguments.Values values = arguments.ValueObject;

                using (Graphics graphics = values.Control.CreateGraphics())
                {
                    ControlPaint.DrawFocusRectangle(graphics, rectangle,
                        values.Control.BackColor, Color.Black);
                }

                // A zero width or height would divide by zero; such a flat box leaves the factor
                // and center from earlier.
                if (width > 0 && height > 0)
                {
                    // Example: control 800x600, drag from (100,100) to (300,200) gives a 200x100
                    // box, factors 4.0 and 6.0, and the smaller (4.0) keeps the whole box visible.
                    double xScaleFactor = (double)values.Control.Width / (double)width;
                    double yScaleFactor = (double)values.Control.Height / (double)height;

                    m_ScaleFactor = System.Math.Min(xScaleFactor, yScaleFactor);

                    // Integer midpoint; for the example above it is (200,150).
                    m_CenterPoint = new Point(
                        (LastMousePoint.X + InitialMousePoint.X) / 2,
                        (LastMousePoint.Y + InitialMousePoint.Y) / 2);
                }
            }
        }

        private void OnEscapeKeyPressed(object sender, EscapeKeyPressed.Arguments args)
        {
            // Ends the gesture without zooming or restoring the previous state; the repaint clears
            // the rectangle left on screen.
            m_Processing = false;

            EventHub eventHub = EventHubController.Instance[EventHubKey];

            if (eventHub != null)
                eventHub.Events[typeof(InvalidateRegion)].Invoke(
                    this, InvalidateRegion.InvalidateAll);
        }
        #endregion Overrides
    }
}
