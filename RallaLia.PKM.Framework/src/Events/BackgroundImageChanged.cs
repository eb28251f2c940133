using System;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Defines the definition of the BackgroundImageChanged event.
    /// </summary>
    /// <remarks>
    /// Fired when the background image of the view port changes.
    /// </remarks>
    public class BackgroundImageChanged : IEvent
    {
        #region Event Arguments Definition
        /// <summary>
        /// Defines the arguments of the BackgroundImageChanged event.
        /// </summary>
        /// <remarks>
        /// See RallaLia.PKM.Framework.Events.BackgroundImageChanged for details.
        /// </remarks>
        public class Arguments : RallaLia.PKM.Events.IEventArgument
        {
            #region Constructors
            public Arguments(Values values)
            {
                m_Values = values;
            }
            #endregion

            #region IEventArgument Members

            #region ValueObject
            /// <summary>
            /// Explicit definition of the ValueObject declared by the IEventArgument interface.
            /// </summary>
            object IEventArgument.ValueObject
            {
                get { return ValueObject; }
            }

            /// <summary>
            /// Gets the argument's values object.
            /// </summary>
            public Values ValueObject { get { return m_Values; } }
            #endregion

            #endregion

            #region Properties
            #endregion

            #region Private Fields
            private Values m_Values;
            #endregion

            #region Argument values definition
            /// <summary>
            /// Defines the values (if any) of the event's arguments.
            /// </summary>
            public class Values
            {
                #region Constructors
                /// <summary>
                /// Carries no data; listeners must read the new background image from elsewhere.
                /// </summary>
                public Values() { }
                #endregion
            }
            #endregion
        }
        #endregion

        #region Methods

        #region IEvent Members

        /// <summary>
        /// Dispatches the BackgroundImageChanged event.
        /// </summary>
        /// <param name="sender">The object that dispatches the event.</param>
        /// <param name="arguments">The arguments of the event.</param>
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                // Invoking with no subscribers does nothing.
                if (m_MethodPointers != null) m_MethodPointers(sender, (Arguments)arguments);
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }
        #endregion

        #endregion

        #region Delegate methods
        public delegate void Delegate(object sender, Arguments arguments);
        private Delegate m_MethodPointers;
        #endregion

        #region IEvent Members

        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
                // Several listeners may subscribe; duplicates are called once per subscription.
                m_MethodPointers += (Delegate)delegateObject;
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }

        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                if (m_MethodPointers != null) m_MethodPointers -= (Delegate)delegateObject;
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }
        #endregion
    }
}
