using System;
using System.Diagnostics.CodeAnalysis;

namespace Quaranor
{
	/// <summary>
	/// Tag that selects the identity constructor of Matrix4x4.
	/// </summary>
	public enum Identity
	{
		identity = 0
	}

	/// <summary>
	/// Marks the engine's serializable objects (transformables, their traits and matrices).
	/// </summary>
	public interface ISerializable
	{
	}

	public partial struct Vector4
	{
		/// <summary>
		/// Component by index: 0 X, 1 Y, 2 Z, anything else W (as Get).
		/// </summary>
		public double this[ulong i]
		{
			get { return Get((int)i); }
		}

		/// <summary>
		/// The component itself, so it can be assigned in place.
		/// </summary>
		[UnscopedRef]
		public ref double op_Subscript(ulong i)
		{
			if (i == 0) return ref X;
			if (i == 1) return ref Y;
			if (i == 2) return ref Z;
			return ref W;
		}

		public void Assignment(Vector4 other)
		{
			this = other;
		}

		/// <summary>
		/// Scales to length 1 over all four components; a zero vector is left unchanged.
		/// </summary>
		public void Normalize()
		{
			double length = Length();
			if (length != 0)
			{
				X /= length;
				Y /= length;
				Z /= length;
				W /= length;
			}
		}

		public void SubtractAssignment(Vector4 other)
		{
			X -= other.X;
			Y -= other.Y;
			Z -= other.Z;
			W -= other.W;
		}

		public unsafe Vector4* MultiplyAssignment(double d)
		{
			X *= d;
			Y *= d;
			Z *= d;
			W *= d;
			fixed (Vector4* self = &this)
			{
				return self;
			}
		}

		/// <summary>
		/// Replaces this vector with m * this.
		/// </summary>
		public unsafe Vector4* MultiplyAssignment(Matrix4x4 m)
		{
			Vector4 v = this;
			this = VectorOps.Multiply(ref m, ref v);
			fixed (Vector4* self = &this)
			{
				return self;
			}
		}
	}

	public partial struct Matrix4x4
	{
		public Matrix4x4(Identity identity)
		{
			VX = new Vector4(1.0, 0.0, 0.0, 0.0);
			VY = new Vector4(0.0, 1.0, 0.0, 0.0);
			VZ = new Vector4(0.0, 0.0, 1.0, 0.0);
			VW = new Vector4(0.0, 0.0, 0.0, 1.0);
		}

		/// <summary>
		/// Row by index: 0 VX, 1 VY, 2 VZ, anything else VW.
		/// </summary>
		public Vector4 this[ulong i]
		{
			get
			{
				if (i == 0) return VX;
				if (i == 1) return VY;
				if (i == 2) return VZ;
				return VW;
			}
		}

		/// <summary>
		/// The row itself, so it can be changed in place.
		/// </summary>
		[UnscopedRef]
		public ref Vector4 op_Subscript(ulong i)
		{
			if (i == 0) return ref VX;
			if (i == 1) return ref VY;
			if (i == 2) return ref VZ;
			return ref VW;
		}

		public void Assignment(Matrix4x4 other)
		{
			this = other;
		}

		/// <summary>
		/// The length of each of the first three columns, which is the scaling the matrix applies
		/// along each axis.
		/// </summary>
		public Point3D Scale_get()
		{
			double x = Math.Sqrt(VX.X * VX.X + VY.X * VY.X + VZ.X * VZ.X);
			double y = Math.Sqrt(VX.Y * VX.Y + VY.Y * VY.Y + VZ.Y * VZ.Y);
			double z = Math.Sqrt(VX.Z * VX.Z + VY.Z * VY.Z + VZ.Z * VZ.Z);
			return new Point3D(x, y, z);
		}
	}
}

namespace System.Diagnostics.CodeAnalysis
{
	/// <summary>
	/// Lets a struct member hand out a reference to one of its own fields (known to the compiler
	/// by name; the framework this builds against does not declare it).
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
	internal sealed class UnscopedRefAttribute : Attribute
	{
	}
}
