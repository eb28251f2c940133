using RallaLia.PKM.Events;
using System;
using System.Drawing;


namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// This event is raised whenever a GraphicDrawing is repositioned on the Drawing.
    /// </summary>
    public class GraphicDrawingDragged: IEvent
    {
        /// <summary>
        /// Only this exact delegate type can subscribe; any other throws InvalidCastException.
        /// </summary>
        public delegate void Delegate(object sender, Arguments arguments);
        private Delegate m_MethodPointers;


        /// <summary>
        /// A wrong argument type throws InvalidCastException only when at least one listener is
        /// subscribed.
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
        /// Removing a handler that was never added has no effect.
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
        /// An Event Argument encapsulates the values that need to be communicated from the
        /// event publisher to the event listeners. In most cases when the only data required
        /// is the subject of the event, consider using a strongly typed Notification model
        /// for Event Arguments.
        /// </summary>
        public class Arguments : IEventArgument
        {
            private Values m_Values;
            public Arguments(Values values)
            {
                // Not null-checked; a null Values reaches listeners.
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

            /// <summary>
            /// Encapsulates the values communicated to subscribers of this event
            /// </summary>
            public class Values
            {
                /// <summary>
                /// Point is a value type, so each read returns a copy and listeners cannot change
                /// the offset. Example: a move of 5 right and 3 up arrives as (5, -3) in screen
                /// coordinates, where y grows downward.
                /// </summary>
                private Point m_Offset;
                public Point Offset
                {
                    get
                    {
                        return m_Offset;
                    }
                }

                public Values(Point offset)
                {
                    m_Offset = offset;
                }
            }
        }
    }

}
