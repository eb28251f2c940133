using System;
using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Fires when end item or remove item command is invoked from UI. 
    /// </summary>
    public class UpdateImpactedStatus : IEvent
    {
        #region Nested Class

        /// <summary>
        /// Argument for the UpdateImpactedStatus.Delegate
        /// </summary>
        public class Arguments : IEventArgument
        {
            #region Public Members

            #region Construction/Finalization

            /// <summary>
            /// Constructs and initializes the object.
            /// </summary>
            /// <param name="values">UpdateImpactedStatus event value.</param>
            public Arguments(Values values)
            {
                // Postconditions:
                m_Values = values;
            }
            #endregion

            #region Properties

            /// <summary>
            /// Obtains the event value as object.
            /// </summary>
            object IEventArgument.ValueObject
            {
                get
                {
                    return this.ValueObject;
                }
            }

            /// <summary>
            /// Obtains the event values.
            /// </summary>
            public Values ValueObject
            {
                get
                {
                    return m_Values;
                }
            }
            #endregion

            #endregion

            #region Private Members

            #region Fields
            private Values m_Values;
            #endregion

            #region Nested Class

            /// <summary>
            /// Values for the UpdateImpactedStatus.Arguments
            /// </summary>
            public class Values
            {
                #region Construction/Finalization
                /// <summary>
                /// Constructs and initializes the object.
                /// </summary>
                /// <param name="context">The current context</param>
                /// <param name="affectedNodes">The nodes affected by the event</param>
                public Values(IKnowledgeObjectContext context, IHierarchyNodeCollection affectedNodes)
                {
                    // Both arguments are required, unlike most other events here, so listeners can
                    // use them without null checks.
                    Precondition.ArgumentNotNull(context,
                        "UpdateImpactedStatus: context cannot be null.");
                    Precondition.ArgumentNotNull(affectedNodes,
                        "UpdateImpactedStatus: affected nodes collection cannot be null.");

                    // Postconditions:
                    m_Context = context;
                    // The collection is kept by reference, not copied.
                    m_AffectedNodes = affectedNodes;
                    // Because this compares the field with the argument it came from, it only
                    // fails if assignment went wrong or ID equality is broken.
                    Postcondition.Check(m_Context.ID.Equals(context.ID),
                        "UpdateImpactedStatus: context not initialized properly.");
                    // The count check compares the same collection with itself, so it holds
                    // whenever the collection is non-null.
                    Postcondition.Check(m_AffectedNodes != null && m_AffectedNodes.Count == (affectedNodes).Count,
                        "UpdateImpactedStatus: affected nodes collection not initialized properly.");
                }
                #endregion

                #region Properties

                /// <summary>
                /// Obtains the current context
                /// </summary>
                public IKnowledgeObjectContext Context
                {
                    get
                    {
                        return m_Context;
                    }
                }

                /// <summary>
                /// Obtains the objects/nodes to be affected by the event
                /// </summary>
                public IHierarchyNodeCollection AffectedNodes
                {
                    get
                    {
                        return m_AffectedNodes;
                    }
                }
                 #endregion

                #region Private Members

                #region Fields
                private IKnowledgeObjectContext m_Context ;
                private IHierarchyNodeCollection m_AffectedNodes ;
                #endregion
                #endregion
            }
            #endregion
            #endregion
        }


        /// <summary>
        /// The delegate for the UpdateImpactedStatus event
        /// </summary>
        public delegate void Delegate(object sender, Arguments arguments);


        #endregion

        #region Public Members

        #region Methods
        /// <inheritdoc />
        public void Invoke(object sender, IEventArgument arguments)
        {
            if (null != m_MethodPointers)
            {
                // A wrong argument type throws InvalidCastException to the caller.
                m_MethodPointers(sender, (Arguments)arguments);
            }
        }

        /// <inheritdoc />
        public void AddListener(System.Delegate delegateObject)
        {
            // A mistyped delegate throws; there is no catch here.
            m_MethodPointers += (Delegate)delegateObject;
        }


        /// <inheritdoc />
        public void RemoveListener(System.Delegate delegateObject)
        {
            if (m_MethodPointers != null)
            {
                // Removing a handler that was never added leaves the list unchanged.
                m_MethodPointers -= (Delegate)delegateObject;
            }
        }

        #endregion

        #endregion

        #region Private Members

        #region Fields
        /// <summary>
        /// The methodpointer
        /// </summary>
        private Delegate m_MethodPointers;
        #endregion
        #endregion

    }
}
