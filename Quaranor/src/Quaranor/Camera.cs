/*
 * Holds a camera's world transform, its projection and clipping settings, render-filter options
 * and its attached lights, and tracks when any of these change. Position and orientation live in
 * one 4x4 matrix: Location, Direction, Up and Right are read back from it, and the moves made here
 * (Location_set, Dolly) go through AddTranslation, which marks the cached inverse matrix stale. A
 * single update flag is raised by most setters and read, optionally cleared, through NeedUpdate,
 * so a renderer can poll it once per frame. Many public properties forward to internal _get/_set
 * methods that hold the same logic.
 */
using System;
using System.Collections.Generic;
using System.Collections;
namespace Quaranor
{
    public partial class Camera
    {
        /// <summary>
        /// Set whenever m_Transform moves; while it is set, m_InverseTransform is stale and is
        /// recomputed on the next InverseTransformationMatrix_get call.
        /// </summary>
        private bool m_InverseTransformDirty;
        private Matrix4x4 m_InverseTransform;
        private Matrix4x4 m_Transform;
        private CameraProjectionType m_cameraType;
        private float m_FarClip;
        private float m_NearClip;
        private float m_projectionPlane;
        private float mZBiasSprites;
        private float mZBiasLines;
        private float m_aspectRatio;
        private float m_verticalFieldOfView;
        private float m_height;
        private float m_width;
        private float m_vpWidth;
        private float m_vpHeight;
        /// <summary>
        /// Per-axis scale; CheckScaling multiplies its X and Y by a requested factor and compares
        /// them against m_maxScale.
        /// </summary>
        private Point3D m_cameraScale;

        private double m_maxScale;

        /// <summary>
        /// A struct held directly as a field, so InsertLight and EraseLight mutate this field in
        /// place; a copy taken before the first Add would have no list of its own and would lazily
        /// create a separate one.
        /// </summary>
        private LightCollection m_LightContainer;
        private CameraFilterType m_Filter;

        private float m_xrayBrightness;
        private float m_outlineOutlineSurfaceDetail;
        private float m_outlineDepthDelta;
        private string m_ID;
        /// <summary>
        /// Dirty flag for renderer-visible state; raised by most setters and cleared only through
        /// NeedUpdate(true).
        /// </summary>
        private bool m_needUpdate;
        private bool m_useZOrder;
        private bool mLinesAntialias;

        public string Id
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }

        public Matrix4x4 TransformationMatrix
        {
            get
            {
                return m_Transform;
            }
            set
            {
                TransformationMatrix_set(ref value);
            }
        }

        public Matrix4x4 InverseTransformationMatrix
        {
            get
            {
                return InverseTransformationMatrix_get();
            }
        }

        //
        // Summary:
        //     the location of the camera
        public Point3D Location
        {
            get
            {
                return m_Transform.Translation_get();
            }
            set
            {
                Location_set(ref value);
            }
        }

        public Point3D Direction
        {
            get
            {
                return Direction_get();
            }
        }

        public Point3D Up
        {
            get
            {
                return Up_get();
            }
        }

        public Point3D Right
        {
            get
            {
                return Right_get();
            }
        }

        /// <summary>
        /// Moves the camera by delta relative to where it is now and invalidates the cached
        /// inverse; Location_set and Dolly both route their moves through here.
        /// </summary>
        public void AddTranslation(Point3D delta)
        {
            m_Transform.AddTranslation(delta);
            m_InverseTransformDirty = true;
            m_needUpdate = true;
        }

        public CameraProjectionType CameraType
        {
            get
            {
                return m_cameraType;
            }
            set
            {
                // Only a real change raises the update flag, so assigning the same projection type
                // again does not force a refresh.
                if (m_cameraType != value)
                {
                    m_cameraType = value;
                    m_needUpdate = true;
                }
            }
        }

        public float NearClipPlane
        {
            get
            {
                return m_NearClip;
            }
            set
            {
                m_NearClip = value;
                m_needUpdate = true;
            }
        }

        public float FarClipPlane
        {
            get
            {
                return m_FarClip;
            }
            set
            {
                m_FarClip = value;
                m_needUpdate = true;
            }
        }

        public float AspectRatio
        {
            get
            {
                return m_aspectRatio;
            }
        }

        public float VerticalFieldOfView
        {
            get
            {
                return m_verticalFieldOfView;
            }
        }

        public Point3D Scale
        {
            get
            {
                return m_cameraScale;
            }
        }

