/*
 * Defines a clipping plane as a normal vector, a float DValue and an orientation, and a clip plane
 * set as a list of such planes that shares one clip environment. Both types can be cloned.
 */
using System.Collections.Generic;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject.Clipping
{
    /// <summary>
    /// Interface for clipping
    /// </summary>
    public interface IClipPlane
    {
        IPoint3D NormalVector { get; set; }
        float DValue { get; set; }
        ClippingOrientation Orientation { get; set; }

        IClipPlane Clone();
    }

    public interface IClipPlaneSet
    {
        IList<IClipPlane> ClipPlanes { get; set; }

        int Count { get; }

        IClipEnvironment EnvironmentData { get; set; }

        void Add(IClipPlane clipPlaneToAdd);

        /// <summary>
        /// Checks by orientation value, not by plane instance, so a set can be asked whether any
        /// plane faces a given way.
        /// </summary>
        bool Contains(ClippingOrientation orientation);

        void Clear();

        IClipPlaneSet Clone();
    }
}
