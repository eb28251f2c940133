using RallaLia.PKM.Events;
using System;


namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// This is the event raised by views to indicate that the Style of a
    /// line needs to be changed. Currently only lines between callouts and objects
    /// can be changed. This is not an undoable action hence strictly a view event.
    /// </summary>
    public class ChangeLineDrawingDetails : IEvent
    {
        /// <summary>
        /// AddListener throws InvalidCastException for any listener whose delegate type is not
        /// exactly this one.
        /// </summary>
        public delegate void Delegate(object sender, Arguments arguments);
        private Delegate m_MethodPointers;

        /// <summary>
        /// The arguments are cast before the listeners run; an argument of the wrong type throws
        /// InvalidCastException. Listeners run in the order they were added, and an exception in
        /// one stops the rest.
        /// </summary>
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                //Invoke all the methods registered with the delegator
                if (m_MethodPointers != null)
                    m_MethodPointers(sender, (Arguments)arguments);
            }
            catch (InvalidCastException)
            {
                //Generate the invalid cast exception and allow the invoker to
                //catch the exception and clean up as required.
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

        #region IEvent Members

        /// <summary>
        /// The null check skips removal when nothing is subscribed; removing an absent handler has
        /// no effect.
        /// </summary>
        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                if (m_MethodPointers != null)
                    m_MethodPointers -= (Delegate)delegateObject;
            }
            catch (InvalidCastException)
            {
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Arguments will contain the detail number of a line to be drawn.
        /// The existing line will change to reflect the new detail number.
        /// </summary>
        public class Arguments : IEventArgument
        {
            /// <summary>
            /// Not checked for null; a listener may receive a null ValueObject.
            /// </summary>
            private Values m_Values;
            public Arguments(Values values)
            {
                m_Values = values;
            }

            #region IEventArgument Members

            object IEventArgument.ValueObject
            {
                get
                {
                    return ValueObject;
                }
            }

            #endregion

            public Values ValueObject
            {
                get
                {
                    return m_Values;
                }
            }

            public class Values
            {
                /// <summary>
                /// A float with no range check; zero, negative or NaN values reach listeners
                /// unchanged.
                /// </summary>
                private float m_DetailNumber;

                public Values(float detailNumber)
                {
                    m_DetailNumber = detailNumber;
                }

                public float DetailNumber
                {
                    get
                    {
                        return m_DetailNumber;
                    }
                }
            }
        }
    }
}
