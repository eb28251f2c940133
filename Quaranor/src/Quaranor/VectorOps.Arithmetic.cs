using Utilities;

namespace Quaranor
{
	public struct VectorOps
	{
		/// <summary>
		/// The determinant must lie outside ±1e-10 to count as invertible. For example, a uniform
		/// scale of 1e-4 gives det 1e-12 and is reported as not invertible.
		/// </summary>
		public static bool IsInvertible(ref Matrix4x4 matrix)
		{
			double det = VectorOps.Determinant(matrix[0][0], matrix[0][1], matrix[0][2], matrix[0][3], matrix[1][0], matrix[1][1], matrix[1][2], matrix[1][3], matrix[2][0], matrix[2][1], matrix[2][2], matrix[2][3], matrix[3][0], matrix[3][1], matrix[3][2], matrix[3][3]);
			return (det < -.0000000001 || det > .0000000001);
		}

		// Negate operator
		public static Vector4 Negate(ref Vector4 v1)
		{
			return new Vector4((-v1.X), (-v1.Y), (-v1.Z), (-v1.W));
		}

		// Addition operator
		public static Vector4 Addition(ref Vector4 v1, ref Vector4 v2)
		{
			return new Vector4((v1.X + v2.X), (v1.Y + v2.Y), (v1.Z + v2.Z), (v1.W + v2.W));
		}

