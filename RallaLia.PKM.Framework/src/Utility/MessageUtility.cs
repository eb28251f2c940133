using System;
using System.Collections;
using System.Collections.Generic;

namespace RallaLia.PKM.Framework.Utility
{
	/// <summary>
	/// Utility methods for generating messages from shared code.
	/// </summary>
	public static class MessageUtility
	{
		#region Methods
		/// <summary>
		/// Returns the "plural" text insertion character.
		/// </summary>
		/// <typeparam name="T">The collection type.</typeparam>
		/// <param name="collection">The collection.</param>
		/// <returns>Returns "s" when the <paramref name="collection"/> has > 1 items.</returns>
		public static string PluralHelper<T>(ICollection<T> collection)
		{
			// Zero items counts as singular here, so an empty collection gives "" rather than "s".
			if (collection.Count <= 1)
			{
				return String.Empty;
			}

			return "s";
		}
		/// <summary>
		/// Returns the "this/these" text.
		/// </summary>
		/// <typeparam name="T">The collection type.</typeparam>
		/// <param name="collection">The collection.</param>
		/// <param name="lowerCase">if set to <c>true</c> set to lower case.</param>
		/// <returns>Returns "these" when the <paramref name="collection"/> has > 1 items, else "this", optionally lowered.</returns>
		public static string ThisTheseHelper<T>(ICollection<T> collection, bool lowerCase)
		{
			// Only Count is read; a null collection throws.
			string helper = (collection.Count > 1) ? "These" : "This";

			return (lowerCase) ? helper.ToLowerInvariant() : helper;
		}
		/// <summary>
		/// Returns the "has/have" text.
		/// </summary>
		/// <typeparam name="T">The collection type.</typeparam>
		/// <param name="collection">The collection.</param>
		/// <param name="lowerCase">if set to <c>true</c> set to lower case.</param>
		/// <returns>Returns "have" when the <paramref name="collection"/> has > 1 items, else "has", optionally lowered.</returns>
		public static string HaveHasHelper<T>(ICollection<T> collection, bool lowerCase)
		{
			string helper = (collection.Count > 1) ? "Have" : "Has";

			return (lowerCase) ? helper.ToLowerInvariant() : helper;
		}
		/// <summary>
		/// Returns the "their/its" text.
		/// </summary>
		/// <typeparam name="T">The collection type.</typeparam>
		/// <param name="collection">The collection.</param>
		/// <param name="lowerCase">if set to <c>true</c> set to lower case.</param>
		/// <returns>Returns "their" when the <paramref name="collection"/> has > 1 items, else "its", optionally lowered.</returns>
		public static string TheirItsHelper<T>(ICollection<T> collection, bool lowerCase)
		{
			string helper = (collection.Count > 1) ? "Their" : "Its";

			return (lowerCase) ? helper.ToLowerInvariant() : helper;
		}
		/// <summary>
		/// Takes a string list and prepends each element with its index.
		/// </summary>
		/// <param name="stringList">The string list.</param>
		/// <example>
		/// object A
		/// object B
		/// object C
		/// becomes
		/// 1. object A
		/// 2. object B
		/// 3. object C
		/// </example>
		public static void NumberStringListElements(IList<string> stringList)
		{
			for (int i = 0; i < stringList.Count; i++)
			{
				// Numbering starts at 1 and the list is changed in place; calling it twice numbers
				// the entries twice, e.g. "1. 1. object A".
				stringList[i] = string.Format("{0}. {1}", i + 1, stringList[i]);
			}
		}
		#endregion
	}
}
