using System.Linq;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.PKM.Mobilizer.API.Hierarchy
{
	/// <summary>
	/// This class containes all of the information about a visibility changed event for a node in the hierarchy
	/// </summary>
	public class NodeVisibilityChangedEventArguments
	{
		#region Private Members
		/// <summary>
		/// The state before the change; compare it with the node's current Visible value to tell
		/// whether the node was shown or hidden.
		/// </summary>
		private bool m_PreviouslyVisible;
		private IHierarchyNodeProperties m_Node;

		#endregion

		#region Constructor
		/// <summary>
		/// Created only inside this assembly; both values are stored as given, without checks.
		/// </summary>
		internal NodeVisibilityChangedEventArguments(bool previouslyVisible, IHierarchyNodeProperties node)
		{
			m_PreviouslyVisible = previouslyVisible;
			m_Node = node;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Property that returns if the node was visible prior to the most recent visibility
		/// change event.  The most recent change can be obtained from the Node.Visible Property.
		/// </summary>
		public bool PreviouslyVisible
		{
			get
			{
				return m_PreviouslyVisible;
			}
		}

		/// <summary>
		/// Property that returns the node whose visibility was modified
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
