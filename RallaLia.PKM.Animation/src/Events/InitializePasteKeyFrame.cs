/*
 * Event object whose payload is a start time. Listeners of the nested Delegate type are combined
 * into one multicast delegate, and Invoke calls them in order with the sender and the argument
 * cast to Arguments. The Arguments constructor passes its Values through
 * Precondition.ArgumentNotNull, and Values keeps a single TimeSpan fixed at construction.
 */
namespace RallaLia.PKM.Animation.Events
{
    using System;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.Events;

    #region InitializePasteKeyFrame
    /// <summary>
    /// This event gets sent by ViewportAnimationController after it has figured out the corect time at which the paste operation needs to be
    /// initiated. AnimationManager receives this event in it's HandlerInitializePasteKeyFrame class and then initiates paste of the clip
    /// at the position provided in the event argument.
    /// </summary>
    public class InitializePasteKeyFrame : IEvent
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
                    // The argument object is checked only by this cast: null reaches listeners as
                    // null, and any other IEventArgument type throws InvalidCastException first.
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
                // Adding to a null field just stores the delegate; a null delegateObject leaves
                // the list unchanged.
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
            private Values m_Values = null;
            #endregion

            #region Constructor
            public Arguments(Values values)
            {
                // Values goes through Precondition.ArgumentNotNull before it is stored, so the
                // field's null initializer only lasts until the next line.
                Precondition.ArgumentNotNull(values, "values");
                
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
                private TimeSpan m_StartTime;
                #endregion

                #region Properties
                public TimeSpan StartTime
                {
                    get { return m_StartTime; }
                }
                #endregion

                #region Public Methods
                /// <summary>
                /// The TimeSpan is copied in and exposed read-only, so the time handed to listeners
                /// can't change after the event is built. Zero or negative values are stored as
                /// given.
                /// </summary>
                public Values(TimeSpan startTime)
                {
                    m_StartTime = startTime;
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
    #endregion
}
