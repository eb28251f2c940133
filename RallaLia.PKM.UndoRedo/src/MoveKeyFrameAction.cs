/*
 * Records a move of animation keyframes by a time offset so it can be undone. OnBefore passes the
 * dictionary, the frames' current times and the offset in seconds to UndoableCommand. Its
 * constructor computes each destination time and, before the move happens, saves any frame already
 * sitting at a destination that is not itself being moved. Undo moves the frames back by the
 * negated offset and re-adds the saved frames. Redo deletes the saved frames and then moves the
 * originals forward. The moves themselves are requested by raising the MoveKeyFrame event.
 */
namespace RallaLia.PKM.UndoRedo
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	
	using RallaLia.Extensibility.KnowledgeObject;
	using RallaLia.Extensibility.KnowledgeObject.Animations;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Framework;
	using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
	using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
	using RallaLia.PKM.Framework.UndoRedo;

	internal class MoveKeyFrameAction : BaseAction
	{
		#region Public Methods

		public override IUndoRedoOperation OnBefore(object sender, EventArgs arguments)
		{
			UndoableActionArgs args = arguments as UndoableActionArgs;

			Precondition.Check(args != null,
							   "UpdateWorkspaceAction.OnBefore: arguments is not UndoableActionArgs");
			// Expects three parameters: the keyframe dictionary, an ArrayList of the frames'
			// current TimeSpan keys, and the offset in seconds as a double.
			Precondition.Check(args.Param.Length == 3, "UpdateWorkspaceAction.OnBefore: Mismatch parameter count");
			Precondition.Check(args.Param.GetValue(0) is IKeyFrameDictionary,
							   "UpdateWorkspaceAction.OnBefore: Wrong parameter type");
			Precondition.Check(args.Param.GetValue(1) is ArrayList, "UpdateWorkspaceAction.OnBefore: Wrong parameter type");
			Precondition.Check(args.Param.GetValue(2) is double, "UpdateWorkspaceAction.OnBefore: Wrong parameter type");

			m_KnowledgeObjectContext = args.CurrentKnowledgeObjectContext;

			IKeyFrameDictionary animation = (IKeyFrameDictionary) args.Param.GetValue(0);
			ArrayList times = (ArrayList) args.Param.GetValue(1);
			double offset = (double) args.Param.GetValue(2);

			IUndoRedoOperation action = new UndoableCommand(m_KnowledgeObjectContext, animation, times, offset);

			if (action.Valid) return action;
			return null;
		}

		#endregion

		#region Nested type: UndoableCommand

		public class UndoableCommand : BaseUndoableAnimationInteraction
		{
			#region Constructors and Destructors

			public UndoableCommand(IKnowledgeObjectContext currentContext, IKeyFrameDictionary animation, ArrayList frameTimes, double offset)
				: base(currentContext, animation)
			{
				// prerequisites
				Precondition.ArgumentNotNull(offset, "offset");
				Precondition.ArgumentNotNull(frameTimes, "frameTimes");

				m_OriginalKeyFrameTimes = frameTimes;
				m_TimeOffset = offset;

				m_NewKeyFrameTimes = new ArrayList();
				m_DeletedFrames = new List<IKeyFrame>();

				// adjust timeoffset to ticks (100 nanoseconds)
				TimeSpan o = new TimeSpan((long) (m_TimeOffset * HundredNanoSecondsPerSecond));

				// The offset in seconds times 10,000,000 gives ticks, so 0.5s becomes 5,000,000
				// ticks; the long cast drops any fraction of a tick. Example: originals 1s and 2s
				// with an offset of 1s give new times 2s and 3s. The 2s time is itself an original
				// and is not saved, while a frame already at 3s goes into m_DeletedFrames.
				foreach (TimeSpan t in m_OriginalKeyFrameTimes)
				{
					TimeSpan newTime = t.Add(o);
					m_NewKeyFrameTimes.Add(newTime);

					// store overwritten frame, if any
					if (!m_OriginalKeyFrameTimes.Contains(newTime) && animation.Contains(newTime))
						m_DeletedFrames.Add(animation[newTime]);
				}
			}

			#endregion

			#region Public Methods

			public override void Undo()
			{
				Precondition.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

				if (AnimationExists)
				{
					// create a invocation keyframe to handle undo
					IKeyFrame invocationFrame = new KeyFrame(m_KnowledgeObjectContext, m_KnowledgeObjectContext.EventHubKey);

					// The moved frames are sent back first, which frees their destination times,
					// so the overwritten frames can then be re-added at those times.
					SwitchToAnimation();
					SetKeyFrameTimesWithOffset(-m_TimeOffset, m_NewKeyFrameTimes);
					AddKeyFrames(m_DeletedFrames);

					invocationFrame.Invoke();
				}
			}

			public override void Redo()
			{
				if (AnimationExists)
				{
					// Overwritten frames are deleted before the move, so the destination times are
					// empty when the moved frames arrive.
					SwitchToAnimation();
					DeleteKeyFrames(m_DeletedFrames);
					SetKeyFrameTimesWithOffset(m_TimeOffset, m_OriginalKeyFrameTimes);
				}
			}

			#endregion

			#region Private Methods

			/// <summary>
			/// Raises MoveKeyFrame through EventHub with the offset in seconds, the times of the
			/// frames to move and a false flag; the frames are moved by whatever handles that
			/// event.
			/// </summary>
			void SetKeyFrameTimesWithOffset(double offset, ArrayList oldTimes)
			{
				EventHub.Events[typeof(MoveKeyFrame)].Invoke(this,
				                                             new
				                                             	RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.
				                                             		Events.MoveKeyFrame.Arguments(
				                                             		new MoveKeyFrame.Arguments.Values(offset, oldTimes, false)));
			}

			#endregion

			#region Properties

			public override string Description
			{
				get { return ActionDescription; }
			}

			public override bool Valid
			{
				get { return true; }
			}

			#endregion

			#region Fields

			static readonly string ActionDescription = "Move Animation Key Frames";

			static readonly int HundredNanoSecondsPerSecond = 10000000;

			readonly ArrayList m_OriginalKeyFrameTimes;

			/// <summary>
			/// Holds the destination times, in the same order as m_OriginalKeyFrameTimes; Undo
			/// moves the frames at these times back.
			/// </summary>
			readonly ArrayList m_NewKeyFrameTimes;

			readonly double m_TimeOffset;

			readonly IList<IKeyFrame> m_DeletedFrames;

			#endregion
		}

		#endregion
	}
}
