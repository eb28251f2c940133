/*
 * Selector that accepts a node only when the node given at construction is a strict ancestor of
 * it, found by walking Parent links upward until a null parent ends the search. The subtree root
 * argument is not read.
 */
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
	public class IsDescendantNodeSelector : IHierarchyNodeSelector
	{
		#region Data members

		private IHierarchyNode	m_ParentNode;

		#endregion Data members

		#region Constructors and destructors

		public IsDescendantNodeSelector(IHierarchyNode parentNode)
		{
			Precondition.ArgumentNotNull(parentNode, "parentNode");
			m_ParentNode = parentNode;
		}

		#endregion Constructors and destructors

		#region Methods

		public bool SelectPartNode(IHierarchyPartNode partNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(partNode, "partNode");
			// The search starts at the parent, so the constructor's node never selects itself.
			// With G as the grandparent of N, a selector built on G accepts N, while a selector
			// built on N rejects N.
			return FindMatchingParent(partNode.Parent);
		}

		public bool SelectBranchNode(IHierarchyBranchNode branchNode, IHierarchyBranchNode subtreeRootNode)
		{
			Precondition.ArgumentNotNull(branchNode, "branchNode");
			return FindMatchingParent(branchNode.Parent);
		}

		private bool FindMatchingParent(IHierarchyBranchNode branchNode)
		{
			while (branchNode != null)
			{
				if (branchNode == m_ParentNode)
				{
					return true;
				}
				branchNode = branchNode.Parent;
			}
			return false;
		
		}
		#endregion Methods
	}
}
