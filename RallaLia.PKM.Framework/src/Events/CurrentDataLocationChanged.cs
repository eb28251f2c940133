using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;


namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// The UIC or Methodology context fire this event specifying that the CurrentData location
    /// has changed. This will munge all Current Data References that had a reference path that
    /// replaced the CurrentDataLocation with a new one.
    /// </summary>
    public class CurrentDataLocationChanged : IEvent
    {
        /// <summary>
        /// AddListener casts to this type, so other delegate types throw InvalidCastException.
        /// </summary>
        public delegate void Delegate(object sender, Arguments arguments);
        
        private Delegate m_methodpointer;


        /// <summary>
        /// A wrong argument type throws InvalidCastException, but only when a listener is
        /// subscribed.
        /// </summary>
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                //Invoke all the methods registered with the delegator
                if (m_methodpointer != null)
                    m_methodpointer(sender, (Arguments)arguments);
            }
            catch (System.InvalidCastException)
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
                m_methodpointer += (Delegate)delegateObject;
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }

        #region IEvent Members

        /// <summary>
        /// Removing a handler that was not added leaves the list unchanged.
        /// </summary>
        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                if (m_methodpointer != null)
                    m_methodpointer -= (Delegate)delegateObject;
            }
            catch (System.InvalidCastException)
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
                // Not null-checked, although Values requires a non-null context.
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
                private string m_DataReferenceType;
                private string m_CurrentDataLocation;
                /// <summary>
                /// This uses the concrete KnowledgeObjectContext class, whereas the data-reference
                /// events use the IKnowledgeObjectContext interface; listeners receive the concrete
                /// type.
                /// </summary>
                private Framework.ObjectManagement.KnowledgeObjectContext m_KOContext;


                public string DataReferenceType
                {
                    get
                    {
                        return m_DataReferenceType;
                    }
                }

                public string CurrentDataLocation
                {
                    get
                    {
                        return m_CurrentDataLocation;
                    }
                }

                public Framework.ObjectManagement.KnowledgeObjectContext Context
                {
                    get
                    {
                        return m_KOContext;
                    }
                }


                public Values(
                            string dataReferenceType,
                            string currentDataLocation,
                            RallaLia.PKM.Framework.ObjectManagement.KnowledgeObjectContext context)
                {
                    // Only the context is checked; the type and location strings may be null or
                    // empty and are passed through as given.
                    Precondition.Check(context != null,
                        "LoadDataReference: context object not valid.");

                    m_DataReferenceType = dataReferenceType;
                    m_CurrentDataLocation = currentDataLocation;
                    m_KOContext = context;
                }
            }
        }
    }
}
