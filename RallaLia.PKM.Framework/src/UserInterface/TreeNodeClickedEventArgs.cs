/*
 * Immutable argument for a tree node click, holding the clicked node, the node a range selection
 * starts from, and whether multiselect mode is on.
 */
using System;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.UserInterface
{
   public class TreeNodeClickedEventArgs:EventArgs
    {

        private TreeNode m_TreeNodeClicked;
        private TreeNode m_StartOfNodeRange;
        private bool m_MultiselectMode;

        public TreeNode TreeNodeClicked
        {
            get { return m_TreeNodeClicked; }
        }

        public TreeNode StartOfNodeRange
        {
            get { return m_StartOfNodeRange; }
        }

        public bool MultiselectMode
        {
            get { return m_MultiselectMode; }
        }

        /// <summary>
        /// No values are checked, so either node may be null and is passed on exactly as given.
        /// </summary>
        public TreeNodeClickedEventArgs(TreeNode treeNodeClicked, TreeNode startOfNodeRange, bool multiselectMode)
        {
            m_TreeNodeClicked = treeNodeClicked;
            m_StartOfNodeRange = startOfNodeRange;
            m_MultiselectMode = multiselectMode;
        }
    }
}
