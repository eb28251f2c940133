using RallaLia.Extensibility.N3D;

namespace RallaLia.Extensibility.KnowledgeObject
{
	///<summary>Represents a hierarchy reference.</summary>
	public interface IHierarchyReference
	{
		/// <summary>Gets or sets the ID of this hierarchy reference.</summary>
		string ID{get;set;}

    /// <summary>
    /// Gets or sets whether the hierarchy node is selected or not.
    /// </summary>
    bool Selected {get;set;}

		/// <summary>
		/// Gets or sets the current transformation of the hierarchy node.
		/// </summary>
		IMatrix4x4 Transformation {get;set;}

		/// <summary>Gets or sets whether the hierarchy node is visible or not.</summary>
		bool Visible {get;set;}

		/// <summary>
		/// Gets or sets the VPC Material for the hierarchy reference.
		/// </summary>
		IVPCMaterial VPCMaterial {get;set;}

	}//IHierarchyReference
}//namespace RallaLia.Extensibility.KnowledgeObject
