#region USING DIRECTIVES
using System;
using System.Windows.Forms;

using RallaLia.PKM.Events;
#endregion USING DIRECTIVES

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// This event is raised if the drag and drop action is successful.
	/// </summary>
	public class ViewportDragDropCompleted : IEvent
	{
		#region IEvent Members
		/// <summary>
		/// Adds an event listener for the event.
		/// </summary>
		/// <param name="delegateObject">The delegate to add as an event handler.</param>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// A delegate of the wrong type throws to the caller rather than being silently
				// ignored.
				m_MethodPointers += (Delegate)delegateObject;
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		/// <summary>
		/// Invokes the internal event delegates
		/// </summary>
		/// <param name="sender">The object raising the event</param>
		/// <param name="arguments">An event argument of type <see cref="ViewportDragDropCompleted.Arguments" /></param>
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Listeners run in the order they were added. The first exception stops the
					// chain and propagates to the raiser.
					m_MethodPointers(sender, (Arguments)arguments);
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		/// <summary>
		/// Removes an event listener from the event.
		/// If the event handler is not hooked into the event, there should be no impact.
		/// </summary>
		/// <param name="delegateObject">The delegate to remove as an event handler</param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Removing an unknown or already removed handler leaves the list as it was.
					m_MethodPointers -= (Delegate)delegateObject;
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}
		#endregion
		/// <summary>
		/// The delegate method footprint for a <see cref="ViewportDragDropCompleted" /> listener.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="arguments">The event arguments.</param>
		public delegate void Delegate(object sender, Arguments arguments);

		private Delegate m_MethodPointers;
		/// <summary>
		/// Manage the arguments of the event.
		/// </summary>
		public class Arguments : IEventArgument
		{
			/// <summary>
			/// Initiates the argument values.
			/// </summary>
			/// <param name="values">The Event's values.</param>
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
			/// <summary>
			/// Argument values for the event.
			/// </summary>
			public class Values
			{
				private DragDropEffects m_FinalEffect;
				/// <summary>
				/// Returns the final effect of the drag and drop event.
				/// </summary>
				public DragDropEffects FinalEffect
				{
					get
					{
						return m_FinalEffect;
					}
				}

				#region CONSTRUCTORS
				/// <summary>
				/// Initiates the argument value for this event.
				/// </summary>
				/// <param name="finalEffect">The final effect of the drag and drop action.</param>
				public Values(DragDropEffects finalEffect)
				{
					// DragDropEffects is a flags enum, so the final effect may combine several
					// values or be None.
					m_FinalEffect = finalEffect;
				}
				#endregion	// CONSTRUCTORS
			}

			#region ATTRIBUTES

			private Values m_Values;

			#endregion
		}
	}
}
