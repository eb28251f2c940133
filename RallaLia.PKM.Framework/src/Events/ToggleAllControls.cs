using System;
using System.Windows.Forms;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Sends the command to toggle all the controls. If we see a delay in unlocking the 
    /// menus in a workflow application this event allows us to disable the locked menus in the UI.
    /// This behavior is required specially in CATIA R15 where if the UI is not locked explicitly
    /// the menu was visible resulting in execution of incompatible behavior.
    /// </summary>
    public class ToggleAllControls : IEvent
    {
        #region Nested Classes

        /// <summary>
        /// Encloses event values.
        /// </summary>
        public class Arguments : IEventArgument
        {
            // constructor
            #region Constructors

            /// <summary>
            /// Constructs a structure transporting event values.
            /// </summary>
            /// <param name="values">Indicates whether all the controls are to be enabled or disabled.</param>
            public Arguments(Values values)
            {
                // Values is not checked, so ValueObject may be null for listeners.
                m_Values = values;
            }

            #endregion
            #region IEventArgument Members
            /// <summary>
            /// Retrieves the values of this object in their primitive form.
            /// </summary>
            object IEventArgument.ValueObject
            {
                get {
                    return this.ValueObject;
                }
            }

            /// <summary>
            /// Retrieves the values of this object.
            /// </summary>
            public Values ValueObject
            {
                get
                {
                    return m_Values;
                }
            }
            #endregion

            #region Nested Types

            /// <summary>
            /// Encapsulates the event values.
            /// </summary>
            public class Values
            {
                #region Fields

                /// <summary>
                /// Indicates whether all the controls are to be enable/disabled
                /// </summary>
                private bool m_AllControlsEnabled;

                #endregion Fields

                #region Properties

                /// <summary>
                /// Indicates whether all the controls are to be enable/disabled
                /// </summary>
                public bool AllControlsEnabled
                {
                    get
                    {
                        return m_AllControlsEnabled;
                    }
                }

                #endregion Properties

                #region Constructors

                /// <summary>
                /// Constructs an object containing all event values.
                /// </summary>
                /// <param name="allControlsEnabled">Whether all the controls are to be enabled.</param>
                public Values(bool allControlsEnabled)
                {
                    // true asks listeners to enable all controls, false to disable them.
                    m_AllControlsEnabled = allControlsEnabled;
                }

                #endregion
            }
            #endregion

            #region Nested Types

            #region Class member variables

            /// <summary>
            /// Holds event values.
            /// </summary>
            private Values m_Values;

            #endregion
            #endregion
        }

        /// <summary>
        /// The method signature for event delegation.
        /// </summary>
        public delegate void Delegate(object sender, Arguments arguments);

        #endregion Nested Types

        #region IEvent Members
        /// <summary>
        /// Invokes the registered events.
        /// </summary>
        public void Invoke(object sender, IEventArgument arguments)
        {
            // The catch only rethrows, so an InvalidCastException from the argument cast still
            // reaches the caller unchanged.
            try
            {
                if (m_methodpointers != null)
                {
                    //invoke the registered handlers
                    m_methodpointers(sender, ((Arguments)arguments));
                }
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }

        /// <summary>
        /// Adds to the events invocation list.
        /// </summary>
        /// <param name="delegateObject">The event handler.</param>
        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
                // A delegate of the wrong type throws InvalidCastException, which the catch
                // rethrows.
                m_methodpointers += ((Delegate)delegateObject);
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }

        /// <summary>
        /// Removes from the events invocation list.
        /// </summary>
        /// <param name="delegateObject">The event handler.</param>
        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                // Removing from an empty list is skipped.
                if (m_methodpointers != null)
                {
                    m_methodpointers -= ((Delegate)delegateObject);
                }
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }

        #endregion IEvent Members

        #region Class member variables

        /// <summary>
        /// Method pointers.
        /// </summary>
        private Delegate m_methodpointers = null;

        #endregion
    }
}
