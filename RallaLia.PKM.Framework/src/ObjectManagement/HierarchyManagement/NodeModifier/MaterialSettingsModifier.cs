namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier
{
	using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

    /// <summary>
	/// Summary description for MaterialSettingsModifier.
	/// </summary>
	public class MaterialSettingsModifier : IHierarchyNodeModifier
	{
		/// <summary>
		/// The same material reference is assigned to every matching part.
		/// </summary>
		public MaterialSettingsModifier(RallaLia.Extensibility.N3D.IVPCMaterial material)
		{
			m_Material = material;
		}

		#region Public NodeModifier implementation

		/// <summary>
		/// Modifies the material of the part associated with the part node.
		/// </summary>
		/// <param name="partNode"></param>
		public void ModifyPartNode(IHierarchyPartNode partNode)
		{
			// Applies only to part nodes; branch nodes pass through unchanged.
			partNode.Part.Material = m_Material;
		}

		/// <summary>
		/// Does not modify branch nodes.
		/// </summary>
		public void ModifyBranchNode(IHierarchyBranchNode branchNode)
		{
		}

		#endregion Public NodeModifier implementation
		
		#region Private member variables

		RallaLia.Extensibility.N3D.IVPCMaterial m_Material;

		#endregion Private member variables
	}
}
