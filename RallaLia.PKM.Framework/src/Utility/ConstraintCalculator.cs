/*
 * Static helpers measure how parts sit relative to a physical constraint's guide line, with small
 * comparison utilities for vectors, time spans and projected screen rectangles.
 * FindRelativeAngleBetweenParts is the main path: GetPartVector turns each part matrix into a
 * direction, and FindRelativeAngleBetweenVectors projects both directions with the constraint
 * orientation and gives their unsigned angle a sign. GetPartVector picks between two cases. If
 * IsPartOnConstraintLine holds, it uses the unit Z axis turned by the indicator and part
 * rotations; otherwise it uses the part's offset from the guide line. All guide-line positions
 * start from FindConstraintLineEndPoint, half the indicator line length behind the constraint
 * position. Several helpers use an as-cast to PhysicalConstraint, so they need that concrete type.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;

namespace RallaLia.PKM.Framework.Utility {
    public class ConstraintCalculator {

        /// <summary>
        /// Two time spans count as similar in IsSimilar only when they differ by strictly less than
        /// this 50 ms.
        /// </summary>
        internal static readonly TimeSpan DefaultTolerance = TimeSpan.FromMilliseconds( 50 );

        /// <summary>
        /// The result is in degrees, from -180 to 180, with the sign chosen by
        /// FindRelativeAngleBetweenVectors.
        /// </summary>
        public static double FindRelativeAngleBetweenParts( IMatrix4x4 partAMatrix, IMatrix4x4 partBMatrix, IPhysicalConstraint activeConstraint ) {

            Precondition.ArgumentNotNull( partAMatrix, "partAMatrix" );
            Precondition.ArgumentNotNull( partBMatrix, "partBMatrix" );
            Precondition.ArgumentNotNull( activeConstraint, "activeConstraint" );

            IPoint3D partAVector = GetPartVector( activeConstraint, partAMatrix );
            IPoint3D partBVector = GetPartVector( activeConstraint, partBMatrix );

            return FindRelativeAngleBetweenVectors( partAVector, partBVector, activeConstraint );
        }


        public static double FindRelativeAngleBetweenVectors( IPoint3D vectorA, IPoint3D vectorB, IPhysicalConstraint activeConstraint ) {

            Precondition.ArgumentNotNull( activeConstraint, "activeConstraint" );

            // A new point is built from vectorA's components before normalizing, so Normalize does
            // not change the caller's vectorA; vectorB is handled the same way below.
            IPoint3D axis = N3DFactory.PrimitivesFactory.CreatePoint3D( vectorA.X, vectorA.Y, vectorA.Z );
            axis.Normalize();
            IPoint3D projectedPartVector = MathLibrary.ProjectVectorOntoPlane( axis, activeConstraint.Orientation );

            IPoint3D secondaryPartVector = N3DFactory.PrimitivesFactory.CreatePoint3D( vectorB.X, vectorB.Y, vectorB.Z );
            secondaryPartVector.Normalize();
            IPoint3D projectedSecondaryVector = MathLibrary.ProjectVectorOntoPlane( secondaryPartVector, activeConstraint.Orientation );

            // AngleBetweenVectors gives 0 to 180 degrees, and it normalizes the projected vectors
            // in place before the cross product below uses them.
            double angle = AngleBetweenVectors( projectedPartVector, projectedSecondaryVector );

            // The angle stays positive only when the normalized cross product of the projections
            // matches the constraint orientation within VectorComponentTolerance per component.
            // Any other direction, including the exact opposite, makes it negative. Example: 30
            // degrees with the cross product pointing against the orientation returns -30.
            if( !CrossProductDirectionWrtConstraint( projectedPartVector, projectedSecondaryVector, activeConstraint ) ) {
                angle = -angle;
            }

            return angle;
        }


        /// <summary>
        /// Returns degrees from 0 to 180. Both arguments are normalized through their own Normalize
        /// call, not on copies.
        /// </summary>
        public static double AngleBetweenVectors( IPoint3D vectorPartA, IPoint3D vectorPartB ) {

            Precondition.ArgumentNotNull( vectorPartA, "vectorPartA" );
            Precondition.ArgumentNotNull( vectorPartB, "vectorPartB" );

            vectorPartA.Normalize();
            vectorPartB.Normalize();

            double dot = MathLibrary.Dot( vectorPartA, vectorPartB );

            //If the component of the dot product is greater than 1, it will cause a domain error in Acos.  This can happen even when the vectors are Normalized.
            //Limiting the component to a 1 or -1 if it is larger than 1 will cause it to be aligned
            if( Math.Abs( dot ) > 1 ) {
                // Math.Sign turns an overshoot such as 1.0000000002 into 1, so Acos returns 0
                // degrees instead of NaN; -1.0000000002 becomes -1 and gives 180.
                dot = Math.Sign( dot );
            }

            // Converts radians to degrees: Acos(0) is π/2, which becomes 90.
            return Math.Acos( dot ) * ( 180 ) / Math.PI;
        }

        /// <summary>
        /// Absolute allowance per component used by IsEqual; vectors are compared component by
        /// component, not by angle or length.
        /// </summary>
        private static readonly double VectorComponentTolerance = 0.0005;

        public static IPoint3D GetPartVector( IPhysicalConstraint constraint, IMatrix4x4 partMatrix ) {
            Precondition.ArgumentNotNull( constraint, "constraint" );
            Precondition.ArgumentNotNull( partMatrix, "partMatrix" );

            // A part whose position lies along the guide direction from the line end point uses
            // its rotated axis; any other position uses its offset from the guide line.
            return IsPartOnConstraintLine( constraint, partMatrix.Translation ) ? GetPartVectorOnConstraintLine( partMatrix, constraint ) : GetPartVectorAwayFromConstraint( partMatrix, constraint );
        }

        /// <summary>
        /// Steps back half the length from lineLocation along lineDirection. Example: location
        /// (0,0,0), direction (0,0,1) and length 10 give (0,0,-5). lineDirection is not normalized
        /// here, so its length scales the step.
        /// </summary>
        public static IPoint3D FindConstraintLineEndPoint( IPoint3D lineDirection, IPoint3D lineLocation, int lineLength ) {

            Precondition.ObjectNotNull( lineDirection, "lineDirection" );
            Precondition.ObjectNotNull( lineLocation, "lineLocation" );
            Precondition.ArgumentRange( lineLength > 0, "invalid line length" );

            return ( lineLocation.Add( N3DFactory.PrimitivesFactory.CreatePoint3D( lineDirection.X * -lineLength / 2.0,
                                                                                 lineDirection.Y * -lineLength / 2.0,
                                                                                 lineDirection.Z * -lineLength / 2.0 ) ) );
        }

        public static IPoint3D FindPartOffsetOnConstraintInWorldPoint( IPhysicalConstraint constraint, IMatrix4x4 partMatrix ) {

            Precondition.ArgumentNotNull( constraint, "constraint" );
            Precondition.ArgumentNotNull( partMatrix, "partMatrix" );

            // The as-cast needs a PhysicalConstraint; any other implementation yields null, and
            // the Indicator access then throws NullReferenceException.
            IPoint3D constraintLineBase = FindConstraintLineEndPoint( constraint.Orientation, constraint.Position, ( constraint as PhysicalConstraint).Indicator.LineLength );
            // The returned offset is used as a distance along Orientation, measured from the line
            // end point.
            double partCenterOffset = (constraint as PhysicalConstraint).ComputePartCenterOffsetOnGuide( partMatrix );

            // Example: end point (0,0,-5), orientation (0,0,1) and offset 3 give (0,0,-2).
            IPoint3D offsetFromConstraintBase = N3DFactory.PrimitivesFactory.CreatePoint3D( constraintLineBase.X + partCenterOffset * constraint.Orientation.X,
                                                                                            constraintLineBase.Y + partCenterOffset * constraint.Orientation.Y,
                                                                                            constraintLineBase.Z + partCenterOffset * constraint.Orientation.Z );

            return offsetFromConstraintBase;
        }

        public static bool IsSimilar( TimeSpan first, TimeSpan second ) {
             TimeSpan difference = first - second;
             // Example: 1000 ms and 1049 ms differ by 49 and are similar; 1050 ms is not, because
             // the test is strict.
             return ( Math.Abs( difference.TotalMilliseconds ) < DefaultTolerance.TotalMilliseconds );
        }

        /// <summary>
        /// Returns true only when the normalized cross product points the same way as the
        /// constraint orientation within tolerance. Swapping the two vectors reverses the cross
        /// product and gives false.
        /// </summary>
        internal static bool CrossProductDirectionWrtConstraint( IPoint3D partAVector, IPoint3D partBVector, IPhysicalConstraint constraint ) {

            Precondition.ArgumentNotNull( partAVector, "partAVector" );
            Precondition.ArgumentNotNull( partBVector, "partBVector" );

            IPoint3D crossProduct = MathLibrary.Cross( partAVector, partBVector );
            crossProduct.Normalize();

            return IsEqual( crossProduct, constraint.Orientation );
        }

        public static bool IsEqual( IPoint3D vectorOne, IPoint3D vectorTwo ) {
            Precondition.ArgumentNotNull( vectorOne, "vectorOne" );
            Precondition.ArgumentNotNull( vectorTwo, "vectorTwo" );

            // The test is inclusive per component: (1,0,0) and (1.0004,0,0) compare equal, while
            // (1.0006,0,0) does not.
            if( ( Math.Abs( vectorOne.X - vectorTwo.X ) <= VectorComponentTolerance ) &&
              ( Math.Abs( vectorOne.Y - vectorTwo.Y ) <= VectorComponentTolerance ) &&
              ( Math.Abs( vectorOne.Z - vectorTwo.Z ) <= VectorComponentTolerance ) ) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Order matters: partBTransform is added to the new matrix before the inverse of
        /// partATransform.
        /// </summary>
        internal static IMatrix4x4 FindAToBRelativeTransform( IMatrix4x4 partATransform, IMatrix4x4 partBTransform ) {

            IMatrix4x4 relativeTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            relativeTransform.AddTransform( partBTransform );
            relativeTransform.AddTransform( partATransform.Inverse() );

            return relativeTransform;
        }

        private static IPoint3D GetPartVectorOnConstraintLine( IMatrix4x4 partMatrix, IConstraint constraint ) {
            Precondition.ArgumentNotNull( partMatrix, "partMatrix" );
            Precondition.ArgumentNotNull( constraint, "constraint" );
            Precondition.Check( constraint is PhysicalConstraint, "invalid constraint" );

            // Copies the part matrix into a new one and cancels its translation, so MultiplyPoint
            // below turns a direction by the part's rotation without moving it.
            IMatrix4x4 partTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            partTransform.AddTransform( partMatrix );

            partTransform.AddTranslation( partTransform.Translation.Negate() );

            // The clone keeps the cancelled translation from changing the indicator's own
            // transformation.
            IMatrix4x4 constraintTransform = ( constraint as PhysicalConstraint ).Indicator.Transformation.Clone();

            constraintTransform.AddTranslation( constraintTransform.Translation.Negate() );

            // The unit Z axis goes through the indicator rotation first and then the part
            // rotation, giving the constraint axis as carried by the part.
            IPoint3D multiplyVector = N3DFactory.PrimitivesFactory.CreatePoint3D( 0, 0, 1 );
            multiplyVector = constraintTransform.MultiplyPoint( multiplyVector );
            multiplyVector = partTransform.MultiplyPoint( multiplyVector );

            return multiplyVector;
        }


        /// <summary>
        /// Returns the vector from the part's point on the guide line to the part's translation;
        /// the guide point is computed the same way as in FindPartOffsetOnConstraintInWorldPoint.
        /// </summary>
        private static IPoint3D GetPartVectorAwayFromConstraint( IMatrix4x4 partMatrix, IPhysicalConstraint constraint ) {
            Precondition.ArgumentNotNull( constraint, "constraint" );
            Precondition.ArgumentNotNull( partMatrix, "partMatrix" );

            IPoint3D constraintLineBase = FindConstraintLineEndPoint( constraint.Orientation, constraint.Position, ( constraint as PhysicalConstraint ).Indicator.LineLength );
            double partCenterOffset = ( constraint as PhysicalConstraint).ComputePartCenterOffsetOnGuide( partMatrix );

            IPoint3D offsetFromConstraintBase = N3DFactory.PrimitivesFactory.CreatePoint3D( constraintLineBase.X + partCenterOffset * constraint.Orientation.X,
                                                                                            constraintLineBase.Y + partCenterOffset * constraint.Orientation.Y,
                                                                                            constraintLineBase.Z + partCenterOffset * constraint.Orientation.Z );

            // Example: guide point (0,0,-2) and part translation (3,0,-2) give (3,0,0).
            return N3DFactory.PrimitivesFactory.CreatePoint3D( partMatrix.Translation.X - offsetFromConstraintBase.X,
                                                               partMatrix.Translation.Y - offsetFromConstraintBase.Y,
                                                               partMatrix.Translation.Z - offsetFromConstraintBase.Z );
        }

        internal static bool IsPartOnConstraintLine( IPhysicalConstraint constraint, IPoint3D partLocation ) {

            Precondition.ArgumentNotNull( constraint, "constraint" );
            Precondition.ArgumentNotNull( partLocation, "partLocation" );

            IPoint3D constraintLineBase = FindConstraintLineEndPoint( constraint.Orientation, constraint.Position, (constraint as PhysicalConstraint).Indicator.LineLength );
            IPoint3D vector = N3DFactory.PrimitivesFactory.CreatePoint3D( partLocation.X - constraintLineBase.X,
                                                                          partLocation.Y - constraintLineBase.Y,
                                                                          partLocation.Z - constraintLineBase.Z );
            // Only direction counts here. A part anywhere along the orientation from the end point
            // returns true, even past the line length; a part behind the end point gives the
            // opposite vector and false.
            vector.Normalize();
            return IsEqual( constraint.Orientation, vector );
        }

        public static IRect2D FindPartProjectedRectangle( IRenderCanvas canvas, IHierarchyPartNode part ) {

            // Reads the part's bounding rectangle from the render viewport of the canvas's active
            // viewport.
            return canvas.ActiveViewport.RenderViewport.GetBoundingRectangle( part.Part );
        }

        public static bool CompareWithAreaRatio( IRect2D currentBoundingRect, IRect2D attachedBoundingRect ) {

            IRect2D partsIntersection = currentBoundingRect.Intersection( attachedBoundingRect );

            double areaOfAttachedPartsBounds = ( attachedBoundingRect.Width ) * ( attachedBoundingRect.Height );
            double areaOfIntersection = ( partsIntersection.Width ) * ( partsIntersection.Height );

            // Example: an attached rectangle of 10 by 10 (area 100) overlapping a 6 by 5 region
            // (area 30) gives 0.3, compared strictly against PhysicalConstraint.ActivationRatio.
            // Only the attached rectangle's area is the divisor, so swapping the arguments changes
            // the ratio.
            return ( areaOfIntersection / areaOfAttachedPartsBounds ) > PhysicalConstraint.ActivationRatio;
        }
    }
}
