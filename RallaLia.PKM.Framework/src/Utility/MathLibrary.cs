using System;

using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.PKM.Framework.Utility
{
	/// <summary>
	/// Frequently-used math library functions.
	/// </summary>
	public class MathLibrary
	{
		/// <summary>
		/// Represents epsilon for translations.  This is bigger than rotations because rotations are more sensitive
		/// in general and smaller errors are acceptable.
		/// 
		/// The units are in millimeters.  A translation that differs by less than 0.5 millimeters is not visibly 
		/// different so there is no need to have more precision.
		/// </summary>
		private static readonly double translationEpsilon = 0.5;

		/// <summary>
		/// Represents epsilon for rotations.  Rotations are multiplied a lot and errors accumulate quickly so
		/// they need to be far more precise than translations.
		/// 
		/// The units are in axial degrees.  A rotation of 1.0E-05 away from being the same is not likely to
		/// be visibly noticeable.
		/// </summary>
		private static readonly double rotationEpsilon = 1E-05;

		/// <summary>
		/// Determines whether or not two matrices are similar (within an acceptable error threshold).
		/// </summary>
		/// <param name="m1">The matrix to compare from.</param>
		/// <param name="m2">The matrix to compare to.</param>
		/// <returns>A value indicating whether or not the matrices are similar.</returns>
		public static bool IsMatrixSimilar(IMatrix4x4 m1, IMatrix4x4 m2)
		{
			// Check each cell in the matrix for some variations
			for (int row = 0; row < 4; row++)
			{
				// Start at column 3 since the most epsilon checking is done in the translation portion
				for (int col = 3; col > -1; col--)
				{
					// Column 3 of rows 0 to 2 holds the translation and uses the looser millimetre
					// tolerance; every other cell, including the bottom row, uses the rotation
					// tolerance.
					double epsilon = (col == 3 && row != 3) ? translationEpsilon : rotationEpsilon;
					if (Math.Abs(m1.Get(row, col) - m2.Get(row, col)) > epsilon)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Calculates the relative transform (transformation from parent space to child space) 
		/// using the given parent world transform and the child world transform.
		/// </summary>
		/// <param name="parentWorld">
		/// The parent world transform.  
		/// The matrix has to be invertible, or an assertion may be thrown.
		/// </param>
		/// <param name="childWorld">
		/// The child world transform.  
		/// This matrix has to be invertible, or an assertion may be thrown.
		/// </param>
		/// <returns>
		/// The child relative transform.
		/// </returns>
		public static IMatrix4x4 CalculateRelativeTransform(IMatrix4x4 parentWorld, IMatrix4x4 childWorld)
		{
			if (parentWorld != null)
			{
				// The parent transformation can be null.  This is the case when the 
				// parent is the World Space.
				Invariant.Check(parentWorld.IsInvertible(), "parent transform not invertible");
			}

			// A null parent means world space; the child must never be null.
			Invariant.Check(childWorld.IsInvertible(), "children transform not invertible");

			// Create a relativeTransform that is of the child 3d object.  This is the transformation
			// from parent to child.
			IMatrix4x4 relativeTransform = childWorld.Clone();

			// Subtract away the parent.
			if (parentWorld != null)
			{
				// The relative transform is the child world followed by the parent inverse, so
				// CalculateWorldTransform applying the parent again recovers the child world.
				relativeTransform.AddTransform(parentWorld.Inverse());
			}

			// check if the relative matrix is invertible
			Invariant.Check(relativeTransform.IsInvertible(), "matrix is not invertible");

			// return the relative transform
			return relativeTransform;
		}

		/// <summary>
		/// Calculates the world transform (transformation from child space to world space) 
		/// using the given parent world transform and the child relative transform.
		/// </summary>
		/// <param name="parentWorld">
		/// The parent world transform.  
		/// The matrix has to be invertible, or an assertion may be thrown.
		/// </param>
		/// <param name="relativeTransform">
		/// The child relative transform.  
		/// This matrix has to be invertible, or an assertion may be thrown.
		/// </param>
		/// <returns>
		/// The child world transform.
		/// </returns>
		public static IMatrix4x4 CalculateWorldTransform(IMatrix4x4 parentWorld, IMatrix4x4 relativeTransform)
		{
			// Add the child transform
			IMatrix4x4 childWorld = relativeTransform.Clone();

			// Add the parent transform
			if (parentWorld != null)
			{
				// A null parent leaves the clone of the relative transform as the world transform,
				// matching the null case in CalculateRelativeTransform.
				childWorld.AddTransform(parentWorld);
			}

			return childWorld;
		}

		/// <summary>
		/// Computes the cross product of two vectors.
		/// </summary>
		/// <param name="vector1">The first vector.</param>
		/// <param name="vector2">The second vector.</param>
		/// <returns>The crossproduct of the given vectors.</returns>
		public static IPoint3D Cross(IPoint3D vector1, IPoint3D vector2)
		{
			Precondition.ArgumentNotNull(vector1, "vector1");
			Precondition.ArgumentNotNull(vector2, "vector2");

			// Right-handed cross product; e.g. (1,0,0) x (0,1,0) gives (0,0,1).
			return N3DFactory.PrimitivesFactory.CreatePoint3D(vector1.Y * vector2.Z - vector1.Z * vector2.Y,
				vector1.Z * vector2.X - vector1.X * vector2.Z,
				vector1.X * vector2.Y - vector1.Y * vector2.X);
		}

		/// <summary>
		/// Calculates the magnitude of the vector.
		/// </summary>
		/// <param name="vector">The vector to find the magnitude of.</param>
		/// <returns>The magnitude of the vector.</returns>
		public static double Magnitude(IPoint3D vector)
		{
			Precondition.ArgumentNotNull(vector, "vector");

			return Math.Sqrt(vector.X * vector.X + vector.Y * vector.Y + vector.Z * vector.Z);
		}

		/// <summary>
		/// Performs the dot product on two vectors.
		/// </summary>
		/// <param name="vector1">The first vector.</param>
		/// <param name="vector2">The second vector.</param>
		/// <returns>The dot product of the given vectors.</returns>
		public static double Dot(IPoint3D vector1, IPoint3D vector2)
		{
			Precondition.ArgumentNotNull(vector1, "vector1");
			Precondition.ArgumentNotNull(vector2, "vector2");

			return vector1.X * vector2.X + vector1.Y * vector2.Y + vector1.Z * vector2.Z;
		}

		/// <summary>
		/// Projects a vector onto a plane defined by its normal.
		/// </summary>
		/// <param name="normalizedOriginalVector">The vector to project.</param>
		/// <param name="normalizedPlaneNormal">The vector that is the normal of the plane.</param>
		/// <returns>A new projected vector.</returns>
		public static IPoint3D ProjectVectorOntoPlane(IPoint3D normalizedOriginalVector, IPoint3D normalizedPlaneNormal)
		{
			Precondition.ArgumentNotNull(normalizedOriginalVector, "normalizedOriginalVector");
			Precondition.ArgumentNotNull(normalizedPlaneNormal, "normalizedPlaneNormal");

			// Do the dot product between the original vector and the plane normal
			double dotAmount = Dot(normalizedOriginalVector, normalizedPlaneNormal);

			// Create the newVector
			IPoint3D newVector = N3DFactory.PrimitivesFactory.CreatePoint3D(normalizedOriginalVector.X - dotAmount * normalizedPlaneNormal.X,
				normalizedOriginalVector.Y - dotAmount * normalizedPlaneNormal.Y,
				normalizedOriginalVector.Z - dotAmount * normalizedPlaneNormal.Z);

			// Normalize this new vector
			newVector.Normalize();

			// When the input is parallel to the normal the remainder is a zero vector, and what
			// Normalize does with it depends on the point implementation.
			return newVector;
		}

		/// <summary>
		/// Projects vectorA onto vectorB
		/// </summary>
		/// <param name="vectorA">The A vector.</param>
		/// <param name="vectorB">The B vector.</param>
		/// <returns>The scalar value representing how much vectorA moved on vectorB.</returns>
		public static double ProjectVectorAToVectorB(IPoint3D vectorA, IPoint3D vectorB)
		{
			Precondition.ArgumentNotNull(vectorA, "vectorA");
			Precondition.ArgumentNotNull(vectorB, "vectorB");

			double magnitude = Magnitude(vectorB);
			double projectionMagnitude = Dot(vectorA, vectorB);

			// A zero-length vectorB divides by zero and gives infinity or NaN.
			return projectionMagnitude / magnitude;
		}

		/// <summary>
		/// Calculates the angle between two vectors and adds that axangle amount to an existing Matrix4x4.  The resulting
		/// matrix can then be queried for the rotation values or to transform other objects.
		/// </summary>
		/// <param name="fromVector">From vector.</param>
		/// <param name="toVector">To vector.</param>
		/// <param name="primitivesFactory">A 3D Primitives factory.</param>
		/// <param name="newTransform">The new transform.</param>
		public static void Rotate(IPoint3D fromVector, IPoint3D toVector, I3DPrimitivesFactory primitivesFactory, IMatrix4x4 newTransform)
		{
			Precondition.ArgumentNotNull(fromVector, "fromVector");
			Precondition.ArgumentNotNull(toVector, "toVector");
			Precondition.ArgumentNotNull(primitivesFactory, "primitivesFactory");
			Precondition.ArgumentNotNull(newTransform, "newTransform");

			// Check that the fromvector's is greater than zero magnitude
			Precondition.Argument(MathLibrary.Magnitude(fromVector) > 0, "Zero length from vector detected.");

			// Check that the toVector's is greater than zero magnitude
			Precondition.Argument(MathLibrary.Magnitude(toVector) > 0, "Zero length to vector detected.");

			// Create a new normalized to and from direction vectors
			IPoint3D fromDir = primitivesFactory.CreatePoint3D(fromVector.X, fromVector.Y, fromVector.Z);
			IPoint3D toDir = primitivesFactory.CreatePoint3D(toVector.X, toVector.Y, toVector.Z);

			// Normalize the directions
			fromDir.Normalize();
			toDir.Normalize();

			// Check to see if the vectors are the same, if so then no need to rotate, it is already aligned
			if (fromDir.Equals(toDir))
			{
				// The exact equality test means nearly aligned vectors still go through Acos,
				// which can give a tiny angle.
				return;
			}

			double angle;

			// If the vectors are opposite need to rotate by 180 degrees
			if (AreOpposite(fromDir, toDir))
			{
				// Try rotating around the X axis
				toDir.Set(1, 0, 0);

				// Check to see if it worked (X axis one must have been parallel)
				if (fromDir.Equals(toDir) || AreOpposite(fromDir, toDir))
				{
					// Default to rotating around the Y axis
					toDir.Set(0, 1, 0);
				}

				// Rotate 180 degrees
				angle = 180;
			}
			else
			{
				// Calculate angle between fromDir and toDir
				double dotProd = MathLibrary.Dot(fromDir, toDir);
				// Dot of unit vectors can drift slightly past 1 through rounding, so it is clamped
				// to the valid Acos range.
				double acos = Math.Acos(Math.Max(-1.0, Math.Min(1.0, dotProd)));

				// Convert to 180 degree base
				angle = acos / Math.PI * 180.0;
			}

			// Calculate the cross product to get the crossVector between the two
			IPoint3D crossVector = MathLibrary.Cross(fromDir, toDir);

			// Add the rotation that is needed between the two direction vectors
			newTransform.AddRotation(crossVector, angle);
		}

		/// <summary>
		/// Determines whether two vectors point in opposite directions.
		/// </summary>
		/// <param name="vector1">The first vector.</param>
		/// <param name="vector2">The second vector.</param>
		/// <returns>
		/// <see langword="true"/> if the two vectors are opposite; otherwise, 
		/// <see langword="false"/>.
		/// </returns>
		/// <remarks>
		/// <para>
		/// The two vectors are deemed opposite, if the individual components are each equal
		/// in absolute value, but opposite in sign.
		/// </para>
		/// <para>
		/// Two vectors are deemed opposite if the absolute value of each of their components are equal,
		/// up to an <see cref="OppositeVectorEpsilon">arbitrarily small value</see>.
		/// </para>
		/// </remarks>
		private static bool AreOpposite(IPoint3D vector1, IPoint3D vector2)
		{
			// For unit vectors, opposite means every component sum is near zero, e.g. (0,1,0) and
			// (0,-1,0) sum to (0,0,0).
			double sumX = vector1.X + vector2.X;
			double sumY = vector1.Y + vector2.Y;
			double sumZ = vector1.Z + vector2.Z;

			return Math.Abs(sumX) < OppositeVectorEpsilon
				&& Math.Abs(sumY) < OppositeVectorEpsilon
				&& Math.Abs(sumZ) < OppositeVectorEpsilon;
		}

		/// <summary>
		/// The value used to determine whether two vectors are opposite.
		/// </summary>
		/// <remarks>
		/// This value used to determine whether two vectors are opposite is a compromise between
		/// not being too close to zero, and not too close to the limits of a float's precision. 
		/// <list type="bullet">
		/// <item>
		/// The closer the threshold is to zero, the greater the risk that actually opposite vectors 
		/// will be incorrectly determined as not opposite. That is,  as the threshold gets closer to 0, 
		/// false negatives become more likely.
		/// </item>
		/// <item>
		/// The closer the threshold is to the limits of a float's precision, the [absolute] greater the 
		/// risk that two vectors that are not actually opposite will be deemed opposite. That is,  as 
		/// the threshold gets closer to the limits of a float's precision, false positives become more 
		/// likely.
		/// </item>
		/// </list>
		/// <para>
		/// The value defining what is &quot;the limits of a float's precision&quot; is based upon
		/// the limits of floating point precision in the default .NET calculator.
		/// </para>
		/// <para>
		/// The rotation epsilon is used, which lies well above the rounding error left by
		/// normalizing vectors of different lengths, so opposite vectors are still detected.
		/// </para>
		/// </remarks>
		private static readonly double OppositeVectorEpsilon = rotationEpsilon;
	}
}
