using System;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject ;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// This event gets fired on dragging the oindication to zoom to the guide to resize the guide rotation
    /// </summary>
    public class UpdateGuideRotation : IEvent
    {
        #region Nested Class

        /// <summary>
        /// Argument for the UpdateGuideRotation.Delegate
        /// </summary>
        public class Arguments : IEventArgument
        {
            #region Public Members

            #region Construction/Finalization
            /// <summary>
            /// Constructs and initializes the object.
            /// </summary>
            /// <param name="values">UpdateGuideRotation event value.</param>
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
            /// Values for the UpdateGuideRotation.Arguments
            /// </summary>
            public class Values
            {
                #region Construction/Finalization
                /// <summary>
                /// Constructs and initializes the object.
                /// </summary>
                /// <param name="guide">The guide whose rotation has been changed</param>
                /// <param name="rotation">rotation of the guide</param>
                public Values(IGuide guide, double rotation)
                {
                    // The guide is not checked for null.
                    m_Guide = guide;
                    // The rotation is stored as given; no range or units are enforced here.
                    m_Rotation = rotation;
                }
                #endregion

                #region Properties
                /// <summary>
                /// Obtains the guide whose rotation has been changed
                /// </summary>
                public IGuide Guide
                {
                    get
                    {
                        return m_Guide;
                    }
                }

                /// <summary>
                /// Obtains the rotation for the guide
                /// </summary>
                public double Rotation
                 {
                    get
                    {
                        return m_Rotation;
                    }
                }   
                 #endregion

                #region Private Members

                #region Fields
                /// <summary>
                /// The guide whose rotation has to be updateed
                /// </summary>
                private IGuide m_Guide;

                /// <summary>
                /// The rotation for the guide
                /// </summary>
                private double m_Rotation;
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