		// Substraction operator
		public static Vector4 Substraction(ref Vector4 v1, ref Vector4 v2)
		{
			return new Vector4((v1.X - v2.X), (v1.Y - v2.Y), (v1.Z - v2.Z), (v1.W - v2.W));
		}
		// dot product operator
		public static double Multiply(ref Vector4 v1,ref Vector4 v2)
		{
		  return (v1.Y * v2.Y + v1.X * v2.X + v1.Z * v2.Z + v1.W * v2.W);
		}
		// Multiply operator. Point3D, Matrix4x4
		public static Point3D Multiply(ref Matrix4x4 m1,ref Point3D p1)
		{
			Point3D ret;
			Point3D point = p1;
			Vector4 homogeneous = new Vector4(point.X_get(), point.Y_get(), point.Z_get(), 1.0);
			homogeneous = VectorOps.Multiply(ref m1, ref homogeneous);
			ret = new Point3D(homogeneous.X, homogeneous.Y, homogeneous.Z);
			return ret;
		}
		// Multiply operator. Matrix4x4, Matrix4x4
		public static Matrix4x4 Multiply(ref Matrix4x4 m1,ref Matrix4x4 m2)
		{
			Matrix4x4 ret;
			Vector4 rowW = new Vector4(VectorOps.RowCol(ref m1, ref m2, (ulong)3, (ulong)0), VectorOps.RowCol(ref m1, ref m2, (ulong)3, (ulong)1), VectorOps.RowCol(ref m1, ref m2, (ulong)3, (ulong)2), VectorOps.RowCol(ref m1, ref m2, (ulong)3, (ulong)3));
			Vector4 rowZ = new Vector4(VectorOps.RowCol(ref m1, ref m2, (ulong)2, (ulong)0), VectorOps.RowCol(ref m1, ref m2, (ulong)2, (ulong)1), VectorOps.RowCol(ref m1, ref m2, (ulong)2, (ulong)2), VectorOps.RowCol(ref m1, ref m2, (ulong)2, (ulong)3));
			Vector4 rowY = new Vector4(VectorOps.RowCol(ref m1, ref m2, (ulong)1, (ulong)0), VectorOps.RowCol(ref m1, ref m2, (ulong)1, (ulong)1), VectorOps.RowCol(ref m1, ref m2, (ulong)1, (ulong)2), VectorOps.RowCol(ref m1, ref m2, (ulong)1, (ulong)3));
			Vector4 rowX = new Vector4(VectorOps.RowCol(ref m1, ref m2, (ulong)0, (ulong)0), VectorOps.RowCol(ref m1, ref m2, (ulong)0, (ulong)1), VectorOps.RowCol(ref m1, ref m2, (ulong)0, (ulong)2), VectorOps.RowCol(ref m1, ref m2, (ulong)0, (ulong)3));
			// Each element (i, j) is row i of m1 dotted with column j of m2, so the result is m1 *
			// m2.
			ret = new Matrix4x4(rowX, rowY, rowZ, rowW);
			return ret;
		}
		// Multiply operator. Matrix4x4, Vector4
		public static Vector4 Multiply(ref Matrix4x4 m1,ref Vector4 v1)
		{
			return new Vector4(VectorOps.RowCol(ref m1, ref v1, (ulong)0), VectorOps.RowCol(ref m1, ref v1, (ulong)1), VectorOps.RowCol(ref m1, ref v1, (ulong)2), VectorOps.RowCol(ref m1, ref v1, (ulong)3));
		}
		// Multiply operator. Vector4 * double
		public static Vector4 Multiply(ref Vector4 v1,double d)
		{
			return new Vector4((v1.X * d), (v1.Y * d), (v1.Z * d), (v1.W * d));
		}
		//left side scale m is the Mod Matrix, not inverted
		public static Matrix4x4 MultScaleMatrixRight(ref Matrix4x4 m,double scaleX,double scaleY,double scaleZ)
		{
			Matrix4x4 ret;
			Matrix4x4 matrix4x4 = m;
			Vector4 row4 = new Vector4(matrix4x4[(ulong)3][(ulong)0] * scaleX, matrix4x4[(ulong)3][(ulong)1] * scaleY, matrix4x4[(ulong)3][(ulong)2] * scaleZ, matrix4x4[(ulong)3][(ulong)3]);
			matrix4x4 = m;
			Vector4 row3 = new Vector4(matrix4x4[(ulong)2][(ulong)0] * scaleX, matrix4x4[(ulong)2][(ulong)1] * scaleY, matrix4x4[(ulong)2][(ulong)2] * scaleZ, matrix4x4[(ulong)2][(ulong)3]);
			matrix4x4 = m;
			Vector4 row2 = new Vector4(matrix4x4[(ulong)1][(ulong)0] * scaleX, matrix4x4[(ulong)1][(ulong)1] * scaleY, matrix4x4[(ulong)1][(ulong)2] * scaleZ, matrix4x4[(ulong)1][(ulong)3]);
			matrix4x4 = m;
			Vector4 row1 = new Vector4(matrix4x4[(ulong)0][(ulong)0] * scaleX, matrix4x4[(ulong)0][(ulong)1] * scaleY, matrix4x4[(ulong)0][(ulong)2] * scaleZ, matrix4x4[(ulong)0][(ulong)3]);
			ret = new Matrix4x4(row1, row2, row3, row4);
			return ret;
		}
		//Rotation matrix is r, the transformation matrix is m
		public static Matrix4x4 MultRotationMatrixLeft(ref Matrix4x4 m,ref Matrix4x4 r)
		{
			Matrix4x4 ret;
			Vector4 row1 = new Vector4(r[0][0] * m[0][0] + r[0][1] * m[1][0] + r[0][2] * m[2][0], r[0][0] * m[0][1] + r[0][1] * m[1][1] + r[0][2] * m[2][1], r[0][0] * m[0][2] + r[0][1] * m[1][2] + r[0][2] * m[2][2], r[0][0] * m[0][3] + r[0][1] * m[1][3] + r[0][2] * m[2][3]);
			Vector4 row2 = new Vector4(r[1][0] * m[0][0] + r[1][1] * m[1][0] + r[1][2] * m[2][0], r[1][0] * m[0][1] + r[1][1] * m[1][1] + r[1][2] * m[2][1], r[1][0] * m[0][2] + r[1][1] * m[1][2] + r[1][2] * m[2][2], r[1][0] * m[0][3] + r[1][1] * m[1][3] + r[1][2] * m[2][3]);
			Vector4 row3 = new Vector4(r[2][0] * m[0][0] + r[2][1] * m[1][0] + r[2][2] * m[2][0], r[2][0] * m[0][1] + r[2][1] * m[1][1] + r[2][2] * m[2][1], r[2][0] * m[0][2] + r[2][1] * m[1][2] + r[2][2] * m[2][2], r[2][0] * m[0][3] + r[2][1] * m[1][3] + r[2][2] * m[2][3]);
			// the last component of the last row is the sum of the last row of m
			Vector4 row4 = new Vector4(r[3][0] * m[0][0] + r[3][1] * m[1][0] + r[3][2] * m[2][0], r[3][0] * m[0][1] + r[3][1] * m[1][1] + r[3][2] * m[2][1], r[3][0] * m[0][2] + r[3][1] * m[1][2] + r[3][2] * m[2][2], m[3][0] + m[3][1] + m[3][2] + m[3][3]);
			ret = new Matrix4x4(row1, row2, row3, row4);
			return ret;
		}

		
		//return the min between v1 and v2 for each component
		public static Vector4 VectorMin(ref Vector4 v1,ref Vector4 v2)
		{
			if(v2.W < v1.W) { return new Vector4(v2.X < v1.X ? v2.X : v1.X, v2.Y < v1.Y ? v2.Y : v1.Y, v2.Z < v1.Z ? v2.Z : v1.Z, v2.W); } else { return new Vector4(v2.X < v1.X ? v2.X : v1.X, v2.Y < v1.Y ? v2.Y : v1.Y, v2.Z < v1.Z ? v2.Z : v1.Z, v1.W); }
		}
		
