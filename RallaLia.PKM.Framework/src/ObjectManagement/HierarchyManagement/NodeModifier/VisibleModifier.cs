namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier
{
    using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

    /// <summary>
	/// Summary description for VisibleModifier.
	/// </summary>
	public class VisibleModifier : IHierarchyNodeModifier
	{
		/// <summary>
		/// Holds the target visibility that every matching part will be set to.
		/// </summary>
		public VisibleModifier(bool isVisible)
		{
			m_IsVisible = isVisible;
		}

		/// <summary>
		/// Modifies the visible property of the part associated with the part node.
		/// </summary>
		/// <param name="partNode"></param>
		public void ModifyPartNode(IHierarchyPartNode partNode)
		{
			// Sets the part's visibility; the node's own Visible flag, which VisibleNodeSelector
			// reads, may depend on this.
			partNode.Part.Visible = m_IsVisible;
		}

		/// <summary>
		/// Does not modify the visibility of a branch node.
		/// </summary>
		public void ModifyBranchNode(IHierarchyBranchNode branchNode)
		{
		}

		#region Private member variables

		private bool m_IsVisible;

		#endregion Private member variables
	}
}
