/*
 * Notifies registered listeners that a knowledge object configuration has changed, passing only
 * the configuration itself. AddListener and RemoveListener maintain one multicast delegate. Invoke
 * calls each listener in the order added, after casting the argument to the nested Arguments type.
 */
using System;
using System.Collections.Generic;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.Events
{
    public class ConfigurationChanged : IEvent
    {
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                // The invocation is synchronous, so Invoke returns only after the last listener
                // has returned.
                if (m_MethodPointers != null) m_MethodPointers(sender, (ConfigurationChanged.Arguments)arguments);
            }
            catch (System.InvalidCastException) { throw; }
        }

        #region RegisterMethod

        public void AddListener(System.Delegate delegateObject)
        {
            try { m_MethodPointers = (ConfigurationChanged.Delegate)System.Delegate.Combine(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }

        public void RemoveListener(System.Delegate delegateObject)
        {
            // The null test keeps RemoveListener from calling Delegate.Remove when nothing is
            // registered. A cast failure is rethrown to the caller.
            try { if (m_MethodPointers != null) m_MethodPointers = (ConfigurationChanged.Delegate)System.Delegate.Remove(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }

        #endregion

        //Need something to hold the multiple delegates
        public delegate void Delegate(object sender, Arguments arguments);
        private ConfigurationChanged.Delegate m_MethodPointers;

        //need a class to hold values
        public class Arguments : IEventArgument
        {
            //Constructor
            public Arguments(Values values) { m_Values = values; }

            object IEventArgument.ValueObject { get { return ValueObject; } }

            public Values ValueObject { get { return m_Values; } }

            private Values m_Values;

            public class Values
            {
                public IKnowledgeObjectConfiguration Configuration { get { return m_KnowledgeObjectConfiguration; } }

                private IKnowledgeObjectConfiguration m_KnowledgeObjectConfiguration;

                public Values(IKnowledgeObjectConfiguration configuration)
                {
                    // Unlike the activated and loaded events, this constructor does not check the
                    // configuration, so a null value is stored and passed on to listeners.
                    m_KnowledgeObjectConfiguration = configuration;
                }
            }
        }
    }
}
