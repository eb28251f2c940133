/*
 * Event object that reports a keyframe time change; its payload pairs a KeyFrame with the time
 * before and the time after. Listeners are cast to the nested Delegate type and chained into one
 * multicast delegate. Invoke casts the incoming argument to the nested Arguments and runs each
 * listener in the order added. All listeners share one payload whose fields are fixed when Values
 * is built.
 */
namespace RallaLia.PKM.Animation.Events
{
    using System;
    using RallaLia.PKM.Events;
    using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
    
    /// <summary>
    /// This event is sent by AnimationManager when the time of a keyframe in a specified animation is updated. This event is received in
    /// either HandlerKeyFrameTimeUpdatedSelectKeyFrame or HandlerKeyFrameTimeUpdated depending upon which animation was asked to set the
    /// time of the keyframe.
    /// </summary>
    public class KeyFrameTimeUpdated : IEvent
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
                    // The cast happens once, before the first listener runs; a different
                    // IEventArgument implementation throws InvalidCastException and no listener
                    // runs.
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
                // When nothing is registered, nothing is removed and the delegate isn't even cast.
                if (null != m_MethodPointers)
                {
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
            /// No null check here: a null Values reaches listeners through ValueObject.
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
                #region Member Variables
                // Keyframe whose time was updated
                private KeyFrame m_UpdatedKeyFrame;
                // The old time of the keyframe
                private TimeSpan m_OldTime;
                // The new time of the keyframe
                private TimeSpan m_NewTime;
                #endregion

                #region Properties
                public KeyFrame KeyFrameUpdated
                {
                    get { return m_UpdatedKeyFrame; }
                }

                /// <summary>
                /// Subtracting OldTime from NewTime gives the shift: a move from 2 s to 5 s gives
                /// +3 s, and a move earlier gives a negative TimeSpan.
                /// </summary>
                public TimeSpan OldTime
                {
                    get { return m_OldTime; }
                }

                public TimeSpan NewTime
                {
                    get { return m_NewTime; }
                }
                #endregion

                #region Public Methods
                /// <summary>
                /// The parameter order is keyframe, old time, new time. Both times are TimeSpan, so
                /// swapping them at a call site still compiles and silently reverses the change.
                /// </summary>
                public Values(KeyFrame updatedKeyFrame, TimeSpan oldTime, TimeSpan newTime)
                {
                    m_UpdatedKeyFrame = updatedKeyFrame;
                    // The assignment order has no effect: each field takes its own parameter and
                    // neither time is checked against the other, so equal or reversed times are
                    // stored as given.
                    m_NewTime = newTime;
                    m_OldTime = oldTime;
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
