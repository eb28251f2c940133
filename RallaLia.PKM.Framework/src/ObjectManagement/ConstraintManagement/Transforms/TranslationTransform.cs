/*
 * Limits a part to sliding along the axis of its active physical constraint, turning a mouse drag,
 * a fixed amount or a force vector into a translation matrix. A drag delta is first mapped through
 * the camera's transformation and then reduced to motion along the axis; a force vector is
 * projected onto the axis as a scalar amount. The drag and force results then pass through
 * AdjustForEndPointLimitation. That step measures the projected distance between the two
 * constrained parts after the move. If the distance falls outside the span set by the two
 * constraint points and the crossed point snaps, the transform is replaced by one placing the part
 * at that point.
 */
using System;
using RallaLia.PKM.Framework;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.N3DServices;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;

namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Transforms
{
    public class TranslationTransform : BaseTransform, ILinearTransform
    {
        #region Data Members

        /// <summary>
        /// The DistanceBetweenParts values of the start and end points bound the allowed slide.
        /// Their order does not matter, because the limit code takes the smaller and larger value.
        /// </summary>
        private IConstraintPoint m_StartPoint;
        private IConstraintPoint m_EndPoint;
        /// <summary>
        /// Used only to map drag deltas through the camera's transformation.
        /// </summary>
        private ICamera m_Camera;

        #endregion

        #region Properties

        #region Interface Implementation
        #region ILinearTransform Members

        /// <summary>
        /// The setters accept any value, but both points must be non-null whenever a drag or force
        /// transform is computed, because the limit step reads them.
        /// </summary>
        public IConstraintPoint StartPoint
        {
            get { return m_StartPoint; }
            set { m_StartPoint = value; }
        }

        public IConstraintPoint EndPoint
        {
            get { return m_EndPoint; }
            set { m_EndPoint = value; }
        }
        #endregion
        #endregion

        #endregion

        #region Construction

        /// <summary>
        /// All three arguments are required; the camera reference is kept and used for every drag.
        /// </summary>
        public TranslationTransform(IConstraintPoint startPoint, IConstraintPoint endPoint, ICamera camera)
        {
            Precondition.ArgumentNotNull(startPoint, "startPoint");
            Precondition.ArgumentNotNull(endPoint, "stopPoint");
            Precondition.ArgumentNotNull(camera, "camera");

            m_StartPoint = startPoint;
            m_EndPoint = endPoint;
            m_Camera = camera;
        }

        #endregion

        #region Interface Implementation

        #region ITransform Members

        /// <summary>
        /// Turns a screen drag into a slide along the active constraint's axis through its
        /// position, then applies the end-point limit. The active constraint must be an
        /// IPhysicalConstraint.
        /// </summary>
        public override IMatrix4x4 ComputeConstrainedTransform(IHierarchyPartNode node, IPoint3D startPoint, IPoint3D endPoint)
        {
            Precondition.ArgumentNotNull(node, "node");
            Precondition.ArgumentNotNull(startPoint, "startPoint");
            Precondition.ArgumentNotNull(endPoint, "stopPoint");

            #region Compute the desired translation to be applied to the moving part

            // convert the world points to camera space
            IMatrix4x4 worldToCameraMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            // The camera transform is followed by its own translation negated, so the drag delta,
            // which is a direction rather than a position, is not offset by the camera's location.
            worldToCameraMatrix.AddTransform(m_Camera.Transformation);
            worldToCameraMatrix.AddTranslation(N3DFactory.PrimitivesFactory.CreatePoint3D(-m_Camera.Transformation.Translation.X, -m_Camera.Transformation.Translation.Y, -m_Camera.Transformation.Translation.Z));
            // freaky bit : if we do not negate the y axis for translation, y delta should go from start point to end point 
            // but it does not and big v exists as default
            IPoint3D translation = N3DFactory.PrimitivesFactory.CreatePoint3D(endPoint.X - startPoint.X,
                startPoint.Y - endPoint.Y, endPoint.Z - startPoint.Z);
            // Example: start (10, 20, 0) and end (15, 12, 0) give the delta (5, 8, 0), with Y
            // taken as start minus end. The delta is then mapped through the camera matrix.
            IPoint3D worldTranslation = worldToCameraMatrix.MultiplyPoint(translation);
            #endregion

            #region Apply the translation and transform the moving part to desired new location

            IMatrix4x4 transformationMatrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            IPhysicalConstraint constraint = node.Part.ActiveConstraint as IPhysicalConstraint;
            double distanceBetweenTwoParts;
            transformationMatrix.AddTransform(PartLocationCalculator.TranslateAlongAxis(constraint.Position, constraint.Orientation,
                                                                                        worldTranslation, out distanceBetweenTwoParts));
            // The transform is passed by reference, so the limit step can replace it.
            AdjustForEndPointLimitation(node, ref transformationMatrix);
            
            return transformationMatrix;
            #endregion
        }

        /// <summary>
        /// Moves by an exact amount along the constraint orientation with no end-point limit, so
        /// the result can leave the allowed span.
        /// </summary>
        public IMatrix4x4 ComputeConstrainedTransform(IHierarchyPartNode node, double amount)
        {
            Precondition.ArgumentNotNull(node, "node");

            return PartLocationCalculator.TranslateAlongAxis((node.Part.ActiveConstraint as IPhysicalConstraint).Orientation, amount);
        }

        public IMatrix4x4 ComputeConstrainedTransform(IHierarchyPartNode node, IPoint3D forceVector)
        {
            Precondition.ArgumentNotNull(node, "node");
            Precondition.ArgumentNotNull(forceVector, "forceVector");

            // The force is reduced to a single signed amount along the constraint orientation; it
            // is then translated and limited in the same way as a drag.
            double amount = MathLibrary.ProjectVectorAToVectorB(forceVector, (node.Part.ActiveConstraint as IPhysicalConstraint).Orientation);
            IMatrix4x4 transform = ComputeConstrainedTransform(node, amount);

            AdjustForEndPointLimitation(node, ref transform);

            return transform;
        }

        public override IBaseTransform Clone()
        {
            // Each point is cloned through its own Clone, while the camera reference is passed on
            // as is.
            return new TranslationTransform(m_StartPoint.Clone(), m_EndPoint.Clone(), m_Camera);
        }
        #endregion

        #endregion

        #region Framework Diagnostics

        public override void Dispose()
        {
            base.Dispose();
            m_Camera = null;
            m_EndPoint = null;
            m_StartPoint = null;
        }
        #endregion

        /// <summary>
        /// Keeps the pose reached by transform within the start/end distance span. Inside the span,
        /// or past a limit whose point does not snap, the transform is left as proposed. Past a
        /// snapping point, it is replaced by a move to exactly that point.
        /// </summary>
        private void AdjustForEndPointLimitation(IHierarchyPartNode node, ref IMatrix4x4 transform)
        {
            Precondition.ArgumentNotNull(node, "node");
            Precondition.ArgumentNotNull(transform, "transform");

            IMatrix4x4 movingPartMatrix = PKM.N3DServices.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
            movingPartMatrix.AddTransform(node.Part.WorldTransform);
            movingPartMatrix.AddTransform(transform);
            PhysicalConstraint boundingConstraint = node.Part.ActiveConstraint as PhysicalConstraint;

            double distanceBetweenCurrentPartAndBothParts;

            // The distance is always measured in constrained-to-static order. The moving pose
            // stands in for the constrained part when node is that part; otherwise it stands in
            // for the static part.
            if (node == boundingConstraint.ConstrainedPart)
                distanceBetweenCurrentPartAndBothParts = boundingConstraint.GetPartsProjectedDistance(movingPartMatrix.Translation, boundingConstraint.StaticPart.Part.WorldTransform.Translation);
            else
                distanceBetweenCurrentPartAndBothParts = boundingConstraint.GetPartsProjectedDistance(boundingConstraint.ConstrainedPart.Part.WorldTransform.Translation, movingPartMatrix.Translation);

            // Example: point distances 10 and 0 give from 0 and to 10. A measured 12 is above to,
            // so the point with distance 10 becomes the bound. A measured 0 or 10 counts as
            // inside.
            double from = StartPoint.DistanceBetweenParts < EndPoint.DistanceBetweenParts ? StartPoint.DistanceBetweenParts : EndPoint.DistanceBetweenParts;
            double to = StartPoint.DistanceBetweenParts > EndPoint.DistanceBetweenParts ? StartPoint.DistanceBetweenParts : EndPoint.DistanceBetweenParts;

            // we actually need some special refining only when the part's distance goes beyond defined distances
            // in this branch we make sure that if in snap mode, the translation doesn't let any intermittent point be stopped
            // let the forward translation occur till the final point is reached
            if (distanceBetweenCurrentPartAndBothParts < from || distanceBetweenCurrentPartAndBothParts > to)
            {
                // When the crossed point does not snap, boundingPoint is left as is, transform is
                // untouched, and the part may move beyond the limit.
                ConstraintPoint boundingPoint = null;

                if (distanceBetweenCurrentPartAndBothParts < from)
                    boundingPoint = (StartPoint.DistanceBetweenParts < EndPoint.DistanceBetweenParts ? StartPoint : EndPoint) as ConstraintPoint;
                else
                    if (distanceBetweenCurrentPartAndBothParts > to)
                        boundingPoint = (StartPoint.DistanceBetweenParts > EndPoint.DistanceBetweenParts ? StartPoint : EndPoint) as ConstraintPoint;

                // we need to move to exact location only when the operational mode is in snap mode
                if (boundingPoint != null && boundingPoint.Behavior == ConstraintPointBehavior.Snap)
                {
                    // we gin up all the matrices from the bounding point
                    // from it we can find exactly where we should move the static part
                    IMatrix4x4 boundingPointConstrainedPartToStaticPartMatrix = node == boundingConstraint.ConstrainedPart ? boundingPoint.ConstrainedPartToStaticPartMatrix.Inverse() :
                                                                                boundingPoint.ConstrainedPartToStaticPartMatrix;
                    // The other part of the constraint is the reference. The bounding point's
                    // stored matrix, inverted when node is the constrained part, is composed with
                    // that part's world transform to give node's pose at the point.
                    IHierarchyPartNode partToMove = node == boundingConstraint.ConstrainedPart ? boundingConstraint.StaticPart : boundingConstraint.ConstrainedPart;

                    IMatrix4x4 newTransformation = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                    newTransformation.AddTransform(boundingPointConstrainedPartToStaticPartMatrix);   
                    newTransformation.AddTransform(partToMove.Part.WorldTransform);
                    
                    if (node.Part.ActiveConstraint.Type == ConstraintType.AngledSlide)
                    {
                        // we need to rotate back to fix the attachment point to the target location
                        double angleBetweenParts = ConstraintCalculator.FindRelativeAngleBetweenParts(node.Part.WorldTransform, newTransformation, boundingConstraint);
                        newTransformation.AddTransform(PartLocationCalculator.RotateAlongAxis(boundingConstraint.Position, boundingConstraint.Orientation, angleBetweenParts));
                    }

                    // A fresh matrix replaces the transform. If the current pose already matches
                    // the target per IsMatrixSimilar, it is returned with nothing added. Otherwise
                    // it undoes the current world transform and then applies the target pose.
                    transform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
                    if (!MathLibrary.IsMatrixSimilar(node.Part.WorldTransform, newTransformation))
                    {
                        transform.AddTransform(node.Part.WorldTransform.Inverse());
                        transform.AddTransform(newTransformation);
                    }
                }
            }
        }
    }
}
