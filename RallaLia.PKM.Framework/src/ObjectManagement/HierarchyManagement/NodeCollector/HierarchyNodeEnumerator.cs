/*
 * Walks a branch and its descendants, returning only the nodes the selector accepts, and serves as
 * its own enumerable. The root itself comes first, then the root's children. Each child branch is
 * pushed on a stack whether or not it is selected; when a child list runs out, the most recently
 * pushed branch is popped and its children are listed. For a root R with children A (branch), p1
 * (part) and B (branch), the order is R, A, p1, B, then B's children, then A's children.
 */
using System;
using System.Collections;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeCollector
{
	public class HierarchyNodeEnumerator : IEnumerator, IEnumerable
	{

		private readonly IHierarchyNodeSelector		m_Selector;
		private readonly IHierarchyBranchNode		m_RootBranchNode;
		private bool								m_EnumeraterReset;
		private Stack								m_BranchesToSearch = new Stack();
		private IEnumerator							m_BranchEnumerator;
		private object								m_Current;

		#region Constructors and destructors

		public HierarchyNodeEnumerator(IHierarchyNodeSelector selector, IHierarchyBranchNode rootBranchNode)
		{
			Precondition.ArgumentNotNull(selector, "selector");
			Precondition.ArgumentNotNull(rootBranchNode, "rootBranchNode");

			m_Selector = selector;
			m_RootBranchNode = rootBranchNode;
			Reset();
		}

		#endregion Constructors and destructors

		#region Methods

		public IEnumerator GetEnumerator()
		{
			// Returns this same object after a reset, so two loops over one instance share a
			// single position.
			Reset();
			return this;
		}

		public void Reset()
		{
			m_Current = null;
			m_EnumeraterReset = true;
			m_BranchesToSearch.Clear();
			m_BranchEnumerator = m_RootBranchNode.Children.Values.GetEnumerator();
		}

		public bool MoveNext()
		{
			while (InternalMoveNext())
			{
				if (m_Current is HierarchyPartNode) 
				{
					if (m_Selector.SelectPartNode(m_Current as HierarchyPartNode, m_RootBranchNode))
					{
						return true;
					}
				}
				else
				{
					if (m_Current != m_RootBranchNode)
					{
						m_BranchesToSearch.Push(m_Current);
					}
					if (m_Selector.SelectBranchNode(m_Current as HierarchyBranchNode, m_RootBranchNode))
					{
						return true;
					}
				}
			}

			return false;
		}
		#endregion Methods
		#region Properties

		public object Current 
		{
			get
			{
				// Current throws until the first MoveNext, because Reset sets this flag and only
				// InternalMoveNext clears it.
				if (m_EnumeraterReset)
				{
					throw new InvalidOperationException();
				}

				return m_Current;
			}
		}
		#endregion Properties

		private bool InternalMoveNext()
		{
			if (m_EnumeraterReset)
			{
				m_EnumeraterReset = false;
				m_Current = m_RootBranchNode;

				return true;
			}

			if (m_BranchEnumerator.MoveNext())
			{
				m_Current = m_BranchEnumerator.Current;
				return true;
			}
			do 
			{
				if (m_BranchesToSearch.Count == 0)
				{
					return false;
				}

				HierarchyBranchNode branchNode = m_BranchesToSearch.Pop() as HierarchyBranchNode;
				Invariant.ObjectNotNull(branchNode, "branchNode");
				m_BranchEnumerator = branchNode.Children.Values.GetEnumerator();
			}while (! m_BranchEnumerator.MoveNext()); 
			
            m_Current = m_BranchEnumerator.Current;

			return true;
		}
	}
}
