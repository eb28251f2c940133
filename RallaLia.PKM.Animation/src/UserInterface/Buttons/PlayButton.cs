/*
 * Shows a toolbar button that asks the animation player to start playing, and sets its enabled and
 * checked look from events on an event hub. RegisterForEventNotification finds the hub by key,
 * stores the key and subscribes six handlers; UnregisterForEventNotification removes the same six
 * and clears the key. A click sends a ChangePlayerState request with Playing through the hub found
 * under the stored key. The button can be used while the player is paused or stopped, after an
 * animation is created, or after a selection that carries key frames. Deletion, context closing
 * and configuration loading disable it.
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
    /// Provides a modified toolstrip button to translate it into a play-button for animation visualization.
    /// 
    /// </summary>
    public class PlayButton : ToolStripButton, IEventAware
    {
        /// <summary>
        /// Key of the hub used for both subscription and the play request; it is null before
        /// registration and after unregistration.
        /// </summary>
        private Object m_EventHubKey = null;
        private static readonly String ButtonText = "Play";
        /// <summary>
        /// The tooltip names the same combination that Shortcut reports.
        /// </summary>
        private static readonly String ButtonTooltipText = "Play (Ctrl+P)";

        #region Implementation of IEventAware

        public System.Object EventHubKey
        {
            get { return m_EventHubKey; }
        }

        #endregion

        #region Key
        /// <summary>
        /// Reports Ctrl+P as this button's key combination; nothing in this class binds the key
        /// itself.
        /// </summary>
        public Keys Shortcut
        {
            get { return (Keys.P | Keys.Control); }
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

        public PlayButton()
        {
            // The button starts disabled and shows only its image; it waits for a creation,
            // selection or player-state event before it can be clicked.
            Image = Animation.Properties.Resources.Play;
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
            EventHub eventHub = EventHubController.Instance[eventHubKey];
            // The hub must exist before the key is stored and handlers are added.
            Precondition.Check(!(eventHub == null), "Null event hub.");
            m_EventHubKey = eventHubKey;
            // Six events are subscribed; UnregisterForEventNotification must name the same six
            // types, or a handler would stay attached to the hub.
            eventHub.RegisterAsListenerForEvent(typeof(AnimationDeleted), new AnimationDeleted.Delegate(AnimationDeletedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(ContextClosed), new ContextClosed.Delegate(ContextClosedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(PlayerStateChanged), new PlayerStateChanged.Delegate(PlayerStateChangedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(AnimationSelected), new AnimationSelected.Delegate(AnimationSelectedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(AnimationCreated), new AnimationCreated.Delegate(AnimationCreatedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(ConfigurationLoaded), new ConfigurationLoaded.Delegate(ConfigurationLoadedHandler));
        }

        public void UnregisterForEventNotification(System.Object eventHubKey)
        {
            EventHub eventHub = EventHubController.Instance[eventHubKey];
            Precondition.Check(!(eventHub == null), "Null event hub.");
            eventHub.UnRegisterAsListenerForEvent(typeof(AnimationDeleted), new AnimationDeleted.Delegate(AnimationDeletedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(ContextClosed), new ContextClosed.Delegate(ContextClosedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(PlayerStateChanged), new PlayerStateChanged.Delegate(PlayerStateChangedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(AnimationSelected), new AnimationSelected.Delegate(AnimationSelectedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(AnimationCreated), new AnimationCreated.Delegate(AnimationCreatedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(ConfigurationLoaded), new ConfigurationLoaded.Delegate(ConfigurationLoadedHandler));
            // Cleared last, after every handler has been removed from the hub found under the old
            // key.
            m_EventHubKey = null;
        }
        #endregion

        #region Hooks
        /// <summary>
        /// The base OnClick is not called; a click only sends the play request.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            PlayAnimation();
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Enablement depends on whether the selection carries key frames. For example, a selection
        /// whose SelectedKeyFrameDictionary is null leaves the button disabled, and one with a
        /// dictionary enables it. In both cases the button is unchecked.
        /// </summary>
        private void AnimationSelectedHandler(object sender, AnimationSelected.Arguments arguments)
        {
            Checked = false;
            Enabled = (arguments.ValueObject.SelectedKeyFrameDictionary != null);
        }

        private void AnimationDeletedHandler(object sender, AnimationDeleted.Arguments unused)
        {
            Checked = false;
            Enabled = false;
        }

        private void ContextClosedHandler(object sender, ContextClosed.Arguments unused)
        {
            Checked = false;
            Enabled = false;
        }

        private void ConfigurationLoadedHandler(object sender, ConfigurationLoaded.Arguments unused)
        {
            Checked = false;
            Enabled = false;
        }

        private void PlayerStateChangedHandler(object sender, PlayerStateChanged.Arguments arguments)
        {
            // Playing checks the button and disables it, so play cannot be requested twice.
            // Pausing and Stopped both re-enable it, so playback can resume or restart. Any other
            // state leaves the button unchanged.
            switch (arguments.ValueObject.NewState)
            {
                case PlayerState.Playing:
                    Checked = true;
                    Enabled = false;
                    break;
                case PlayerState.Pausing:
                case PlayerState.Stopped:
                    Checked = false;
                    Enabled = true;
                    break;
            }

        }

        /// <summary>
        /// A newly created animation can be played at once, so the button is enabled without
        /// looking at the arguments.
        /// </summary>
        private void AnimationCreatedHandler(object sender, AnimationCreated.Arguments unused)
        {
            Checked = false;
            Enabled = true;
        }
        #endregion

        #region Event handling
        /// <summary>
        /// Fires the change player state-event to play the animation.
        /// </summary>
        private void PlayAnimation()
        {
            // Uses the key stored at registration; the request carries this button as the sender.
            EventHub eventHub = EventHubController.Instance[m_EventHubKey];
            eventHub.Events[typeof(ChangePlayerStateEvent)].Invoke(
                                                            this,
                                                            new ChangePlayerStateEvent.Arguments(
                                                                new ChangePlayerStateEvent.Arguments.Values(
                                                                        PlayerState.Playing)));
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
