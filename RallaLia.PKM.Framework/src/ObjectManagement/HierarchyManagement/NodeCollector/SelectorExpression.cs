namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

	/// <summary>
	/// Summary description for NodeSelectorExpression.
	///
	/// Allows for the creation of expressions utilizing NodeSelector interfaces
	/// in a composite pattern.
	/// 
	/// Example:
	///
	///		// Find all visible and selected part nodes.
	///		(Selector.VisibleNodes & Selector.SelectedNodes)
	/// </summary>
	public class SelectorExpression : Selector
	{
		#region Private member variables
		
		private readonly IHierarchyNodeSelector m_Selector;

		#endregion Private member variables

		#region Constructors

		/// <summary>
		/// Constructor - Creates a logical expression for the custom selector passed in.
		/// </summary>
		public SelectorExpression(IHierarchyNodeSelector nodeSelector) 
		{
			// A null selector is rejected at construction, so later calls need no null test on
			// m_Selector.
			Precondition.ArgumentNotNull(nodeSelector, "nodeSelector");

			m_Selector = nodeSelector;
		}

		#endregion Constructors

		#region NodeSelector implementation

		/// <summary>
		/// A thin adapter: the result is exactly what the wrapped IHierarchyNodeSelector returns,
		/// with the same subtree root passed through.
		/// </summary>
		public override bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(partNode, "partNode");

			return m_Selector.SelectPartNode(partNode, subtreeRootNode);
		}

		public override bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(branchNode, "branchNode");

			return m_Selector.SelectBranchNode(branchNode, subtreeRootNode);
		}

		#endregion
	}
}
