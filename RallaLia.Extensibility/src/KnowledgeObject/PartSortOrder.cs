namespace RallaLia.Extensibility.KnowledgeObject
{
	///<summary>Part sort order enumeration</summary>
	public enum PartSortOrder
	{
		/// <summary>Indicates that the parts are ordered by their Id.</summary>
		PartId,
		/// <summary> Largest to smallest </summary>
		LargestToSmallest,
		/// <summary> Smallest to largest </summary>
		SmallestToLargest,
		/// <summary> None </summary>
		None,

		// Names other parts use for the orders above.
		ById = PartId,
		ByVoxelCountDescending = LargestToSmallest,
		Large = LargestToSmallest,
		ByVoxelCountAscending = SmallestToLargest,
		Small = SmallestToLargest,
		Unsorted = None,
		AsAdded = None
	}//PartSortOrder
}//namespace RallaLia.Extensibility.KnowledgeObject
