/*
 * Announces that a knowledge object configuration has been loaded, giving every registered
 * listener the configuration and the context it belongs to. Invoke casts the argument to the
 * nested Arguments type and runs the multicast delegate. AddListener and RemoveListener rebuild
 * that delegate and rethrow InvalidCastException on a mismatched type.
 */
using System;
using System.Collections.Generic;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.Events
{
    public class ConfigurationLoaded : IEvent
    {
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                // A listener registered twice receives the same Arguments twice, once for each
                // entry in the invocation list.
                if (m_MethodPointers != null) m_MethodPointers(sender, (ConfigurationLoaded.Arguments)arguments);
            }
            catch (System.InvalidCastException) { throw; }
        }

        #region RegisterMethod

        public void AddListener(System.Delegate delegateObject)
        {
            try { m_MethodPointers = (ConfigurationLoaded.Delegate)System.Delegate.Combine(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }

        public void RemoveListener(System.Delegate delegateObject)
        {
            // Delegate.Remove takes out only the last matching entry, so after a listener is added
            // twice, one removal still leaves it registered once.
            try { if (m_MethodPointers != null) m_MethodPointers = (ConfigurationLoaded.Delegate)System.Delegate.Remove(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }

        #endregion

        //Need something to hold the multiple delegates
        public delegate void Delegate(object sender, Arguments arguments);
        private ConfigurationLoaded.Delegate m_MethodPointers;

        //need a class to hold values
        public class Arguments : IEventArgument
        {
            //Constructor
            public Arguments(Values values) { m_Values = values; }

            object IEventArgument.ValueObject { get { return ValueObject; } }

            public Values ValueObject { get { return m_Values; } }

            /// <summary>
            /// Set only by the constructor and never changed afterwards.
            /// </summary>
            private Values m_Values;

            public class Values
            {
                private IKnowledgeObjectConfiguration m_Configuration;
                private IKnowledgeObjectContext m_KOContext;
                
                public IKnowledgeObjectConfiguration Configuration { get { return m_Configuration; } }
                public IKnowledgeObjectContext Context { get { return m_KOContext; } }

                public Values(IKnowledgeObjectConfiguration configuration, IKnowledgeObjectContext context)
                {
                    // Both references must be non-null for these conditions to hold, and the
                    // checks run before either field is assigned.
                    Precondition.Check(configuration != null, "ConfigurationLoaded: configuration object not valid.");
                    Precondition.Check(context != null, "ConfigurationLoaded: context object not valid.");

                    m_Configuration = configuration;
                    m_KOContext = context;
                }
            }
        }
    }
}
