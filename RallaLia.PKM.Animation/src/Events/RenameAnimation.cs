/*
 * Event object whose payload carries no data. Listeners of the nested Delegate type are chained
 * into one multicast delegate, and Invoke casts its argument to the nested Arguments and calls
 * them in registration order. Listeners learn only that the event fired and who sent it.
 */
namespace RallaLia.PKM.Animation.Events
{
    using System;
    using RallaLia.PKM.Events;

    // Event RenameAnimation
    public class RenameAnimation : IEvent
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
                    // Every listener gets the same Arguments instance; an exception from one stops
                    // those after it.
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
                // Adding the same handler twice makes it run twice per Invoke.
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
                    // The cast throws only when listeners exist; with none registered, any
                    // delegate is ignored.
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
                // The Values argument may be null, since nothing here checks it.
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
                #region First Public Methods
                /// <summary>
                /// Values has no fields, so every instance is alike.
                /// </summary>
                public Values()
                {
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
}
