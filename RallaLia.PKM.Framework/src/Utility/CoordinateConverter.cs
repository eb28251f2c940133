/*
 * Static conversions between Cartesian directions and longitude/latitude in degrees, between
 * camera space and screen pixels, and between integer voxel indices and world coordinates.
 * CartesianToSpherical and SphericalToCartesian are inverse directions: longitude 0 points along
 * negative Z and latitude is measured from the X-Z plane. SphericalToCartesian always scales its
 * result to DefaultRadius. ModelToWorld and WorldToModel undo each other up to rounding to the
 * nearest voxel. No state is shared, and the private constructor blocks instances.
 */
using System;
using RallaLia.PKM.Diagnostics;
using System.Drawing;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.N3DServices;
using RallaLia.Extensibility;

namespace RallaLia.PKM.Framework.Utility {
    public sealed class CoordinateConverter {
        /// <summary>
        /// Length of every vector SphericalToCartesian returns.
        /// </summary>
        private const double DefaultRadius = 10000;

        private CoordinateConverter() {
            // Instance construction prohibited.
        }

        public static IPoint3D CartesianToSpherical( IPoint3D sourcePoint ) {


            IPoint3D p1 = N3DFactory.PrimitivesFactory.CreatePoint3D( sourcePoint.X,
                                                                      sourcePoint.Y,
                                                                      sourcePoint.Z );

            // Normalizing a new copy leaves sourcePoint unchanged.
            p1.Normalize();

            IPoint3D resultPoint = N3DFactory.PrimitivesFactory.CreatePoint3D();

            double hypotenuse = Math.Sqrt( ( p1.X * p1.X ) + ( p1.Z * p1.Z ) );

            // Double.Epsilon is the smallest positive double, so this branch runs only when the
            // unit vector has no X-Z extent. The pole sign comes from sourcePoint: (0,5,0) gives
            // latitude 90 and (0,-5,0) gives -90.
            if( hypotenuse < Double.Epsilon ) {          
                // ray aims straight up or down
                resultPoint.X = 0; // Define X (longitude) as zero in this case

                resultPoint.Y = ( sourcePoint.Y >= 0 ) ? 90 : -90;
            }
            else {
                double hypotenuseInverse = 1 / hypotenuse;

                double sinLongitude = p1.X * hypotenuseInverse;
                if( sinLongitude < -1 )
                    sinLongitude = -1;
                else if( sinLongitude > 1 )
                    sinLongitude = 1;

                // Examples: (1,0,0) gives 90, kept since Z is not positive. (0,0,1) gives 0,
                // mirrored to 180. (-1,0,1) gives -45, mirrored to 225 and wrapped to -135.
                double longitude = Math.Asin( sinLongitude ) * 180 / Math.PI;

                // The above call to asin() will return an
                // angle between +90 and -90 degrees.

                resultPoint.X = ( p1.Z <= 0 ) ? EquivalentAngle( longitude ) : EquivalentAngle( 180 - longitude );

                // Asin of the unit Y stays within ±90, so EquivalentAngle leaves the latitude as
                // is.
                resultPoint.Y = EquivalentAngle( Math.Asin( p1.Y ) * 180 / Math.PI );
            }
            return resultPoint;
        }

        public static IPoint3D SphericalToCartesian( double longitude, double latitude ) {
            // Z (longitude) is measured from the positive Z axis
            // Y (latitude) is measured up from the horizontal X-Z plane

            IPoint3D resultPoint = N3DFactory.PrimitivesFactory.CreatePoint3D();

            // The equality checks set exactly π for longitude 180 and latitude -90. Example:
            // longitude 90 and latitude 0 give polar angle π/2 and about (10000, 0, 0); latitude
            // 90 gives (0, 10000, 0).
            double longitudeRadAngle = ( longitude == 180.0 ) ? ( Math.PI ) : ( longitude * Math.PI ) / 180.0;
            double latitudeRadAngle = ( latitude == -90.0 ) ? ( Math.PI ) : ( 90 - latitude ) * Math.PI / 180.0;

            resultPoint.X = DefaultRadius * Math.Sin( latitudeRadAngle ) * Math.Sin( longitudeRadAngle );
            resultPoint.Y = DefaultRadius * Math.Cos( latitudeRadAngle );
            resultPoint.Z = -( DefaultRadius * Math.Sin( latitudeRadAngle ) * Math.Cos( longitudeRadAngle ) );

            return resultPoint;
        }

