using System.Collections;
using System.Collections.Generic;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Attachments;
using RallaLia.Extensibility.KnowledgeObject.Parts;

using RallaLia.PKM.Diagnostics; // For Precondition.

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement
{
	/// <summary>
	/// A tree-like structure for handy information retrieval about attachment relationship information.
	/// 
	/// Notes:				GetTopDownOrder does not perform transitive closure on attachments!
	///                     GetNode does not perform a transitive closure on attachments! USE WITH CAUTION!
	/// </summary>
	internal class AttachmentTree
	{
		#region Node Class

		/// <summary>
		/// *** INTERNAL COMPONENT CLASS ***
		/// </summary>
		/// <remarks>
		/// Stores a list of part nodes.
		/// </remarks>
		public class Node
		{
			/// <summary>
			/// Part is null on the root node only. Every inserted node gets a non-null part.
			/// </summary>
			public IPart Part;
			public List<Node> Children = new List<Node>();
		}

		#endregion Node Class

		
		#region Properties
		// ==========================================================
		//  RootNode
		// ==========================================================
		/// <summary>
		/// Provides access to the root node of the tree.
		/// </summary>
		public Node RootNode
		{
			get { return m_Root; }
		}
		// ==========================================================
		//  RootNode  ( END )
		// ==========================================================
		#endregion Properties


		#region Methods
		// ==========================================================
		//  GetNode
		// ==========================================================
		/// <summary>
		/// Returns the node within in the tree that has the specified attachment-bound part.
		/// </summary>
		/// <param name="part">The part within the tree.</param>
		/// <returns>A node that has the specified part within it.</returns>
		public Node GetNode(IPart part)
		{
			Precondition.ArgumentNotNull(part, "part");

			// A part that is not in the tree returns null, not an exception.
			return GetNode(part, m_Root);
		}
		// ==========================================================
		//  GetNode  ( END )
		// ==========================================================

		
		// ==========================================================
		//  InsertNode
		// ==========================================================
		/// <summary>
		/// Inserts a node into the specified parent node.
		/// </summary>
		/// <param name="parentTreeNode">The parent node to add to.</param>
		/// <param name="child">The part to add to the specified parent node.</param>
		public void InsertNode(Node parentTreeNode, IPart child)
		{
			Precondition.ArgumentNotNull(parentTreeNode, "parentTreeNode");
			Precondition.ArgumentNotNull(child, "child");

			Node childNode = new Node();
			childNode.Part = child;
			// There is no check for a duplicate part, so one part may be inserted under several
			// parents. GetNode then returns the first one found depth-first.
			parentTreeNode.Children.Add(childNode);
		}
		// ==========================================================
		//  InsertNode  ( END )
		// ==========================================================

		
		// ==========================================================
		//  GetTopDownOrderedList
		// ==========================================================
		/// <summary>
		/// Returns a list of IParts in a top-down order.
		/// </summary>
		/// <returns>
		/// A collection of parts where each node has been listed in its top-down hierarchy.
		/// </returns>
		public ICollection<IPart> GetTopDownOrderedList()
		{
			List<IPart> orderedParts = new List<IPart>();

			// The root is skipped because it has no part. The list holds each node before its
			// children, in depth-first order following insertion.
			AddToList(m_Root, orderedParts);

			return orderedParts;
		}
		// ==========================================================
		//  GetTopDownOrderedList  ( END )
		// ==========================================================
		#endregion Methods


		#region Non Public Methods
		// ==========================================================
		//  GetNode
		// ==========================================================
		/// <summary>
		/// Returns the node within in the tree that has the specified attachment-bound part. This is a recursive method.
		/// </summary>
		/// <param name="part">The part within the tree.</param>
		/// <param name="treeNode">The node to search to see if it contains the specified part.</param>
		/// <returns>A node that has the specified part within it.</returns>
		private Node GetNode(IPart part, Node treeNode)
		{
			Precondition.ArgumentNotNull(part, "part");
			Precondition.ArgumentNotNull(treeNode, "treeNode");

			// Parts are compared by reference, so only the same object instance matches.
			if (treeNode.Part == part)
			{
				return treeNode;
			}

			foreach (Node childNode in treeNode.Children)
			{
                Node found = GetNode(part, childNode);
                if (found != null)
                {
                    return found;
                }
			}

			return null;
		}
		// ==========================================================
		//  GetNode  ( END )
		// ==========================================================

		
		// ==========================================================
		//  AddToList
		// ==========================================================
		/// <summary>
		/// Adds the specified node and its children to the specified list instance of a tree.
		/// </summary>
		/// <param name="treeNode">The node to add recursively onto the specified collection.</param>
		/// <param name="list">The collection of parts to add the specified node to.</param>
		private void AddToList(Node treeNode, List<IPart> list)
		{
			Precondition.ArgumentNotNull(treeNode, "treeNode");
			Precondition.ArgumentNotNull(list,     "list");

			// Recursion depth equals tree depth, so a very deep attachment chain could exhaust the
			// stack.
			foreach (Node childNode in treeNode.Children)
			{
				list.Add(childNode.Part);
				AddToList(childNode, list);
			}
		}
		// ==========================================================
		//  AddToList  ( END )
		// ==========================================================
		#endregion Non Public Methods


		#region Private Fields
		// ------------------------------------------------
		// m_Root. The root node of this attachment tree.
		// ------------------------------------------------
		private Node m_Root = new Node();
		#endregion Private Fields
	}
}
