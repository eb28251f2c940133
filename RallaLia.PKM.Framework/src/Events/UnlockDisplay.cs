using System;
using System.Windows.Forms;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Fires to unlock the display.
    /// </summary>
    public class UnlockDisplay : IEvent
    {
        #region Nested Classes

        /// <summary>
        /// The method signature for event delegation.
        /// </summary>
        public delegate void Delegate(object Sender, IEventArgument unused);

        #endregion Nested Classes

        #region Construction/Finalization
        /// <summary>
        /// Constructs a UnlockDisplay object.
        /// </summary>
        public UnlockDisplay()
        {
        }
        #endregion Construction/Finalization

        #region Public Methods

        /// <summary>
        /// Invoke the registered event handlers.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="unused">Unused.</param>
        public void Invoke(object sender, IEventArgument unused)
        {
            // Only an InvalidCastException thrown by a listener is caught; the argument is passed
            // without a cast, so nothing here can raise one.
            try
            {
                if (m_MethodPointers != null)
                {
                    // The argument goes through unchanged and may be null; listeners must not rely
                    // on it.
                    m_MethodPointers(sender, unused);
                }
            }
            catch (System.InvalidCastException ex)
            {
                // The error is shown to the user in a message box instead of being passed back to
                // the caller.
                MessageBox.Show("Casting Exception " + ex.Message, 
                                Application.ProductName, 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Registers an event handler.
        /// </summary>
        /// <param name="delegateObject">The event handler to register.</param>
        public void AddListener(System.Delegate delegateObject)
        {
            try
            {
                // A delegate of another type is ignored silently.
                m_MethodPointers += ((Delegate)delegateObject);
            }
            catch (System.InvalidCastException)
            { }
        }

        /// <summary>
        /// Unregisters an event handler.
        /// </summary>
        /// <param name="delegateObject">The event handler to unregister.</param>
        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                // Removal runs even on an empty list; removing from null gives null, so this is
                // harmless.
                m_MethodPointers -= ((Delegate)delegateObject);
            }
            catch (System.InvalidCastException)
            { }
        }
        #endregion Public Methods

        #region Class member variables

        /// <summary>
        /// Registration point for event handlers.
        /// </summary>
        private Delegate m_MethodPointers;
        #endregion
    }
}
