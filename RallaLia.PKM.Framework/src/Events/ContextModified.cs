/*
 * Reports to subscribed handlers whether a knowledge object context is now modified, passing the
 * context together with a Boolean flag. Handlers live in one multicast delegate: AddListener
 * combines into it, and RemoveListener takes one occurrence out. Invoke casts the argument to
 * Arguments and calls each handler in turn with the same object. Values stores the context and
 * flag as given, with no checks, so a null context is a legal payload. Cast failures in the three
 * IEvent methods are rethrown.
 */
#region Directives

using System;

using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject;

#endregion

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Event indicating the change in state of a knowledge object context.
    /// </summary>
    /// <remarks>
    /// <p>The <see cref="ContextModified"/> event carries <see cref="ContextModified.Arguments"/> event arguments.
    /// </p>
    /// </remarks>
    [Serializable]
    public class ContextModified : IEvent
    {
        #region IEvent Implementation

        #region Invoke
        public void Invoke(Object sender, IEventArgument arguments)
        {
            try
            {
                if (m_MethodPointers != null)
                {
                    // Every handler gets the same Arguments instance. Values exposes only getters,
                    // so no handler can swap the flag or the context reference that later handlers
                    // see.
                    m_MethodPointers(sender, (Arguments)arguments);
                }
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }
        #endregion

        #region AddListener
        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
                m_MethodPointers += (Delegate)delegateObject;
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }
        #endregion

        #region RemoveListener
        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                // When the list is empty, skipping the removal also skips the cast, so no
                // InvalidCastException can come from this method then.
                if (m_MethodPointers != null)
                {
                    m_MethodPointers -= (Delegate)(delegateObject);
                }
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }
        #endregion
        #endregion

        #region Delegate and Arguments
        #region Delegate
        /// <summary>
        /// See <see cref="Framework.Events.ContextModified"/>
        /// </summary>
        public delegate void Delegate(Object sender, Arguments arguments);

        #endregion

        #region Arguments
        /// <summary>
        /// Class <see cref="IEventArgument"/>
        /// </summary>
        public class Arguments : IEventArgument
        {
            #region Constructors
            /// <summary>
            /// Class Constructor.
            /// </summary>
            /// <param name="values"></param>
            public Arguments(Values values)
            {
                m_Values = values;
            }
            #endregion

            #region Interface Implementation

            #region Get Event Values

            /// <summary>
            /// Code that only knows IEventArgument receives this same Values object, typed as
            /// object.
            /// </summary>
            object IEventArgument.ValueObject { get { return ValueObject; } }

            public Values ValueObject { get { return m_Values; } }

            #endregion

            #endregion

            #region Values

            public class Values
            {
                #region Constructors
                /// <summary>
                /// Class Constructor.
                /// </summary>
                /// <param name="context"></param>
                /// <param name="modified"></param>
                public Values(IKnowledgeObjectContext context, Boolean modified)
                {
                    // Unlike the context-created event, no null check is made here, so Context
                    // returns null if null was passed.
                    m_Context = context;
                    // The flag is copied as a value at construction, so later changes to the
                    // context are not reflected in Modified.
                    m_Modified = modified;
                }
                #endregion


                #region References

                /// <summary>
                /// Reference to <see cref="IKnowledgeObjectContext"/>
                /// </summary>
                public IKnowledgeObjectContext Context
                {
                    get { return m_Context; }
                }

                /// <summary>
                ///  Indicates the change in state of <see cref="IKnowledgeObjectContext"/>
                /// </summary>
                public Boolean Modified
                {
                    get { return m_Modified; }
                }
                #endregion


                #region Private Fields
                private IKnowledgeObjectContext m_Context = null;
                /// <summary>
                /// The constructor overwrites both initial values.
                /// </summary>
                private Boolean m_Modified = false;
                #endregion
            }
            #endregion

            #region Private Fields

            Values m_Values = null;

            #endregion
        }
        #endregion
        #endregion

        #region Private Fields
        Delegate m_MethodPointers = null;
        #endregion
    }
}
