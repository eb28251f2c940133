/*
 * Provides 4-component double vectors and 4x4 matrices made of four row vectors, used to build,
 * combine, invert and apply 3D affine transforms. Factory methods build rotation, translation and
 * scaling matrices. The Add* methods build one of these and fold it into the current matrix in
 * place through VectorOps helpers. Inverse and Transpose return new matrices and leave this one
 * unchanged. Point and vector products are delegated to VectorOps.Multiply.
 */
using System;
using System.Runtime.Serialization;

namespace Quaranor;

public partial struct Vector4
{
    public double X;
    public double Y;
    public double Z;
    public double W;

    public Vector4(double d)
    {
        X = d;
        Y = d;
        Z = d;
        W = d;
    }

    public Vector4(double x, double y, double z, double w)
    {
        X = x;
        Y = y;
        Z = z;
        W = w;
    }

    /// <summary>
    /// Components are compared with exact ==, so values that differ only by rounding are unequal,
    /// and a NaN component makes a vector unequal to itself.
    /// </summary>
    public bool Equals(Vector4 other)
    {
        return X == other.X && Y == other.Y && Z == other.Z && W == other.W;
    }

    /// <summary>
    /// The work is done on a copy, so the caller's vector is not changed. MultiplyAssignment
    /// changes the copy in place and returns a pointer to it, which is dereferenced before the copy
    /// goes out of scope.
    /// </summary>
    public unsafe Vector4 Multiply(Matrix4x4 m)
    {
        Vector4 copy = this;
        return *copy.MultiplyAssignment(m);
    }

    /// <summary>
    /// Divides by multiplying with the reciprocal: d = 4 scales every component by 0.25. With d =
    /// 0, 1.0 / 0.0 is +Infinity.
    /// </summary>
    public unsafe Vector4* DivisionAssignment(double d)
    {
        return MultiplyAssignment(1.0 / d);
    }

    public double Length()
    {
        return Math.Sqrt(Length2());
    }

    /// <summary>
    /// Squared length over all four components, W included. For example, (1, 2, 2, 0) gives 9, and
    /// Length gives 3.
    /// </summary>
    public double Length2()
    {
        double x = X;
        double y = Y;
        double z = Z;
        double w = W;
        return x * x + y * y + z * z + w * w;
    }

    /// <summary>
    /// Any index other than 0, 1 or 2 returns W, so Get(3), Get(7) and Get(-1) all return W.
    /// </summary>
    public double Get(int col)
    {
        if (col == 0) return X;
        if (col == 1) return Y;
        if (col == 2) return Z;
        return W;
    }

    public void Set(double x, double y, double z, double w)
    {
        X = x;
        Y = y;
        Z = z;
        W = w;
    }
}

public partial struct Matrix4x4 : ISerializable
{
    /// <summary>
    /// Rows 0 to 3 in order. Index 3 of rows 0 to 2 holds the translation written by Translation3D
    /// and read by Translation_get.
    /// </summary>
    public Vector4 VX;
    public Vector4 VY;
    public Vector4 VZ;
    public Vector4 VW;

    public Matrix4x4(Vector4 v1, Vector4 v2, Vector4 v3, Vector4 v4)
    {
        VX = v1;
        VY = v2;
        VZ = v3;
        VW = v4;
    }

    /// <summary>
    /// Builds the axis–angle rotation cos·I + sin·[axis]× + (1−cos)·axis·axisᵀ from an angle in
    /// degrees. For axis (0,0,1) and 90°, sin = 1 and t = 1, so vX ≈ (0,−1,0) and vY ≈ (1,0,0). The
    /// entries are not exact zeros because Math.Cos(π/2) is not exactly 0.
    /// </summary>
    public static unsafe Matrix4x4 Rotation3D(double x, double y, double z, double angle)
    {
        Vector4 axis = new Vector4(x, y, z, 0);
        axis.Normalize();
        double radians = angle * Math.PI / 180.0;
        double cos = Math.Cos(radians);
        double sin = Math.Sin(radians);
        double t = 1.0 - cos;
        double ax = axis.op_Subscript(0ul);
        double ay = axis.op_Subscript(1ul);
        double az = axis.op_Subscript(2ul);
        Vector4 vW = new Vector4(0.0, 0.0, 0.0, 1.0);
        Vector4 vZ = new Vector4(t * ax * az - sin * ay, ax * sin + az * (ay * t), t * az * az + cos, 0.0);
        Vector4 vY = new Vector4(sin * az + t * ax * ay, ay * (ay * t) + cos, t * ay * az - sin * ax, 0.0);
        Vector4 vX = new Vector4(t * ax * ax + cos, ay * (ax * t) - az * sin, sin * ay + t * ax * az, 0.0);
        return new Matrix4x4(vX, vY, vZ, vW);
    }

