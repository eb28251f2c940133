namespace RallaLia.PKM.Flows.Core.DataTransport
{
    /// <summary>
    /// Contains information regarding a 3D scene location.
    /// </summary>
    public sealed class Point3DData
    {
        /// <summary>
        /// Gets or sets the x-coordinate of a 3D scene location.
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Gets or sets the y-coordinate of a 3D scene location.
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// Gets or sets the z-coordinate of a 3D scene location.
        /// </summary>
        public double Z { get; set; }
    }
}
