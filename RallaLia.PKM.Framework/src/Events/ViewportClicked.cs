#region USING DIRECTIVES

using System;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.PKM.Events;

#endregion

namespace RallaLia.PKM.Framework.Events
{

	/// <summary>
	/// This handles a viewport click action.
	/// </summary>
	public class ViewportClicked : IEvent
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

			/// <summary>
			/// Argument values for the event.
			/// </summary>
			public class Values
			{
				#region CONSTRUCTORS

				private IKnowledgeObjectContext m_Context;
				private int m_ScreenX;
				private int m_ScreenY;
				private MouseButtons m_Buttons;

				/// <summary>
				/// Retrieves the context the this argument was thrown from.
				/// </summary>
				public IKnowledgeObjectContext Context
				{
					get { return m_Context; }
				}

				/// <summary>
				/// Retrieves the x position of the mouse on the screen.
				/// </summary>
				public int ScreenX
				{
					get { return m_ScreenX; }
				}

				/// <summary>
				/// Retrieves the y position of the mouse on the screen.
				/// </summary>
				public int ScreenY
				{
					get { return m_ScreenY; }
				}

				/// <summary>
				/// Retrieves which mouse buttons were pressed.
				/// </summary>
				public MouseButtons Buttons
				{
					get { return m_Buttons; }
				}

				/// <summary>
				/// Initiated the argument value for this event.
				/// </summary>
				/// <param name="context">The IN_P context.</param>
				/// <param name="x">The x in screen coordinates.</param>
				/// <param name="y">The y in screen coordinates.</param>
				/// <param name="buttons">The mouse button that was pressed.</param>
				public Values(IKnowledgeObjectContext context, int x, int y, MouseButtons buttons)
				{
					// The coordinates are stored as given, in screen space, not client space;
					// listeners convert them if needed. The context may be null.
					m_Context = context;
					m_ScreenX = x;
					m_ScreenY = y;
					// MouseButtons is a flags value, so it can hold several buttons at once or
					// None.
					m_Buttons = buttons;
				}
				#endregion	// CONSTRUCTORS
			}

			#region ATTRIBUTES

			private Values	m_Values;

			#endregion
		}

		#region IEvent Members

		/// <summary>
		/// Invokes the internal event delegates
		/// </summary>
		/// <param name="sender">The object raising the event</param>
		/// <param name="arguments">An event argument of type <see cref="ViewportClicked.Arguments" /></param>
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// A non-matching argument type throws InvalidCastException, which is rethrown
					// to the raiser.
					m_MethodPointers(sender, (Arguments) arguments);
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		/// <summary>
		/// Adds an event listener for the event.
		/// </summary>
		/// <param name="delegateObject">The delegate to add as an event handler.</param>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// A wrongly typed delegate fails here and throws to the caller.
				m_MethodPointers += (Delegate) delegateObject;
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
				if(m_MethodPointers != null)
				{
					// Removal is skipped when no listeners exist, and is a no-op for handlers that
					// were never added.
					m_MethodPointers -= (Delegate) delegateObject;
				}
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		#endregion

		private Delegate m_MethodPointers;

		/// <summary>
		/// The delegate method footprint for an <see cref="ViewportClicked" /> listener.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="arguments">The event arguments.</param>
		public delegate void Delegate(object sender, Arguments arguments);
	}
}
