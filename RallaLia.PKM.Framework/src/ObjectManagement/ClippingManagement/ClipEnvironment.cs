/*
 * Builds a snapshot of what clipping needs: for each of six orientations, the part corner point
 * that lies furthest in that direction, plus the active camera's up, right and direction vectors
 * and its transformation. The context constructor sets the mode first, then scans every part's
 * bounding corners through GetSceneSize and copies the camera data. The second constructor stores
 * the values it is given, and Clone uses it to build an independent copy. ExplicitPartsToClip is
 * the only member with a setter.
 */
using System.Collections.Generic;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Clipping;
using RallaLia.Extensibility.KnowledgeObject.Parts;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;

namespace RallaLia.PKM.Framework.ObjectManagement.ClippingManagement
{
    public class ClipEnvironment : IClipEnvironment
    {
        private ClippingMode m_Mode;
        /// <summary>
        /// Keyed by orientation and holding the part's own corner point, not the transformed one.
        /// It stays empty when the scene has no parts, and Clone then copies an empty map.
        /// </summary>
        private IDictionary<ClippingOrientation, IVector4> m_SceneAxisEndPoints;
        private IPoint3D m_CameraUp;
        private IPoint3D m_CameraRight;
        private IPoint3D m_CameraDirection;
        private IMatrix4x4 m_CameraTransformation;
        /// <summary>
        /// May be null. Clone keeps it null rather than turning it into an empty list.
        /// </summary>
        private IList<string> m_ExplicitPartsToClip;

        #region Public properties

        public ClippingMode Mode { get { return m_Mode; } }

        public IDictionary<ClippingOrientation, IVector4> SceneAxisEndPoints
        {
            get { return m_SceneAxisEndPoints; }
        }

        public IMatrix4x4 CameraTransformation { get { return m_CameraTransformation; } }

        public IPoint3D CameraUp { get { return m_CameraUp; } }

        public IPoint3D CameraRight { get { return m_CameraRight; } }

        public IPoint3D CameraDirection { get { return m_CameraDirection; } }

        /// <summary>
        /// The setter stores the caller's list reference without copying it, so later changes to
        /// that list show through here.
        /// </summary>
        public IList<string> ExplicitPartsToClip
        {
            get
            {
                return m_ExplicitPartsToClip;
            }
            set
            {
                m_ExplicitPartsToClip = value;
            }
        }

        #endregion

        #region Construct/Destruct

        public ClipEnvironment(IKnowledgeObjectContext context, ClippingMode mode, IList<string> explicitPartsToClip)
        {
            Precondition.ArgumentNotNull(context, "context");

            m_Mode = mode;
            m_ExplicitPartsToClip = explicitPartsToClip;

            // m_Mode must be assigned before this call, because GetSceneSize reads it to decide
            // whether corners are compared as they are or after the camera transformation.
            UpdateSceneSizeData(context);
            // Only the camera itself is null-checked, in UpdateCameraData. A null ActiveViewport
            // would fail here first.
            UpdateCameraData(context.ActiveViewport.ActiveCamera);
        }

        /// <summary>
        /// Stores every argument by reference. explicitPartsToClip is the only one that may be
        /// null.
        /// </summary>
        public ClipEnvironment(ClippingMode mode,
            IDictionary<ClippingOrientation, IVector4> sceneAxisEndPoints,
            IPoint3D cameraUp, 
            IPoint3D cameraRight, 
            IPoint3D cameraDirection, 
            IMatrix4x4 cameraTransformation,
            IList<string> explicitPartsToClip)
        {
            Precondition.ArgumentNotNull(sceneAxisEndPoints, "sceneAxisEndPoints");
            Precondition.ArgumentNotNull(cameraUp, "cameraUp");
            Precondition.ArgumentNotNull(cameraRight, "cameraRight");
            Precondition.ArgumentNotNull(cameraDirection, "cameraDirection");
            Precondition.ArgumentNotNull(cameraTransformation, "cameraTransformation");

            m_Mode = mode;
            m_SceneAxisEndPoints = sceneAxisEndPoints;
            m_CameraUp = cameraUp;
            m_CameraRight = cameraRight;
            m_CameraDirection = cameraDirection;
            m_CameraTransformation = cameraTransformation;
            m_ExplicitPartsToClip = explicitPartsToClip;
        }

        #endregion

        #region IClipEnvironment implementation

