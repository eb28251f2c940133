using System;
using System.Drawing;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Defines the definition of the BackgroundColorChanged event.
    /// </summary>
    /// <remarks>
    /// Fired when the background color of the view port changes.
    /// </remarks>
    public class BackgroundColorChanged : IEvent
    {
        #region Event Arguments Definition
        /// <summary>
        /// Defines the arguments of the BackgroundColorChanged event.
        /// </summary>
        /// <remarks>
        /// See RallaLia.PKM.Framework.Events.BackgroundColorChanged for details.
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
                #region Properties
                /// <summary>
                /// The background color currently in use, represented by 
                /// a <see cref="Color"/> structure.
                /// </summary>
                public Color BackgroundColor
                {
                    get { return m_BackgroundColor; }
                    // Settable, so a listener can change the color seen by listeners that run
                    // after it.
                    set { m_BackgroundColor = value; }
                }
                #endregion

                #region Constructors
                /// <summary>
                /// Initializes a new instance of the <see cref="Values"/> class.
                /// </summary>
                /// <param name="backgroundColor">The <see cref="Color"/> used 
                /// as the background color of the view port.</param>
                public Values(Color backgroundColor)
                {
                    m_BackgroundColor = backgroundColor;
                }
                #endregion

                #region Private fields
                /// <summary>
                /// The Black initializer is always overwritten by the constructor, so the color
                /// passed in is the one carried.
                /// </summary>
                private System.Drawing.Color m_BackgroundColor = System.Drawing.Color.Black;
                #endregion
            }
            #endregion
        }
        #endregion

        #region Methods

        #region IEvent Members

        /// <summary>
        /// Dispatches the BackgroundColorChanged event.
        /// </summary>
        /// <param name="sender">The object that dispatches the event.</param>
        /// <param name="arguments">The arguments of the event.</param>
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                // Listeners run in subscription order and share one Values instance.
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
                // Multicast subscription; the cast rejects delegates of any other type with
                // InvalidCastException.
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
