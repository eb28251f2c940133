using System;

using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{

	/// <summary>
	/// This event informs the framework that a child has been added or removed from 
	/// a parent node.
	/// </summary>
	public class NodeChildrenModified : IEvent
	{

		public delegate void Delegate(object sender, Arguments arguments);
		private Delegate m_MethodPointers;

		public class Arguments : IEventArgument
		{
			public class Values
			{
				private IHierarchyBranchNode m_ParentNode;
				private IHierarchyNode m_ChildNode;
				/// <summary>
				/// True means the child was added to the parent, and false means it was removed.
				/// </summary>
				private bool m_Added;

				public IHierarchyBranchNode ParentNode
				{ get { return m_ParentNode; }}

				public IHierarchyNode ChildNode
				{ get { return m_ChildNode; }}

				public bool Added
				{ get { return m_Added; }}
				
				public Values(IHierarchyBranchNode parentNode, IHierarchyNode childNode, bool added)
				{
					// Both nodes must be non-null in either case, including removal.
					Precondition.Check(parentNode != null && childNode != null, "Parent node and child node must have values");
					m_ParentNode = parentNode;
					m_ChildNode	= childNode;
					m_Added		= added;
				}
			}

			private Values m_Values;

			public Arguments(Values values)
			{ m_Values = values; }

			object IEventArgument.ValueObject
			{ get { return this.ValueObject; }}

			public Values ValueObject
			{ get { return m_Values; }}
		}

		/// <summary>
		/// IEvent interface member used to invoke the event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="arguments"></param>
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// A wrong argument type is rethrown, and no listener is called.
					m_MethodPointers(sender, (Arguments)arguments);
				}
			}
			catch (InvalidCastException ex)
			{
				throw;
			}
		}

		/// <summary>
		/// IEvent interface member used to add a handler.
		/// </summary>
		/// <param name="delegateObject"></param>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{ m_MethodPointers += (Delegate)delegateObject; }
			catch (System.InvalidCastException ex)
			{ throw; }
		}

		/// <summary>
		/// IEvent interface member used to remove a listener.
		/// </summary>
		/// <param name="delegateObject"></param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Removal only happens once at least one listener exists.
					m_MethodPointers -= (Delegate)delegateObject; 
				}
			}
			catch (System.InvalidCastException ex)
			{ throw; }
		}
	}
}
