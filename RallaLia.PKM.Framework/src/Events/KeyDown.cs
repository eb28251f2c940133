using System;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// This event is raised whenever any part of PKM (i.e. plug-in) 
	/// receives an keydown event.  Handlers are expected to do nothing
	/// unless the key is meaningful to them and the MainFormFocused
	/// flag is set, meaning the main PKM is not in a processing
	/// mode (i.e. dialog).
	/// </summary>
	public class KeyDown : IEvent
	{
		/// <summary>
		/// Handlers receive the concrete Arguments type, so subscribers must supply a delegate of
		/// exactly this type. A different delegate type with the same signature fails the cast in
		/// AddListener.
		/// </summary>
		public delegate void Delegate(object sender, Arguments arguments);
		/// <summary>
		/// This is a multicast chain and stays null until the first listener is added. Handlers run
		/// in the order they were added, and one that throws stops the rest.
		/// </summary>
		private Delegate m_MethodPointers;

		public class Arguments : IEventArgument
		{
			public class Values
			{
				private Keys m_KeysPressed;
				/// <summary>
				/// This is fixed when the object is built. Handlers are expected to ignore the key
				/// when it is false.
				/// </summary>
				private bool m_MainFormFocused;

				public Keys KeysPressed
				{
					get { return m_KeysPressed; }
				}

				public bool MainFormFocused
				{
					get { return m_MainFormFocused; }
				}

				/// <summary>
				/// Constructor.
				/// </summary>
				/// <param name="keysPressed">The keys pressed.</param>
				/// <param name="mainFormFocused">if set to <c>true</c> the main RallaLia PKM form is focused.</param>
				public Values(Keys keysPressed, bool mainFormFocused)
				{
					m_KeysPressed = keysPressed;
					m_MainFormFocused = mainFormFocused;
				}
			}

			private Values m_Values;
			/// <summary>
			/// This starts false. Every handler in the chain sees the same Arguments object, so a
			/// later handler can read what an earlier one set.
			/// </summary>
			private bool m_Handled;

			public Arguments(Values values)
			{ m_Values = values; }

			object IEventArgument.ValueObject
			{ get { return this.ValueObject; }}

			public Values ValueObject
			{ get { return m_Values; }}

			/// <summary>
			/// Gets or sets the handled flag to indicate that a handler has indeed
			/// handled the event.
			/// </summary>
			public bool Handled
			{
				get { return m_Handled; }
				set { m_Handled = value; }
			}
		}

		/// <summary>
		/// IEvent interface member used to invoke the event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="arguments">The arguments.</param>
		public void Invoke(object sender, IEventArgument arguments)
		{
			try
			{
				// With no listeners, raising the event does nothing.
				if (m_MethodPointers != null)
				{
					// If the argument is not this event's Arguments, the cast throws and it is
					// rethrown to the caller before any handler runs.
					m_MethodPointers(sender, (Arguments)arguments);
				}
			}
			catch (InvalidCastException ex)
			{ throw; }
		}

		/// <summary>
		/// IEvent interface member used to add a handler.
		/// </summary>
		/// <param name="delegateObject">The delegate object.</param>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{ m_MethodPointers += (Delegate)delegateObject; }
			catch (System.InvalidCastException ex)
			{ throw; }
		}

		/// <summary>
		/// IEvent interface member used to remove a handler.
		/// </summary>
		/// <param name="delegateObject">The delegate object.</param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{ 
				// Removing from a null chain is skipped. Removing a delegate that was never added
				// leaves the chain unchanged.
				if (m_MethodPointers != null)
				{
					m_MethodPointers -= (Delegate)delegateObject; 
				}
			}
			catch (System.InvalidCastException ex)
			{ throw; }
		}
	}
}
