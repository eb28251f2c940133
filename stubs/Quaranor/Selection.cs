// Stand-in for the engine's voxel selections (Selection/*.cs wrap native shape iterators): a
// shape walks the integer points it covers, scanning its bounding box in x, then y, then z order.
using System;

namespace Quaranor.Selection
{
	public abstract class SelectionBase
	{
		public abstract void Reset();

		public abstract void Advance();

		public abstract bool PointsToData();

		/// <summary>
		/// Scales the shape about its centre by factor.
		/// </summary>
		public abstract bool Resize(double factor);

		public abstract PointInt3D Position();
	}

	/// <summary>
	/// A shape defined without reference to a voxel space.
	/// </summary>
	public abstract class NoVSpaceSelectionBase : SelectionBase
	{
		private PointInt3D m_Min;
		private PointInt3D m_Max;
		private PointInt3D m_Current;
		private bool m_Valid;

		/// <summary>
		/// Whether the shape covers p.
		/// </summary>
		internal abstract bool Includes(double x, double y, double z);

		/// <summary>
		/// Box the shape lies in: centre(s) widened by the radius.
		/// </summary>
		internal void SetBounds(int radius, PointInt3D a, PointInt3D b)
		{
			m_Min = new PointInt3D(Math.Min(a.X, b.X) - radius, Math.Min(a.Y, b.Y) - radius, Math.Min(a.Z, b.Z) - radius);
			m_Max = new PointInt3D(Math.Max(a.X, b.X) + radius, Math.Max(a.Y, b.Y) + radius, Math.Max(a.Z, b.Z) + radius);
			m_Valid = false;
		}

		public override void Reset()
		{
			m_Current = new PointInt3D(m_Min.X - 1, m_Min.Y, m_Min.Z);
			m_Valid = true;
			Advance();
		}

		public override void Advance()
		{
			while (m_Valid)
			{
				int x = m_Current.X + 1, y = m_Current.Y, z = m_Current.Z;
				if (x > m_Max.X) { x = m_Min.X; y++; }
				if (y > m_Max.Y) { y = m_Min.Y; z++; }
				if (z > m_Max.Z) { m_Valid = false; return; }
				m_Current = new PointInt3D(x, y, z);
				if (Includes(x, y, z))
				{
					return;
				}
			}
		}

		public override bool PointsToData()
		{
			return m_Valid;
		}

		public override PointInt3D Position()
		{
			return m_Current;
		}

		/// <summary>
		/// Distance of p from the segment a-b, and where along it p lies (0 at a, 1 at b).
		/// </summary>
		internal static double SegmentDistance(double x, double y, double z, PointInt3D a, PointInt3D b, out double t)
		{
			double dx = b.X - a.X, dy = b.Y - a.Y, dz = b.Z - a.Z;
			double length2 = dx * dx + dy * dy + dz * dz;
			t = (length2 == 0) ? 0 : ((x - a.X) * dx + (y - a.Y) * dy + (z - a.Z) * dz) / length2;
			double px = a.X + t * dx - x, py = a.Y + t * dy - y, pz = a.Z + t * dz - z;
			return Math.Sqrt(px * px + py * py + pz * pz);
		}

		internal static PointInt3D Scale(PointInt3D p, PointInt3D centre, double factor)
		{
			return new PointInt3D(centre.X + (int)((p.X - centre.X) * factor), centre.Y + (int)((p.Y - centre.Y) * factor), centre.Z + (int)((p.Z - centre.Z) * factor));
		}
	}

	/// <summary>
	/// Shapes given by a radius and an axis from one point to another; a point is covered by what
	/// its distance d from the axis is, at t along it (0 at the bottom, 1 at the top).
	/// </summary>
	public abstract class AxisSelectionBase : NoVSpaceSelectionBase
	{
		protected int m_Radius;
		protected PointInt3D m_Bottom;
		protected PointInt3D m_Top;

		public void Set(int radius, PointInt3D bottom, PointInt3D top)
		{
			m_Radius = radius;
			m_Bottom = bottom;
			m_Top = top;
			SetBounds(radius, bottom, top);
		}

		public override bool Resize(double factor)
		{
			PointInt3D centre = new PointInt3D((m_Bottom.X + m_Top.X) / 2, (m_Bottom.Y + m_Top.Y) / 2, (m_Bottom.Z + m_Top.Z) / 2);
			Set((int)(m_Radius * factor), Scale(m_Bottom, centre, factor), Scale(m_Top, centre, factor));
			return true;
		}

		internal override bool Includes(double x, double y, double z)
		{
			double t;
			double d = SegmentDistance(x, y, z, m_Bottom, m_Top, out t);
			return t >= 0 && t <= 1 && Covers(d, t);
		}

		internal abstract bool Covers(double d, double t);
	}

	/// <summary>
	/// The mantle of a cone from a base circle of the radius to the tip.
	/// </summary>
	public class Cone : AxisSelectionBase
	{
		public Cone() { }

		public Cone(int radius, PointInt3D basePoint, PointInt3D tip) { Set(radius, basePoint, tip); }

		internal override bool Covers(double d, double t) { return Math.Abs(d - m_Radius * (1 - t)) <= 0.5; }
	}

	/// <summary>
	/// The mantle of a cylinder.
	/// </summary>
	public class Cylinder : AxisSelectionBase
	{
		public Cylinder() { }

		public Cylinder(int radius, PointInt3D bottom, PointInt3D top) { Set(radius, bottom, top); }

		internal override bool Covers(double d, double t) { return Math.Abs(d - m_Radius) <= 0.5; }
	}

	/// <summary>
	/// A filled cylinder.
	/// </summary>
	public class SolidCylinder : AxisSelectionBase
	{
		public SolidCylinder() { }

		public SolidCylinder(int radius, PointInt3D bottom, PointInt3D top) { Set(radius, bottom, top); }

		internal override bool Covers(double d, double t) { return d <= m_Radius; }
	}

	/// <summary>
	/// A filled sphere.
	/// </summary>
	public class SolidSphere : NoVSpaceSelectionBase
	{
		private int m_Radius;
		private PointInt3D m_Center;

		public SolidSphere()
		{
		}

		public SolidSphere(int radius, PointInt3D center)
		{
			Set(radius, center);
		}

		public void Set(int radius, PointInt3D center)
		{
			m_Radius = radius;
			m_Center = center;
			SetBounds(radius, center, center);
		}

		public override bool Resize(double factor)
		{
			Set((int)(m_Radius * factor), m_Center);
			return true;
		}

		internal override bool Includes(double x, double y, double z)
		{
			double dx = x - m_Center.X, dy = y - m_Center.Y, dz = z - m_Center.Z;
			return dx * dx + dy * dy + dz * dz <= (double)m_Radius * m_Radius;
		}
	}
}
