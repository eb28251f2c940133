using System;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject.Tasks ;

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// This event gets fired any time a step is updated.
    /// </summary>
    public class StepUpdated: IEvent
    {
        #region Nested Classes
        
        /// <summary>
        /// Argument for the StepUpdated.StepUpdatedDelegate
        /// </summary>
        public class Arguments:IEventArgument
        {
            #region Public Members

            #region Construction/Finalization

            /// <summary>
            /// Constructs and initializes the object.
            /// </summary>
            /// <param name="values">Step updated event values.</param>
            public Arguments(Values values)
            {
                // Postconditions:
                m_Values = values;
            }

            #endregion

            #region Nested Classes

            /// <summary>
            /// Values for the StepUpdated.Arguments class.
            /// </summary>
            public class Values
            {
               
          
                #region Construction/Finalization

                /// <summary>
                /// Constructs and initializes the object.
                /// </summary>
                /// <param name="task">The task that is updated</param>
                /// <param name="step">The step that is updated</param>
                /// <param name="added">Whether the step is newly added or renamed</param>
                public Values(ITask task, ITaskStep  step, bool added)
                {
                    // Task and step are stored unchecked; a null task or step reaches listeners as
                    // is.
                    m_Task  = task;
                    m_Step  = step;
                    // true means the step was newly added, false means it was renamed; there is no
                    // third state.
                    m_Added = added ;
                }

                /// <summary>
                /// The task that is updated
                /// </summary>
                public ITask Task
                {
                    get
                    {
                        return m_Task  ;
                    }
                }

                /// <summary>
                /// The step that is updated
                /// </summary>
                public ITaskStep  Step
                {
                    get
                    {
                        return m_Step  ;
                    }
                }

                /// <summary>
                /// indicates whether the provided step is newly added (added = true) or
                /// renamed (added = false)
                /// </summary>
                public bool Added
                {
                    get
                    {
                        return m_Added ;
                    }
                }
                #endregion

            
                #region Private Members

                #region Fields

                /// <summary>
                /// The task  that is updated
                /// </summary>
                private ITask  m_Task ;


                /// <summary>
                /// The step the is updated
                /// </summary>
                private ITaskStep   m_Step ;


                /// <summary>
                /// Indicates whether the step is newly added or renamed
                /// </summary>
                private bool m_Added ;

                #endregion

                #endregion
            }
            #endregion

            #region Methods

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

            /// <summary>
            /// Holds event values.
            /// </summary>
            private Values m_Values;
            #endregion
            #endregion
        }

        /// <summary>
        /// step updated delegate
        /// </summary>
        public delegate void StepUpdatedDelegate(object Sender,Arguments args);
        #endregion

        #region Methods


        /// <inheritdoc />
        public void Invoke(object Sender,IEventArgument  eventArgs)
        {
            // Only ApplicationException is swallowed; once one is thrown, the remaining handlers
            // in the invocation list are skipped.
            try
            {
                // invoke any registered method pointers
                if(m_MethodPointers != null)
                {
                    // A non-Arguments object throws InvalidCastException, which this catch does
                    // not cover.
                    m_MethodPointers(Sender,((Arguments)eventArgs));
                }
            }
            catch (ApplicationException)
            {
            }
        }
        /// <inheritdoc />
        public void AddListener(System.Delegate delegateObject)
        {
            // A delegate that is not a StepUpdatedDelegate is dropped without any error.
            try
            {
                // assign a method pointer to the given delegate object
                m_MethodPointers += ((StepUpdatedDelegate)delegateObject);
            }
            catch (System.InvalidCastException)
            {
            }
        }
        /// <inheritdoc />
        public void RemoveListener(System.Delegate delegateObject)
        {
            // A mistyped delegate on removal is ignored, leaving any earlier registration in
            // place.
            try
            {
                // remove existing method pointer
                m_MethodPointers -= ((StepUpdatedDelegate)delegateObject);
            }
            catch (System.InvalidCastException) 
            {
            }
        }
        #endregion

        #region Private Members

        #region Fields

        /// <summary>
        /// Holds all registered method pointers.
        /// </summary>
        private StepUpdatedDelegate m_MethodPointers = null;

        #endregion


        #endregion
    }
}
