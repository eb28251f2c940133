using System.Collections;

namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>Collection that represents parts and their order based on voxel count.</summary>
	public interface IPartsOrderCollection
	{
		/// <summary>Adds a <see cref="IPartOrderDescriptor"/> to the collection.</summary>
		/// <param name="descriptor">Order descriptor.</param>
		void Add(IPartOrderDescriptor descriptor);

		/// <summary>Removes a descriptor from the collection.</summary>
		/// <param name="descriptor">Order descriptor to remove.</param>
		void Remove(IPartOrderDescriptor descriptor);

		/// <summary>Removes a descriptor from the collection.</summary>
		/// <param name="partId">Id of the part to remove.</param>
		void Remove(string partId);

		/// <summary>Evaluates if a descriptor with the specified Id exists in the collection.</summary>
		/// <param name="partId">Id of the part to lookup.</param>
		/// <returns>True if found, false otherwise.</returns>
		bool Contains(string partId);

		/// <summary>Sorts the parts using the specified sort order.</summary>
		/// <param name="sortOrder">Sort order to be used.</param>
		void Sort(PartSortOrder sortOrder);

		/// <summary>The descriptor that represents the specified part.</summary>
		/// <param name="partId">Id of the part to retrieve.</param>
		/// <returns>The descriptor, if found, null otherwise.</returns>
		IPartOrderDescriptor this[string partId] { get; }

		/// <summary>Gets the list of values in the collection.</summary>
		ArrayList Values { get; }

		/// <summary>The current sort order of the parts in the collection.</summary>
		PartSortOrder CurrentSortOrder { get; }

	}//IPartsOrderCollection
}//namespace RallaLia.Extensibility.KnowledgeObject