        public static Point WorldToScreen( IPoint3D worldPoint, ICamera camera, IRect2D viewportSize ) {

            Precondition.ArgumentNotNull( worldPoint, "worldPoint" );
            Precondition.ArgumentNotNull( camera, "camera" );

            IMatrix4x4 inverseCameraTransform = camera.TransformationMatrix.Inverse();

            IPoint3D transformPoint = inverseCameraTransform.Transform( worldPoint );

            // Math.Ceiling rounds half sizes up: width 801 gives 401.
            int halfViewportWidth = Convert.ToInt32( Math.Ceiling( viewportSize.Width * 0.5 ) );
            int halfViewportHeight = Convert.ToInt32( Math.Ceiling( viewportSize.Height * 0.5 ) );

            // No perspective or scaling is applied, so one camera-space unit is one pixel; screen
            // Y grows downward, hence the subtraction. Example: half sizes 401 and 300 with
            // camera-space (10.7, -3.2) give pixel (411, 304).
            return new Point( Convert.ToInt32( halfViewportWidth + Math.Floor( transformPoint.X ) ),
                              Convert.ToInt32( halfViewportHeight - Math.Floor( transformPoint.Y ) ) );
        }

        public static IPoint3D ModelToWorld( IPointInt3D voxelPoint, IMatrix4x4 modelMatrix, ICubeInt3D size, IPoint3D scale ) {
            Precondition.ArgumentNotNull( voxelPoint, "voxelPoint" );
            Precondition.ArgumentNotNull( modelMatrix, "modelMatrix" );
            Precondition.ArgumentNotNull( size, "size" );
            Precondition.ArgumentNotNull( scale, "scale" );

            // Voxel indices are centred on the middle of the volume before scaling. Example: width
            // 100, scale.X 0.5 and voxel X 60 give 0.5 * (60 - 50) = 5.
            IPoint3D modelPoint = N3DFactory.PrimitivesFactory.CreatePoint3D( scale.X * ( voxelPoint.X - size.Width / 2.0 ),
                                                                              scale.Y * ( voxelPoint.Y - size.Height / 2.0 ),
                                                                              scale.Z * ( voxelPoint.Z - size.Depth / 2.0 ) );


            return modelMatrix.MultiplyPoint( modelPoint );

        }

        public static IPointInt3D WorldToModel( IPoint3D worldPoint, IMatrix4x4 modelMatrix, ICubeInt3D size, IPoint3D scale ) {

            IPoint3D modelPoint = modelMatrix.Inverse().MultiplyPoint( worldPoint );

            // Undoes ModelToWorld: 5 / 0.5 + 50 = 60. Convert.ToInt32 rounds to the nearest
            // integer with ties to even, so 60.5 becomes 60. A zero scale component gives infinity
            // or NaN, and Convert.ToInt32 then throws OverflowException.
            IPointInt3D voxelPoint = N3DFactory.PrimitivesFactory.CreatePointInt3D( Convert.ToInt32( ( modelPoint.X / scale.X ) + size.Width / 2.0 ),
                                                                                          Convert.ToInt32( ( modelPoint.Y / scale.Y ) + size.Height / 2.0 ) ,
                                                                                          Convert.ToInt32( ( modelPoint.Z / scale.Z ) + size.Depth / 2.0 ) );

            return voxelPoint;
        }

        public static IPoint3D ComputeWorldOffset( Point oldPoint, Point newPoint, IMatrix4x4 cameraTransform ) {

            IMatrix4x4 cameraInverse = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            cameraInverse.AddTransform( cameraTransform );

            IPoint3D oldCameraTranslation = cameraTransform.Translation;
            // Cancelling the copy's translation leaves only the camera's rotation, so the screen
            // offset becomes a world direction without being shifted by the camera position.
            cameraInverse.AddTranslation( N3DFactory.PrimitivesFactory.CreatePoint3D( -oldCameraTranslation.X, -oldCameraTranslation.Y, -oldCameraTranslation.Z ) );

            // Screen Y grows downward, so its difference is reversed: a drag from (100,100) to
            // (110,90) gives (10,10,0).
            IPoint3D screenOffset = N3DFactory.PrimitivesFactory.CreatePoint3D( newPoint.X - oldPoint.X, oldPoint.Y - newPoint.Y, 0.0 );

            return cameraInverse.MultiplyPoint( screenOffset );
        }

        //* Helper function for spherical representation
        private static double EquivalentAngle( double angle ) {

            // Wraps any angle into -180 to 180; C# % keeps the sign of the dividend. Examples: 270
            // becomes -90, -270 becomes 90, and 540 gives 180, which is kept.
            if( Math.Abs( angle ) <= 180 )
                return angle;

            double equivalentAngle = angle % 360;

            if( equivalentAngle < -180 )
                equivalentAngle += 360;
            else if( equivalentAngle > 180 ) {
                equivalentAngle -= 360;
            }
            

            return equivalentAngle;
        }
    }
}
