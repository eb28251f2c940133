using System;
using System.Drawing;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Defines the definition of the BaseRegionSizeChanged event.
	/// </summary>
	/// <remarks>
	/// Base region size changed.
	/// </remarks>
	public class BaseRegionSizeChanged : IEvent
	{
		#region Event Arguments Definition
		/// <summary>
		/// Defines the arguments of the BaseRegionSizeChanged event.
		/// </summary>
		/// <remarks>
		/// See RallaLia.PKM.Framework.Events.BaseRegionSizeChanged for details.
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
			private readonly Values m_Values;
			#endregion

			#region Argument values definition
			/// <summary>
			/// Defines the values (if any) of the event's arguments.
			/// </summary>
			public class Values
			{
				#region Properties
				/// <summary>
				/// The old size of the view port
				/// </summary>
				public System.Drawing.Size OldSize
				{
					get{return m_OldSize;}
				}
				/// <summary>
				///	The new size of the view port
				/// </summary>
				public System.Drawing.Size NewSize
				{
					get{return m_NewSize;}
				}
				#endregion

				#region Constructors
				/// <summary>
				/// Initializes a new instance of the <see cref="Values"/> class.
				/// </summary>
				/// <param name="oldSize"></param>
				/// <param name="newSize"></param>
				public Values(Size oldSize, Size newSize)
				{
					// Both sizes are readonly, so every listener sees the same old and new sizes.
					m_OldSize = oldSize;
					m_NewSize = newSize;
				}
				#endregion

				#region Private fields
				private readonly System.Drawing.Size
					m_OldSize,
					m_NewSize;
				#endregion
			}
			#endregion
		}
		#endregion

		#region Methods

		#region IEvent Members

		/// <summary>
		/// Dispatches the BaseRegionSizeChanged event.
		/// </summary>
		/// <param name="sender">The object that dispatches the event.</param>
		/// <param name="arguments">The arguments of the event.</param>
		public void Invoke(object sender, IEventArgument arguments)
		{			
			try
			{                
                // Arguments must be BaseRegionSizeChanged.Arguments or the cast throws.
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
				// Multicast subscription; each added listener is called on every size change.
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
