/*
 * Records a deletion of keyframes so it can be undone. Before the deletion, OnBefore collects the
 * keyframe at each listed time and returns an UndoableCommand holding those frames. Undo re-adds
 * the frames inside the animation's context and then invokes a keyframe built from the event hub
 * key. Redo switches to the animation and deletes the same frames again.
 */
namespace RallaLia.PKM.UndoRedo
{
	using System;
	using System.Collections.Generic;

	using RallaLia.Extensibility.KnowledgeObject;
	using RallaLia.Extensibility.KnowledgeObject.Animations;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Framework;
	using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
	using RallaLia.PKM.Framework.UndoRedo;

	internal class DeleteAnimationKeyFrameAction : BaseAction
	{
		#region Public Methods

		/// <summary>
		/// Expects two parameters: the keyframe dictionary and an IList of TimeSpan keys that must
		/// be present in it when this method runs.
		/// </summary>
		public override IUndoRedoOperation OnBefore(object sender, EventArgs arguments)
		{
			UndoableActionArgs args = arguments as UndoableActionArgs;

			Precondition.Check(args != null,
							   "DeleteAnimationKeyFrameAction.OnBefore: arguments is not UndoableActionArgs");
			Precondition.Check(args.Param.Length == 2, "DeleteAnimationKeyFrameAction.OnBefore: Mismatch parameter count");
			Precondition.Check(args.Param.GetValue(0) is IKeyFrameDictionary,
							   "DeleteAnimationKeyFrameAction.OnBefore: Wrong parameter type");
			Precondition.Check(args.Param.GetValue(1) is IList<TimeSpan>,
							   "DeleteAnimationKeyFrameAction.OnBefore: Wrong parameter type");

			m_KnowledgeObjectContext = args.CurrentKnowledgeObjectContext;

			IKeyFrameDictionary animation = args.Param.GetValue(0) as IKeyFrameDictionary;

			IList<IKeyFrame> keyframes = new List<IKeyFrame>();
			// Each time is resolved to its frame now, while the frame still exists; the frames are
			// stored without cloning.
			foreach (TimeSpan t in (IList<TimeSpan>)args.Param.GetValue(1))
				keyframes.Add(animation[t]);

			IUndoRedoOperation action = new UndoableCommand(m_KnowledgeObjectContext, keyframes, animation);

			// This command's Valid always returns true, so the null branch is never taken.
			if (action.Valid) return action;
			return null;
		}

		#endregion

		#region Nested type: UndoableCommand

		public class UndoableCommand : BaseUndoableAnimationInteraction
		{
			#region Constructors and Destructors

			public UndoableCommand(IKnowledgeObjectContext currentContext, IList<IKeyFrame> keyFrames, IKeyFrameDictionary animation)
				: base(currentContext, animation)
			{
				// prerequisites
				Precondition.ArgumentNotNull(keyFrames, "keyFrames");

				m_KeyFrames = keyFrames;
			}

			#endregion

			#region Public Methods

			/// <summary>
			/// The invocation keyframe is built before anything changes and fires once the frames
			/// are back in the dictionary.
			/// </summary>
			public override void Undo()
			{
				Precondition.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

				if (AnimationExists)
				{
					// create a invocation keyframe to handle undo
					IKeyFrame invocationFrame = new KeyFrame(m_KnowledgeObjectContext, m_KnowledgeObjectContext.EventHubKey);

					SwitchToAnimation();
					AddKeyFrames(m_KeyFrames);

					invocationFrame.Invoke();
				}
			}

			/// <summary>
			/// Redo performs no context check and creates no invocation frame; it simply deletes
			/// the stored frames.
			/// </summary>
			public override void Redo()
			{
				if (AnimationExists)
				{
					SwitchToAnimation();
					DeleteKeyFrames(m_KeyFrames);
				}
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

			static readonly string ActionDescription = "Delete Animation Key Frames";

			readonly IList<IKeyFrame> m_KeyFrames;

			#endregion
		}

		#endregion
	}
}
