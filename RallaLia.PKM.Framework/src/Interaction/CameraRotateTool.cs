/*
 * Rotates the active camera about its target as the mouse drags. MouseDown sends the camera's
 * transformation as the undo "before" state. Each MouseMove maps the previous and current cursor
 * positions into world space at a fixed zoom, turns their difference into an axis and angle, and
 * applies the rotation. MouseUp sends the "after" state only if the cursor ended somewhere other
 * than where it was pressed. Display updates are locked around each rotation step.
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

	public class CameraRotateTool : InteractionTool
	{
		/// <summary>
		/// Read once from the active viewport at construction; MouseMove rotates this instance.
		/// </summary>
		private ICamera m_Camera;

		// This value will be used to scale back the reference zoom value
		private static readonly double StandardZoom = 100;
		// How sensitive the tool will respond to the mouse movement
		private static readonly double MouseSensitivityLevel = 0.8;
		// This value will correctly scale the rotation angle
		private static readonly double RotationAngleScale = 0.5;

		internal CameraRotateTool(IKnowledgeObjectContext knowledgeObjectContext) :
			base(knowledgeObjectContext)
		{
			Precondition.Check(knowledgeObjectContext != null, "Invalid knowledge object context given to CameraRotateTool.");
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
			base.MouseDown(mouseState);

			// Copies camera 0's current transformation into a separate matrix, which is sent as
			// the state to return to on undo.
			IMatrix4x4 matrix = N3DFactory.PrimitivesFactory.CreateMatrix4x4();
			matrix.AddTransform((CurrentContext.Cameras.GetByIndex(0) as ICamera).Transformation);
			NotifyBeforeAction(UndoRedoType.ManipulateCameraAction, new UndoableActionArgs(CurrentContext,
				new object[]{ matrix }
			));
			return false;
		}

		public override bool MouseMove(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			// Skips moves made before any press has set the initial point.
			if (InitialMousePoint.Equals(Point.Empty))
			{
				return false;
			}

			Precondition.Check(m_Camera != null, "Invalid camera given.");
			// The base call shifts the previous current point into LastMousePoint, so the check
			// below compares consecutive positions. It returns false, so nothing is invalidated
			// unless a rotation happens.
			bool invalidate = base.MouseMove(mouseState);

			Point currPoint = mouseState.Point;

			// if mouse has moved
			if (currPoint != this.LastMousePoint)
			{
				EventHub theEventHub = EventHubController.Instance[this.EventHubKey];
				// Restored in the finally block, so the temporary zoom never outlives this step
				// even if a transform throws.
				double previousZoomValue = m_Camera.Zoom;

				try
				{
					if (theEventHub != null)
					{
						theEventHub.Events[typeof(LockDisplay)].Invoke(this, null);
					}

					// 1. Set zoom value as though it is 100
					m_Camera.Zoom = StandardZoom;

					// 2. Map the last mouse point and current mouse point coordinates from device space to world space
					IPoint3D lastPoint = m_Camera.Transformation.MultiplyPoint(
						N3DFactory.PrimitivesFactory.CreatePoint3D(this.LastMousePoint.X, -this.LastMousePoint.Y, 0));

					// Y is negated here as for the last point above, flipping the screen's
					// downward-growing Y axis.
					IPoint3D currentPoint = m_Camera.Transformation.MultiplyPoint(
						N3DFactory.PrimitivesFactory.CreatePoint3D(currPoint.X, -currPoint.Y, 0));

					// 3. Find the normal vector to the camera direction
					IPoint3D cameraDirection = m_Camera.Direction;
					// Normalised so that the cross product below is scaled only by the mouse
					// delta.
					cameraDirection.Normalize();

					double dTheta = 0;

					// The world-space drag, scaled by the sensitivity factor 0.8.
					IPoint3D deltaPoint = N3DFactory.PrimitivesFactory.CreatePoint3D(
						(currentPoint.X - lastPoint.X) * MouseSensitivityLevel,
						(currentPoint.Y - lastPoint.Y) * MouseSensitivityLevel,
						(currentPoint.Z - lastPoint.Z) * MouseSensitivityLevel
						);

					// Cross product of the drag and the view direction, giving an axis
					// perpendicular to both. For a drag of (10, 0, 0) looking along (0, 0, 1), it
					// is (0, -10, 0), normalised to (0, -1, 0).
					IPoint3D rotationAxis = N3DFactory.PrimitivesFactory.CreatePoint3D(
						(deltaPoint.Y * cameraDirection.Z) - (deltaPoint.Z * cameraDirection.Y),
						(deltaPoint.Z * cameraDirection.X) - (deltaPoint.X * cameraDirection.Z),
						(deltaPoint.X * cameraDirection.Y) - (deltaPoint.Y * cameraDirection.X)
						);

					if (rotationAxis.X != 0 || rotationAxis.Y != 0 || rotationAxis.Z != 0)
					{
						rotationAxis.Normalize();

						// The angle is the negated drag length. The drag above gives -10, which
						// the scale below halves to -5.
						dTheta = -Math.Sqrt((deltaPoint.X * deltaPoint.X)
										  + (deltaPoint.Y * deltaPoint.Y)
										  + (deltaPoint.Z * deltaPoint.Z));
					}
					// if the cam direction multiply by the rot axis gives 0, that means that both have the same direction
					// meaning the axis of rotation is in fact the camera direction
					else
					{
						// Any fixed axis works here because dTheta stays 0, so the camera does not
						// turn.
						rotationAxis.Set(0, 0, 1.0);
					}
					dTheta *= RotationAngleScale;

					// 4. Rotate camera around its target
					IPoint3D translationVector =
						N3DFactory.PrimitivesFactory.CreatePoint3D(-m_Camera.Target.X, -m_Camera.Target.Y, -m_Camera.Target.Z);
					// Translating the target to the origin, rotating, then translating back keeps
					// the target fixed while the camera swings around it.
					var matrix = m_Camera.Transformation;
					matrix.AddTranslation(translationVector);
					matrix.AddRotation(rotationAxis, dTheta);
					matrix.AddTranslation(m_Camera.Target);

					// Assigned back so the camera takes the composed matrix.
					m_Camera.Transformation = matrix;
					invalidate = true;
				}
				finally
				{
					m_Camera.Zoom = previousZoomValue;
					if (theEventHub != null)
					{
						theEventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
					}
				}
			}
			return invalidate;
		}

		public override bool MouseUp(MouseState mouseState)
		{
			Precondition.ArgumentNotNull(mouseState, "mouseState");

			base.MouseUp(mouseState);

			// A click without movement records no undo step.
			if (!CurrentMousePoint.Equals(InitialMousePoint))
			{
				// Uses the same camera index as MouseDown, so the before and after states describe
				// the same camera.
				NotifyAfterAction(UndoRedoType.RotateAction, new UndoableActionArgs(CurrentContext,
					new object[]{ (CurrentContext.Cameras.GetByIndex(0) as ICamera).Transformation,
						KnowledgeObjectContextState.Rotate}
				));
			}

			return false;
		}
	}
}
