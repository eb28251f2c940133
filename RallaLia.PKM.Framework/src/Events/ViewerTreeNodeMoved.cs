#region USING DIRECTIVES

using System;

using RallaLia.PKM.Events;
using RallaLia.Extensibility.KnowledgeObject;

#endregion

namespace RallaLia.PKM.Framework.Events
{

	/// <summary>
	/// This event is fired when nodes in the viewer tree are moved.
	/// </summary>
	public class ViewerTreeNodeMoved : IEvent
	{
		/// <summary>
		/// Manage the arguments of the event.
		/// </summary>
		public class Arguments : IEventArgument
		{
			#region IEventArgument Members

			object IEventArgument.ValueObject
			{
				get
				{
					return ValueObject;
				}
			}

			#endregion

			/// <summary>
			/// Initiates the argument values.
			/// </summary>
			/// <param name="values">The Event's values.</param>
			public Arguments(Values values)
			{
				m_Values = values;
			}

			/// <summary>
			/// Retrieves the value object of the event's argument.
			/// </summary>
			public Values ValueObject
			{
				get
				{
					return m_Values;
				}
			}

			#region CLASS : Values

			/// <summary>
			/// Argument values for the viewer tree node moved event.
			/// </summary>
			public class Values
			{
				#region CONSTRUCTORS

				/// <summary>
				/// Initializes the Event's argument values.
				/// </summary>
				/// <param name="nodesMoved">The nodes that have moved in the viewer tree.</param>
				public Values(IHierarchyNodeCollection nodesMoved)
				{
					// The collection reference is kept as it is rather than copied, so later
					// changes to it are visible to listeners. It may be null.
					m_NodesMoved = nodesMoved;
				}

				#endregion	// CONSTRUCTORS

				#region PROPERTIES

                /// <summary>
                /// Gets the nodes that were moved.
                /// </summary>
                public IHierarchyNodeCollection NodesMoved
                {
                    get
                    {
                        return m_NodesMoved;
                    }
                }

				#endregion	// PROPERTIES

				#region VARIABLES

                private IHierarchyNodeCollection m_NodesMoved;

				#endregion	// VARIABLES
			}

			#endregion	// CLASS : Values

			#region ATTRIBUTES

			private Values	m_Values;

			#endregion
		}

		#region IEvent Members

		/// <summary>
		/// Invokes the internal event delegates
		/// </summary>
		/// <param name="sender">The object raising the event</param>
		/// <param name="arguments">An event argument of type <see cref="ViewerTreeNodeMoved.Arguments" /></param>
		public void Invoke(object sender, IEventArgument arguments)
		{
			// There is no exception handling here. A throwing listener aborts the rest of the
			// invocation list and the exception reaches the raiser.
			if (m_MethodPointers != null)
			{
				m_MethodPointers(sender, (Arguments) arguments);
			}
		}

		/// <summary>
		/// Adds an event listener for the event.
		/// </summary>
		/// <param name="delegateObject">The delegate to add as an event handler.</param>
		public void AddListener(System.Delegate delegateObject)
		{
			// The cast throws InvalidCastException for a delegate of a different type.
			m_MethodPointers += (Delegate) delegateObject;
		}

		/// <summary>
		/// Removes an event listener from the event.
		/// If the event handler is not hooked into the event, there should be no impact.
		/// </summary>
		/// <param name="delegateObject">The delegate to remove as an event handler</param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			// Removing a handler that is not registered leaves the list unchanged.
			if(m_MethodPointers != null)
			{
				m_MethodPointers -= (Delegate) delegateObject;
			}
		}

		#endregion

		/// <summary>
		/// This stays null until the first listener is added, and returns to null when the last one
		/// is removed.
		/// </summary>
		private Delegate m_MethodPointers;

		/// <summary>
		/// The delegate method footprint for a <see cref="ViewerTreeNodeMoved" /> listener.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="arguments">The event arguments.</param>
		public delegate void Delegate(object sender, Arguments arguments);
	}
}
