using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement.Transforms
{
    /// <summary>
    /// An implementation of the <c>IBaseTransform</c> interface representing a simultaneous
    /// transformation effect. It works by embedding a sequence of <c>IBaseTransform</c> objects within itself.
    /// </summary>
    public class SimultaneousTransforms : BaseTransform
    {
        private List<IBaseTransform> m_Transforms = new List<IBaseTransform>();

        internal IEnumerable<IBaseTransform> Transforms
        {
            get
            {
                Invariant.ObjectNotNull(m_Transforms, "m_Transforms");

                // Yields lazily, so callers see the live list; changing it while enumerating
                // throws.
                foreach (IBaseTransform transform in m_Transforms)
                {
                    yield return transform;
                }
            }
        }

        /// <summary>
        /// The public constructor takes a list of the transforms to encapsulate.
        /// </summary>
        /// <param name="transforms">A reference to a list of <c>IBaseTransform</c> that is composing this constraint.</param>
        public SimultaneousTransforms(List<IBaseTransform> transforms)
        {
            Precondition.ArgumentNotNull(transforms, "transforms");
            // A composite with no transforms is rejected, so the computed result never stays just
            // the identity because of an empty list.
            Precondition.Argument(transforms.Count > 0,
                                  "The list of transforms is empty.");

            // Copies the references, not the list, so later changes to the caller's list do not
            // affect this one, but the transforms themselves are shared.
            m_Transforms.AddRange(transforms);
        }

        /// <summary>
        /// This constructor is for inherited classes to initialize the constraint with
        /// all their transforms.
        /// </summary>
        /// <param name="transforms">An array of IBaseTransform</param>
        protected SimultaneousTransforms(IBaseTransform[] transforms)
        {
            Precondition.ArgumentNotNull(transforms, "transforms");
            Precondition.Argument(transforms.Length > 0,
                                  "The list of transforms is empty.");

            // Null entries are not rejected here.
            foreach (IBaseTransform transform in transforms)
            {
                m_Transforms.Add(transform);
            }
        }

        /// <summary>
        /// This method uses all the transform to compute a constraint transforms
        /// between the two points.
        /// </summary>
        /// <param name="node">A <c>IHierarchyPartNode</c> reference.</param>
        /// <param name="startPoint">A <c>IPoint3D</c> reference.</param>
        /// <param name="endPoint">A <c>IPoint3D</c> reference.</param>
        /// <returns>A <c>IMatrix4x4</c> resulting matrice.</returns>
        public override IMatrix4x4 ComputeConstrainedTransform(
            IHierarchyPartNode node, IPoint3D startPoint, IPoint3D endPoint)
        {
            Precondition.ArgumentNotNull(node, "node");
            Precondition.ArgumentNotNull(startPoint, "startPoint");
            Precondition.ArgumentNotNull(endPoint, "stopPoint");

            // Initialize to identity martix.
            IMatrix4x4 resultTransform = N3DFactory.PrimitivesFactory.CreateMatrix4x4();

            // Every entry must be a BaseTransform, or this cast throws. Each transform gets the
            // same start and end points, and their results are combined in list order.
            foreach (BaseTransform transform in m_Transforms)
            {
                resultTransform.AddTransform(
                    transform.ComputeConstrainedTransform(node, startPoint, endPoint));
            }

            return resultTransform;
        }

        #region IBaseConstraint Implementation
        /// <summary>
        /// Performs a deep copy of the simultaneous transforms.
        /// </summary>
        /// <returns>The cloned transform.</returns>
        public override IBaseTransform Clone()
        {
            List<IBaseTransform> cloneArray = new List<IBaseTransform>();
            foreach (IBaseTransform transform in m_Transforms)
            {
                // Each child is cloned, so the copy shares no transform with this one and the two
                // can be disposed separately.
                cloneArray.Add(transform.Clone());
            }

            return new SimultaneousTransforms(cloneArray);
        }

        /// <summary>
        /// Clean all allocated members.
        /// </summary>
        public override void Dispose()
        {
            // The children are disposed here, so one transform must not be shared by two
            // composites that are both disposed.
            base.Dispose();

            if (m_Transforms != null)
            {
                foreach (IBaseTransform transform in m_Transforms)
                {
                    transform.Dispose();
                }

                // This empty the array before allowing GC to clean up for us
                m_Transforms.Clear();
                m_Transforms = null;
            }
        }

        #endregion
    }
}
