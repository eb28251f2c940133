using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.JulietApplication.UserInterface.Utility.PartGizmo;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Interaction
{
    /// <summary>
    /// Provides operations for moving 3D points relative to the camera.
    /// </summary>
    internal sealed class CameraRelativeRelocator : ICameraRelativeRelocator
    {
        #region Member Variables

        private readonly IKnowledgeObjectContext m_Context;
        private readonly I3DPrimitivesFactory m_PrimitivesFactory;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="context">Referenced context for this operation.</param>
        /// <param name="primitivesFactory">Graphical primitives factory.</param>
        public CameraRelativeRelocator(IKnowledgeObjectContext context, I3DPrimitivesFactory primitivesFactory)
        {
            Precondition.ArgumentNotNull(context, "context");
            Precondition.ArgumentNotNull(primitivesFactory, "primitivesFactory");

            m_Context = context;
            m_PrimitivesFactory = primitivesFactory;
        }
        #endregion

        #region ICameraRelativeRelocator members

        /// <summary>
        /// Gets 3D point located in the given position relative to camera that 
        /// visually represents the same point as the given point.
        /// </summary>
        /// <param name="oldWorldRelativePoint3D">Old world relative position.</param>
        /// <param name="oldCameraRelativePoint2D">Old camera relative position.</param>
        /// <param name="newCameraRelativePoint2D">New camera relative position.</param>
        /// <returns>
        /// World relative position that matches the movement.
        /// </returns>
        public IPoint3D Relocate(IPoint3D oldWorldRelativePoint3D, Point oldCameraRelativePoint2D, Point newCameraRelativePoint2D)
        {
            Precondition.ArgumentNotNull(oldWorldRelativePoint3D, "oldWorldRelativePoint3D");

            // The cast requires the context to be the concrete KnowledgeObjectContext, so any
            // other implementation of the interface throws InvalidCastException.
            IPoint3D worldRelativeOffset3D = GizmoMath.ComputeWorldOffset((KnowledgeObjectContext)m_Context, oldCameraRelativePoint2D, newCameraRelativePoint2D);

            // Two translations are applied to a new matrix, so the result is the old point plus
            // the screen-derived world offset. For example, (1,2,3) with an offset of (0.5,0,-1)
            // gives (1.5,2,2).
            IMatrix4x4 matrix = m_PrimitivesFactory.CreateMatrix4x4();
            matrix.AddTranslation(oldWorldRelativePoint3D);
            matrix.AddTranslation(worldRelativeOffset3D);

            return matrix.Translation;
        }

        #endregion
    }
}
