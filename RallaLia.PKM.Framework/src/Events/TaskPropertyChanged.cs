using System;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject.Tasks ;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// This event gets fired any time a property of a task changes.
	/// </summary>
	public class TaskPropertyChanged:IEvent
	{
		#region Nested Classes
		
		/// <summary>
		/// Argument for the TaskPropertyChanged.TaskPropertyChangedDelegate
		/// </summary>
		public class Arguments:IEventArgument
		{
			#region Public Members

			#region Construction/Finalization

			/// <summary>
			/// Constructs and initializes the object.
			/// </summary>
            /// <param name="values">Task property changed event values.</param>
			public Arguments(Values values)
			{
				// Postconditions:
				m_Values = values;
			}

			#endregion

			#region Nested Classes

			/// <summary>
			/// Values for the TaskPropertyChanged.Arguments type.
			/// </summary>
			public class Values
			{
				#region Construction/Finalization

				/// <summary>
				/// Constructs and initializes the object.
				/// </summary>
                /// <param name="task">The task whose property has been changed</param>
				public Values(ITask task)
				{
					// The task is not checked for null; listeners receive whatever was passed.
					m_Task = task;
				}

				#endregion
  
				#region Private Members

				#region Fields

                /// <summary>
                /// The task whose property has been changed
                /// </summary>
                private ITask  m_Task ;
				#endregion

				#endregion

                #region Properties

                /// <summary>
                /// Obtains the task whose property has been changed
                /// </summary>
                public ITask Task
                {
                    get
                    {
                        return m_Task;
                    }
                }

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
        /// task property changed delegate
        /// </summary>
        public delegate void  TaskPropertyChangedDelegate(object Sender,Arguments args);
		#endregion
		#region Methods

		/// <inheritdoc />
        public void Invoke(object Sender,IEventArgument  eventArgs)
		{
			// A listener's ApplicationException ends the dispatch quietly, skipping handlers
			// registered after it.
			try
			{
				// invoke any registered method pointers
				if(m_MethodPointers != null)
				{
					// Passing arguments of another event type throws InvalidCastException out of
					// this method.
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
            // A delegate of the wrong type is ignored without notice.
            try
            {
                // assign a method pointer to the given delegate object
                m_MethodPointers += ((TaskPropertyChangedDelegate)delegateObject);
            }
            catch (System.InvalidCastException)
            {
            }
        }

        /// <inheritdoc />
        public void RemoveListener(System.Delegate delegateObject)
		{
			// A mistyped delegate on removal is ignored.
			try
			{
				// remove existing method pointer
				m_MethodPointers -= ((TaskPropertyChangedDelegate)delegateObject);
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
		private TaskPropertyChangedDelegate m_MethodPointers = null;

		#endregion


		#endregion
	}
}
