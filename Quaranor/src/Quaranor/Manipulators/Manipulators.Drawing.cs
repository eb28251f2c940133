namespace Quaranor.Manipulators
{
	/// <summary>
	/// Drawing of an image into a destination rectangle by each manipulator.
	/// </summary>
	public partial class Alignment
	{
		public Alignment(ImageAlignment alignment)
		{
			m_align = (uint)alignment;
		}

		public Alignment()
		{
		}

		/// <summary>
		/// Draws the source area (or the whole image) unscaled at the corner or centre of dstRect
		/// that the alignment names; what overhangs dstRect is cut off.
		/// </summary>
		internal override unsafe void InvokeImpl(ref Surface surface, ref Rect2D dstRect, ref Image image, Rect2D* srcRect)
		{
			Rect2D src = (srcRect != null) ? *srcRect : image.Dimensions_get();
			int width = System.Math.Min(src.Width_get(), dstRect.Width_get());
			int height = System.Math.Min(src.Height_get(), dstRect.Height_get());
			int left = dstRect.Left_get();
			int top = dstRect.Top_get();
			ImageAlignment align = (ImageAlignment)m_align;
			if (align == ImageAlignment.ClientTopRight || align == ImageAlignment.ClientBottomRight)
			{
				left = dstRect.Right_get() - width + 1;
			}
			if (align == ImageAlignment.ClientBottomLeft || align == ImageAlignment.ClientBottomRight)
			{
				top = dstRect.Bottom_get() - height + 1;
			}
			if (align == ImageAlignment.CenterCenter)
			{
				left += (dstRect.Width_get() - width) / 2;
				top += (dstRect.Height_get() - height) / 2;
			}
			Rect2D dest = new Rect2D(left, top, left + width - 1, top + height - 1);
			surface.DrawImage(image, dest, src.LeftTop_get());
		}
	}

	public partial class Tile
	{
		/// <summary>
		/// Splits dstRect into TimesByX by TimesByY cells and draws the image scaled into each.
		/// </summary>
		internal override unsafe void InvokeImpl(ref Surface surface, ref Rect2D dstRect, ref Image image, Rect2D* srcRect)
		{
			Rect2D src = (srcRect != null) ? *srcRect : image.Dimensions_get();
			int columns = System.Math.Max(1, TimesByX_get());
			int rows = System.Math.Max(1, TimesByY_get());
			int cellWidth = dstRect.Width_get() / columns;
			int cellHeight = dstRect.Height_get() / rows;
			if (cellWidth <= 0 || cellHeight <= 0)
			{
				return;
			}
			for (int row = 0; row < rows; row++)
			{
				for (int column = 0; column < columns; column++)
				{
					int left = dstRect.Left_get() + column * cellWidth;
					int top = dstRect.Top_get() + row * cellHeight;
					Rect2D cell = new Rect2D(left, top, left + cellWidth - 1, top + cellHeight - 1);
					surface.DrawImageWithScaling(image, cell, src);
				}
			}
		}
	}

	public partial class Stretch
	{
		/// <summary>
		/// Draws the image scaled by ByX and ByY from the top left of dstRect; with
		/// SaveAspectRatio the smaller factor is used for both axes.
		/// </summary>
		internal override unsafe void InvokeImpl(ref Surface surface, ref Rect2D dstRect, ref Image image, Rect2D* srcRect)
		{
			Rect2D src = (srcRect != null) ? *srcRect : image.Dimensions_get();
			float byX = m_byX;
			float byY = m_byY;
			if (m_saveRatio)
			{
				byX = byY = System.Math.Min(byX, byY);
			}
			int width = (int)(src.Width_get() * byX);
			int height = (int)(src.Height_get() * byY);
			if (width <= 0 || height <= 0)
			{
				return;
			}
			int left = dstRect.Left_get();
			int top = dstRect.Top_get();
			surface.DrawImageWithScaling(image, new Rect2D(left, top, left + width - 1, top + height - 1), src);
		}
	}
}
