/*
 * Carries the news that a data reference was copied to a target configuration. Listeners join and
 * leave through AddListener and RemoveListener, which combine them into the one multicast delegate
 * in m_methodpointer. A publisher builds Values, wraps them in Arguments and passes them to
 * Invoke, which calls the listeners synchronously in the order they were added. Values checks its
 * inputs once in its constructor and is read-only afterwards.
 */
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;


namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// This event is fired when the Data References have been copied successfully.
    /// </summary>
    public class DataReferenceCopied : IEvent
    {
        public delegate void Delegate(object sender, Arguments arguments);

        /// <summary>
        /// Null until the first listener is added and again after the last one is removed, hence
        /// the null tests before each use.
        /// </summary>
        private Delegate m_methodpointer;


        /// <summary>
        /// The cast runs before any listener, so a payload of another type raises
        /// InvalidCastException, the empty catch absorbs it and no listener runs. A listener that
        /// throws InvalidCastException itself also ends the call there and skips the listeners
        /// after it.
        /// </summary>
        public void Invoke(object sender, IEventArgument dataReferenceCopiedEventArgs)
        {
            try
            {
                //Invoke all the methods registered with the delegator
                if (m_methodpointer != null)
                    m_methodpointer(sender, (Arguments)dataReferenceCopiedEventArgs);
            }
            catch (System.InvalidCastException)
            {
            }
        }

        /// <summary>
        /// A delegate of another type fails the cast and is dropped with no error; adding the same
        /// delegate twice makes it run twice per Invoke.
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
                // Removing a delegate that was never added changes nothing; removing the last one
                // returns the field to null.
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
                private string m_DataReferenceType = string.Empty;
                public string DataReferenceType
                {
                    get
                    {
                        return m_DataReferenceType;
                    }
                }

                private object m_CopiedData;
                public object CopiedData
                {
                    get
                    {
                        return m_CopiedData;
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
                private System.Guid m_ToConfigurationID = System.Guid.Empty;
                public System.Guid ToConfigurationID
                {
                    get
                    {
                        return m_ToConfigurationID;
                    }
                }

                /// <summary>
                /// All four inputs are checked before any field is set: a non-empty type, non-null
                /// copied data and context, and a target configuration ID other than Guid.Empty.
                /// Every field is assigned here, so the initializers above are always overwritten.
                /// </summary>
                public Values(
                            string dataReferenceType,
                            object copiedData,
                            System.Guid toConfigurationID,
                            IKnowledgeObjectContext context)
                {
                    Precondition.Check(dataReferenceType != null && dataReferenceType.Length > 0, "DataReferenceLoaded: dataReference type cannot be null or empty.");
                    Precondition.Check(copiedData != null, "DataReferenceLoaded: loadedData object cannot be null.");
                    Precondition.Check(!toConfigurationID.Equals(System.Guid.Empty), "DataReferenceLoaded: toConfigurationID cannot be empty.");
                    Precondition.Check(context != null, "DataReferenceLoaded: context object cannot be null.");

                    m_DataReferenceType = dataReferenceType;
                    m_CopiedData = copiedData;
                    m_ToConfigurationID = toConfigurationID;
                    m_KOContext = context;
                }
            }
        }
    }
}
