using System;
using System.Linq;
using System.Drawing;

namespace RallaLia.PKM.Framework.Extensions
{
    /// <summary>
    /// Provides helper methods for working with the point type
    /// </summary>
    public static class PointExtensions
    {
        #region Methods

        /// <summary>
        /// Returns a value indicating whether another point is further away from the current point than a
        /// specified distance
        /// </summary>
        /// <param name="self">the current point</param>
        /// <param name="other">the other point</param>
        /// <param name="distance">the distance to compare against</param>
        /// <returns>true if the distance is exceeded, and false otherwise</returns>
        public static bool IsDistanceGreaterThan(this Point self, Point other, int distance)
        {
            //calculate the distance between the two points using the distance formula
            double actualPointDistance = Math.Sqrt(Math.Pow(other.X - self.X, 2) +
                Math.Pow(other.Y - self.Y, 2));

            return actualPointDistance > distance;
        }

        #endregion
    }

}
