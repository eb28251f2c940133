/*
 * Shows one toolbar button that switches between a play face and a pause face, and sends the
 * request that matches the face it currently shows. m_IsPlayButton records the current face.
 * ToPlayButton and ToPauseButton are the only methods that apply a face, and each does nothing
 * when that face is already shown. Handlers registered on an event hub choose the face, the
 * checked state and the enabled state from player-state and animation events. SetChecked passes
 * every check request through AutoCheck, so with AutoCheck false the button is never shown
 * checked. A click reads m_IsPlayButton and sends either a Playing or a Pausing ChangePlayerState
 * request.
 */
#region Using Directives

using System;
using System.Drawing;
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
    /// Provides a modified toolstrip button to translate it into a play and pause-button for animation visualization.
    /// 
    /// </summary>
    public class PlayPauseButton : ToolStripButton, IEventAware
    {
        /// <summary>
        /// Text and tooltip pairs for the two faces; ToPlayButton and ToPauseButton apply one pair
        /// together with the matching image.
        /// </summary>
        private const String PlayButtonText = "Play";
        private const String PauseButtonText = "Pause";
        private const String PlayButtonTooltipText = "Play (Ctrl+P)";
        private const String PauseButtonTooltipText = "Pause";

        private Object m_EventHubKey = null;
        /// <summary>
        /// True while the play face is shown. It is false after construction until ToPlayButton
        /// runs, which is why the constructor's call to ToPlayButton is not skipped.
        /// </summary>
        private Boolean m_IsPlayButton;
        /// <summary>
        /// Images for each face. They are set in the constructor and can be replaced through
        /// PlayButtonImage and PauseButtonImage.
        /// </summary>
        private Image m_PlayButtonImage;
        private Image m_PauseButtonImage;

        #region Properties

        #region Implementation of IEventAware

        public System.Object EventHubKey
        {
            get { return m_EventHubKey; }
        }
        #endregion

        #region Key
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
        /// When false, SetChecked always clears the check mark, whatever state the events report.
        /// </summary>
        public Boolean AutoCheck { get; set; }

        public Image PlayButtonImage
        {
            get
            {
                return m_PlayButtonImage;
            }
            set
            {
                m_PlayButtonImage = value;

                // When the play face is already shown, the flag is flipped first so that the guard
                // in ToPlayButton lets it apply the new image at once. If the pause face is shown,
                // the new image is only stored and used on the next switch.
                if (m_IsPlayButton)
                {
                    m_IsPlayButton = false;
                    ToPlayButton();
                }
            }
        }

        public Image PauseButtonImage
        {
            get
            {
                return m_PauseButtonImage;
            }
            set
            {
                m_PauseButtonImage = value;

                // Same method as the play setter: when the pause face is shown, setting the flag
                // to true makes ToPauseButton reapply the face with the new image.
                if (!m_IsPlayButton)
                {
                    m_IsPlayButton = true;
                    ToPauseButton();
                }
            }
        }
        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// Constructs buttons and its Properties.
        /// 
        /// </summary>
        /// 

        public PlayPauseButton()
        {
            // The images must be assigned before ToPlayButton runs, because it copies
            // m_PlayButtonImage into Image.
            AutoCheck = true;
            m_PlayButtonImage = Animation.Properties.Resources.Play;
            m_PauseButtonImage = Animation.Properties.Resources.Pause;
            // m_IsPlayButton is still false here, so this call really applies the play image, text
            // and tooltip and sets the flag to true.
            ToPlayButton();
            CheckOnClick = true;
            Enabled = false;
            CheckOnClick = true;
            DisplayStyle = ToolStripItemDisplayStyle.Image;
        }
        #endregion

        #region Implementation of IEventAware

        public void RegisterForEventNotification(System.Object eventHubKey)
        {
            EventHub eventHub = EventHubController.Instance[eventHubKey];
            // The hub must exist before the key is stored and the six handlers are added.
            Precondition.Check(!(eventHub == null), "Null event hub.");
            m_EventHubKey = eventHubKey;
            // The same six event types are removed in UnregisterForEventNotification, which then
            // clears the key.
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
            m_EventHubKey = null;
        }
        #endregion

        #region Hooks
        /// <summary>
        /// The face decides the request. Play face sends Playing, and pause face sends Pausing. The
        /// base OnClick is not called.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (m_IsPlayButton)
            {
                PlayAnimation();
            }
            else
            {
                PauseAnimation();
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Any new selection shows the play face unchecked. The button is enabled only if
        /// SelectedKeyFrameDictionary is not null.
        /// </summary>
        private void AnimationSelectedHandler(object sender, AnimationSelected.Arguments arguments)
        {
            ToPlayButton();
            SetChecked(false);
            Enabled = (arguments.ValueObject.SelectedKeyFrameDictionary != null);
        }

        private void AnimationDeletedHandler(object sender, AnimationDeleted.Arguments unused)
        {
            ToPlayButton();
            SetChecked(false);
            Enabled = false;
        }

        private void ContextClosedHandler(object sender, ContextClosed.Arguments unused)
        {
            ToPlayButton();
            SetChecked(false);
            Enabled = false;
        }

        private void ConfigurationLoadedHandler(object sender, ConfigurationLoaded.Arguments unused)
        {
            ToPlayButton();
            SetChecked(false);
            Enabled = false;
        }

        private void PlayerStateChangedHandler(object sender, PlayerStateChanged.Arguments arguments)
        {
            // Playing shows the pause face and checks it, so the next click pauses. Pausing and
            // Stopped both go back to the unchecked play face. All three cases leave the button
            // enabled, and any other state changes nothing.
            switch (arguments.ValueObject.NewState)
            {
                case PlayerState.Playing:
                    ToPauseButton();
                    SetChecked(true);
                    Enabled = true;
                    break;
                case PlayerState.Pausing:
                    ToPlayButton();
                    SetChecked(false);
                    Enabled = true;
                    break;
                case PlayerState.Stopped:
                    ToPlayButton();
                    SetChecked(false);
                    Enabled = true;
                    break;
            }

        }

        /// <summary>
        /// Only the check mark and enablement change; the face stays as it was, unlike the other
        /// handlers, which reset it to play.
        /// </summary>
        private void AnimationCreatedHandler(object sender, AnimationCreated.Arguments unused)
        {
            SetChecked(false);
            Enabled = true;
        }
        #endregion

        #region Event handling
        /// <summary>
        /// Fires the change player state-event to play the animation.
        /// </summary>
        private void PlayAnimation()
        {
            // Both requests use the key stored at registration and this button as the sender.
            EventHub eventHub = EventHubController.Instance[m_EventHubKey];
            eventHub.Events[typeof(ChangePlayerStateEvent)].Invoke(
                                                            this,
                                                            new ChangePlayerStateEvent.Arguments(
                                                                new ChangePlayerStateEvent.Arguments.Values(PlayerState.Playing)));
        }

        /// <summary>
        /// Fires the change player state-event to pause the animation.
        /// </summary>
        private void PauseAnimation()
        {
            EventHub eventHub = EventHubController.Instance[m_EventHubKey];
            eventHub.Events[typeof(ChangePlayerStateEvent)].Invoke(
                                                            this,
                                                            new ChangePlayerStateEvent.Arguments(
                                                                new ChangePlayerStateEvent.Arguments.Values(PlayerState.Pausing)));
        }

        /// <summary>
        /// Guarded by the flag, so repeated calls while the play face is shown do not reassign
        /// Image, Text or ToolTipText.
        /// </summary>
        private void ToPlayButton()
        {
            if (m_IsPlayButton)
            {
                return;
            }
            else
            {
                Image = m_PlayButtonImage;
                Text = PlayButtonText;
                ToolTipText = PlayButtonTooltipText;
                m_IsPlayButton = true;
            }
        }

        /// <summary>
        /// Mirror of ToPlayButton: it applies the pause face only when the play face is currently
        /// shown, then clears the flag.
        /// </summary>
        private void ToPauseButton()
        {
            if (!m_IsPlayButton)
            {
                return;
            }
            else
            {
                Image = m_PauseButtonImage;
                Text = PauseButtonText;
                ToolTipText = PauseButtonTooltipText;
                m_IsPlayButton = false;
            }
        }

        /// <summary>
        /// Example: with AutoCheck true, SetChecked(true) checks the button; with AutoCheck false,
        /// the same call leaves it unchecked.
        /// </summary>
        private void SetChecked(Boolean check)
        {
            Checked =
                (!AutoCheck
                 ? false
                 : check);
        }
        #endregion

        #region Implementation of IEventAware

        bool IEventAware.IsDisposed
        {
            get { return this.IsDisposed; }
        }
        #endregion
    }
}
