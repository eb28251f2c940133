/*
 * Holds the reference data for a viewport as plain mutable values: longitude, latitude, rotation,
 * zoom and a target point. Each value sits behind a get/set property that stores what it is given
 * without checks. A new instance starts at zero for the three angles, 100 for zoom, and a target
 * at the origin.
 */
using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.N3DServices;
using RallaLia.Extensibility.N3D;

namespace RallaLia.PKM.Framework.ObjectManagement.StartUpManagement
{
    /// <summary> 视口参照数据 </summary>
    public class ViewReference : IViewReference
    {
        private double m_Longitude = 0.0;
        /// <summary>
        /// 经度
        /// </summary>
        /// <value>The longitude.</value>
        public double Longitude
        {
            get { return m_Longitude; }
            set { m_Longitude = value; }
        }

        private double m_Latitude = 0.0;
        /// <summary>
        /// 维度
        /// </summary>
        /// <value>The latitude.</value>
        public double Latitude
        {
            get { return m_Latitude; }
            set { m_Latitude = value; }
        }

        private double m_Rotation = 0.0;
        /// <summary>
        /// 旋转
        /// </summary>
        public double Rotation
        {
            get { return m_Rotation; }
            set { m_Rotation = value; }
        }

        /// <summary>
        /// Zoom starts at 100 rather than 0, so a default instance has a nonzero zoom.
        /// </summary>
        private double m_Zoom = 100.0;
        /// <summary>
        /// 缩放
        /// </summary>
        public double Zoom
        {
            get { return m_Zoom; }
            set { m_Zoom = value; }
        }

        /// <summary>
        /// The field initializer runs for each new instance, so every instance asks
        /// N3DFactory.PrimitivesFactory for its own origin point.
        /// </summary>
        private IPoint3D m_Target = N3DFactory.PrimitivesFactory.CreatePoint3D(0, 0, 0);
        /// <summary>
        /// 对准的对象
        /// </summary>
        public IPoint3D Target
        {
            get { return m_Target; }
            // The setter keeps the reference it is given and does not check for null.
            set { m_Target = value; }
        }

    }
}
