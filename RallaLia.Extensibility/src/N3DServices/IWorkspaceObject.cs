using System;
using System.CodeDom;

using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.KnowledgeObject.Clipping;

namespace RallaLia.Extensibility.N3DServices
{
    /// <summary>
    /// A disposable object placed in a workspace. It carries its name, visibility, highlighting,
    /// transform, material, paint and clipping state.
    /// </summary>
    public interface IWorkspaceObject : IDisposable
    {
        string Name { get; set; }
        bool Visible { get; set; }
        /// <summary>
        /// Write-only, so callers cannot read the current highlight color back.
        /// </summary>
        System.Drawing.Color HighlightColor { set; }
        bool Highlighted { get; set; }

        /// <summary>
        /// This is read-only; change it through SetWorldTransform or AddWorldTransform so the
        /// fireEvent choice is applied.
        /// </summary>
        IMatrix4x4 WorldTransform { get; }

        IPoint3D Location { get; }

        /// <summary>
        /// Gets the bounding box around this WorkspaceObject
        /// </summary>
        ICubeInt3D BoundingBox { get; }

        /// <summary>
        /// Returns the number of Voxels at the time of creation of this object. This
        /// number differs from the number of voxels because of clipping etc
        /// </summary>
        int VoxelCount { get; }

        /// <summary>
        /// Material, Painted and PaintColor together decide how the object is drawn.
        /// </summary>
        IVPCMaterial Material { get; set; }
        bool Painted { get; set; }
        IColor PaintColor { get; set; }

        void DeleteAllClipPlanes();
        /// <summary>
        /// Returns a bool, so callers can tell whether the plane was added.
        /// </summary>
        bool AddClippingPlane(IClipPlane clipPlane);

        /// <summary>
        /// SetWorldTransform replaces the current transform. AddWorldTransform applies a relative
        /// one on top of it. When fireEvent is false, listeners are not told about the change.
        /// </summary>
        void SetWorldTransform(IMatrix4x4 newTransform, bool fireEvent);
        void AddWorldTransform(IMatrix4x4 relativeTransform, bool fireEvent);

        IPoint3D LocalScale { get; set; }

        bool HighlightBoundingBox { get; set; }

        IColor BoundingBoxColor { get; set; }
        /// <summary>
        /// The object's extent as integer cube dimensions. BoundingBox is documented separately as
        /// the box around the object.
        /// </summary>
        ICubeInt3D Size { get; }

        /// <summary>
        /// BeginSetup and EndSetup are meant to be called as a pair around a batch of changes.
        /// </summary>
        void BeginSetup();
        void EndSetup();
    }
}
