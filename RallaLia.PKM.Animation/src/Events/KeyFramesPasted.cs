/*
 * Event object whose payload is an IKeyFrameDictionary. The untyped AddListener accepts any
 * delegate, casts it to the nested Delegate and chains it. Invoke casts its argument to the nested
 * Arguments and passes the sender and the payload to each listener in registration order.
 */
namespace RallaLia.PKM.Animation.Events
{
    using System;
    using RallaLia.Extensibility.KnowledgeObject.Animations;
    using RallaLia.PKM.Events;

    /// <summary>
    /// This event is sent by AnimationManager after it has pasted the keyframes in the specified animation. This event is received in
    /// HandlerKeyFramesPasted.
    /// </summary>
    public class KeyFramesPasted : IEvent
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
                    // Listeners run synchronously on the caller's thread, one after another; an
                    // exception thrown by one propagates out of Invoke and the rest are skipped.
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
                // A failed cast for a delegate of another type propagates unchanged through the
                // catch.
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
                    // Only the last occurrence of an equal delegate is removed, so a handler added
                    // twice needs two removals.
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
                // Values is kept as passed; there is no null check.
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
                private IKeyFrameDictionary m_KeyFrameDictionary;
                #endregion

                #region Properties
                /// <summary>
                /// This comprises of only those keyframes that have been pasted.
                /// </summary>
                public IKeyFrameDictionary KeyFrameDictionary
                {
                    get { return m_KeyFrameDictionary; }
                }
                #endregion

                #region Public Methods
                public Values(IKeyFrameDictionary keyFrames)
                {
                    // The field refers to the same dictionary the caller passed and nothing is
                    // copied. Changes made to it after the event is raised are visible to any
                    // listener still holding it, and null is accepted.
                    this.m_KeyFrameDictionary = keyFrames;
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
