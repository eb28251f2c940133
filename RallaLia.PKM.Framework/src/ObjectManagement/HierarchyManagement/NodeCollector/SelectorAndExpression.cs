namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

	/// <summary>
	/// Summary description for NodeSelectorAndExpression.
	///
	/// Allows for the creation of selector expression implementing boolean logic.
	/// 
	/// Example: 
	///		// Find all part nodes and branch that are visible and selected.
	///		(Selector.VisibleNodes & Selector.SelectedNodes)
	/// </summary>
	public class SelectorAndExpression : Selector
	{
		#region Private member variables

		private readonly Selector m_Selector1;
		private readonly Selector m_Selector2;

		#endregion Private member variables

		#region Constructors
		
		/// <summary>
		/// Constructor - Creates a logic and expression between two selectors.
		/// </summary>
		public SelectorAndExpression(Selector selector1, Selector selector2)
		{
			// Both operands are checked here, so evaluation never meets a null member.
			Precondition.ArgumentNotNull(selector1, "selector1");
			Precondition.ArgumentNotNull(selector2, "selector2");

			m_Selector1 = selector1;
			m_Selector2 = selector2;
		}

		#endregion Constructors

		#region NodeSelector implementation

		/// <summary>
		/// Short-circuits: m_Selector2 is not asked when m_Selector1 already returns false, so any
		/// side effects of the second selector happen only when the first matches.
		/// </summary>
		public override bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(partNode, "partNode");
			
			return m_Selector1.SelectPartNode(partNode, subtreeRootNode) && 
					m_Selector2.SelectPartNode(partNode, subtreeRootNode);
		}

		/// <summary>
		/// Uses the same short-circuit order as the part case; put the cheaper or more selective
		/// selector first.
		/// </summary>
		public override bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(branchNode, "branchNode");
			return m_Selector1.SelectBranchNode(branchNode, subtreeRootNode) && 
					m_Selector2.SelectBranchNode(branchNode, subtreeRootNode);
		}

		#endregion NodeSelector implementation
	}
}
