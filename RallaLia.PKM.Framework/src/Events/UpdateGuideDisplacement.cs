using System;
using System.Windows.Forms ;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject ;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// This event gets fired on dragging the outer most contour of the guide
    /// </summary>
    public class UpdateGuideDisplacement : IEvent
    {
        #region Nested Class

        /// <summary>
        /// Argument for the UpdateGuideDisplacement.Delegate
        /// </summary>
        public class Arguments : IEventArgument
        {
            #region Public Members

            #region Construction/Finalization
            /// <summary>
            /// Constructs and initializes the object.
            /// </summary>
            /// <param name="values">UpdateGuideDisplacement event value.</param>
            public Arguments(Values values)
            {
                // Postconditions:
                m_Values = values;
            }
            #endregion

            #region Properties
            /// <summary>
            /// Obtains the event value as object.
            /// </summary>
            object IEventArgument.ValueObject
            {
                get
                {
                    return this.ValueObject;
                }
            }

            /// <summary>
            /// Obtains the event values.
            /// </summary>
            public Values ValueObject
            {
                get
                {
                    return m_Values;
                }
            }
            #endregion

            #endregion

            #region Private Members

            #region Fields
            private Values m_Values;
            #endregion

            #region Nested Class

            /// <summary>
            /// Values for the UpdateGuideDisplacement.Arguments
            /// </summary>
            public class Values
            {
                #region Construction/Finalization
                /// <summary>
                /// Constructs and initializes the object.
                /// </summary>
                /// <param name="guide">The guide whose displacement has been changed</param>
                /// <param name="displacement">The displacement for the guide</param>
                public Values(IGuide guide, double displacement)
                {
                    // The guide is not checked for null.
                    m_Guide = guide;
                    // The displacement is stored as given; this class applies no range or units.
                    m_Displacement = displacement;
                }
                #endregion

                #region Properties
                /// <summary>
                /// Obtains the guide whose displacement has been changed
                /// </summary>
                public IGuide Guide
                {
                    get
                    {
                        return m_Guide;
                    }
                }

                /// <summary>
                /// Obtains the displacement for the guide
                /// </summary>
                public double Displacement
                 {
                    get
                    {
                        return m_Displacement;
                    }
                }   
                 #endregion

                #region Private Members

                #region Fields
                /// <summary>
                /// The guide whose displacement has to be updateed
                /// </summary>
                private IGuide m_Guide;

                /// <summary>
                /// The displacement for the guide
                /// </summary>
                private double m_Displacement;
                #endregion
                #endregion
            }
            #endregion
            #endregion
        }

        /// <summary>
        /// The method signature for event delegation.
        /// </summary>
        public  delegate void Delegate(object sender, Arguments arguments) ;

        #endregion

        #region Public Members

        #region Methods
        /// <inheritdoc />
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                if (m_MethodPointers != null)
                {
                    // A wrong argument type throws InvalidCastException, which the catch rethrows.
                    m_MethodPointers(sender, ((Arguments)arguments));
                }
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }

        /// <inheritdoc />
        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
                // A delegate of another type makes this throw.
                m_MethodPointers += ((Delegate)delegateObject);
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }


        /// <inheritdoc />
        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                // Removing from an empty list is skipped.
                if (m_MethodPointers != null)
                {
                    m_MethodPointers -= ((Delegate)delegateObject);
                }
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }

        #endregion

        #region Properties
        #endregion
        #endregion

        #region Private Members

        #region Fields
        private Delegate m_MethodPointers;
        #endregion

        #region Methods
        #endregion
        #endregion
    }
}
