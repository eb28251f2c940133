/*
 * Notifies registered listeners that a knowledge object configuration is closing, passing the
 * configuration in a read-only payload. Listener registration and dispatch follow the multicast
 * delegate pattern of the other event classes. An InvalidCastException is rethrown to the caller.
 */
using System;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.Events
{
    public class ConfigurationClosing : IEvent
    {
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                // Listeners run one after another on the calling thread. An exception from a
                // listener also propagates, since only InvalidCastException is caught here and it
                // is rethrown.
                if (m_MethodPointers != null) m_MethodPointers(sender, (ConfigurationClosing.Arguments)arguments);
            }
            catch (System.InvalidCastException) { throw; }
        }

        #region RegisterMethod

        public void AddListener(System.Delegate delegateObject)
        {
            // Adding the same listener twice makes it run twice on each Invoke.
            try { m_MethodPointers = (ConfigurationClosing.Delegate)System.Delegate.Combine(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }

        public void RemoveListener(System.Delegate delegateObject)
        {
            try { if (m_MethodPointers != null) m_MethodPointers = (ConfigurationClosing.Delegate)System.Delegate.Remove(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { throw; }
        }
        
        #endregion

        //Need something to hold the multiple delegates
        public delegate void Delegate(object sender, Arguments arguments);
        private ConfigurationClosing.Delegate m_MethodPointers;

        //need a class to hold values
        public class Arguments : IEventArgument
        {
            //Constructor
            public Arguments(Values values) { m_Values = values; }

            object IEventArgument.ValueObject { get { return ValueObject; } }

            public Values ValueObject { get { return m_Values; } }

            /// <summary>
            /// This field and the configuration field are both readonly, so a payload cannot change
            /// after construction.
            /// </summary>
            private readonly Values m_Values;

            public class Values
            {
                private readonly IKnowledgeObjectConfiguration m_Configuration;
                public IKnowledgeObjectConfiguration Configuration { get { return m_Configuration; } }

                //the constructor.
                public Values(IKnowledgeObjectConfiguration configuration)
                {
                    // A null configuration fails this condition before the field is assigned.
                    Precondition.Check(configuration != null, "ConfigurationLoaded: configuration object not valid.");

                    m_Configuration = configuration;                    
                }
            }
        }
    }
}
