/*
 * Event object whose payload pairs a clipboard state of type AnimationManager.ClipboardState with
 * a start time. Listeners are cast to the nested Delegate type and chained. Invoke casts its
 * argument to the nested Arguments and calls the listeners in registration order. Each listener
 * sees the same Values, built once by its constructor.
 */
namespace RallaLia.PKM.Animation.Events
{
    using System;
    using RallaLia.PKM.Events;

    /// <summary>
    /// This event is generated from ViewportAnimationController when the user initiates a paste operation in the viewport by pressing 
    /// ctrl + shift + v keys or right-clicking at any point in the viewport. 
    /// This event receiver is HandlerPasteKeyFrame which initiates the call to AnimationManager to initiate the paste operation.
    /// </summary>
    public class PasteKeyFrame : IEvent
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
                    // If arguments is some other IEventArgument, the cast throws
                    // InvalidCastException before any listener runs, and the catch rethrows it as
                    // is.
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
                // Each call appends to the invocation list, including repeats of the same handler.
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
                    // A delegate that isn't of the nested Delegate type throws here only when
                    // listeners exist, since the cast is inside the null check.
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
                // No null check: ValueObject may be null.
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
                /// <summary>
                /// The clipboard state and the start time are independent fields, both fixed by the
                /// constructor with no check that one suits the other.
                /// </summary>
                private AnimationManager.ClipboardState m_ClipboardState;
                private TimeSpan m_StartTime;
                #endregion

                #region Properties
                /// <summary>
                /// This is the point where the paste operation needs to be initiated.
                /// </summary>
                public TimeSpan StartTime
                {
                    get { return m_StartTime; }
                }

                /// <summary>
                /// Exposed under a different name from its field; it returns the state captured at
                /// construction.
                /// </summary>
                public AnimationManager.ClipboardState CurrentClipboardState
                {
                    get { return m_ClipboardState; }
                }
                #endregion

                #region Public Methods
                /// <summary>
                /// The clipboard state comes first, then the time. No value is checked, so a
                /// negative start or TimeSpan.MaxValue is stored as given.
                /// </summary>
                public Values(AnimationManager.ClipboardState clipboardState, TimeSpan startTime)
                {
                    m_ClipboardState = clipboardState;
                    m_StartTime = startTime;
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
