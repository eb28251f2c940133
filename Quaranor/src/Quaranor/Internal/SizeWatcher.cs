/*
 * Caches the 3D extents and screen-space rectangle of one node's geometry, and links nodes into a
 * parent chain. Invalidation walks upward, and the Get methods refill a stale cache lazily from
 * the geometry's Dims_get bounds. SetParent and Merge push a valid child's extents into valid
 * ancestors, shifting them by each child's Offset, so that attaching a child can update its
 * parents without a full recompute.
 */
using Quaranor;

namespace Quaranor.Internal 
{
	internal class SizeWatcher
	{
		public PointInt3D Offset;
		SizeWatcher mParent;

		bool m_valid; // FALSE means that the size of the geometry inside the node must be recomputed.
		bool m_validSSExtents; // FALSE means that the screen space extents of the geometry inside the node must be recomputed.
		Dimensions3D m_Extents;
		Rect2D m_ssExtents;

		/// <summary>
		/// Clears the flag on this node and on every ancestor up to the root, because a parent's
		/// extents include its children's.
		/// </summary>
		public void InvalidateExtents()
		{
			SizeWatcher p = this;
			while (p != null)
			{
				p.m_valid = false;
				p = p.mParent;
			}
		}

		public void InvalidateSSExtents()
		{
			SizeWatcher p = this;
			while (p != null)
			{
				p.m_validSSExtents = false;
				p = p.mParent;
			}
		}

		public void InvalidateAll()
		{
			InvalidateExtents();
			InvalidateSSExtents();
		}
			
		public void Merge(ref Dimensions3D extents)
		{
			var offset = new PointInt3D(0, 0, 0);
			Dimensions3D cur = extents;
			SizeWatcher p = this;
			// if this SizeWatcher is not valid, don't go further
			while (p.m_valid)
			{
				// The first pass uses a zero offset because the extents are already in this node's
				// space. Later passes shift by the child's Offset into the parent's space; for
				// example, Offset (5,0,0) moves the box 5 right before it is maxed in. The walk
				// stops at the first invalid ancestor.
				Dimensions3D e = Utilities.OffsetAddUtilities.OffsetAdd3D(ref cur, ref offset);
				var result = Module1.MaxDimensions3D(ref p.m_Extents, ref e);

				p.m_Extents = result;
				cur = e;
				offset = p.Offset;
				p = p.mParent;
				if (p == null)
					break;
			}
		}

		public void SetParent(SizeWatcher parent)
		{
			SizeWatcher old = mParent;
			// This compares references, so setting the same parent again does nothing.
			if ((System.Object) old != (System.Object) parent)
			{
				if (old != null)
				{
					// Extents are only ever grown by max or union and cannot be shrunk, so losing
					// a child forces the old parent's chain to recompute.
					SizeWatcher p = old;
					// an old parent must be invalidated
					p.InvalidateExtents();
					p.InvalidateSSExtents();
				}
				if (parent != null)
				{
					if (parent.m_valid && m_valid)
					{
						Dimensions3D e = Utilities.OffsetAddUtilities.OffsetAdd3D(ref m_Extents, ref Offset);
						parent.Merge(ref e);
					}
					else
						// a new parent must be marked invalid
						parent.InvalidateExtents();
					
					if (parent.m_validSSExtents && m_validSSExtents)
					{
						SizeWatcher q = parent;
						while (q != null && q.m_validSSExtents)
						{
							q.m_ssExtents = q.m_ssExtents.Union(m_ssExtents);
							q = q.mParent;
						}
					}
					else
						// a new parent must also be marked invalid
						parent.InvalidateSSExtents();
				}
				mParent = parent;
			}
		}
		
		public SizeWatcher GetParent()
		{
			return mParent;
		}
		
		public Dimensions3D GetGeometryExtents(PolylineGeometry collection)
		{
			if (!m_valid)
			{
				System.Drawing.Rectangle dim = collection.Dims_get();
				// Example: a Rectangle at (10,20) sized 30x40 gives origin (10,20,0) and size
				// 30x40x0, while the screen rect below would be (10,20,40,60).
				Dimensions3D result = new Dimensions3D(new PointInt3D(dim.Left, dim.Top, 0), dim.Width, dim.Height, 0);
				m_Extents = result;
				m_valid = true;
			}
			return m_Extents;
		}
		
		public Rect2D GetGeometrySSExtents(PolylineGeometry collection)
		{
			if (!m_validSSExtents)
			{
				System.Drawing.Rectangle dim = collection.Dims_get();
				m_ssExtents = new Rect2D(dim.Left, dim.Top, dim.Right, dim.Bottom);
				m_validSSExtents = true;
			}
			return m_ssExtents;
		}

		public Dimensions3D GetPartExtents(PolylinePart collection)
		{
			if (!m_valid)
			{
				System.Drawing.Rectangle dim = collection.Dims_get();
				Dimensions3D result = new Dimensions3D(new PointInt3D(dim.Left, dim.Top, 0), dim.Width, dim.Height, 0);
				m_Extents = result;
				m_valid = true;
			}
			return m_Extents;
		}
		
		public Rect2D GetPartSSExtents(PolylinePart collection)
		{
			if (!m_validSSExtents)
			{
				System.Drawing.Rectangle dim = collection.Dims_get();
				m_ssExtents = new Rect2D(dim.Left, dim.Top, dim.Right, dim.Bottom);
				m_validSSExtents = true;
			}
			return m_ssExtents;
		}
	}
}
