namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

	/// <summary>
	/// Summary description for NodeSelectorOrExpression.
	///
	/// Allows for the creation of selector expression implementing boolean logic.
	/// 
	/// Example: 
	///		// Find all parts nodes and branch nodes that are selected or are invisible.
	///		(Selector.SelectedNodes | !Selector.VisibleNodes)
	/// </summary>
	public class SelectorOrExpression : Selector
	{
		#region Private member variables

		private readonly Selector m_Selector1; 
		private readonly Selector m_Selector2;

		#endregion Private member variables

		#region Constructors

		/// <summary>
		/// Constructor - Creates a logic or expression between two selectors.
		/// </summary>
		public SelectorOrExpression(Selector selector1, Selector selector2)
		{
			Precondition.ArgumentNotNull(selector1, "selector1");
			Precondition.ArgumentNotNull(selector1, "selector2");
			
			m_Selector1 = selector1;
			m_Selector2 = selector2;
		}

		#endregion Constructors

		#region NodeSelector implementation

		/// <summary>
		/// Short-circuits: m_Selector2 is evaluated only when m_Selector1 returns false.
		/// </summary>
		public override bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(partNode, "partNode");

			return m_Selector1.SelectPartNode(partNode, subtreeRootNode) || 
					m_Selector2.SelectPartNode(partNode, subtreeRootNode);
		}

		/// <summary>
		/// Branch nodes follow the same left-to-right evaluation as part nodes.
		/// </summary>
		public override bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(branchNode, "branchNode");

			return m_Selector1.SelectBranchNode(branchNode, subtreeRootNode) ||
				m_Selector2.SelectBranchNode(branchNode, subtreeRootNode);
		}

		#endregion NodeSelector implementation
	}
}
