using System;

namespace RallaLia.PKM.Mobilizer.Animations.UserInterface
{
	/// <summary>
	/// Which animation was playing and where, kept to resume it later.
	/// </summary>
	internal class AnimationState
	{
		private readonly string m_AnimationID;
		private readonly TimeSpan m_PlaybackTime;

		public AnimationState(string animationID, TimeSpan playbackTime)
		{
			m_AnimationID = animationID;
			m_PlaybackTime = playbackTime;
		}

		public string AnimationID
		{
			get { return m_AnimationID; }
		}

		public TimeSpan PlaybackTime
		{
			get { return m_PlaybackTime; }
		}
	}
}
