/*
 * Defines an event object that keeps its typed listeners in one multicast delegate and calls them
 * with a payload that carries no data. AddListener and RemoveListener cast the untyped delegate to
 * the nested Delegate type, then combine it or remove it. Invoke casts the untyped argument to the
 * nested Arguments and calls every registered listener in the order added.
 */
namespace RallaLia.PKM.Animation.Events
{
    using System;
    using RallaLia.PKM.Events;

    #region InitializeCutKeyFrame
    // Event InitializeCutKeyFrame
    public class InitializeCutKeyFrame : IEvent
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
                    // The argument is cast before any listener runs, so a wrong argument type
                    // throws InvalidCastException and no listener is called; a null argument
                    // passes through as null. An exception from one listener stops the ones after
                    // it.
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
                // A delegate of another signature throws InvalidCastException, which is rethrown
                // unchanged; adding the same handler twice makes it run twice.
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
            private Values m_Values;
            #endregion

            #region Constructor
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
                #region Public Methods
                public Values()
                {
                }
                #endregion
            }
            #endregion
        }
        #endregion
    }
    #endregion
}
