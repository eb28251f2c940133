/*
 * Holds a mutable three-component double vector with in-place setting, normalizing and scaling,
 * plus exact equality and a scalar product that returns a new value.
 */
using System;

namespace Quaranor
{
	internal partial struct DoubleVector3
	{
		public DoubleVector3(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public void Set(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		/// <summary>
		/// A zero vector is left unchanged instead of dividing by a zero length.
		/// </summary>
		public void Normalize()
		{
			if ((X != 0) || (Y != 0) || (Z != 0))
			{
				var x = X;
				var y = Y;
				var z = Z;
				// Example: (3, 0, 4) has length 5, so inverseLength is 0.2 and the result is (0.6, 0,
				// 0.8).
				double inverseLength = 1 / Math.Sqrt((y * y) + (x * x) + (z * z));
				X = x * inverseLength;
				Y = y * inverseLength;
				Z = z * inverseLength;
			}
		}

		/// <summary>
		/// Scales this vector in place and also returns the new value.
		/// </summary>
		public DoubleVector3 MultiplyByScalar(double d)
		{
			return (this = this * d);
		}

		/// <summary>
		/// Compares exactly with no tolerance, so values that differ only by rounding are unequal.
		/// </summary>
		public static bool operator ==(DoubleVector3 lhs, DoubleVector3 rhs)
		{
			if ((lhs.X == rhs.X) && (lhs.Y == rhs.Y))
			{
				return (lhs.Z == rhs.Z);
			}
			return false;
		}

		public static DoubleVector3 operator *(DoubleVector3 lhs, double s)
		{
			return new DoubleVector3 { X = lhs.X * s, Y = lhs.Y * s, Z = lhs.Z * s };
		}

		public double X;
		public double Y;
		public double Z;
	}
}
