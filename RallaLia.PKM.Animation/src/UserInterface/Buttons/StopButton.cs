/*
 * Shows a toolbar button that asks the animation player to stop, and sets its checked and enabled
 * look from events on an event hub. RegisterForEventNotification finds the hub by key, stores the
 * key and subscribes six handlers; UnregisterForEventNotification removes them and clears the key.
 * A click sends a ChangePlayerState request with Stopped under the stored key. The button is
 * enabled only while the player reports Playing or Pausing. When stopped, or after creation or
 * selection, it can appear checked, as the current mode, through SetChecked, which AutoCheck can
 * turn off.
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
    /// Provides a modified toolstrip button to translate it into a stop-button for animation visualization.
    /// 
    /// </summary>
    public class StopButton : ToolStripButton, IEventAware
    {
        /// <summary>
        /// Key of the hub used for subscription and for the stop request; it is null before
        /// registration and after unregistration.
        /// </summary>
        private Object m_EventHubKey = null;
        private static readonly String ButtonText = "Stop";
        private static readonly String ButtonTooltipText = "Stop (Ctrl+P)";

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

        public ToolStripButton MainButton
        {
            get { return this; }
        }

        /// <summary>
        /// When false, SetChecked never shows the check mark.
        /// </summary>
        public Boolean AutoCheck { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructs buttons and its Properties.
        /// 
        /// </summary>
        /// 

        public StopButton()
        {
            // AutoCheck is set before any handler can run, so check requests apply by default.
            AutoCheck = true;
            Image = Animation.Properties.Resources.Stop;
            Text = ButtonText;
            ToolTipText = ButtonTooltipText;
            CheckOnClick = true;
            // The button starts disabled, because only a Playing or Pausing state makes stopping
            // possible.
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
            // The same six event types are removed in UnregisterForEventNotification, and the key
            // is cleared only after that.
            eventHub.RegisterAsListenerForEvent(typeof(PlayerStateChanged), new PlayerStateChanged.Delegate(PlayerStateChangedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(AnimationSelected), new AnimationSelected.Delegate(AnimationSelectedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(ConfigurationLoaded), new ConfigurationLoaded.Delegate(ConfigurationLoadedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(AnimationCreated), new AnimationCreated.Delegate(AnimationCreatedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(AnimationDeleted), new AnimationDeleted.Delegate(AnimationDeletedHandler));
            eventHub.RegisterAsListenerForEvent(typeof(ContextClosed), new ContextClosed.Delegate(ContextClosedHandler));
        }

        public void UnregisterForEventNotification(System.Object eventHubKey)
        {
            EventHub eventHub = EventHubController.Instance[eventHubKey];
            Precondition.Check(!(eventHub == null), "Null event hub.");
            eventHub.UnRegisterAsListenerForEvent(typeof(PlayerStateChanged), new PlayerStateChanged.Delegate(PlayerStateChangedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(AnimationSelected), new AnimationSelected.Delegate(AnimationSelectedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(ConfigurationLoaded), new ConfigurationLoaded.Delegate(ConfigurationLoadedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(AnimationCreated), new AnimationCreated.Delegate(AnimationCreatedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(AnimationDeleted), new AnimationDeleted.Delegate(AnimationDeletedHandler));
            eventHub.UnRegisterAsListenerForEvent(typeof(ContextClosed), new ContextClosed.Delegate(ContextClosedHandler));
            m_EventHubKey = null;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// A new animation is treated as stopped: checked, if AutoCheck allows it, and disabled.
        /// </summary>
        private void AnimationCreatedHandler(object sender, AnimationCreated.Arguments unused)
        {
            SetChecked(true);
            Enabled = false;
        }

        private void AnimationSelectedHandler(object sender, AnimationSelected.Arguments arguments)
        {
            // The check mark follows whether the selection carries key frames. For example, a null
            // SelectedKeyFrameDictionary gives unchecked, and a dictionary gives checked while
            // AutoCheck is true. The button stays disabled either way.
            SetChecked(arguments.ValueObject.SelectedKeyFrameDictionary != null);
            Enabled = false;
        }

        private void AnimationDeletedHandler(object sender, AnimationDeleted.Arguments arguments)
        {
            SetChecked(false);
            Enabled = false;
        }

        private void ContextClosedHandler(object sender, ContextClosed.Arguments unused)
        {
            SetChecked(false);
            Enabled = false;
        }

        private void ConfigurationLoadedHandler(object sender, ConfigurationLoaded.Arguments unused)
        {
            SetChecked(false);
            Enabled = false;
        }

        private void PlayerStateChangedHandler(object sender, PlayerStateChanged.Arguments arguments)
        {
            // Stopped checks the button and disables it, since the player is already stopped.
            // Playing and Pausing clear the check mark and enable it, so the user can stop. Any
            // other state leaves the button unchanged.
            switch (arguments.ValueObject.NewState)
            {
                case PlayerState.Stopped:
                    SetChecked(true);
                    Enabled = false;
                    break;
                case PlayerState.Playing:
                case PlayerState.Pausing:
                    SetChecked(false);
                    Enabled = true;
                    break;
            }

        }
        #endregion

        #region Event handling
        /// <summary>
        /// Fires the change player state-event to stop the animation.
        /// </summary>
        private void StopAnimation()
        {
            // Uses the key stored at registration; this button is passed as the sender of the
            // request.
            EventHub eventHub = EventHubController.Instance[m_EventHubKey];
            eventHub.Events[typeof(ChangePlayerStateEvent)].Invoke(
                                                            this,
                                                            new ChangePlayerStateEvent.Arguments(
                                                                new ChangePlayerStateEvent.Arguments.Values(
                                                                        PlayerState.Stopped)));
        }

        /// <summary>
        /// Example: SetChecked(true) checks the button only when AutoCheck is true; otherwise
        /// Checked becomes false.
        /// </summary>
        private void SetChecked(Boolean check)
        {
            Checked =
                (!AutoCheck
                 ? false
                 : check);
        }
        #endregion

        #region Hooks

        /// <summary>
        /// The base OnClick is not called; a click only sends the stop request.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            StopAnimation();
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
