using System.Collections;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.ModelManagement {
    /// <summary>
    /// Data type that represents the ordering property of a collection of parts.
    /// </summary>
    public class PartsOrderCollection : CollectionBase, IPartsOrderCollection {
        /// <summary>
        /// Comparator for sorting elements of this collection.
        /// </summary>
        private class PartOrderDescriptorComparer : IComparer {
            /// <summary>
            /// Initializes a new instance of the <c>PartOrderDescriptorComparer</c> class.
            /// </summary>
            /// <param name="sortOrder"> Specifies the sorting order. </param>
            public PartOrderDescriptorComparer(PartSortOrder sortOrder) {
                m_SortOrder = sortOrder;
            }

            /// <summary>
            /// Return negative number if x is considered less than y;
            /// Returns positive number if x is considered greater than y;
            /// Returns 0 if they're considered equal.
            /// </summary>
            public int Compare(object x, object y) {
                // Keep this method resilient
                if (x == y) {
                    // Covers the same instance as well as both arguments being null, so the null
                    // checks below see at most one null.
                    return 0;
                }

                // Empty elements gravitate towards the start
                if (x == null) {
                    // Null elements sort before every descriptor, whatever the sort order.
                    return -1;
                }

                if (y == null) {
                    return 1;
                }

                IPartOrderDescriptor first = x as IPartOrderDescriptor;
                IPartOrderDescriptor second = y as IPartOrderDescriptor;

                // This should never happen since
                // the OrderCollection only accepts descriptors
                if (first == null || second == null) {
                    // Non-descriptor objects compare as equal to everything, so they do not make
                    // the sort throw.
                    return 0;
                }

                switch (m_SortOrder) {
                    case PartSortOrder.ById:
                        // String.CompareTo is culture-sensitive, so "a10" sorts before "a9" and
                        // the result can depend on the current culture.
                        return first.PartId.CompareTo(second.PartId);
                    case PartSortOrder.ByVoxelCountDescending:
                        // Int32.CompareTo returns -1, 0 or 1, so negating it cannot overflow; for
                        // example counts 5 and 9 give +1, putting 9 first.
                        return -(first.VoxelCount.CompareTo(second.VoxelCount));
                    case PartSortOrder.ByVoxelCountAscending:
                        return first.VoxelCount.CompareTo(second.VoxelCount);
                    default:
                        // Any other order, such as Unsorted, treats all items as equal;
                        // ArrayList.Sort is not stable, so items may still change position.
                        return 0;
                }
            }

            /// <summary>
            /// Specifies the sorting order.
            /// </summary>
            private PartSortOrder m_SortOrder;
        }

        /// <summary>
        /// Initializes a new instance of the <c>PartsOrderCollection</c> class.
        /// </summary>
        public PartsOrderCollection() { }

        #region IPartsOrderCollection Members
        /// <summary>
        /// Gets the order descriptor for a given part Id.
        /// </summary>
        /// <param name="partId"> Specifies the given part Id. </param>
        /// <returns> The desired order descriptor if it's found in this
        /// collection, and <c>null</c> if no match is found. </returns>
        public IPartOrderDescriptor this[string partId] {
            get {
                // A linear scan that returns the first match; Add does not reject duplicate ids,
                // so later duplicates are unreachable by id.
                foreach (IPartOrderDescriptor each in InnerList) {
                    if (each.PartId == partId) {
                        return each;
                    }
                }

                // A null or unknown id yields null rather than an exception.
                return null;
            }
        }

        /// <summary>
        /// Gets all order descriptors currently being managed.
        /// </summary>
        /// <returns> All order descriptors. </returns>
        public ArrayList Values {
            // This is the live inner list, not a copy; changes made through it bypass the null
            // check in Add.
            get { return InnerList; }
        }

        /// <summary>
        /// Gets the current sorting order.
        /// </summary>
        public PartSortOrder CurrentSortOrder {
            get { return m_CurrentSortOrder; }
        }

        /// <summary>
        /// Adds a part order descriptor.
        /// </summary>
        /// <param name="descriptor"> Specifies the <see cref="IPartOrderDescriptor" />
        /// to be added. </param>
        public void Add(IPartOrderDescriptor descriptor) {
            Precondition.ArgumentNotNull(descriptor, "descriptor");
            // The list is not re-sorted, so CurrentSortOrder may no longer describe it after an
            // add.
            InnerList.Add(descriptor);
        }

        /// <summary>
        /// Remove a given layer order descriptor.
        /// </summary>
        /// <param name="descriptor"> Specifies the <see cref="IPartOrderDescriptor" />
        /// to be removed. </param>
        public void Remove(IPartOrderDescriptor descriptor) {
            Precondition.ArgumentNotNull(descriptor, "descriptor");
            Precondition.Check(Contains(descriptor.PartId),
                "layer ID for each added PartOrderDescriptor must be unique.");

            // Removes only the first element equal to the given instance.
            InnerList.Remove(descriptor);
        }

        /// <summary>
        /// Removes the order descriptor with a given part Id.
        /// </summary>
        /// <param name="partId"> Specifies the Id of the descriptor to be removed. </param>
        /// <exception cref="PreconditionException"> Thrown if the descriptor isn't
        /// present in this collection. </exception>
        public void Remove(string partId) {
            Precondition.ArgumentNotNull(partId, "partId");
            Precondition.ArgumentNotEmpty(partId, "partId");
            Precondition.Check(Contains(partId),
                "layer ID for each added PartOrderDescriptor must be unique.");

            // Resolves the id to the first matching descriptor and removes that instance.
            Remove(this[partId]);
        }

        /// <summary>
        /// Checks if this collection already contains a descriptor with a given part Id.
        /// </summary>
        /// <param name="partId"> Specifies the Id to be verified. </param>
        /// <returns> <c>true</c> if a descriptor with the desired Id is found
        /// in this collection, <c>false</c> otherwise. </returns>
        public bool Contains(string partId) {
            // Never throws; a null id simply returns false.
            return this[partId] != null;
        }

        /// <summary>
        /// Sorts all descriptors according to a given sorting order.
        /// </summary>
        /// <param name="sortOrder"> Specifies the sorting order. </param>
        public void Sort(PartSortOrder sortOrder) {
            // The order is recorded before sorting, so it is kept even if the comparer throws
            // partway through.
            m_CurrentSortOrder = sortOrder;
            InnerList.Sort(new PartOrderDescriptorComparer(sortOrder));
        }
        #endregion

        /// <summary>
        /// Current sorting order for all elements in the 
        /// collection.
        /// </summary>
        PartSortOrder m_CurrentSortOrder = PartSortOrder.Unsorted;
    }
}
