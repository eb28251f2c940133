#region NAMESPACES

using System;
using System.Windows.Forms;

using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Events;

#endregion	// NAMESPACES


namespace RallaLia.PKM.Framework.Events
{
	#region CLASS : UpdatingDisplay

	/// <summary>
	/// Raised when the display needs to be updated.
	/// </summary>
	public class UpdatingDisplay : IEvent
	{
		#region IEvent Members
        
		/// <summary>
		/// Invokes the internal event delegates
		/// </summary>
		/// <param name="sender">The object raising the event</param>
		/// <param name="arguments">An event argument of type <see cref="UpdatingDisplay.Arguments" /></param>
		public void Invoke(object sender, IEventArgument arguments)
		{
			// The catch only rethrows, so this behaves the same as having no try block: every
			// exception reaches the raiser.
			try
			{
				if (m_MethodPointers != null)
				{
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
			// A delegate that does not match UpdatingDisplay.Delegate throws to the caller.
			try
			{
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
				// With no listeners attached, removal is a no-op.
				if(m_MethodPointers != null)
				{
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

		#region CLASS : Arguments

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
			/// Initializes the updating display event
			/// </summary>
			/// <param name="values">The values are the arguments.</param>
            public Arguments(Values values)
			{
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
			/// Argument values for the updating display event.
			/// </summary>
			public class Values
			{
				private Control m_Control;
				private IRect2D m_Region;

				/// <summary>
				/// Retrieves the Control this Event has launched.
				/// </summary>
				public Control Control
				{
					get
					{
						return m_Control;
					}
				}

				/// <summary>
				/// Retrieves the Control's region that need updating.
				/// </summary>
				public IRect2D Region
				{
					get
					{
						return m_Region;
					}
				}

				/// <summary>
				/// Initializes the Event's argument values.
				/// </summary>
				/// <param name="control">The control the event has raised from.</param>
				/// <param name="region">The region that need updating.</param>
				public Values(Control control, IRect2D region)
				{
					// Control and Region are stored unchecked and cannot be changed afterwards. A
					// null region is passed through to listeners.
					m_Control = control;
					m_Region = region;
				}
			}

			#endregion	// CLASS : Values

			#region ATTRIBUTES

			private Values	m_Values;

			#endregion
		}

		#endregion

		/// <summary>
		/// The delegate method footprint for an updating display listener.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="arguments">The event arguments.</param>
		public delegate void Delegate(object sender, Arguments arguments);
	}

	#endregion	// CLASS : UpdatingDisplay
}
