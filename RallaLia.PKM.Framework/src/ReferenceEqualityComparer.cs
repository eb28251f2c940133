using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace RallaLia.PKM.Framework
{
	/// <summary>
	/// Provides a reference <see cref="IEqualityComparer{T}"/> for object types.
	/// </summary>
	/// <typeparam name="T">The object type.</typeparam>
	public class ReferenceEqualityComparer<T> : IEqualityComparer<T> where T : class
	{
		#region Singleton stuff
		/// <summary>
		/// The singleton instance of this type.
		/// </summary>
		private static readonly ReferenceEqualityComparer<T> s_Default = new ReferenceEqualityComparer<T>();

		/// <summary>
		/// Initializes a new instance of the <see cref="ReferenceEqualityComparer{T}"/> class.
		/// </summary>
		private ReferenceEqualityComparer()
		{
		}

		/// <summary>
		/// Gets the default.
		/// </summary>
		/// <value>The default.</value>
		public static ReferenceEqualityComparer<T> Default
		{
			get { return s_Default; }
		}
		#endregion

		#region IEqualityComparer<T> Members
		/// <summary>
		/// Determines whether the specified objects are equal.
		/// </summary>
		/// <param name="x">The first object of type T to compare.</param>
		/// <param name="y">The second object of type T to compare.</param>
		/// <returns>
		/// true if the specified objects are equal; otherwise, false.
		/// </returns>
		public bool Equals(T x, T y)
		{
			// Two distinct objects that are Equals-equal still count as different; two nulls are
			// equal.
			return ReferenceEquals(x, y);
		}
		/// <summary>
		/// Returns a hash code for the specified object.
		/// </summary>
		/// <param name="obj">The <see cref="T:System.Object"/> for which a hash code is to be returned.</param>
		/// <returns>A hash code for the specified object.</returns>
		/// <exception cref="T:System.ArgumentNullException">The type of <paramref name="obj"/> is a reference type and <paramref name="obj"/> is null.</exception>
		public int GetHashCode(T obj)
		{
			// Uses the identity hash, so an overridden GetHashCode is ignored and keys stay stable
			// even when their contents change; null gives 0 rather than throwing.
			return RuntimeHelpers.GetHashCode(obj);
		}
		#endregion
	}
}
