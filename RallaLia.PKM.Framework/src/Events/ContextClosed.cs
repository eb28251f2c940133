#region Directives
using System;
using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;
#endregion

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Event indicating that the knowledge object context has been closed.
    /// </summary>
    /// <remarks>
    /// <p>The <see cref="ContextClosed"/> event carries the event arguments 
    /// of <see cref="ContextClosed.Arguments"/> type.
    /// </p>
    /// </remarks>
    [Serializable]
    public class ContextClosed : IEvent
    {
        #region IEvent Implementation

        #region Invoke

        /// <summary>
        /// A wrong argument type is rethrown. Nothing happens while no one is subscribed.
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
                // Adding the same handler twice makes it run twice per close, and each copy needs
                // its own RemoveListener.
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
                // Removing the final listener makes the list null again, and later Invoke calls
                // are then no-ops.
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
        /// See <see cref="Framework.Events.ContextClosed"/>
        /// </summary>
        public delegate void Delegate(Object sender, Arguments arguments);

        #endregion

        #region Arguments

        /// <summary>
        /// Class <see cref="IEventArgument"/>
        /// </summary>
        /// <remarks>For Backward compatability , arguments is not used.</remarks>
        public class Arguments : IEventArgument
        {
            #region Constructors

            /// <summary>
            /// Class Constructor
            /// </summary>
            /// <param name="values"></param>
            public Arguments(Values values)
            {
                // Stored without checks. Values may be null, consistent with the class remark that
                // arguments are not used.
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

            /// <summary>
            /// Class Values of type <see cref="Arguments"/>
            /// </summary>
            /// <remarks>For Backward compatability, argument values of type <see cref="Values"/> are not used.</remarks>
            public class Values
            {
                #region Constructors
                /// <summary>
                /// Class Constructor
                /// </summary>
                /// <param name="contextID"><see cref="ContextID"/></param>
                /// <remarks>For Backward compatability, argument values of type <see cref="Values"/> are not used.</remarks>
                public Values(String contextID)
                {
                    // For Backward compatability, argument values of type <see cref="Values"/> are not used.
                    m_ContextID = contextID;
                }
                #endregion

                #region ContextID
                /// <summary>
                /// This may be null, since the constructor accepts any string and nothing in this
                /// class reads the value.
                /// </summary>
                public String ContextID
                {
                    get { return m_ContextID; }
                }
                #endregion

                #region Private Fields
                private String m_ContextID;
                #endregion

            }

            #region Private Fields

            Values m_Values = null;

            #endregion

            #endregion
        }

        #endregion

        #endregion

        #region Private Fields
        Delegate m_MethodPointers = null;

        #endregion
    }
}
