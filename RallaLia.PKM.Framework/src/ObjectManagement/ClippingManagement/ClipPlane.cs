using System;

using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject.Clipping;

using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Framework.ObjectManagement.ClippingManagement
{
    /// <summary>
    /// Defines implementation of the interface <see cref="T:RallaLia.Extensibility.KnowledgeObject.Clipping.IClipPlane"/>.
    /// </summary>
    public class ClipPlane : IClipPlane
    {
        #region Fields

        /// <summary>
        /// Kept by reference. The first constructor does not copy the normal it is given, so the
        /// caller's instance is shared.
        /// </summary>
        private IPoint3D m_Normal;

        private Single m_DValue;

        private ClippingOrientation m_Orientation;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the normal vector of the current clip plane.
        /// </summary>
        /// <value>
        /// The normal vector which contains three parameters.
        /// </value>
        public IPoint3D NormalVector
        {
            get { return m_Normal; }
            set { m_Normal = value; }
        }

        /// <summary>
        /// Gets or sets the distance of the current clip plane to the world origin.
        /// </summary>
        /// <value>
        /// The DValue of the current clip plane.
        /// </value>
        public Single DValue
        {
            // Compared with the dot product of the normal and a point, as in the manager's minimum
            // search. When the normal is not of unit length, this is not a metric distance.
            get { return m_DValue; }
            set { m_DValue = value; }
        }

        public ClippingOrientation Orientation
        {
            get { return m_Orientation; }
            set { m_Orientation = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Creates an instance of <see cref="T:RallaLia.PKM.Framework.ObjectManagement.ClippingManagement.ClipPlane"/>
        /// using a normal and a <see cref="Single"/> as DValue.
        /// </summary>
        /// <param name="normal">The normal of the clip plane.</param>
        /// <param name="DValue">The distance of the current clip plane to the world origin.</param>
        /// <param name="orientation">The orientation desired for the plane.</param>
        public ClipPlane(IPoint3D normal, Single DValue, ClippingOrientation orientation)
        {
            m_Normal = normal;
            m_DValue = DValue;
            m_Orientation = orientation;
        }

        /// <summary>
        /// Creates an instance of <see cref="T:RallaLia.PKM.Framework.ObjectManagement.ClippingManagement.ClipPlane"/>
        /// using parameters of a plane-equation.
        /// </summary>
        /// <param name="normalX">The X value of the normal.</param>
        /// <param name="normalY">The Y value of the normal.</param>
        /// <param name="normalZ">The Z value of the normal.</param>
        /// <param name="DValue">The distance of the current clip plane to the world origin.</param>
        /// <param name="orientation">The orientation desired for the plane.</param>
        public ClipPlane(Double normalX, Double normalY, Double normalZ, Single DValue, ClippingOrientation orientation)
        {
            m_Normal = N3DFactory.PrimitivesFactory.CreatePoint3D(normalX, normalY, normalZ);
            m_DValue = DValue;
            m_Orientation = orientation;
        }

        #endregion

        /// <summary>
        /// Creates a deep copy clone of this instance.
        /// </summary>
        /// <returns>
        /// A deep copy clone of the current instance.
        /// </returns>
        public IClipPlane Clone()
        {
            // The normal is rebuilt from its components, so the clone shares no point instance
            // with this plane.
            return new ClipPlane(m_Normal.X, m_Normal.Y, m_Normal.Z, m_DValue, m_Orientation);
        }
    }
}
