namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

	/// <summary>
	/// Summary description for NodeSelectorNotExpression.
	///
	/// Allows for the creation of selector expression implementing boolean logic.
	/// 
	/// Example:
	///		// Find all part nodes and branch that are not selected.
	///		!Selector.SelectedNodes
	/// </summary>
	public class SelectorNotExpression : Selector
	{
		#region Private member variables

		private readonly Selector m_Selector;

		#endregion Private member variables

		#region Constructors

		/// <summary>
		/// Constructor - Creates a logic not expression for the selector passed in.
		/// </summary>
		public SelectorNotExpression(Selector selector)
		{
			Precondition.ArgumentNotNull(selector, "selector");
			
			m_Selector = selector;
		}

		#endregion Constructors

		#region NodeSelector implementation

		/// <summary>
		/// Inverts the inner result for every node type, so !Selector.Root also matches every part
		/// node, because RootNodeSelector returns false for parts.
		/// </summary>
		public override bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(partNode, "partNode");

			return !m_Selector.SelectPartNode(partNode, subtreeRootNode);
		}

		/// <summary>
		/// No short-circuit is possible here; the inner selector is always evaluated.
		/// </summary>
		public override bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(branchNode, "branchNode");

			return !m_Selector.SelectBranchNode(branchNode, subtreeRootNode);
		}

		#endregion NodeSelector implementation
	}
}
