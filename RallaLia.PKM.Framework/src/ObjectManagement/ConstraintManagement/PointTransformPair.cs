using System;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement
{
    /// <summary>
    /// Represents a constraint point together with the transform mapped to it.
    /// </summary>
    /// <remarks>
    /// Pairs are ordered by the distance between the parts at their point, so that
    /// <c>SequentialTransforms</c> can keep its table sorted.
    /// </remarks>
    public class PointTransformPair : IPointTransformPair
    {
        private IBaseTransform m_Transform;
        private IConstraintPoint m_Point;

        /// <summary>
        /// Gets a reference to the <c>IBaseTransform</c> in this pair.
        /// </summary>
        public IBaseTransform Transform
        {
            get { return m_Transform; }
        }

        /// <summary>
        /// Gets a reference to the <c>IConstraintPoint</c> in this pair.
        /// </summary>
        public IConstraintPoint Point
        {
            get
            {
                // Fails once Dispose has run, because Dispose nulls the point.
                Invariant.ObjectNotNull(m_Point, "m_Point");

                return m_Point;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="point">A <c>IConstraintPoint</c> reference.</param>
        /// <param name="transform">A <c>IBaseTransform</c> reference.</param>
        public PointTransformPair(IConstraintPoint point, IBaseTransform transform)
        {
            Precondition.ArgumentNotNull(point, "point");

            // The transform may be null; only the point is required, and a null transform marks a
            // point with no move mapped yet.
            m_Point = point;
            m_Transform = transform;
        }

        /// <summary>
        /// To clean the object up.
        /// </summary>
        public void Dispose()
        {
            // Each field is nulled after disposal so that a second Dispose call does nothing.
            if (m_Point != null)
            {
                m_Point.Dispose();
                m_Point = null;
            }

            if (m_Transform != null)
            {
                m_Transform.Dispose();
                m_Transform = null;
            }
        }

        /// <summary>
        /// Compare another object to this one
        /// </summary>
        /// <param name="obj">The object to compare this to.</param>
        /// <returns>-1, 0, or 1 depending on the comparison.</returns>
        public int CompareTo(object obj)
        {
            IPointTransformPair y = obj as IPointTransformPair;

            // Passing null or an object that is not an IPointTransformPair fails this check rather
            // than sorting it first.
            Precondition.Check(y != null,
                               "y is not a valid PointTransformPair object.");

            // Orders by the distance between the parts at each pair's point, so two pairs with the
            // same point distance compare as equal whatever their transforms.
            return Point.DistanceBetweenParts.CompareTo(y.Point.DistanceBetweenParts);
        }
    }
}
