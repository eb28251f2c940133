using System;

using H=RallaLia.Extensibility.KnowledgeObject.Hierarchy;
using ObjectManagement=RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// This event informs the framework that a tree node's visibility has changed.
	/// </summary>
	public class NodeVisibilityChanged : IEvent
	{
		public delegate void Delegate(object sender, Arguments arguments);
		private Delegate m_MethodPointers;

		public class Arguments : IEventArgument
		{
			public class Values
			{
				/// <summary>
				/// This is the visibility before the change. The new value is read from Node.
				/// </summary>
				private bool m_OldVisibility;
				private H.IHierarchyNode m_Node;		

				/// <summary>
				/// Neither argument is checked, so Node may be null.
				/// </summary>
				public Values(H.IHierarchyNode node, bool oldVisibility)
				{
					m_Node = node;
					m_OldVisibility = oldVisibility;
				}

				public bool OldVisibility
				{ get { return m_OldVisibility; }}

				public H.IHierarchyNode Node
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
					// A wrong argument type is rethrown, and listeners are not called.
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
			// A delegate of another type makes this throw to the subscriber.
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
					// An absent delegate leaves the chain unchanged.
					m_MethodPointers -= (Delegate)delegateObject; 
				}
			}
			catch (System.InvalidCastException ex)
			{ throw; }
		}
	}
}
