/*
 * Keeps a rectangular hotspot model and the Rectangle2D control that draws it on a canvas in step
 * with each other. Model change events are pushed into the view, while view drags, resizes,
 * rotations and keyboard nudges are written back to the model. The border colour is worked out
 * from the stealth, selection, editing and mouse-hover state, and the owner is told about
 * mouse-down, click, Escape and border-colour changes through events. Dispose or the model's
 * Deleted event detaches every handler, and only Deleted also removes the view from the canvas.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Flows.Core.Utilities;
using RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement;
using Rectangle = System.Drawing.Rectangle;

namespace RallaLia.PKM.Framework.ObjectManagement.CalloutManagement
{
	internal sealed class HotspotController : IDisposable
	{
		/// <summary>
		/// IsRotationZero treats any angle strictly between -1e-8 and +1e-8 degrees as unrotated,
		/// so Ctrl+arrow resizing still works after floating-point drift.
		/// </summary>
		private const double RotationTolerance = 1e-8;

		public event EventHandler<EventArgs<IHotspot>> HotspotMouseDown;
		public event EventHandler<EventArgs<IHotspot>> HotspotEscapeKey;
		public event EventHandler<EventArgs<IHotspot>> HotspotClick;
		public event EventHandler<EventArgs<IHotspot>> HotspotViewBorderColorChanged;

		private bool m_IsEditingEnabled;
		private bool m_IsStealthView;

		private readonly IRectangularHotspot m_Model;
		private readonly Rectangle2D m_View;
		private readonly Control m_Canvas;
		private readonly ToolTip m_ToolTip;

		private readonly int m_BorderColorTransparency;
		private readonly Color m_WhileEditingNoBorderHighlightingColor;
		/// <summary>
		/// Alpha 0 makes this colour invisible. It serves both as the fill and as the "no visible
		/// border" outline, and SetViewBorderColor compares outlines against it by value.
		/// </summary>
		private readonly Color m_FakeTransparentColor = Color.FromArgb(0, 0, 0, 0);

		public HotspotController(
			IHotspot model, EventHub eventHub, Control canvas, ToolTip toolTip,
			int borderColorTransparency, bool isEditingEnabled, bool isClickHandlingEnabled, bool isStealthView)
		{
			Precondition.ArgumentNotNull(model, "model");
			Precondition.Argument(model is IRectangularHotspot, "Unexpected hotspot type");
			Precondition.ArgumentNotNull(eventHub, "eventHub");
			Precondition.ArgumentNotNull(canvas, "canvas");
			Precondition.ArgumentNotNull(toolTip, "toolTip");


			m_ToolTip = toolTip;
			m_BorderColorTransparency = borderColorTransparency;

			// This is purple with the caller's alpha. For example, a transparency of 128 gives a
			// half-transparent purple; Color.FromArgb throws for alpha outside 0..255.
			m_WhileEditingNoBorderHighlightingColor = Color.FromArgb(m_BorderColorTransparency, Color.Purple.R, Color.Purple.G, Color.Purple.B);


			m_Canvas = canvas;
			SubscribeToCanvas();


			m_Model = (IRectangularHotspot) model;
			// These initial values are only a starting point. The final SetViewBasedOnState call
			// overwrites OutlineColor unless stealth view is on.
			m_View = new Rectangle2D(m_Model.Rectangle, eventHub)
			         	{
			         		OutlineColor = model.BorderColor ?? m_FakeTransparentColor,
			         		FillColor = m_FakeTransparentColor,
			         		OutlineWidth = model.BorderLineWidth,
			         		OutlinePenDashStyle = model.BorderLineStyle,
			         		RotationDegree = model.Rotation,
			         		TabStop = false
			         	};


			SubscribeToHotspotView();
			SubscribeToHotspotModel();
			// The view goes onto the canvas only after its handlers and the model's handlers are
			// attached.
			m_Canvas.Controls.Add(m_View);

			m_ToolTip.SetToolTip(m_View, model.Tooltip);
			// Order matters here. IsEditingEnabled runs SetViewBasedOnState while m_IsStealthView
			// is still false, so the final call is what applies stealth settings when they are
			// requested.
			IsEditingEnabled = isEditingEnabled;
			IsClickHandlingEnabled = isClickHandlingEnabled;
			IsStealthView = isStealthView;
			SetViewBasedOnState();
		}


		public bool IsEditingEnabled
		{
			get
			{
				return m_IsEditingEnabled;
			}
			set
			{
				m_IsEditingEnabled = value;
				SetViewBasedOnState();
			}
		}

		public bool IsClickHandlingEnabled { get; set; }

		public bool IsStealthView
		{
			get
			{
				return m_IsStealthView;
			}
			set
			{
				m_IsStealthView = value;
				// A later stealth change only recolours the border. Mouse listening, cursor and
				// tooltip are refreshed only by SetViewBasedOnState, which runs from the
				// constructor and the IsEditingEnabled setter.
				SetViewBorderColor(false);
			}
		}

		public bool IsSelected
		{
			get
			{
				return m_View.IsSelected;
			}
			set
			{
				m_View.IsSelected = value;

				// A selected view shows the model's border colour, or purple when the model has
				// none. It is also focused so arrow and Escape keys reach HandleHotspotKeyDown.
				// Deselecting while not editing leaves the outline as it was.
				if (value)
				{
					m_View.OutlineColor = !m_Model.BorderColor.HasValue ?
					                      m_WhileEditingNoBorderHighlightingColor:
					                      m_Model.BorderColor.Value;

					m_View.Focus();
				}
				else if (m_IsEditingEnabled)
				{
					m_View.OutlineColor = m_WhileEditingNoBorderHighlightingColor;
				}
			}
		}

		public IHotspot Model
		{
			get
			{
				return m_Model;
			}
		}


		public void Paint(Graphics g)
		{
			Precondition.ArgumentNotNull(g, "g");

			var bounds = m_View.AbsoluteCustomRectangle;
			// Refresh draws at a rectangle rooted at (0,0) with the view's size. The saved
			// transform is put back afterwards so any change Refresh makes does not leak into
			// later drawing on g.
			var transform = g.Transform;

			m_View.Refresh(new Rectangle(0, 0, bounds.Width, bounds.Height), g);

			g.Transform = transform;
		}


		public void SetHotspotRectangleBoundedByCanvas(Rectangle r)
		{
			// The rectangle is clipped to the canvas bounds. For example, with a canvas at
			// (0,0,100,100), a rectangle at x=90 with width 30 becomes width 10, and is then
			// dropped if that is below MinimumShapeSize.
			r.Intersect(m_Canvas.Bounds);

			if (r.Height < GraphicDrawing.MinimumShapeSize.Height ||
			    r.Width < GraphicDrawing.MinimumShapeSize.Width)
			{
				return;
			}

			// Only the model is written here. The view follows through
			// HandleHotspotRectangleChanged when the model raises RectangleChanged.
			m_Model.Rectangle = r;
		}


		public void Dispose()
		{
			UnsubscribeFromCanvas();
			UnsubscribeFromHotspotModel();
			UnsubscribeFromHotspotView();
		}


		private void HandleHotspotRectangleChanged(object sender, EventArgs<Rectangle, Rectangle> e)
		{
			// The inequality checks in this handler and the rotation handler keep a value that
			// came from the view from being assigned back to it.
			if (m_View.AbsoluteCustomRectangle != m_Model.Rectangle)
			{
				m_View.AbsoluteCustomRectangle = m_Model.Rectangle;
			}
		}

		private void HandleHotspotDeleted(object sender, EventArgs<IHotspot> e)
		{
			UnsubscribeFromHotspotView();
			UnsubscribeFromHotspotModel();
			UnsubscribeFromCanvas();
			m_Canvas.Controls.Remove(m_View);
		}

		private void HandleHotspotRotationChanged(object sender, EventArgs<double, double> e)
		{
			if (m_View.RotationDegree != m_Model.Rotation)
			{
				m_View.RotationDegree = m_Model.Rotation;
			}
		}

		private void HandleHotspotBorderLineStyleChanged(object sender, EventArgs<OutlineDashStyle, OutlineDashStyle> e)
		{
			m_View.OutlinePenDashStyle = m_Model.BorderLineStyle;
		}

		private void HandleHotspotBorderLineWidthChanged(object sender, EventArgs<int, int> e)
		{
			m_View.OutlineWidth = m_Model.BorderLineWidth;
		}

		private void HandleHotspotTooltipChanged(object sender, EventArgs<string, string> e)
		{
			m_ToolTip.SetToolTip(m_View, m_Model.Tooltip);
		}

		private void HandleHotspotBorderColorChanged(object sender, EventArgs<Color?, Color?> e)
		{
			// The new colour keeps its RGB but takes the configured alpha. A null colour falls
			// back to the editing purple whether or not editing is on.
			Color? newOutlineColor = e.Value2.HasValue
				                         ? Color.FromArgb(m_BorderColorTransparency, e.Value2.Value.R, e.Value2.Value.G, e.Value2.Value.B)
				                         : (Color?) null;
			m_View.OutlineColor = newOutlineColor.HasValue ? newOutlineColor.Value : m_WhileEditingNoBorderHighlightingColor;
		}

		private void HandleHotspotMouseDown(object sender, MouseEventArgs e)
		{
			// Mouse-down is reported only while editing. Clicks are gated separately by
			// IsClickHandlingEnabled.
			if (!IsEditingEnabled)
			{
				return;
			}

			Event.Raise(this, HotspotMouseDown, m_Model);
		}

		private void HandleHotspotClick(object sender, System.EventArgs e)
		{
			if (!IsClickHandlingEnabled)
			{
				return;
			}

			Event.Raise(this, HotspotClick, m_Model);
			// The border is recomputed without hover highlighting after the owner has handled the
			// click, which may have changed selection.
			SetViewBorderColor(false);
		}

		private void HandleHotspotMouseEnter(object sender, System.EventArgs e)
		{
			SetViewBorderColor(true);
		}

		private void HandleHotspotMouseLeave(object sender, System.EventArgs e)
		{
			SetViewBorderColor(false);
		}

		private void HandleHotpotPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Escape:
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
					// Marking Escape and the arrow keys as input keys makes WinForms deliver them
					// to KeyDown instead of using them for focus navigation.
					e.IsInputKey = true;
					break;
				default:
					return;
			}
		}

		private void HandleHotspotKeyDown(object sender, KeyEventArgs e)
		{
			// Keys act only on a selected view, so unselected hotspots ignore them.
			if (!((Rectangle2D) sender).IsSelected)
			{
				return;
			}

			if (e.KeyCode == Keys.Escape)
			{
				Event.Raise(this, HotspotEscapeKey, m_Model);
				return;
			}

			Point offset = new Point(0, 0);

			switch (e.KeyCode)
			{
				case Keys.Left:
					offset.X = -1;
					break;
				case Keys.Right:
					offset.X = +1;
					break;
				case Keys.Up:
					offset.Y = -1;
					break;
				case Keys.Down:
					offset.Y = +1;
					break;
			}

			if (offset.X == 0 && offset.Y == 0)
			{
				return;
			}


			// With no modifier, an arrow nudges the view by one pixel. The move goes through
			// MoveHotspotViewByOffset, which updates only the view.
			if (e.Modifiers == Keys.None)
			{
				MoveHotspotViewByOffset(offset);
				return;
			}

			// Ctrl+arrow resizes only when the view is unrotated. Right widens by 1 and Left
			// narrows by 1. Up moves the top edge up and adds 1 to the height, and Down moves it
			// down and takes 1 off, so the bottom edge stays put. Any other modifier combination
			// does nothing.
			if (e.Modifiers == Keys.Control && IsRotationZero(m_View.RotationDegree))
			{
				var r = m_View.AbsoluteCustomRectangle;
				r.Width += offset.X;
				bool isResizedUp = offset.Y < 0;
				int absoluteY = Math.Abs(offset.Y);
				r.Y += isResizedUp ? -absoluteY : +absoluteY;
				r.Height += isResizedUp ? +absoluteY : -absoluteY;

				SetHotspotRectangleBoundedByCanvas(r);
			}
		}

		private void HandleHotspotDrawingDragged(object sender, DrawingDraggedEventArgs e)
		{
			MoveHotspotViewByOffset(e.Offset);
			// After moving the view, the dragged bounds are copied straight into the model.
			m_Model.Rectangle = m_View.AbsoluteCustomRectangle;
		}

		private void HandleHotspotRotationDegreeChanged(object sender, DrawingBoundsChangedEventArgs e)
		{
			m_Model.Rotation = m_View.RotationDegree;
		}

		private void HandleHotspotAbsoluteCustomRectangleChanged(object sender, DrawingBoundsChangedEventArgs e)
		{
			m_Model.Rectangle = m_View.AbsoluteCustomRectangle;
		}

		private void HandleCanvasMouseMove(object sender, MouseEventArgs e)
		{
			SetViewBorderColor(false);
		}


		/// <summary>
		/// Rules are checked in order. Stealth forces the transparent outline, and a selected view
		/// is left alone. Otherwise hover shows the model colour if one is set, editing shows
		/// purple, and the transparent colour is used as the last resort. The event fires only when
		/// the outline actually changed.
		/// </summary>
		private void SetViewBorderColor(bool highlightIfNotSelected)
		{
			/*
			 Problem:

			 Let's say you have an active hotspot that you're editing. If editing is enabled the border is painted a
			 different color so the user can see its bounds.

			 Ok, so what's the problem? Well, although two hotspots might not overlap, their borders might. How are we
			 supposed to know which hotspot we should select if the border is highlighted in both? How can we create a
			 second hotpost to overlap an existing one - i.e. how can we add two hotspots that overlap each other?

			 To solve this the border is only highlighted on mouse enter if its not already selected.
			*/


			bool hasOutlineChanged = false;

			if (IsStealthView)
			{
				if (m_View.OutlineColor != m_FakeTransparentColor)
				{
					m_View.OutlineColor = m_FakeTransparentColor;
					hasOutlineChanged = true;
				}
			}
			else if (!m_View.IsSelected)
			{
				// The hover colour is the model's colour as stored, without the alpha that
				// HandleHotspotBorderColorChanged applies.
				if (highlightIfNotSelected &&
				    m_Model.BorderColor.HasValue)
				{
					if (m_View.OutlineColor != m_Model.BorderColor.Value)
					{
						m_View.OutlineColor = m_Model.BorderColor.Value;
						hasOutlineChanged = true;
					}
				}
				else if (m_IsEditingEnabled)
				{
					if (m_View.OutlineColor != m_WhileEditingNoBorderHighlightingColor)
					{
						m_View.OutlineColor = m_WhileEditingNoBorderHighlightingColor;
						hasOutlineChanged = true;
					}
				}
				else if (m_View.OutlineColor != m_FakeTransparentColor)
				{
					m_View.OutlineColor = m_FakeTransparentColor;
					hasOutlineChanged = true;
				}
			}

			if (hasOutlineChanged)
			{
				Event.Raise(this, HotspotViewBorderColorChanged, m_Model);
			}
		}

		private void SubscribeToHotspotView()
		{
			m_View.MouseDown += HandleHotspotMouseDown;
			m_View.MouseEnter += HandleHotspotMouseEnter;
			m_View.MouseLeave += HandleHotspotMouseLeave;
			m_View.Click += HandleHotspotClick;

			m_View.AbsoluteCustomRectangleChanged += HandleHotspotAbsoluteCustomRectangleChanged;
			m_View.RotationDegreeChanged += HandleHotspotRotationDegreeChanged;
			m_View.DrawingDragged += HandleHotspotDrawingDragged;
			m_View.PreviewKeyDown += HandleHotpotPreviewKeyDown;
			m_View.KeyDown += HandleHotspotKeyDown;
		}

		private void UnsubscribeFromHotspotView()
		{
			m_View.MouseDown -= HandleHotspotMouseDown;
			m_View.MouseEnter -= HandleHotspotMouseEnter;
			m_View.MouseLeave -= HandleHotspotMouseLeave;
			m_View.Click -= HandleHotspotClick;

			m_View.AbsoluteCustomRectangleChanged -= HandleHotspotAbsoluteCustomRectangleChanged;
			m_View.RotationDegreeChanged -= HandleHotspotRotationDegreeChanged;
			m_View.DrawingDragged -= HandleHotspotDrawingDragged;
			m_View.PreviewKeyDown -= HandleHotpotPreviewKeyDown;
			m_View.KeyDown -= HandleHotspotKeyDown;
		}

		private void SubscribeToHotspotModel()
		{
			m_Model.BorderColorChanged += HandleHotspotBorderColorChanged;
			m_Model.TooltipChanged += HandleHotspotTooltipChanged;
			m_Model.BorderLineWidthChanged += HandleHotspotBorderLineWidthChanged;
			m_Model.BorderLineStyleChanged += HandleHotspotBorderLineStyleChanged;
			m_Model.RotationChanged += HandleHotspotRotationChanged;
			m_Model.Deleted += HandleHotspotDeleted;
			m_Model.RectangleChanged += HandleHotspotRectangleChanged;
		}

		private void UnsubscribeFromHotspotModel()
		{
			m_Model.BorderColorChanged -= HandleHotspotBorderColorChanged;
			m_Model.TooltipChanged -= HandleHotspotTooltipChanged;
			m_Model.BorderLineWidthChanged -= HandleHotspotBorderLineWidthChanged;
			m_Model.BorderLineStyleChanged -= HandleHotspotBorderLineStyleChanged;
			m_Model.RotationChanged -= HandleHotspotRotationChanged;
			m_Model.Deleted -= HandleHotspotDeleted;
			m_Model.RectangleChanged -= HandleHotspotRectangleChanged;
		}

		private void SubscribeToCanvas()
		{
			m_Canvas.MouseMove += HandleCanvasMouseMove;
		}

		private void UnsubscribeFromCanvas()
		{
			m_Canvas.MouseMove -= HandleCanvasMouseMove;
		}

		private void MoveHotspotViewByOffset(Point offset)
		{
			// The move is allowed if the shifted rectangle still overlaps the canvas at all. A
			// hotspot can therefore slide until only a sliver of it remains on the canvas.
			bool IsNewViewBoundsWithinCanvas(int x, int y, int width, int height)
			{
				Rectangle testBounds = new Rectangle(x, y, width, height);
				return testBounds.IntersectsWith(m_Canvas.Bounds);
			}


			var bounds = m_View.AbsoluteCustomRectangle;

			// Each axis is tested on its own. For example, a diagonal move that would leave the
			// canvas horizontally still applies its vertical part.
			bool canMoveX = IsNewViewBoundsWithinCanvas(bounds.X + offset.X, bounds.Y, bounds.Width, bounds.Height);
			bool canMoveY = IsNewViewBoundsWithinCanvas(bounds.X, bounds.Y + offset.Y, bounds.Width, bounds.Height);

			bounds = m_View.AbsoluteCustomRectangle;

			if (!canMoveX && !canMoveY)
			{
				return;
			}


			bounds.X += canMoveX ? offset.X : 0;
			bounds.Y += canMoveY ? offset.Y : 0;

			m_View.AbsoluteCustomRectangle = bounds;
		}

		private bool IsRotationZero(double rotationInDegrees)
		{
			return rotationInDegrees < RotationTolerance && rotationInDegrees > -RotationTolerance;
		}

		private void SetViewBasedOnState()
		{
			if (IsStealthView)
			{
				// Stealth makes the view inert, with no mouse handling, an arrow cursor and an
				// empty tooltip. The outline is left to SetViewBorderColor.
				m_View.IgnoreMouseEvents();
				m_View.Cursor = Cursors.Arrow;
				m_ToolTip.SetToolTip(m_View, string.Empty);

				return;
			}


			if (m_IsEditingEnabled)
			{
				m_View.ListenToMouseEvents();
			}
			else
			{
				m_View.IgnoreMouseEvents();
			}

			// While editing, the purple outline shows the hotspot's bounds. Otherwise the border
			// is hidden and the hand cursor marks the area as clickable.
			m_View.OutlineColor = m_IsEditingEnabled ? m_WhileEditingNoBorderHighlightingColor : m_FakeTransparentColor;

			if (!m_IsEditingEnabled)
			{
				m_View.Cursor = Cursors.Hand;
			}

			m_ToolTip.SetToolTip(m_View, m_Model.Tooltip);
		}
	}
}
