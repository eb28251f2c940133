/*
 * Paints a splitter bar with a centred grip: a two-tone groove along its length, a dark block in
 * the middle with shaded ends, and a column of small dots on the block. All drawing is written for
 * a vertical bar, and every point and rectangle goes through GetTransformedPoint or
 * GetTransformedRectangle, which swap X and Y when the direction is Horizontal, so one drawing
 * routine serves both layouts. OnPaint fills the background and passes the transformed client area
 * to the private DrawSplitterHandle, which draws the dots last. The static DrawSplitterHandle lets
 * other painting code draw the same grip through a temporary instance.
 */
using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.UserInterface.Controls
{
    public class VisibleSplitter
        : Splitter
    {
        /// <summary>
        /// Vertical uses the drawing coordinates as written; Horizontal makes every drawn point and
        /// rectangle swap its X and Y.
        /// </summary>
        public enum SplitterDirection
        {
            Vertical,
            Horizontal
        }

        #region Private Fields

        /// <summary>
        /// Length in pixels of the dark grip block along the bar.
        /// </summary>
        static private readonly int SplitterHandleSize
            = 100;
        static private readonly int SplitterHandleDotSize
            = 1;
        /// <summary>
        /// Distance in pixels between neighbouring dots, measured from one dot's top to the next.
        /// </summary>
        static private readonly int SplitterHandleDotInterval
            = 10;
        /// <summary>
        /// Inset in pixels of the grip block from each long side of the bar.
        /// </summary>
        static private readonly int SplitterHandleMargin
            = 1;

        /// <summary>
        /// Set only by the constructor, so the drawing frame never changes for an instance.
        /// </summary>
        private SplitterDirection m_Direction;

        #endregion

        #region Class Lifecycle

        public VisibleSplitter(SplitterDirection direction)
        {
            m_Direction = direction;
        }

        #endregion

        #region Public Methods

        /// <summary>Draws a splitter handle in specified splitter area, on specified graphics context.</summary>
        ///
        /// <param name="graphics">Graphics context</param>
        /// <param name="splitterArea">Area where splitter is</param>
        /// <param name="direction">Splitter direction</param>
        static public void DrawSplitterHandle(Graphics graphics, Rectangle splitterArea, SplitterDirection direction)
        {
            Precondition.ArgumentNotNull(graphics, "graphics");

            // Its BackColor is this temporary instance's own default, not that of any control on
            // screen, and it is used for the shading at the block's ends.
            VisibleSplitter splitter = new VisibleSplitter(direction);

            // The area goes in untransformed, so with Horizontal the caller must pass it already
            // in swapped coordinates, as OnPaint does.
            splitter.DrawSplitterHandle(graphics, splitterArea);
        }

        #endregion

        #region Protected Methods

        /// <summary>Paints the control; draws itself with handle</summary>
        ///
        /// <param name="e">Pain event arguments</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;

            // The whole client area is cleared first, because the grip covers only the centre of
            // the bar.
            graphics.FillRectangle(new SolidBrush(this.BackColor), this.ClientRectangle);

            // Swapping the client rectangle puts it in the vertical frame, and because a swap
            // undone by a second swap gives the original, the inner transforms map each drawn
            // shape back to screen coordinates.
            DrawSplitterHandle(graphics, GetTransformedRectangle(this.ClientRectangle));
        }

        /// <summary>Control resize; repaints itself</summary>
        ///
        /// <param name="e">Event arguments</param>
        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);

            // The grip is centred from the client size, so the control repaints at once instead of
            // keeping the old position.
            this.Refresh();
        }

        #endregion

        #region Control Drawing Methods

        /// <summary>Draw splitter handle</summary>
        ///
        /// <param name="graphics">Graphics context</param>
        /// <param name="splitterArea">Splitter control area</param>
        private void DrawSplitterHandle(Graphics graphics, Rectangle splitterArea)
        {
            // For example, an area at the origin 6 wide and 300 tall gives middleVertical 150,
            // middleHorizontal 3 and a handle area of (1, 100, 4, 100).
            int middleVertical = splitterArea.Top + splitterArea.Height / 2;
            int middleHorizontal = splitterArea.Left + splitterArea.Width / 2;

            // Handle area
            Rectangle handleArea = new Rectangle(
                splitterArea.Left + SplitterHandleMargin,
                middleVertical - SplitterHandleSize / 2,
                splitterArea.Width - 2 * SplitterHandleMargin,
                SplitterHandleSize);

            // Horizontal part of handle
            graphics.DrawLine(
                new Pen(SystemColors.ControlLightLight),
                GetTransformedPoint(new Point(middleHorizontal - 1, splitterArea.Top)),
                GetTransformedPoint(new Point(middleHorizontal - 1, splitterArea.Bottom)));

            // This dark line sits just right of the light one at middleHorizontal - 1, and
            // together they make the groove running the full length.
            graphics.DrawLine(
                new Pen(SystemColors.ControlDark),
                GetTransformedPoint(new Point(middleHorizontal, splitterArea.Top)),
                GetTransformedPoint(new Point(middleHorizontal, splitterArea.Bottom)));

            // Interior of handle
            graphics.FillRectangle(
                new SolidBrush(SystemColors.ControlDarkDark),
                GetTransformedRectangle(handleArea));

            // Border of handle
            graphics.DrawLines(
                new Pen(SystemColors.ControlDark),
                new Point[]
                {
                    GetTransformedPoint(new Point(handleArea.Left, handleArea.Top + 1)),
                    GetTransformedPoint(new Point(handleArea.Left, handleArea.Top)),
                    GetTransformedPoint(new Point(handleArea.Right - 1, handleArea.Top)),
                    GetTransformedPoint(new Point(handleArea.Right - 1, handleArea.Top + 1))
                });

            // This repaints the row one pixel outside the block's top edge in the background
            // colour, clearing the groove there so the block's end stands apart from the groove.
            graphics.DrawLines(
                new Pen(this.BackColor),
                new Point[]
                {
                    GetTransformedPoint(new Point(handleArea.Left, handleArea.Top)),
                    GetTransformedPoint(new Point(handleArea.Left, handleArea.Top - 1)),
                    GetTransformedPoint(new Point(handleArea.Right - 1, handleArea.Top - 1)),
                    GetTransformedPoint(new Point(handleArea.Right - 1, handleArea.Top))
                });

            // Rectangle.Bottom is Top plus Height, so this dark edge lies on the row just past the
            // filled interior.
            graphics.DrawLines(
                new Pen(SystemColors.ControlDark),
                new Point[]
                {
                    GetTransformedPoint(new Point(handleArea.Left, handleArea.Bottom - 1)),
                    GetTransformedPoint(new Point(handleArea.Left, handleArea.Bottom)),
                    GetTransformedPoint(new Point(handleArea.Right - 1, handleArea.Bottom)),
                    GetTransformedPoint(new Point(handleArea.Right - 1, handleArea.Bottom - 1))
                });

            graphics.DrawLines(
                new Pen(this.BackColor),
                new Point[]
                {
                    GetTransformedPoint(new Point(handleArea.Left, handleArea.Bottom)),
                    GetTransformedPoint(new Point(handleArea.Left, handleArea.Bottom + 1)),
                    GetTransformedPoint(new Point(handleArea.Right - 1, handleArea.Bottom + 1)),
                    GetTransformedPoint(new Point(handleArea.Right - 1, handleArea.Bottom))
                });

            // Dots on handle
            DrawHandleDots(graphics, handleArea);
        }

        /// <summary>Draw dots on splitter handle</summary>
        ///
        /// <param name="graphics">Graphics context</param>
        /// <param name="areaToDraw">Area where handle is</param>
        private void DrawHandleDots(Graphics graphics, Rectangle areaToDraw)
        {
            Precondition.ArgumentNotNull(graphics, "graphics");
            Precondition.ArgumentNotNull(areaToDraw, "areaToDraw");

            // The dots form one column one pixel left of the block's centre.
            int dotLeft = areaToDraw.Left + areaToDraw.Width / 2 - 1;
            int i = 0;
            // Dots spread out from the centre in both directions while both stay strictly inside
            // the block; for a block 100 tall at top T, the centre is T+49 and i runs 0 to 4,
            // giving 9 dots from T+9 to T+89.
            for (int dotTop = areaToDraw.Top + areaToDraw.Height / 2 - 1; dotTop - i * SplitterHandleDotInterval > areaToDraw.Top && dotTop + i * SplitterHandleDotInterval < areaToDraw.Bottom; i++)
            {
                graphics.DrawRectangle(
                    new Pen(SystemColors.ControlLight),
                    GetTransformedRectangle(new Rectangle(
                       dotLeft,
                       dotTop - i * SplitterHandleDotInterval,
                       SplitterHandleDotSize,
                       SplitterHandleDotSize)));

                // At i = 0 both offsets fall on the centre dot, so it is drawn only once.
                if (i != 0)
                {
                    graphics.DrawRectangle(
                        new Pen(SystemColors.ControlLight),
                        GetTransformedRectangle(new Rectangle(
                            dotLeft,
                            dotTop + i * SplitterHandleDotInterval,
                            SplitterHandleDotSize,
                            SplitterHandleDotSize)));
                }
            }
        }

        #endregion

        #region Transformers

        private Rectangle GetTransformedRectangle(Rectangle rectangle)
        {
            Precondition.ArgumentNotNull(rectangle, "rectangle");

            // Both position and size are swapped, so a tall rectangle in the vertical frame
            // becomes a wide one on screen.
            if (m_Direction == SplitterDirection.Horizontal)
            {
                return new Rectangle(
                    rectangle.Y,
                    rectangle.X,
                    rectangle.Height,
                    rectangle.Width);
            }
            else
            {
                return rectangle;
            }
        }

        private Point GetTransformedPoint(Point point)
        {
            Precondition.ArgumentNotNull(point, "point");

            if (m_Direction == SplitterDirection.Horizontal)
            {
                // Swapping twice gives the original point back, so this mapping serves in both
                // directions.
                return new Point(point.Y, point.X);
            }
            else
            {
                return point;
            }
        }

        #endregion
    }
}
