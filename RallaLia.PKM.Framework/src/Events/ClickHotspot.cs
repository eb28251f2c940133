/*
 * Broadcasts a click on a hotspot to registered listeners, together with the knowledge object
 * context it belongs to. Unlike most sibling events, it discards some errors. Invoke drops an
 * ApplicationException raised by a listener, and registration drops an InvalidCastException.
 */
using System;

using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject;

namespace RallaLia.PKM.Framework.Events
{
    public class ClickHotspot : IEvent
    {
        public void Invoke(object sender, IEventArgument eventArgs)
        {
            try
            {
                // Only ApplicationException and its derived types are caught and dropped, which
                // ends the call quietly and skips any later listeners. An InvalidCastException
                // from a wrong argument type still reaches the caller.
                if (m_MethodPointers != null) m_MethodPointers(sender, (ClickHotspot.Arguments)eventArgs);
            }
            catch (System.ApplicationException) { }
        }

        #region RegisterMethod

        public void AddListener(System.Delegate delegateObject)
        {
            try { m_MethodPointers = (ClickHotspotDelegate)System.Delegate.Combine(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { }
        }

        public void RemoveListener(System.Delegate delegateObject)
        {
            // With no listeners, Delegate.Remove receives null and returns null. If the cast
            // fails, the assignment is skipped and the list stays as it was.
            try { m_MethodPointers = (ClickHotspotDelegate)System.Delegate.Remove(m_MethodPointers, delegateObject); }
            catch (System.InvalidCastException) { }
        }

        #endregion

        //Need something to hold the multiple delegates
        public delegate void ClickHotspotDelegate(object Sender, Arguments args);
        private ClickHotspot.ClickHotspotDelegate m_MethodPointers;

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
                private IHotspot m_Hotspot;
                private IKnowledgeObjectContext m_Context;

                /// <summary>
                /// The context comes first in the parameter list but is stored second. Neither
                /// value is checked for null.
                /// </summary>
                public Values(IKnowledgeObjectContext context, IHotspot hotspot)
                {
                    m_Hotspot = hotspot;
                    m_Context = context;
                }

                public IHotspot Hotspot
                {
                    get { return m_Hotspot; }
                }

                public IKnowledgeObjectContext Context
                {
                    get { return m_Context; }
                }
            }
        }
    }
}
