using System;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Framework.Utility
{

    /// <summary>
    /// Utility class that calculates a <see cref="IMatrix4x4"/> based on certain criteria
    /// </summary>
    public sealed class PartLocationCalculator
    {
        /// <summary>
        /// Prevent instantiating instances of this class since it is only usable through its static methods.
        /// </summary>
        private PartLocationCalculator() { }

        #region Const
        /// <summary>
        /// The constant VPC mid-point scale factor minimum
        /// </summary>
        private const double VPC_MIN_POINT_SCALE_FACTOR = 0.5;
        #endregion

        #region Routines
        /// <summary>
        /// Determines the home location for a part.
        /// </summary>
        /// <param name="offset">An offset to augment the location.</param>
        /// <param name="partVPC">VPC of the part.</param>
        /// <returns>The <see cref="IMatrix4x4"/> for the home offset from origin for a given <see cref="IPart"/> using the <paramref name="offset"/>. T</returns>
        public static IMatrix4x4 CalculateHomeLocation(IPoint3D offset, IVPixelCube partVPC)
        {
			// A NaN offset would poison every later translation in the matrix, so it is rejected
			// up front.
			Precondition.Check(offset != null, "PartLocationCalculator.CalculateHomeLocation: offset cannot be null.");
            Precondition.Check(!double.IsNaN(offset.X), "PartLocationCalculator.CalculateHomeLocation: invalid offset X value.");
            Precondition.Check(!double.IsNaN(offset.Y), "PartLocationCalculator.CalculateHomeLocation: invalid offset Y value.");
            Precondition.Check(!double.IsNaN(offset.Z), "PartLocationCalculator.CalculateHomeLocation: invalid offset Z value.");

            IMatrix4x4 homeLocation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            homeLocation.AddTranslation(offset);
            // The part is shifted back by half its bounding maximum, e.g. a max point of
            // (100,40,20) moves it by (-50,-20,-10), so its middle lands at the offset when the
            // minimum is the origin.
            homeLocation.AddTranslation(N3DFactory.PrimitivesFactory.CreatePoint3D(partVPC.Size.MaxPoint.X * -VPC_MIN_POINT_SCALE_FACTOR,
                partVPC.Size.MaxPoint.Y * -VPC_MIN_POINT_SCALE_FACTOR,
                partVPC.Size.MaxPoint.Z * -VPC_MIN_POINT_SCALE_FACTOR));

            // CreateMatrix4x4 is expected never to return null; this only asserts it.
            Postcondition.Check(homeLocation != null, "PartLocationCalculator.CalculateHomeLocation: home location error.");

            return homeLocation;
        }

        /// <summary>
        /// Translate along axis.
        /// </summary>
        /// <param name="localAxisOrigin">The axis origin in world space.</param>
        /// <param name="axisDirection">The axis direction in world space, normalized.</param>
        /// <param name="worldOffset">The world offset.</param>
        /// <param name="movement">
        ///   <para>On output, the output variable contains the amount (in millimeters) that the arrow moved.</para>
        /// </param>
        /// <returns>The transform required to apply that transformation.</returns>
        public static IMatrix4x4 TranslateAlongAxis(IPoint3D localAxisOrigin, IPoint3D axisDirection, IPoint3D worldOffset, out double movement)
        {
            Precondition.ArgumentNotNull(localAxisOrigin, "localAxisOrigin");
            Precondition.ArgumentNotNull(axisDirection, "axisDirection");
            Precondition.ArgumentNotNull(worldOffset, "worldOffset");

            // Start movement at zero.
            movement = 0;

            // Copy a normalized axis
            IPoint3D axis = N3DFactory.PrimitivesFactory.CreatePoint3D(axisDirection.X, axisDirection.Y, axisDirection.Z);
            // Normalizing a copy leaves the caller's vector untouched.
            axis.Normalize();

            // Copy a normalized world offset.
            IPoint3D diffVector = N3DFactory.PrimitivesFactory.CreatePoint3D(worldOffset.X, worldOffset.Y, worldOffset.Z);
            diffVector.Normalize();

            // Take the dot product of the normalized vectors.
            double dotProd = MathLibrary.Dot(axis, diffVector);

            // Create a building transform
            IMatrix4x4 relTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

            // Rounding to 4 digits treats a near-perpendicular drag as no movement, so the zero
            // translation avoids dividing by a tiny dot product.
            if (Math.Round(dotProd, NumberOfToleranceDigits) != 0)
            {
                // Since the axisDirection was normalized, we can get an actual distance along the axis
                // to translate.  We know how much we are moving in the axis direction by getting the 
                // magnitude of the diff vector and dividing it by the dot product result.
                movement = MathLibrary.Magnitude(worldOffset) / dotProd;

                // Create a point 3D with magnitude
                IPoint3D point = N3DFactory.PrimitivesFactory.CreatePoint3D(axis.X * movement,
                    axis.Y * movement,
                    axis.Z * movement);

                // Where the movement is basically perpendicular to the axis - do not translate on it
                // since the gain would be inverted
                if (Math.Abs(dotProd) < ConstraintMovementDeviationLimit)
                {
                    // With |dot| between 0.0001 and 0.25 the division would inflate the distance,
                    // e.g. 10 mm / 0.05 = 200 mm, so only one millimetre in the drag's sign is
                    // applied.
                    movement = Math.Sign(movement);
                }
            }

            // Apply the translation.
            relTransform.AddTranslation(axis.MultiplyByScalar(movement));

            return relTransform;
        }

        /// <summary>
        /// Translates along the axis direction.
        /// </summary>
        /// <param name="axisDirection">The normalized axis direction.</param>
        /// <param name="amount">The amount to translate in magnitude.</param>
        /// <returns>The translation transform.</returns>
        public static IMatrix4x4 TranslateAlongAxis(IPoint3D axisDirection, double amount)
        {
            Precondition.ArgumentNotNull(axisDirection, "axisDirection");

            // Copy a normalized axis.
            IPoint3D axis = N3DFactory.PrimitivesFactory.CreatePoint3D(axisDirection.X, axisDirection.Y, axisDirection.Z);
            axis.Normalize();

            // Create a building transform.
            IMatrix4x4 relTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            // A negative amount moves against the axis direction.
            relTransform.AddTranslation(axis.MultiplyByScalar(amount));

            return relTransform;
        }

        /// <summary>
        /// Rotates the part along the axis.
        /// </summary>
        /// <param name="localAxisOrigin">The axis origin in world space relative to the parent.</param>
        /// <param name="axisDirection">The local axis direction in world space relative to the parent.</param>
        /// <param name="mouseDownWorldPoint">The world point where the axis origin was tagged on mouse down.</param>
        /// <param name="startPoint">The start point.</param>
        /// <param name="endPoint">The end point.</param>
        /// <param name="gain">Represents a lag for rotations that might be too fast.  A lag of 1.0 is simply
        /// 1:1 rotation.  Cautious should be taken using this as values greater than 1 might cause accelerations.</param>
        /// <param name="rotation">As an output, the rotation to show in the GUI (may or may not mean anything)</param>
        /// <returns>The transform representing the rotation.</returns>
        public static IMatrix4x4 RotateAlongAxis(IPoint3D localAxisOrigin, IPoint3D axisDirection, IPoint3D mouseDownWorldPoint, IPoint3D startPoint, IPoint3D endPoint, double gain, out double rotation)
        {
            Precondition.ArgumentNotNull(localAxisOrigin, "localAxisOrigin");
            Precondition.ArgumentNotNull(axisDirection, "axisDirection");
            Precondition.ArgumentNotNull(startPoint, "startPoint");
            Precondition.ArgumentNotNull(endPoint, "endPoint");

            // The value returned here is not used.
            CoordinateConverter.CartesianToSpherical(axisDirection);

            // Calculate the mouse direction.
            IPoint3D mouseDirection = N3DFactory.PrimitivesFactory.CreatePoint3D(endPoint.X - startPoint.X,
                                                                                        endPoint.Y - startPoint.Y,
                                                                                        endPoint.Z - startPoint.Z);

            // Find the rotate direction.
            int rotationDirection = FindRotateDirection(localAxisOrigin, axisDirection, mouseDownWorldPoint, mouseDirection);

            // Find the perpendicular vectors.
            IPoint3D startVector = FindPerpendicularVector(localAxisOrigin, axisDirection, startPoint);
            // The start and end points are flattened onto the plane perpendicular to the axis so
            // the angle between them is the turn about the axis.
            startVector.Normalize();

            IPoint3D endVector = FindPerpendicularVector(localAxisOrigin, axisDirection, endPoint);
            endVector.Normalize();

            // Calculate the angle between the vectors.
            double dot = MathLibrary.Dot(startVector, endVector);

            // Keep the dot product within the valid range of Acos.
            if (Math.Abs(dot) > 1)
                dot = Math.Sign(dot);
            else if (double.IsNaN(dot))
                dot = 1.0;

            // Acos gives only 0 to 180 degrees with no sign, so the direction comes separately
            // from FindRotateDirection; a 0 direction there cancels the rotation.
            double angle = Math.Abs(Math.Acos(dot) * 180.0 / Math.PI);

            // Apply the gain.
            angle *= gain;

            // Store the rotation amount in the output variable that is driving the GUI caption text.
            rotation = angle;

            // Adjust the angle to incorporate the direction.
            angle *= rotationDirection;

            // Perform the rotation.
            return RotateAlongAxis(localAxisOrigin, axisDirection, angle);
        }

        /// <summary>
        /// Performs the rotation.
        /// </summary>
        /// <param name="localAxisOrigin">The axis origin in world space relative to the parent to rotate about.</param>
        /// <param name="axisDirection">The axis direction in world space relative to the parent to rotate about.</param>
        /// <param name="angle">The angle in degrees.</param>
        /// <returns>The rotation transform.</returns>
        public static IMatrix4x4 RotateAlongAxis(IPoint3D localAxisOrigin, IPoint3D axisDirection, double angle)
        {
            // Change the axis origin to origin.
            IMatrix4x4 rotate = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            // Moving the axis origin to the world origin, rotating, and moving back rotates about
            // the axis line rather than the world origin; changing this order would also shift the
            // part.
            IPoint3D translate = N3DFactory.PrimitivesFactory.CreatePoint3D(-localAxisOrigin.X, -localAxisOrigin.Y, -localAxisOrigin.Z);
            rotate.AddTranslation(translate);

            // Perform the rotation in world space.
            rotate.AddRotation(axisDirection, -angle);

            // Return the axis to original point.
            rotate.AddTranslation(localAxisOrigin);

            return rotate;
        }

        /// <summary>
        /// Examples make this easier.
        /// 
        /// If the plane is the X-Z plane.  The axisDirection is positive Y up.
        /// 
        ///		If the FLST is on the positive X side of the XZ plane and the 
        ///		FLED is on the positive Z side of the XZ plane then the cross 
        ///		product will be -Y and the dot product will be negative in 
        ///		relation to the axis.
        ///		
        ///		If the FLST is on the positive X side of the XZ plane and the 
        ///		FLED is on the negative Z side of the XZ plane then the cross 
        ///		product will be +Y and the dot product will be positive in 
        ///		relation to the axis.
        /// </summary>
        /// <param name="localAxisOrigin">The local axis origin.</param>
        /// <param name="axisDirection">The local axis direction.</param>
        /// <param name="mouseDownWorldPoint">Mouse down world point.</param>
        /// <param name="mouseDirection">The mouse direction.</param>
        /// <returns>-1 at the given point means it wants to negative rotate. 1 means it wants to positive rotate.</returns>
        internal static int FindRotateDirection(IPoint3D localAxisOrigin, IPoint3D axisDirection, IPoint3D mouseDownWorldPoint, IPoint3D mouseDirection)
        {
            Precondition.ArgumentNotNull(localAxisOrigin, "localAxisOrigin");
            Precondition.ArgumentNotNull(axisDirection, "axisDirection");
            Precondition.ArgumentNotNull(mouseDirection, "mouseDirection");

            // Don't sweat errors such as the subcomponent not being selected - fail pretty.
            if (mouseDownWorldPoint == null)
            {
                // A missing mouse-down point returns 0, which makes the caller's angle zero
                // instead of throwing.
                return 0;
            }

            // Find the perpendicular vector and normalize it.
            IPoint3D perpVector = FindPerpendicularVector(localAxisOrigin, axisDirection, mouseDownWorldPoint);
            // A point lying on the axis gives a zero perpendicular vector, and the cross product
            // and sign then come out as 0.
            perpVector.Normalize();

            // Get the axis direction and normalize it.
            IPoint3D axisDirectionVector = N3DFactory.PrimitivesFactory.CreatePoint3D(axisDirection.X, axisDirection.Y, axisDirection.Z);
            axisDirectionVector.Normalize();

            // Do the cross product.
            IPoint3D crossProduct = MathLibrary.Cross(axisDirectionVector, perpVector);

            // Normalize the mouse direction.
            IPoint3D fledVector = N3DFactory.PrimitivesFactory.CreatePoint3D(mouseDirection.X, mouseDirection.Y, mouseDirection.Z);
            fledVector.Normalize();

            // Get the dot product.
            double dotProduct = MathLibrary.Dot(crossProduct, fledVector);

            // Get the sign of the dot product and invert it.
            return -(Math.Sign(dotProduct));
        }

        /// <summary>
        /// Finds the component of the vector from the axis origin to the world point
        /// that is perpendicular to the axisDirection.
        /// </summary>
        /// <param name="localAxisOrigin">The axis origin to do the cross product from.</param>
        /// <param name="axisDirection">The normalized axis direction to do the cross product with.</param>
        /// <param name="worldPoint">The world point to cast the point to.</param>
        /// <returns>The perpendicular vector that will be orientated to continue to rotating.</returns>
        private static IPoint3D FindPerpendicularVector(IPoint3D localAxisOrigin, IPoint3D axisDirection, IPoint3D worldPoint)
        {
            Precondition.ArgumentNotNull(localAxisOrigin, "localAxisOrigin");
            Precondition.ArgumentNotNull(axisDirection, "axisDirection");
            Precondition.ArgumentNotNull(worldPoint, "worldPoint");

            // Take the end world point and subtract the center point.
            IPoint3D endVector = N3DFactory.PrimitivesFactory.CreatePoint3D(worldPoint.X - localAxisOrigin.X,
                                                                     worldPoint.Y - localAxisOrigin.Y,
                                                                     worldPoint.Z - localAxisOrigin.Z);

            // Normalize the axisDirection
            IPoint3D normalizedAxisDirection = N3DFactory.PrimitivesFactory.CreatePoint3D(axisDirection.X, axisDirection.Y, axisDirection.Z);
            normalizedAxisDirection.Normalize();

            // The projection length along the unit axis is removed, e.g. origin (0,0,0), axis
            // (0,1,0) and point (3,5,0) give (3,0,0).
            double proj = MathLibrary.Dot(endVector, normalizedAxisDirection);

            return N3DFactory.PrimitivesFactory.CreatePoint3D(endVector.X - (proj * normalizedAxisDirection.X),
                                                       endVector.Y - (proj * normalizedAxisDirection.Y),
                                                       endVector.Z - (proj * normalizedAxisDirection.Z));
        }

        /// <summary>
        /// The constant constraint movement deviation limit - the absolute dot product between the axis and the
        /// movement direction below which the movement is regarded as perpendicular to the axis.
        /// </summary>
       	private static readonly double ConstraintMovementDeviationLimit = 0.25;
        #endregion

		#region Const
		/// <summary>
		/// The constant tolerance digits for equality checks
		/// </summary>
        private static readonly int NumberOfToleranceDigits = 4;
		#endregion
	}
}