    /// <summary>
    /// Puts x, y, z in the last slot of the first three rows, with a (0,0,0,1) bottom row.
    /// </summary>
    public static Matrix4x4 Translation3D(double x, double y, double z)
    {
        Vector4 rowW = new Vector4(0.0, 0.0, 0.0, 1.0);
        Vector4 rowZ = new Vector4(0.0, 0.0, 1.0, z);
        Vector4 rowY = new Vector4(0.0, 1.0, 0.0, y);
        Vector4 rowX = new Vector4(1.0, 0.0, 0.0, x);
        return new Matrix4x4(rowX, rowY, rowZ, rowW);
    }

    /// <summary>
    /// Diagonal matrix (x, y, z, 1), so each axis is scaled on its own.
    /// </summary>
    public static Matrix4x4 Scaling3D(double x, double y, double z)
    {
        Vector4 rowW = new Vector4(0.0, 0.0, 0.0, 1.0);
        Vector4 rowZ = new Vector4(0.0, 0.0, z, 0.0);
        Vector4 rowY = new Vector4(0.0, y, 0.0, 0.0);
        Vector4 rowX = new Vector4(x, 0.0, 0.0, 0.0);
        return new Matrix4x4(rowX, rowY, rowZ, rowW);
    }

    /// <summary>
    /// Gauss–Jordan elimination with partial pivoting. Every row operation on source is repeated on
    /// result, which starts from Identity.identity. For diag(2,2,2,1), no rows are swapped, and
    /// each of the first three rows of result is divided by 2, giving 0.5.
    /// </summary>
    public unsafe Matrix4x4 Inverse()
    {
        Matrix4x4 source = this;
        Matrix4x4 result = new Matrix4x4(Identity.identity);
        int col = 0;
        ulong colIndex = 0ul;
        do
        {
            // Picks the row at or below col with the largest absolute entry in column col. The
            // comparison is strict, so on a tie the earliest row is kept.
            int pivot = col;
            int row = col + 1;
            if (col + 1 <= 3)
            {
                ulong rowIndex = colIndex + 1ul;
                do
                {
                    double candidate = Math.Abs(source.op_Subscript(rowIndex).op_Subscript(colIndex));
                    if (candidate > Math.Abs(source.op_Subscript((ulong)pivot).op_Subscript(colIndex)))
                    {
                        pivot = row;
                    }
                    row++;
                    rowIndex++;
                } while (row <= 3);
            }
            ulong pivotIndex = (ulong)pivot;
            // Rows are swapped in both matrices so that result tracks every row operation made on
            // source.
            VectorOps.Swap(ref source.op_Subscript(pivotIndex), ref source.op_Subscript(colIndex));
            VectorOps.Swap(ref result.op_Subscript(pivotIndex), ref result.op_Subscript(colIndex));
            // result must be divided first. Its divisor is read from source before the source row
            // is normalized, and afterwards that entry is 1. If the pivot is 0, the divisor 1.0 /
            // 0.0 is infinite.
            result.op_Subscript(colIndex).DivisionAssignment(source.op_Subscript(colIndex).op_Subscript(colIndex));
            source.op_Subscript(colIndex).DivisionAssignment(source.op_Subscript(colIndex).op_Subscript(colIndex));
            int other = 0;
            ulong otherIndex = 0ul;
            // Clears column col in every other row by subtracting a multiple of the pivot row. The
            // factor is read from source before source is updated, so result and source use the
            // same factor.
            do
            {
                if (other != col)
                {
                    double d = source.op_Subscript(otherIndex).op_Subscript(colIndex);
                    Vector4 value = VectorOps.Multiply(ref result.op_Subscript(colIndex), d);
                    result.op_Subscript(otherIndex).SubtractAssignment(value);
                    double d2 = source.op_Subscript(otherIndex).op_Subscript(colIndex);
                    Vector4 value2 = VectorOps.Multiply(ref source.op_Subscript(colIndex), d2);
                    source.op_Subscript(otherIndex).SubtractAssignment(value2);
                }
                other++;
                otherIndex++;
            } while (other <= 3);
            col++;
            colIndex++;
        } while (col <= 3);
        return result;
    }

    /// <summary>
    /// Row i of the returned matrix is built from entry i of each row of this one, which swaps rows
    /// with columns.
    /// </summary>
    public Matrix4x4 Transpose()
    {
        double w = VW.op_Subscript(3ul);
        double z = VZ.op_Subscript(3ul);
        double y = VY.op_Subscript(3ul);
        double x = VX.op_Subscript(3ul);
        Vector4 vW = new Vector4(x, y, z, w);
        double w2 = VW.op_Subscript(2ul);
        double z2 = VZ.op_Subscript(2ul);
        double y2 = VY.op_Subscript(2ul);
        double x2 = VX.op_Subscript(2ul);
        Vector4 vZ = new Vector4(x2, y2, z2, w2);
        double w3 = VW.op_Subscript(1ul);
        double z3 = VZ.op_Subscript(1ul);
        double y3 = VY.op_Subscript(1ul);
        double x3 = VX.op_Subscript(1ul);
        Vector4 vY = new Vector4(x3, y3, z3, w3);
        double w4 = VW.op_Subscript(0ul);
        double z4 = VZ.op_Subscript(0ul);
        double y4 = VY.op_Subscript(0ul);
        double x4 = VX.op_Subscript(0ul);
        Vector4 vX = new Vector4(x4, y4, z4, w4);
        return new Matrix4x4(vX, vY, vZ, vW);
    }

