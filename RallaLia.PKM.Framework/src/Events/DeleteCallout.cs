using RallaLia.PKM.Events;
using System;


namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// This is the event raised to delete a callout
    /// </summary>
    public class DeleteCallout : IEvent
    {
        /// <summary>
        /// AddListener casts to this type; other delegate types throw InvalidCastException.
        /// </summary>
        public delegate void Delegate(object sender, Arguments arguments);
        private Delegate m_MethodPointers;

        /// <summary>
        /// A wrong argument type throws InvalidCastException, but only when listeners exist.
        /// </summary>
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                //Invoke all the methods registered with the delegator
                if (m_MethodPointers != null)
                    m_MethodPointers(sender, (Arguments)arguments);
            }
            catch (InvalidCastException)
            {
                //Generate the invalid cast exception and allow the invoker to
                //catch the exception and clean up as required.
                throw;
            }
        }

        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
                m_MethodPointers += (Delegate)delegateObject;
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }

        #region IEvent Members

        /// <summary>
        /// Removing a handler that was not added has no effect.
        /// </summary>
        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                if (m_MethodPointers != null)
                    m_MethodPointers -= (Delegate)delegateObject;
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }

        #endregion

        /// <summary>
        /// An Event Argument encapsulates the values that need to be communicated from the
        /// event publisher to the event listeners. In most cases when the only data required
        /// is the subject of the event, consider using a strongly typed Notification model
        /// for Event Arguments.
        /// </summary>
        public class Arguments : IEventArgument
        {
            private Values m_Values;
            public Arguments(Values values)
            {
                // Not null-checked; a null Values reaches listeners.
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
            /// Encapsulates the values communicated to subscribers of this event
            /// </summary>
            public class Values
            {
                private String m_CalloutId;

                /// <summary>
                /// The callout id is not checked, so null or empty ids reach listeners unchanged.
                /// </summary>
                public Values(String calloutId)
                {
                    m_CalloutId = calloutId;
                }

                public string CalloutId
                {
                    get
                    {
                        return m_CalloutId;
                    }
                }
            }
        }
    }
}
