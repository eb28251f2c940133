/*
 * Describes an axis-aligned integer box by two inclusive corner points, derives its size along
 * each axis, and computes the overlap of two boxes, whose result callers test with IsValid.
 */
using System;
using System.Linq;

namespace Quaranor
{
	internal struct BoundingBox3
	{
		public IntVector3 MinPoint;
		public IntVector3 MaxPoint;

		/// <summary>
		/// Extents are inclusive, so MinPoint.X 2 and MaxPoint.X 5 give a width of 4, and a box
		/// with equal corners measures 1 on each axis.
		/// </summary>
		public int Width
		{
			get
			{
				return (((MaxPoint.X - MinPoint.X) + 1));
			}
		}

		public int Depth
		{
			get
			{
				return (((MaxPoint.Z - MinPoint.Z) + 1));
			}
		}

		public int Height
		{
			get
			{
				return (((MaxPoint.Y - MinPoint.Y) + 1));
			}
		}

		public bool IsValid
		{
			get
			{
				if (MaxPoint.X >= MinPoint.X && MaxPoint.Y >= MinPoint.Y)
				{
					return (MaxPoint.Z >= MinPoint.Z);
				}
				return false;
			}
		}

		public BoundingBox3 Intersection(ref BoundingBox3 other)
		{
			return Intersect(ref this, ref other);
		}

		/// <summary>
		/// Takes the larger minimum and the smaller maximum on each axis; X ranges 0..4 and 6..9
		/// give 6..4, so a disjoint pair yields a box that fails IsValid.
		/// </summary>
		static BoundingBox3 Intersect(ref BoundingBox3 lhs, ref BoundingBox3 rhs)
		{
			IntVector3 minPoint;
			// z holds the minimum Z here and is reused for the maximum Z below.
			int z = Math.Max(rhs.MinPoint.Z, lhs.MinPoint.Z);
			minPoint.X = Math.Max(rhs.MinPoint.X, lhs.MinPoint.X);
			minPoint.Y = Math.Max(rhs.MinPoint.Y, lhs.MinPoint.Y);
			minPoint.Z = z;
			z = Math.Min(rhs.MaxPoint.Z, lhs.MaxPoint.Z);
			int maxY = Math.Min(rhs.MaxPoint.Y, lhs.MaxPoint.Y);
			int maxX = Math.Min(rhs.MaxPoint.X, lhs.MaxPoint.X);
			IntVector3 maxPoint;
			maxPoint.X = maxX;
			maxPoint.Y = maxY;
			maxPoint.Z = z;
			BoundingBox3 box;
			box.MinPoint = minPoint;
			box.MaxPoint = maxPoint;
			return box;
		}
	}
}
