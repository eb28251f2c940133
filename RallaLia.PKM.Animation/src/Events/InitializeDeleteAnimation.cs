/*
 * Event object for a notification whose payload holds no data; its listeners are kept as one
 * multicast delegate of the nested Delegate type. Registration and removal accept any
 * System.Delegate and cast it. Invoke passes the sender and the argument, cast to the nested
 * Arguments, to every listener in order of registration.
 */
namespace RallaLia.PKM.Animation.Events
{
    using System;
    using RallaLia.PKM.Events;

    #region InitializeDeleteAnimation
    // Event InitializeDeleteAnimation
    public class InitializeDeleteAnimation : IEvent
    {
        #region Delegate
        public delegate void Delegate(Object sender, Arguments arguments);
        #endregion

        #region Member Variables
        Delegate m_MethodPointers;
        #endregion

        #region IEvent Members
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                if (null != m_MethodPointers)
                {
                    m_MethodPointers(sender, (Arguments)arguments);
                }
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }

        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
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
                // The cast sits inside this check, so removing a delegate of the wrong type while
                // no listeners exist does nothing instead of throwing.
                if (null != m_MethodPointers)
                {
                    // Removes the last matching registration only; once the list is empty the
                    // field becomes null again, which Invoke treats as having no listeners.
                    m_MethodPointers -= (Delegate)delegateObject;
                }
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }
        #endregion

        #region Arguments
        public class Arguments : IEventArgument
        {
            #region Member Variables
            private Values m_Values;
            #endregion

            #region Constructor
            /// <summary>
            /// Values is stored as given, so a null payload is accepted.
            /// </summary>
            public Arguments(Values values)
            {
                m_Values = values;
            }
            #endregion

            #region IEventArgument Members
            object IEventArgument.ValueObject
            {
                get { return ValueObject; }
            }
            #endregion

            #region Value Object
            public Values ValueObject
            {
                get { return m_Values; }
            }
            #endregion

            #region Values
            public class Values
            {
                #region Public Methods
                public Values()
                {
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
    #endregion
}
