/*
 * Supplies visualization time from an animation player. Elapsed reads the player's current time,
 * and each ChangingPlayerTime notification on the hub raises ElapsedChanged with the new time and
 * then calls the invalidate action. IsNeededGiven tells whether this source applies at all. The
 * hub subscription lasts until Dispose.
 */
using System;
using RallaLia.Extensibility;
using RallaLia.Extensibility.Events;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.Flows.Core.Utilities;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
using RallaLia.PKM.Framework.Utility;
using RallaLia.PKM.Events;

namespace RallaLia.PKM.Flows.Common.Visualization.Time
{
    internal sealed class AnimationVisualizationTime : IVisualizationTime, IDisposable
    {
        public static bool IsNeededGiven(IPlayer animationPlayer)
        {
            // True only for a non-null player that is playing or paused; a null player or any
            // other state gives false.
            return animationPlayer != null &&
                   (animationPlayer.CurrentState == PlayerState.Playing || animationPlayer.CurrentState == PlayerState.Paused);
        }

        /// <summary>
        /// Follows the player's time through the hub's ChangingPlayerTime notifications.
        /// </summary>
        public AnimationVisualizationTime(EventHub eventHub, IPlayer animationPlayer, RallaLia.Extensibility.Action invalidate)
        {
            RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(eventHub, "eventHub");
            RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(animationPlayer, "animationPlayer");
            RallaLia.PKM.Diagnostics.Precondition.ArgumentNotNull(invalidate, "invalidate");

            m_AnimationPlayer = animationPlayer;
            m_Invalidate = invalidate;
            m_EventHubSubscriptions = new EventHubSubscriptions();
            m_EventHubSubscriptions.Subscribe(eventHub, new ChangingPlayerTime.Delegate(HandleChangingPlayerTime));
        }

        private readonly RallaLia.Extensibility.Action m_Invalidate;
        private readonly EventHubSubscriptions m_EventHubSubscriptions;
        private readonly IPlayer m_AnimationPlayer;

        public TimeSpan Elapsed
        {
            // Read from the player on every access rather than kept from the notifications.
            get { return m_AnimationPlayer.CurrentTime; }
        }

        public event EventHandler<EventArgs<TimeSpan>> ElapsedChanged;

        public void Dispose()
        {
            m_EventHubSubscriptions.UnsubscribeAll();
        }

        #region Event handling

        private void HandleChangingPlayerTime(object sender, ChangingPlayerTime.Arguments arguments)
        {
            // The sender is not checked, so any ChangingPlayerTime reaching the hub is forwarded;
            // listeners get the new time before the invalidate action is called.
            Event.Raise(this, ElapsedChanged, arguments.ValueObject.NewTime);
            m_Invalidate();
        }

        #endregion
    }
}
