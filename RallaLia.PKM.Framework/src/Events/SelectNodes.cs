using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Summary description for SelectNodes.
	/// </summary>
	public class SelectNodes : IEvent
	{
		public class Arguments : IEventArgument
		{
			public class Values
			{
				/// <summary>
				/// A collection of its own, so it is never null and is never the caller's instance.
				/// </summary>
				private IHierarchyNodeCollection m_NodesToSelect = new HierarchyNodeCollection();
				private bool m_Compound;

				public IHierarchyNodeCollection Nodes
				{
					get{ return m_NodesToSelect; }
				}
				public bool Compound { get { return m_Compound; }}

				public Values(IHierarchyNodeCollection nodesToSelect, bool compoundSelect)
				{
					// A null collection is rejected. An empty one is accepted and yields an empty
					// selection.
					Precondition.Check(nodesToSelect != null, "NodeSelectionUpdated: selectedNodes object not valid.");

					// The nodes are copied, so later changes to the caller's collection do not
					// change what subscribers see.
					foreach(IHierarchyNode node in nodesToSelect.Values)
					{
						m_NodesToSelect.Add(node);
					}

					// Passed to subscribers as given. Its meaning is left to them.
					m_Compound = compoundSelect;
				}
			}

			private Values m_Values;

			public Arguments(Values values)
			{
				// Not null-checked, so ValueObject may be null.
				m_Values = values;
			}

			object IEventArgument.ValueObject {
				get{ return ValueObject; }
			}
			
			public Values ValueObject
			{
				get{ return m_Values;}
			}
		}

		///<summary>
		///Method pointer delegate to current event.
		///</summary>
		///
		///<param name="sender">Object that raised the event</param>
		///<param name="arguments">Arguments for event.</param>
		///
		///<seealso cref="Arguments"/>
		public delegate void Delegate(object sender, Arguments arguments); 

		private Delegate m_MethodPointers;
        #region public methods
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				// Raising the event with no listeners does nothing.
				if (m_MethodPointers != null)
				{
					m_MethodPointers(sender, (Arguments) arguments);
				}
			}
			catch (System.InvalidCastException)
			{
				// The rethrow keeps the stack trace, and it also covers cast failures inside
				// subscribers.
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}
		}

		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// The cast fails for any other delegate type.
				m_MethodPointers += (SelectNodes.Delegate) delegateObject;
			}
			catch (System.InvalidCastException)
			{
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}
		}
        
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Removes one instance of a delegate that was added more than once.
					m_MethodPointers -= (SelectNodes.Delegate) delegateObject;
				}
			}
			catch (System.InvalidCastException)
			{
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}                   
		}
        #endregion
    }
}
