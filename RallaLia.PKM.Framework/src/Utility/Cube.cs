/*
 * Builds the smallest axis-aligned box that holds every box in a non-empty list, with one overload
 * for integer boxes and one for double boxes. Each overload takes the minimum of all MinPoint
 * components and the maximum of all MaxPoint components. It then has N3DFactory create a new box
 * from those two corners.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Framework.Utility {
    public static class Cube {
        public static ICubeInt3D CreateEncompassingCube( List<ICubeInt3D> cubesToEncompass ) {
            Precondition.ArgumentNotNull( cubesToEncompass, "cubesToEncompass" );
            // An empty list is rejected here; without this check the starting extremes would come
            // back as the box.
            Precondition.ArgumentRange( cubesToEncompass.Count > 0, "cubesToEncompass contains no cubes" );

            // Starting at the opposite extremes lets the first cube replace every bound. Example:
            // (0,0,0)-(2,2,2) and (1,-1,1)-(3,1,5) give (0,-1,0)-(3,2,5).
            int minX = int.MaxValue;
            int minY = int.MaxValue;
            int minZ = int.MaxValue;
            int maxX = int.MinValue;
            int maxY = int.MinValue;
            int maxZ = int.MinValue;

            foreach( ICubeInt3D cube in cubesToEncompass ) {
                minX = Math.Min( cube.MinPoint.X, minX );
                minY = Math.Min( cube.MinPoint.Y, minY );
                minZ = Math.Min( cube.MinPoint.Z, minZ );
                maxX = Math.Max( cube.MaxPoint.X, maxX );
                maxY = Math.Max( cube.MaxPoint.Y, maxY );
                maxZ = Math.Max( cube.MaxPoint.Z, maxZ );
            }

            return N3DFactory.PrimitivesFactory.CreateCubeInt3D( N3DFactory.PrimitivesFactory.CreatePointInt3D( minX, minY, minZ ),
                                                                   N3DFactory.PrimitivesFactory.CreatePointInt3D( maxX, maxY, maxZ ) );
        }

        public static ICube3D CreateEncompassingCube( List<ICube3D> cubesToEncompass ) {
            Precondition.ArgumentNotNull( cubesToEncompass, "cubesToEncompass" );
            Precondition.ArgumentRange( cubesToEncompass.Count > 0, "cubesToEncompass contains no cubes" );

            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double minZ = double.MaxValue;
            // double.MinValue is the most negative double, not the smallest positive one, so it
            // serves as the starting maximum just as int.MinValue does above.
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            double maxZ = double.MinValue;

            foreach( ICube3D cube in cubesToEncompass ) {
                minX = Math.Min( cube.MinPoint.X, minX );
                minY = Math.Min( cube.MinPoint.Y, minY );
                minZ = Math.Min( cube.MinPoint.Z, minZ );
                maxX = Math.Max( cube.MaxPoint.X, maxX );
                maxY = Math.Max( cube.MaxPoint.Y, maxY );
                maxZ = Math.Max( cube.MaxPoint.Z, maxZ );
            }

            return N3DFactory.PrimitivesFactory.CreateCube3D( N3DFactory.PrimitivesFactory.CreatePoint3D( minX, minY, minZ ),
                                                                   N3DFactory.PrimitivesFactory.CreatePoint3D( maxX, maxY, maxZ ) );
        }
    }
}
