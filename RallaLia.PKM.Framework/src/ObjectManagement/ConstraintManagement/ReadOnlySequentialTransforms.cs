using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject.Constraint;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.ConstraintManagement
{
    /// <summary>
    /// This class is the base class for a sequential transform map. The class representation
    /// is slick. It provides the read-only part for the <c>TransformTable</c>.
    /// </summary>
    /// <remarks>
    /// <c>This is a private base class, not meant to be used directly. Instead inherit from
    /// this if you need a read-only example of this class.
    /// </c>
    /// </remarks>
    public class ReadOnlySequentialTransforms : IReadOnlySequentialTransforms
    {
        private List<IPointTransformPair> m_PointToTransformTable;

        /// <summary>
        /// Gets the point to transform table list from the derived class.
        /// </summary>
        protected List<IPointTransformPair> TransformTable
        {
            get
            {
                Invariant.ObjectNotNull(m_PointToTransformTable,
                    "m_PointToTransformTable");

                return m_PointToTransformTable;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        protected ReadOnlySequentialTransforms()
        {
            m_PointToTransformTable = new List<IPointTransformPair>();
        }

        /// <summary>
        /// Clean the object up.
        /// </summary>
        public void Dispose()
        {
            if (m_PointToTransformTable != null)
            {
                // Casts each entry to the concrete PointTransformPair, so any other
                // IPointTransformPair in the table makes this loop throw.
                foreach (PointTransformPair pair in m_PointToTransformTable)
                {
                    pair.Dispose();
                }

                m_PointToTransformTable.Clear();
                m_PointToTransformTable = null;
            }
        }

        /// <summary>
        /// Returns null for an empty table but an empty list when no pair lies at or below the
        /// given distance, so callers must handle both.
        /// </summary>
        internal List<IBaseTransform> GetTransformInEffect(double distanceBetweenParts)
        {
            Invariant.ObjectNotNull(m_PointToTransformTable, "m_PointToTransformTable");

            if (m_PointToTransformTable.Count == 0)
            {
                return null;
            }

            List<IPointTransformPair> tempResults = new List<IPointTransformPair>(m_PointToTransformTable);
            // Drops every pair whose distance is above the given one, counting distances within
            // the tolerance as equal. With the tolerance 0.005, a pair at 10.004 stays for a query
            // of 10.0.
            tempResults.RemoveAll(delegate(IPointTransformPair pair)
                                  {
                                      return !IsSimilar(pair.Point.DistanceBetweenParts,
                                          distanceBetweenParts) &&
                                             (pair.Point.DistanceBetweenParts >
                                              distanceBetweenParts);
                                  });

            // Now discard all ranges except this one
            if (tempResults.Count > 0)
            {
                // The table is sorted ascending, so the last survivor holds the largest distance
                // not above the query, which is the range in effect.
                double lastRange =
                    tempResults[tempResults.Count - 1].Point.DistanceBetweenParts;

                // Keeps only the pairs within tolerance of that range, so several transforms
                // mapped at one distance all come back together.
                tempResults.RemoveAll(delegate(IPointTransformPair pair)
                                      {
                                          return !IsSimilar(pair.Point.DistanceBetweenParts,
                                              lastRange)
                                                 && (pair.Point.DistanceBetweenParts <
                                                     lastRange);
                                      });
            }

            // Now capture the actual move
            List<IBaseTransform> list =
                new List<IBaseTransform>(tempResults.Count);
            if (tempResults.Count > 0)
            {
                foreach (IPointTransformPair pair in tempResults)
                {
                    // A transform may be null here when a point was mapped without one, so the
                    // list can hold null entries.
                    list.Add(pair.Transform);
                }
            }

            return list;
        }

        /// <summary>
        /// This property indicates whether a certain transform is in this sequential map or not.
        /// </summary>
        /// <param name="transform">A <c>Transform</c> reference.</param>
        /// <returns>True if it is in the table false otherwise.</returns>
        public bool
            Contains(IBaseTransform transform)
        {
            Precondition.ArgumentNotNull(transform, "transform");
            Invariant.ObjectNotNull(m_PointToTransformTable,
                "m_PointToTransformTable");

            return m_PointToTransformTable.Exists(
                delegate(IPointTransformPair pair)
                {
                    return pair.Transform == transform;
                });
        }

        /// <summary>
        /// This property indicates whether a certain point-transform pair is in this sequential map or not.
        /// </summary>
        /// <param name="point">A <c>IConstraintPoint</c> reference.</param>
        /// <param name="transform">A <c>IBaseTransform</c> reference.</param>
        /// <returns>True if it is in the table false otherwise.</returns>
        public bool
            Contains(IConstraintPoint point, IBaseTransform transform)
        {
            Precondition.ArgumentNotNull(point, "point");
            Invariant.ObjectNotNull(m_PointToTransformTable,
                "m_PointToTransformTable");

            return m_PointToTransformTable.Exists(
                delegate(IPointTransformPair pair)
                {
                    // Compares by reference, so an equal but separate point or transform does not
                    // match.
                    return (pair.Transform == transform && pair.Point == point);
                });
        }

        /// <summary>
        /// This property indicates whether there is a mapping for the specified point in this
        /// transform.
        /// </summary>
        /// <param name="endPointName">A <c>Name</c> reference.</param>
        /// <returns>True if there is a mapping for the specified point name in the table.</returns>
        public bool
            Contains(string endPointName)
        {
            Invariant.ObjectNotNull(m_PointToTransformTable,
                "m_PointToTransformTable");

            return m_PointToTransformTable.Exists(
                delegate(IPointTransformPair pair)
                {
                    // Matches by name only, so points that share a name count as the same mapping.
                    return pair.Point.Name == endPointName;
                });
        }

        /// <summary>
        /// Overrides the <c>GetEnumerator()</c> to provide iteration for the upper
        /// point transform pair within this sequential mapping.
        /// </summary>
        /// <returns>The next <c>IPointTransformPair</c>.</returns>
        public IEnumerator<IPointTransformPair> GetEnumerator()
        {
            Invariant.ObjectNotNull(m_PointToTransformTable,
                "m_PointToTransformTable");

            return m_PointToTransformTable.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            Invariant.ObjectNotNull(m_PointToTransformTable,
                "m_PointToTransformTable");

            return m_PointToTransformTable.GetEnumerator();
        }

        private bool IsSimilar(double number1, double number2)
        {
            // Inclusive of the tolerance: values exactly 0.005 apart still count as similar.
            return ((Math.Abs(number1 - number2) <= DistanceComparisonTolerance));
        }

        #region Constants
        private static readonly double DistanceComparisonTolerance = 0.005;
        #endregion
    }
}
