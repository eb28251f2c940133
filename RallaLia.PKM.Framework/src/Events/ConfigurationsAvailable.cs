/*
 * Hands subscribed handlers a name/value collection describing the configurations that are
 * available. Values starts with an empty NameValueCollection and exposes it only through a getter,
 * so whoever raises the event fills it through ConfigurationsDetails. Every handler sees the same
 * instance, including changes made by earlier handlers. As in ConfigurationSaved,
 * InvalidCastException in Invoke, AddListener or RemoveListener is caught and the method returns,
 * so type mismatches pass without notice.
 */
#region Directives

using System;
using System.Collections.Specialized;

using RallaLia.PKM.Events;

using RallaLia.PKM.Diagnostics;

#endregion

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// This <see cref="IEvent"/> identifies the event 
    /// raised when configurations are available.
    /// </summary>
    [Serializable]
    public class ConfigurationsAvailable : IEvent
    {
        #region IEvent Implementation

        #region Invoke

        public void Invoke(object sender, IEventArgument configurationsAvailableEventArgs)
        {
            try
            {
                if (m_methodpointer != null)
                {
                    // Handlers run in the order they were added. A cast failure inside any handler
                    // also ends up in the catch below and stops the remaining handlers.
                    m_methodpointer(sender, (Arguments)configurationsAvailableEventArgs);
                }
            }
            catch (System.InvalidCastException)
            {
                return;
            }
        }

        #endregion

        #region AddListener

        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
                m_methodpointer += (Delegate)delegateObject;
            }
            catch (System.InvalidCastException)
            {
                // A mistyped delegate is dropped here silently, leaving the existing list
                // unchanged.
                return;
            }

        }

        #endregion

        #region RemoveListener

        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                if (m_methodpointer != null)
                {
                    m_methodpointer -= (Delegate)(delegateObject);
                }
            }
            catch (System.InvalidCastException)
            {
                return;
            }

        }

        #endregion

        #endregion

        #region Delegate & Arguments

        #region Delegate

        public delegate void Delegate(object sender, Arguments arguments);

        #endregion

        #region Arguments
        
        public class Arguments : IEventArgument
        {
            #region Constructors

            public Arguments(Values values)
            {
                m_Values = values;
            }

            #endregion

            #region Public Interfaces

            #region Get Event Values

            object IEventArgument.ValueObject { get { return ValueObject; } }

            public Values ValueObject { get { return m_Values; } }

            #endregion

            #endregion

            #region Values

            public class Values
            {
                #region Constructors

                public Values()
                {
                }

                #endregion 

                #region References

                /// <summary>
                /// Gets the name of all the configurations
                /// </summary>
                public NameValueCollection ConfigurationsDetails
                {
                    get { return m_ConfigurationsList; }
                }

                #endregion

                #region Private Fields

                /// <summary>
                /// Created eagerly, so ConfigurationsDetails never returns null. Calling Add with a
                /// name that already exists appends the value under that name rather than replacing
                /// it.
                /// </summary>
                private NameValueCollection m_ConfigurationsList = new NameValueCollection();

                #endregion
            }

            #endregion

            #region Private Fields

            /// <summary>
            /// Null until the constructor runs. The constructor does not check its input, so
            /// ValueObject can return null if the raiser passes none.
            /// </summary>
            ConfigurationsAvailable.Arguments.Values m_Values = null;

            #endregion
        }

        #endregion
        
        #endregion

        #region Private Fields

        ConfigurationsAvailable.Delegate m_methodpointer = null;
        #endregion
     }
}
