#region NAMESPACES

using System;

using RallaLia.PKM.Events;
using RallaLia.PKM.Diagnostics;

#endregion	// NAMESPACES


namespace RallaLia.PKM.Framework.Events
{
	#region CLASS : UpdatePropertyExplorer

	/// <summary>
	/// Update the Property Explorer using the selected object.
	/// </summary>
	public class UpdatePropertyExplorer : IEvent
	{
		#region IEvent Members
        
		/// <summary>
		/// Invokes the internal event delegates
		/// </summary>
		/// <param name="sender">The object raising the event</param>
		/// <param name="arguments">An event argument of type <see cref="UpdatePropertyExplorer.Arguments" /></param>
		public void Invoke(object sender, IEventArgument arguments)
		{
			// There is no try block here, so any exception from a listener, or a bad cast of the
			// argument, goes straight to the raiser.
			if (m_MethodPointers != null)
			{
				m_MethodPointers(sender, (Arguments) arguments);
			}
		}

		/// <summary>
		/// Adds an event listener for the event.
		/// </summary>
		/// <param name="delegateObject">The delegate activity</param>
		public void AddListener(System.Delegate delegateObject)
		{
			// A delegate of another type throws InvalidCastException to the caller. Adding the
			// same handler twice makes it run twice.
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
			/// Initializes the update property explorer event
			/// </summary>
			/// <param name="values">The values are the arguments.</param>
			public Arguments(Values values)
			{
				// This rejects a null Values at construction, so listeners of this event always
				// get a non-null ValueObject.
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
			/// Argument values for the update property explorer event.
			/// </summary>
			public class Values
			{
				
				#region CONSTRUCTORS

				/// <summary>
				/// Constructs an arguments object.
				/// </summary>
				/// <param name="selectedObject">The selected object.</param>
				/// <param name="propertyTabType">The tab type to view.</param>
				public Values(Object selectedObject, Type propertyTabType)
				{
					// SelectedObject and PropertyTabType are both stored as given, and either may
					// be null.
					m_SelectedObject = selectedObject;
					m_PropertyTabType = propertyTabType;
				}

				#endregion	// CONSTRUCTORS

				#region PROPERTIES

				/// <summary>
				/// The selected object.
				/// </summary>
				public Object SelectedObject
				{
					get
					{
						return m_SelectedObject;
					}
				}

				/// <summary>
				/// Returns the new tab type for the property viewer.
				/// </summary>
				public Type PropertyTabType
				{
					get
					{
						return m_PropertyTabType;
					}
				}

				#endregion	// PROPERTIES

				#region VARIABLES

				private Object m_SelectedObject;
				private Type m_PropertyTabType;

				#endregion	// VARIABLES
			}

			#endregion	// CLASS : Values

			#region ATTRIBUTES

			private Values	m_Values;

			#endregion
		}

		#endregion

		/// <summary>
		/// The delegate method footprint for an update property explorer listener.
		/// </summary>
		/// <param name="sender">The sender of this event.</param>
		/// <param name="arguments">The event arguments.</param>
		public delegate void Delegate(object sender, Arguments arguments);
	}
	#endregion	// CLASS : UpdatePropertyExplorer
}