        /// <summary>
        /// Rebuilds each vector and point from its components and takes the matrix through its own
        /// Clone, so moving the original's points does not affect the copy. Part names are copied
        /// into a new list, which keeps the two lists independent.
        /// </summary>
        public IClipEnvironment Clone()
        {
            IDictionary<ClippingOrientation, IVector4> sceneCopy = new Dictionary<ClippingOrientation, IVector4>();
            // Either constructor assigns this field, so the check holds for any instance built
            // through them.
            Invariant.ObjectNotNull( m_SceneAxisEndPoints, "m_SceneAxisEndPoints" );
            foreach (ClippingOrientation clippingPlane in m_SceneAxisEndPoints.Keys)
            {
                sceneCopy.Add( clippingPlane, 
                    N3DFactory.PrimitivesFactory.CreateVector4( 
                    m_SceneAxisEndPoints[clippingPlane].X, 
                    m_SceneAxisEndPoints[clippingPlane].Y, 
                    m_SceneAxisEndPoints[clippingPlane].Z, 
                    m_SceneAxisEndPoints[clippingPlane].W ) );
            }

            IList<string> partListCopy = null;
            if (m_ExplicitPartsToClip != null)
            {
                partListCopy = new List<string>();
                foreach (string partName in m_ExplicitPartsToClip)
                {
                    partListCopy.Add(partName);
                }
            }

            Invariant.ObjectNotNull( m_CameraUp, "m_CameraUp" );
            Invariant.ObjectNotNull( m_CameraRight, "m_CameraRight" );
            Invariant.ObjectNotNull( m_CameraDirection, "m_CameraDirection" );
            Invariant.ObjectNotNull( m_CameraTransformation, "m_CameraTransformation" );

            return new ClipEnvironment(
                m_Mode,
                sceneCopy,
                N3DFactory.PrimitivesFactory.CreatePoint3D( m_CameraUp.X, m_CameraUp.Y, m_CameraUp.Z ),
                N3DFactory.PrimitivesFactory.CreatePoint3D( m_CameraRight.X, m_CameraRight.Y, m_CameraRight.Z ),
                N3DFactory.PrimitivesFactory.CreatePoint3D(m_CameraDirection.X, m_CameraDirection.Y, m_CameraDirection.Z ),
                m_CameraTransformation.Clone(),
                partListCopy
                );
        }

        #endregion

        #region Private methods

        private void UpdateSceneSizeData(IKnowledgeObjectContext context)
        {
            Precondition.ArgumentNotNull(context, "context");

            GetSceneSize(context,
                out m_SceneAxisEndPoints);
        }

        /// <summary>
        /// Each vector is rebuilt from its X, Y and Z, so later camera movement leaves this
        /// snapshot unchanged.
        /// </summary>
        private void UpdateCameraData(ICamera camera)
        {
            Precondition.ArgumentNotNull(camera, "camera");

            m_CameraTransformation = camera.Transformation.Clone();

            m_CameraUp = (N3DFactory.PrimitivesFactory.CreatePoint3D(
                            camera.Up.X,
                            camera.Up.Y,
                            camera.Up.Z));

            m_CameraRight = (N3DFactory.PrimitivesFactory.CreatePoint3D(
                            camera.Right.X,
                            camera.Right.Y,
                            camera.Right.Z));

            m_CameraDirection = (N3DFactory.PrimitivesFactory.CreatePoint3D(
                            camera.Direction.X,
                            camera.Direction.Y,
                            camera.Direction.Z));
        }

        /// <summary>
        /// Keeps running minima and maxima per axis. Minima start at double.MaxValue and maxima at
        /// double.MinValue, so the first corner seen fills all six entries. For corners with X
        /// values 2, -1 and 5, the first corner sets both Left and Right, -1 then replaces Left,
        /// and 5 replaces Right. Strict comparisons mean that on a tie the earlier corner is kept.
        /// </summary>
        private void GetSceneSize(IKnowledgeObjectContext context, out IDictionary<ClippingOrientation, IVector4> sceneEndPoints)
        {
            Precondition.ArgumentNotNull(context, "context");

            sceneEndPoints = new Dictionary<ClippingOrientation, IVector4>();

            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double minZ = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            double maxZ = double.MinValue;

            // go through all parts in the scene
            foreach (IHierarchyPartNode part in context.KnowledgeObject.AvailableParts.Values)
            {
                // get the bounding box information for this part.
                List<IVector4> cornerList =
                    ClippingDataManager.GetBoundingCornerPoints(Hack.GetVpc((IWorkspaceObject)part.Part));

                // go through all points.
                foreach (IVector4 point in cornerList)
                {
                    IVector4 transformedPoint;

                    // In Model mode, corners are compared in their own coordinates. Otherwise each
                    // corner is multiplied by the active camera's transformation, read live from
                    // the context rather than from m_CameraTransformation, so the extremes follow
                    // the view axes.
                    if (m_Mode == ClippingMode.Model)
                    {
                        transformedPoint = point;
                    }
                    else
                    {
                        transformedPoint = point.Multiply(
                            context.ActiveViewport.ActiveCamera.Transformation);
                    }

                    // transform it using the scene's transformation data, then compare it with the current
                    // extremities..
                    if (transformedPoint.X < minX)
                    {
                        minX = transformedPoint.X;
                        // The stored value is the original corner, even when the comparison used
                        // the transformed one.
                        sceneEndPoints[ClippingOrientation.Left] = point;
                    }

                    if (transformedPoint.X > maxX)
                    {
                        maxX = transformedPoint.X;
                        sceneEndPoints[ClippingOrientation.Right] = point;
                    }

                    if (transformedPoint.Y < minY)
                    {
                        minY = transformedPoint.Y;
                        sceneEndPoints[ClippingOrientation.Bottom] = point;
                    }

                    if (transformedPoint.Y > maxY)
                    {
                        maxY = transformedPoint.Y;
                        sceneEndPoints[ClippingOrientation.Top] = point;
                    }

                    if (transformedPoint.Z < minZ)
                    {
                        minZ = transformedPoint.Z;
                        // The smallest Z maps to Front and the largest Z to Rear.
                        sceneEndPoints[ClippingOrientation.Front] = point;
                    }

                    if (transformedPoint.Z > maxZ)
                    {
                        maxZ = transformedPoint.Z;
                        sceneEndPoints[ClippingOrientation.Rear] = point;
                    }                    
                }
            }
        }

        #endregion
    }
}
