using System.Collections;
using System.Collections.Generic;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>Represents a collection of key-value
	/// pairs that are organized based on the hash code of the key.</summary>
	/// <typeparam name="TKey">Type of the keys.</typeparam>
	/// <typeparam name="TValue">Type of the values.</typeparam>
	public interface IReadonlyDictionary<TKey, TValue>: IEnumerable<KeyValuePair<TKey, TValue>>, IEnumerable
	{
		/// <summary>Gets the element with the specified key.</summary>
		/// <param name="key">Key of the element to retrieve.</param>
		/// <returns>The element with the specified key.</returns>
		TValue this[TKey key]{ get; }

		///<summary>Gets the collection of keys in the <see cref="IReadonlyDictionary{TKey,TValue}"/>.</summary>
		IEnumerable<TKey> Keys { get; }

		///<summary>Gets the collection of values in the <see cref="IReadonlyDictionary{TKey,TValue}"/>.</summary>
		IEnumerable<TValue> Values { get; }

		///<summary>Gets the number of key/value pairs contained in the <see cref="IReadonlyDictionary{TKey,TValue}"/>.</summary>
		int Count { get; }

		/// <summary>Determines whether the <see cref="IReadonlyDictionary{TKey,TValue}"/> contains the specified key.</summary>
		/// <param name="key">Key to locate in the <see cref="IReadonlyDictionary{TKey,TValue}"/>.</param>
		/// <returns>true if the <see cref="IReadonlyDictionary{TKey,TValue}"/> contains an element with the
		/// specified key;otherwise, false.</returns>
		bool ContainsKey(TKey key);

		///<summary>Gets the value associated with the specified key.</summary>
		///<param name="key">Key to look for.</param>
		///<param name="value">Value that corresponds with the key specified.</param>
		///<returns>True if the key was found, false otherwise.</returns>
		bool TryGetValue(TKey key, out TValue value);

	}//IReadonlyDictionary
}//namespace RallaLia.Extensibility.KnowledgeObject
