#region USING DIRECTIVES

using System;

using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Events;
using IViewport = RallaLia.Extensibility.KnowledgeObject.IViewport;

#endregion


namespace RallaLia.PKM.Framework.Events
{
	#region CLASS : ViewportResized

	/// <summary>
	/// This is raised when the Viewport is resized.
	/// </summary>
	public class ViewportResized : IEvent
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

			#region CONSTRUCTORS

			/// <summary>
			/// Initializes the viewport resized event
			/// </summary>
			/// <param name="values">The values are the arguments.</param>
            public Arguments(Values values)
			{
				// Values is not checked for null here, unlike UpdateStatusBar.
				m_Values = values;
			}

			#endregion

			#region ACCESSORS/MUTATORS

			/// <summary>
			/// Returns the value object for this argument.
			/// </summary>
			public Values ValueObject
			{
				get
				{
					return m_Values;
				}
			}

			#endregion

			#region CLASS : Values

			/// <summary>
			/// Argument values for the viewport resized event.
			/// </summary>
			public class Values
			{
				private IViewport m_Viewport;
				private IRect2D m_NewSize;

				/// <summary>
				/// Holds the viewport of the  event.
				/// </summary>
				public IViewport Viewport
				{
					get
					{
						return m_Viewport;
					}
				}

				/// <summary>
				/// Holds the new size of the viewport.
				/// </summary>
				public IRect2D NewSize
				{
					get
					{
						return m_NewSize;
					}
				}

				/// <summary>
				/// Initializes the arguments.
				/// </summary>
				/// <param name="viewport">The viewport.</param>
				/// <param name="newSize">The new size of the viewport.</param>
				public Values(IViewport viewport, IRect2D newSize)
				{
					// The viewport and the new size are stored unchecked. The rectangle is held by
					// reference and not copied.
					m_Viewport = viewport;
					m_NewSize = newSize;
				}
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
		/// <param name="arguments">An event argument of type <see cref="ViewportResized.Arguments" /></param>
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Every exception from a listener propagates; the catch only rethrows
					// InvalidCastException.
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
		/// <param name="delegateObject">The delegate activity</param>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// A delegate that does not match ViewportResized.Delegate throws to the caller.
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
		/// <param name="delegateObject">The delegate activity to remove.</param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if(m_MethodPointers != null)
				{
					// With no listeners attached, this is a no-op.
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
		/// The delegate method footprint for a <see cref="ViewportResized" /> listener.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="arguments">The event arguments.</param>
		public delegate void Delegate(object sender, Arguments arguments);
	}

	#endregion	// CLASS : ViewportResized
}
