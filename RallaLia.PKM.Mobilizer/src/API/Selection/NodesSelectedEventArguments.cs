using System.Linq;
using System.Runtime.InteropServices;
using RallaLia.PKM.Mobilizer.API.Hierarchy;

namespace RallaLia.PKM.Mobilizer.API.Selection
{
	/// <summary>
	/// This class contains all of the information about an event resulting from a node or nodes having been selected.
	/// </summary>
	[ClassInterface( ClassInterfaceType.AutoDual )]
	public class NodesSelectedEventArguments
	{
		/// <summary>
		/// Returned as the same array, not copied, so a handler that changes elements changes what
		/// later handlers see.
		/// </summary>
		private IHierarchyNodeProperties[] m_SelectedNodes;
		
		#region Constructor
		/// <summary>
		/// Created only inside this assembly; the array is stored without checks.
		/// </summary>
		internal NodesSelectedEventArguments( IHierarchyNodeProperties[] selectedNodes )
		{
			m_SelectedNodes = selectedNodes;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Property that returns an array of IHierarchyNodeProperties interface objects corresponding to the nodes that are selected by the current event
		/// </summary>
		public IHierarchyNodeProperties[] SelectedNodes
		{
			get
			{
				return m_SelectedNodes;
			}
		}
		
		#endregion
	}
}
