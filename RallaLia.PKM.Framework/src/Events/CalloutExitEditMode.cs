/*
 * Notifies subscribed handlers that a callout box has left edit mode. Unlike the enter-edit event,
 * its Values type carries no data, so handlers learn only that the change happened and who sent
 * it. AddListener and RemoveListener adjust one multicast delegate field, and Invoke calls it with
 * the argument cast to Arguments. An InvalidCastException from a wrong-typed delegate or argument
 * is rethrown to the caller.
 */
#region Directives
using System;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
#endregion

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Event indicating that a callout box exits edit mode.
    /// </summary>
    [Serializable]
    public class CalloutExitEditMode : IEvent
    {
        #region IEvent Implementation

        #region Invoke

        /// <summary>
        /// With no listeners, Invoke returns without touching the argument, so a null or
        /// wrong-typed argument only fails once a handler exists. If a handler throws, the handlers
        /// after it in the invocation list are not called.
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
                // Checking for null first means removing from an empty list never casts the
                // delegate, so a mismatched type is silently ignored there.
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
        /// See <see cref="Framework.Events.CalloutExitEditMode"/>
        /// </summary>
        public delegate void Delegate(Object sender, Arguments arguments);

        #endregion

        #region Arguments
        /// <summary>
        /// Class Arguments.
        /// </summary>
        public class Arguments : IEventArgument
        {
            #region Constructors

            /// <summary>
            /// Class Constructor.
            /// </summary>
            /// <param name="values">Arguments values.</param>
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

                #region Constructors

                /// <summary>
                /// Class Constructor
                /// </summary>
                public Values()
                {
                }
                #endregion
            }
            #endregion

            #region Private Fields
            /// <summary>
            /// Even though Values carries nothing, Arguments still expects an instance. Passing
            /// null is accepted, and ValueObject then returns null.
            /// </summary>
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
