/*
 * Records an edit that adds or recaptures keyframes so it can be undone. OnBefore runs before the
 * edit and shifts each requested time by an offset. It then sorts the shifted times into ones the
 * animation already has, whose frames are cloned and snapshotted, and ones it lacks. OnAfter runs
 * after the edit, clones the frames now present at the new times, snapshots the updated ones again
 * and hands every list to UndoableCommand. Both calls must run on the same instance, because the
 * animation and the time lists are kept in its fields.
 */
namespace RallaLia.PKM.UndoRedo
{
	using System;
	using System.Collections.Generic;

	using RallaLia.Extensibility.KnowledgeObject;
	using RallaLia.Extensibility.KnowledgeObject.Animations;
	using RallaLia.Extensibility.KnowledgeObject.Hierarchy;
	using RallaLia.PKM.Diagnostics;
	using RallaLia.PKM.Framework;
	using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
	using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Events;
	using RallaLia.PKM.Framework.ObjectManagement.HierarchyManagement;
	using RallaLia.PKM.Framework.UndoRedo;

	internal class AddUpdateKeyFrameAction : BaseAction
	{
		#region Public Methods

		/// <summary>
		/// Expects three parameters: the keyframe dictionary, either one TimeSpan or a sequence of
		/// them, and a TimeSpan offset that is added to each of those times.
		/// </summary>
		public override IUndoRedoOperation OnBefore(object sender, EventArgs arguments)
		{
			UndoableActionArgs args = arguments as UndoableActionArgs;

			Precondition.Check(args != null,
							   "DeleteAnimationKeyFrameAction.OnBefore: arguments is not UndoableActionArgs");
			Precondition.Check(args.Param.Length == 3, "DeleteAnimationKeyFrameAction.OnBefore: Mismatch parameter count");
			Precondition.Check(args.Param.GetValue(0) is IKeyFrameDictionary,
							   "DeleteAnimationKeyFrameAction.OnBefore: Wrong parameter type");
			Precondition.Check(args.Param.GetValue(1) is IEnumerable<TimeSpan> || args.Param.GetValue(1) is TimeSpan,
							   "DeleteAnimationKeyFrameAction.OnBefore: Wrong parameter type");
			Precondition.Check(args.Param.GetValue(2) is TimeSpan, "DeleteAnimationKeyFrameAction.OnBefore: Wrong parameter type");

			m_KnowledgeObjectContext = args.CurrentKnowledgeObjectContext;

			m_Animation = args.Param.GetValue(0) as IKeyFrameDictionary;

			IList<TimeSpan> update = null;

			// Both input forms are copied into a new list, so the offset can be applied in place
			// without changing the caller's collection.
			if (args.Param.GetValue(1) is IEnumerable<TimeSpan>) update = new List<TimeSpan>((IEnumerable<TimeSpan>)args.Param.GetValue(1));
			else
			{
				update = new List<TimeSpan>();
				update.Add((TimeSpan)args.Param.GetValue(1));
			}
			TimeSpan offset = (TimeSpan)args.Param.GetValue(2);

			// Example: times 1s and 2s with an offset of 0.5s become 1.5s and 2.5s, and those
			// shifted values are the keys looked up below.
			for (int i = 0; i < update.Count; i++)
				update[i] = update[i].Add(offset);
			
			// An existing frame is cloned, and the clone rebuilds its commands from its current
			// state, which preserves its state before the edit. A missing time is only remembered,
			// since its frame does not exist until the edit runs.
			foreach (TimeSpan t in update)
				if (m_Animation.Contains(t))
				{
					m_UpdatedFrameTimes.Add(t);
					IKeyFrame f = m_Animation[t].Clone();
					f.BuildCommandsFromCurrentState();
					m_UpdatedFramesBefore.Add(f);
				}
				else
					m_NewFrameTimes.Add(t);

			// Nothing is recorded at this stage; the undoable command is built in OnAfter, once
			// the after-state exists.
			return null;
		}

