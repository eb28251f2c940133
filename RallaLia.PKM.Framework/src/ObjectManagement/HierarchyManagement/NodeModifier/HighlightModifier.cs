namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier
{
    using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

    /// <summary>
	/// This modifier is used to set the highlight property of a node or it's associated part.
	/// </summary>
	public class HighlightModifier : IHierarchyNodeModifier
	{
		/// <summary>
		/// Constructor - Creates a highlight modifier specifying whether or not it is highlighted.
		/// </summary>
		public HighlightModifier(bool isHighlighted)
		{
			// One modifier serves both directions, true for HighlightParts and false for
			// DropHighlightForParts.
			m_IsHighlighted = isHighlighted;
		}

		/// <summary>
		/// Modifies the highlight property of the part associated with the part node.
		/// </summary>
		/// <param name="partNode"></param>
		public void ModifyPartNode(IHierarchyPartNode partNode)
		{
			// Sets the flag on the part, not on the node; branch nodes are left alone.
			partNode.Part.Highlighted = m_IsHighlighted;
		}

		/// <summary>
		/// Does not modify the branch node highlight as no such property
		/// exists for branch nodes.
		/// </summary>
		public void ModifyBranchNode(IHierarchyBranchNode branchNode)
		{
		}

		#region Private member variables

		bool m_IsHighlighted;

		#endregion Private member variables
	}
}
