/*
 * Event object that hands one KeyFrame to its listeners. Listeners are registered as untyped
 * delegates, cast to the nested Delegate type and combined into a single multicast delegate.
 * Invoke casts the argument to the nested Arguments and calls the listeners in registration order,
 * while Values only stores the keyframe it was given.
 */
namespace RallaLia.PKM.Animation.Events
{
    using System;
    using RallaLia.PKM.Events;
    using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;

    /// <summary>
    /// This event is sent by AnimationManager when a keyframe has been added in a specified animation. 
    /// This event is receiver in HandlerKeyFrameLoaded class.
    /// </summary>
    public class KeyFrameLoaded : IEvent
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
                    // With no listeners the field is null and the call is skipped; otherwise each
                    // listener receives the same Arguments instance and so the same KeyFrame.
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
                // A mismatched delegate type reaches the caller as InvalidCastException from this
                // cast.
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
                    // Removing a handler that was never added leaves the list as it was.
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
            /// Arguments takes Values without a null check, so listeners must allow ValueObject to
            /// be null.
            /// </summary>
            public Arguments(Values values)
            {
                m_Values = values;
            }
            #endregion

            #region IEventArgument Members
            /// <summary>
            /// The explicit interface member returns the same Values as the typed property, typed
            /// as object for code that only knows IEventArgument.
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
                private KeyFrame m_KeyFrameLoaded;
                #endregion

                #region Properties
                public KeyFrame KeyFrameLoaded
                {
                    get { return m_KeyFrameLoaded; }
                }
                #endregion

                #region Public Methods
                public Values(KeyFrame keyFrameLoaded)
                {
                    // Stored as passed, without any check.
                    this.m_KeyFrameLoaded = keyFrameLoaded;
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
