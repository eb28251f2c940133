namespace RallaLia.Extensibility.KnowledgeObject
{
	using Hierarchy;

	/// <summary> Represents a Knowledge object </summary>
	public interface IKnowledgeObject
	{
		/// <summary>
		/// Gets all the parts available in the knowledge object represented by nodes.
		/// </summary>
		IHierarchyNodeCollection AvailableParts {get;}

		/// <summary>Gets the part with the highest amount of voxel count.</summary>
		IHierarchyPartNode HighestVoxelCountPart {get;}

		/// <summary>
		/// The URL for the resource referenced by this instance.
		/// </summary>
		string KnowledgeObjectWebPath{get;set;}

		/// <summary>
		/// File name of the .nkf
		/// </summary>
		string KnowledgeObjectFilePath{get;set;}

		/// <summary>
		/// Actual model location from which the part is imported
		/// </summary>
		string KnowledgeObjectOriginalURILocation{get;set;}

		/// <summary>
		/// Actual model location from which the part is imported
		/// </summary>
		string KnowledgeObjectOriginalLocation{get;set;}

		/// <summary>Gets or sets the parts order based on voxel count.</summary>
		IPartsOrderCollection PartsOrder { get; set; }

		/// <summary>
		/// Marks this knowledge object as dirty, i.e. modified since the last
		/// time it was saved.
		/// </summary>
		bool ResaveModel { get; set; }

		/// <summary>
		/// Calculates the size of the model in number of voxels, comparing
		/// width last depth and then returning the largest value.
		/// </summary>
		int CalculateLongestModelDimension();
	}//IKnowledgeObject
}//namespace RallaLia.Extensibility.KnowledgeObject
