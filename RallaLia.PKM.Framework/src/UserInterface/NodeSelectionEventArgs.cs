/*
 * Carries a proposed set of tree nodes through a cancellable event, kept as a read-only list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace RallaLia.PKM.Framework.UserInterface
{
   public class NodeSelectionEventArgs : CancelEventArgs
   {
      private IList<TreeNode> m_NewSelection;

      public NodeSelectionEventArgs(IEnumerable<TreeNode> newSelection)
      {
         // Copying into a new list means later changes to the caller's sequence do not show up
         // here.
         m_NewSelection = new List<TreeNode>(newSelection).AsReadOnly();
      }

      public IList<TreeNode> NewSelection
      {
         get { return m_NewSelection; }
      }
   }
}
