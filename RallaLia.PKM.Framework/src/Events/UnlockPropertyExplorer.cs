using System;
using System.Windows.Forms;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Fires to unlock the property explorer.
    /// </summary>
    public class UnlockPropertyExplorer : IEvent
    {
        #region Nested Classes

        /// <summary>
        /// The method signature for event delegation.
        /// </summary>
        public delegate void Delegate(object Sender, IEventArgument unused);

        #endregion Nested Classes

        #region Construction/Finalization
        /// <summary>
        /// Constructs a UnlockPropertyExplorer object.
        /// </summary>
        public UnlockPropertyExplorer()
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
            // Only an InvalidCastException thrown inside a listener is caught, because the
            // argument is not cast here.
            try
            {
                if (m_MethodPointers != null)
                {
                    // The argument is forwarded as is and may be null.
                    m_MethodPointers(sender, unused);
                }
            }
            catch (System.InvalidCastException ex)
            {
                // The failure is reported to the user in a message box and is not rethrown.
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
                // A mistyped delegate is dropped without notice.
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
                // Removing from an empty list just yields null again.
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
