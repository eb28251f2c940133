/*
 * Event object whose payload names an animation by ID and by name. Listeners are cast to the
 * nested Delegate type and kept as one multicast delegate. Invoke casts its argument to the nested
 * Arguments and calls each listener in registration order with the sender and that payload.
 */
namespace RallaLia.PKM.Animation.Events
{
    using System;
    using RallaLia.PKM.Events;
    
    // Event RemoveAnimation
    public class RemoveAnimation : IEvent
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
                    // A wrong argument type throws InvalidCastException before any listener runs;
                    // a null argument is passed through as null.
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
                // The cast is unguarded, so registering a delegate of another signature throws and
                // leaves the list unchanged.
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
                    // Removing from a single-entry list sets the field back to null, after which
                    // Invoke does nothing.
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
                // Values is kept as passed, null included.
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
                #region members

                /// <summary>
                /// Both strings are taken as given; neither is checked for null, empty or agreement
                /// with the other.
                /// </summary>
                private string m_AnimationID;
                private string m_AnimationName;
                #endregion 
                #region properties

                public string AnimationID
                {
                    get { return m_AnimationID; }
                }
                
                public string AnimationName
                {
                    get { return m_AnimationName; }
                }
                #endregion

                #region Public Methods
                /// <summary>
                /// The ID comes before the name and both are strings, so reversed arguments still
                /// compile.
                /// </summary>
                public Values( String animationID , String animationName)
                {
                    m_AnimationID = animationID;
                    m_AnimationName = animationName;
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
