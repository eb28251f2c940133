using System.Runtime.InteropServices;

namespace RallaLia.PKM.Mobilizer.API.Animation
{
	/// <summary>
	/// The events of the animation controller COM clients sink, matched by name.
	/// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IAnimationEvents
	{
		void AnimationPlaybackStarted(object sender, AnimationPlaybackStartedEventArguments argument);
		void AnimationPlaybackPaused(object sender, AnimationPlaybackPausedEventArguments argument);
		void AnimationPlaybackStopped(object sender, AnimationPlaybackStoppedEventArguments argument);
		void AnimationTimeChanged(object sender, AnimationTimeChangedEventArguments argument);
	}
}
