using System;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{

	/// <summary>
	/// This event informs the framework that the node selection has been updated.
	/// </summary>
	public class NodeSelectionUpdated : IEvent
	{

		public delegate void Delegate(object sender, Arguments arguments);
		private Delegate m_MethodPointers;

		public class Arguments : IEventArgument
		{
			public class Values
			{
				/// <summary>
				/// This is the root of the hierarchy, not the selected nodes. Handlers find the
				/// current selection starting from here.
				/// </summary>
				private IHierarchyBranchNode m_HierarchyRootNode;
		
				public IHierarchyBranchNode HierarchyRootNode
				{
					get{return m_HierarchyRootNode;}
				}

				public Values(IHierarchyBranchNode hierarchyRootNode)
				{
					// The root must be non-null.
					Precondition.ArgumentNotNull(hierarchyRootNode, "hierarchyRootNode");
                
					m_HierarchyRootNode = hierarchyRootNode;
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
					// A wrong argument type is rethrown to the sender.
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
					// Removing from an empty chain is skipped.
					m_MethodPointers -= (Delegate)delegateObject; 
				}
			}
			catch (System.InvalidCastException ex)
			{ throw; }
		}
	}
}
