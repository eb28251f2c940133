/*
 * Event object whose payload is a Hashtable of animations. Listeners are cast to the nested
 * Delegate type and chained. Invoke casts its argument to the nested Arguments and calls each
 * listener in registration order, so all of them receive the same Values and therefore the same
 * Hashtable.
 */
namespace RallaLia.PKM.Animation.Events
{
    using System;
    using RallaLia.PKM.Events;

    // Event SaveAllAnimation
    public class SaveAllAnimation : IEvent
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
                    // A null field skips the call; a wrong argument type throws
                    // InvalidCastException before any listener is reached.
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
                // A delegate of another signature throws InvalidCastException here, and it is
                // rethrown unchanged.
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
                    // Only the last matching registration is removed.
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
                // Values is stored as passed.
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
                private System.Collections.Hashtable m_AnimationCollection = new System.Collections.Hashtable();
                #endregion properties

                #region properties
                /// <summary>
                /// The property returns the shared Hashtable itself, so a listener can add or
                /// remove entries and later listeners see those changes.
                /// </summary>
                public System.Collections.Hashtable AnimationCollection
                {
                    get { return m_AnimationCollection; }
                }
                #endregion properties
                
                #region Public Methods
                public Values(System.Collections.Hashtable animationCollection)
                {
                    foreach (Object objects in animationCollection.Keys)
                    {
                    }

                    // The caller's Hashtable is stored by reference, so the sender and every
                    // listener share one table and see each other's changes.
                    m_AnimationCollection = animationCollection;

                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
