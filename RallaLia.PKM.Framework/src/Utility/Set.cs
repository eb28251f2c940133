using System;
using System.Collections;
using System.Collections.Generic;

namespace RallaLia.PKM.Framework.Utility
{
  /// <summary>
  /// Implements a true mathematical style Set.
  /// </summary>
  public sealed class Set<T> : IEnumerable
  {
    #region Properties and Indexers.
    /// <summary>
    /// Gets the number of elements in the Set.
    /// </summary>
    public int Count { get { return m_Elements.Count; } }

    #endregion

    #region Methods
    /// <summary>
    /// Enumerates the dictionary keys in the dictionary's own order, which is not sorted and not
    /// guaranteed to match insertion order.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
      // Enumerate only the Keys since this Set class emulates the mathematical
      // notion of set (there can be no values).
      return m_Elements.Keys.GetEnumerator();
    }

    /// <summary>
    /// Sets are equal if their elements are equal.
    /// </summary>
    /// <param name="other">The set being compared to.</param>
    /// <returns>True if the sets are equal, false otherwise.</returns>
    public override bool Equals(object other)
    {
      // A Set of a different element type fails this cast, so Set<int> never equals Set<long> even
      // with matching numbers.
      Set<T> otherSet = other as Set<T>;

      // Objects that are not sets are not equal.
      if (otherSet == null)
      {
        return false;
      }

      // Sets with differing counts are not equal.
      if (m_Elements.Count != otherSet.Count)
      {
        // The count check must come first: the loop below only proves other is a subset of this,
        // and equal counts turn that into equality.
        return false;
      }

      // Compare each member of the dictionary
      foreach (T t in otherSet)
      {
        // Return false on the first sign of inequality.
        if (!m_Elements.ContainsKey(t))
        {
          return false;
        }
      }

      // At this point another did not define any member that is not in this.
      // Since this.Count == other.Count, the sets must be the same.
      return true;
    }

    /// <summary>
    /// Simply return the hascode of the dictionary.
    /// </summary>
    public override int GetHashCode()
    {
      // This is reference-based on the inner dictionary, so two sets that compare Equal usually
      // hash differently; do not use Set as a dictionary key or in a HashSet.
      return m_Elements.GetHashCode();
    }

    /// <summary>
    /// Add another element to the Set
    /// </summary>
    /// <param name="item">The element to add.</param>
    public void Add(T item)
    {
      // Throws ArgumentException when the item is already present and ArgumentNullException for a
      // null item; duplicates are not silently ignored.
      m_Elements.Add(item, null);
    }

    /// <summary>
    /// Remove an element from the Set.
    /// </summary>
    /// <param name="item">The element to remove.</param>
    public void Remove(T item)
    {
      // Removing an absent item is a no-op and does not throw.
      m_Elements.Remove(item);
    }

    /// <summary>
    /// Check to se if the element is in the set.
    /// </summary>
    /// <param name="item">The element to check.</param>
    /// <returns>True if the element is in the set, false otherwise.</returns>
    public bool Contains(T item)
    {
      return m_Elements.ContainsKey(item);
    }

    /// <summary>
    /// Clear all elements from the Set.
    /// </summary>
    public void Clear()
    {
      m_Elements.Clear();
    }
    #endregion

    #region Fields
    /// <summary>
    /// The container for all the elements in the set.
    /// </summary>
    private Dictionary<T, object> m_Elements = new Dictionary<T, object>();
    #endregion
  }
}