		public override IUndoRedoOperation OnAfter(object sender, EventArgs arguments)
		{
			UndoableActionArgs args = arguments as UndoableActionArgs;

			Precondition.Check(args != null,
							   "DeleteAnimationKeyFrameAction.OnAfter: arguments is not UndoableActionArgs");

			IList<IKeyFrame> newFrames = new List<IKeyFrame>();

			// Each time sorted as new is looked up again after the edit, so the edit must have
			// created a frame at that time.
			foreach (TimeSpan t in m_NewFrameTimes)
				newFrames.Add(m_Animation[t].Clone());

			// Each updated frame gets a second snapshot, which lines up by position with
			// m_UpdatedFrameTimes and m_UpdatedFramesBefore.
			foreach (TimeSpan t in m_UpdatedFrameTimes)
			{
				IKeyFrame f = m_Animation[t].Clone();
				f.BuildCommandsFromCurrentState();
				m_UpdatedFramesAfter.Add(f);
			}

			IUndoRedoOperation action = new UndoableCommand(m_KnowledgeObjectContext, newFrames, m_UpdatedFrameTimes, m_UpdatedFramesBefore, m_UpdatedFramesAfter, m_Animation);

			if (action.Valid) return action;
			return null;
		}

		#endregion

		#region Nested type: UndoableCommand

		/// <summary>
		/// Holds the frames the edit created, plus before and after snapshots of the frames it
		/// changed, kept in step with their times.
		/// </summary>
		public class UndoableCommand : BaseUndoableAnimationInteraction
		{
			#region Constructors and Destructors

			public UndoableCommand(IKnowledgeObjectContext currentContext, IList<IKeyFrame> newFrames, IList<TimeSpan> updatedFrameTimes, IList<IKeyFrame> updatedFramesBefore, IList<IKeyFrame> updatedFramesAfter, IKeyFrameDictionary animation)
				: base(currentContext, animation)
			{
				// prerequisites
				Precondition.ArgumentNotNull(newFrames, "newFrames");
				Precondition.ArgumentNotNull(updatedFrameTimes, "updatedFrameTimes");
				Precondition.ArgumentNotNull(updatedFramesBefore, "updatedFramesBefore");
				Precondition.ArgumentNotNull(updatedFramesAfter, "updatedFramesAfter");

				m_NewFrames = newFrames;
				m_UpdatedFrameTimes = updatedFrameTimes;
				m_UpdatedFramesBefore = updatedFramesBefore;
				m_UpdatedFramesAfter = updatedFramesAfter;
			}

			#endregion

			#region Public Methods



			/// <summary>
			/// Removes the created frames and writes the before snapshots back to their times, then
			/// invokes a keyframe built from the context's event hub key.
			/// </summary>
			public override void Undo()
			{
				if (AnimationExists)
				{
					// switch to animation
					SwitchToAnimation();

					// create a invocation keyframe to handle undo
					IKeyFrame invocationFrame = new KeyFrame(m_KnowledgeObjectContext, m_KnowledgeObjectContext.EventHubKey);

					// delete new keyframes
					DeleteKeyFrames(m_NewFrames);

					// update keyframes
					UpdateKeyFrames(m_UpdatedFrameTimes, m_UpdatedFramesBefore);

					invocationFrame.Invoke();
				}
			}			


			/// <summary>
			/// Mirrors Undo: it re-adds the created frames and applies the after snapshots before
			/// invoking the event hub keyframe.
			/// </summary>
			public override void Redo()
			{
				Precondition.ObjectNotNull(m_KnowledgeObjectContext, "m_KnowledgeObjectContext");

				if (AnimationExists)
				{
					// create a invocation keyframe to handle redo
					IKeyFrame invocationFrame = new KeyFrame(m_KnowledgeObjectContext, m_KnowledgeObjectContext.EventHubKey);
					// switch to animation
					SwitchToAnimation();

					// Add new keyframes
					AddKeyFrames(m_NewFrames);

					// update keyframes
					UpdateKeyFrames(m_UpdatedFrameTimes, m_UpdatedFramesAfter);

					invocationFrame.Invoke();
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

			static readonly string ActionDescription = "Add/Capture Animation Key Frames";

			readonly IList<IKeyFrame> m_NewFrames;

			readonly IList<TimeSpan> m_UpdatedFrameTimes;

			readonly IList<IKeyFrame> m_UpdatedFramesBefore;
			readonly IList<IKeyFrame> m_UpdatedFramesAfter;

			#endregion
		}

		#endregion
		#region Fields

		IKeyFrameDictionary m_Animation;

		IList<TimeSpan> m_NewFrameTimes = new List<TimeSpan>();

		IList<TimeSpan> m_UpdatedFrameTimes = new List<TimeSpan>();

		IList<IKeyFrame> m_UpdatedFramesBefore = new List<IKeyFrame>();
		IList<IKeyFrame> m_UpdatedFramesAfter = new List<IKeyFrame>();

		#endregion
	}
}
