using System.Collections;
using System.Collections.Generic;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework
{
	/// <summary>
	/// Represents a read-only collection.
	/// </summary>
	/// <typeparam name="TKey">The key type.</typeparam>
	/// <typeparam name="TValue">The value type.</typeparam>
    public class ReadonlyDictionary<TKey, TValue> : IReadonlyDictionary<TKey, TValue>
    {
		#region Data Members
        /// <summary>
        /// The source dictionary.
        /// </summary>
		readonly IDictionary<TKey, TValue> m_Source;
		#endregion

		#region Properties
		/// <summary>
		/// Gets the <typeparamref name="TValue"/> with the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>The indexed <typeparamref name="TValue"/>.</returns>
		public TValue this[TKey key]
		{
			// All reads pass through to the source, so changes made through the wrapped dictionary
			// are visible here; nothing is copied.
			get { return m_Source[key]; }
		}
		/// <summary>
		/// Gets the keys in the dictionary.
		/// </summary>
		/// <value>The keys in the dictionary.</value>
		public IEnumerable<TKey> Keys
		{
			get { return m_Source.Keys; }
		}
		/// <summary>
		/// Gets the values in the dictionary.
		/// </summary>
		/// <value>The values in the dictionary.</value>
		public IEnumerable<TValue> Values
		{
			get { return m_Source.Values; }
		}
		/// <summary>
		/// Gets the number of elements contained in the dictionary.
		/// </summary>
		/// <value>The number of elements contained in the dictionary.</value>
		public int Count
		{
			get { return m_Source.Count; }
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of <see cref="ReadonlyDictionary&lt;TKey,TValue&gt;"/>.
		/// </summary>
		/// <param name="source">The source.</param>
		public ReadonlyDictionary(IDictionary<TKey, TValue> source)
		{
			// The wrapper keeps a reference, not a copy, so its owner can still change the
			// contents.
			Precondition.ArgumentNotNull(source, "source");

			m_Source = source;
		}
		#endregion

		#region IEnumerable<KeyValuePair<TKey,TValue>> Members
		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>An <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.</returns>
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			// Enumerating while the source is being changed fails as it would on the source
			// itself.
			return m_Source.GetEnumerator();
		}
		#endregion

		#region IEnumerable Members
		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion

		#region IReadOnlyDictionary<TKey,TValue> Members
		/// <summary>
		/// Determines whether the dictionary contains an element with the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>True if the dictionary contains an element with the key; otherwise, false.</returns>
		public bool ContainsKey(TKey key)
		{
			return m_Source.ContainsKey(key);
		}
		/// <summary>
		/// Returns a value that indicates whether the given key exists in the dictionary; if found,
		/// returns the corresponding value of the given key.
		/// </summary>
		/// <param name="key">The given key.</param>
		/// <param name="value">
		/// When this method returns, the value associated with the specified key, if the
		/// key is found; otherwise, the default value for the type of the value parameter.
		/// This parameter is passed uninitialized.
		/// </param>
		/// <returns>true if the object that implements IDictionaryAccessor&lt;TKey, TValue&gt;
		/// contains an element with the specified key; otherwise, false.</returns>
		public bool TryGetValue(TKey key, out TValue value)
		{
			return m_Source.TryGetValue(key, out value);
		} 
		#endregion
    }
}
