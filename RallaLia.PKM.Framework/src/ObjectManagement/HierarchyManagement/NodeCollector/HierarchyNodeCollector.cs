/*
 * Gathers hierarchy nodes into a new HierarchyNodeCollection according to an
 * IHierarchyNodeSelector. It either enumerates a branch through that branch's Enumerate method or
 * tests one node at a time. The instance method only passes the selector given at construction to
 * the static CollectNodes.
 */
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
	public class HierarchyNodeCollector
	{
		#region Data members

		private readonly IHierarchyNodeSelector	m_Selector;

		#endregion Data members

		#region Constructors and destructors

		public HierarchyNodeCollector(IHierarchyNodeSelector selector)
		{
			Precondition.ArgumentNotNull(selector, "selector");
			m_Selector = selector;
		}

		#endregion Constructors and destructors

		#region Methods

		public IHierarchyNodeCollection CollectNodes(IHierarchyBranchNode rootBranchNode)
		{
			return CollectNodes(m_Selector, rootBranchNode);
		}

		#endregion Methods

		#region Operations on static methods

		public static IHierarchyNodeCollection CollectNodes(IHierarchyNodeSelector selector, IHierarchyBranchNode rootBranchNode)
		{
			Precondition.ArgumentNotNull(rootBranchNode, "rootBranchNode");
			IHierarchyNodeCollection nodeCollection = new HierarchyNodeCollection();

			foreach (IHierarchyNode node in rootBranchNode.Enumerate(selector))
			{
				nodeCollection.Add(node);
			}

			return nodeCollection;
		}

		public static void AddToCollection(ref HierarchyNodeCollection nodeCollection, IHierarchyNode node, IHierarchyNodeSelector selector)
		{
			Precondition.ArgumentNotNull(nodeCollection, "nodeCollection");
			Precondition.ArgumentNotNull(node, "node");
			Precondition.ArgumentNotNull(selector, "selector");

			if (node is IHierarchyBranchNode)
			{
				// Null is passed as the subtree root, so a selector that requires one, such as
				// DescendantNodeSelector, fails its invariant check here.
				if (selector.SelectBranchNode(node as IHierarchyBranchNode, null) == true)
				{
					nodeCollection.Add(node);
				}
			}
			else
			{
				// Any node that is not a branch is treated as a part; if it does not implement
				// IHierarchyPartNode, the selector receives null.
				if (selector.SelectPartNode(node as IHierarchyPartNode, null) == true)
				{
					nodeCollection.Add(node);
				}
			}
		}
		#endregion Operations on static methods
	}
}
