#region Using Directives


using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;


#endregion

namespace RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement.NodeModifier
{
	/// <summary>
	/// This class modifies a tree node.  This particular modifier is meant to 
	/// change a node's selection state but it can be extended to make changes to
	/// any property of a node
	/// </summary>
	public class SelectionModifier : IHierarchyNodeModifier
	{
		// Fields
		private bool m_SelectedValue;


		// Constructors

		/// <summary>
		/// The public constructor.  This must be passed a value (either true or false)
		/// that indicates if all of the nodes that this implementation encounters are 
		/// to be selected or not.
		/// </summary>
		/// <param name="selectedValue">
		/// The value denoting all nodes that are encountered are to be selected (true)
		/// or unselected (false)
		/// </param>
		public SelectionModifier(bool selectedValue)
		{
			// The same value is applied to every node the modifier visits, parts and branches
			// alike.
			m_SelectedValue = selectedValue;
		}



		// Methods

		/// <summary>
		/// This method implements the node modification.  In this case this function
		/// sets the selection state of the part node to a pre-determined value
		/// </summary>
		/// <param name="partNode">
		/// The part node about which to insert the new modified state
		/// </param>
		public void ModifyPartNode(IHierarchyPartNode partNode)
		{
			// partNode is not checked, so a null node fails here.
			partNode.Selected = m_SelectedValue;
		}


		/// <summary>
		/// This method implements the node modification.  In this case this function
		/// sets the selection state of the branch node to a pre-determined value
		/// </summary>
		/// <param name="branchNode">
		/// The branch node about which to insert the new modified state
		/// </param>
		public void ModifyBranchNode(IHierarchyBranchNode branchNode)
		{
			branchNode.Selected = m_SelectedValue;
		}
	}
}
