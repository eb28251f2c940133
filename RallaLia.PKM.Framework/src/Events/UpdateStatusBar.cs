#region NAMESPACES

using System;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;

#endregion	// NAMESPACES


namespace RallaLia.PKM.Framework.Events
{
	#region CLASS : UpdateStatusBar

	/// <summary>
	/// Update the status bar information.
	/// </summary>
	public class UpdateStatusBar : IEvent
	{
		#region IEvent Members

		/// <summary>
		/// Invokes the internal event delegates
		/// </summary>
		/// <param name="sender">The object raising the event</param>
		/// <param name="arguments">An event argument of type <see cref="UpdateStatusBar.Arguments" /></param>
		public void Invoke(object sender, IEventArgument arguments)
		{
			if (m_MethodPointers != null)
			{
				// An exception from a listener propagates to the raiser, and the remaining
				// listeners do not run.
				m_MethodPointers(sender, (Arguments) arguments);
			}
		}

		/// <summary>
		/// Adds an event listener for the event.
		/// </summary>
		/// <param name="delegateObject">The delegate activity</param>
		public void AddListener(System.Delegate delegateObject)
		{
			// Registering the same delegate twice adds it twice; one RemoveListener call takes out
			// only one of the copies.
			m_MethodPointers += (Delegate) delegateObject;	
		}

		/// <summary>
		/// Removes an event listener from the event.
		/// If the event handler is not hooked into the event, there should be no impact.
		/// </summary>
		/// <param name="delegateObject">The delegate activity to remove.</param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			if(m_MethodPointers != null)
			{
				m_MethodPointers -= (Delegate) delegateObject;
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
			/// Initializes the update status bar event
			/// </summary>
			/// <param name="values">The values are the arguments.</param>
			public Arguments(Values values)
			{
				// Values is required here, although the text inside it may still be null.
				Precondition.Check(values != null, "Values cannot be null.");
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
			/// Argument values for the update status bar event.
			/// </summary>
			public class Values
			{
				/// <summary>
				/// The default value is always overwritten by the constructor, so passing null
				/// results in a null ComposerStateText.
				/// </summary>
				private string m_ComposerStateText = String.Empty;

				#region CONSTRUCTORS

				/// <summary>
				/// Constructs an arguments object.
				/// </summary>
				/// <param name="composerStateText">Composer state description.</param>
				public Values(string composerStateText)
				{
					// The string is stored without checks. Listeners receive exactly what the
					// caller passed, which may be null or empty.
					m_ComposerStateText = composerStateText;
				}

				#endregion	// CONSTRUCTORS

				#region PROPERTIES

				/// <summary>
				/// Composer's state description.
				/// </summary>
				public string ComposerStateText
				{
					get
					{
						return m_ComposerStateText;
					}
				}

				#endregion	// PROPERTIES
			}
			#endregion	// CLASS : Values

			#region ATTRIBUTES

			private Values m_Values;

			#endregion
		}

		#endregion

		/// <summary>
		/// The delegate method footprint for an update status bar event listener.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="arguments">The event arguments.</param>
		public delegate void Delegate(object sender, Arguments arguments);
	}
	#endregion	// CLASS : UpdateStatusBar
}