        /// <summary>
        /// Moves the camera along its own unit-length viewing direction by delta units: a positive
        /// delta moves along Direction, a negative one moves back, and zero is a no-op that leaves
        /// the update flag untouched.
        /// </summary>
        public void Dolly(double delta)
        {
            if (delta != 0)
            {
                Point3D v = Direction_get() * delta;
                AddTranslation(v);
                m_InverseTransformDirty = true;
                m_needUpdate = true;
            }
        }

        /// <summary>
        /// Reports whether scaling by scaleFactor keeps both X and Y strictly below m_maxScale,
        /// with the enhanced-quality filter doubling the effective scale. For example, with X =
        /// 100, scaleFactor 2 and ENHANCEDQUALITY, the X test uses 100 * 2 * 2 = 400, so m_maxScale
        /// must exceed 400 (and the Y test must also pass) for true.
        /// </summary>
        public bool CheckScaling(double scaleFactor)
        {
            int filterMult;
            if (m_Filter == CameraFilterType.ENHANCEDQUALITY)
            {
                filterMult = 2;
            }
            else
            {
                filterMult = 1;
            }

            if (m_cameraScale.X_get() * scaleFactor * filterMult < m_maxScale)
            {
                if (m_cameraScale.Y_get() * scaleFactor * filterMult < m_maxScale)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns whether any flagged state changed since the last reset; pass true to consume the
        /// flag in the same call, or false to peek without clearing it.
        /// </summary>
        public bool NeedUpdate(bool reset)
        {
            bool res = m_needUpdate;
            if (reset)
            {
                m_needUpdate = false;
            }
            return res;
        }

        public void InsertLight(Light light)
        {
            m_LightContainer.Add(light);
        }

        public void EraseLight(Light light)
        {
            m_LightContainer.Remove(light);
        }

        /// <summary>
        /// Returns a fresh copy of the light list, so adding to or removing from the result leaves
        /// the camera's lights unchanged; use InsertLight and EraseLight to change them.
        /// </summary>
        public IList Lights
        {
            get
            {
                return m_LightContainer.get_IList();
            }
        }

        public CameraFilterType Filter
        {
            get
            {
                return m_Filter;
            }
            set
            {
                m_Filter = value;
                m_needUpdate = true;
            }
        }

        public float XRayBrightness
        {
            get
            {
                return m_xrayBrightness; ;
            }
            set
            {
                m_xrayBrightness = value;
                m_needUpdate = true;
            }
        }

        public float OutlineSurfaceDetail
        {
            get
            {
                return m_outlineOutlineSurfaceDetail;
            }
            set
            {
                m_outlineOutlineSurfaceDetail = value;
                m_needUpdate = true;
            }
        }

        public float OutlineDepthDelta
        {
            get
            {
                return m_outlineDepthDelta;
            }
            set
            {
                m_outlineDepthDelta = value;
                m_needUpdate = true;
            }
        }

        public bool UseZOrder
        {
            get
            {
                return m_useZOrder;
            }
            set
            {
                m_useZOrder = value;
                m_needUpdate = true;
            }
        }

        /// <summary>
        /// The z-bias and line-antialias setters do not raise the update flag, so changing only
        /// these is not reported by NeedUpdate.
        /// </summary>
        public float ZBiasSprites
        {
            get
            {
                return mZBiasSprites;
            }
            set
            {
                mZBiasSprites = value;
            }
        }

        public float ZBiasLines
        {
            get
            {
                return mZBiasLines;
            }
            set
            {
                mZBiasLines = value;
            }
        }

        public bool LinesAntialias
        {
            get
            {
                return mLinesAntialias;
            }
            set
            {
                mLinesAntialias = value;
            }
        }

        internal void Id_set(string id)
        {
            m_ID = id;
        }

        internal string Id_get()
        {
            return m_ID;
        }

        internal Matrix4x4 TransformationMatrix_get()
        {
            return m_Transform;
        }

        /// <summary>
        /// Inverts m_Transform only when the dirty flag is set and caches the result, so repeated
        /// reads between moves cost a single inversion.
        /// </summary>
        internal Matrix4x4 InverseTransformationMatrix_get()
        {
            if (!m_InverseTransformDirty)
            {
                return m_InverseTransform;
            }
            Matrix4x4 mat = m_Transform.Inverse();
            m_InverseTransform = mat;
            m_InverseTransformDirty = false;
            return m_InverseTransform;
        }

        internal Point3D Location_get()
        {
            return m_Transform.Translation_get();
        }

        /// <summary>
        /// Converts an absolute target into a relative move, delta = newPoint - current
        /// translation. Going from (1,2,3) to (4,2,0) gives a delta of (3,0,-3), which
        /// AddTranslation then applies.
        /// </summary>
        internal void Location_set(ref Point3D newPoint)
        {
            Point3D delta = -m_Transform.Translation_get() + newPoint;
            AddTranslation(delta);
            m_InverseTransformDirty = true;
            m_needUpdate = true;
        }

        /// <summary>
        /// Maps the local +Z axis through m_Transform with w = 0 so it is treated as a direction
        /// rather than a point, then normalizes it to unit length.
        /// </summary>
        internal Point3D Direction_get()
        {
            Point3D P;
            Vector4 dir;
            Vector4 localZ;

            localZ = new Vector4(0, 0, 1, 0);
            dir = (VectorOps.Multiply(ref m_Transform, ref localZ));
            dir.Normalize();
            P = new Point3D(dir.X, dir.Y, dir.Z);
            return P;
        }
        /// <summary>
        /// Maps the local +Y axis through the transform the same way as Direction_get, but the
        /// result is not normalized.
        /// </summary>
        internal Point3D Up_get()
        {
            Point3D P;
            Vector4 dir;
            Vector4 localY = new Vector4(0, 1, 0, 0);

            dir = VectorOps.Multiply(ref m_Transform, ref localY);
            P = new Point3D(dir.X, dir.Y, dir.Z);

            return P;
        }
        /// <summary>
        /// Same as Up_get for the local +X axis; the result is likewise not normalized.
        /// </summary>
        internal Point3D Right_get()
        {
            Point3D P;
            Vector4 dir;
            Vector4 localX = new Vector4(1, 0, 0, 0);
            dir = VectorOps.Multiply(ref m_Transform, ref localX);
            P = new Point3D(dir.X, dir.Y, dir.Z);
            return P;
        }

        internal float ProjectionPlane_get()
        {
            return m_projectionPlane;
        }

        internal float NearClipPlane_get()
        {
            return m_NearClip;
        }

        internal float FarClipPlane_get()
        {
            return m_FarClip;
        }

        internal float AspectRatio_get()
        {
            return m_aspectRatio;
        }

        internal float VerticalFieldOfView_get()
        {
            return m_verticalFieldOfView;
        }

        internal CameraProjectionType CameraType_get()
        {
            return m_cameraType;
        }

        /// <summary>
        /// Mirrors the CameraType setter, raising the update flag only on an actual change.
        /// </summary>
        internal void CameraType_set(CameraProjectionType type)
        {
            if (m_cameraType != type)
            {
                m_cameraType = type;
                m_needUpdate = true;
            }
        }

        internal Point3D Scale_get()
        {
            return m_cameraScale;
        }

        internal IList Lights_get()
        {
            return m_LightContainer.get_IList();
        }

        internal CameraFilterType Filter_get()
        {
            return m_Filter;
        }

        internal void Filter_set(CameraFilterType filter)
        {
            m_Filter = filter;
            m_needUpdate = true;
        }

        internal void XRayBrightness_set(float scale)
        {
            m_xrayBrightness = scale;
            m_needUpdate = true;
        }

        internal float XRayBrightness_get()
        {
            return m_xrayBrightness;
        }

        internal void OutlineSurfaceDetail_set(float epsilon)
        {
            m_outlineOutlineSurfaceDetail = epsilon;
            m_needUpdate = true;
        }

        internal float OutlineSurfaceDetail_get()
        {
            return m_outlineOutlineSurfaceDetail;
        }

        internal void OutlineDepthDelta_set(float epsilon)
        {
            m_outlineDepthDelta = epsilon;
            m_needUpdate = true;
        }

        internal float OutlineDepthDelta_get()
        {
            return m_outlineDepthDelta;
        }

        internal void UseZOrder_set(bool value)
        {
            m_useZOrder = value;
            m_needUpdate = true;
        }

        internal bool UseZOrder_get()
        {
            return m_useZOrder;
        }

        internal void ZBiasLines_set(float v)
        {
            mZBiasLines = v;
        }

        internal float ZBiasLines_get()
        {
            return mZBiasLines;
        }

        internal void ZBiasSprites_set(float v)
        {
            mZBiasSprites = v;
        }
        internal float ZBiasSprites_get()
        {
            return mZBiasSprites;
        }

        internal void LinesAntialias_set(bool value)
        {
            mLinesAntialias = value;
        }

        internal bool LinesAntialias_get()
        {
            return mLinesAntialias;
        }

    }// class Camera


}// namespace Quaranor
