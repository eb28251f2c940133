using System;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
	/// <summary>
	/// Summary description for SceneUpdated.
	/// </summary>
	public class SceneUpdated : IEvent
	{
		///<summary>
		///Method pointer delegate to current event.
		///</summary>
		///
		///<param name="sender">Object that raised the event</param>
		///<param name="unused">Arguments for event.</param>
		///
		///<seealso cref="IEventArgument"/>
		public delegate void Delegate(object sender, IEventArgument unused);

		/// <summary>
		/// Null until the first listener is added.
		/// </summary>
		private Delegate m_MethodPointers;
        #region public methods
		public void Invoke(object sender, IEventArgument unused)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// The argument is passed through without a cast, so any IEventArgument,
					// including null, reaches the subscribers.
					m_MethodPointers(sender, unused);
				}
			}
			catch (System.InvalidCastException)
			{
				// Only subscribers can raise this, because Invoke itself does no cast.
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}
		}

		public void AddListener(System.Delegate delegateObject)
		{
			try
			{
				// The cast fails for any other delegate type. A null delegate leaves the chain
				// unchanged.
				m_MethodPointers += (SceneUpdated.Delegate) delegateObject;
			}
			catch (System.InvalidCastException)
			{
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}
		}
        
		public void RemoveListener(System.Delegate delegateObject)
		{
			try
			{
				if (m_MethodPointers != null)
				{
					// Removing a delegate that was never added does nothing.
					m_MethodPointers -= (SceneUpdated.Delegate) delegateObject;
				}
			}
			catch (System.InvalidCastException)
			{
				throw;//throwing the exception to show the corresponding technical error reporting window.
			}                   
		}
        #endregion
    }
}
