using System;
using System.Collections.Generic;
using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Common.Visualization;
using RallaLia.PKM.Framework.Utility;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Interaction
{
    /// <summary>
    /// Provides an implementation of the object picking algorithm.
    /// </summary>
    internal sealed class ObjectPicker
    {
        #region Private read-only data members
        private readonly IKnowledgeObjectContext m_Context;
        private readonly IHaveNonInteractiveWorkspaceObjects m_IHaveNonInteractiveWorkspaceObjects;
        private readonly I3DWorkspaceFactory m_WorkspaceFactory;
        private readonly I3DPrimitivesFactory m_PrimitivesFactory;
        #endregion Private read-only data members

        #region Public constructors
        /// <summary>
        /// Creates an object picker instance. The object picker uses the 3D 
        /// workspace associated with the current knowledge object context 
        /// instance to pick.
        /// </summary>
        /// <param name="context"> The knowledge object context whose visible
        /// objects are candidates to be picked. The context's viewport should 
        /// have room for at least one pixel. Cannot be null.</param>
        /// <exception cref="ArgumentNullException"> The context parameter is 
        /// null.</exception>
        public ObjectPicker(
            IKnowledgeObjectContext context,
            IHaveNonInteractiveWorkspaceObjects iHaveNonInteractiveWorkspaceObjects,
            I3DWorkspaceFactory workspaceFactory,
            I3DPrimitivesFactory primitivesFactory)
        {
            // All four dependencies are required; a null one throws ArgumentNullException before
            // any field is set.
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(iHaveNonInteractiveWorkspaceObjects, "iHaveNonInteractiveWorkspaceObjects");
            Precondition.ArgumentNotNull(workspaceFactory, "workspaceFactory");
            Precondition.ArgumentNotNull(primitivesFactory, "primitivesFactory");

            m_Context = context;
            m_IHaveNonInteractiveWorkspaceObjects = iHaveNonInteractiveWorkspaceObjects;
            m_WorkspaceFactory = workspaceFactory;
            m_PrimitivesFactory = primitivesFactory;
        }
        #endregion Public constructors

        #region Public interface

        /// <summary>
        /// Invokes the picking algorithm.
        /// </summary>
        /// <param name="point"> The point where the picking operation takes 
        /// place. Should be a window coordinate (relative to the top left corner of the 
        /// associated window.</param>
        /// <returns> Returns an instance containg the results of the picking operation.
        /// If there is no object at the given point then returns null.</returns>
        public Pick Pick(Point point)
        {
            // Default filter used by every caller that gives none; it never includes Invisible, so
            // the range check in the overload always passes.
            return Pick(point, PickedObjectFilter.ThisNodeVpc | PickedObjectFilter.MovingPartsVpc | PickedObjectFilter.BaseUnitVpc | PickedObjectFilter.CalloutVoxels);
        }

        /// <summary>
        /// Invokes the picking algorithm.
        /// </summary>
        /// <param name="point"> The point where the picking operation takes 
        /// place. Should be a window coordinate (relative to the top left corner of the 
        /// associated window.</param>
        /// <param name="pickedObjectFilter"> The popertes of the sought voxel.</param>
        /// <returns> Returns an instance containg the results of the picking operation.
        /// If there is no object at the given point then returns null.</returns>
        /// <exception cref="ArgumentOutOfRangeException"> pickedObjectFilter
        /// includes invisible objects.</exception>
        public Pick Pick(Point point, PickedObjectFilter pickedObjectFilter)
        {
            // Every other filter combination is accepted; asking for invisible objects throws
            // ArgumentOutOfRangeException before any visibility is changed.
            Precondition.ArgumentRange(
                (pickedObjectFilter & PickedObjectFilter.Invisible) == 0,
                "The picking operation must not attempt to pick invisible objects.");
            // Holds only the objects this call hid, so the finally block restores exactly those
            // and leaves objects that were already hidden untouched.
            List<IWorkspaceObject> invisibleObjects = new List<IWorkspaceObject>();
            try
            {
                // Non-interactive objects are hidden for the duration of the pick so they cannot
                // be hit and cover the part under the pointer.
                foreach (IWorkspaceObject workspaceObject in m_IHaveNonInteractiveWorkspaceObjects.GetNonInteractiveWorkspaceObjects())
                {
                    if (workspaceObject.Visible)
                    {
                        workspaceObject.Visible = false;
                        invisibleObjects.Add(workspaceObject);
                    }
                }
                return PickImpl(point, pickedObjectFilter);
            }
            finally
            {
                // Runs whether PickImpl returns or throws, so the workspace is never left with
                // those objects hidden.
                foreach (IWorkspaceObject workspaceObject in invisibleObjects)
                {
                    workspaceObject.Visible = true;
                }
            }
        }
        #endregion Public interface

        #region Private implementation
        /// <summary>
        /// Returns null when the point hits no voxel; otherwise returns a Pick holding the hit vpc
        /// and its world location.
        /// </summary>
        private Pick PickImpl(Point point, PickedObjectFilter pickedObjectFilter)
        {
            IPickedObject pickedObject = m_WorkspaceFactory.CreatePickedObject();
            pickedObject.Filter = pickedObjectFilter;
            // The point must be in client coordinates of the active viewport, relative to its top
            // left corner.
            pickedObject.Set(m_Context.ActiveViewport.Client, point.X, point.Y);
            // Checked before reading VPC and Position, which are only read once a voxel has been
            // hit.
            if (!pickedObject.PointsToAVoxel()) return null;
            IVPixelCube vpc = pickedObject.VPC;
            IPoint3D worldLocation = GetWorldLocation(vpc, pickedObject.Position, m_PrimitivesFactory);
            // The unlikely event that we point at a hypothetically picked 
            // vpc but nothing will be displayed if this happens. Better not 
            // to pick anything.
            if (!pickedObject.PointsToAVoxel()) return null;
            // vpc and worldLocation must both be non-null here, because the Pick constructor
            // rejects null.
            return new Pick(
                vpc,
                worldLocation);
        }

        /// <summary>
        /// Converts the integer model-space position to world space using the vpc's local
        /// transform, size and scale, then returns it as the translation of a fresh matrix.
        /// </summary>
        private static IPoint3D GetWorldLocation(IVPixelCube vpc, IPointInt3D intPosition, I3DPrimitivesFactory primitivesFactory)
        {
            IMatrix4x4 matrix = primitivesFactory.CreateMatrix4x4();
            IPoint3D point = CoordinateConverter.ModelToWorld(intPosition, vpc.TransformationMatrixLocal, vpc.Size, vpc.LocalScale);
            matrix.AddTranslation(point);
            return matrix.Translation;
        }
        #endregion Private implementation
    }
}
