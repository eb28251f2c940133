using System.Collections.Generic;
using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject.Clipping
{
    /// <summary>
    /// Unspecified is the value for planes not tied to one side of the scene.
    /// </summary>
    public enum ClippingOrientation
    {
        Unspecified,
        Left,
        Right,
        Top,
        Bottom,
        Front,
        Rear,

        // Names other parts use for the orientations above.
        Back = Rear,
        Normal = Unspecified,
        ViewDependendent = Unspecified,
        GeometryNormalOrientation = Unspecified
    };

    /// <summary>
    /// Whether clipping planes stay fixed to the model or follow the view.
    /// </summary>
    public enum ClippingMode
    {
        ModelBased,
        ViewBased,
        /// <summary>The environment of clipping sets that carry none of their own.</summary>
        Volume,
        Model = ModelBased
    }

    /// <summary>
    /// Camera and scene data captured when clipping planes are edited, so they can be replayed
    /// later.
    /// </summary>
    public interface IClipEnvironment
    {
        ClippingMode Mode { get; }

        /// <summary>
        /// A table of points indexed by orientation intended to determine
        /// the extremes of the scene along the six clipping axes.
        /// </summary>
        IDictionary<ClippingOrientation, IVector4> SceneAxisEndPoints { get; }

        /// <summary>
        /// Transformation corresponding to the camera at the time the
        /// clipping planes are editable.
        /// </summary>
        IMatrix4x4 CameraTransformation { get; }

        /// <summary>
        /// Vector representing the camera's y axis in uberspace when the
        /// clipping planes are editable.
        /// </summary>
        IPoint3D CameraUp { get; }

        /// <summary>
        /// Vector representing the camera's x axis in uberspace when the
        /// clipping planes are editable.
        /// </summary>
        IPoint3D CameraRight { get; }

        /// <summary>
        /// Vector representing the camera's z axis in uberspace when the
        /// clipping planes are editable.
        /// </summary>
        IPoint3D CameraDirection { get; }

        /// <summary>
        /// Parts clipped explicitly, by node ID.
        /// </summary>
        IList<string> ExplicitPartsToClip { get; set; }

        IClipEnvironment Clone();
    }
}
