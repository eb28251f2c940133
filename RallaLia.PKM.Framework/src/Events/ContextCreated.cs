/*
 * Tells subscribed handlers that a knowledge object context has been created and hands them that
 * context. AddListener and RemoveListener gather handlers in one multicast delegate. Invoke casts
 * the argument to Arguments and calls the handlers in the order added, rethrowing any
 * InvalidCastException. Values checks the context with Precondition before storing it.
 */
#region Directives

using System;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;

#endregion

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// This Event identifies the new context created.
    /// </summary>
    [Serializable]
    public class ContextCreated : IEvent
    {
        public void Invoke(Object sender, IEventArgument arguments)
        {
            try
            {
                // With no handlers the argument is not cast, so a mismatched argument goes
                // unnoticed until someone subscribes.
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

        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
                // Adding the same handler twice makes it run twice, and adding a null delegate
                // leaves the list as it was.
                m_methodpointer += (Delegate)delegateObject;
            }
            catch (System.InvalidCastException)
            {
                throw;
            }

        }

        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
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

        public delegate void Delegate(Object sender, Arguments arguments);

        public class Arguments : IEventArgument
        {

            public Arguments(Values values)
            {
                m_Values = values;
            }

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
                public Values(KnowledgeObjectContext knowledgeObjectContext)
                {
                    // Casting to Object makes this a reference comparison with null, so any ==
                    // operator defined on KnowledgeObjectContext is not used for the check.
                    Precondition.Check(((Object)knowledgeObjectContext != null), "ContextCreated: knowledgeObjectContext object not valid.");

                    m_KnowledgeObjectContext = knowledgeObjectContext;
                }
                #endregion

                #region Private Fields
                KnowledgeObjectContext m_KnowledgeObjectContext = null;

                #endregion 

            }

            #region Private Fields

            /// <summary>
            /// Arguments does not check its Values, so ValueObject returns null when null was
            /// passed in.
            /// </summary>
            Values m_Values = null;

            #endregion
        }

        Delegate m_methodpointer = null;
    }
}
