using RallaLia.PKM.Events;
using System;
using System.Collections.Generic;


namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// This Event specifies the Collapsed Nodes set for a particular context.
    /// This event is raised when the collapsed nodes set is loaded or when
    /// the Pump Down feature is used.
    /// </summary>
    public class SetCollapsedNodes : IEvent
    {
        /// <summary>
        /// AddListener and RemoveListener here silently ignore a delegate of the wrong type instead
        /// of throwing.
        /// </summary>
        public delegate void Delegate(object Sender, Arguments args);
        private Delegate m_MethodPointers;


        /// <summary>
        /// Any ApplicationException from the cast or from a listener is swallowed, which also stops
        /// the remaining listeners. An InvalidCastException from a wrong argument type is not an
        /// ApplicationException, so it still reaches the caller.
        /// </summary>
        public void Invoke(object sender, IEventArgument eventArgs)
        {
            try
            {
                //Call all the methods registered with this event
                if (m_MethodPointers != null)
                    m_MethodPointers(sender, (Arguments)eventArgs);
            }
            catch (ApplicationException)
            {
            }
        }


        /// <summary>
        /// A delegate of the wrong type is dropped without error, so subscribing with the wrong
        /// type fails silently.
        /// </summary>
        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
                m_MethodPointers += (Delegate)delegateObject;
            }
            catch (InvalidCastException)
            {
            }
        }

        #region IEvent Members

        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                // No null check is needed; subtracting from a null delegate leaves it null.
                m_MethodPointers -= (Delegate)delegateObject;
            }
            catch (InvalidCastException)
            {
            }
        }

        #endregion

        /// <summary>
        /// Arguments, to be passed along with this event.
        /// </summary>
        public class Arguments : IEventArgument
        {
            private Values m_Values;


            public Arguments(Values values)
            {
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


            public Values ValueObject
            {
                get
                {
                    return m_Values;
                }
            }


            /// <summary>
            /// The values inside the Arguments for the event.
            /// </summary>
            public class Values
            {
                private List<string> m_NodeIds;
                public Values(IEnumerable<string> nodeIds)
                {
                    // The ids are copied, so later changes to the caller's sequence have no
                    // effect. A null argument throws ArgumentNullException from the List
                    // constructor, and duplicate ids are kept.
                    m_NodeIds = new List<string>(nodeIds);
                }

                public System.Collections.ObjectModel.ReadOnlyCollection<string> NodeIds
                {
                    get
                    {
                        // Each read returns a new read-only wrapper over the same list, so
                        // listeners cannot change the stored ids.
                        return m_NodeIds.AsReadOnly();
                    }
                }
            }

        }

    }
}
