using System;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.Animation.Player
{
	/// <summary>
	/// Drives the current animation frame by frame for an exporter: the player is stopped while
	/// the exporter sets the frame times, and the viewport display can be held locked meanwhile.
	/// </summary>
	public class AnimationController
	{
		private readonly AnimationManager m_AnimationManager;
		private TimeSpan m_TimeBeforeExport;
		private bool m_IsActive;

		public AnimationController(AnimationManager animationManager)
		{
			Precondition.ArgumentNotNull(animationManager, "animationManager");
			m_AnimationManager = animationManager;
		}

		/// <summary>The length of the current animation.</summary>
		public TimeSpan TotalAnimationLength
		{
			get
			{
				IKeyFrameDictionary animation = m_AnimationManager.CurrentKeyFrameDictionary;
				return (animation == null || animation.Count == 0) ? TimeSpan.Zero : animation.GetKey(animation.Count - 1);
			}
		}

		/// <summary>The time shown; setting it shows the animation's frame at that time.</summary>
		public TimeSpan CurrentFrameTime
		{
			get { return m_AnimationManager.Player.CurrentTime; }
			set
			{
				Precondition.Check(m_IsActive, "The player must be activated first.");
				m_AnimationManager.Player.ShowInterpolatedFrame(value);
			}
		}

		public void LockViewportDisplay()
		{
			m_AnimationManager.KnowledgeObjectContext.Display.LockDisplay();
		}

		public void UnlockViewportDisplay()
		{
			m_AnimationManager.KnowledgeObjectContext.Display.UnlockDisplay();
		}

		/// <summary>Stops playback and remembers the time shown, for DeactivatePlayer.</summary>
		public void ActivatePlayer()
		{
			IPlayer player = m_AnimationManager.Player;
			Precondition.ObjectNotNull(player, "Player");
			m_TimeBeforeExport = player.CurrentTime;
			player.Stop();
			m_IsActive = true;
		}

		/// <summary>Shows again the time shown before ActivatePlayer.</summary>
		public void DeactivatePlayer()
		{
			if (!m_IsActive)
			{
				return;
			}
			m_IsActive = false;
			m_AnimationManager.Player.SetPlayerTime(m_TimeBeforeExport, true);
		}
	}
}
