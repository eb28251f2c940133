using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.PKM.Mobilizer.API.Hierarchy
{
	/// <summary>
	/// This class containes all of the information about a transform event for a node in the hierarchy
	/// </summary>
	public class NodeTransformChangedEventArguments
	{
		#region Private Members
		/// <summary>
		/// The matrix before the change, stored as given.
		/// </summary>
		private TransformationMatrix m_OldTransform;
		private IHierarchyNodeProperties m_Node;
		
		#endregion

		#region Constructor
		/// <summary>
		/// Created only inside this assembly; neither argument is checked, so handlers receive
		/// whatever the raiser passed.
		/// </summary>
		internal NodeTransformChangedEventArguments(TransformationMatrix oldTransform, IHierarchyNodeProperties node)
		{
			m_OldTransform = oldTransform;
			m_Node = node;
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Property that returns the transformation matrix prior to the most recent transform
		/// change event.
		/// </summary>
		public TransformationMatrix OldTransform
		{
			get
			{
				return m_OldTransform;
			}
		}

		/// <summary>
		/// Property that returns the node whose transformation matrix was modified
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
