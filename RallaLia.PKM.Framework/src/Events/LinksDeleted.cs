/*
 * Notifies listeners that one or more links have been removed from the context. The publisher
 * wraps the removed ILink sequence in Values and Arguments and calls Invoke, which runs the
 * listeners held in a single multicast delegate in the order they were added.
 */
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using System.Collections.Generic;


namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// This event is raised when one or more Links are removed from the Context.
    /// </summary>
    public class LinksDeleted : IEvent
    {
        public delegate void Delegate(object sender, Arguments arguments);
        private Delegate m_MethodPointers;

        /// <summary>
        /// A payload of another type throws InvalidCastException out to the publisher, and no
        /// listener is called in that case.
        /// </summary>
        public void Invoke(object sender, IEventArgument arguments)
        {
            if (m_MethodPointers != null)
                m_MethodPointers(sender, (Arguments)arguments);
        }

        public void AddListener(System.Delegate delegateObject)
        {
            m_MethodPointers += (Delegate)delegateObject;
        }

        public void RemoveListener(System.Delegate delegateObject)
        {
            if (m_MethodPointers != null)
                m_MethodPointers -= (Delegate)delegateObject;
        }

        public class Arguments : IEventArgument
        {
            private readonly Values m_Values;

            public Arguments(Values values)
            {
                Precondition.Check(values != null, "Values cannot be null.");
                m_Values = values;
            }

            #region IEventArgument Members

            object IEventArgument.ValueObject
            {
                get
                {
                    return ValueObject;
                }
            }

            #endregion

            public Values ValueObject { get { return m_Values; } }

            /// <summary>
            /// KODeleted.Argument wrapper for values that the argument passes.
            /// </summary>
            public class Values
            {
                /// <summary>
                /// Stored as given; if it is a lazily evaluated query, each listener that
                /// enumerates Links runs it again and may see different items.
                /// </summary>
                private readonly IEnumerable<ILink> m_Links;

                public Values(IEnumerable<ILink> links)
                {
                    Precondition.ArgumentNotNull(links, "link");
                    m_Links = links;
                }

                public IEnumerable<RallaLia.Extensibility.KnowledgeObject.ILink> Links
                {
                    get
                    {
                        // The constructor already checked links for null and the field is
                        // readonly, so this check restates that rule at each read.
                        Invariant.ObjectNotNull(m_Links, "m_Links");
                        return m_Links;
                    }
                }
            }
        }
    }
}
