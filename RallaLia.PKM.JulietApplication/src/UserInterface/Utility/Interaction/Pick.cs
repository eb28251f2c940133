using System;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Interaction
{
    /// <summary>
    /// Encaptulates the results of a picking operation.
    /// </summary>
    internal sealed class Pick
    {
        #region Private read-only data members
        /// <summary>
        /// Both fields are set once in the constructor, so a Pick never changes after construction.
        /// </summary>
        private readonly IPoint3D m_WorldLocation;
        private readonly IVPixelCube m_Vpc;
        #endregion Private read-only data members

        #region Public constructors
        /// <summary>
        /// Constructs an instance.
        /// </summary>
        /// <param name="vpc"> The vpc resulting from the picking operation.</param>
        /// <param name="worldLocation">The world location of the center of 
        /// the vpc.</param>
        /// <exception cref="ArgumentNullException">vpc or worldLocation is
        /// null.</exception>
        public Pick(IVPixelCube vpc, IPoint3D worldLocation)
        {
            // Both values are checked here, so the Vpc and WorldLocation getters never return
            // null.
            Precondition.ArgumentNotNull(vpc, "vpc");
            Precondition.ArgumentNotNull(worldLocation, "worldLocation");
            
            m_Vpc = vpc;
            m_WorldLocation = worldLocation;
        }
        #endregion Public constructors

        #region Public interface

        /// <summary>
        /// Gets the vpc resulting from the picking operation.
        /// </summary>
        public IVPixelCube Vpc { get { return m_Vpc; } }

        /// <summary>
        /// Gets the world coordinates of the center of the vpc.
        /// </summary>
        public IPoint3D WorldLocation { get { return m_WorldLocation; } }

        #endregion Public interface
    }
}
