namespace RallaLia.Extensibility.KnowledgeObject
{
	/// <summary>Part order descriptor. Contains the voxel count per part.</summary>
	public interface IPartOrderDescriptor
	{
		/// <summary>The Part Id</summary>
		string PartId { get; }
		/// <summary>Voxel count for the part. </summary>
		int VoxelCount { get; }
	}//IPartOrderDescriptor

}//namespace RallaLia.Extensibility.KnowledgeObject
