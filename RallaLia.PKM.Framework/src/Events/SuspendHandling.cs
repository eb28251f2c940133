using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
   /// <summary>
   /// Fires to suspend handling of the master event repository
   /// </summary>
    public class SuspendHandling : IEvent
    {
       #region Nested Class

       /// <summary>
       /// Argument for the SuspendHandling.Delegate
       /// </summary>
        public class Arguments : IEventArgument
        {
            #region Public Members

            /// <summary>
            /// Constructs and initializes the object.
            /// </summary>
            /// <param name="values">SuspendHandling event value.</param>
            public Arguments(Values values)
            {
                // Preconditions:
                Precondition.Check(values != null, "Values cannot be null.");
                // Values carries no data, but it is still required to be non-null so ValueObject
                // is never null for listeners.
                m_Values = values;
            }

            /// <summary>
            /// Obtains the event value as object.
            /// </summary>
            object IEventArgument.ValueObject
            {
                get
                {
                    return this.ValueObject;
                }
            }

            /// <summary>
            /// Obtains the event values.
            /// </summary>
            public Values ValueObject
            {
                get
                {
                    return m_Values;
                }
            }
            #endregion

            #region Private Members

            /// <summary>
            /// Values object
            /// </summary>
            private Values m_Values;

            #region Nested Class

            /// <summary>
            /// Values for the SuspendHandling.Arguments
            /// </summary>
            public class Values
            {
                /// <summary>
                /// Constructs and initializes the object.
                /// </summary>
                public Values()
                {
                }
            }
            #endregion
            #endregion
        }


        /// <summary>
        /// The delegate object
        /// </summary>
        public delegate void Delegate(object sender, Arguments arguments);

        #endregion

        #region Public Members

        #region Methods
        /// <inheritdoc />
        public void Invoke(object sender, IEventArgument arguments)
        {
            // With no listeners registered, Invoke does nothing.
            if (null != m_MethodPointers)
            {
                // An argument of another type throws InvalidCastException to the caller; nothing
                // is caught here.
                m_MethodPointers(sender, (Arguments)arguments);
            }
        }

        /// <inheritdoc />
        public void AddListener(System.Delegate delegateObject)
        {
            // Unlike the task and step events, a wrong delegate type is not swallowed here and
            // throws InvalidCastException.
            m_MethodPointers += (Delegate)delegateObject;
        }


        /// <inheritdoc />
        public void RemoveListener(System.Delegate delegateObject)
        {
            // Removing from an empty list is skipped, so no cast is attempted and no exception can
            // occur then.
            if (m_MethodPointers != null)
            {
                m_MethodPointers -= (Delegate)delegateObject;
            }
        }

        #endregion
        #endregion

        #region Private Members

        #region Fields
        /// <summary>
        /// The methodpointer
        /// </summary>
        private Delegate m_MethodPointers;
        #endregion
        #endregion

    }
}
