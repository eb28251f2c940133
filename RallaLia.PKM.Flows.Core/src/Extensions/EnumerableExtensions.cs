namespace RallaLia.PKM.Flows.Core.Extensions {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Sequence helpers the flow code uses without System.Linq.
    /// </summary>
    public static class EnumerableExtensions {
        /// <summary>
        /// One pair of items taken at the same position from two sequences.
        /// </summary>
        public struct ZipItem<TLeft, TRight> {
            public readonly TLeft Left;
            public readonly TRight Right;

            public ZipItem(TLeft left, TRight right) {
                Left = left;
                Right = right;
            }
        }

        public static T LastOrDefault<T>(this IEnumerable<T> source) {
            T last = default(T);
            foreach (T item in source) {
                last = item;
            }
            return last;
        }

        /// <summary>
        /// The items in their first-seen order, each once.
        /// </summary>
        public static IEnumerable<T> Distinct<T>(this IEnumerable<T> source) {
            var seen = new HashSet<T>();
            foreach (T item in source) {
                if (seen.Add(item)) {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// True when both lists hold equal items in the same order.
        /// </summary>
        public static bool AreEqual<T>(this IList<T> self, IList<T> other) {
            if (ReferenceEquals(self, other)) return true;
            if (self == null || other == null || self.Count != other.Count) return false;
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < self.Count; i++) {
                if (!comparer.Equals(self[i], other[i])) return false;
            }
            return true;
        }

        /// <summary>
        /// Pairs the items of two sequences of equal length position by position; sequences of
        /// different lengths throw InvalidOperationException.
        /// </summary>
        public static IEnumerable<ZipItem<TLeft, TRight>> EquiZip<TLeft, TRight>(this IEnumerable<TLeft> left, IEnumerable<TRight> right) {
            using (IEnumerator<TLeft> leftItems = left.GetEnumerator())
            using (IEnumerator<TRight> rightItems = right.GetEnumerator()) {
                while (true) {
                    bool hasLeft = leftItems.MoveNext();
                    if (hasLeft != rightItems.MoveNext()) {
                        throw new InvalidOperationException("The sequences differ in length.");
                    }
                    if (!hasLeft) yield break;
                    yield return new ZipItem<TLeft, TRight>(leftItems.Current, rightItems.Current);
                }
            }
        }
    }
}
