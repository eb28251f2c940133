namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier
{
	using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector;
    using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

	/// <summary>
	/// Summary description for HierarchyNodeModifierItem.
	/// </summary>
	public class HierarchyNodeModifierItem : RallaLia.Extensibility.KnowledgeObject.Hierarchy.IHierarchyNodeModifierItem
	{
		#region Private member variables

		/// <summary>
		/// No null checks are made here; the params object[] overload validates its pairs, but the
		/// other callers pass values through unchecked.
		/// </summary>
		private IHierarchyNodeModifier m_Modifier;
		private IHierarchyNodeSelector m_NodeSelectionExpression;

		#endregion Private member variables

		#region Public properties

		/// <summary>
		/// Gets the hierarchy node modifier.
		/// </summary>
		public IHierarchyNodeModifier Modifier
		{
			get { return m_Modifier; }
		}

		/// <summary>
		/// Gets the node selector expression.
		/// </summary>
		public IHierarchyNodeSelector NodeSelectionExpression
		{
			get { return m_NodeSelectionExpression; }
		}

		#endregion Public properties

		#region Constructors

		/// <summary>
		/// Constructor - Creates a pair where first is the hierarchy node modifier and second is a node selector used
		/// to select nodes to modify.
		/// </summary>
		public HierarchyNodeModifierItem(IHierarchyNodeModifier modifier, IHierarchyNodeSelector nodeSelectionExpression)
		{
			m_Modifier = modifier;
			m_NodeSelectionExpression = nodeSelectionExpression;
		}

		#endregion Constructors
	}
}
