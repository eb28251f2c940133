using System.Collections;
using System.Collections.Generic;
using RallaLia.Extensibility.N3D;
using System;
using System.CodeDom;
using System.Drawing;

namespace RallaLia.Extensibility.N3DServices
{

    /// <summary>
    /// Represents a scene which contains individual 3D objects represented by VPixelCubes.
    /// </summary>
    public interface IWorkspace : IDisposable
    {
        /// <summary>
        /// Gets the Quaranor Scene this workspace is modeling
        /// </summary>
        IScene Pixel3Scene { get; }

        /// <summary>
        /// Gets the list of VPixelCubes contained in this workspace
        /// </summary>
        IList VPixelCubes { get; }

        /// <summary>
        /// Inserts a VPixelCube into this workspace
        /// </summary>
        /// <param name="vpc">the VPixelCube to insert</param>
        void Insert(IVPixelCube vpc);

        /// <summary>
        /// Inserts an IWorkspaceObject into this workspace
        /// </summary>
        /// <param name="workspaceObject">the IWorkspaceObject to insert</param>
        void Insert(IWorkspaceObject workspaceObject);

        /// <summary>
        /// Removes a VPixelCube from this workspace
        /// </summary>
        /// <param name="vpc">the VPixelCube to remove</param>
        void Remove(IVPixelCube vpc);

        /// <summary>
        /// Removes an IWorkspaceObject from this workspace
        /// </summary>
        /// <param name="workspaceObject">the IWorkspaceObject to remove</param>
        void Remove(IWorkspaceObject workspaceObject);

        /// <summary>
        /// Determines whether this workspace contains the specified IWorkspaceObject
        /// </summary>
        bool Contains(IWorkspaceObject workspaceObject);

        /// <summary>
        /// Tests a whole list of workspace objects at once, as the list counterpart of Contains for
        /// a single object.
        /// </summary>
        bool ContainsRange(IList<IWorkspaceObject> workspaceObjects);

        /// <summary>
        /// Removes all VPixelCubes from this workspace
        /// </summary>
        void Clear();

        /// <summary>
        /// Selects the IWorkspaceObject at the specified screen coordinates
        /// </summary>
        /// <param name="screenLocation">the screen location to test for intersection</param>
        /// <returns>the IWorkspaceObject at the specified screen location, null if none was found</returns>
        IWorkspaceObject SelectWorkspaceObject(Point screenLocation);

        /// <summary>
        /// Selects the IWorkspaceObject at the specified screen coordinates and returns
        /// the coordinates of the intersection of the ray with voxel belonging to the
        /// IWorkspaceObject
        /// </summary>
        /// <param name="screenLocation">the screen location to test for intersection</param>
        /// <param name="pointOnWorkspaceObject">the intersection of the ray with IWorkspaceObject</param>
        /// <returns>the IWorkspaceObject at the specified screen location, null if none was found</returns>
        IWorkspaceObject SelectWorkspaceObject(Point screenLocation, out IPoint3D pointOnWorkspaceObject);

        /// <summary>
        /// Returns the bounding rectangle of the specified IWorkspaceObject
        /// </summary>
        /// <param name="workspaceObject">the IWorkspaceObject about which we need the bounding rectangle</param>
        /// <returns>the bounding rectangle of the specified IWorkspaceObject</returns>
        IRect2D GetBoundingRectangle(IWorkspaceObject workspaceObject);
    }
}
