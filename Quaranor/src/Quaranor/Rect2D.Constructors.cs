namespace Quaranor
{
	/// <summary>
	/// Constructors of the screen-space rectangle, given by its corners.
	/// </summary>
	public partial struct Rect2D
	{
		/// <summary>
		/// Corners are inclusive; corners in the wrong order give an empty rectangle (see Set).
		/// </summary>
		public Rect2D(ScreenPoint leftTop, ScreenPoint rightBottom)
		{
			m_location = default(ScreenPoint);
			m_size = default(ScreenPoint);
			Set(leftTop, rightBottom);
		}

		public Rect2D(int left, int top, int right, int bottom)
			: this(new ScreenPoint(left, top), new ScreenPoint(right, bottom))
		{
		}
	}
}
