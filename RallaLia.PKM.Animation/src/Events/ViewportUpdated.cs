/*
 * Event object whose payload is a TimeSpan. Listener delegates are cast to the nested Delegate
 * type and chained into one multicast delegate. Invoke casts its argument to the nested Arguments
 * and calls every listener in registration order with the sender and that payload.
 */
namespace RallaLia.PKM.Animation.Events
{
    using System;
    using RallaLia.PKM.Events;

    /// <summary>
    /// This event is sent by Media engine when there is change in the viewport. It can be addition of new nodes, selection of new node etc..
    /// This is received in HandlerViewportUpdated.
    /// </summary>
    public class ViewportUpdated : IEvent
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
                    // Nothing is raised when no listener is registered; otherwise the cast runs
                    // first, so an Arguments of another event's type throws InvalidCastException
                    // before any listener runs.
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
                // A handler added more than once runs once per registration.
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
                if (null != m_MethodPointers)
                {
                    // Removal drops only the last matching entry; the field becomes null when the
                    // list empties.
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
            public Arguments(Values values)
            {
                // Values is stored without a null check.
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
                #region Properties
                /// <summary>
                /// When a selection is lost then this value is sent as TimeSpan.MaxValue
                /// </summary>
                public TimeSpan Time
                {
                    get { return m_Time; }
                }
                #endregion

                #region Member Variables
                private TimeSpan m_Time = TimeSpan.MaxValue;
                #endregion

                #region Public Methods
                /// <summary>
                /// The only constructor assigns m_Time from its argument, so Time is always the
                /// value the sender passed, TimeSpan.MaxValue included. Listeners detect that value
                /// by comparing with TimeSpan.MaxValue.
                /// </summary>
                public Values(TimeSpan time)
                {
                    m_Time = time;
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
