namespace Quaranor
{
	/// <summary>
	/// The operators DoubleVector3, IntVector3 and GridPoint are used with besides those declared
	/// beside their fields: negation, in-place sum and difference, and the != that pairs with ==.
	/// </summary>
	internal partial struct DoubleVector3
	{
		public static bool operator !=(DoubleVector3 lhs, DoubleVector3 rhs)
		{
			return !(lhs == rhs);
		}

		public static DoubleVector3 operator -(DoubleVector3 v)
		{
			return new DoubleVector3(-v.X, -v.Y, -v.Z);
		}

		public static DoubleVector3 operator +(DoubleVector3 lhs, DoubleVector3 rhs)
		{
			return new DoubleVector3(lhs.X + rhs.X, lhs.Y + rhs.Y, lhs.Z + rhs.Z);
		}

		public static DoubleVector3 operator -(DoubleVector3 lhs, DoubleVector3 rhs)
		{
			return new DoubleVector3(lhs.X - rhs.X, lhs.Y - rhs.Y, lhs.Z - rhs.Z);
		}

		public override bool Equals(object obj)
		{
			return obj is DoubleVector3 && this == (DoubleVector3)obj;
		}

		public override int GetHashCode()
		{
			return X.GetHashCode() ^ (Y.GetHashCode() << 1) ^ (Z.GetHashCode() << 2);
		}
	}

	internal partial struct IntVector3
	{
		public static bool operator !=(IntVector3 lhs, IntVector3 rhs)
		{
			return !(lhs == rhs);
		}

		public static IntVector3 operator -(IntVector3 v)
		{
			return new IntVector3 { X = -v.X, Y = -v.Y, Z = -v.Z };
		}

		public static IntVector3 operator +(IntVector3 lhs, IntVector3 rhs)
		{
			return new IntVector3 { X = lhs.X + rhs.X, Y = lhs.Y + rhs.Y, Z = lhs.Z + rhs.Z };
		}

		public static IntVector3 operator -(IntVector3 lhs, IntVector3 rhs)
		{
			return new IntVector3 { X = lhs.X - rhs.X, Y = lhs.Y - rhs.Y, Z = lhs.Z - rhs.Z };
		}

		/// <summary>
		/// Returns the negated vector and leaves this one unchanged.
		/// </summary>
		public IntVector3 Negate()
		{
			return -this;
		}

		public override bool Equals(object obj)
		{
			return obj is IntVector3 && this == (IntVector3)obj;
		}

		public override int GetHashCode()
		{
			return X ^ (Y << 10) ^ (Z << 20);
		}
	}

	internal partial struct GridPoint
	{
		/// <summary>
		/// Negates both coordinates in place.
		/// </summary>
		public void Negate()
		{
			X = -X;
			Y = -Y;
		}

		public void op_AdditionAssignment(ref GridPoint other)
		{
			X += other.X;
			Y += other.Y;
		}

		public void op_SubtractionAssignment(ref GridPoint other)
		{
			X -= other.X;
			Y -= other.Y;
		}
	}
}
