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
		None
	}//PartSortOrder
}//namespace RallaLia.Extensibility.KnowledgeObject
