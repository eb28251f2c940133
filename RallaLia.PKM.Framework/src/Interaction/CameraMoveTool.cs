/*
 * Pans the camera while the mouse is dragged and tells undo the camera transform before and after
 * the drag. MouseDown saves a copy of the first context camera's transform and raises the
 * before-action event. Each MouseMove turns the screen delta since the previous event into a pan
 * in the camera's orientation, with the display locked. MouseUp raises the after-action event
 * unless the release point equals the press point. The camera being panned is read from the active
 * viewport once, in the constructor.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.N3DServices;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.UndoRedo;
using RallaLia.PKM.Framework.ObjectManagement.CameraManagement;
using RallaLia.PKM.N3DServices;
using System.Drawing;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;
using LockDisplay = RallaLia.PKM.Framework.Events.LockDisplay;
using UnlockDisplay = RallaLia.PKM.Framework.Events.UnlockDisplay;

namespace RallaLia.PKM.Framework.Interaction
{

	/// <summary>
	/// Pans the active camera by the mouse delta, expressed in the camera's orientation.
	/// </summary>
	public class CameraMoveTool : InteractionTool
	{
		private ICamera m_Camera;

		public CameraMoveTool(IKnowledgeObjectContext knowledgeObjectContext) :
			base(knowledgeObjectContext)
		{
			Precondition.Check(knowledgeObjectContext != null, "Invalid knowledge object context given to CameraMoveTool.");
			// The camera is fixed here, so a later change of active camera does not reach this
			// tool.
			m_Camera = CurrentContext.ActiveViewport.ActiveCamera;
		}

		public override void Dispose()
		{
			m_Camera = null;
			base.Dispose();
		}

		public override bool MouseDown(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");
			// This sets the initial, last and current points to the press, so the first move's
			// delta is measured from the press point.
			base.MouseDown(mouseState);

			// A copy of the camera transform before the drag is handed to undo as the prior state.
			IMatrix4x4 matrix = RallaLia.PKM.N3DServices.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
			matrix.AddTransform((CurrentContext.Cameras.GetByIndex(0) as ICamera).Transformation);
			NotifyBeforeAction(UndoRedoType.ManipulateCameraAction, new UndoableActionArgs(CurrentContext,
				new object[] { matrix }
			));

			return false;
		}

		public override bool MouseMove(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			// Moves before any press, while the initial point is still Empty, are ignored. A press
			// exactly at (0,0) is ignored as well.
			if (InitialMousePoint.Equals(Point.Empty))
			{
				return false;
			}
			// This runs only after the Empty check, so moves before any press do not change the
			// last and current points.
			bool invalidate = base.MouseMove(mouseState);

			Precondition.Check(m_Camera != null, "Invalid camera given.");
			EventHub theEventHub = EventHubController.Instance[this.EventHubKey];

			// The finally block unlocks the display even if the pan throws.
			try
			{
				if (theEventHub != null)
				{
					theEventHub.Events[typeof(LockDisplay)].Invoke(this, null);
				}

				IMatrix4x4 cameraMatrix = RallaLia.PKM.N3DServices.N3DFactory.PrimitivesFactory.CreateMatrix4x4();
				cameraMatrix.AddTransform(m_Camera.Transformation);

				// Matrix for camera without translation
				cameraMatrix.AddTranslation(RallaLia.PKM.N3DServices.N3DFactory.PrimitivesFactory.CreatePoint3D(
					 -m_Camera.Transformation.Translation.X, -m_Camera.Transformation.Translation.Y,
					 -m_Camera.Transformation.Translation.Z
					));

				var mousePoint = mouseState.Point;

				// Screen Y grows downward, so Y is current minus last while X is last minus
				// current. For example, a move from (10,10) to (14,7) gives (-4,-3,0).
				IPoint3D directionPoint = RallaLia.PKM.N3DServices.N3DFactory.PrimitivesFactory.CreatePoint3D(
					(this.LastMousePoint.X - mousePoint.X), (mousePoint.Y - this.LastMousePoint.Y), 0);

				IPoint3D panDistance = cameraMatrix.MultiplyPoint(directionPoint);

				m_Camera.Pan(panDistance);

				// This is set to true after a pan so the caller repaints, even though the base
				// call returned false.
				invalidate = true;
			}
			finally
			{
				if (theEventHub != null)
				{
					theEventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
				}
			}
			return invalidate;
		}

		public override bool MouseUp(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			base.MouseUp(mouseState);

			// A press and release at the same point records no undo entry.
			if (!CurrentMousePoint.Equals(InitialMousePoint))
			{
				NotifyAfterAction(UndoRedoType.RotateAction, new UndoableActionArgs(CurrentContext,
					new object[]{ (CurrentContext.Cameras.GetByIndex(0) as Camera).Transformation,
						KnowledgeObjectContextState.Pan}
				));
			}

			return false;
		}
	}
}
