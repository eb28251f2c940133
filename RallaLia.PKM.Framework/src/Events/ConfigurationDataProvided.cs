/*
 * Delivers configuration data to registered listeners: a reference type name, the data's location,
 * the data object and the knowledge object context. As in ConfigurationCreated, Invoke,
 * AddListener and RemoveListener catch cast failures and ignore them instead of rethrowing. Only
 * the location and the context are checked at construction, so the type name and the data object
 * may be null.
 */
using System;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.Events
{
    
    public class ConfigurationDataProvided : IEvent
    {

        public void Invoke(object sender, IEventArgument configurationDataProvidedEventArgs)
        {
            try
            {
                // With listeners registered, an argument of another type is discarded silently and
                // no listener runs. With none registered, the argument is not inspected at all.
                if (m_methodpointer != null) m_methodpointer(sender, (ConfigurationDataProvided.Arguments)configurationDataProvidedEventArgs);
            }
            catch (System.InvalidCastException) { }
        }

        #region RegisterMethod

        public void AddListener(System.Delegate delegateObject)
        {
            // A null delegateObject leaves the list unchanged. A first listener of another
            // delegate type fails the cast and is simply not added.
            try { m_methodpointer = (ConfigurationDataProvided.Delegate)System.Delegate.Combine(m_methodpointer, delegateObject); }
            catch (System.InvalidCastException) { }
        }

        public void RemoveListener(System.Delegate delegateObject)
        {
            // A failed cast here leaves the current listener list in place.
            try { if (m_methodpointer != null) m_methodpointer = (ConfigurationDataProvided.Delegate)System.Delegate.Remove(m_methodpointer, delegateObject); }
            catch (System.InvalidCastException) { }
        }

        #endregion

        //Need something to hold the multiple delegates
        public delegate void Delegate(object sender, Arguments arguments);
        private ConfigurationDataProvided.Delegate m_methodpointer;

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
                private System.String m_DataReferenceType;
                /// <summary>
                /// The data is held as object, so each listener casts it to the type it expects.
                /// The stored reference is the same one the sender passed in.
                /// </summary>
                private System.Object m_CurrentData;
                private System.String m_CurrentDataLocation;
                private IKnowledgeObjectContext m_KOContext;

                public System.String DataReferenceType
                {
                    get { return m_DataReferenceType; }
                }

                public System.String CurrentDataLocation
                {
                    get { return m_CurrentDataLocation; }
                }

                public System.Object CurrentData
                {
                    get { return m_CurrentData; }
                }

                public IKnowledgeObjectContext Context
                {
                    get { return m_KOContext; }
                }

                public Values(System.String dataReferenceType, System.String currentDataLocation, System.Object currentData, IKnowledgeObjectContext context)
                {
                    Precondition.Check(context != null, "ConfigurationDataProvided: context object not valid.");
                    // Only null is tested for the location. The type name and the data are stored
                    // without any check.
                    Precondition.Check(currentDataLocation != null, "ConfigurationDataProvided: currentDataLocation string not valid.");

                    m_DataReferenceType = dataReferenceType;
                    m_CurrentDataLocation = currentDataLocation;
                    m_CurrentData = currentData;
                    m_KOContext = context;
                }
            }
        }
    }
}
