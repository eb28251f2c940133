/*
 * A WinForms control that serves as the base for a drawing on a canvas that can be selected,
 * moved, resized and rotated. Its logical shape is AbsoluteCustomRectangle, held in parent
 * coordinates and kept unrotated. The control's own Bounds are derived from it as the rotated
 * bounding box of that rectangle plus room for the selection handles. Mouse handlers form a small
 * state machine: MouseDown captures the start point and original rectangle and chooses moving,
 * resizing or rotating from a handle hit test, MouseMove applies the matching change, and MouseUp
 * resets the state. Every geometry change refits the control and raises events that listeners use
 * to move or redraw.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;

using WinFormControl = System.Windows.Forms.Control;
using WinFormCursor = System.Windows.Forms.Cursor;
using WinFormCursors = System.Windows.Forms.Cursors;
using WinFormMouseButtons = System.Windows.Forms.MouseButtons;
using WinFormMouseEventArgs = System.Windows.Forms.MouseEventArgs;
using WinFormMouseEventHandler = System.Windows.Forms.MouseEventHandler;
using WinFormUserControl = System.Windows.Forms.UserControl;

#endregion

namespace RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement
{
	public class GraphicDrawing : WinFormUserControl, IGraphicDrawing
	{
		// GraphicDrawing
		private GraphicDrawing()
		{
		}
		protected GraphicDrawing(EventHub eventHub)
			: this(new Rectangle(Point.Empty, MinimumShapeSize), eventHub)
		{
		}	
		protected GraphicDrawing(Rectangle absoluteCustomRectangle, EventHub eventHub)
		{
			// The designer code hooks the four mouse handlers here, which is why
			// m_ListeningToMouseEvents starts out true.
			InitializeComponent();
			m_EventHub = eventHub;
			// Connectors get a 1x1 minimum instead of the shape minimum. m_MiniSize must be set
			// before AbsoluteCustomRectangle is assigned, because that setter clamps the size
			// through MinSize.
			if ((this is CalloutConnector) || (this is ShapeConnector))
			{
				m_MiniSize = MinimumConnectorSize;
			}

			MinimumSize = m_MiniSize;
				
			AbsoluteCustomRectangle = absoluteCustomRectangle;
		}

		// Methods
		public virtual void IgnoreMouseEvents()
		{
			// The flag is cleared even if the handlers were already unhooked, so a later
			// ListenToMouseEvents hooks them exactly once.
			UnhookMouseEvents();

			m_ListeningToMouseEvents = false;
		}
		public virtual void ListenToMouseEvents()
		{
			// The guard keeps repeated calls from adding the same handlers twice, which would run
			// every mouse step twice.
			if (!m_ListeningToMouseEvents)
			{
				HookMouseEvents();

				m_ListeningToMouseEvents = true;
			}
		}
		public virtual void DrawOnBitmap(Bitmap drawingBitmap)
		{
		}
		public virtual void Refresh(Rectangle screenRegion, Graphics graphics)
		{
			// Moves the origin so that control-local coordinates land in the caller's screenRegion
			// space, shifted by StartOffset.
			graphics.TranslateTransform(Left + StartOffset - screenRegion.X, 
										 Top + StartOffset - screenRegion.Y);
			// MultiplyTransform prepends by default, so points are first rotated about the
			// drawing's local center and only then translated.
			graphics.MultiplyTransform(GetRelativeRotationMatrix());
			if (IsSelected)
			{
				DrawResizingBorder(graphics);
			}
		}
		/// <summary>
		/// Grows the current rectangle by offset and sends it through the same clamping and
		/// rotation compensation as a handle drag. Both of those read m_OriginalBounds, the
		/// rectangle captured on the most recent MouseDown.
		/// </summary>
		public void ResizeDrawing(Point offset)
		{ 
			Precondition.ArgumentNotNull(offset, "offset");
			// The range checks use the control's Width and Height, not the size of the custom
			// rectangle.
			Precondition.ArgumentRange(Width + offset.X > 0, "width in offset");
			Precondition.ArgumentRange(Height + offset.Y > 0, "width in offset");

			Rectangle newBounds = AbsoluteCustomRectangle;
			newBounds.Width += offset.X;
			newBounds.Height += offset.Y;
			newBounds = GetResizingBounds(newBounds);
			SetNewBounds(newBounds);
		}


		// Properties
		public WinFormCursor OverrideCursor
		{
			get
			{
				return m_OverrideCursor;
			}
			set
			{
				m_OverrideCursor = value;
			}
		} 
		public virtual bool IsSelected
		{
			get
			{
				return m_IsSelected;
			}
			set
			{
				// Recomputes the clip Region only on a real change, because a selected drawing's
				// region must also include the handles and the border band.
				if (m_IsSelected != value)
				{
					m_IsSelected = value;
					ResetRegion();
				}	
			}
		} 
		public Size MinSize
		{
			get
			{
				return m_MiniSize;
			}
		}
		public virtual Rectangle AbsoluteCustomRectangle
		{
			get
			{
				return m_AbsoluteCustomRectangle;
			}

			set
			{
				// The size is clamped to MinSize, so a negative or tiny width becomes the minimum.
				// With a 10x10 minimum, a 4x30 value is stored as 10x30. The event passes the
				// control Bounds from before and after the refit, not the custom rectangles.
				if (!m_AbsoluteCustomRectangle.Equals(value))
				{
					m_AbsoluteCustomRectangle = new Rectangle(value.X, 
                                                              value.Y, 
                                                              Math.Max(value.Width,  MinSize.Width), 
                                                              Math.Max(value.Height, MinSize.Height));
					Rectangle oldBounds = Bounds;
					FitUserControl();
					OnAbsoluteCustomRectangleChanged(oldBounds, Bounds);
				}
			}	
		}
		public Point AbsoluteCustomLocation
		{
			get
			{
				return m_AbsoluteCustomRectangle.Location;
			}

			set
			{
				// Goes through AbsoluteCustomRectangle so that clamping, refitting and the change
				// event still happen.
				AbsoluteCustomRectangle = new Rectangle(value,
                                                        m_AbsoluteCustomRectangle.Size);
			}
		}
		public Size AbsoluteCustomSize
		{
			get
			{
				return m_AbsoluteCustomRectangle.Size;
			}

			set
			{
				AbsoluteCustomRectangle = new Rectangle(m_AbsoluteCustomRectangle.Location, value);
			}
		}
		public Color OutlineColor
		{
			get
			{
				return m_OutlineColor;
			}
			set
			{
				if (m_OutlineColor != value)
				{
					m_OutlineColor = value;
					OnOutlineColorChanged();
				}
			}
		} 
		public virtual int OutlineWidth
		{
			get
			{
				return m_OutlineWidth;
			}

			set
			{
				if (m_OutlineWidth != value)
				{
					m_OutlineWidth = value;
					OnOutlineWidthChanged();
				}
			}
		} 
		public Color FillColor
		{
			get 
			{
				return m_FillColor;
			}

			set
			{
				// Compares ARGB values, so a named color and an equal FromArgb color do not count
				// as a change.
				if (m_FillColor.ToArgb() != value.ToArgb()) 
				{
					Color lastColor = m_FillColor;
					m_FillColor = value;
					OnFillColorChanged(lastColor);
				}
			}
		}
		public virtual double RotationDegree
		{
			get
			{
				return m_RotationDegree;
			}

			set
			{
				// Normalizes into [0, 360). For example, -90 gives a remainder of -90 and becomes
				// 270, and 450 becomes 90.
				double tempRotationDegree = value % 360.0F;
				if (tempRotationDegree < 0)
				{
					tempRotationDegree += 360.0F;
				}

				if (m_RotationDegree != tempRotationDegree)
				{
					m_RotationDegree = tempRotationDegree;

					// Rotation changes the rotated bounding box, so the control is refitted and
					// the old and new control Bounds are reported.
					Rectangle oldBounds = Bounds;
					FitUserControl();
					OnRotationDegreeChanged(oldBounds, Bounds);
				}
			}
		}

		#region IGraphicDrawing Members

		/// <summary>
		/// These explicit interface members only forward to the inherited Control members.
		/// </summary>
		System.Drawing.Point IGraphicDrawing.PointToScreen(System.Drawing.Point a)
		{
			return PointToScreen(a);
		}

		bool IGraphicDrawing.Visible
		{
			get
			{
				return Visible;
			}
			set
			{
				Visible = value;
			}
		}

		System.Drawing.Rectangle IGraphicDrawing.Bounds
		{
			get { return Bounds; }
			set { Bounds = value; }
		}

		WinFormControl IGraphicDrawing.Parent
		{
			get 
			{ 			
				return Parent; 
			}
		}

		event WinFormMouseEventHandler IGraphicDrawing.MouseDown
		{
			add
			{
				MouseDown += value;
			}
			remove
			{
				MouseDown -= value;
			}
		}

		event WinFormMouseEventHandler IGraphicDrawing.MouseUp
		{
			add
			{
				MouseUp += value;
			}
			remove
			{
				MouseUp -= value;
			}
		}

		event WinFormMouseEventHandler IGraphicDrawing.MouseMove
		{
			add
			{
				MouseMove += value;
			}
			remove
			{
				MouseMove -= value;
			}
		}	

		event System.EventHandler IGraphicDrawing.LocationChanged
		{
			add
			{
				LocationChanged += value;
			}
			remove
			{
				LocationChanged -= value;
			}
		}	

		#endregion
		
		/// <summary>
		/// AbsoluteCustomRectangleChanged and RotationDegreeChanged report control Bounds.
		/// DrawingResized reports the old control Bounds and the new custom rectangle.
		/// DrawingDragged reports a move delta.
		/// </summary>
		public event System.EventHandler<DrawingBoundsChangedEventArgs> AbsoluteCustomRectangleChanged;
		public event System.EventHandler<DrawingBoundsChangedEventArgs> DrawingResized;
		public event System.EventHandler<DrawingBoundsChangedEventArgs> RotationDegreeChanged;
		public event System.EventHandler<DrawingDraggedEventArgs> DrawingDragged;

		#region Protected property

		protected virtual bool IsResizingHandleVisible
		{
			get
			{
				return true;
			}
		}
		protected virtual bool IsResizingBorderVisible
		{
			get
			{
				return true;
			}
		}
		protected virtual bool IsRotationHandleVisible
		{
			get
			{
				return true;
			}
		}
		protected EventHub CurrentEventHub
		{
			get
			{
				return m_EventHub;
			}
		}
		/// <summary>
		/// Unselected, the region is just the drawing rectangle. Selected, it is widened by
		/// DragHandle.Length on every side to take in the handles, plus the rotation handle when
		/// shown. The region is unrotated, and ResetRegion rotates it.
		/// </summary>
		protected virtual Region CustomRegion
		{
			get
			{
				GraphicsPath path = new GraphicsPath();
				if (!IsSelected)
				{
					path.AddRectangle(GetRelativeCustomerRectangle());
				}
				else
				{				
					Rectangle resizingBorderRectangle 
						= new Rectangle(GetRelativeCustomerRectangle().Left - DragHandle.Length, 
										GetRelativeCustomerRectangle().Top  - DragHandle.Length, 
										GetRelativeCustomerRectangle().Width  + ResizingBorderWidthOffset, 
										GetRelativeCustomerRectangle().Height + ResizingBorderHeightOffset);
					if (IsRotationHandleVisible)
					{
						path.AddPath(RotationHandle.Path, false);
					}
					path.AddRectangle(resizingBorderRectangle);
				}

				return new Region(path);
			}
		}

		#endregion

		#region Protected method

		/// <summary>
		/// Eight handles in clockwise order from the top left. Left and top handles are shifted out
		/// by one handle length, and right and bottom handles start at the edge, so all of them lie
		/// outside the drawing. UpdateCursor steps the handle type values by one and wraps at
		/// NumberOfResizingHandles.
		/// </summary>
		protected virtual List<DragHandle> GetResizingHandles()
		{	
			List<DragHandle> resizingHandles = new List<DragHandle>();
			
			int left   = GetRelativeCustomerRectangle().Left - DragHandle.Length;
			int right  = GetRelativeCustomerRectangle().Right;
			int top    = GetRelativeCustomerRectangle().Top - DragHandle.Length;
			int bottom = GetRelativeCustomerRectangle().Bottom;
			int middleX = GetRelativeCustomerRectangle().Left 
						+ (GetRelativeCustomerRectangle().Width  - DragHandle.Length) / 2;
			int middleY = GetRelativeCustomerRectangle().Top  
						+ (GetRelativeCustomerRectangle().Height - DragHandle.Length) / 2;
			
			Matrix rotationMatrix = GetRelativeRotationMatrix();
			resizingHandles.Add(new DragHandle(new Point(left,   top), DragHandle.DragHandleType.TopLeft,      rotationMatrix));
			resizingHandles.Add(new DragHandle(new Point(middleX, top), DragHandle.DragHandleType.Top,          rotationMatrix));
			resizingHandles.Add(new DragHandle(new Point(right,  top), DragHandle.DragHandleType.TopRight,     rotationMatrix));
			resizingHandles.Add(new DragHandle(new Point(right,  middleY), DragHandle.DragHandleType.Right,     rotationMatrix));
			resizingHandles.Add(new DragHandle(new Point(right,  bottom), DragHandle.DragHandleType.BottomRight,rotationMatrix));
			resizingHandles.Add(new DragHandle(new Point(middleX, bottom), DragHandle.DragHandleType.Bottom,    rotationMatrix));
			resizingHandles.Add(new DragHandle(new Point(left,   bottom), DragHandle.DragHandleType.BottomLeft,  rotationMatrix));
			resizingHandles.Add(new DragHandle(new Point(left,   middleY), DragHandle.DragHandleType.Left,      rotationMatrix));

			return resizingHandles;
		}
		/// <summary>
		/// Converts parent coordinates to control-local coordinates. With an absolute rectangle at
		/// (100,50) and the control at (90,30), the result is located at (10,20) with the same
		/// size.
		/// </summary>
		protected Rectangle GetRelativeCustomerRectangle()
		{
			Rectangle rectangle = AbsoluteCustomRectangle;
			return new Rectangle(new Point(rectangle.Left - Left, AbsoluteCustomRectangle.Top - Top), 
								 AbsoluteCustomRectangle.Size);
		}	
		/// <summary>
		/// Rotates about the center in parent coordinates. It is used when sizing the control,
		/// while GetRelativeRotationMatrix rotates about the local center for painting, regions and
		/// hit tests.
		/// </summary>
		protected Matrix GetAbsoluteRotationMatrix()
		{
			Matrix matrix = new Matrix();
			matrix.RotateAt((float)RotationDegree, GetCenterPoint(AbsoluteCustomRectangle));
			return matrix;
		}
		protected Matrix GetRelativeRotationMatrix()
		{
			Matrix matrix = new Matrix();
			matrix.RotateAt((float)RotationDegree, GetCenterPoint(GetRelativeCustomerRectangle()));
			return matrix;
		}
		protected virtual void FitUserControl()
		{
			Bounds = CalculateUserControlBounds();
		 }

		protected virtual void ResetRegion()
		{
			// CustomRegion is built unrotated and then rotated here, so mouse hits and clipping
			// follow the drawn shape.
			Region backupRegion = CustomRegion;
			backupRegion.Transform(GetRelativeRotationMatrix());
			Region = backupRegion;
		}

		protected virtual void CopyProperties(GraphicDrawing destinationObject)
		{
			Precondition.ArgumentNotNull(destinationObject, "Framework.ObjectManagement.GraphicDrawingManagement.GraphicDrawing.CopyProperties().destinationObject");
			
			// Fields are copied directly, bypassing the property setters, so no clamping,
			// refitting or change events take place. The Region is cloned so that the two controls
			// do not share one object.
			destinationObject.m_EventHub         = m_EventHub; 
			destinationObject.m_FillColor        = m_FillColor;
			destinationObject.m_OutlineColor     = m_OutlineColor;
			destinationObject.m_OutlineWidth     = m_OutlineWidth;
			destinationObject.m_RotationDegree     = m_RotationDegree;
			destinationObject.m_AbsoluteCustomRectangle = m_AbsoluteCustomRectangle;
			destinationObject.Bounds             = this.Bounds;
			destinationObject.Visible			 = this.Visible;

			if (this.Region != null) 
			{
				destinationObject.Region = this.Region.Clone();
			}
		}

		/// <summary>
		/// Applies the minimum size and lets a handle dragged past the opposite edge flip the
		/// rectangle. Take a minimum of 10 and an original X of 100 with a Right of 150. Dragging
		/// the left edge to X 145 with width 5 gives X 140 and width 10, which keeps the right
		/// edge. Dragging the right edge to width -20 with X still 100 gives width 20 at X 80.
		/// Dragging the left edge to X 170 with width -20 gives width 20 at X 150.
		/// </summary>
		protected virtual Rectangle GetResizingBounds(Rectangle newBounds)
		{
			Rectangle result = new Rectangle(newBounds.Location, newBounds.Size);
			if (newBounds.Width < m_MiniSize.Width)
			{
				if (newBounds.Width >= 0)
				{
					result.Width = m_MiniSize.Width;
					if (newBounds.X != m_OriginalBounds.X)
					{
						result.X = m_OriginalBounds.Right - m_MiniSize.Width;
					}
				}
				else
				{
					if (-newBounds.Width < m_MiniSize.Width)
					{
						result.Width = m_MiniSize.Width;
					}
					else
					{
						result.Width = -newBounds.Width;
					}
					if (newBounds.X == m_OriginalBounds.X)
					{
						result.X = m_OriginalBounds.X - result.Width;
					}
					else
					{
						result.X = m_OriginalBounds.Right;
					}
				}

			}
			if (newBounds.Height < m_MiniSize.Height)
			{
				if (newBounds.Height >= 0)
				{
					result.Height = m_MiniSize.Height;
					if (newBounds.Y != m_OriginalBounds.Y)
					{
						result.Y = m_OriginalBounds.Bottom - m_MiniSize.Height;
					}
				}
				else
				{
					if (-newBounds.Height < m_MiniSize.Height)
					{
						result.Height = m_MiniSize.Height;
					}
					else
					{
						result.Height = -newBounds.Height;
					}
					if (newBounds.Y == m_OriginalBounds.Y)
					{
						result.Y = m_OriginalBounds.Y - result.Height;
					}
					else
					{
						result.Y = m_OriginalBounds.Bottom;
					}
				}
			}

			// Inside a parent, the rectangle is kept at non-negative X and Y, and its width and
			// height are cut to the parent's Right and Bottom.
			if (Parent != null)
			{
				result.X = Math.Max(0, result.X);
				result.Y = Math.Max(0, result.Y);
				result.Width = Math.Min(result.Width, Parent.Right - result.Left);
				result.Height = Math.Min(result.Height, Parent.Bottom - result.Top);
			}

			return result;
		}
		protected virtual void OnAbsoluteCustomRectangleChanged(Rectangle oldBounds, Rectangle newBounds)
		{
			if (this.AbsoluteCustomRectangleChanged != null)
			{
				AbsoluteCustomRectangleChanged(this, new DrawingBoundsChangedEventArgs(oldBounds, newBounds));
			}
		}
		
		protected virtual void OnDrawingResized(Rectangle oldBounds, Rectangle newBounds)
		{
			if (this.DrawingResized != null)
			{
				DrawingResized(this, new DrawingBoundsChangedEventArgs(oldBounds, newBounds));
			}
		}
		protected virtual void OnRotationDegreeChanged(Rectangle oldBounds, Rectangle newBounds)
		{
			if (this.RotationDegreeChanged != null)
			{
				RotationDegreeChanged(this, new DrawingBoundsChangedEventArgs(oldBounds, newBounds));
			}
		}
		protected virtual void OnOutlineColorChanged()
		{
		}
		protected virtual void OnOutlineWidthChanged()
		{
		}
		protected virtual void OnFillColorChanged(Color oldColor)
		{	
		}

		#endregion

		#region Private property

		/// <summary>
		/// A new Pen is created on every read.
		/// </summary>
		private Pen BorderLinePen
		{
			get
			{
				Pen p = new Pen(BorderLinePenColor);
				p.DashStyle = BorderLinePenDashStyle;
				return p;
			}
		}
		private DragHandle RotationHandle
		{
			get
			{
				// The rotation handle is centered horizontally and sits RotateTitleHeight above
				// the top handle row.
				int rotateHandleBoundsTop 
					= GetRelativeCustomerRectangle().Top - DragHandle.Length;
				int rotateHandleBoundsLeft 
					= GetRelativeCustomerRectangle().Left + (GetRelativeCustomerRectangle().Width - DragHandle.Length) / 2;
				
				return new DragHandle(new Point(rotateHandleBoundsLeft, 
												rotateHandleBoundsTop - RotateTitleHeight), 
									  DragHandle.DragHandleType.Rotate, 
									  GetRelativeRotationMatrix(), RotationHandleFillColor);
			}
		}

		#endregion

		#region Private method

		private void GraphicDrawing_MouseDown(object sender, WinFormMouseEventArgs args)
		{			
			// The start point is stored in parent coordinates because the control itself moves and
			// refits during a drag, so local coordinates would drift.
			m_StartPoint = new Point(this.Location.X + args.X, this.Location.Y + args.Y);
			// The rectangle is captured before the selection check, so ResizeDrawing and
			// SetNewBounds use it even after a click on an unselected drawing.
			m_OriginalBounds = AbsoluteCustomRectangle;
			if (!IsSelected)
			{
				return;
			}
			if (args.Button == WinFormMouseButtons.Left)
			{
				// A left click on a handle chooses resizing or rotating, and anywhere else chooses
				// moving. Other buttons leave the state as it was.
				m_ActiveHandle = HitTest(new Point(args.X, args.Y));
				if (m_ActiveHandle != null)
				{
					if (m_ActiveHandle.Type == DragHandle. DragHandleType.Rotate)
					{
						m_CurrentState = GraphicDrawingState.Rotating;

					}
					else
					{
						m_CurrentState = GraphicDrawingState.Resizing;
					}
				}
				else
				{
					m_CurrentState = GraphicDrawingState.Moving;
				}
			}
		}

		private void GraphicDrawing_MouseMove(object sender, WinFormMouseEventArgs args)
		{		
			if (args.Button == WinFormMouseButtons.Left)
			{
				if (!IsSelected)
				{
					return;
				}
				// The total displacement since MouseDown, in parent coordinates, is not an
				// incremental step. Resizing and dragging both apply it to m_OriginalBounds.
				Point offset 
					= new Point(this.Location.X + args.X - m_StartPoint.X,
								this.Location.Y + args.Y - m_StartPoint.Y);
					
				if (m_CurrentState == GraphicDrawingState.Resizing)
				{
					ResizeDrawingWithHandle(offset);
				}
				else if (m_CurrentState == GraphicDrawingState.Rotating)
				{
					RotateDrawing(new Point(args.X, args.Y));
				}
				else
				{
					// Handles the Moving state and also None, for example after a press that began
					// while the drawing was unselected.
					OnGraphicDrawingDragged(offset);
				}
			}
			else
			{
				// With no left button held, only the cursor is updated to show what a press would
				// do.
				UpdateCursor(new Point(args.X, args.Y));
			}
		}
		private void GraphicDrawing_MouseUp(object sender, WinFormMouseEventArgs args)
		{	
			if (!IsSelected)
			{
				return;
			}
			m_ActiveHandle = null; 
			m_CurrentState = GraphicDrawingState.None;
		} 
		private void GraphicDrawing_MouseLeave(object sender, EventArgs args)
		{
			if (!IsSelected)
			{
				return;
			}

			this.Cursor = WinFormCursors.Default;
		}
		private Rectangle CalculateUserControlBounds()
		{
			GraphicsPath path = new GraphicsPath();
			
			Rectangle unrotatedBounds = AbsoluteCustomRectangle;
			if (IsResizingHandleVisible)
			{
				// The selection band adds DragHandle.Length on each side, and the rotation handle
				// needs RotateTitleHeight more above. The enlarged box is rotated about the
				// drawing's absolute center and its bounds are rounded. For example, a square
				// rotated by 45 degrees yields a box about 1.41 times as wide.
				unrotatedBounds = new Rectangle(AbsoluteCustomRectangle.Left - DragHandle.Length, 
									  AbsoluteCustomRectangle.Top - DragHandle.Length, 
									  AbsoluteCustomRectangle.Width + ResizingBorderWidthOffset, 
									  AbsoluteCustomRectangle.Height + ResizingBorderHeightOffset);
			}
			if (IsRotationHandleVisible)
			{
				unrotatedBounds.Location = new Point(unrotatedBounds.Left, unrotatedBounds.Top - RotateTitleHeight);
				unrotatedBounds.Height += RotateTitleHeight;
			}
			path.AddRectangle(unrotatedBounds);
			path.Transform(GetAbsoluteRotationMatrix());
			return Rectangle.Round(path.GetBounds());
		}
		private Point GetCenterPoint(Rectangle rectangle)
		{
			// Integer division rounds the center down. A width of 5 puts the center 2 pixels from
			// the left.
			return new Point(rectangle.Location.X + (rectangle.Width / 2),
				rectangle.Y + (rectangle.Height / 2));
		}
		private void UnhookMouseEvents()
		{
			MouseLeave -= new EventHandler(this.GraphicDrawing_MouseLeave);
			MouseDown -= new WinFormMouseEventHandler(this.GraphicDrawing_MouseDown);
			MouseMove -= new WinFormMouseEventHandler(this.GraphicDrawing_MouseMove);
			MouseUp -= new WinFormMouseEventHandler(this.GraphicDrawing_MouseUp);
		}
		private void HookMouseEvents()
		{
			MouseLeave += new EventHandler(this.GraphicDrawing_MouseLeave);
			MouseDown += new WinFormMouseEventHandler(this.GraphicDrawing_MouseDown);
			MouseMove += new WinFormMouseEventHandler(this.GraphicDrawing_MouseMove);
			MouseUp += new WinFormMouseEventHandler(this.GraphicDrawing_MouseUp);
		}
		protected void DrawResizingBorder(Graphics graphics)
		{
			// The smoothing mode is restored in finally, so the caller's Graphics is unchanged
			// even if a draw call throws.
			Precondition.ArgumentNotNull(graphics, "Framework.ObjectManagement.GraphicDrawingManagement.GraphicDrawing->DrawResizingBorder()->graphics");

			SmoothingMode originalSmoothingMode = graphics.SmoothingMode;
			try
			{
				graphics.SmoothingMode = SmoothingMode.AntiAlias;
				if (IsResizingBorderVisible)
				{
					DrawResizingBorderLine(graphics);
				}
				if (IsResizingHandleVisible)
				{
					List<DragHandle> resizingHandles = GetResizingHandles();
					foreach (DragHandle dragHandle in resizingHandles) 
					{
						dragHandle.Draw(graphics);
					}
				}
				if (IsRotationHandleVisible)
				{	
					RotationHandle.Draw(graphics);
				}
			}
			finally
			{
				graphics.SmoothingMode = originalSmoothingMode;
			}		
		}
		private void DrawResizingBorderLine(Graphics graphics)
		{
			Precondition.ArgumentNotNull(graphics, "Framework.ObjectManagement.GraphicDrawingManagement.GraphicDrawing->DrawResizingBorderLine()->graphics");

			Rectangle drawingBorderRectangle = GetRelativeCustomerRectangle();
			// Draws nested dashed rectangles 1, 3, 5 and so on pixels outside the drawing, below
			// ResizingBorderThickness. A thickness of 6 gives three rectangles.
			for (int index = 1; index < ResizingBorderThickness; index += BorderLineGap)
			{
				Rectangle rectangle = new Rectangle(drawingBorderRectangle.Left - index - 1,					
													drawingBorderRectangle.Top - index - 1, 								  
													drawingBorderRectangle.Width + (index * 2) + 1, 
													drawingBorderRectangle.Height + (index * 2) + 1);
				try
				{
					graphics.DrawRectangle(BorderLinePen, rectangle);
				}
				catch(OutOfMemoryException)
				{
					// GDI+ reports some drawing failures as OutOfMemoryException, and this retries
					// once with the width one pixel smaller.
					rectangle.Width -= 1;
					graphics.DrawRectangle(BorderLinePen, rectangle);
				}
			}
		}	
		private void OnGraphicDrawingDragged(Point offset)
		{
			// The delta moves the drawing from where it is now to where its original rectangle
			// plus the drag offset would be. This method changes no position itself; it only
			// reports the delta to the event hub and to DrawingDragged handlers.
			int x = m_OriginalBounds.X + offset.X - AbsoluteCustomRectangle.X;
			int y = m_OriginalBounds.Y + offset.Y - AbsoluteCustomRectangle.Y;
			
			this.m_EventHub.Events[typeof(GraphicDrawingDragged)].Invoke(this, 
											new GraphicDrawingDragged.Arguments(
											   new GraphicDrawingDragged.Arguments.Values(new Point(x, y))));

			if (this.DrawingDragged != null)
			{
				DrawingDragged(this, new DrawingDraggedEventArgs(new System.Drawing.Point(x, y)));
			}
		}
		private void ResizeDrawingWithHandle(Point offset)
		{
			Precondition.ArgumentNotNull(m_ActiveHandle, "Framework.ObjectManagement.GraphicDrawingManagement->ResizeDrawing()->m_ActiveHandle");

			if (offset.Equals(Point.Empty))//no need to proceed
			{
				return;
			}

			Point newOffset = offset;
			
			// Matrix.Rotate followed by Invert rotates by minus the angle, which maps the mouse
			// delta onto the drawing's own axes. At 90 degrees, a move of (0,10) downward becomes
			// (10,0), so it stretches the drawing's width.
			if (RotationDegree != 0.0F)
			{
				Matrix matrix = new Matrix();
				matrix.Rotate((float)RotationDegree);
				matrix.Invert();
				newOffset = ApplyTransformToPoint(offset, matrix);
			}

			// Starts from the original rectangle because offset covers the whole drag. Corner
			// handles fall into two of the four independent switches below.
			Rectangle newBounds = m_OriginalBounds;

			switch(m_ActiveHandle.Type)
			{
				case DragHandle.DragHandleType.TopLeft:
				case DragHandle.DragHandleType.BottomLeft:
				case DragHandle.DragHandleType.Left:
				{
					newBounds.X += newOffset.X;
					newBounds.Width -= newOffset.X;
					break;
				}
			}
			switch(m_ActiveHandle.Type)
			{
				case DragHandle.DragHandleType.TopLeft:
				case DragHandle.DragHandleType.Top:
				case DragHandle.DragHandleType.TopRight:
				{
					newBounds.Y += newOffset.Y;
					newBounds.Height -= newOffset.Y;
					break;
				}
			}
			switch(m_ActiveHandle.Type)
			{
				case DragHandle.DragHandleType.TopRight:
				case DragHandle.DragHandleType.Right:
				case DragHandle.DragHandleType.BottomRight:
				{
					newBounds.Width += newOffset.X;
					break;
				}
			}
			switch(m_ActiveHandle.Type)
			{
				case DragHandle.DragHandleType.BottomRight:
				case DragHandle.DragHandleType.Bottom:
				case DragHandle.DragHandleType.BottomLeft:
				{
					newBounds.Height += newOffset.Y;
					break;
				}	
			}

			newBounds = GetResizingBounds(newBounds);
			SetNewBounds(newBounds);
		}
		private void RotateDrawing(Point mousePosition)
		{
			Precondition.ArgumentNotNull(m_ActiveHandle, "Framework.ObjectManagement.GraphicDrawingManagement->RotateDrawing()->m_ActiveHandle");

			// The old area is invalidated first because the rotated control Bounds will change.
			Parent.Invalidate(Bounds, false);

			// Both points are local. The angle is measured clockwise from straight up. Above the
			// center gives 0, right gives 90, below gives pi minus 0, which is 180, and left gives
			// pi plus pi/2, which is 270 degrees.
			Point centerPoint = GetCenterPoint(GetRelativeCustomerRectangle());
			double nowDegree;
			if (mousePosition.Y != centerPoint.Y)
			{
				nowDegree = Math.Atan( Math.Abs((centerPoint.X - mousePosition.X) / ((double)mousePosition.Y - centerPoint.Y)));
			}
			else
			{
				nowDegree = 0.5 * Math.PI;	
			}

			if (mousePosition.X < centerPoint.X)
			{
				if (mousePosition.Y < centerPoint.Y)
				{
					nowDegree = (2 * Math.PI) - nowDegree;
				}
				else
				{
					nowDegree = Math.PI + nowDegree;
				}
			}
			else if (mousePosition.Y > centerPoint.Y)
			{
				nowDegree = Math.PI - nowDegree;
			}

			double lastDegree = RotationDegree;
			RotationDegree = nowDegree * 180 / Math.PI;
			if (RotationDegree != lastDegree)
			{
				// The new area is repainted at once only when the normalized angle really changed.
				Parent.Invalidate(this.Bounds, false);
				Parent.Update();
			}			
		}
		private void UpdateCursor(Point point)
		{
			// An override cursor takes precedence over any handle-based choice.
			if (m_OverrideCursor != null)
			{
				this.Cursor = m_OverrideCursor;
				return;
			}

			DragHandle dragHandle = HitTest(point);

			if (dragHandle != null)
			{
				int typeInt = (int)dragHandle.Type;
				if (dragHandle.Type != DragHandle.DragHandleType.Rotate)
				{
					double currentDegree = RotationDegree;
					// Uses integer division, so the threshold is 22 and the step is 45. At a
					// rotation of 50, the loop subtracts 45 to reach 5 and advances the type one
					// step, so a Top handle shows the cursor for the next type, TopRight.
					while (currentDegree > 360/(NumberOfResizingHandles * 2))
					{
						// 45度的偏移值为360 / 8，
						currentDegree -= (360/NumberOfResizingHandles);
						typeInt += 1;
						if (typeInt == NumberOfResizingHandles)
						{
							typeInt = 0;
						}
					}
				}
				DragHandle.DragHandleType type = (DragHandle.DragHandleType)(typeInt);
				switch (type)
				{
					case DragHandle.DragHandleType.TopLeft:
					case DragHandle.DragHandleType.BottomRight:
					{
						this.Cursor = WinFormCursors.SizeNWSE;
						break;
					}
					case DragHandle.DragHandleType.Top:
					case DragHandle.DragHandleType.Bottom:
					{
						this.Cursor = WinFormCursors.SizeNS;
						break;
					}
					case DragHandle.DragHandleType.TopRight:
					case DragHandle.DragHandleType.BottomLeft:
					{
						this.Cursor = WinFormCursors.SizeNESW;
						break;
					}
					case DragHandle.DragHandleType.Right:
					case DragHandle.DragHandleType.Left:
					{
						this.Cursor = WinFormCursors.SizeWE;
						break;
					}
					case DragHandle.DragHandleType.Rotate:
					{
						this.Cursor = RotateShapeCursor;
						break;
					}
				}			
			}
			else
			{
				// A point off all handles means a press would move the drawing.
				this.Cursor = WinFormCursors.SizeAll;
			}
		}
		private DragHandle HitTest(Point point)
		{
			if (IsSelected)
			{
				if (IsResizingHandleVisible)
				{
					// Resize handles are tested before the rotation handle, and the first handle
					// containing the point wins. Unselected drawings never report a handle.
					List<DragHandle> dragHandles = GetResizingHandles();
					foreach (DragHandle handle in dragHandles)
					{
						if (handle.HitTest(point))
						{
							return handle;
						}
					}
				}
				if (IsRotationHandleVisible)
				{
					DragHandle rotationDragHandle = RotationHandle;
					if (rotationDragHandle.HitTest(point))
					{
						return rotationDragHandle;
					}
				}
			}
			return null;			
		}
		private Point ApplyTransformToPoint(Point InputPoint, Matrix InputMatrix)
		{
			Precondition.ObjectNotNull(InputPoint, "RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement.GraphicDrawing->ApplyMatrixToPoint().InputPoint");
			Precondition.ObjectNotNull(InputMatrix, "RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement.GraphicDrawing->ApplyMatrixToPoint().InputMatrix");

			// TransformPoints works on an array, so the point is wrapped in a one-element array,
			// and the integer overload rounds the result.
			Point[] result = { InputPoint };
			InputMatrix.TransformPoints(result);
			return result[0];
		}
		private void SetNewBounds(Rectangle newBounds)
		{
			Precondition.ArgumentNotNull(newBounds, "newBounds");
			if (!AbsoluteCustomRectangle.Equals(newBounds))
			{
				Rectangle oldBounds = Bounds;
				// When rotated, resizing in unrotated axes moves the center. Rotating the new
				// center about the original center and shifting the rectangle by the difference
				// keeps the edge opposite the dragged handle fixed on screen.
				if (RotationDegree != 0.0F)
				{
					Point newCenterPoint = GetCenterPoint(newBounds);
					Matrix matrix = new Matrix();
					matrix.RotateAt((float)RotationDegree, GetCenterPoint(m_OriginalBounds));
					Point matrixedPoint = ApplyTransformToPoint(newCenterPoint, matrix);
					
					newBounds.Location = new Point(newBounds.X + matrixedPoint.X - newCenterPoint.X,
												   newBounds.Y + matrixedPoint.Y - newCenterPoint.Y);
				}
				AbsoluteCustomRectangle = newBounds;
				OnDrawingResized(oldBounds, newBounds);
			}
		}

		#endregion

		#region Auto generated

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		private void InitializeComponent() 
		{
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "GraphicDrawing";
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GraphicDrawing_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.GraphicDrawing_MouseMove);
			this.MouseLeave += new System.EventHandler(this.GraphicDrawing_MouseLeave);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.GraphicDrawing_MouseUp);
			this.ResumeLayout(false);
		}
		
		#endregion
		
		#region Enum type

		private enum GraphicDrawingState
		{
			Moving, 
			Resizing, 
			Rotating, 
			None
		}

		#endregion
		
		#region Members
		
		/// <summary>
		/// The logical unrotated rectangle in parent coordinates, from which Bounds, Region and
		/// handles are derived.
		/// </summary>
		private Rectangle m_AbsoluteCustomRectangle = new Rectangle();
		/// <summary>
		/// The drag mode chosen on MouseDown and cleared on MouseUp while selected.
		/// </summary>
		private GraphicDrawingState m_CurrentState = GraphicDrawingState.None;
		protected Color m_OutlineColor = Color.Red;
		protected int m_OutlineWidth = 2;
		protected Color m_FillColor = Color.Transparent;
		private WinFormCursor m_OverrideCursor;
		private EventHub m_EventHub;
		private Size m_MiniSize = MinimumShapeSize;
		private bool m_IsSelected;
		private bool m_ListeningToMouseEvents = true;
		/// <summary>
		/// The MouseDown position in parent coordinates.
		/// </summary>
		private Point m_StartPoint;
		private DragHandle m_ActiveHandle;
		/// <summary>
		/// The custom rectangle at the last MouseDown, which is the base for resizing, dragging and
		/// clamp decisions.
		/// </summary>
		private Rectangle m_OriginalBounds;
		private double m_RotationDegree;
		
		private System.ComponentModel.IContainer components;
		private static readonly Size MinimumConnectorSize = new Size(1, 1);
		
		internal static readonly Size MinimumShapeSize 
			= new Size(2 * DragHandle.Length, 2 * DragHandle.Length);
		internal static readonly int ResizingBorderThickness = DragHandle.Length;
		private static readonly Color BorderLinePenColor 
			= Color.Black;
		private static readonly System.Drawing.Drawing2D.DashStyle BorderLinePenDashStyle 
			= System.Drawing.Drawing2D.DashStyle.Dash;
		private static readonly Color RotationHandleFillColor 
			= Color.Green;
		
		private static readonly int BorderLineGap 
			= 2;
		private static readonly int ResizingBorderWidthOffset 
			= 2 * ResizingBorderThickness;
		private static readonly int ResizingBorderHeightOffset 
			= 2 * ResizingBorderThickness; 
		private static readonly int NumberOfResizingHandles 
			= 8;
		/// <summary>
		/// The extra height above the handle row that holds the rotation handle.
		/// </summary>
		private static readonly int RotateTitleHeight 
			= DragHandle.Length + 7;
		
		/// <summary>
		/// Loaded once from an embedded manifest resource when the type is initialized.
		/// </summary>
		private static readonly WinFormCursor RotateShapeCursor 
			= new WinFormCursor(Assembly.GetExecutingAssembly().GetManifestResourceStream("RallaLia.PKM.Framework.Resources.Cursors.Rotate2DShape.cur"));

		private static readonly int StartOffset = 1;	//启动偏移，为了使GraphicDrawing不挡住边界线

		#endregion
	}
}
