using System;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.N3DServices;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;

namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Transforms
{
    /// <summary>
    /// This class uses the <c>SimultaneousTransorms</c> to move a part in a bolt manner. Meaning, it uses the <c>TranslationTransform</c>
    /// and <c>RotationTransform</c> to move a part towards another one by rotating it at the same time. The translation move in some axis,
    /// and the rotation will be done with regard to that axis by setting the r tation axis and the translation axis both to the same value.
    /// </summary>
    public class BoltEffectTransform : SimultaneousTransforms, ILinearTransform
    {
        /// <summary>
        /// One rotation spans 0 to 360 degrees; the number of turns is applied in
        /// CalculateRotationAngle.
        /// </summary>
        private static readonly double BoltStartAngle = 0;
        private static readonly double BoltStopAngle = 360;
        /// <summary>
        /// Movements smaller than this along the axis add no rotation.
        /// </summary>
        private static readonly double MovementTolerance = 0.0005;
        private double m_NumberOfRotations = 1;
        private BoltThreadType m_ThreadType = BoltThreadType.RightHanded;

        #region Properties
        /// <summary>
        /// Get/set the StartPoint of the constraintPoint
        /// </summary>
        public IConstraintPoint StartPoint
        {
            get
            {
                TranslationTransform translation = FindTranslation();
                Invariant.ObjectNotNull(translation, "translation in bolt effect");

                return translation.StartPoint;
            }
            set
            {
                TranslationTransform translation = FindTranslation();
                Invariant.ObjectNotNull(translation, "translation in bolt effect");

                translation.StartPoint = value;
            }
        }

        /// <summary>
        /// Get/set the StopPoint of the constraintPoint
        /// </summary>
        public IConstraintPoint EndPoint
        {
            get
            {
                TranslationTransform translation = FindTranslation();
                Invariant.ObjectNotNull(translation, "translation in bolt effect");

                return translation.EndPoint;
            }
            set
            {
                TranslationTransform translation = FindTranslation();
                Invariant.ObjectNotNull(translation, "translation in bolt effect");

                translation.EndPoint = value;
            }
        }

        /// <summary>
        /// Get/set the thread type for this bolt
        /// </summary>
        public BoltThreadType ThreadType
        {
            get { return m_ThreadType; }
            set { m_ThreadType = value; }
        }
        /// <summary>
        /// Get/set the number of rotations of this bolt
        /// </summary>
        public double NumberOfRotation
        {
            get { return m_NumberOfRotations; }
            set { m_NumberOfRotations = value; }
        }
        #endregion

        /// <summary>
        /// Public constructor.
        /// </summary>
        /// <param name="startPoint">A <c>IConstraintPoint</c> reference</param>
        /// <param name="endPoint">A <c>IConstraintPoint</c> reference</param>
        /// <param name="threadType">A <c>BoltThreadType</c> member</param>
        /// <param name="camera">A <c>ICamera</c> reference</param>
        /// <param name="numberOfRotations">A <c>double</c> amount</param>
        public BoltEffectTransform(
            IConstraintPoint startPoint,
            IConstraintPoint endPoint,
            BoltThreadType threadType,
            ICamera camera,
            double numberOfRotations) 
            : base(new IBaseTransform[] {
                new TranslationTransform(startPoint, endPoint, camera),
                new RotationTransform(startPoint) })
        {
            m_ThreadType = threadType;
            m_NumberOfRotations = numberOfRotations;
            // Initialize the rotation information
            RotationTransform rotation = FindRotation();
            Invariant.ObjectNotNull(rotation, "rotation in bolt effect");
            rotation.StartAngle = BoltStartAngle;
            rotation.StopAngle = BoltStopAngle;
        }

        internal BoltEffectTransform(IBaseTransform[] transforms)
            : base(transforms)
        {
        }

        /// <summary>
        /// This method uses all the transform to compute a constraint transforms
        /// between the two points.
        /// </summary>
        /// <param name="node">The node to act upon.</param>
        /// <param name="startPoint">The start point.</param>
        /// <param name="endPoint">The end point.</param>
        /// <returns>A matrix representation of the computed constrained transform.</returns>
        public override IMatrix4x4 ComputeConstrainedTransform(IHierarchyPartNode node, IPoint3D startPoint, IPoint3D endPoint)
        {
            IMatrix4x4 resultingMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

            // First, take care of translation based on the overall distance traveled
            TranslationTransform translation = FindTranslation();
            Invariant.ObjectNotNull(translation, "translation in bolt effect");
            resultingMatrix.AddTransform(translation.ComputeConstrainedTransform(
                node, startPoint, endPoint));
            // The translation is checked before the rotation is added, so a failure points to the
            // translation step.
            Invariant.Check(resultingMatrix.IsInvertible(), "translation in bolt not invertible");

            // Now, continue with the rotation if the translation moved the part far enough.
            double distanceTravelled = FindDistanceTravelledBasedOnTranslationTransform(
                node, resultingMatrix);
            if (Math.Abs(distanceTravelled) < MovementTolerance)
            {
                return resultingMatrix;
            }

            // Get the change in the translation based on the current and new
            // distance between the parts
            AddRotationOnTopOfTranslation(node, distanceTravelled, resultingMatrix);

            return resultingMatrix;
        }

        /// <summary>
        /// Recompute transform based on movement constraint. If enough movement, then add rotation effect.
        /// </summary>
        /// <param name="node">The node to act upon.</param>
        /// <param name="amount">The amount</param>
        /// <returns>The resulting computed transform.</returns>
        public IMatrix4x4 ComputeConstrainedTransform(IHierarchyPartNode node, double amount)
        {
            Precondition.ArgumentNotNull(node, "node");

            IMatrix4x4 result = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

            // Check translation part
            TranslationTransform translation = FindTranslation();
            Invariant.ObjectNotNull(translation, "translation in bolt effect");
            result.AddTransform(translation.ComputeConstrainedTransform(node, amount));
            Invariant.Check(result.IsInvertible(), "translation in bolt not invertible");

            // Here the amount is used as the travel directly, unlike the overload that measures
            // the moved position.
            if (Math.Abs(amount) >= MovementTolerance)
            {
                // Add in the rotation effect if there is enough movement by the translation
                // above.
                AddRotationOnTopOfTranslation(node, amount, result);
            }

            return result;
        }
        
        /// <summary>
        /// Recompute transform based on movement constraint. If enough movement, then add rotation effect.
        /// </summary>
        /// <param name="node">The node to act upon.</param>
        /// <param name="forceVector">The movement constraint used to calculate a move.</param>
        /// <returns>The resulting computed transform.</returns>
        public IMatrix4x4 ComputeConstrainedTransform(IHierarchyPartNode node, IPoint3D forceVector)
        {
            Precondition.ArgumentNotNull(node, "node");
            Precondition.ArgumentNotNull(forceVector, "forceVector");

            TranslationTransform translationTransform = FindTranslation();
            Invariant.ObjectNotNull(translationTransform, "translation");
            IMatrix4x4 result = translationTransform.ComputeConstrainedTransform(node, forceVector);

            double distanceTravelled = FindDistanceTravelledBasedOnTranslationTransform(
                node, result);
            if (Math.Abs(distanceTravelled) <= MovementTolerance)
            {
                return result;
            }

            // finding if the force vector will exceed the end point distance between parts
            double currentDistance = FindCurrentDistanceBetweenParts(node);
            // How far each end of the travel range lies from the current position, both signed.
            double diffToMinimumDistance = StartPoint.DistanceBetweenParts - currentDistance;
            double diffToMaxDistance = EndPoint.DistanceBetweenParts - currentDistance;

            double travelDistanceForRotation = distanceTravelled;
            // When the move overshoots an end, only the overshoot turns the part. From 2 with the
            // start at 1, a move of -3 turns for -2. A move that stays inside the range keeps the
            // full travel.
            if (Math.Sign(distanceTravelled) == Math.Sign(diffToMinimumDistance) &&
                Math.Abs(distanceTravelled) > Math.Abs(diffToMinimumDistance))
            {
                travelDistanceForRotation =
                    Math.Sign(distanceTravelled) * (Math.Abs(distanceTravelled)
                                                    - Math.Abs(diffToMinimumDistance));
            }
            else if (Math.Sign(distanceTravelled) == Math.Sign(diffToMaxDistance) &&
                     Math.Abs(distanceTravelled) > Math.Abs(diffToMaxDistance))
            {
                travelDistanceForRotation =
                    Math.Sign(distanceTravelled) * (Math.Abs(distanceTravelled)
                                                    - Math.Abs(diffToMaxDistance));
            }

            AddRotationOnTopOfTranslation(node, travelDistanceForRotation, result);

            return result;
        }

        #region IBaseConstraint Implementation
        /// <summary>
        /// Performs a deep copy of this transform from start to finish.
        /// </summary>
        /// <returns>The cloned transform.</returns>
        public override IBaseTransform Clone()
        {
            IBaseTransform[] cloneArray = new IBaseTransform[2];
            // The clone is built from its two parts directly, and the rotation range is set again
            // on the copy.
            cloneArray[0] = FindTranslation().Clone() as TranslationTransform;
            cloneArray[1] = FindRotation().Clone() as RotationTransform;

            RotationTransform rotation = cloneArray[1] as RotationTransform;
            Invariant.ObjectNotNull(rotation, "rotation in bolt effect");
            rotation.StartAngle = BoltStartAngle;
            rotation.StopAngle = BoltStopAngle;

            // The object initializer copies the turn count and thread type, which the internal
            // constructor does not set.
            return new BoltEffectTransform(cloneArray)
            {
                m_NumberOfRotations = this.m_NumberOfRotations,
                m_ThreadType = this.m_ThreadType
            };
        }

        #endregion

        /// <summary>
        /// Compute the transform for the outer border of this transform
        /// </summary>
        /// <param name="constraint">The constraint this transform belongs to.</param>
        public void UpdateOuterBoundaryMatrix(IPhysicalConstraint constraint)
        {
            Precondition.ArgumentNotNull(constraint, "constraint");

            TranslationTransform translation = FindTranslation();
            Invariant.ObjectNotNull(translation, "translation");

            // Build matrix
            IMatrix4x4 resultMatrix = translation.StartPoint.ConstrainedPartMatrix;
            // A positive value means the end point is farther apart than the start point.
            double distanceTraveled = translation.EndPoint.DistanceBetweenParts -
                translation.StartPoint.DistanceBetweenParts;
            resultMatrix.AddTransform(PartLocationCalculator.TranslateAlongAxis(
                constraint.Orientation, distanceTraveled));
            // The end matrix gets the rotation, and is stored, only when there is travel;
            // for zero travel nothing is written back.
            if (distanceTraveled != 0)
            {
                RotationTransform rotation = FindRotation();
                Invariant.ObjectNotNull(rotation, "rotation in bolt effect");

                double rotationAngle = CalculateRotationAngle(distanceTraveled);
                if (m_ThreadType == BoltThreadType.RightHanded)
                {
                    // A right-handed thread turns by the negative angle for a positive travel.
                    rotationAngle = -1.0 * (rotationAngle);
                }
                resultMatrix.AddTransform(PartLocationCalculator.RotateAlongAxis(
                    constraint.Position, constraint.Orientation, rotationAngle));
                translation.EndPoint.ConstrainedPartMatrix = resultMatrix;
            }
        }

        #region Helper Functions
        /// <summary>
        /// Find the translation transform from the list of transforms in the transform
        /// </summary>
        private TranslationTransform FindTranslation()
        {
            TranslationTransform translation = null;
            foreach (IBaseTransform transform in Transforms)
            {
                if (transform is TranslationTransform)
                {
                    translation = transform as TranslationTransform;

                    break;
                }
            }

            return translation;
        }
        /// <summary>
        /// Find the rotation transform from the list of transforms in the transform
        /// </summary>
        private RotationTransform FindRotation()
        {
            RotationTransform rotation = null;
            foreach (IBaseTransform transform in Transforms)
            {
                if (transform is RotationTransform)
                {
                    rotation = transform as RotationTransform;

                    break;
                }
            }

            return rotation;
        }
        /// <summary>
        /// Calculates the total angle rotated.
        /// </summary>
        /// <param name="distanceTravelled">The distance travelled.</param>
        /// <returns>The total angle rotated.</returns>
        private double CalculateRotationAngle(double distanceTravelled)
        {
            TranslationTransform translation = FindTranslation();
            Invariant.ObjectNotNull(translation, "translation");

            // Equal start and end distances would divide by zero below, so no rotation is returned
            // instead.
            if (translation.StartPoint.DistanceBetweenParts == translation.EndPoint.DistanceBetweenParts)
            {
                return 0;
            }

            double rangeDistance = Math.Abs(translation.StartPoint.DistanceBetweenParts - translation.EndPoint.DistanceBetweenParts);
            // Degrees per unit of travel. With 2 turns over a range of 10, the rate is 72, so a
            // travel of 2.5 gives 180 degrees. The sign of the travel is kept.
            double angleChange = (m_NumberOfRotations * 360) / rangeDistance;
            return distanceTravelled * angleChange;
        }

        /// <summary>
        /// Finds the distance travelled when we pass in a given translation.
        /// </summary>
        /// <param name="node">The node to work with.</param>
        /// <param name="translationTransform">The translation transform.</param>
        /// <returns>The distance travelled.</returns>
        private static double FindDistanceTravelledBasedOnTranslationTransform(
            IHierarchyPartNode node, IMatrix4x4 translationTransform)
        {
            Precondition.ArgumentNotNull(node, "node");
            Precondition.ArgumentNotNull(translationTransform, "translationTransform");

            IMatrix4x4 resultingMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

            // The part's current world transform with the new translation added gives its new
            // position, which is projected onto the constraint against the old position.
            resultingMatrix.AddTransform(((IWorkspaceObject)node.Part).WorldTransform);
            // We need to add in the new transform
            resultingMatrix.AddTransform(translationTransform);

            // Now recalculate the new distance
            return (node.Part.ActiveConstraint as PhysicalConstraint).GetPartsProjectedDistance(
                resultingMatrix.Translation, ((IWorkspaceObject)node.Part).WorldTransform.Translation);
        }

        /// <summary>
        /// Finds the current distance between the active constraints parts.
        /// </summary>
        /// <param name="node">The node to work with.</param>
        /// <returns>The current distance between the constraint's parts</returns>
        private static double FindCurrentDistanceBetweenParts(IHierarchyPartNode node)
        {
            Precondition.ArgumentNotNull(node, "node");

            return (node.Part.ActiveConstraint as PhysicalConstraint).GetPartsProjectedDistance();
        }

        /// <summary>
        /// Adds an angle of a rotation through the given axis by the given distance travelled
        /// on top of the current translation matrix.
        /// </summary>
        /// <param name="node">The node to work with.</param>
        /// <param name="distanceTravelled">The distance traveled.</param>
        /// <param name="translationTransform">The translation transform matrix.</param>
        private void AddRotationOnTopOfTranslation(IHierarchyPartNode node, double distanceTravelled, IMatrix4x4 translationTransform)
        {
            Precondition.ArgumentNotNull(node, "node");
            Precondition.ArgumentNotNull(translationTransform, "translationTransform");

            RotationTransform rotation = FindRotation();
            Invariant.ObjectNotNull(rotation, "rotation in bolt effect");

            double rotationAngleChange = CalculateRotationAngle(distanceTravelled);
            if (m_ThreadType == BoltThreadType.RightHanded)
            {
                rotationAngleChange = -1.0 * (rotationAngleChange);
            }

            // The rotation is added to the given matrix in place, after the translation, so
            // callers get both in one matrix.
            translationTransform.AddTransform(rotation.ComputeConstrainedTransform(node,
                                                                                   rotationAngleChange));

            Invariant.Check(translationTransform.IsInvertible(), "result in bolt not invertible");
        }
        #endregion
    }
}
