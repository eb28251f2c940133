using System;
using System.Drawing;
using System.Windows.Forms;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>
	/// A 2D drawing shown over the 3D view (shape, connector line, callout box...).
	/// </summary>
	public interface IGraphicDrawing
	{
		event MouseEventHandler MouseDown;

		event MouseEventHandler MouseUp;

		event MouseEventHandler MouseMove;

		event EventHandler LocationChanged;

		/// <summary>Occurs when the drawing's rectangle is set.</summary>
		event EventHandler<DrawingBoundsChangedEventArgs> AbsoluteCustomRectangleChanged;

		/// <summary>Occurs when the user resizes the drawing.</summary>
		event EventHandler<DrawingBoundsChangedEventArgs> DrawingResized;

		event EventHandler<DrawingBoundsChangedEventArgs> RotationDegreeChanged;

		/// <summary>Occurs when the user drags the drawing.</summary>
		event EventHandler<DrawingDraggedEventArgs> DrawingDragged;

		/// <summary>The drawing's rectangle in the coordinates of the canvas.</summary>
		Rectangle AbsoluteCustomRectangle {get; set;}

		Point AbsoluteCustomLocation {get; set;}

		Size AbsoluteCustomSize {get; set;}

		/// <summary>The screen area the drawing takes (its rectangle plus what it draws beyond).</summary>
		Rectangle Bounds {get; set;}

		int Left {get;}

		int Top {get;}

		int Right {get;}

		int Bottom {get;}

		int Width {get;}

		int Height {get;}

		Control Parent {get;}

		bool Visible {get; set;}

		bool IsSelected {get; set;}

		Color OutlineColor {get; set;}

		int OutlineWidth {get; set;}

		Color FillColor {get; set;}

		double RotationDegree {get; set;}

		/// <summary>The cursor shown over the drawing instead of its own, or null.</summary>
		Cursor OverrideCursor {get; set;}

		Point PointToScreen(Point p);

		/// <summary>Draws the part of the drawing inside the screen region.</summary>
		void Refresh(Rectangle screenRegion, Graphics graphics);

		void DrawOnBitmap(Bitmap drawingBitmap);

		/// <summary>Grows (or shrinks) the drawing by the offset.</summary>
		void ResizeDrawing(Point offset);

		void IgnoreMouseEvents();

		void ListenToMouseEvents();

		void SendToBack();

		void BringToFront();

		void Update();
	}

	/// <summary>
	/// Event data of a change of a drawing's bounds.
	/// </summary>
	public class DrawingBoundsChangedEventArgs : EventArgs
	{
		private readonly Rectangle m_OldBounds;
		private readonly Rectangle m_NewBounds;

		public DrawingBoundsChangedEventArgs(Rectangle oldBounds, Rectangle newBounds)
		{
			m_OldBounds = oldBounds;
			m_NewBounds = newBounds;
		}

		public Rectangle OldBounds
		{
			get { return m_OldBounds; }
		}

		public Rectangle NewBounds
		{
			get { return m_NewBounds; }
		}
	}

	/// <summary>
	/// Event data of a drag of a drawing: how far it was moved.
	/// </summary>
	public class DrawingDraggedEventArgs : EventArgs
	{
		private readonly Point m_Offset;

		public DrawingDraggedEventArgs(Point offset)
		{
			m_Offset = offset;
		}

		public Point Offset
		{
			get { return m_Offset; }
		}
	}
}
