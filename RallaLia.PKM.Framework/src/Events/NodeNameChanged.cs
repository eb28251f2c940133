using System;

using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// This event informs the framework that a tree node's name has changed.
	/// </summary>
	public class NodeNameChanged : IEvent
	{
		public delegate void Delegate(object sender, Arguments arguments);
		private Delegate m_MethodPointers;

		public class Arguments : IEventArgument
		{
			public class Values
			{
				/// <summary>
				/// Only the node is passed. Handlers read the new name from the node, because the
				/// old one is not carried.
				/// </summary>
				private IHierarchyNode m_NodeChanged;

				public Values(IHierarchyNode nodeChanged)
				{
					// The changed node must be non-null.
					Precondition.Check(nodeChanged != null, "NodeNameChanged: nodeChanged object not valid.");					
					m_NodeChanged = nodeChanged;
				}

				public IHierarchyNode NodeChanged
				{ get { return m_NodeChanged; }}				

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
					// A wrong argument type is rethrown, and no handler runs.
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
					// This is skipped while no listener is registered.
					m_MethodPointers -= (Delegate)delegateObject; 
				}
			}
			catch (System.InvalidCastException ex)
			{ throw; }
		}
	}
}
