using System;
using System.Collections.Generic;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.Extensibility.Plugins.Tasks
{
    /// <summary>
    /// An interface for preserving key states of the task parts bin. (Used currently
    /// for restoring a task in the middle when user resumes performing a task after
    /// having previously paused the it.
    /// </summary>
    public interface ITaskPartsBinData : IDisposable
    {
        /// <summary>
        /// Saved bin state: each part's transform and visibility keyed by string, plus the camera.
        /// </summary>
        string Name { get; set; }

        IDictionary<string, IMatrix4x4> Parts { get; set; }
        IDictionary<string, bool> PartsVisibility { get; set; }
        IMatrix4x4 CameraTransform { get; set; }

        /// <summary>
        /// When ignorePartsLocationVisibility is true, the part locations and visibility are left
        /// out of the copy.
        /// </summary>
        ITaskPartsBinData Clone (bool ignorePartsLocationVisibility );
    }
}
