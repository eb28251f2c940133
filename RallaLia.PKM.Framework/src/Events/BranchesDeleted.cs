/*
 * Delivers a notice that branches were deleted to every subscribed handler. Values pairs the
 * knowledge-object context with the collection of deleted nodes and checks both when it is
 * constructed. Arguments wraps that Values, and Invoke passes the sender and the Arguments to the
 * multicast delegate, which AddListener builds up and RemoveListener trims.
 */
using System;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.Events
{
	public class BranchesDeleted : IEvent
	{
        #region // IEvent Members

		public void Invoke(object sender, IEventArgument arguments)
		{
			// A null chain means no subscribers, and the call does nothing. Otherwise the argument
			// is cast to Arguments, which throws InvalidCastException for any other argument type,
			// and each handler runs in subscription order.
			if (m_MethodPointers != null) m_MethodPointers(sender, (Arguments)arguments);
		}

		#endregion

		#region Delegate methods
		public delegate void Delegate(object sender, Arguments arguments);
		private Delegate m_MethodPointers;		
		#endregion

		#region // IEvent Members

		public void AddListener(System.Delegate delegateObject)
		{
			// Subscribing the same handler twice leaves two entries, so it runs twice per Invoke
			// until it is removed twice.
			m_MethodPointers += (Delegate) delegateObject;
		}

		public void RemoveListener(System.Delegate delegateObject)
		{
			// Only the most recently added matching entry is removed; a delegate that is not in
			// the chain leaves the chain unchanged.
			if (m_MethodPointers != null) m_MethodPointers -= (Delegate) delegateObject;
		}
		#endregion

        public class Arguments : RallaLia.PKM.Events.IEventArgument
        {
            #region Constructors
            /// <summary>
            /// The values object is stored without a null check, so a null Values reaches handlers
            /// through ValueObject.
            /// </summary>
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
                /// The branches which have been deleted from the given context.
                /// </summary>
                public IHierarchyNodeCollection DeletedNodes
                {
                    // Returns the caller's collection itself, so a handler that modifies it
                    // changes what later handlers in the chain see.
                    get { return m_DeletedNodes; }
                }
                #endregion

                #region Constructors
                public Values(IKnowledgeObjectContext context, IHierarchyNodeCollection branchesDeleted)
                {
                    // Both arguments must be non-null, checked through Precondition.Check before
                    // anything is stored.
                    Precondition.Check(context != null, "BranchesDeleted: context cannot be null.");
                    Precondition.Check(branchesDeleted != null, "BranchesDeleted: deleted branches collection cannot be null.");

                    // The fields keep the caller's references. The postconditions that follow
                    // compare them with the same parameters, calling the context's ID and the
                    // collection's Count during construction.
                    m_Context = context;
                    m_DeletedNodes = branchesDeleted;

                    // perform post-conditions to ensure event values are initialized correctly
                    Postcondition.Check(m_Context.ID.Equals(context.ID), "BranchesDeleted: context not initialized properly.");
                    Postcondition.Check(m_DeletedNodes != null && m_DeletedNodes.Count == branchesDeleted.Count, 
                                        "BranchesDeleted: deleted branches collection not initialized properly.");
                }
                #endregion

                #region Private Fields
                private IKnowledgeObjectContext m_Context;
                private IHierarchyNodeCollection m_DeletedNodes;
                #endregion
            }
            #endregion
        }
    }
}
