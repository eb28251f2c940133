using System.Drawing;
using System.Drawing.Drawing2D;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;
using EventArgs = System.EventArgs;
using IMatrix4x4 = RallaLia.Extensibility.N3D.IMatrix4x4;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints
{
    /// <summary>
    /// Base for gizmos drawn in object space; keeps an offset transform and a cached final
    /// transform that maps object-space points to screen pixels.
    /// </summary>
    internal abstract class GizmoItem : Gizmo
    {
        private bool m_UseScaleCorrection = true;

        private IMatrix4x4 m_OffsetTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

        private IMatrix4x4 m_FinalTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

        public GizmoItem() { }

        /// <summary>
        /// Returns where the constrained part would sit at this end point, placed relative to the
        /// static part's current world position.
        /// </summary>
        public IPoint3D FindVirtualConstrainedPartLocation(IPhysicalConstraint constraint, IConstraintPoint endPoint)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.ArgumentNotNull(endPoint, "endPoint");
            // Offset of the constrained part from the static part as stored for this end point;
            // e.g. constrained at (5,2,0) and static at (1,2,0) gives (4,0,0).
            IPoint3D diffrence = N3DFactory.PrimitivesFactory.CreatePoint3D(endPoint.ConstrainedPartMatrix.Translation.X, endPoint.ConstrainedPartMatrix.Translation.Y, endPoint.ConstrainedPartMatrix.Translation.Z);

            diffrence.Subtract(endPoint.StaticPartMatrix.Translation);

            IPoint3D vitualPartCenter = N3DFactory.PrimitivesFactory.CreatePoint3D(constraint.StaticPart.Part.WorldTransform.Translation.X, constraint.StaticPart.Part.WorldTransform.Translation.Y, constraint.StaticPart.Part.WorldTransform.Translation.Z);

            // Adding that offset to the static part's live position keeps the marker correct after
            // the static part has moved.
            vitualPartCenter.Add(diffrence);
            return vitualPartCenter;
        }

        protected bool UseScaleCorrection
        {
            get { return m_UseScaleCorrection; }
            // Changing the flag rebuilds the final transform at once, so the next paint uses the
            // new scale.
            set
            {
                m_UseScaleCorrection = value;
                UpdateFinalTransform();
            }
        }

        /// <summary>
        /// Gets or sets the transform that is applied to the object before the camera transform is applied.
        /// </summary>
        protected IMatrix4x4 OffsetTransform
        {
            // A clone is returned so callers cannot change the cached matrix without going through
            // the setter.
            get { return m_OffsetTransform.Clone(); }
            set
            {
                Precondition.ArgumentNotNull(value, "value");
                // An equal matrix raises no update, which avoids rebuilding the final transform
                // and notifying listeners for nothing.
                if (!MatrixEquals(m_OffsetTransform, value))
                {
                    m_OffsetTransform = value;
                    OnTransformsUpdated(EventArgs.Empty);
                }
            }
        }

        protected IMatrix4x4 FinalTransform
        {
            // Cloned for the same reason as OffsetTransform; each read allocates, so loops should
            // read it once.
            get { return m_FinalTransform.Clone(); }
            set
            {
                Precondition.ArgumentNotNull(value, "value");
                m_FinalTransform = value;
            }
        }

        protected override void OnTransformsUpdated(EventArgs args)
        {
            // The final transform has to be rebuilt before the base raises its notification, or
            // listeners would read the stale matrix.
            UpdateFinalTransform();
            base.OnTransformsUpdated(args);
        }

        /// <summary>
        /// Transforms a single point from object space to pixel space.
        /// </summary>
        /// <param name="originalPoint">The point in object space that needs to be displayed on screen.</param>
        /// <returns>The original point transformed such that it will appear in the right location on the GraphicsDevice.</returns>
        protected PointF TransformPoint(PointF originalPoint)
        {
            // Flat shapes lie in the object's XY plane, so Z starts at 0; the depth produced by
            // the transform is dropped.
            IPoint3D transformedPoint = N3DFactory.PrimitivesFactory.CreatePoint3D(originalPoint.X, originalPoint.Y, 0);
            transformedPoint = FinalTransform.MultiplyPoint(transformedPoint);
            return new PointF((float) transformedPoint.X, (float) transformedPoint.Y);
        }

        protected GraphicsPath TransformPath(GraphicsPath path)
        {
            // Read once outside the loop because every read of FinalTransform clones the matrix.
            IMatrix4x4 transform = FinalTransform;
            IPoint3D point = N3DFactory.PrimitivesFactory.CreatePoint3D();
            PathData data = path.PathData;
            for (int i = 0; i < data.Points.Length; i++)
            {
                PointF p = data.Points[i];
                point.Set(p.X, p.Y, 0);
                point = transform.MultiplyPoint(point);
                data.Points[i] = new PointF((float) point.X, (float) point.Y);
            }
            // Returns a new path; the caller still owns and must dispose the path it passed in.
            return new GraphicsPath(data.Points, data.Types, path.FillMode);
        }

        /// <summary>
        /// Before Vista, the axes would change size as the camera moved.  In Vista, when using the DirectX
        /// viewport, this caused the axes to look slightly different than other objects.  This is because
        /// D3D uses a screen that ranges from 0.0f to 1.0f while GDI+ is in pixel coordinates, which is
        /// a lot bigger.  In all other cases the precision differences caused the axes to look exactly
        /// the same.
        /// </summary>
        private void UpdateFinalTransform()
        {
            // Order is offset, optional scale, object, inverse camera, then screen; changing it
            // changes where and how large the gizmo appears.
            m_FinalTransform = m_OffsetTransform.Clone();
            // use cameraToModel because it gives you full projection transform
            IMatrix4x4 transform = m_CameraTransform.Clone();
            if (UseScaleCorrection)
            {
                double tx = transform.Get(0, 0);
                double ty = transform.Get(1, 0);
                double tz = transform.Get(2, 0);

                // Length of the first column of the camera matrix is its scale along that axis;
                // e.g. a column of (3,4,0) gives 5. Scaling by it cancels the camera's zoom so the
                // gizmo keeps a steady size on screen.
                double scaleFactor = System.Math.Sqrt(tx*tx + ty*ty + tz*tz);
                m_FinalTransform.AddScaling(N3DFactory.PrimitivesFactory.CreatePoint3D(scaleFactor, scaleFactor, scaleFactor));
            }
            m_FinalTransform.AddTransform(m_ObjectTransform);
            m_FinalTransform.AddTransform(transform.Inverse());
            m_FinalTransform.AddTransform(m_ScreenDeviceTransform);
        }
    }
}
