namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

	/// <summary>
	/// An abstract class for use in building expressions involving
	/// a number of selectors.
	/// </summary>
	public abstract class Selector : RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyNodeSelector
	{
		#region Public methods

		/// <summary>
		/// Determines whether a part node matches the criteria.
		/// </summary>
		/// <param name="partNode">
		/// The part node to test.
		/// </param>
		/// <param name="subtreeRootNode">
		/// The current subtree root node.  The subtree root node may
		/// not be the direct parent of the part node.
		/// </param>
		/// <returns>
		/// true if the node should be selected, false otherwise.
		/// </returns>
		public abstract bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode);

		/// <summary>
		/// Determines whether a branch node matches the criteria.
		/// </summary>
		/// <param name="branchNode">
		/// The branch node to test.
		/// </param>
		/// <param name="subtreeRootNode">
		/// The current subtree root node.  The subtree root node may
		/// not be the direct parent of the branch node.
		/// </param>
		/// <returns>
		/// true if the node should be selected, false otherwise.
		/// </returns>
		public abstract bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode);

		#endregion Public methods

		#region Operators

		/// <summary>
		/// Creates an or expression between two selectors.
		/// </summary>
		public static Selector operator | (Selector s1, Selector s2)
		{
			return new SelectorOrExpression(s1, s2);
		}

		/// <summary>
		/// Creates an and expression between two selectors.
		/// </summary>
		public static Selector operator & (Selector s1, Selector s2)
		{
			return new SelectorAndExpression(s1, s2);
		}

		/// <summary>
		/// Creates a not expression for the selector passed in.
		/// </summary>
		public static Selector operator ! (Selector s)
		{
			return new SelectorNotExpression(s);
		}

		#endregion Operators

		#region Static methods

		/// <summary>
		/// Gets a selector that will return the nodes returned by
		/// the custom node selector implementation.
		/// </summary>
		public static Selector Expression(IHierarchyNodeSelector nodeSelector)
		{
			// Wraps any IHierarchyNodeSelector so it can be combined with the &, | and !
			// operators, which take Selector operands.
			return new SelectorExpression(nodeSelector);
		}

		/// <summary>
		/// Gets a selector expression that returns part nodes only.
		/// </summary>
		public static Selector PartNodes
		{
			// Every property getter builds a new selector object, so two reads never share an
			// instance.
			get { return new SelectorExpression(new PartNodeSelector()); }
		}

		/// <summary>
		/// Gets a selector expression that returns branch nodes only.
		/// </summary>
		public static Selector BranchNodes
		{
			get { return new SelectorExpression(new BranchNodeSelector()); }
		}

		/// <summary>
		/// Gets a selector expression that returns all nodes.
		/// </summary>
		public static Selector AllNodes
		{
			get { return new SelectorExpression(new AllNodeSelector()); }
		}

		/// <summary>
		/// Gets a selector expression that returns any node that is currently
		/// selected.
		/// </summary>
		public static Selector SelectedNodes
		{
			get { return new SelectorExpression(new SelectedNodeSelector()); }
		}	

		/// <summary>
		/// Gets a selector expression that returns any node that is currently
		/// visible.
		/// </summary>
		public static Selector VisibleNodes
		{
			get { return new SelectorExpression(new VisibleNodeSelector()); }
		}

		/// <summary>
		/// Gets a selector expression that selects a specific node.
		/// </summary>
		public static Selector Node(IHierarchyNode nodeToSelect)
		{
			Diagnostics.Precondition.ArgumentNotNull(nodeToSelect, "nodeToSelect");

			return new SelectorExpression(new IsNodeSelector(nodeToSelect));
		}

		/// <summary>
		/// Gets a selector expression that selects descendants of a specific node.
		/// </summary>
		public static Selector DescendantsOf(IHierarchyBranchNode parentNode)
		{
			Diagnostics.Precondition.ArgumentNotNull(parentNode, "parentNode");

			return new SelectorExpression(new IsDescendantNodeSelector(parentNode));
		}

		/// <summary>
		/// Gets a selector expression that selects ancestors of a specific node.
		/// </summary>
		public static Selector AncestorOf(IHierarchyNode node)
		{
			Diagnostics.Precondition.ArgumentNotNull(node, "node");

			return new SelectorExpression(new IsAncestorNodeSelector(node));
		}

		/// <summary>
		/// Gets a selector expression that selects nodes in a specific hierarchy.
		/// </summary>
		public static Selector Subtree(IHierarchyBranchNode parentNode)
		{
			Diagnostics.Precondition.ArgumentNotNull(parentNode, "parentNode");

			return new SelectorExpression(new SubtreeNodeSelector(parentNode));
		}

		/// <summary>
		/// Matches nodes by their relation to the subtree root handed to each call, not by a fixed
		/// node chosen here.
		/// </summary>
		public static Selector DescendantNodesOnly
		{
			get { return new SelectorExpression(new DescendantNodeSelector()); }
		}

		/// <summary>
		/// The negation of DescendantNodesOnly, so it picks out the nodes that selector rejects,
		/// the subtree root among them.
		/// </summary>
		public static Selector SubtreeRoot
		{
			get { return new SelectorNotExpression(new SelectorExpression(new DescendantNodeSelector())); }
		}

		public static Selector Root
		{
			get { return new SelectorExpression(new RootNodeSelector()); }
		}

		public static Selector LockedNodes
		{
			get { return new SelectorExpression(new LockedNodeSelector()); }
		}

		/// <summary>
		/// Pairs with LockedNodes; the rule for which descendants must be locked lives in
		/// NodeWithDescendantsLockedSelector.
		/// </summary>
		public static Selector NodesWithDescendantsLocked
		{
			get { return new SelectorExpression(new NodeWithDescendantsLockedSelector()); }
		}

		public static Selector UnlockedNodes
		{
			// Built as a negation, so every node LockedNodes rejects counts as unlocked, including
			// those for which the locked test is simply false.
			get { return new SelectorNotExpression(new SelectorExpression(new LockedNodeSelector())); }
		}

		public static Selector NodesWithHighlightInContextView
		{
			get { return new SelectorExpression(new ObjectManagement.HierarchyManagement.NodeCollector.MaintainHighlightInContextViewSelector()); }
		}
		#endregion Static methods

	}
}
