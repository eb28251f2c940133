/*
 * Shows a toolbar button that asks the animation player to pause, and keeps its own enabled and
 * checked look in step with events that arrive on an event hub. RegisterForEventNotification finds
 * the hub by key, stores the key and subscribes five handlers; UnregisterForEventNotification
 * removes them and clears the key. A click sends a ChangePlayerState request with Pausing through
 * the hub under the stored key. Only PlayerStateChanged can enable the button, and only when it
 * reports Playing; selection, deletion, context closing and configuration loading all reset it to
 * unchecked and disabled.
 */
#region Using Directives

using System;
using System.Windows.Forms;

using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.Animation.Events;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;

using ChangePlayerStateEvent = RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events.ChangePlayerState;
using RallaLia.PKM.Diagnostics;

#endregion

namespace RallaLia.PKM.Animation.UserInterface.Buttons
{
    /// <summary>
    /// Provides a modified toolstrip button to translate it into a pause-button for animation visualization.
    /// 
    /// </summary>
    public class PauseButton : ToolStripButton, IEventAware
    {
        /// <summary>
        /// Key of the hub this button is attached to. RegisterForEventNotification sets it,
        /// UnregisterForEventNotification resets it to null, and PauseAnimation reads it on every
        /// click.
        /// </summary>
        private Object m_EventHubKey = null;
        private static readonly String ButtonText = "Pause";
        private static readonly String ButtonTooltipText = "Pause";

        #region Implementation of IEventAware
        public System.Object EventHubKey
        {
            get { return m_EventHubKey; }
        }
        #endregion

        #region Button

        /// <summary>
        /// Returns the button itself, so code that asks for the toolbar item gets this same
        /// instance.
        /// </summary>
        public ToolStripButton MainButton
        {
            get { return this; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructs buttons and its Properties.
        /// 
        /// </summary>
        /// 

        public PauseButton()
        {
            // The button starts disabled and shows only its image; it stays disabled until a
            // PlayerStateChanged event reports Playing.
            Image = Animation.Properties.Resources.Pause;
            Text = ButtonText;
            ToolTipText = ButtonTooltipText;
            CheckOnClick = true;
            Enabled = false;
            DisplayStyle = ToolStripItemDisplayStyle.Image;
        }
        #endregion

        #region Implementation of IEventAware

        public void RegisterForEventNotification(System.Object eventHubKey)
        {
            // The hub is found and null-checked before the key is stored, so the key is kept only
            // for a hub that was found.
            EventHub eventHub = EventHubController.Instance[eventHubKey];
            Precondition.ArgumentNotNull(eventHub, "event hub.");
            m_EventHubKey = eventHubKey;
            // Each handler is wrapped in the delegate type of its own event;
            // UnregisterForEventNotification builds matching delegates for the same five event
            // types.
            eventHub.RegisterAsListenerForEvent(typeof(PlayerStateChanged), new PlayerStateChanged.Delegate(PlayerStateChangedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(AnimationSelected), new AnimationSelected.Delegate(AnimationSelectedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(AnimationDeleted), new AnimationDeleted.Delegate(AnimationDeletedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(ContextClosed), new ContextClosed.Delegate(ContextClosedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(ConfigurationLoaded), new ConfigurationLoaded.Delegate(ConfigurationLoadedHandler));
        }

        public void UnregisterForEventNotification(System.Object eventHubKey)
        {
            EventHub eventHub = EventHubController.Instance[eventHubKey];
            Precondition.ArgumentNotNull(eventHub, "event hub.");
            eventHub.UnRegisterAsListenerForEvent(typeof(PlayerStateChanged), new PlayerStateChanged.Delegate(PlayerStateChangedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(AnimationSelected), new AnimationSelected.Delegate(AnimationSelectedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(AnimationDeleted), new AnimationDeleted.Delegate(AnimationDeletedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(ContextClosed), new ContextClosed.Delegate(ContextClosedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(ConfigurationLoaded), new ConfigurationLoaded.Delegate(ConfigurationLoadedHandler));
            // Cleared after the handlers are removed; a click after this makes PauseAnimation look
            // up the hub with a null key.
            m_EventHubKey = null;
        }

        /// <summary>
        /// Selecting another animation resets the button until the player reports Playing again;
        /// the arguments are not read.
        /// </summary>
        private void AnimationSelectedHandler(Object caller, AnimationSelected.Arguments arguments)
        {
            Checked = false;
            Enabled = false;
        }

        private void AnimationDeletedHandler(Object caller, AnimationDeleted.Arguments arguments)
        {
            Checked = false;
            Enabled = false;
        }

        private void ContextClosedHandler(Object caller, ContextClosed.Arguments arguments)
        {
            Checked = false;
            Enabled = false;
        }

        private void ConfigurationLoadedHandler(Object caller, ConfigurationLoaded.Arguments arguments)
        {
            Checked = false;
            Enabled = false;
        }

        private void PlayerStateChangedHandler(Object caller, PlayerStateChanged.Arguments arguments)
        {
            // Playing enables the button so the user can pause. Pausing checks and disables it,
            // since the player is already paused. Stopped disables it, since there is nothing to
            // pause. Any other state leaves the button as it is.
            switch (arguments.ValueObject.NewState)
            {
                case PlayerState.Pausing:
                    Checked = true;
                    Enabled = false;
                    break;
                case PlayerState.Playing:
                    Checked = false;
                    Enabled = true;
                    break;
                case PlayerState.Stopped:
                    Checked = false;
                    Enabled = false;
                    break;
            }

        }
        #endregion

        #region Event handling


        /// <summary>
        /// Fires the change player state-event to pause the animation.
        /// </summary>
        private void PauseAnimation()
        {
            // The hub is looked up by the stored key each time rather than kept as a reference, so
            // the request goes to whatever hub the controller holds under that key now.
            EventHub eventHub = EventHubController.Instance[m_EventHubKey];
            // Only the request is raised here; the checked and enabled look changes when a
            // PlayerStateChanged event reaches PlayerStateChangedHandler.
            eventHub.Events[typeof(ChangePlayerStateEvent)].Invoke(
                                                            this,
                                                            new ChangePlayerStateEvent.Arguments(
                                                                new ChangePlayerStateEvent.Arguments.Values(PlayerState.Pausing)));
        }
        #endregion

        #region Hooks

        /// <summary>
        /// The base OnClick is not called; this override only sends the pause request.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            PauseAnimation();
        }

        #endregion

        #region Implementation of IEventAware

        /// <summary>
        /// Maps the interface's IsDisposed onto the ToolStripItem's own IsDisposed flag.
        /// </summary>
        bool IEventAware.IsDisposed
        {
            get { return this.IsDisposed; }
        }
        #endregion
    }
}
