#region Directives

using System;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;

#endregion

namespace RallaLia.PKM.Framework.Events
{
    #region ContextChanged
    /// <summary>
    /// This Event identifies the context has changed.
    /// </summary>
    [Serializable]
    public class ContextChanged : IEvent
    {
        /// <summary>
        /// Event invocation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arguments"></param>
        public void Invoke(Object sender, IEventArgument arguments)
        {
            // The cast failure is rethrown, so a caller passing the wrong argument type sees the
            // exception. If nothing is subscribed, the call returns before the cast.
            try
            {
                if (m_methodpointer != null)
                {
                    m_methodpointer(sender, (Arguments)arguments);
                }
            }
            catch (System.InvalidCastException)
            {
                throw;
            }

        }

        /// <summary>
        /// Adding a listener delegate factory method.
        /// </summary>
        /// <param name="delegateObject">Delegate to be added.</param>
        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
                // A delegate of the wrong type throws InvalidCastException to the subscriber.
                m_methodpointer += (Delegate)delegateObject;
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }

        /// <summary>
        /// Removing a listener delegate factory method.
        /// </summary>
        /// <param name="delegateObject">Delegate to be removed.</param>
        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {

                // With no listeners there is nothing to remove, so the cast is skipped as well.
                if (m_methodpointer != null)
                {
                    m_methodpointer -= (Delegate)(delegateObject);
                }
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }

        /// <summary>
        /// Delegate Class
        /// </summary>
        /// <param name="sender">Context object ref. which raised the Event</param>
        /// <param name="arguments">Knowledge Object Context ref.</param>
        public delegate void Delegate(Object sender, Arguments arguments);

        /// <summary>
        /// Class Arguments: Event arguments
        /// </summary>
        public class Arguments : IEventArgument
        {

            /// <summary>
            /// Class Constructor
            /// </summary>
            /// <param name="values"></param>
            public Arguments(Values values)
            {
                // A null values reference is allowed here. The non-null rule applies only inside
                // Values.
                m_Values = values;
            }

            /// <summary>
            /// Workaround for Explicit interface implementation.
            /// </summary>
            object IEventArgument.ValueObject { get { return ValueObject; } }

            public Values ValueObject { get { return m_Values; } }

            public class Values
            {
                #region KnowledgeObjectContext
                public KnowledgeObjectContext KnowledgeObjectContext
                { get { return m_KnowledgeObjectContext; } }
                #endregion

                #region Constructors
                /// <summary>
                /// Class Constructor
                /// </summary>
                /// <param name="knowledgeObjectContext"></param>
                public Values(KnowledgeObjectContext knowledgeObjectContext)
                {
                    // The cast to Object makes this a plain reference comparison, even if
                    // KnowledgeObjectContext overloads ==.
                    Precondition.Check(((Object)knowledgeObjectContext != null), "ContextChanged: knowledgeObjectContext object not valid.");

                    // Listeners can rely on KnowledgeObjectContext never being null.
                    m_KnowledgeObjectContext = knowledgeObjectContext;
                }
                #endregion

                #region Private Fields
                KnowledgeObjectContext m_KnowledgeObjectContext = null;

                #endregion 

            }

            #region Private Fields
            Values m_Values = null;

            #endregion
        }

        #region Private Fields
        Delegate m_methodpointer = null;

        #endregion
    }

    #endregion
}