		//return the max between v1 and v2 for each component
		public static Vector4 VectorMax(ref Vector4 v1,ref Vector4 v2)
		{
			if(v1.W < v2.W) { return new Vector4((v1.X < v2.X ? v2.X : v1.X), (v1.Y < v2.Y ? v2.Y : v1.Y), (v1.Z < v2.Z ? v2.Z : v1.Z), v2.W); } else { return new Vector4((v1.X < v2.X ? v2.X : v1.X), (v1.Y < v2.Y ? v2.Y : v1.Y), (v1.Z < v2.Z ? v2.Z : v1.Z), v1.W); }
		}
		
		//a vector product is the component-wise product of the vectors
		public static Vector4 VectorProduct(ref Vector4 v1,ref Vector4 v2)
		{
			return (new Vector4(v1.X * v2.X, v1.Y * v2.Y, v1.Z * v2.Z, v1.W * v2.W));
		}

		
		// Calculate the i element of m1 * v1 where i is [0-3] for the row.
		public static double RowCol(ref Matrix4x4 m1,ref Vector4 v1,ulong i)
		{
			return (m1[i][(ulong)0] * v1[(ulong)0]) + (m1[i][(ulong)1] * v1[(ulong)1]) + (m1[i][(ulong)2] * v1[(ulong)2]) + (m1[i][(ulong)3] * v1[(ulong)3]);
		}
		
		
		// Calculate the i * j element of m1 * m2 where i is [0-3] for the row and j is [0-3] for the column.
		public static double RowCol(ref Matrix4x4 m1,ref Matrix4x4 m2,ulong i,ulong j)
		{
			return (m1[i][(ulong)0] * m2[(ulong)0][j]) + (m1[i][(ulong)1] * m2[(ulong)1][j]) + (m1[i][(ulong)2] * m2[(ulong)2][j]) + (m1[i][(ulong)3] * m2[(ulong)3][j]);
		}
		
		/// <summary>
		/// A d of 0 yields infinite or NaN components under IEEE double rules rather than throwing.
		/// </summary>
		public static Vector4 Division(ref Vector4 v1,double d)
		{
		  return VectorOps.Multiply(ref v1, ((double)1/d));
		}
		/// <summary>
		/// v1 is copied before it is overwritten so that v2 can still receive its old value.
		/// </summary>
		public static unsafe void Swap(ref Vector4 v1,ref Vector4 v2)
		{
			unsafe
			{
				Vector4 v = v1;
				v1.Assignment(v2);
				v2.Assignment(v);
			}
		}

		// Cofactor expansion
		// [i00 i01 i02]
		// [i10 i11 i12]-> return the determinant
		// [i20 i21 i22]
		public static double Determinant(double i00,double i01,double i02,double i10,double i11,double i12,double i20,double i21,double i22)
		{
			return i00 * (i11 * i22 - i12 * i21) - i01 * (i10 * i22 - i12 * i20) + i02 * (i10 * i21 - i11 * i20);
		}

		// Cofactor expansion
		// [i00 i01 i02 i03]
		// [i10 i11 i12 i13]
		// [i20 i21 i22 i23]-> return the determinant
		// [i30 i31 i32 i33]	
		public static double Determinant(double i00,double i01,double i02,double i03,double i10,double i11,double i12,double i13,double i20,double i21,double i22,double i23,double i30,double i31,double i32,double i33)
		{
			// v1..v6 are the 2x2 minors of the bottom two rows. Each is shared by two of the four
			// 3x3 cofactors, so it is computed once. For the identity, v1 = 1, the rest are 0, and
			// det = 1.
			double v1 = i22 * i33 - i23 * i32;
			double v2 = i21 * i33 - i23 * i31;
			double v3 = i21 * i32 - i22 * i31;
			double v4 = i20 * i33 - i23 * i30;
			double v5 = i20 * i32 - i22 * i30;
			double v6 = i20 * i31 - i21 * i30;
			return i00 * (v1 * i11 - v2 * i12 + v3 * i13) - i01 * (v1 * i10 - v4 * i12 + v5 * i13) + i02 * (v2 * i10 - v4 * i11 + v6 * i13) - i03 * (v3 * i10 - v5 * i11 + v6 * i12);
		}

		// det[i00 i01]
		//    [i10 i11]
		public static double Determinant(double i00,double i01,double i10,double i11)
		{
			return (i00 * i11 - i01 * i10);
		}
	}
}
