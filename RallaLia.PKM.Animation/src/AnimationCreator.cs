/*
 * Builds a new animation clip from key frames, taken either from the frames selected on the active
 * configuration's animation manager or from a list the caller supplies. The selected-frame path
 * looks each selected time up in the current key frame dictionary and passes the result to the
 * given-frame path. That path clones each frame, shifts its time by the first frame's time, and
 * adds the clones to a new hidden clip. It then registers the clip with the manager. Null is
 * returned when nothing is selected or when registration fails.
 */
using System;
using System.Collections.Generic;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Configuration;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;

namespace RallaLia.PKM.Animation
{
	public sealed class AnimationCreator
	{
		private AnimationCreator()
		{
		}

		public static IKeyFrameDictionary CreateAnimationFromSelectedKeyFrames(string animationName,
		                                                                       IKnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull(animationName, "animationName");
			Precondition.ArgumentNotNull(context, "context");

			IAnimationManager animationManager = context.ActiveConfiguration.AnimationManager;
			Invariant.ObjectNotNull(animationManager, "animationManager");

			List<IKeyFrame> keyFramesToAdd = new List<IKeyFrame>();
			// Each selected time is looked up in the current key frame dictionary, so the list
			// follows the order of SelectedTimeSpans.
			foreach (TimeSpan timeSpan in animationManager.SelectedTimeSpans)
			{
				keyFramesToAdd.Add(animationManager.CurrentKeyFrameDictionary[timeSpan]);
			}

			// Returning here keeps an empty list from reaching the given-frame path, which reads
			// index 0.
			if (keyFramesToAdd.Count == 0)
			{
				return null;
			}

			return CreateAnimationFromGivenKeyFrames(animationName, keyFramesToAdd, context);
		}

		public static IKeyFrameDictionary CreateAnimationFromGivenKeyFrames(string animationName,
		                                                                    List<IKeyFrame> keyFramesToAdd,
		                                                                    IKnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull(animationName, "animationName");
			Precondition.ArgumentNotNull(context, "context");
			Precondition.ArgumentNotNull(keyFramesToAdd, "keyFramesToAdd");

			IAnimationManager animationManager = context.ActiveConfiguration.AnimationManager;
			Invariant.ObjectNotNull(animationManager, "animationManager");

			IKeyFrameDictionary animationClip = new KeyFrameDictionary(context.EventHubKey);
			animationClip.Name = animationName;

			// The offset is the first list entry's time, not the smallest one: frames at 4s and 6s
			// become 0s and 2s.
			TimeSpan timeOffset = keyFramesToAdd[0].Time;

			foreach (IKeyFrame sourceKeyFrame in keyFramesToAdd)
			{
				// The time shift below is applied to the object returned by Clone rather than to
				// the source frame.
				IKeyFrame targetKeyFrame = sourceKeyFrame.Clone();
				targetKeyFrame.Time -= timeOffset;
				targetKeyFrame.BuildCommandsFromCurrentState();
				animationClip.Add(targetKeyFrame.Time, targetKeyFrame);
			}

			animationClip.LoadingPreference = AnimationLoadingOption.Immediate;
			animationClip.IsHidden = true;

			// The clip is returned only when the manager reports success.
			if (animationManager.CreateAnimationWithoutUI(animationClip))
			{
				return animationClip;
			}

			return null;
		}
	}
}
