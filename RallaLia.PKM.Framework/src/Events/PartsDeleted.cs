using System;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Event signifies the marking for removal of a set of parts from a task.
	/// </summary>
	public class PartsDeleted : IEvent
	{
		// Method pointers to delegates to be called
		public delegate void Delegate(object sender, Arguments arguments);

		/// <summary>
		/// Unlike the try-wrapped events, every failure here, including casts and listener
		/// exceptions, reaches the caller.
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
			// The arguments must be this type's Arguments, or InvalidCastException reaches the
			// raiser.
			if(m_MethodPointers != null) m_MethodPointers(sender, (Arguments) arguments);
		}

		/// <summary>
		/// Subscribe a new delegate
		/// </summary>
		/// <param name="delegateObject">New Delegate</param>
		public void AddListener(System.Delegate delegateObject)
		{
			// A delegate of another type throws InvalidCastException.
			m_MethodPointers += (Delegate) delegateObject;
		}

		/// <summary>
		/// Remove a delegate
		/// </summary>
		/// <param name="delegateObject">Delegate to remove</param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			if(m_MethodPointers != null) m_MethodPointers -= (Delegate) delegateObject;
		}
		#endregion

		/// <summary>
		/// Arguments to the parts deleted event.
		/// </summary>
		public class Arguments : IEventArgument
		{
			/// <summary>
			/// Values for the parts deleted event.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// Constructs a new set of values.
				/// </summary>
				/// <param name="context">Knowledge object context.</param>
				/// <param name="partsDeleted">Collection of parts deleted within the knowledge object.</param>
				public Values(IKnowledgeObjectContext context, IHierarchyNodeCollection partsDeleted)
				{
                    // Both the context and the collection are required. An empty collection still
                    // passes.
                    Precondition.Check(context != null, "PartsDeleted: context cannot be null.");
					Precondition.Check(partsDeleted != null, "PartsDeleted: deleted parts collection cannot be null.");

					m_Context = context;
					// The caller's collection is kept by reference, so changes the caller makes
					// later are seen by listeners.
					m_DeletedNodes = partsDeleted;

                    // Both postconditions compare the stored references with the same arguments,
                    // so they hold right after the assignments above.
                    Postcondition.Check(m_Context.ID.Equals(context.ID), "PartsDeleted: context not initialized properly.");
                    Postcondition.Check(m_DeletedNodes != null && m_DeletedNodes.Count == partsDeleted.Count, "PartsDeleted: deleted parts collection not initialized properly.");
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
				/// The same collection that was passed to the constructor.
				/// </summary>
				public IHierarchyNodeCollection DeletedNodes
				{
					get { return m_DeletedNodes; }
				}
				#endregion

				#region Private Data Members

				/// <summary>
				/// The context that the parts were removed from.
				/// </summary>
				private IKnowledgeObjectContext m_Context;

				/// <summary>
				/// The parts affected by the deletion.
				/// </summary>
				private IHierarchyNodeCollection m_DeletedNodes;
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
