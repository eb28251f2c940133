/*
 * Carries the tree nodes selected together with whether Control and Shift were held. The array
 * must not be null, which is checked on construction and again on every read.
 */
using System;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.UserInterface
{
    public class TreeNodeSelectionArguments : EventArgs
    {
        private TreeNode[] m_SelectedNodes;
        private bool m_ControlKeyPressed;
        private bool m_ShiftKeyPressed;

        public TreeNode[] SelectedNodes
        {
            get
            { 
                // Repeats the constructor's null check as an invariant on each access.
                Invariant.ObjectNotNull( m_SelectedNodes, "selected nodes in the event argument" );
                return m_SelectedNodes; 
            }
        }

        public bool ControlKeyPressed
        {
            get { return m_ControlKeyPressed; }
        }

        public bool ShiftKeyPressed
        {
            get { return m_ShiftKeyPressed; }
        }

        public TreeNodeSelectionArguments(TreeNode[] nodesSelected, bool controlKeyPressed, bool shiftKeyPressed)
        {
            Precondition.ArgumentNotNull( nodesSelected, "nodes selected in the event argument constructor" );
            // The array is stored without copying, so changes the caller makes to its elements
            // show through here.
            m_SelectedNodes = nodesSelected;
            m_ControlKeyPressed = controlKeyPressed;
            m_ShiftKeyPressed = shiftKeyPressed;
        }
    }
}
