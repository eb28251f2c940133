/*
 * Passes a knowledge object context and its new and previous states to every subscribed handler.
 * AddListener and RemoveListener maintain one multicast delegate, and Invoke casts the incoming
 * argument to Arguments and calls each handler in the order they were added. The Values
 * constructor takes the new state before the old one and exposes each as its own property, so the
 * pair reaches handlers exactly as given. Any InvalidCastException from a mismatched argument or
 * delegate is rethrown to the caller.
 */
#region Directives
using System;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
#endregion

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Event indicating the change in state of a knowledge object context.
    /// </summary>
    /// <remarks>
    /// <p>The <see cref="ContextStateChanged"/> event carries the event arguments 
    /// of <see cref="ContextStateChanged.Arguments"/> type.
    /// </p>
    /// </remarks>
    [Serializable]
    public class ContextStateChanged : IEvent
    {
        #region IEvent Implementation

        #region Invoke
        public void Invoke(Object sender, IEventArgument arguments)
        {
            try
            {
                // If no handler is registered the method returns without casting, so a wrong
                // argument type only surfaces once a listener exists.
                if (m_MethodPointers != null)
                    m_MethodPointers(sender, (Arguments)arguments);
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }

        #endregion
        #region AddListener
        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
                // Each call appends to the invocation list, so subscribing twice means the handler
                // runs twice per state change.
                m_MethodPointers += (Delegate)delegateObject;
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }
        #endregion

        #region RemoveListener
        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                if (m_MethodPointers != null)
                {
                    // Subtraction removes one matching entry. When the last one goes, the field
                    // becomes null and Invoke does nothing again.
                    m_MethodPointers -= (Delegate)(delegateObject);
                }
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }
        #endregion
        #endregion

        #region Delegate and Arguments
        #region Delegate
        /// <summary>
        /// See <see cref="Framework.Events.ContextStateChanged"/>
        /// </summary>
        public delegate void Delegate(Object sender, Arguments arguments);
        
        #endregion

        #region Arguments

        /// <summary>
        /// Class Arguments
        /// </summary>
        public class Arguments : IEventArgument
        {
            #region Constructors
            /// <summary>
            /// Class Constructor
            /// </summary>
            /// <param name="values"></param>
            public Arguments(Values values)
            {
                m_Values = values;
            }
            #endregion
            #region Interface Implementation

            #region Get Event Values

            object IEventArgument.ValueObject { get { return ValueObject; } }

            /// <summary>
            /// Handlers read the context and both states through this typed property without
            /// casting.
            /// </summary>
            public Values ValueObject { get { return m_Values; } }

            #endregion

            #endregion

            #region Values

            /// <summary>
            /// Class Values
            /// </summary>
            public class Values
            {
                #region Constructors

                /// <summary>
                /// Class Constructor
                /// </summary>
                /// <param name="context"></param>
                /// <param name="newState"></param>
                /// <param name="oldState"></param>
                public Values(KnowledgeObjectContext context, KnowledgeObjectContextState newState, KnowledgeObjectContextState oldState)
                {
                    // The context is not checked, so Context may be null.
                    m_Context = context;
                    // The constructor takes the new state first, then the old state. Both have the
                    // same type, so swapping the two arguments at a call site would silently
                    // reverse the transition handlers see.
                    m_NewState = newState;
                    m_OldState = oldState;
                }
                #endregion

                #region References

                public KnowledgeObjectContext Context
                {
                    get { return m_Context; }
                }

                public KnowledgeObjectContextState OldState
                {
                    get { return m_OldState; }
                }

                public KnowledgeObjectContextState NewState
                {
                    get { return m_NewState; }
                }
                #endregion


                #region Private Fields
                private KnowledgeObjectContext m_Context = null;
                /// <summary>
                /// Neither state field has an initializer, but the constructor always assigns both.
                /// </summary>
                private KnowledgeObjectContextState m_NewState;
                private KnowledgeObjectContextState m_OldState;
                #endregion
            }
            #endregion

            #region Private Fields

            Values m_Values = null;

            #endregion
        }
        #endregion
        #endregion

        #region Private Fields
        Delegate m_MethodPointers = null;
        #endregion
    }
}
