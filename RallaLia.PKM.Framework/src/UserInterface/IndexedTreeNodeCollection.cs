/*
 * Keeps a Windows Forms tree view paired with a hash table mapping each node's tag object to its
 * TreeNode, so a node can be found by tag without walking the tree. Add, Remove and Clear change
 * both together, then check that the tree's total node count, nested nodes included, equals the
 * index count. Node changes made directly on the tree view bypass the index, so the next count
 * check fails.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.UserInterface
{
    public class IndexedTreeNodeCollection
    {
        private TreeView m_TreeView;
        /// <summary>
        /// Keyed by tag; adding a second node with an equal tag replaces the first entry instead of
        /// adding one.
        /// </summary>
        private Hashtable m_NodeIndex = new Hashtable();

        public IndexedTreeNodeCollection(TreeView treeView)
        {
            Precondition.ArgumentNotNull(treeView, "treeView");
            m_TreeView = treeView;
        }

        public void Clear()
        {                        
            Invariant.ObjectNotNull(m_TreeView, "m_TreeView");
            Invariant.ObjectNotNull(m_NodeIndex, "m_NodeIndex");          
            m_TreeView.Nodes.Clear();
            m_NodeIndex.Clear();

            Postcondition.Check(m_TreeView.GetNodeCount(true) == 0, 
                "Nodes in tree view not properly cleared.");
            Postcondition.Check(m_NodeIndex.Count == 0, 
                "Collections out of sync when clearing nodes");
        }

        public TreeNode Add(string text, object tag, TreeNodeCollection nodeCollection)
        {
            Precondition.ArgumentNotNull(text, "text");
            Precondition.ArgumentNotEmpty(text, "text");
            Precondition.ArgumentNotNull(tag, "tag");
            Precondition.ArgumentNotNull(nodeCollection, "nodeCollection");            

            Invariant.ObjectNotNull(m_NodeIndex, "m_NodeIndex");

            TreeNode node = new TreeNode(text);
            node.Tag = tag;            

            // With a duplicate tag the tree gains a node but the index count stays the same, so
            // the check below fails.
            m_NodeIndex[tag] = node;
            nodeCollection.Add(node);

            // GetNodeCount(true) counts every descendant: a root with two children gives 3, which
            // must match three index entries.
            Postcondition.Check(m_TreeView.GetNodeCount(true) == m_NodeIndex.Count,
                "Collections out of sync when adding new node.");
            
            return node;
        }

        public void Remove(TreeNode node, TreeNodeCollection nodeCollection)
        {
            Precondition.ArgumentNotNull(node, "node specified in Remove");
            Precondition.ArgumentNotNull(nodeCollection, "node collection specified in Remove");
            Invariant.ObjectNotNull(m_NodeIndex, "indexed node collection in Remove");
            
            // This node's tag and the tags of all its descendants are unindexed, since removing a
            // node that has children drops them from the tree too.
            UnindexNode(node);
            nodeCollection.Remove(node);

            Postcondition.Check(!m_NodeIndex.Contains(node.Tag),
                "Node not properly removed from the indexed node collection." );
            Postcondition.Check(!nodeCollection.Contains(node),
                "Node not properly removed from the tree node collection.");
            Postcondition.Check(m_TreeView.GetNodeCount(true) == m_NodeIndex.Count,
                "Collections out of sync in Remove.");
        }

        /// <summary>
        /// Walks the subtree depth-first; Hashtable.Remove does nothing for a tag that is not
        /// indexed.
        /// </summary>
        private void UnindexNode(TreeNode node)
        {
            m_NodeIndex.Remove(node.Tag);
            foreach (TreeNode child in node.Nodes)
                UnindexNode(child);
        }

        public TreeNode FindTreeNode(IHierarchyNode tag)
        {
            Precondition.ArgumentNotNull(tag, "tag");
            Invariant.ObjectNotNull(m_NodeIndex, "m_NodeIndex");            

            // Yields null when the tag is not indexed, because the Hashtable indexer returns null
            // for a missing key.
            return m_NodeIndex[tag] as TreeNode;
        }
    }
}
