using System.Linq;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.PKM.Mobilizer.API.Hierarchy
{
	/// <summary>
	/// This class containes all of the information about a highlight changed event for a node in the hierarchy
	/// </summary>
	public class NodeHighlightChangedEventArguments
	{
		#region Private Members
		/// <summary>
		/// The state before the change; compare it with the node's current Highlighted value to
		/// tell whether the highlight was gained or lost.
		/// </summary>
		private bool m_PreviouslyHighlighted;
		private IHierarchyNodeProperties m_Node;
		
		#endregion

		#region Constructor
		/// <summary>
		/// Created only inside this assembly; both values are stored as given, without checks.
		/// </summary>
		internal NodeHighlightChangedEventArguments( bool previouslyHighlighted, IHierarchyNodeProperties node )
		{
			m_PreviouslyHighlighted = previouslyHighlighted;
			m_Node = node;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Property that returns if the node was highlighted prior to the most recent highlight
		/// change event.  The most recent change can be obtained from the Node.Highlighted Property.
		/// </summary>
		public bool PreviouslyHighlighted
		{
			get
			{
				return m_PreviouslyHighlighted;
			}
		}

		/// <summary>
		/// Property that returns the node whose highlight state was modified
		/// </summary>
		public IHierarchyNodeProperties Node
		{
			get
			{
				return m_Node;
			}
		}
		#endregion
	}
}
