using System.Collections;

namespace  RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>Represents a collection of links .</summary>
	public interface ILinkCollection
	{
		/// <summary>
		/// Adds a link to the collection.
		/// </summary>
		/// <param name="newLink">A link.</param>
		void Add(ILink newLink);

		///<summary> Clears the collection. </summary>
		void Clear();

		/// <summary>Gets the number of links in the collection.</summary>
		int Count { get; }

		/// <summary>
		/// Makes a deep copy of this collection.
		/// </summary>
		/// <returns>This instance deep copy replicated.</returns>
		ILinkCollection DeepCopy();

		/// <summary>Retrieves the index of the link with the specified name.</summary>
		/// <param name="linkName">Name of the link to look for.</param>
		/// <returns>The index of the link if it is found, -1 otherwise.</returns>
		int IndexOf(string linkName);
		
		/// <summary>Retrieves the index of the specified link.</summary>
		/// <param name="link">Link instance to look for.</param>
		/// <returns>The index of the link if it is found, -1 otherwise.</returns>
		int IndexOf(ILink link);

		/// <summary>Inserts a link at the specified index.</summary>
		/// <param name="index">Index where the link will be inserted.</param>
		/// <param name="newLink">Link to be inserted.</param>
		void Insert(int index, ILink newLink);
		
		/// <summary>Removes the specified link from the collection.</summary>
		/// <param name="someLink">Link instance to remove.</param>
		void Remove(ILink someLink);
		
		/// <summary>Removes the link at the specified index.</summary>
		/// <param name="index">Index of the link to remove.</param>
		void RemoveAt(int index);

		/// <summary>Sorts the links using the Interaction property.</summary>
		void SortUsingInteractions();
		
		/// <summary>Retrieves the link at the specified index.</summary>
		/// <param name="index">Index of the link to retrieve.</param>
		/// <returns>The link at the specified index.</returns>
		ILink this[int index] { get; }

		/// <summary>Gets the list of values in the collection.</summary>
		ArrayList Values { get; }

	}//ILinkCollection
}//namespace RallaLia.Extensibility.KnowledgeObject
