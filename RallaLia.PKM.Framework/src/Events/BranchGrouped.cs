/*
 * Relays a notice that branches were grouped in a knowledge-object context to its subscribers. A
 * caller wraps a Values, which holds the context and the grouped node collection, in an Arguments
 * object and passes it to Invoke. Invoke then calls each delegate registered through AddListener,
 * in subscription order, with that sender and argument.
 */
using System;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.Events
{
	public class BranchGrouped : IEvent
	{
        #region // IEvent Members

		/// <summary>
		/// With no subscribers nothing happens and the argument is never cast. With at least one
		/// subscriber, an argument that is not this class's Arguments makes the cast throw
		/// InvalidCastException before any handler runs. A null argument reaches the handlers as
		/// null.
		/// </summary>
		public void Invoke(object sender, IEventArgument arguments)
		{
			if (m_MethodPointers != null) m_MethodPointers(sender, (Arguments)arguments);
		}

		#endregion

		#region Delegate methods
		public delegate void Delegate(object sender, Arguments arguments);
		/// <summary>
		/// Multicast chain of subscribers, null while none are registered; a delegate added twice
		/// is called twice per Invoke.
		/// </summary>
		private Delegate m_MethodPointers;		
		#endregion

		#region // IEvent Members

		/// <summary>
		/// The cast throws InvalidCastException unless the delegate is of this class's nested
		/// Delegate type, so a handler typed for another event class cannot be attached even if its
		/// signature matches.
		/// </summary>
		public void AddListener(System.Delegate delegateObject)
		{
			m_MethodPointers += (Delegate) delegateObject;
		}

		public void RemoveListener(System.Delegate delegateObject)
		{
			// Removes the last matching entry from the chain; removing the only entry sets the
			// chain back to null.
			if (m_MethodPointers != null) m_MethodPointers -= (Delegate) delegateObject;
		}
		#endregion

        public class Arguments : RallaLia.PKM.Events.IEventArgument
        {
            #region Constructors
            public Arguments(Values values)
            {
                m_Values = values;
            }
            #endregion

            #region IEventArgument Members

            #region ValueObject
            /// <summary>
            /// Explicit definition of the ValueObject declared by the IEventArgument interface.
            /// </summary>
            object IEventArgument.ValueObject
            {
                get { return ValueObject; }
            }

            /// <summary>
            /// Gets the argument's values object.
            /// </summary>
            public Values ValueObject { get { return m_Values; } }
            #endregion

            #endregion

            #region Properties
            #endregion

            #region Private Fields
            private Values m_Values;
            #endregion

            #region Argument values definition
            /// <summary>
            /// Defines the values (if any) of the event's arguments.
            /// </summary>
            public class Values
            {
                #region Properties
                /// <summary>
                /// The context where the change was applied.
                /// </summary>
                public IKnowledgeObjectContext Context
                {
                    get { return m_Context; }
                }

                /// <summary>
                /// The branches which have been grouped in the given context.
                /// </summary>
                public IHierarchyNodeCollection BranchesGrouped
                {
                    get { return m_BranchesGrouped; }
                }
                #endregion

                #region Constructors
                /// <summary>
                /// Both references are stored as given, so later changes to the grouped collection
                /// are seen by any handler that reads BranchesGrouped.
                /// </summary>
                public Values(IKnowledgeObjectContext context, IHierarchyNodeCollection branchesGrouped)
                {
                    Precondition.Check(context != null, "BranchGrouped: context cannot be null.");
                    Precondition.Check(branchesGrouped != null, "BranchGrouped: grouped branches collection cannot be null.");
                    
                    m_Context = context;
                    m_BranchesGrouped = branchesGrouped;
                }               
                #endregion

                #region Private Fields
                private IKnowledgeObjectContext m_Context;
                private IHierarchyNodeCollection m_BranchesGrouped;
                #endregion
            }
            #endregion
        }
	}
}
