using System;
using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject.Tasks ;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// This event gets fired any time a task is updated.
	/// </summary>
	public class TaskUpdated:IEvent
	{
		#region Nested Classes
		
		/// <summary>
		/// Argument for the TaskUpdated.TaskUpdatedDelegate
		/// </summary>
		public class Arguments:IEventArgument
		{
			#region Public Members

			#region Construction/Finalization

			/// <summary>
			/// Constructs and initializes the object.
			/// </summary>
            /// <param name="values">Task updated event values.</param>
			public Arguments(Values values)
			{
				// Postconditions:
				m_Values = values;
			}

			#endregion

			#region Nested Classes

			/// <summary>
			/// Values for the TaskUpdated.Arguments type.
			/// </summary>
			public class Values
			{
               
          
				#region Construction/Finalization

				/// <summary>
				/// Constructs and initializes the object.
				/// </summary>
                /// <param name="task">The task that is updated</param>
                /// <param name="added">Whether the task is newly added or renamed</param>
				public Values(ITask task, bool added)
				{
					m_Task = task;
                    // true means a newly added task, false a renamed one.
                    m_Added = added ;
				}

                /// <summary>
                /// The task that is updated
                /// </summary>
                public ITask Task
                {
                    get
                    {
                        return m_Task;
                    }
                }

                /// <summary>
                /// indicates whether the provided task is newly added (added = true) or
                /// renamed (added = false)
                /// </summary>
                public bool Added
                {
                    get
                    {
                        return m_Added;
                    }
                }

				#endregion

			
				#region Private Members

				#region Fields

                /// <summary>
                /// The task  that is updated
                /// </summary>
                private ITask  m_Task ;
				#endregion

                /// <summary>
                /// Indicates whether the task is newly added or renamed
                /// </summary>
                private bool m_Added;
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
        /// task updated delegate
        /// </summary>
        public delegate void TaskUpdatedDelegate(object Sender,Arguments args);
		#endregion

		#region Methods

        /// <inheritdoc />
        public void  Invoke(object Sender,IEventArgument  eventArgs)
		{
			// Only ApplicationException is swallowed, and it stops the remaining handlers from
			// running.
			try
			{
				// invoke any registered method pointers
				if(m_MethodPointers != null)
				{
					// A wrong argument type escapes as InvalidCastException.
					m_MethodPointers(Sender,((Arguments)eventArgs));
				}
			}
			catch (ApplicationException)
			{
			}
		}
        /// <inheritdoc />
		public void  AddListener(System.Delegate delegateObject)
		{
			// A non-TaskUpdatedDelegate is dropped silently.
			try
			{
				// assign a method pointer to the given delegate object
				m_MethodPointers += ((TaskUpdatedDelegate)delegateObject);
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
				m_MethodPointers -= ((TaskUpdatedDelegate)delegateObject);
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
		private TaskUpdatedDelegate m_MethodPointers = null;

		#endregion


		#endregion
	}
}
