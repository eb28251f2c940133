using System;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Framework.Utility
{
	/// <summary>
    /// Utility class used to generate quaternion vectors.
	/// </summary>
	/// <remarks>
	/// This class uses the standard quaternion calculations for our .NET framework application.
	/// </remarks>
	public static class Quaternion
	{
        /// <summary>
        /// Converts the given transformation matrix to an Euler's angle-axis form.
        /// </summary>
        /// <param name="matrix">The transformation matrix to convert (must be > 0 degrees).</param>
        /// <param name="axis">On output, the axis.</param>
        /// <param name="angle">On output, the angle in degrees.</param>
        public static void ConvertToEulerAxisAndAngle(IMatrix4x4 matrix, out IPoint3D axis, out double angle)
        {
            // The diagonal trace gives the scalar part w = cos(angle/2); e.g. the identity gives w
            // = 1 and angle 0.
            Precondition.ArgumentNotNull(matrix, "matrix");

            // Do this to avert any floating point precision issues.
            double matw = 0.5 * Math.Sqrt(1 + matrix.Get(0, 0) + matrix.Get(1, 1) + matrix.Get(2, 2));

            // Limit the range.
            matw = Math.Max(1.0 - Math.Cos(1E-04 * Math.PI / 180.0), matw);

            double one = matrix.Get(1, 2);
            // The sign is taken from one off-diagonal cell and the magnitude from the difference
            // of the pair, so the axis sign follows this matrix layout.
            double matx = Math.Sign(one) * Math.Abs(0.25 * (matrix.Get(2, 1) - one) / matw);

            double two = matrix.Get(2, 0);
            double maty = Math.Sign(two) * Math.Abs(0.25 * (matrix.Get(0, 2) - two) / matw);

            double three = matrix.Get(0, 1);
            double matz = Math.Sign(three) * Math.Abs(0.25 * (matrix.Get(1, 0) - three) / matw);

            // Create the axis.
            axis = N3DFactory.PrimitivesFactory.CreatePoint3D(matx, maty, matz);

            // Normalize the axis.
            axis.Normalize();

            // Calculate the angle in degrees
            angle = 2 * Math.Acos(matw) * 180.0 / Math.PI;
        }
	}
}
