using System;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject.Tasks ;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// This event gets fired any time a property of a step changes.
	/// </summary>
	public class StepPropertyChanged:IEvent
	{
		#region Nested Classes
		
		/// <summary>
		/// Argument for the StepPropertyChanged.StepPropertyChangedDelegate
		/// </summary>
		public class Arguments:IEventArgument
		{
			#region Public Members

			#region Construction/Finalization

			/// <summary>
			/// Constructs and initializes the object.
			/// </summary>
            /// <param name="values">Step property changed event values.</param>
			public Arguments(Values values)
			{
				// Postconditions:
				m_Values = values;
			}

			#endregion

			#region Nested Classes

			/// <summary>
			/// Values for the StepPropertyChanged.Arguments type.
			/// </summary>
			public class Values
			{
			   
          
				#region Construction/Finalization

				/// <summary>
				/// Constructs and initializes the object.
				/// </summary>
                /// <param name="task">The task that is updated</param>
                /// <param name="step">The step that is updated</param>
				public Values(ITask task, ITaskStep  step)
				{
					// Neither task nor step is checked, so listeners must allow for null.
					m_Task  = task;
					m_Step  = step;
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
        /// step property changed delegate
        /// </summary>
        public delegate void StepPropertyChangedDelegate(object Sender,Arguments args);
		#endregion

		#region Methods


        /// <inheritdoc />
		public void Invoke(object Sender,IEventArgument  eventArgs)
		{
			// An ApplicationException from a listener is swallowed, and later handlers in the list
			// do not run; other exception types propagate to the caller.
			try
			{
				// invoke any registered method pointers
				if(m_MethodPointers != null)
				{
					// A wrong argument type throws InvalidCastException, which is not an
					// ApplicationException and so escapes this method.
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
            // A delegate of the wrong type is silently ignored, so a mistyped registration never
            // receives the event.
            try
            {
                // assign a method pointer to the given delegate object
                m_MethodPointers += ((StepPropertyChangedDelegate)delegateObject);
            }
            catch (System.InvalidCastException)
            {
            }
        }
        /// <inheritdoc />
        public void RemoveListener(System.Delegate delegateObject)
		{
			// Removing with a wrong delegate type is ignored rather than reported.
			try
			{
				// remove existing method pointer
				m_MethodPointers -= ((StepPropertyChangedDelegate)delegateObject);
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
		private StepPropertyChangedDelegate m_MethodPointers = null;

		#endregion


		#endregion
	}
}
