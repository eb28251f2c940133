using System;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Defines the definition of the ApplicationShuttingDown event.
	/// </summary>
	/// <remarks>
	/// Fired just before the application closes. Components subscribe to this event for the
	/// purpose of performing a clean application shutdown (e.g. releases locks on files,
	/// close open streams etc...).
	/// </remarks>
	public class ApplicationShuttingDown : IEvent
	{
		#region Event Arguments Definition
		/// <summary>
		/// Defines the arguments of the ApplicationShuttingDown event.
		/// </summary>
		/// <remarks>
		/// See RallaLia.PKM.Framework.Events.ApplicationShuttingDown for details.
		/// </remarks>
		public class Arguments : RallaLia.PKM.Events.IEventArgument
		{
			#region Constructors
			public Arguments(Values values)
			{
				m_Values = values;
			}
			#endregion

			#region IEventArgument Members

			#region ValueObject
            /// <summary>
            /// Explicit definition of the ValueObject declared by the IEventArgument interface.
            /// </summary>
            object IEventArgument.ValueObject
            {
                get { return ValueObject; }
            }

            /// <summary>
            /// Gets the argument's values object.
            /// </summary>
			public Values ValueObject {get {return m_Values;}}
			#endregion

			#endregion

			#region Properties
            #endregion

            #region Private Fields
			private	Values m_Values;
			#endregion

			#region Argument values definition
			/// <summary>
			/// Defines the values (if any) of the event's arguments.
			/// </summary>
			public class Values
			{
                #region Constructors
				public Values() 
				{                    
				}
                #endregion
			}
			#endregion
		}
		#endregion

		#region Methods

		#region IEvent Members

		/// <summary>
		/// Dispatches the ApplicationShuttingDown event.
		/// </summary>
		/// <param name="sender">The object that dispatches the event.</param>
		/// <param name="arguments">The arguments of the event.</param>
		public void Invoke(object sender, IEventArgument arguments)
		{			
			try
			{                
                // Subscribers run in the order they were added; with no subscribers nothing
                // happens, and arguments that are not ApplicationShuttingDown.Arguments raise
                // InvalidCastException.
                if (m_MethodPointers != null) m_MethodPointers(sender, (Arguments)arguments);
            }
            catch (InvalidCastException)
            {
                throw;
            }
		}
		#endregion

		#endregion

		#region Delegate methods
		public delegate void Delegate(object sender, Arguments arguments);
		private Delegate m_MethodPointers;		
		#endregion

		#region IEvent Members

		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// Multicast: several listeners may subscribe, and the same delegate added twice is
				// invoked twice.
				m_MethodPointers += (Delegate) delegateObject;
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}

		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				// Removing a delegate that was never added leaves the list unchanged.
				if (m_MethodPointers != null) m_MethodPointers -= (Delegate) delegateObject;
			}
			catch (InvalidCastException)
			{
				throw;
			}
		}
		#endregion
	}
}
