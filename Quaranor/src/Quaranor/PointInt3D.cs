/*
 * Exposes a public integer point wrapping an internal IntVector3, with properties and X_get, X_set
 * and their Y and Z counterparts all reading and writing the same storage. The +, - and unary
 * minus operators return new points without touching their operands, while Add, Subtract and
 * MultiplyByScalar change this instance and return the result. Equality compares components
 * exactly, and Normalize carries IntVector3's truncation of each component toward zero.
 */
using System;

namespace Quaranor
{
	public struct PointInt3D
	{
		/// <summary>
		/// Copies an existing IntVector3 in as the stored value.
		/// </summary>
		internal PointInt3D(IntVector3 point)
		{
			m_point = point;
		}

		public PointInt3D(int x, int y, int z)
		{
			m_point.X = x;
			m_point.Y = y;
			m_point.Z = z;
		}

		public void Set(int x, int y, int z)
		{
			m_point.X = x;
			m_point.Y = y;
			m_point.Z = z;
		}

		public int X
		{
			get
			{
				return m_point.X;
			}
			set
			{
				m_point.X = value;
			}
		}

		public int Y
		{
			get
			{
				return m_point.Y;
			}
			set
			{
				m_point.Y = value;
			}
		}

		public int Z
		{
			get
			{
				return m_point.Z;
			}
			set
			{
				m_point.Z = value;
			}
		}

		public void Normalize()
		{
			m_point.Normalize();
		}

		/// <summary>
		/// Wraps the result of m_point.Negate() in a new PointInt3D instead of assigning it to
		/// m_point here.
		/// </summary>
		public PointInt3D Negate()
		{
			PointInt3D point3DInt;
			var pointInt3D = m_point.Negate();
			point3DInt.m_point = pointInt3D;
			return point3DInt;
		}

		/// <summary>
		/// Scales in place, so (1, -2, 3) with d = 4 becomes (4, -8, 12), and the updated point is
		/// also returned.
		/// </summary>
		public PointInt3D MultiplyByScalar(int d)
		{
			m_point = m_point * d;
			return this;
		}

		public static PointInt3D operator -(PointInt3D lhs, PointInt3D rhs)
		{
			PointInt3D vectorInt3D;
			vectorInt3D.m_point.X = lhs.m_point.X - rhs.m_point.X;
			vectorInt3D.m_point.Y = lhs.m_point.Y - rhs.m_point.Y;
			vectorInt3D.m_point.Z = lhs.m_point.Z - rhs.m_point.Z;
			return vectorInt3D;
		}

		public static PointInt3D operator -(PointInt3D p)
		{
			PointInt3D point3DInt = p;
			point3DInt.m_point = -point3DInt.m_point;
			return point3DInt;
		}

		/// <summary>
		/// Takes other by value, unlike Point3D.Equals, which takes a ref parameter.
		/// </summary>
		public bool Equals(PointInt3D other)
		{
			return (m_point == other.m_point);
		}

		public PointInt3D Add(PointInt3D other)
		{
			m_point += other.m_point;
			return new PointInt3D { m_point = m_point };
		}

		public static PointInt3D operator +(PointInt3D lhs, PointInt3D rhs)
		{
			PointInt3D vectorInt3D;
			vectorInt3D.m_point.X = lhs.m_point.X + rhs.m_point.X;
			vectorInt3D.m_point.Y = lhs.m_point.Y + rhs.m_point.Y;
			vectorInt3D.m_point.Z = lhs.m_point.Z + rhs.m_point.Z;
			return vectorInt3D;
		}

		public PointInt3D Subtract(PointInt3D other)
		{
			m_point -= other.m_point;
			return new PointInt3D { m_point = m_point };
		}

		public static bool operator ==(PointInt3D lhs, PointInt3D rhs)
		{
			return (lhs.m_point == rhs.m_point);
		}

		public static bool operator !=(PointInt3D lhs, PointInt3D rhs)
		{
			return !(lhs.m_point == rhs.m_point);
		}

		internal int X_get()
		{
			return m_point.X;
		}

		internal void X_set(int value)
		{
			m_point.X = value;
		}

		internal int Y_get()
		{
			return m_point.Y;
		}

		internal void Y_set(int value)
		{
			m_point.Y = value;
		}

		internal int Z_get()
		{
			return m_point.Z;
		}

		internal void Z_set(int value)
		{
			m_point.Z = value;
		}

		private IntVector3 m_point;
	}
}
