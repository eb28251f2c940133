using System;
using System.Collections;
using System.Collections.Generic;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Event signifies the loading of parts within a task.
	/// </summary>
	public class PartsInserted : IEvent
	{
		// Method pointers to delegates to be called
		public delegate void Delegate(object sender, Arguments arguments);

		/// <summary>
		/// Exceptions from casts or listeners are not caught anywhere in this event.
		/// </summary>
		private event Delegate m_MethodPointers;

		#region IEvent Members

		/// <summary>
		/// Invoke method pointers
		/// </summary>
		/// <param name="sender">Object that sent the event</param>
		/// <param name="arguments">Arguments</param>
		public void Invoke(object sender, IEventArgument arguments)
		{
			// Any non-null argument object must be this type's Arguments, otherwise the cast
			// throws to the raiser.
			if(m_MethodPointers != null) m_MethodPointers(sender, (Arguments) arguments);
		}

		/// <summary>
		/// Subscribe a new delegate
		/// </summary>
		/// <param name="delegateObject">New PartsInserted Delegate</param>
		public void AddListener(System.Delegate delegateObject)
		{
			// A delegate of another type throws InvalidCastException.
			m_MethodPointers += (Delegate) delegateObject;
		}

		/// <summary>
		/// Remove a delegate
		/// </summary>
		/// <param name="delegateObject">PartsInserted Delegate to remove</param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			if(m_MethodPointers != null) m_MethodPointers -= (Delegate) delegateObject;
		}
		#endregion

		/// <summary>
		/// Arguments to the parts inserted event.
		/// </summary>
		public class Arguments : IEventArgument
		{
			/// <summary>
			/// Values for the parts inserted event.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// Constructs a new set of values.
				/// </summary>
				/// <param name="context">Knowledge object context.</param>
				/// <param name="partsInserted">Collection of parts inserted within the knowledge object.</param>
				public Values(IKnowledgeObjectContext context, IHierarchyNodeCollection partsInserted)
				{
                    Precondition.Check(context != null, "PartsInserted: context cannot be null.");
					Precondition.Check(partsInserted != null, "PartsInserted: inserted parts collection cannot be null.");

					m_Context = context;
                    // Creation form: each inserted node becomes a key with a null value, meaning
                    // no replacement node exists.
                    m_InsertedNodes = new Dictionary<IHierarchyPartNode, IHierarchyPartNode>();
                    // Iterates the collection's Values. Dictionary.Add throws if a node is null or
                    // appears twice, so duplicate nodes fail here before the count check.
                    foreach(IHierarchyPartNode hierarchyPartNode in partsInserted.Values)
                    {
                        m_InsertedNodes.Add(hierarchyPartNode, null);
                    }
					
                    Postcondition.Check(m_Context.ID.Equals(context.ID), "PartsInserted: context not initialized properly.");
                    // The count check only passes when the collection's Count equals the number of
                    // distinct nodes added from Values.
                    Postcondition.Check(m_InsertedNodes != null && m_InsertedNodes.Count == partsInserted.Count, "PartsInserted: undeleted parts collection not initialized properly.");
				}

                /// <summary>
                /// Constructs a new set of values.
                /// </summary>
                /// <param name="context">Knowledge object context.</param>
                /// <param name="partsInserted">Nodes inserted, keyed by the nodes before the change.</param>
                public Values(IKnowledgeObjectContext context, IDictionary<IHierarchyPartNode, IHierarchyPartNode> partsInserted)
                {
                    Precondition.Check(context != null, "PartsInserted: context cannot be null.");
                    Precondition.Check(partsInserted!=null, "PartsInserted: inserted parts collection cannot be null.");

                    m_Context = context;
                    // Undeletion form: the caller's dictionary is kept by reference, with old
                    // nodes as keys and their replacement nodes as values.
                    m_InsertedNodes = partsInserted;

                    Postcondition.Check(m_Context.ID.Equals(context.ID), "PartsInserted: context not initialized properly.");
                    // Compares the dictionary with itself, so this passes whenever the
                    // precondition did.
                    Postcondition.Check(m_InsertedNodes != null && m_InsertedNodes.Count == partsInserted.Count, "PartsInserted: undeleted parts collection not initialized properly.");
                }

				#region Public Properties

				/// <summary>
				/// Gets the context that the parts were modified within.
				/// </summary>
				public IKnowledgeObjectContext Context
				{
					get { return m_Context; }
				}

                /// <summary>
                /// Returns the nodes that were inserted.  
                /// For creation, both hash values will be null.
                /// For undeletion, keys will be the hierarchy nodes before the change, 
                /// with the values being any new nodes available after the change.
                /// </summary>
				public IDictionary<IHierarchyPartNode, IHierarchyPartNode> InsertedNodes
				{
					get { return m_InsertedNodes; }
				}
				#endregion

				#region Private Data Members

				/// <summary>
				/// The context that the parts were added into.
				/// </summary>
				private IKnowledgeObjectContext m_Context;

				/// <summary>
				/// The parts affected by the insertion.
                /// For creation, both hash values will be null.
                /// For undeletion, keys will be the hierarchy nodes before the change, 
                /// with the values being any new nodes available after the change.
				/// </summary>
				private IDictionary<IHierarchyPartNode, IHierarchyPartNode> m_InsertedNodes;
				#endregion
			}

			private Values m_Values; //values member variable storing global arg info
	
			// Constructor for storing the event's values member variable
			public Arguments(Values values)
			{
				this.m_Values = values;
			}
	
			// Method that must be supported for implementing IEventArgument
			object IEventArgument.ValueObject
			{
				get {return this.ValueObject;}
			}
	
			// Return and cast our object back to the values structure
			public Values ValueObject
			{
				get {return this.m_Values;}
			}

		}
	}
}
