using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Events;
using System;
using System.Collections.Generic;


namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// This is the event raised by views to indicate that the Z-Order needs to
    /// be applied to the currently selected graphic drawings.
    /// </summary>
    public class SetZorder : IEvent
    {
        /// <summary>
        /// AddListener casts to this type; any other delegate type throws InvalidCastException.
        /// </summary>
        public delegate void Delegate(
                                object sender, 
                                Arguments arguments);
        private Delegate m_MethodPointers;


        /// <summary>
        /// A wrong argument type throws InvalidCastException only when listeners exist.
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
        /// Arguments will contain the list of drawings for which Z order is to applied.
        /// The value of the Zorder can be up to the subscriber method.
        /// </summary>
        public class Arguments : IEventArgument
        {
            /// <summary>
            /// Not null-checked; listeners may receive a null ValueObject.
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
                List<IGraphicDrawing> m_GraphicDrawings;

                public Values(IEnumerable<IGraphicDrawing> graphicDrawings)
                {
                    // A snapshot of the caller's drawings. A null argument throws
                    // ArgumentNullException from the List constructor.
                    m_GraphicDrawings = new List<IGraphicDrawing>(graphicDrawings);
                }

                /// <summary>
                /// This returns the mutable internal list, so one listener's additions or removals
                /// are seen by listeners that run later.
                /// </summary>
                public List<IGraphicDrawing> GraphicDrawings
                {
                    get
                    {
                        return m_GraphicDrawings;
                    }
                }
            }
        }
    }
}
