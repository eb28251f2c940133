/*
 * Picks what lies under a screen point. Starting from the client's sorted viewports, it finds each
 * viewport that contains the point, recurses into nested viewports, and casts a ray from the
 * active camera through the pixel into that viewport's scene. A FindHitVpcVisitor receives this
 * object, and a voxel hit counts only while a cube is set and the voxel index differs from
 * UInt64.MaxValue. The accessors report zeros unless a voxel was hit.
 */
using System;

namespace Quaranor
{
	public partial class PickedObject
	{  
		private VPixelCube m_hitVPC;
		private Polyline m_hitPolyline;
		private PointInt3D m_pos;
		private Point3D m_InvCamScale;
		private short m_partId;
		private ulong m_voxelIndex;
		private int mFilter;

		public PickedObject(Client client, int x, int y)
		{
			m_hitVPC = null;
			m_partId = 0;
			// UInt64.MaxValue marks no voxel, and PointsToAVoxel checks against it.
			m_voxelIndex = UInt64.MaxValue;
			mFilter = 57;

			m_hitVPC = null;
			m_hitPolyline = null;
			FindHitForViewports(client.Sort(), x, y);
		}

		/* default constructor */
		public PickedObject()
		{
			m_hitVPC = null;
			m_partId = 0;
			m_voxelIndex = UInt64.MaxValue;
			mFilter = 57;
		}

		public void Set(Client client, int x, int y)
		{
			m_hitVPC = null;
			m_hitPolyline = null;
			FindHitForViewports(client.Sort(), x, y);
		}

		public int Filter
		{
			set => this.Filter_set(value);
			get => Filter_get();
		}

		public bool PointsToAVoxel()
		{
			return (m_hitVPC == null || m_voxelIndex == UInt64.MaxValue) ? false : true;
		}

		public bool PointsToAPolyline()
		{
			return (m_hitVPC == null || m_hitPolyline == null) ? false : true;
		}

		public PointInt3D Position
		{
			get => Position_get();
		}

		public Color ColorValue
		{
			get => ColorValue_get();
		}

		public Point3D NormalValue
		{
			get => NormalValue_get();
		}

		public short LayerValue
		{
			get => LayerValue_get();
		}

		public VPixelCube VPC
		{
			get => VPC_get();
		}

		public Polyline Polyline
		{
			get => Polyline_get();
		}

		internal PointInt3D Position_get()
		{
			return PointsToAVoxel() ? m_pos : new PointInt3D(0, 0, 0);
		}

		internal short LayerValue_get()
		{
			return PointsToAVoxel() ? m_partId : (short)0;
		}

		internal VPixelCube VPC_get()
		{
			return m_hitVPC;
		}

		internal Polyline Polyline_get()
		{
			return m_hitPolyline;
		}

		internal void Filter_set(int v)
		{
			// Only a changed value clears the hit cube and polyline, so setting the same filter
			// again keeps the current pick.
			if (mFilter != v)
			{
				// reset results 
				m_hitVPC = null;
				m_hitPolyline = null;
				mFilter = v;
			}
		}

		internal int Filter_get()
		{
			return mFilter;
		}

		enum FindHitFlags { POH_NOTHING = 0, POH_VIEWPORT_CONNECTED = 1, POH_OBJECT_SELECTED = 2 };

		FindHitFlags FindHitForViewports(System.Collections.IList viewport, int x, int y)
		{
			var result = 0;
			var it = new IteratorAdapter(viewport);
			if (it.MoveNext())
			{
				Viewport vp;
				do
				{
					vp = (Viewport)it.Current;
					var size = vp.Size_get();
					// bottom-up convert x,y to local coordinates
					var vp_x = x - size.Left_get();
					var vp_y = y - size.Top_get();

					var h = size.Height_get();
					var w = size.Width_get();
					// Reads bit 6 of the filter, inverted: with the default 57 that bit is clear,
					// so this yields 1 and the polyline test is on.
					var doPolylineHitTest = ~(this.mFilter >> 6) & 1;

					if (vp_x >= 0 && vp_x < w && vp_y >= 0 && vp_y < h)
					{
						result |= (int)FindHitForViewports(vp.Sort(), vp_x, vp_y);
						// With the polyline test on, a connected nested viewport ends the search
						// at once, so this viewport's own scene is not ray-tested; otherwise the
						// search falls through to this viewport's scene.
						if (doPolylineHitTest != 0 && (result & (int)FindHitFlags.POH_VIEWPORT_CONNECTED) != 0)
							return (FindHitFlags)result;

						result |= (int)FindHitFlags.POH_VIEWPORT_CONNECTED;
						// if the viewport is connected, search objects
						if (FindHitForViewport(vp, vp_x, vp_y))
							return (FindHitFlags)(result | (int)FindHitFlags.POH_OBJECT_SELECTED);
					}
				} while (it.MoveNext());
			}
			return (FindHitFlags)result;
		}

		bool FindHitForViewport(Viewport viewport, int x, int y)
		{
			var size = viewport.Size_get();
			var camera = viewport.ActiveCamera_get();
			Point3D direction;

			Point3D invCamScale = camera.Scale_get();
			this.m_InvCamScale = invCamScale;
			m_InvCamScale.Set(1.0 / m_InvCamScale.X_get(), 1.0 / m_InvCamScale.Y_get(), 1.0 / m_InvCamScale.Z_get());
			var loc = new Point3D();
			// Centers the pixel on the viewport middle and flips y so that it grows upward,
			// placing the point on the projection plane; for example, pixel (0,0) in a 200x100
			// viewport becomes (-100, 50, plane).
			var p = new Point3D((double)x - (double)(size.Width_get()) * 0.5, (double)(size.Height_get()) * 0.5 - (double)(y), (double)(camera.ProjectionPlane_get()));

			var mat = camera.TransformationMatrix_get();
			Point3D view = mat.Multiply(p);
			switch (camera.CameraType_get())
			{
			case CameraProjectionType.ORTHOGRAPHIC:
				loc = view;
				direction = camera.Direction_get();
				break;
			case CameraProjectionType.PERSPECTIVE:
				{
					var camloc = camera.Location_get();
					loc = camloc;
					direction = view - camloc;
					direction.Normalize();
				}
				break;
			// Unknown projection types get a zero direction and a default location.
			default:
				direction = new Point3D(0.0, 0.0, 0.0);
				break;
			}

			TransformableVisitor hitvisitor = new FindHitVpcVisitor(this, loc, direction);
			viewport.RenderScene_get().accept(hitvisitor);
			return PointsToAVoxel();
		}
	}
}