    public Point3D Transform(Point3D p)
    {
        return VectorOps.Multiply(ref this, ref p);
    }

    /// <summary>
    /// The new transform is passed as the first operand and the current matrix as the second. The
    /// product replaces this matrix.
    /// </summary>
    public unsafe void AddTransform(Matrix4x4 other)
    {
        var result = VectorOps.Multiply(ref other, ref this);
        Assignment(result);
    }

    /// <summary>
    /// The angle is in degrees, as Rotation3D converts it.
    /// </summary>
    public void AddRotation(Point3D axis, double angleDeg)
    {
        double x = axis.X_get();
        double y = axis.Y_get();
        double z = axis.Z_get();
        Matrix4x4 left = Rotation3D(x, y, z, angleDeg);
        this = VectorOps.MultRotationMatrixLeft(ref this, ref left);
    }

    /// <summary>
    /// w is the angle in degrees, not a fourth axis component.
    /// </summary>
    public void AddRotation(double x, double y, double z, double w)
    {
        Matrix4x4 left = Rotation3D(x, y, z, w);
        this = VectorOps.MultRotationMatrixLeft(ref this, ref left);
    }

    public void AddScaling(Point3D factor)
    {
        double x = factor.X_get();
        double y = factor.Y_get();
        double z = factor.Z_get();
        this = VectorOps.MultScaleMatrixRight(ref this, x, y, z);
    }

    public void AddScaling(double x, double y, double z)
    {
        this = VectorOps.MultScaleMatrixRight(ref this, x, y, z);
    }

    public unsafe void AddScalingLeft(Point3D factor)
    {
        double x = factor.X_get();
        double y = factor.Y_get();
        double z = factor.Z_get();
        Matrix4x4 left = Scaling3D(x, y, z);
        var result = VectorOps.Multiply(ref left, ref this);
        Assignment(result);
    }

    public unsafe void AddScalingLeft(double x, double y, double z)
    {
        Matrix4x4 left = Scaling3D(x, y, z);
        var result = VectorOps.Multiply(ref left, ref this);
        Assignment(result);
    }

    /// <summary>
    /// Like AddTransform, the translation matrix is the first operand.
    /// </summary>
    public unsafe void AddTranslation(double x, double y, double z)
    {
        Matrix4x4 left = Translation3D(x, y, z);
        var result = VectorOps.Multiply(ref left, ref this);
        Assignment(result);
    }

    public unsafe void AddTranslation(Point3D delta)
    {
        double x = delta.X_get();
        double y = delta.Y_get();
        double z = delta.Z_get();
        Matrix4x4 left = Translation3D(x, y, z);
        var result = VectorOps.Multiply(ref left, ref this);
        Assignment(result);
    }

    public Vector4 Multiply(Vector4 v)
    {
        return VectorOps.Multiply(ref this, ref v);
    }

    public Point3D Multiply(Point3D p)
    {
        return VectorOps.Multiply(ref this, ref p);
    }

    /// <summary>
    /// p is a by-value parameter, so neither this method nor Multiply(Point3D) can change the
    /// caller's point. Both give the same result.
    /// </summary>
    public Point3D MultiplyPoint(Point3D p)
    {
        Point3D point = p;
        return VectorOps.Multiply(ref this, ref point);
    }

    public Point3D Translation => Translation_get();

    /// <summary>
    /// Reads index 3 of rows 0 to 2, the slots Translation3D fills. For example, Translation3D(1,
    /// 2, 3) yields (1, 2, 3).
    /// </summary>
    public Point3D Translation_get()
    {
        double z = op_Subscript(2ul).op_Subscript(3ul);
        double y = op_Subscript(1ul).op_Subscript(3ul);
        double x = op_Subscript(0ul).op_Subscript(3ul);
        return new Point3D(x, y, z);
    }

    /// <summary>
    /// Compares row by row with the exact component test in Vector4.Equals.
    /// </summary>
    public bool Equals(Matrix4x4 other)
    {
        return VX.Equals(other.VX) && VY.Equals(other.VY) && VZ.Equals(other.VZ) && VW.Equals(other.VW);
    }

    /// <summary>
    /// The int overloads cast to ulong and then follow the same path as the ulong overloads.
    /// </summary>
    public double Get(int i, int j)
    {
        return op_Subscript((ulong)i).op_Subscript((ulong)j);
    }

    public double Get(ulong i, ulong j)
    {
        return op_Subscript(i).op_Subscript(j);
    }

    public void Set(int i, int j, double v)
    {
        op_Subscript((ulong)i).op_Subscript((ulong)j) = v;
    }

    public void Set(ulong i, ulong j, double v)
    {
        op_Subscript(i).op_Subscript(j) = v;
    }
}
