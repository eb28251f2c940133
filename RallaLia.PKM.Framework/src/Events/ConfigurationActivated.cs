/*
 * Announces that a knowledge object configuration has been activated, handing each registered
 * listener the configuration and its context. Listeners are held in one multicast delegate. Invoke
 * casts the argument to the nested Arguments type and then runs the listeners in registration
 * order. A wrong argument type surfaces as InvalidCastException.
 */
using System;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.Events
{
    public class ConfigurationActivated : IEvent
    {
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                if (m_MethodPointers != null) m_MethodPointers(sender, (ConfigurationActivated.Arguments)arguments);
            }
            catch (System.InvalidCastException) { throw; }
        }

        #region RegisterMethod

        public void AddListener(System.Delegate delegateObject)
        {
            // The catch only rethrows, so a listener of another delegate type makes AddListener
            // fail with InvalidCastException while the list keeps its previous listeners.
            try { m_MethodPointers = (ConfigurationActivated.Delegate)System.Delegate.Combine(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }

        public void RemoveListener(System.Delegate delegateObject)
        {
            try { if (m_MethodPointers != null) m_MethodPointers = (ConfigurationActivated.Delegate)System.Delegate.Remove(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }

        #endregion

        //Need something to hold the multiple delegates
        public delegate void Delegate(object sender, Arguments arguments);
        private ConfigurationActivated.Delegate m_MethodPointers;

        //need a class to hold values
        public class Arguments : IEventArgument
        {
            //Constructor
            public Arguments(Values values) { m_Values = values; }

            object IEventArgument.ValueObject { get { return ValueObject; } }

            /// <summary>
            /// The payload is returned exactly as stored, so every listener of one Invoke shares
            /// the same Values instance.
            /// </summary>
            public Values ValueObject { get { return m_Values; } }

            private Values m_Values;

            public class Values
            {
                private IKnowledgeObjectConfiguration m_Configuration;
                private IKnowledgeObjectContext m_KOContext;
                
                public IKnowledgeObjectConfiguration Configuration { get { return m_Configuration; } }
                public IKnowledgeObjectContext Context { get { return m_KOContext; } }

                public Values(IKnowledgeObjectConfiguration configuration, IKnowledgeObjectContext context)
                {
                    // Both the configuration and the context go through Precondition.Check as
                    // non-null conditions before either field is assigned.
                    Precondition.Check(configuration != null, "ConfigurationActivated: configuration object not valid.");
                    Precondition.Check(context != null, "ConfigurationActivated: context object not valid.");

                    m_Configuration = configuration;
                    m_KOContext = context;
                }
            }
        }
    }
}
