/*
 * Draws and drives a horizontal slider over an int range. The setters keep Value within
 * Minimum..Maximum, and ValueToPosition and PositionToValue map between that range and a pixel
 * track that is the control's width less one thumb. Mouse presses, drags and releases and the
 * arrow and page keys all go through MoveTo, which clamps the new value and raises Scroll with the
 * old and new values; setting Value directly raises nothing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace RallaLia.PKM.Mobilizer.UserInterface.Animations
{
	/// <summary>
	/// A horizontal slider drawn with rounded bar and thumb in the given colors; the part of the
	/// bar left of the thumb shows the elapsed colors. Dragging or clicking raises Scroll.
	/// </summary>
	internal class ColorSlider : Control
	{
		private int m_Minimum;
		private int m_Maximum = 100;
		private int m_Value;
		private uint m_SmallChange = 1;
		private uint m_LargeChange = 5;
		private int m_ThumbSize = 10;
		private Size m_ThumbRoundRectSize = new Size(8, 8);
		private Size m_BorderRoundRectSize = new Size(8, 8);
		private bool m_IsDragging;

		public event ScrollEventHandler Scroll;

		public ColorSlider()
		{
			// SupportsTransparentBackColor lets a parent set a transparent BackColor, and
			// double-buffered user painting avoids flicker as the thumb moves.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
				| ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
			BarInnerColor = SystemColors.ControlDarkDark;
			BarOuterColor = SystemColors.ControlDark;
			BarPenColor = SystemColors.Control;
			ElapsedInnerColor = SystemColors.Highlight;
			ElapsedOuterColor = SystemColors.HotTrack;
			ThumbInnerColor = SystemColors.Control;
			ThumbOuterColor = SystemColors.ControlDark;
			ThumbPenColor = SystemColors.ControlDarkDark;
		}

		public Color BarInnerColor { get; set; }
		public Color BarOuterColor { get; set; }
		public Color BarPenColor { get; set; }
		public Color ElapsedInnerColor { get; set; }
		public Color ElapsedOuterColor { get; set; }
		public Color ThumbInnerColor { get; set; }
		public Color ThumbOuterColor { get; set; }
		public Color ThumbPenColor { get; set; }

		public int Minimum
		{
			get { return m_Minimum; }
			set
			{
				// Raising Minimum above Maximum drags Maximum and Value along: with Maximum 20,
				// setting Minimum to 50 makes Maximum 50 and Value at least 50.
				m_Minimum = value;
				if (m_Maximum < value) m_Maximum = value;
				if (m_Value < value) m_Value = value;
				Invalidate();
			}
		}

		public int Maximum
		{
			get { return m_Maximum; }
			set
			{
				// Mirrors Minimum: lowering Maximum below Minimum or Value pulls them down to it.
				m_Maximum = value;
				if (m_Minimum > value) m_Minimum = value;
				if (m_Value > value) m_Value = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Clamped to Minimum..Maximum.
		/// </summary>
		public int Value
		{
			get { return m_Value; }
			set
			{
				m_Value = Math.Max(m_Minimum, Math.Min(m_Maximum, value));
				Invalidate();
			}
		}

		public uint SmallChange
		{
			get { return m_SmallChange; }
			set { m_SmallChange = value; }
		}

		public uint LargeChange
		{
			get { return m_LargeChange; }
			set { m_LargeChange = value; }
		}

		public int ThumbSize
		{
			get { return m_ThumbSize; }
			set { m_ThumbSize = Math.Max(1, value); Invalidate(); }
		}

		public Size ThumbRoundRectSize
		{
			get { return m_ThumbRoundRectSize; }
			set { m_ThumbRoundRectSize = value; Invalidate(); }
		}

		public Size BorderRoundRectSize
		{
			get { return m_BorderRoundRectSize; }
			set { m_BorderRoundRectSize = value; Invalidate(); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// The bar is 4 pixels tall at mid-height and inset by half a thumb on each side, so
			// the thumb's centre can reach both ends.
			Rectangle bar = new Rectangle(m_ThumbSize / 2, Height / 2 - 2, Math.Max(1, Width - m_ThumbSize), 4);
			int thumbX = ValueToPosition(m_Value);
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

			Color innerBar = Enabled ? BarInnerColor : SystemColors.ControlDark;
			using (Brush brush = new LinearGradientBrush(bar, BarOuterColor, innerBar, LinearGradientMode.Vertical))
			{
				e.Graphics.FillRectangle(brush, bar);
			}
			// The elapsed part runs from the bar's left edge to the thumb's centre and is at least
			// one pixel wide, even at Minimum.
			Rectangle elapsed = new Rectangle(bar.Left, bar.Top, Math.Max(1, thumbX - bar.Left), bar.Height);
			using (Brush brush = new LinearGradientBrush(elapsed, ElapsedOuterColor, ElapsedInnerColor, LinearGradientMode.Vertical))
			{
				e.Graphics.FillRectangle(brush, elapsed);
			}
			using (Pen pen = new Pen(BarPenColor))
			{
				e.Graphics.DrawRectangle(pen, bar);
			}

			Rectangle thumb = new Rectangle(thumbX - m_ThumbSize / 2, 1, m_ThumbSize, Math.Max(1, Height - 3));
			using (Brush brush = new LinearGradientBrush(thumb, ThumbOuterColor, ThumbInnerColor, LinearGradientMode.Horizontal))
			{
				e.Graphics.FillRectangle(brush, thumb);
			}
			using (Pen pen = new Pen(ThumbPenColor))
			{
				e.Graphics.DrawRectangle(pen, thumb);
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button == MouseButtons.Left)
			{
				m_IsDragging = true;
				// Capturing the mouse keeps move and up events coming while the pointer is outside
				// the control.
				Capture = true;
				MoveTo(PositionToValue(e.X), ScrollEventType.ThumbTrack);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (m_IsDragging)
			{
				MoveTo(PositionToValue(e.X), ScrollEventType.ThumbTrack);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (m_IsDragging)
			{
				m_IsDragging = false;
				Capture = false;
				MoveTo(PositionToValue(e.X), ScrollEventType.ThumbPosition);
			}
			// The base call comes after MoveTo, so MouseUp subscribers see the final value.
			base.OnMouseUp(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			switch (e.KeyCode)
			{
				case Keys.Left:
					MoveTo(m_Value - (int)m_SmallChange, ScrollEventType.SmallDecrement);
					break;
				case Keys.Right:
					MoveTo(m_Value + (int)m_SmallChange, ScrollEventType.SmallIncrement);
					break;
				// PageDown lowers the value and PageUp raises it; the uint steps are cast to int.
				case Keys.PageDown:
					MoveTo(m_Value - (int)m_LargeChange, ScrollEventType.LargeDecrement);
					break;
				case Keys.PageUp:
					MoveTo(m_Value + (int)m_LargeChange, ScrollEventType.LargeIncrement);
					break;
			}
		}

		private void MoveTo(int value, ScrollEventType type)
		{
			int oldValue = m_Value;
			Value = value;
			if (Scroll != null)
			{
				// Scroll is raised even when clamping leaves the value unchanged, e.g. Right at
				// Maximum.
				Scroll(this, new ScrollEventArgs(type, oldValue, m_Value, ScrollOrientation.HorizontalScroll));
			}
		}

		private int ValueToPosition(int value)
		{
			int range = Math.Max(1, m_Maximum - m_Minimum);
			int track = Math.Max(1, Width - m_ThumbSize);
			// Example: Width 210 and ThumbSize 10 give a track of 200, so with range 0..100000 the
			// value 25000 maps to 5 + 25000*200/100000 = 55. The long product avoids int overflow
			// on long ranges, and a range of at least 1 avoids dividing by zero when Minimum
			// equals Maximum.
			return m_ThumbSize / 2 + (int)((long)(value - m_Minimum) * track / range);
		}

		private int PositionToValue(int x)
		{
			int track = Math.Max(1, Width - m_ThumbSize);
			int position = Math.Max(0, Math.Min(track, x - m_ThumbSize / 2));
			// Inverse of ValueToPosition: x 55 gives position 50 and value 50*100000/200 = 25000.
			// Points left of the first half thumb give Minimum, and points past the track's end
			// give Maximum.
			return m_Minimum + (int)((long)position * (m_Maximum - m_Minimum) / track);
		}
	}
}
