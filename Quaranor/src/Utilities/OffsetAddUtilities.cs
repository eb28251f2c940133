using Quaranor;

namespace Utilities
{
	/// <summary>
	/// Moves extents by an offset.
	/// </summary>
	public struct OffsetAddUtilities
	{
		/// <summary>
		/// Extents measured from a node's origin, seen from a parent the node sits at offset in.
		/// </summary>
		public static Dimensions3D OffsetAdd3D(ref Dimensions3D extents, ref PointInt3D offset)
		{
			return new Dimensions3D(offset, extents.Width_get(), extents.Height_get(), extents.Depth_get());
		}
	}
}
