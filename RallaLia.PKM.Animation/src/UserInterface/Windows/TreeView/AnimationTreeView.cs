using System.Drawing;
using System.Windows.Forms;
using RallaLia.PKM.Framework.UserInterface;

namespace RallaLia.PKM.Animation.UserInterface.Windows.TreeView
{
	/// <summary>
	/// The animation explorer's tree: a multi-select tree that can also keep one node drawn
	/// highlighted (the key frame the player shows) whatever the selection.
	/// </summary>
	public class AnimationTreeView : MultiSelectTreeView
	{
		private TreeNode m_ForceHighlightNode;
		private Color m_SavedBackColor;
		private Color m_SavedForeColor;

		/// <summary>The node drawn highlighted, or null for none.</summary>
		public TreeNode ForceHighlightNode
		{
			get { return m_ForceHighlightNode; }
			set
			{
				if (m_ForceHighlightNode == value)
				{
					return;
				}
				if (m_ForceHighlightNode != null)
				{
					m_ForceHighlightNode.BackColor = m_SavedBackColor;
					m_ForceHighlightNode.ForeColor = m_SavedForeColor;
				}
				m_ForceHighlightNode = value;
				if (value != null)
				{
					m_SavedBackColor = value.BackColor;
					m_SavedForeColor = value.ForeColor;
					value.BackColor = SystemColors.Highlight;
					value.ForeColor = SystemColors.HighlightText;
				}
			}
		}
	}
}
