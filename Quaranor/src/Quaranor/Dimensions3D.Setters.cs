namespace Quaranor
{
	public partial struct Dimensions3D
	{
		/// <summary>
		/// Extents reach from the node's origin to the far corner of a box placed at origin with
		/// the given size, so a box of width 4 at x 2 gives a width of 6.
		/// </summary>
		public Dimensions3D(PointInt3D origin, int width, int height, int depth)
		{
			m_width = origin.X + width;
			m_height = origin.Y + height;
			m_depth = origin.Z + depth;
		}

		public void Set(int width, int height, int depth)
		{
			m_width = width;
			m_height = height;
			m_depth = depth;
		}

		public void Width_set(int value) => m_width = value;

		public void Height_set(int value) => m_height = value;

		public void Depth_set(int value) => m_depth = value;
	}
}
