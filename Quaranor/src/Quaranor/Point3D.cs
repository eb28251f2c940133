/*
 * Exposes a public double point wrapping an internal DoubleVector3, whose components are read and
 * written both through the properties and through X_get, X_set and their Y and Z counterparts, all
 * sharing the same storage. Arithmetic comes in two forms: the +, - and * operators build a new
 * point and leave their operands untouched, while Add, Subtract, MultiplyByScalar and Negate
 * change this instance and return the result. Equality compares all three components exactly.
 */
using System;

namespace Quaranor
{
	public struct Point3D
	{
		public Point3D(double x, double y, double z)
		{
			m_point.X = x;
			m_point.Y = y;
			m_point.Z = z;
		}

		public void Set(double x, double y, double z)
		{
			m_point.X = x;
			m_point.Y = y;
			m_point.Z = z;
		}

		public double X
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

		public double Y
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

		public double Z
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
		/// Changes this point in place; the unary minus operator below is the form that leaves its
		/// operand unchanged.
		/// </summary>
		public Point3D Negate()
		{
			m_point = -m_point;
			return this;
		}

		public static Point3D operator -(Point3D lhs, Point3D rhs)
		{
			Point3D point3d;
			point3d.m_point.X = lhs.m_point.X - rhs.m_point.X;
			point3d.m_point.Y = lhs.m_point.Y - rhs.m_point.Y;
			point3d.m_point.Z = lhs.m_point.Z - rhs.m_point.Z;
			return point3d;
		}

		public static Point3D operator -(Point3D p)
		{
			Point3D point3d = p;
			point3d.m_point = -point3d.m_point;
			return point3d;
		}

		/// <summary>
		/// Takes the other point by reference, so the struct is not copied for the call; the
		/// comparison is exact.
		/// </summary>
		public bool Equals(ref Point3D other)
		{
			return (m_point == other.m_point);
		}

		/// <summary>
		/// Returns a separate Point3D holding the updated value, so later changes to the returned
		/// point do not affect this instance.
		/// </summary>
		public Point3D Add(Point3D other)
		{
			m_point += other.m_point;
			return new Point3D { m_point = m_point };
		}

		public static Point3D operator +(Point3D lhs, Point3D rhs)
		{
			Point3D point3d;
			point3d.m_point.X = lhs.m_point.X + rhs.m_point.X;
			point3d.m_point.Y = lhs.m_point.Y + rhs.m_point.Y;
			point3d.m_point.Z = lhs.m_point.Z + rhs.m_point.Z;
			return point3d;
		}

		public Point3D Subtract(Point3D other)
		{
			m_point -= other.m_point;
			return new Point3D { m_point = m_point };
		}

		public Point3D MultiplyByScalar(double d)
		{
			m_point = m_point * d;
			return this;
		}

		public static bool operator ==(Point3D lhs, Point3D rhs)
		{
			return (lhs.m_point == rhs.m_point);
		}

		public static bool operator !=(Point3D lhs, Point3D rhs)
		{
			return !(lhs.m_point == rhs.m_point);
		}

		/// <summary>
		/// Forwards to the point-times-scalar operator, so 2 * p and p * 2 give the same result.
		/// </summary>
		public static Point3D operator *(double s, Point3D rhs)
		{
			return (rhs * s);
		}

		public static Point3D operator *(Point3D lhs, double s)
		{
			Point3D point3d;
			point3d.m_point.X = lhs.m_point.X * s;
			point3d.m_point.Y = lhs.m_point.Y * s;
			point3d.m_point.Z = lhs.m_point.Z * s;
			return point3d;
		}

		internal double X_get()
		{
			return m_point.X;
		}

		internal void X_set(double value)
		{
			m_point.X = value;
		}

		internal double Y_get()
		{
			return m_point.Y;
		}

		internal void Y_set(double value)
		{
			m_point.Y = value;
		}

		internal double Z_get()
		{
			return m_point.Z;
		}

		internal void Z_set(double value)
		{
			m_point.Z = value;
		}

		private DoubleVector3 m_point;
	}
}
