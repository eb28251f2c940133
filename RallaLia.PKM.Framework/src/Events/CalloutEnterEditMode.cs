/*
 * Carries the callout box that enters edit mode from a sender to any subscribed handlers.
 * AddListener folds each handler into one multicast delegate field, and Invoke later calls that
 * delegate, so handlers run in the order they were added and each gets the same Arguments
 * instance. Arguments wraps a Values object, and Values holds a single read-only callout box
 * reference fixed at construction. Cast failures in any of the three IEvent methods are caught and
 * rethrown, so they reach the caller unchanged.
 */
#region Directives
using System;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject;
#endregion

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Event indicating that a callout box enters edit mode.
    /// </summary>
    [Serializable]
    public class CalloutEnterEditMode : IEvent
    {
        #region IEvent Implementation

        #region Invoke

        /// <summary>
        /// The cast to Arguments happens only when at least one handler is registered. With no
        /// handlers, an argument of any type, or null, is accepted without error. A null argument
        /// casts to null and is handed to every handler as is.
        /// </summary>
        public void Invoke(Object sender, IEventArgument arguments)
        {
            try
            {
                if (m_MethodPointers != null)
                    m_MethodPointers(sender, (Arguments)arguments);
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
                // Combining with a null delegate leaves the list unchanged, and adding the same
                // handler twice makes it run twice per Invoke. A delegate of another type fails
                // the cast and throws InvalidCastException.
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
                // With no handlers the method returns before casting, so a wrong-typed delegate is
                // ignored rather than rejected. Removing a handler that was never added leaves the
                // list unchanged, and removing the last one sets the field back to null.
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
        /// See <see cref="Framework.Events.CalloutEnterEditMode"/>
        /// </summary>
        public delegate void Delegate(Object sender, Arguments arguments);

        #endregion

        #region Arguments
        /// <summary>
        /// Class Arguments
        /// </summary>
        public class Arguments : IEventArgument
        {
            #region Constructors

            /// <summary>
            /// Class Constructor
            /// </summary>
            /// <param name="values"></param>
            public Arguments(Values values)
            {
                m_Values = values;
            }
            #endregion

            #region Interface Implementation

            #region Get Event Values

            object IEventArgument.ValueObject { get { return ValueObject; } }

            public Values ValueObject { get { return m_Values; } }

            #endregion

            #endregion

            #region Values

            public class Values
            {

                #region References

                /// <summary>
                /// Reference to the callout box that enters edit mode.
                /// </summary>
                public ICalloutBoxUserInterface CalloutBox
                {
                    get { return m_CalloutBox; }
                }
                #endregion

                #region Constructors
                /// <summary>
                /// Class Constructor
                /// </summary>
                /// <param name="calloutBox">
                /// <see cref="CalloutBox"/>
                /// </param>
                public Values(ICalloutBoxUserInterface calloutBox)
                {
                    m_CalloutBox = calloutBox;
                }
                #endregion

                #region Private Fields
                private readonly ICalloutBoxUserInterface m_CalloutBox;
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
