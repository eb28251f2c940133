using System.Linq;
using RallaLia.PKM.Mobilizer.API.Hierarchy;

namespace RallaLia.PKM.Mobilizer.API.Selection
{
	/// <summary>
	/// This class contains all of the information about an event resulting in an altered selection set
	/// </summary>
	public class SelectionChangedEventArguments
	{
		/// <summary>
		/// Both arrays describe one change. Apply the deselected nodes and then the selected ones
		/// to the old set to get the new selection.
		/// </summary>
		private IHierarchyNodeProperties[] m_SelectedNodes;
		private IHierarchyNodeProperties[] m_DeselectedNodes;

		#region Constructor

		/// <summary>
		/// Created only inside this assembly. Both arrays are stored and returned by reference,
		/// without checks or copies.
		/// </summary>
		internal SelectionChangedEventArguments( IHierarchyNodeProperties[] selectedNodes, IHierarchyNodeProperties[] deselectedNodes )
		{
			m_SelectedNodes = selectedNodes;
			m_DeselectedNodes = deselectedNodes;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Property that returns an array of IHierarchyNodeProperties interface objects corresponding to the nodes that were explicitly selected by the current event
		/// </summary>
		public IHierarchyNodeProperties[] SelectedNodes
		{
			get
			{
				return m_SelectedNodes;
			}
		}

		/// <summary>
		/// Property that returns an array of IHierarchyNodeProperties interface objects corresponding to the nodes that were explicitly removed from the selection set by the current event
		/// </summary>
		public IHierarchyNodeProperties[] DeselectedNodes
		{
			get
			{
				return m_DeselectedNodes;
			}
		}

		#endregion
	}
}
