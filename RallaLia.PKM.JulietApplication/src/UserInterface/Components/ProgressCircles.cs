using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
	internal class ProgressCircles : UserControl
	{
		private const int CIRCLE_SPACING = 20;
		private const int START_RIGHT = 24;
		private const int DIAMETER = 10;
		private const int HIGHLIGHTED_DIFFERENCE = 4;
		private const int THICK_PEN_WIDTH = 3;
		private const int THIN_PEN_WIDTH = 2;

		private int m_totalCircles;
		/// <summary>
		/// Setting this does not repaint; a change shows only after the next Invalidate or paint.
		/// </summary>
		public int TotalCircles
		{
			get {return m_totalCircles;}
			set {m_totalCircles = value;}
		}

		private int m_currentCircle;
		/// <summary>
		/// Setting this does not repaint; a value at or beyond TotalCircles fills every dot and
		/// draws no ring, and a negative value leaves all dots grey.
		/// </summary>
		public int CurrentCircle
		{
			get {return m_currentCircle;}
			set {m_currentCircle = value;}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			Graphics g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;

			//	Half height
			int halfHeight = this.Height / 2;
			
			//	Brushes for filling inside circles
			SolidBrush buttonsBrush = new SolidBrush(SystemColors.Control);
			SolidBrush topBrush = new SolidBrush(Color.White);
			
			//	Top of control is white and bottom is control colour
			g.FillRectangle(topBrush,0,0,Width,halfHeight);
			g.FillRectangle(buttonsBrush, 0,halfHeight,this.Width,halfHeight);
			
			//	Pens and brushes for drawing on screen
			Pen shadowPen = new Pen(SystemColors.ControlDark,THICK_PEN_WIDTH);
			Pen unhighlightedPen = new Pen(SystemColors.ControlDark,THIN_PEN_WIDTH);
			SolidBrush shadowBrush = new SolidBrush(SystemColors.ControlDark);
			SolidBrush highlightBrush = new SolidBrush(Color.DarkBlue);
			Pen highlightedPen = new Pen(Color.DarkBlue,2);
			
			//	Draw line in lighter grey for shading effect
			g.DrawLine(shadowPen,
				new Point(0,halfHeight),
				new Point(Width,halfHeight));

			//	Starting point for circles
			int curX = Width - START_RIGHT;
			// Centres the dots on the boundary between the two background halves; with DIAMETER 10
			// the top edge sits 5 pixels above halfHeight.
			int curY = halfHeight - (DIAMETER/2);

			//	Circles are drawn right to left so that as middle circle increments,
			//	the darker circles won't cover the lighter. If they were drawn left
			//	to right this wouldn't happen and as middle circle increments the
			//	next circle would be covered by darker blue.
			for(int x=m_totalCircles-1;x>=0;x--)
			{
				// Indices 0 to m_currentCircle are filled dark blue and later ones grey, so index
				// 0 is the leftmost dot and the current step counts as done.
				if(x<=m_currentCircle)
				{
					g.FillEllipse(highlightBrush,curX,curY,DIAMETER,DIAMETER);
				}
				else
				{
					g.FillEllipse(shadowBrush,curX,curY,DIAMETER,DIAMETER);
				}

				if(x==m_currentCircle)
				{
					// The ring sits HIGHLIGHTED_DIFFERENCE/2 = 2 pixels outside the dot on each
					// side, giving a 14-pixel circle around the 10-pixel fill.
					g.DrawEllipse(highlightedPen,curX-HIGHLIGHTED_DIFFERENCE/2,
						curY-HIGHLIGHTED_DIFFERENCE/2,DIAMETER+HIGHLIGHTED_DIFFERENCE,
						DIAMETER+HIGHLIGHTED_DIFFERENCE);
				}
				
				// Each step moves 20 pixels left, so n circles span 20*(n-1)+10 pixels ending 24
				// pixels from the right edge.
				curX = curX - CIRCLE_SPACING;
			}			
		}

		public ProgressCircles()
		{
		}
	}
}
