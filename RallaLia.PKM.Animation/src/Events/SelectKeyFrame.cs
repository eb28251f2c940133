/*
 * Event object whose payload is a single TimeSpan. Untyped delegates passed to AddListener are
 * cast to the nested Delegate type and chained. Invoke casts the argument to the nested Arguments
 * and calls each listener in the order added.
 */
namespace RallaLia.PKM.Animation.Events
{
    using System;
    using RallaLia.PKM.Events;

    /// <summary>
    /// This event is generated from ViewportAnimationControlleer when a keyframe in the viewport has been selected. This event
    /// is received in HandlerSelectKeyFrame which calls the appropirate methods of AnimationManager
    /// </summary>
    public class SelectKeyFrame : IEvent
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
                    // Listeners run synchronously; one that throws keeps the later ones from
                    // running, and the exception leaves Invoke.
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
                // The first add turns the null field into the delegate itself; later adds append
                // to it.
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
                    // Removing an unregistered handler leaves the list unchanged and doesn't
                    // throw, as long as its type matches.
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
                // No null check: ValueObject returns whatever was passed.
                m_Values = values;
            }
            #endregion

            #region IEventArgument Members
            /// <summary>
            /// The interface view returns the same Values, typed as object.
            /// </summary>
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
                #region Member Variables
                /// <summary>
                /// TimeSpan is a value type, so the stored time is a copy fixed at construction.
                /// </summary>
                private TimeSpan m_Time;
                #endregion

                #region Properties
                /// <summary>
                /// This is the time on the slider which the user has changed.
                /// </summary>
                public TimeSpan Time
                {
                    get { return m_Time; }
                }
                #endregion

                #region Public Methods
                public Values(TimeSpan time)
                {
                    // The time is kept unchecked, so negative or MaxValue times reach listeners as
                    // given.
                    m_Time = time;
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
