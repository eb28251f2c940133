using System;
using System.Windows.Forms ;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject ;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Fires to update the callout explorer for a given context.
    /// </summary>
    public class UpdateCalloutExplorer : IEvent
    {
        #region Nested Class

        /// <summary>
        /// Argument for the UpdateCalloutExplorer.Delegate
        /// </summary>
        public class Arguments : IEventArgument
        {
            #region Public Members

            /// <summary>
            /// Constructs and initializes the object.
            /// </summary>
            /// <param name="values">UpdateCalloutExplorer event value.</param>
            public Arguments(Values values)
            {
                // Preconditions:
                Precondition.Check(values != null, "Values cannot be null.");

                // Postconditions:
                m_Values = values;
            }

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

            #region Private Members

            private Values m_Values;

            #region Nested Class

            /// <summary>
            /// Values for the UpdateCalloutExplorer.Arguments
            /// </summary>
            public class Values
            {
                #region Construction/Finalization
                /// <summary>
                /// Constructs and initializes the object.
                /// </summary>
                /// <param name="context">The context whose callouts are to be shown</param>
                public Values(IKnowledgeObjectContext context)
                {   
                    // The context is not checked for null; listeners must allow for a missing
                    // context.
                    m_Context = context ;
                }
                #endregion

                #region Properties
                /// <summary>
                /// Obtains the provided context
                /// </summary>
                public IKnowledgeObjectContext Context
                {
                    get
                    {
                        return m_Context;
                    }
                }
                 #endregion

                #region Private Members

                #region Fields
                private IKnowledgeObjectContext m_Context ;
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
                // The list is tested before the cast, so a wrong argument type goes unnoticed
                // while no one is listening.
                if (null != m_MethodPointers)
                {
                    m_MethodPointers(sender, (Arguments)arguments);
                }
        }

        /// <inheritdoc />
        public void AddListener(System.Delegate delegateObject)
        {
                // A delegate of the wrong type throws InvalidCastException to the caller.
                m_MethodPointers += (Delegate)delegateObject;
        }


        /// <inheritdoc />
        public void RemoveListener(System.Delegate delegateObject)
        {
                // Removing from an empty list is skipped.
                if (m_MethodPointers != null)
                {
                    m_MethodPointers -= (Delegate)delegateObject;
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
