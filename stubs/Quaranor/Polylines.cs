// Stand-in for the engine's polyline geometry (GeometryPart, PolylineGeometry, PolylinePart,
// Polyline), which the native core holds: lists of parts, polylines and points kept as callers
// put them in. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace Quaranor
{
	/// <summary>
	/// A part of a voxel space's geometry, placed at Offset.
	/// </summary>
	public abstract class GeometryPart
	{
		public PointInt3D Offset { get; set; }

		public Color PartColor { get; set; }

		public short Id { get; set; }

		/// <summary>
		/// Extents of the part from its origin.
		/// </summary>
		public Dimensions3D Size
		{
			get
			{
				System.Drawing.Rectangle dims = Dims_get();
				return new Dimensions3D(new PointInt3D(dims.Left, dims.Top, 0), dims.Width, dims.Height, 0);
			}
		}

		internal abstract System.Drawing.Rectangle Dims_get();

		/// <summary>
		/// Smallest rectangle holding the x/y of all points.
		/// </summary>
		internal static System.Drawing.Rectangle Bounds(IEnumerable<Point3D> points)
		{
			bool any = false;
			double minX = 0, minY = 0, maxX = 0, maxY = 0;
			foreach (Point3D p in points)
			{
				if (!any || p.X < minX) minX = p.X;
				if (!any || p.Y < minY) minY = p.Y;
				if (!any || p.X > maxX) maxX = p.X;
				if (!any || p.Y > maxY) maxY = p.Y;
				any = true;
			}
			return any ? System.Drawing.Rectangle.FromLTRB((int)Math.Floor(minX), (int)Math.Floor(minY), (int)Math.Ceiling(maxX), (int)Math.Ceiling(maxY)) : System.Drawing.Rectangle.Empty;
		}
	}

	/// <summary>
	/// A line through a list of points.
	/// </summary>
	public class Polyline
	{
		private readonly List<Point3D> m_Points = new List<Point3D>();

		public Polyline()
		{
			LineColor = new Color(0, 0, 0);
			Width = 1;
		}

		public Color LineColor { get; set; }

		public byte Width { get; set; }

		public int PointCount
		{
			get { return m_Points.Count; }
		}

		internal IEnumerable<Point3D> Points
		{
			get { return m_Points; }
		}

		public void Append(Point3D point)
		{
			m_Points.Add(point);
		}

		public void Insert(Point3D point, int position)
		{
			m_Points.Insert(position, point);
		}

		public void Erase(int position)
		{
			m_Points.RemoveAt(position);
		}

		public void Clear()
		{
			m_Points.Clear();
		}

		public Point3D CopyPoint(int position)
		{
			return m_Points[position];
		}
	}

	/// <summary>
	/// A part made of polylines.
	/// </summary>
	public class PolylinePart : GeometryPart
	{
		private readonly List<Polyline> m_Polylines = new List<Polyline>();

		public int PolylineCount
		{
			get { return m_Polylines.Count; }
		}

		public void Append(Polyline polyline)
		{
			m_Polylines.Add(polyline);
		}

		public void Insert(Polyline polyline, int position)
		{
			m_Polylines.Insert(position, polyline);
		}

		public void Erase(int position)
		{
			m_Polylines.RemoveAt(position);
		}

		public void Clear()
		{
			m_Polylines.Clear();
		}

		public Polyline GetPolyline(int position)
		{
			return m_Polylines[position];
		}

		internal override System.Drawing.Rectangle Dims_get()
		{
			List<Point3D> points = new List<Point3D>();
			foreach (Polyline line in m_Polylines)
			{
				points.AddRange(line.Points);
			}
			return Bounds(points);
		}
	}

	/// <summary>
	/// The polyline parts of a voxel space.
	/// </summary>
	public class PolylineGeometry
	{
		private readonly List<PolylinePart> m_Parts = new List<PolylinePart>();

		public int PartCount
		{
			get { return m_Parts.Count; }
		}

		public void Append(PolylinePart part)
		{
			m_Parts.Add(part);
		}

		public void Erase(int position)
		{
			m_Parts.RemoveAt(position);
		}

		public void Clear()
		{
			m_Parts.Clear();
		}

		public PolylinePart GetPart(int position)
		{
			return m_Parts[position];
		}

		/// <summary>
		/// Position of the first part with that id after last (from the start when last is null);
		/// -1 when there is none.
		/// </summary>
		public int FindPart(short id, GeometryPart last)
		{
			int start = (last == null) ? 0 : m_Parts.IndexOf(last as PolylinePart) + 1;
			for (int i = start; i < m_Parts.Count; i++)
			{
				if (m_Parts[i].Id == id)
				{
					return i;
				}
			}
			return -1;
		}

		internal System.Drawing.Rectangle Dims_get()
		{
			System.Drawing.Rectangle dims = System.Drawing.Rectangle.Empty;
			foreach (PolylinePart part in m_Parts)
			{
				System.Drawing.Rectangle partDims = part.Dims_get();
				dims = dims.IsEmpty ? partDims : System.Drawing.Rectangle.Union(dims, partDims);
			}
			return dims;
		}
	}
}
