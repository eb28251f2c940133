/*
 * Holds a mutable three-component integer vector with in-place setting, normalizing and scaling,
 * plus exact equality and a scalar product that returns a new value.
 */
using System;

namespace Quaranor
{
	internal partial struct IntVector3
	{
		public IntVector3(int x, int y, int z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public void Set(int x, int y, int z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		/// <summary>
		/// Divides by the length in double arithmetic, then casts each component back to int,
		/// truncating toward zero; (0, 0, -7) becomes (0, 0, -1), and a zero vector stays
		/// unchanged.
		/// </summary>
		public void Normalize()
		{
			if ((X != 0) || (Y != 0) || (Z != 0))
			{
				var x = X;
				var y = Y;
				var z = Z;
				double inverseLength = 1 / Math.Sqrt((double)(y * y) + (double)(x * x) + (z * z));
				X = (int)(x * inverseLength);
				Y = (int)(y * inverseLength);
				Z = (int)(z * inverseLength);
			}
		}

		public IntVector3 MultiplyByScalar(int d)
		{
			return (this = this * d);
		}

		public static bool operator ==(IntVector3 lhs, IntVector3 rhs)
		{
			if ((lhs.X == rhs.X) && (lhs.Y == rhs.Y))
			{
				return (lhs.Z == rhs.Z);
			}
			return false;
		}

		public static IntVector3 operator *(IntVector3 lhs, int s)
		{
			return new IntVector3 { X = lhs.X * s, Y = lhs.Y * s, Z = lhs.Z * s };
		}

		public int X;
		public int Y;
		public int Z;
	}
}
