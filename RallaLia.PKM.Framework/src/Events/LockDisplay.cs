using System;
using System.Windows.Forms;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// This event is invoked when someone requests for the OpenGL Display
	/// to be locked, so that no one can render to it.
	/// </summary>
	public class LockDisplay : IEvent
	{
		/// <summary>
		/// This is a signal-only event. The argument is passed through unchanged and may be null.
		/// </summary>
		public delegate void Delegate(object Sender, IEventArgument unused);
		private Delegate m_MethodPointers;

		public LockDisplay()
		{
		}

		/// <summary>
		/// IEvent interface
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="unused"></param>
		public void Invoke(object sender, IEventArgument unused)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// There is no cast here, so any IEventArgument, including null, reaches the
					// handlers.
					m_MethodPointers(sender, unused);
				}
			}
			catch (InvalidCastException ex)
			{ MessageBox.Show("Casting Exception " + ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk); }
		}

		/// <summary>
		/// IEvent interface
		/// </summary>
		/// <param name="delegateObject"></param>
		public void AddListener(System.Delegate delegateObject)
		{
			try
			{ m_MethodPointers += (Delegate)delegateObject; }
			catch (System.InvalidCastException)
			{ }
		}

		/// <summary>
		/// IEvent interface
		/// </summary>
		/// <param name="delegateObject"></param>
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{ m_MethodPointers -= (Delegate)delegateObject; }
			catch (System.InvalidCastException)
			{ }
		}
	}
}
