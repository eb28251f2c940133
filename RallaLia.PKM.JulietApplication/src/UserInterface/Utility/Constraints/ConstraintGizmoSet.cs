/*
 * Groups the on-screen helpers for one physical constraint: a local axis set, two rotation disks,
 * an end point range gizmo and an optional tolerance gizmo. UpdateObjectTransforms recomputes
 * their object transforms from the constraint's geometry, both at construction and whenever the
 * constraint reports a position change. A child that raises TransformUpdated marks the set as
 * changed, and only then does the set broadcast its own update. Camera transform and screen size
 * flow the other way, pushed from the set to every child in OnTransformsUpdated. Nothing is
 * painted until the constraint has a static part.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Extensibility.Plugins.Tasks.Constraints;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Transforms;
using RallaLia.PKM.Framework.ObjectManagement.GuideManagement;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility.Constraints
{
    internal class ConstraintGizmoSet : Gizmo
    {
        /// <summary>
        /// Set by any child's TransformUpdated event and cleared whenever the set broadcasts; it
        /// gates the broadcast at the end of UpdateObjectTransforms.
        /// </summary>
        private bool m_ChildTransformsChanged;
        /// <summary>
        /// Returns the same instance held in m_Constraint, typed as the interface.
        /// </summary>
        public IConstraint AssociatedConstraint
        {
            get { return m_Constraint; }
        }

        /// <summary>
        /// Never null after construction, because the constructor rejects null and anything that is
        /// not a PhysicalConstraint.
        /// </summary>
        private PhysicalConstraint m_Constraint;

        private ConstraintUtility m_ConstraintUtility;

        public bool IsInModelEditMode
        {
            get { return m_IsInModelEditMode; }
            set
            {
                // The constraint's Visible flag is rewritten on every assignment, even when the
                // mode does not change.
                m_IsInModelEditMode = value;
                if (!m_IsInModelEditMode)
                {
                    // When not in edit mode do not update tolerance visibility
                    // as it will never change until it enters edit mode and therefore it would be 
                    // useless to set its visibility.
                    m_Constraint.Visible = (m_Tolerance != null) ? m_Tolerance.Visible : false;
                }
                else
                {
                    // If we set the constraint to be invisible in normal mode then we set it to be 
                    // visible again when we enter model edit mode!!
                    m_Constraint.Visible = m_Constraint.Visible && m_Constraint.Enabled;
                }
            }
        }
        private LocalAxisSetGizmo m_ConstraintAxis = new LocalAxisSetGizmo();

        private DiskGizmo m_RotationDiskA = new DiskGizmo();

        private DiskGizmo m_RotationDiskB = new DiskGizmo();

        private EndPointGizmo m_ConstrainedPartEndPoint = new EndPointGizmo(EndPointGizmo.EndPointType.PartA);

        /// <summary>
        /// Null unless SetTolerance received non-default tolerance data; every use checks for null
        /// first.
        /// </summary>
        private ConstraintToleranceGizmo m_Tolerance;

        private bool m_IsInModelEditMode;

        public ConstraintGizmoSet(IConstraint constraint, ConstraintUtility constraintUtility)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.Check(constraint is PhysicalConstraint, "invalid constraint");
            Precondition.ArgumentNotNull(constraintUtility, "constraintUtility");
            m_Constraint = constraint as PhysicalConstraint;
            m_Constraint.PositionChanged += OnConstraintPositionChanged;
            m_ConstraintUtility = constraintUtility;
            // Subscribing before the first UpdateObjectTransforms means any TransformUpdated
            // raised during that call sets m_ChildTransformsChanged.
            foreach (Gizmo gizmo in GetAllGizmos())
            {
                gizmo.TransformUpdated += OnChildTransformsUpdated;
            }
            UpdateObjectTransforms();
        }

        private void OnConstraintPositionChanged(object sender, EventArgs e)
        {
            UpdateObjectTransforms();
        }

        /// <summary>
        /// Runs in this order: axis, disks, end points, then tolerance if present. Each step writes
        /// only its own gizmo's object transform and visibility, and a single broadcast follows if
        /// any child reported a change.
        /// </summary>
        public void UpdateObjectTransforms()
        {
            UpdateObjectTransformsForAxis();
            UpdateObjectTransformsForDisks();
            UpdateObjectTransformsForEndPoints();
            if (m_Tolerance != null)
            {
                UpdateObjectTransformsForTolerance();	
            }

            //Update the gizmos only if something really changed, just like the render-queue
            if (m_ChildTransformsChanged)
            {
                // Calling the base directly skips this class's override, so camera transform and
                // screen size are not pushed to the children again; the flag is cleared by hand
                // instead.
                base.OnTransformsUpdated(EventArgs.Empty);
                m_ChildTransformsChanged = false;
            }
        }

        public override void Paint(Graphics graphics)
        {
            Precondition.ArgumentNotNull(graphics, "graphics");
            // Without a static part nothing is drawn, the tolerance included.
            if (m_Constraint.StaticPart != null)
            {
                foreach (Gizmo gizmo in GetAllGizmos())
                {
                    // GetAllGizmos also yields the tolerance, so it is skipped here and painted
                    // separately below.
                    if (gizmo != m_Tolerance)
                    {
                        gizmo.Paint(graphics);
                    }
                }

                // The tolerance should be drawn outside the constraint gizmo set because the
                // tolerance should be visible even if the constraint gizmo are not visible  
                if (m_Tolerance != null && !m_IsInModelEditMode)
                {
                    m_Tolerance.Paint(graphics);
                }
            }
        }

        public void SetAxisVisibility(bool visible)
        {
            Invariant.ObjectNotNull(m_ConstraintAxis, "m_ConstraintAxis");
            m_ConstraintAxis.Visible = visible;
        }

        public System.Collections.Generic.ICollection<PointF> GetTransformedEndPointsOnScreen()
        {
            Invariant.ObjectNotNull(m_ConstrainedPartEndPoint, "m_ConstrainedPartEndPoint");
            return m_ConstrainedPartEndPoint.GetTransformedEndPointsOnScreen();
        }

        public void SetTolerance(PhysicalConstraintActionData data)
        {
            Precondition.ArgumentNotNull(data, "data");
            // Any previous tolerance gizmo is dropped first, so default data leaves the set with
            // no tolerance at all.
            m_Tolerance = null;
            if (!data.IsDefaultTolerance)
            {
                m_Tolerance = new ConstraintToleranceGizmo(m_Constraint, data);
                // The new gizmo missed earlier broadcasts, so it gets the current camera transform
                // and screen size here; its object transform is set on the next
                // UpdateObjectTransforms.
                m_Tolerance.CameraTransform = CameraTransform;
                m_Tolerance.ScreenSize = ScreenSize;
            }
        }

        protected override void OnTransformsUpdated(EventArgs args)
        {
            // Camera transform and screen size go to every child, the tolerance included when
            // present.
            foreach (Gizmo gizmo in GetAllGizmos())
            {
                gizmo.CameraTransform = CameraTransform;
            }

            foreach (Gizmo gizmo in GetAllGizmos())
            {
                gizmo.ScreenSize = ScreenSize;
            }
            // Clears any flag raised while the children took these values, so those changes do not
            // cause a second broadcast from UpdateObjectTransforms.
            m_ChildTransformsChanged = false;
            base.OnTransformsUpdated(args);
        }

        private void OnChildTransformsUpdated(object sender, EventArgs args)
        {
            m_ChildTransformsChanged = true;
        }

        private void UpdateObjectTransformsForAxis()
        {
            IMatrix4x4 newObjectTransform = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();

            // Starts from the constrained part's world transform, cancels its translation and
            // moves to the part's pivot point, so the axes keep the part's orientation but sit on
            // its pivot.
            newObjectTransform.AddTransform(m_Constraint.OriginalConstrainedPart.Part.WorldTransform);
            newObjectTransform.AddTranslation(newObjectTransform.Translation.Negate());
            newObjectTransform.AddTranslation(m_Constraint.OriginalConstrainedPart.Part.PivotPoint);

            m_ConstraintAxis.ObjectTransform = newObjectTransform;
        }

        private void UpdateObjectTransformsForDisks()
        {
            List<IConstraintPoint> endPoints = m_Constraint.GetAllEndPoints();
            // With no end points both disks are hidden; with one end point only disk A is updated.
            if (endPoints.Count == 0)
            {
                m_RotationDiskA.IsVisible = m_RotationDiskB.IsVisible = false;
                return;
            }
            UpdateDiskAtEndPoint(endPoints[0], m_RotationDiskA);
            //For Constraints with one EndPoint we only have one disk.
            if (endPoints.Count > 1)
            {
                UpdateDiskAtEndPoint(endPoints[1], m_RotationDiskB);
            }
        }

        private void UpdateDiskAtEndPoint(IConstraintPoint endPoint, DiskGizmo disk)
        {
            Precondition.ArgumentNotNull(endPoint, "endPoint");
            Precondition.ArgumentNotNull(disk, "disk");
            // The rotation is looked up by end point name; when none exists the disk is hidden.
            RotationTransform rotation = m_ConstraintUtility.FindRotationAtEndPoint(endPoint.Name);
            if (rotation != null)
            {
                disk.IsVisible = true;
                disk.StartDegree = rotation.StartAngle;
                disk.EndDegree = rotation.StopAngle;
                disk.SetEndPoint(m_Constraint, endPoint);

                IMatrix4x4 translation = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                // A pure translation to where the constrained part would be at this end point,
                // measured from the static part's current world position.
                translation.AddTranslation(disk.FindVirtualConstrainedPartLocation(m_Constraint, endPoint));

                // The part's offset along the guide becomes the disk's position;
                // TransformFromEndPoint shifts it by half the guide length and then applies the
                // guide transform.
                double localCenterOffset = m_Constraint.ComputePartCenterOffsetOnGuide(translation);

                IMatrix4x4 matrix = TransformFromEndPoint(localCenterOffset);
                disk.ObjectTransform = matrix;
            }
            else
            {
                disk.IsVisible = false;
            }
        }

        private void UpdateObjectTransformsForEndPoints()
        {
            // Uses the guide indicator's transformation directly; the cast throws if the indicator
            // is not a GuideIndicator.
            m_ConstrainedPartEndPoint.ObjectTransform = ((GuideIndicator) m_Constraint.Indicator).Transformation;

            List<IConstraintPoint> endPoints = m_Constraint.GetAllEndPoints();

            if (endPoints.Count == 0)
            {
                m_ConstrainedPartEndPoint.IsVisible = false;
                return;
            }
            m_ConstrainedPartEndPoint.IsVisible = true;
            IConstraintPoint endPointA = endPoints[0];
            // With a single end point both ends coincide, so start equals end and the gizmo is
            // hidden below.
            IConstraintPoint endPointB = endPointA;
            if (endPoints.Count > 1)
            {
                endPointB = endPoints[1];
            }

            // Offsets along the guide are shifted by half its length, the same shift
            // TransformFromEndPoint applies; with a guide length of 200, an offset of 30 becomes
            // −70.
            double halfConstraintLength = m_Constraint.Indicator.LineLength/2;

            IMatrix4x4 transform = FindVirtualConstrainedPartMatrix(m_Constraint, endPointA);
            m_ConstrainedPartEndPoint.StartPosition =  m_Constraint.ComputePartCenterOffsetOnGuide(transform) - halfConstraintLength;

            transform = FindVirtualConstrainedPartMatrix(m_Constraint, endPointB);
            m_ConstrainedPartEndPoint.EndPosition = m_Constraint.ComputePartCenterOffsetOnGuide(transform) - halfConstraintLength;

            // A zero-length range, such as both end points at the same guide offset, is not drawn.
            if (m_ConstrainedPartEndPoint.StartPosition == m_ConstrainedPartEndPoint.EndPosition)
            {
                m_ConstrainedPartEndPoint.IsVisible = false;
            }
        }

        private IMatrix4x4 FindVirtualConstrainedPartMatrix(IConstraint constraint, IConstraintPoint endPoint)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");
            Precondition.ArgumentNotNull(endPoint, "endPoint");
            IMatrix4x4 transform = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();

            // Uses the end point gizmo's inherited helper: the static part's world position plus
            // the difference between the constrained and static part translations stored on the
            // end point.
            transform.AddTranslation(m_ConstrainedPartEndPoint.FindVirtualConstrainedPartLocation(m_Constraint, endPoint));
            return transform;
        }

        /// <summary>
        /// An iterator, so m_Tolerance is read again on each enumeration; the order is axis, end
        /// point, disk A, disk B, then tolerance.
        /// </summary>
        private IEnumerable<Gizmo> GetAllGizmos()
        {
            yield return m_ConstraintAxis;
            yield return m_ConstrainedPartEndPoint;
            yield return m_RotationDiskA;
            yield return m_RotationDiskB;
            if (m_Tolerance != null)
            {
                yield return m_Tolerance;
            }
        }

        private IMatrix4x4 TransformFromEndPoint(double projectedPosition)
        {
            IMatrix4x4 matrix = KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            // Moves along the guide's local Y by the offset minus half the guide length, then
            // applies the guide transform; an offset of 150 on a length of 200 gives Y = 50.
            matrix.AddTranslation(KnowledgeObjectContext.N3DFactory.PrimitivesFactory.CreatePoint3D(0, (projectedPosition - m_Constraint.Indicator.LineLength/2), 0));
            matrix.AddTransform(((GuideIndicator) m_Constraint.Indicator).Transformation);
            return matrix;
        }

        private void UpdateObjectTransformsForTolerance()
        {
            Invariant.ObjectNotNull(m_Tolerance, "m_Tolerance");
            // The tolerance gizmo computes its own placement from the constraint.
            m_Tolerance.UpdateObjectTransforms(m_Constraint);
        }
    }
}
