namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier
{
    using System.Drawing;
    using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

    /// <summary>
	/// This modifier is used to set the highlight color property of a node or it's associated part.
	/// </summary>
	public class HighlightColorModifier : IHierarchyNodeModifier
	{
		/// <summary>
		/// Constructor - Creates a highlight color modifier specifying the color to set.
		/// </summary>
		public HighlightColorModifier(Color color)
		{
			// Color is a value type, so the modifier keeps its own copy of the colour.
			m_HighlightColor = color;
		}

		/// <summary>
		/// Modifies the highlight color of the part associated with the part node.
		/// </summary>
		/// <param name="partNode"></param>
		public void ModifyPartNode(IHierarchyPartNode partNode)
		{
			// Writes through to the part; Part is assumed non-null for every part node.
			partNode.Part.HighlightColor = m_HighlightColor;
		}

		/// <summary>
		/// Does not modify the branch node highlight color as no such property
		/// exists for branch nodes.
		/// </summary>
		public void ModifyBranchNode(IHierarchyBranchNode branchNode)
		{
		}

		#region Private member variables

		Color m_HighlightColor;

		#endregion Private member variables
	}
}
