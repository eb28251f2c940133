using System;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement
{
    /// <summary>
    /// Provides a "sequential table" representation by extending <c>ReadOnlySequentialTransforms</c>.
    /// Mapping points to transforms in this table is guarranted to be using the lowest border
    /// rule. That means, mappings are ordered by the distance between the parts.
    /// </summary>
    /// <remarks>
    /// The pair is treated the same as in the mapping table. They these rules still apply:
    /// <para>1. If the transforms is the same in two mappings, then only the first one
    /// is accepted.
    /// </para>
    /// <para>2. If the points in two mappings is the same, then only the second one
    /// is accepted.
    /// </para>
    /// </remarks>
    internal class SequentialTransforms : ReadOnlySequentialTransforms
    {
        /// <summary>
        /// Publically accessible constructor.
        /// </summary>
        public SequentialTransforms()
            : base()
        {
        }

        /// <summary>
        /// Adds a new point to transform mapping to this table.
        /// </summary>
        /// <param name="point">A constraint point reference.</param>
        /// <param name="transform">A transform reference.</param>
        public void AddTransform(IConstraintPoint point, IBaseTransform transform)
        {
            Precondition.ArgumentNotNull(point, "point");
            Invariant.ObjectNotNull(TransformTable, "m_PointToTransformTable");
            // Only the exact pair is rejected; the same point with a different transform may be
            // added.
            Precondition.Check(!Contains(point, transform),
                "A mapping with the exact point-transform pair already exists.");

            // Now, only add the new transform if there are no identical mappings
            // (with the exception of the transform with null value). In that case, we just
            // replace this with the new transform.
            TransformTable.RemoveAll(
                delegate(IPointTransformPair target)
                {
                    return (target.Point.Name == point.Name && target.Transform == null);
                });

            TransformTable.Add(new PointTransformPair(point, transform));
            // Reorder the list so that the shortest marching range is in the beginning
            // and the longest range at the end of the list.
            TransformTable.Sort();

            Postcondition.Check(Contains(point, transform),
                "The transform was not properly added to the specified point.");
        }

        /// <summary>
        /// Removes a <c>IBaseTransform</c>'s mapping from the table. The corresponding
        /// point-transform pair is being removed from the mapping as well.
        /// </summary>
        /// <param name="transform"> A <c>IBaseTransform</c> reference</param>
        public void RemoveTransform(IBaseTransform transform)
        {
            Precondition.ArgumentNotNull(transform, "transform");
            Invariant.ObjectNotNull(TransformTable, "m_PointToTransformTable");

            // Removed pairs are not disposed here, unlike in Dispose.
            TransformTable.RemoveAll(
                delegate(IPointTransformPair pair)
                {
                    return pair.Transform == transform;
                });

            Postcondition.Check(!Contains(transform),
                "The transform was not properly removed from the table.");
        }

        /// <summary>
        /// Removes the transform mapped to the specified point from the lookup
        /// table.
        /// </summary>
        /// <param name="pointName"> A <c>string</c> reference</param>
        public void RemoveTransform(string pointName)
        {
            Invariant.ObjectNotNull(TransformTable, "m_PointToTransformTable");

            TransformTable.RemoveAll(
                delegate(IPointTransformPair target)
                {
                    return target.Point.Name == pointName;
                });

            Postcondition.Check(!Contains(pointName),
                "The transform was not properly removed from the table.");
        }

        /// <summary>
        /// Clears out all mappings.
        /// </summary>
        public void Clear()
        {
            Invariant.ObjectNotNull(TransformTable, "m_PointToTransformTable");

            // The cleared pairs are not disposed.
            TransformTable.Clear();

            Postcondition.Check(TransformTable.Count == 0,
                "The table was not properly cleared.");
        }
    } // end of class SequentialTransforms
}
