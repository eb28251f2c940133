using System;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.Extensibility.KnowledgeObject.Animations
{
	/// <summary>
	/// Invalid marks a player that cannot play, for example without an engine or loaded animation.
	/// </summary>
	public enum PlayerState
	{
		Stopped,
		Playing,
		Paused,
		Invalid,
		/// <summary>Keyframes are being recorded.</summary>
		Recording,
		/// <summary>The changing scene is being recorded (hotspots and callouts can be made).</summary>
		DynamicSceneRecording,
		/// <summary>An animation is being opened.</summary>
		Opening,
		/// <summary>Playback is held (for example until callouts are acknowledged).</summary>
		ForcedPausePlaying,

		// Names other parts use for the states above.
		Stoped = Stopped,
		Stop = Stopped,
		Ready = Stopped,
		Play = Playing,
		Running = Playing,
		Pausing = Paused,
		Unknown = Invalid,
		Record = Recording
	}

	/// <summary>
	/// The interface define the player used to play the timed animation.
	/// </summary>
	public interface IPlayer
	{
		/// <summary>
		/// StateChanged follows every CurrentState change; PlaybackStarting comes before Play
		/// starts.
		/// </summary>
		event EventHandler StateChanged;
		event EventHandler PlaybackStarting;

		PlayerState CurrentState { get; }

		/// <summary>
		/// Setting this seeks; SetPlayerTime seeks too but can skip the update notification.
		/// </summary>
		TimeSpan CurrentTime { get; set; }
		
		void Dispose();

		TimeSpan Duration { get; }

		IEngine Engine { get; set; }

		void Pause();

		void Play();

		/// <summary>
		/// Shows the scene interpolated at any time, not just at key frames.
		/// </summary>
		void ShowInterpolatedFrame(TimeSpan time);

		/// <summary>
		/// Index into the animation's key frames in time order.
		/// </summary>
		void ShowKeyFrame(int keyFrameIndex);

		void ShowKeyInterpolatedFrame(TimeSpan time);

		void Stop();

		/// <summary>
		/// Passing true also moves CurrentTime back to zero.
		/// </summary>
		void Stop(bool forceCurrentTimeToZero);

		/// <summary>
		/// When false, constraints do not move parts during playback.
		/// </summary>
		bool IsConstraintMovementEnabled { get; set; }
		
		/// <summary>
		/// When true, playback waits for acknowledgeable callouts.
		/// </summary>
		bool EnableCalloutAcknowledgement { get; set; } 

		void SetPlayerTime(TimeSpan value, bool fireUpdate);
	}
}
