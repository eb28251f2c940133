using System;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using ObjectManagement=RallaLia.PKM.Framework.ObjectManagement;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// This event informs the framework that a tree node's highlighted status has changed.
	/// </summary>
	public class NodeHighlightChanged : IEvent
	{
		public delegate void Delegate(object sender, Arguments arguments);
		private Delegate m_MethodPointers;

		public class Arguments : IEventArgument
		{
			public class Values
			{
				/// <summary>
				/// This is the highlight state before the change. The new state is read from Node.
				/// </summary>
				private bool m_OldHighlight;
				private ObjectManagement.HierarchyManagement.HierarchyNodeBase m_Node;		

				/// <summary>
				/// Neither argument is checked, so handlers must allow a null node.
				/// </summary>
				public Values(ObjectManagement.HierarchyManagement.HierarchyNodeBase node, bool oldHighlight)
				{
					m_Node = node;
					m_OldHighlight = oldHighlight;
				}

				public bool OldHighlight
				{ get { return m_OldHighlight; }}

				public Framework.ObjectManagement.HierarchyManagement.HierarchyNodeBase Node
				{ get { return m_Node; }}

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
					// A wrong argument type is rethrown to the caller.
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
					// Removing an absent delegate leaves the chain unchanged.
					m_MethodPointers -= (Delegate)delegateObject; 
				}
			}
			catch (System.InvalidCastException ex)
			{ throw; }
		}
	}
}
