using System;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Framework.Events
{
    /// <summary>
    /// Fires to update the graphic indicator viewport.
    /// </summary>
    public class UpdateGraphicIndicatorViewport : IEvent
    {
        #region Nested Classes

        /// <summary>
        /// The method signature for event delegation.
        /// </summary>
        public delegate void Delegate(object sender, IEventArgument unused);

        #endregion Nested Classes

        #region Construction/Finalization
        /// <summary>
        /// Constructs a UpdateGraphicIndicatorViewport object.
        /// </summary>
        public UpdateGraphicIndicatorViewport()
        {
        }
        #endregion Construction/Finalization

        #region Public Methods

        /// <summary>
        /// Invoke the registered event handlers.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="arguments">Event arguments.</param>
        public void Invoke(object sender, IEventArgument arguments)
        {
            try
            {
                if (m_MethodPointers != null)
                {
                    // The argument is forwarded without a cast and may be null.
                    m_MethodPointers(sender, arguments);
                }
            }
            catch (System.InvalidCastException)
            {
                // The catch only rethrows an InvalidCastException from a listener.
                throw;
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
                // A mistyped delegate throws, and the exception is passed on.
                m_MethodPointers += ((Delegate)delegateObject);
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
        }

        /// <summary>
        /// Unregisters an event handler.
        /// </summary>
        /// <param name="delegateObject">The event handler to unregister.</param>
        public void RemoveListener(System.Delegate delegateObject)
        {
            try
            {
                // Removing from an empty list is skipped.
                if (m_MethodPointers != null)
                {
                    m_MethodPointers -= ((Delegate)delegateObject);
                }
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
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
