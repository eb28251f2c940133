using System;
using RallaLia.Extensibility.Events;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Flows.Core.Utilities;
using RallaLia.PKM.Flows.Producer;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components.Flows
{
    /// <summary>
    /// Represents a view of the toggle button that hides or shows the current flow.
    /// </summary>
    /// <remarks>
    /// Initially, both HideEnabled and ShowEnabled are false.
    /// </remarks>
    /// <remarks>This type is non-inheritable.</remarks>
    internal sealed class CurrentFlowVisibilityToggleHelper : ICurrentFlowVisibilityView
    {
        /// <summary>
        /// Sets whether the hide toggle button is enabled.
        /// </summary>
        /// <value>True if the hide toggle button is enabled; otherwise, false.</value>
        public bool HideEnabled
        {
            set
            {
                // Setting the same value raises no event, so EnabledChanged fires only on real
                // changes.
                if (m_HideEnabled == value)
                {
                    return;
                }

                m_HideEnabled = value;
                // The event carries whether either direction is enabled, so turning off hide while
                // turning on show raises it twice with true both times.
                RaiseEnabledChanged();
            }
        }

        /// <summary>
        /// Sets whether the show toggle button is enabled.
        /// </summary>
        /// <value>True if the show toggle button is enabled; otherwise, false.</value>
        public bool ShowEnabled
        {
            set
            {
                if (m_ShowEnabled == value)
                {
                    return;
                }

                m_ShowEnabled = value;
                RaiseEnabledChanged();
            }
        }

        /// <summary>
        /// Performs a click of the toggle button, without actually pressing the button.
        /// </summary>
        public void PerformClick()
        {
            // Hide takes priority: when both flags are set, a click always raises HideClicked.
            if (m_HideEnabled)
            {
                Event.Raise(this, HideClicked);
            }
            else if (m_ShowEnabled)
            {
                Event.Raise(this, ShowClicked);
            }
            else
            {
                // Both flags false is the initial state, so clicking before either is set throws.
                throw new InvalidOperationException(
                    "Received inapplicable current flow visibility toggle button click.");
            }
        }

        /// <summary>
        /// Raised when you enable or disable the toggle button.
        /// </summary>
        public event EventHandler<EventArgs<bool>> EnabledChanged;

        /// <summary>
        /// Raised when a client clicks the toggle button when its type is hide.
        /// </summary>
        public event EventHandler HideClicked;

        /// <summary>
        /// Raised when a client clicks the toggle button when its type is show.
        /// </summary>
        public event EventHandler ShowClicked;

        /// <summary>
        /// Raises the <see cref="EnabledChanged"/> event.
        /// </summary>
        private void RaiseEnabledChanged()
        {
            Event.Raise(this, EnabledChanged, m_HideEnabled || m_ShowEnabled);
        }

        /// <summary>
        /// Whether the hide toggle button is enabled.
        /// </summary>
        private bool m_HideEnabled;

        /// <summary>
        /// Whether the show toggle button is enabled.
        /// </summary>
        private bool m_ShowEnabled;
    }
}
