/*
 * Announces that a data reference finished loading, handing listeners the loaded object, its type,
 * its path and the knowledge object context. AddListener and RemoveListener maintain one multicast
 * delegate, and Invoke casts the payload to Arguments and calls the listeners in the order they
 * were added. Values is filled once by its constructor and only read afterwards.
 */
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;


namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// This even is fired when the Data References have been loaded successfully.
    /// </summary>
    public class DataReferenceLoaded : IEvent
    {
        public delegate void Delegate(object sender, Arguments arguments);

        /// <summary>
        /// Holds every registered listener as one invocation list; it is null while none are
        /// registered.
        /// </summary>
        private Delegate m_methodpointer;


        /// <summary>
        /// A payload of the wrong type is never delivered: the cast fails, the empty catch absorbs
        /// the InvalidCastException and no listener runs.
        /// </summary>
        public void Invoke(object sender, IEventArgument dataReferenceLoadedEventArgs)
        {
            try
            {
                //Invoke all the methods registered with the delegator
                if (m_methodpointer != null)
                    m_methodpointer(sender, (Arguments)dataReferenceLoadedEventArgs);
            }
            catch (System.InvalidCastException)
            {
            }
        }

        /// <summary>
        /// A delegate of any other type fails the cast and is silently not added.
        /// </summary>
        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
                m_methodpointer += (Delegate)delegateObject;
            }
            catch (System.InvalidCastException)
            {
            }
        }

        #region IEvent Members

        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                // Skipped while no listener is registered; removing a delegate that is not in the
                // list leaves it unchanged.
                if (m_methodpointer != null)
                    m_methodpointer -= (Delegate)delegateObject;
            }
            catch (System.InvalidCastException)
            {
            }
        }

        #endregion


        public class Arguments : IEventArgument
        {
            private Values m_Values;
            public Arguments(Values values)
            {
                m_Values = values;
            }

            #region IEventArgument Members

            /// <summary>
            /// Exposes the same Values instance as the typed property, so code holding only
            /// IEventArgument still reaches the payload.
            /// </summary>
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

            public class Values
            {
                private string m_DataReferenceType;
                public string DataReferenceType
                {
                    get
                    {
                        return m_DataReferenceType;
                    }
                }

                private object m_LoadedData;
                public object LoadedData
                {
                    get
                    {
                        return m_LoadedData;
                    }
                }

                private IKnowledgeObjectContext m_KOContext;
                public IKnowledgeObjectContext Context
                {
                    get
                    {
                        return m_KOContext;
                    }
                }
                private string m_DataReferencePath = string.Empty;
                public string DataReferencePath
                {
                    get
                    {
                        return m_DataReferencePath;
                    }
                }

                /// <summary>
                /// Only loadedData and context are checked, so dataReferenceType and
                /// dataReferencePath may arrive null or empty. A null path replaces the
                /// string.Empty initializer, which means DataReferencePath can return null.
                /// </summary>
                public Values(
                            string dataReferenceType,
                            object loadedData,
                            string dataReferencePath,
                            IKnowledgeObjectContext context)
                {
                    Precondition.Check(loadedData != null,
                        "DataReferenceLoaded: loadedData object not valid.");
                    Precondition.Check(context != null,
                        "DataReferenceLoaded: context object not valid.");

                    m_DataReferenceType = dataReferenceType;
                    m_LoadedData = loadedData;
                    m_DataReferencePath = dataReferencePath;
                    m_KOContext = context;
                }
            }
        }
    }
}
