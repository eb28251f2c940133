/*
 * Limits a part's rotation about the axis of its active physical constraint, turning either a
 * mouse drag or an explicit angle into a transform matrix. The drag path and the capped-angle path
 * both go through AdjustForRotationBoundary. It adds the proposed transform to the part's current
 * world transform and asks HasExceededAllowedAngle whether the resulting pose leaves the
 * start/stop range. If it does, the transform is replaced by one that puts the part at whichever
 * limit FindSnapAngle finds nearer, built by GetMatrixAtAngle. The rotation point, gain and
 * mouse-down world point are state shared by these steps and are set before a drag; the plain
 * angle overload applies no cap.
 */
using System;
using RallaLia.PKM.Framework;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.PKM.Framework.Utility;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;

namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Transforms
{
    public class RotationTransform : BaseTransform, IRotationTransform
    {
        #region Data Members

        /// <summary>
        /// Angles are rounded to this many decimals before the range comparison, so tiny floating
        /// differences at a limit do not change the result; for example 89.996 compares as 90.0.
        /// </summary>
        private static readonly int s_NumOfDecimals = 2; // 2 decimals precision for everything
        /// <summary>
        /// Inclusive bounds checked by the StartAngle and StopAngle setters. ConvertAngleTo360Base
        /// relies on angles staying in this span, so one shift of 360 brings them into 0..360.
        /// </summary>
        private static readonly int s_MinRotationLimit = -360; // left bound of maximum angle allowed to be swept by a part
        private static readonly int s_MaxRotationLimit = 360; // right bound of maximum angle allowed to be swept by a part
        /// <summary>
        /// Together with m_StopAngle this sets the allowed range. With both at their default 0,
        /// only an angle of exactly 0 counts as inside the range.
        /// </summary>
        private double m_StartAngle = 0; // start angle defines the lower bound of angles that the part will be allowed to sweep between
        private double m_StopAngle = 0; // stop angle defines the upper bound of angles that the part will be allowed to sweep between
        /// <summary>
        /// Passed unchanged into the drag rotation computation; it stays 0 until set.
        /// </summary>
        private double m_Gain = 0; // additional mouse deviations that will be taken into account when resulting in in-direction mouse up.
        /// <summary>
        /// Reference used both to measure the part's current angle and to build the pose at a given
        /// angle. The constructor and the setter both refuse null.
        /// </summary>
        private IConstraintPoint m_RotationPoint;
        /// <summary>
        /// World point under the mouse when the drag began; it is passed, together with the drag's
        /// start and end points, into the rotation computation.
        /// </summary>
        private IPoint3D m_MouseDownWorldPoint;

        #endregion

        #region Properties

        #region Interface Implementation
        #region IRotationTransform Members

        public double StartAngle
        {
            get { return m_StartAngle; }
            set 
            {
                // Throws through Precondition when the value is outside -360..360. The value is
                // stored unrounded and is rounded only when compared.
                Precondition.ArgumentRange(value >= s_MinRotationLimit && value <= s_MaxRotationLimit, "startAngle");
                m_StartAngle = value;
            }
        }

        public double StopAngle
        {
            get { return m_StopAngle; }
            set 
            {
                Precondition.ArgumentRange(value >= s_MinRotationLimit && value <= s_MaxRotationLimit, "stopAngle");
                m_StopAngle = value; 
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Write-only; set this before a drag so the mouse overload of ComputeConstrainedTransform
        /// can pass it on.
        /// </summary>
        internal double Gain
        {
            set { m_Gain = value; }
        }

        internal IPoint3D MouseDownWorldPoint
        {
            set { m_MouseDownWorldPoint = value; }
        }

        internal IConstraintPoint RotationPoint
        {
            get { return m_RotationPoint; }
            set
            {
                Precondition.ArgumentNotNull(value, "RotationPoint.Value");
                m_RotationPoint = value;
            }
        }

        #endregion

        #region Construction

        public RotationTransform(IConstraintPoint rotationPoint)
        {
            Precondition.ArgumentNotNull(rotationPoint, "rotationPoint");
            m_RotationPoint = rotationPoint;
        }

        #endregion

        #region Interface Implementation

        #region ITransform Members

        /// <summary>
        /// Turns a drag from startPoint to endPoint into a rotation about the active constraint's
        /// axis through its position, then caps it to the angle range. The active constraint must
        /// be an IPhysicalConstraint; otherwise the as-cast yields null and reading Position
        /// throws.
        /// </summary>
        public override IMatrix4x4 ComputeConstrainedTransform(IHierarchyPartNode node, IPoint3D startPoint, IPoint3D endPoint)
        {
            Precondition.ArgumentNotNull(node, "node");
            Precondition.ArgumentNotNull(startPoint, "startPoint");
            Precondition.ArgumentNotNull(endPoint, "endPoint");

            IPhysicalConstraint activeConstraint = node.Part.ActiveConstraint as IPhysicalConstraint;
            double theta;
            IMatrix4x4 transformedMatrix = PartLocationCalculator.RotateAlongAxis(activeConstraint.Position, activeConstraint.Orientation, m_MouseDownWorldPoint, 
                                                                                  startPoint, endPoint, m_Gain, out theta);

            return AdjustForRotationBoundary(node, transformedMatrix, activeConstraint);
        }

        /// <summary>
        /// Rotates by an exact angle about the constraint axis with no range check, so the result
        /// can go past the start and stop limits.
        /// </summary>
        public IMatrix4x4 ComputeConstrainedTransform(IHierarchyPartNode node, double rotationAngle)
        {
            Precondition.ArgumentNotNull(node, "node");
            
            IPhysicalConstraint activeConstraint = node.Part.ActiveConstraint as IPhysicalConstraint;

            return PartLocationCalculator.RotateAlongAxis(activeConstraint.Position, activeConstraint.Orientation, rotationAngle);
        }

        /// <summary>
        /// Gives the same rotation as the angle overload above, passed through
        /// AdjustForRotationBoundary. If the range is left, the result becomes a move to the nearer
        /// limit.
        /// </summary>
        public IMatrix4x4 ComputeConstrainedTransformWithCap(IHierarchyPartNode node, double rotationAngle)
        {
            Precondition.ArgumentNotNull(node, "node");

            IPhysicalConstraint activeConstraint = node.Part.ActiveConstraint as IPhysicalConstraint;

            return AdjustForRotationBoundary(node, ComputeConstrainedTransform(node, rotationAngle), activeConstraint);
        }

        public override IBaseTransform Clone()
        {
            // The copy shares the rotation point and takes the gain and both angles; the
            // mouse-down world point is not set on it.
            IRotationTransform clonedRotationTransform = new RotationTransform(m_RotationPoint) 
                            { Gain = this.m_Gain, StartAngle = this.m_StartAngle, StopAngle = this.m_StopAngle};

            return clonedRotationTransform;
        }

        #endregion

        #endregion

        /// <summary>
        /// Reports whether movingPartMatrix would carry the part outside the limits. It takes the
        /// part's current angle at the rotation point, shifted to 0..360, and adds the extra angle
        /// from the current world transform to movingPartMatrix. The sum is then tested against the
        /// shifted limits, inclusive at both ends.
        /// </summary>
        internal bool HasExceededAllowedAngle(IPhysicalConstraint activeConstraint, IMatrix4x4 movingPartMatrix)
        {
            Precondition.ArgumentNotNull(activeConstraint, "activeConstraint");
            Precondition.ArgumentNotNull(movingPartMatrix, "movingPartMatrix");

            // A span of a full turn or more means no limit; for example start -180 and stop 180
            // differ by 360, so this returns false.
            if (Math.Abs(m_StartAngle - m_StopAngle) >= 360)
                return false;

            double movingPartAngle = (activeConstraint as PhysicalConstraint).GetAngleTraversedByConstrainedPart(activeConstraint.ConstrainedPart.Part.WorldTransform, m_RotationPoint);
            movingPartAngle = Math.Round(movingPartAngle, s_NumOfDecimals);

            // For example, a current angle of -90 becomes 270.
            double normalizedMovingPartAngle = ConvertAngleTo360Base(movingPartAngle);

            // Signed extra angle that the proposed matrix adds on top of the current pose.
            double angleTraversedByMovingPart = ConstraintCalculator.FindRelativeAngleBetweenParts(movingPartMatrix, activeConstraint.ConstrainedPart.Part.WorldTransform, activeConstraint);
            angleTraversedByMovingPart = Math.Round(angleTraversedByMovingPart, s_NumOfDecimals);
            
            double startAngle = Math.Round(m_StartAngle, s_NumOfDecimals);
            double stopAngle = Math.Round(m_StopAngle, s_NumOfDecimals);
            double normalizedStartAngle = Math.Round(ConvertAngleTo360Base(m_StartAngle), s_NumOfDecimals);
            double normalizedStopAngle = Math.Round(ConvertAngleTo360Base(m_StopAngle), s_NumOfDecimals);

            // if angle limits haven't been normalized yet (that is they still lie in between -360 and 360) then we need to make 
            // sure that if one of the end points lies beyond the other end point we move that extended end point out 360 degrees
            // to keep the end points in their respective orders.
            if (normalizedStartAngle > normalizedStopAngle)
            {
                // Example: start -90 and stop 45 normalize to 270 and 45. Stop becomes 405, so the
                // range is 270..405, and a current angle of 30 becomes 390 and falls inside it. If
                // both raw limits are non-negative, for example 300 and 100, nothing is shifted
                // and the range is 100..300.
                if (Math.Sign(startAngle) == -1 && Math.Sign(stopAngle) != -1)
                {
                    normalizedStopAngle += 360;

                    // Only angles from 0 up to the raw stop angle are moved past the wrap; angles
                    // near 270..360 already lie in the range.
                    if (normalizedMovingPartAngle >= 0 && normalizedMovingPartAngle <= stopAngle)
                        normalizedMovingPartAngle += 360;
                }
            }
            else
            {
                // Example: start 30 and stop -10 normalize to 30 and 350. Start becomes 390, so
                // the range is 350..390, and a current angle of 10 becomes 370.
                if (startAngle > stopAngle)
                {
                    // the extended angle limit should have the same sign
                    if (Math.Sign(startAngle) != Math.Sign(stopAngle))
                    {
                        normalizedStartAngle += 360;
                        
                        if (normalizedMovingPartAngle >= 0 && normalizedMovingPartAngle <= startAngle)
                            normalizedMovingPartAngle += 360;
                    }
                }
            }

            double totalAngleTraversed = normalizedMovingPartAngle + angleTraversedByMovingPart;
            // The limits are ordered first, so the inclusive test works whichever limit is larger.
            double from = normalizedStartAngle < normalizedStopAngle ? normalizedStartAngle : normalizedStopAngle;
            double to = normalizedStartAngle < normalizedStopAngle ? normalizedStopAngle : normalizedStartAngle;

            if (totalAngleTraversed >= from && totalAngleTraversed <= to)
                return false;

            return true;
        }
        #region Framework Diagnostics

        public override void Dispose()
        {
            base.Dispose();
            m_MouseDownWorldPoint = null;
            m_RotationPoint = null;
        }

        #endregion

        /// <summary>
        /// Builds the pose the part would have at the given angle. It composes, in this order: the
        /// inverse of the rotation point's constrained-to-static matrix, the static part's world
        /// transform, and a rotation by angle about the constraint axis. Throws through Invariant
        /// when the node has no active constraint.
        /// </summary>
        private IMatrix4x4 GetMatrixAtAngle(IHierarchyPartNode node, double angle)
        {
            Precondition.ArgumentNotNull(node, "node");
            Invariant.ObjectNotNull(node.Part.ActiveConstraint, "active constraint");

            IPhysicalConstraint activeConstraint = node.Part.ActiveConstraint as IPhysicalConstraint;

            IMatrix4x4 constrainedPartToRotationPoint = m_RotationPoint.ConstrainedPartToStaticPartMatrix.Clone();

            IMatrix4x4 transform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            transform.AddTransform(constrainedPartToRotationPoint.Inverse());
            transform.AddTransform(activeConstraint.StaticPart.Part.WorldTransform);
            transform.AddTransform(PartLocationCalculator.RotateAlongAxis(activeConstraint.Position, activeConstraint.Orientation, angle));

            return transform;
        }

        /// <summary>
        /// Picks the limit, start or stop, whose pose is angularly closer to the part's current
        /// world transform. A tie keeps the start angle; for example, deviations of -5 at start and
        /// 40 at stop pick the start angle.
        /// </summary>
        private double FindSnapAngle(IHierarchyPartNode node)
        {
            Precondition.ArgumentNotNull(node, "node");

            IPhysicalConstraint activeConstraint = node.Part.ActiveConstraint as IPhysicalConstraint;

            // we gin up some matrices to find an angle that we can report the part to snap to in case the angle traversed by a part exceeds 
            // the allowed limit of -360, 360
            IMatrix4x4 matrixAtStartAngle = GetMatrixAtAngle(node, m_StartAngle);
            double startAngleDeviation = ConstraintCalculator.FindRelativeAngleBetweenParts(matrixAtStartAngle, node.Part.WorldTransform, activeConstraint);
            
            IMatrix4x4 matrixAtStopAngle = GetMatrixAtAngle(node, m_StopAngle);
            double stopAngleDeviation = ConstraintCalculator.FindRelativeAngleBetweenParts(matrixAtStopAngle, node.Part.WorldTransform, activeConstraint);

            double snapAngle = m_StartAngle;

            if (Math.Abs(stopAngleDeviation) < Math.Abs(startAngleDeviation))
                snapAngle = m_StopAngle;

            return snapAngle;
        }

        /// <summary>
        /// Moves a negative angle onto the positive turn by adding 360, for example -90 to 270 and
        /// -360 to 0. Zero and positive angles, including 360, are returned unchanged.
        /// </summary>
        private static double ConvertAngleTo360Base(double angle)
        {
            if (angle < 0)
                return angle - Math.Sign(angle) * 360;

            return angle;
        }

        /// <summary>
        /// Composes the part's world transform with the proposed transform to get the pose it would
        /// reach. When that pose stays inside the range, the transform passed in is returned
        /// unchanged.
        /// </summary>
        private IMatrix4x4 AdjustForRotationBoundary(IHierarchyPartNode node, IMatrix4x4 transform, IPhysicalConstraint physicalConstraint)
        {
            IMatrix4x4 movingPartMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            movingPartMatrix.AddTransform(node.Part.WorldTransform);
            movingPartMatrix.AddTransform(transform);

            bool hasExceededAllowedAngle = HasExceededAllowedAngle(physicalConstraint, movingPartMatrix);

            // if yes. set the matrix to snap angle
            if (hasExceededAllowedAngle)
            {
                double movingPartSnappedAngle = FindSnapAngle(node);
                IMatrix4x4 snappedtransform = GetMatrixAtAngle(node, movingPartSnappedAngle);

                // The replacement first undoes the current world transform and then applies the
                // pose at the snap limit, so applying it moves the part onto that limit.
                transform = node.Part.WorldTransform.Inverse();
                transform.AddTransform(snappedtransform);
            }

            return transform;
        }
    }
}
