/*
 * Rescales a scene to fit the primary viewport. It multiplies camera zoom, callouts, graphic
 * indicators, newly added outline drawings and animation or task key frames by the ratio of
 * viewport size to the configuration's base region size. Setup runs in OnConfigurationChanged,
 * which the constructor subscribes: it stores the context, reads the auto-scale flag, hooks resize
 * and drawing-added events, captures the startup view and runs a saving scene scale that backs up
 * callouts. Playback start methods back up key frames into scaler lists and scale them. Stop
 * methods write those backups back and clear the lists, and resize events rescale the existing
 * backups without saving again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RallaLia.Extensibility.KnowledgeObject;
using RallaLia.Extensibility.KnowledgeObject.Animations;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.KnowledgeObject.Tasks;
using RallaLia.Extensibility.N3D;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;
using IViewport = RallaLia.Extensibility.KnowledgeObject.IViewport;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.ObjectManagement;
using RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine;
using RallaLia.PKM.Framework.ObjectManagement.CalloutManagement;
using RallaLia.PKM.Framework.ObjectManagement.GraphicDrawingManagement;
using RallaLia.PKM.Framework.ObjectManagement.StartUpManagement;
using RallaLia.PKM.Mobilizer.API.Tasks;
using RallaLia.PKM.Mobilizer.API.UserInterface;

namespace RallaLia.PKM.Mobilizer
{
	internal class ScaleState
	{
		#region Nested types

		/// <summary>
		/// Lowest camera zoom allowed; divided by a reference zoom it gives the lower clamp for a
		/// scale factor.
		/// </summary>
		private static readonly double MinimumZoom = 0.01;

		/// <summary>
		/// Copies a key frame's camera properties and drawings so the frame can be zoom-scaled and
		/// later written back by RestoreData.
		/// </summary>
		private class KeyFrameScaler
		{
			#region Fields

			private readonly KeyFrame m_KeyFrame;

			private readonly List<IGraphicDrawing> m_Drawings;

			#endregion

			#region Constructors

			public KeyFrameScaler(KeyFrame keyFrame)
			{
				Precondition.ObjectNotNull(keyFrame, "keyFrame");

				// If the frame has no camera properties, CameraProperties stays null and Scale's
				// precondition rejects any later call.
				if (keyFrame.CameraProperties != null)
				{
					CameraProperties = new CameraPropertiesDictionary();
					foreach (DictionaryEntry entry in keyFrame.CameraProperties)
					{
						string id = entry.Key as string;
						CameraViewProperties view = (CameraViewProperties) entry.Value;

						CameraProperties.Add(id, view);
					}
				}

				if (keyFrame.GraphicDrawingsInZorder != null)
				{
					m_Drawings = new List<IGraphicDrawing>();
					// Callout boxes are kept as the same objects, while every other drawing must
					// be an OutlineDrawing and is stored as its clone; any other type fails the
					// invariant.
					foreach (IGraphicDrawing drawing in keyFrame.GraphicDrawingsInZorder)
					{
						if (drawing is ICalloutBox)
							m_Drawings.Add(drawing);
						else
						{
							OutlineDrawing shape = drawing as OutlineDrawing;
							Invariant.ObjectNotNull(shape, "shape");
							m_Drawings.Add(shape.Clone() as OutlineDrawing);
						}
					}
				}
				m_KeyFrame = keyFrame;
			}

			#endregion

			#region Methods

			/// <summary>
			/// Writes the captured camera properties and drawing list back onto the frame and
			/// rebuilds its commands; a frame already disposed is left alone.
			/// </summary>
			public void RestoreData()
			{
				Invariant.ObjectNotNull(m_KeyFrame, "m_KeyFrame");
				if (m_KeyFrame.IsDisposed)
					return;

				m_KeyFrame.CameraProperties = CameraProperties;
				m_KeyFrame.GraphicDrawingsInZorder = m_Drawings;
				m_KeyFrame.BuildCommandsFromCurrentState();
			}

			/// <summary>
			/// Writes a new dictionary to the frame in which each view's zoom is multiplied by
			/// scale, then rebuilds the frame's commands from it. For example, zooms 2 and 0.5 with
			/// scale 0.75 become 1.5 and 0.375.
			/// </summary>
			public void Scale(double scale)
			{
				Precondition.ObjectNotNull(m_KeyFrame, "m_KeyFrame");
				Precondition.ObjectNotNull(CameraProperties, "m_CameraProperties");
				Precondition.ArgumentRange((scale > 0), "scale");

				CameraPropertiesDictionary copyDictionary = new CameraPropertiesDictionary();

				foreach (DictionaryEntry entry in CameraProperties)
				{
					string id = entry.Key as string;
					CameraViewProperties view = (CameraViewProperties) entry.Value;
					view.zoom *= scale;
					copyDictionary.Add(id, view);
				}

				m_KeyFrame.CameraProperties = copyDictionary;

				m_KeyFrame.BuildCommandsFromCurrentState();
			}

			#endregion

			#region Properties

			public KeyFrame KeyFrame
			{
				get { return m_KeyFrame; }
			}

			public CameraPropertiesDictionary CameraProperties { get; private set; }

			#endregion
		}

		/// <summary>
		/// Resizes and repositions one outline drawing by a scale factor, relative to the viewport
		/// centre or to its target.
		/// </summary>
		private class ShapeScaler
		{
			#region Fields

			private readonly IOutlineDrawing m_Drawing;

			#endregion

			#region Constructors

			public ShapeScaler(IOutlineDrawing drawing)
			{
				Precondition.ArgumentNotNull(drawing, "callout");

				m_Drawing = drawing;
			}

			#endregion

			#region Methods

			/// <summary>
			/// Size is scaled and truncated to int, e.g. 100x40 at 0.5 gives 50x20. A vertical line
			/// keeps its width and a horizontal line keeps its height, so a line's zero-thickness
			/// side is not scaled.
			/// </summary>
			public void Scale(double scale, IRect2D viewportSize)
			{
				Precondition.ObjectNotNull(m_Drawing, "m_Callout");

				int width = (int) (m_Drawing.AbsoluteCustomRectangle.Width*scale);
				int height = (int) (m_Drawing.AbsoluteCustomRectangle.Height*scale);

				if (m_Drawing is Line2D)
				{
					Line2D line = m_Drawing as Line2D;
					Invariant.ObjectNotNull(line, "line");

					if (line.IsVertical)
						width = m_Drawing.AbsoluteCustomRectangle.Width;

					if (line.IsHorizontal)
						height = m_Drawing.AbsoluteCustomRectangle.Height;
				}

				int left = m_Drawing.AbsoluteCustomLocation.X;
				int top = m_Drawing.AbsoluteCustomLocation.Y;

				// A drawing with no associated part is moved about the viewport centre: with width
				// 800, X 500 and scale 0.5, left is (500-400)*0.5+400 = 450. An attached drawing
				// keeps its location and has its offset from the target scaled instead.
				if (m_Drawing.AssociatedPart == null)
				{
					left = (int) (((m_Drawing.AbsoluteCustomRectangle.X - viewportSize.Width/2)*scale) + viewportSize.Width/2.0);
					top = (int) (((m_Drawing.AbsoluteCustomRectangle.Y - viewportSize.Height/2)*scale) + viewportSize.Height/2.0);
				}
				else
				{
					m_Drawing.OffsetFromTarget = new Point((int)(m_Drawing.OffsetFromTarget.X * scale), (int)(m_Drawing.OffsetFromTarget.Y * scale));
				}
				m_Drawing.AbsoluteCustomRectangle = new Rectangle(left, top, width, height);
			}

			#endregion

			#region Properties

			public IOutlineDrawing Shape
			{
				get { return m_Drawing; }
			}

			#endregion
		}

		/// <summary>
		/// Scales a callout box's offset from its centre, always starting from the offset captured
		/// at construction.
		/// </summary>
		private class CalloutScaler
		{
			#region Fields

			/// <summary>
			/// Offset captured once in the constructor; Scale and ResetCallout both work from it,
			/// so repeated scaling does not compound.
			/// </summary>
			private Point m_CentreOffset;

			#endregion

			#region Constructors

			public CalloutScaler(Callout callout)
			{
				Precondition.ArgumentNotNull(callout, "callout");

				Callout = callout;

				m_CentreOffset = Callout.CalloutBoxCentreOffset;
			}

			#endregion

			#region Methods

			public void ResetCallout()
			{
				Precondition.ObjectNotNull(Callout, "m_Callout");

				Callout.CalloutBoxCentreOffset = m_CentreOffset;
				Callout.UpdateCalloutPosition();
			}

			/// <summary>
			/// With a captured offset of (30, -20) and scale 1.5, the callout gets (45, -30) and
			/// its position is recomputed.
			/// </summary>
			public void Scale(double scale)
			{
				Precondition.ObjectNotNull(Callout, "m_Callout");

				Callout.CalloutBoxCentreOffset = new Point((int) (m_CentreOffset.X*scale), (int) (m_CentreOffset.Y*scale));
				Callout.UpdateCalloutPosition();
			}

			#endregion

			#region Properties

			public Callout Callout { get; private set; }

			#endregion
		}

		#endregion

		#region Fields

		/// <summary>
		/// Last task state seen by the start and stop methods; only a change from None triggers a
		/// backup.
		/// </summary>
		private TaskControllerState m_TaskControllerState = TaskControllerState.None;

		/// <summary>
		/// Backups of the current task's key frames; an empty list means nothing is saved and there
		/// is nothing to restore.
		/// </summary>
		private readonly List<KeyFrameScaler> m_TaskKeyFrameScalers = new List<KeyFrameScaler>();
		/// <summary>
		/// Static, so it is shared by every instance and read by the static ApplyKeyFrameScale; it
		/// is set from the UI controller on each configuration change.
		/// </summary>
		private static bool m_AutoScaleEnabled;
		private bool m_EnableShapeScaling = true;

		private IKnowledgeObjectContext m_Context;

		private readonly List<KeyFrameScaler> m_AnimationKeyFrameScalers = new List<KeyFrameScaler>();
		private PlayerState m_CurrentPlayerState = PlayerState.Stopped;
		/// <summary>
		/// Null until BackUpCalloutData runs; ScaleCallouts requires it, so a saving scene scale
		/// must run before any key frame scale.
		/// </summary>
		private ArrayList m_CalloutScalers;

		/// <summary>
		/// Startup view captured on configuration change; a zoom of 0 is treated as not set by the
		/// scene clamp methods.
		/// </summary>
		private CameraViewProperties m_StartupCameraProperties;
		private readonly Mobilizer m_Mobilizer;

		#endregion

		#region Constructors

		public ScaleState(Mobilizer mobilizer)
		{
			Precondition.ArgumentNotNull(mobilizer, "mobilizer");
			m_Mobilizer = mobilizer;
			// All context-dependent setup happens in the handler, so nothing is scaled until a
			// configuration change arrives.
			mobilizer.ConfigurationChanged += OnConfigurationChanged;
		}

		#endregion

		#region Methods

		#region Static

		/// <summary>
		/// With display frame 1024x768, viewport 800x600 and startup zoom 2, scale is 0.78125 and
		/// the camera zoom becomes 1.5625.
		/// </summary>
		public static void ApplyCameraScale(Size viewportSize, Size displayFrameSize, ICamera camera, double startupCameraZoom)
		{
			Precondition.ArgumentNotNull(viewportSize, "viewportSize");
			Precondition.ArgumentNotNull(displayFrameSize, "displayFrameSize");
			Precondition.ArgumentNotNull(camera, "camera");
			Precondition.ArgumentRange((startupCameraZoom > 0), "StartupCameraZoom");

			double scale = CalculateScale(displayFrameSize, viewportSize);
			camera.Zoom = startupCameraZoom *scale;
		}

		#endregion

		#region Instance

		/// <summary>
		/// Saving first restores and clears any earlier backup, then captures the current
		/// animation's key frames before scaling them. Without saving, the existing backups are
		/// rescaled from the sizes current now.
		/// </summary>
		public void ApplyAnimationScale(bool saveCurrentState)
		{
			if (!m_AutoScaleEnabled)
				return;

			m_EnableShapeScaling = true;
			if (saveCurrentState)
			{
				if (m_AnimationKeyFrameScalers != null)
					RestoreKeyFrameData(m_AnimationKeyFrameScalers);

				BackUpAnimationData();
			}

			ApplyKeyFrameScale(saveCurrentState, m_AnimationKeyFrameScalers);
		}

		public void ApplyTaskScale(bool saveCurrentState)
		{
			if (!m_AutoScaleEnabled)
				return;

			m_EnableShapeScaling = true;
			if (saveCurrentState)
			{
				if (m_TaskKeyFrameScalers != null)
					RestoreKeyFrameData(m_TaskKeyFrameScalers);

				BackUpTaskData();
			}
			ApplyKeyFrameScale(saveCurrentState, m_TaskKeyFrameScalers);
		}

		/// <summary>
		/// The scale is clamped so the startup zoom times scale stays between MinimumZoom and the
		/// camera's maximum. For example, with startup zoom 2 and maximum scaling 8, the scale lies
		/// between 0.005 and 4.
		/// </summary>
		public void ApplySceneScale(bool saveCurrentState)
		{
			if (!m_AutoScaleEnabled)
				return;

			Invariant.ObjectNotNull(m_Context, "m_Context");
			m_EnableShapeScaling = true;
			if (saveCurrentState)
				SaveSceneState();

			Size viewportSize = new Size(m_Context.PrimaryViewport.Size.Width, m_Context.PrimaryViewport.Size.Height);
			Size displayFrameSize = m_Context.ActiveConfiguration.CameraDataManager.BaseRegionSize;
			
			double scale = CalculateScale(displayFrameSize, viewportSize);

			double maxScale = GetMaximumSceneScale();
			double minScale = GetMinimumSceneScale();
			if (scale > maxScale)
				scale = maxScale;
			else if (scale < minScale)
				scale = minScale;

			LockDisplay();
			try
			{
				ScaleCallouts(scale);
				ScaleStartUpCamera(scale);
				ScaleSceneGrphicIndicator(scale);
			}
			finally
			{
				UnlockDisplay();
			}
		}

		/// <summary>
		/// Works on the result of frame.Clone() and returns that, so the passed frame is left as it
		/// is. When auto-scale is off the frame is returned at once, without checks.
		/// </summary>
		public static KeyFrame ApplyKeyFrameScale(KeyFrame frame, IViewport viewport, Size displayFrameSize)
		{
			if (!m_AutoScaleEnabled)
				return frame;
			Precondition.ArgumentNotNull(viewport, "viewport");

			Size viewportSize = new Size(viewport.Size.Width, viewport.Size.Height);
			double scale = CalculateScale(displayFrameSize, viewportSize);

			KeyFrameScaler scaler = new KeyFrameScaler(frame.Clone() as KeyFrame);

			scale = CheckScalingRange(scale, new List<KeyFrameScaler> {scaler}, viewport);

			// The active camera zoom is multiplied only while the key frame is scaled and is put
			// back in finally, even if scaling throws.
			double cameraZoom = viewport.ActiveCamera.Zoom;
			try
			{
				viewport.ActiveCamera.Zoom *= scale;
				scaler.Scale(scale);
			}
			finally
			{
				viewport.ActiveCamera.Zoom = cameraZoom;
			}

			return scaler.KeyFrame;
		}


		public void StartAnimationPlaybackScaling()
		{
			if (!m_AutoScaleEnabled)
				return;

			Precondition.ObjectNotNull(m_Context, "m_Context");
			Invariant.ObjectNotNull(m_Mobilizer.EventHubKey, "m_Mobilizer.EventHubKey");

			// The state is set to Playing before the check, so resuming from Paused updates the
			// state but takes no new backup.
			PlayerState oldState = m_CurrentPlayerState;
			m_CurrentPlayerState = PlayerState.Playing;

			if (oldState != PlayerState.Stopped)
				return;

			List<string> animationIdList = m_Context.ActiveConfiguration.AnimationManager.ListOfAnimationIDs;
			string availableID = m_Mobilizer.AnimationManager.Player.Engine.CurrentKeyFrameDictionary.ID;
			// Only animations listed in the active configuration are scaled; any other playing
			// dictionary is left as it is.
			if (!animationIdList.Contains(availableID))
				return;

			ApplyAnimationScale(true);
		}

		/// <summary>
		/// Returns the state to Stopped and writes the saved key frames back; this runs even when
		/// auto-scale is off, so backups taken earlier are still restored.
		/// </summary>
		public void StopAnimationPlaybackScaling()
		{
			if (m_CurrentPlayerState != PlayerState.Stopped)
			{
				m_CurrentPlayerState = PlayerState.Stopped;
				if (m_AnimationKeyFrameScalers.Count > 0)
					RestoreKeyFrameData(m_AnimationKeyFrameScalers);
			}
		}

		public void StartTaskPlaybackScaling()
		{
			if (!m_AutoScaleEnabled)
				return;

			TaskControllerState oldState = m_TaskControllerState;
			m_TaskControllerState = TaskControllerState.Started;

			if (oldState != TaskControllerState.None)
				return;

			ApplyTaskScale(true);
		}

		public void StopTaskPlaybackScaling()
		{
			if (m_TaskControllerState != TaskControllerState.None)
			{
				m_TaskControllerState = TaskControllerState.None;
				if (m_TaskKeyFrameScalers.Count > 0)
					RestoreKeyFrameData(m_TaskKeyFrameScalers);
			}
		}

		#endregion
		#endregion

		#region Event Handlers

		/// <summary>
		/// On canvas resize, key frames are rescaled only while playback or a task is active and
		/// backups exist, using the backups already saved.
		/// </summary>
		private void OnRenderCanvasSizeChanged(object sender, EventArgs e)
		{
			if (!m_AutoScaleEnabled || m_Context == null || m_Context.ActiveConfiguration == null)
				return;

			m_Context.PrimaryDisplay.LockDisplay();
			try
			{
				m_EnableShapeScaling = true;
				if (m_AnimationKeyFrameScalers.Count > 0)
				{
					if (m_CurrentPlayerState == PlayerState.Playing || m_CurrentPlayerState == PlayerState.Paused)
						ApplyAnimationScale(false);
				}

				if (m_TaskKeyFrameScalers.Count > 0)
				{
					if (m_TaskControllerState == TaskControllerState.Started || m_TaskControllerState == TaskControllerState.Paused)
						ApplyTaskScale(false);
				}
			}
			finally
			{
				m_Context.PrimaryDisplay.UnlockDisplay();
			}
		}

		/// <summary>
		/// Handlers are detached from the old context's canvas and drawing manager before the new
		/// context is stored, so repeated configuration changes do not stack subscriptions. If the
		/// mobilizer has no context, the old one is kept.
		/// </summary>
		private void OnConfigurationChanged(object sender, string configuration)
		{
			Invariant.ObjectNotNull(m_Mobilizer, "m_Mobilizer");
			if (m_Context != null)
			{
				if (m_Context.RenderCanvas != null)
				{
					Invariant.Check(m_Context.RenderCanvas is Control, "Unsupported type");
					(m_Context.RenderCanvas as Control).SizeChanged -= OnRenderCanvasSizeChanged;
				}
				
				if (m_Context.ActiveConfiguration != null && m_Context.ActiveConfiguration.DrawingManager != null)
					m_Context.ActiveConfiguration.DrawingManager.Added -= OnDrawingAdded;

			}
			if (m_Mobilizer.KnowledgeObjectContext != null)
			{
				m_Context = m_Mobilizer.KnowledgeObjectContext;
				UserInterfaceController uiController = (UserInterfaceController)m_Mobilizer.UserInterfaceController;
				m_AutoScaleEnabled = uiController.AutoScaleEnabled;

				// Resize and drawing-added handlers are attached only when auto-scale is on, while
				// the startup view is captured in every case.
				if (m_AutoScaleEnabled)
				{
					Invariant.Check(m_Context.RenderCanvas is Control, "Unsupported type");
					(m_Context.RenderCanvas as Control).SizeChanged += OnRenderCanvasSizeChanged;
					m_Context.ActiveConfiguration.DrawingManager.Added += OnDrawingAdded;
				}

				ViewReference view = (ViewReference) m_Context.ActiveConfiguration.StartUpDataManager.StartUpState.ActiveView;

				m_StartupCameraProperties.latitude = view.Latitude;
				m_StartupCameraProperties.longitude = view.Longitude;
				m_StartupCameraProperties.rotation = view.Rotation;
				m_StartupCameraProperties.zoom = view.Zoom;
				m_StartupCameraProperties.target = view.Target;

				// Saving here backs up callouts, which the later key frame scaling paths depend
				// on.
				ApplySceneScale(true);
			}
		}

		/// <summary>
		/// A newly added drawing is scaled by the viewport ratio. While an animation plays or a
		/// task runs with backups, the ratio is clamped by those key frames' limits; otherwise the
		/// raw ratio is used.
		/// </summary>
		private void OnDrawingAdded(object sender, IOutlineDrawingEventArgs args)
		{
			if (m_AutoScaleEnabled && m_EnableShapeScaling)
			{
				var viewportSize = new Size(m_Context.PrimaryViewport.Size.Width, m_Context.PrimaryViewport.Size.Height);
				Size displayFrameSize = m_Context.ActiveConfiguration.CameraDataManager.BaseRegionSize;
				
				double scale = CalculateScale(displayFrameSize, viewportSize);

				if (m_AnimationKeyFrameScalers.Count > 0 && m_Context.ActiveConfiguration.AnimationManager.Player.CurrentState == PlayerState.Playing)
				{
					scale = CheckScalingRange(scale, m_AnimationKeyFrameScalers, m_Context.PrimaryViewport);
				}
				else if (m_TaskKeyFrameScalers.Count > 0 && m_Mobilizer.TaskController.State == TaskControllerState.Started)
				{
					scale = CheckScalingRange(scale, m_TaskKeyFrameScalers, m_Context.PrimaryViewport);
				}
				ScaleShapes(scale, new ShapeScaler(args.OutlineDrawing));
			}
		}

		#endregion

		#region Utils
		/// <summary>
		/// needsScaled is true only when a backup was just taken. Then the camera zoom is
		/// multiplied for the duration of the scaling and restored in finally.
		/// </summary>
		private void ApplyKeyFrameScale(bool needsScaled, IList<KeyFrameScaler> keyframes)
		{
			Invariant.ObjectNotNull(m_Context, "m_Context");

			double scale = CalculateScale(m_Context.ActiveConfiguration.CameraDataManager.BaseRegionSize,
			                              new Size(m_Context.PrimaryViewport.Size.Width, m_Context.PrimaryViewport.Size.Height));

			scale = CheckScalingRange(scale, keyframes, m_Context.PrimaryViewport);
			double oldZoom = m_Context.PrimaryViewport.ActiveCamera.Zoom;

			try
			{
				LockDisplay();

				if (needsScaled)
					m_Context.PrimaryViewport.ActiveCamera.Zoom *= scale;

				ScaleCallouts(scale);
				ScaleSceneGrphicIndicator(scale);
				ScaleKeyFrames(scale, keyframes);
			}
			finally
			{
				if (needsScaled)
					m_Context.PrimaryViewport.ActiveCamera.Zoom = oldZoom;

				UnlockDisplay();
			}
		}

		private void SaveSceneState()
		{
			Invariant.ObjectNotNull(m_Context, "m_Context");
			BackUpCalloutData();
		}

		#region Static

		/// <summary>
		/// Returns the smaller of the width and height ratios so the base region fits inside the
		/// viewport. With 1024x768 into 800x700, the results are 0.78125 and about 0.911, so
		/// 0.78125 is returned. A zero frame dimension gives an infinite ratio.
		/// </summary>
		private static double CalculateScale(Size displayFrameSize, Size viewportSize)
		{
			double scaleWidth = (double) viewportSize.Width/displayFrameSize.Width;
			double scaleHeight = (double) viewportSize.Height/displayFrameSize.Height;

			return Math.Min(scaleWidth, scaleHeight);
		}

		/// <summary>
		/// The minimum is applied after the maximum, so it wins when the two conflict. For example,
		/// scale 5 with limits 0.01 and 3 gives 3. An empty list gives double.MaxValue for both
		/// limits, so the result is double.MaxValue.
		/// </summary>
		private static double CheckScalingRange(double scale, IList<KeyFrameScaler> keyframes, IViewport viewport)
		{
			double maxScale = GetMaximumKeyFrameScale(keyframes, viewport);
			double minScale = GetMinimumKeyFrameScale(keyframes);
			scale = Math.Min(maxScale, scale);
			scale = Math.Max(minScale, scale);
			return scale;
		}

		#endregion

		#region Instance

		/// <summary>
		/// Raises the LockDisplay event on the context's event hub; if no hub is registered for the
		/// key, nothing happens.
		/// </summary>
		private void LockDisplay()
		{
			EventHub eventHub = EventHubController.Instance[m_Context.EventHubKey];
			if (eventHub != null)
				eventHub.Events[typeof (LockDisplay)].Invoke(this, null);
		}

		private void UnlockDisplay()
		{
			EventHub eventHub = EventHubController.Instance[m_Context.EventHubKey];
			if (eventHub != null)
				eventHub.Events[typeof (UnlockDisplay)].Invoke(this, null);
		}

		/// <summary>
		/// Sets the zoom from the saved startup zoom rather than the current one, so repeated calls
		/// do not compound.
		/// </summary>
		private void ScaleStartUpCamera(double scale)
		{
			Precondition.ArgumentRange((scale > 0), "scale");
			Invariant.ObjectNotNull(m_Context, "m_Context");
			Invariant.Check(m_StartupCameraProperties.zoom != 0, "m_StartupCameraProperties is not set");

			m_Context.PrimaryViewport.ActiveCamera.Zoom = m_StartupCameraProperties.zoom*scale;
		}

		/// <summary>
		/// Ratio of the camera's maximum scaling for this context to the startup zoom, e.g. 8 / 2 =
		/// 4.
		/// </summary>
		private double GetMaximumSceneScale()
		{
			Precondition.ObjectNotNull(m_Context, "m_Context");
			Precondition.Check(m_StartupCameraProperties.zoom != 0, "Startup Camera Properties are not set.");

			return m_Context.PrimaryViewport.ActiveCamera.GetMaxScaling(m_Context)/m_StartupCameraProperties.zoom;
		}

		private double GetMinimumSceneScale()
		{
			Precondition.Check(m_StartupCameraProperties.zoom != 0, "Startup Camera Properties are not set.");
			return MinimumZoom/m_StartupCameraProperties.zoom;
		}

		#endregion
		#region Static

		private static double GetMaximumKeyFrameScale(IEnumerable<KeyFrameScaler> keyframes, IViewport viewport)
		{
			Precondition.ObjectNotNull(keyframes, "keyframes");
			// Takes the smallest per-frame limit. An empty list returns double.MaxValue.
			double minimum = double.MaxValue;

			foreach (KeyFrameScaler scaler in keyframes)
			{
				double currentMinimum = GetMaximumScaleWithCameraProperties(scaler.CameraProperties, viewport);
				minimum = Math.Min(minimum, currentMinimum);
			}

			return minimum;
		}

		private static double GetMinimumKeyFrameScale(IEnumerable<KeyFrameScaler> keyframes)
		{
			Precondition.ObjectNotNull(keyframes, "keyframes");
			double minimum = double.MaxValue;

			foreach (KeyFrameScaler scaler in keyframes)
			{
				double currentMinimum = GetMinimumScaleWithCameraProperties(scaler.CameraProperties);
				minimum = Math.Min(minimum, currentMinimum);
			}

			return minimum;
		}

		/// <summary>
		/// Uses the largest zoom among the frame's views so that even the most zoomed view stays
		/// within the camera's maximum. An empty dictionary leaves zoom at 0, and the division then
		/// gives infinity.
		/// </summary>
		private static double GetMaximumScaleWithCameraProperties(CameraPropertiesDictionary camProperties, IViewport viewport)
		{
			Precondition.ArgumentNotNull(viewport, "viewport");
			double zoom = 0;
			
			foreach (DictionaryEntry entry in camProperties)
			{
				CameraViewProperties currentView = (CameraViewProperties) entry.Value;
				if (currentView.zoom > zoom)
					zoom = currentView.zoom;
			}
			return viewport.ActiveCamera.GetMaxScaling(null)/zoom;
		}

		/// <summary>
		/// Uses the smallest zoom so no view drops below MinimumZoom: with zooms 0.5 and 2 the
		/// result is 0.01 / 0.5 = 0.02.
		/// </summary>
		private static double GetMinimumScaleWithCameraProperties(CameraPropertiesDictionary camProperties)
		{
			double zoom = double.MaxValue;

			foreach (DictionaryEntry entry in camProperties)
			{
				CameraViewProperties currentView = (CameraViewProperties) entry.Value;
				if (currentView.zoom < zoom)
					zoom = currentView.zoom;
			}

			return MinimumZoom/zoom;
		}

		#endregion
		#region Instance

		private void ScaleSceneGrphicIndicator(double scale)
		{
			Precondition.ArgumentRange((scale > 0), "scale");
			Invariant.ObjectNotNull(m_Context, "m_Context");

			m_Context.GraphicIndicatorManager.Scale(scale);
		}

		/// <summary>
		/// The drawing is hidden while its rectangle changes and shown again afterwards, inside a
		/// display lock.
		/// </summary>
		private void ScaleShapes(double scale, ShapeScaler shapeScalers)
		{
			Precondition.ArgumentRange((scale > 0), "scale");
			Invariant.ObjectNotNull(m_Context, "m_Context");

			LockDisplay();
			try
			{
				((OutlineDrawing) shapeScalers.Shape).Visible = false;
				shapeScalers.Scale(scale, m_Context.PrimaryViewport.Size);
				((OutlineDrawing) shapeScalers.Shape).Visible = true;
			}
			finally
			{
				UnlockDisplay();
			}
		}

		private void ScaleCallouts(double scale)
		{
			Precondition.ArgumentRange((scale > 0), "scale");
			Invariant.ObjectNotNull(m_Context, "m_Context");
			Invariant.ObjectNotNull(m_CalloutScalers, "m_CalloutScalers");

			LockDisplay();
			try
			{
				foreach (CalloutScaler scaler in m_CalloutScalers)
					scaler.Scale(scale);
			}
			finally
			{
				UnlockDisplay();
			}
		}

		/// <summary>
		/// Replaces any earlier backup with one scaler per callout, each capturing that callout's
		/// current offset.
		/// </summary>
		private void BackUpCalloutData()
		{
			Invariant.ObjectNotNull(m_Context, "m_Context");
			ICalloutCollection callouts = m_Context.CalloutManager.Callouts;

			m_CalloutScalers = new ArrayList(callouts.Count);

			foreach (Callout callout in callouts)
				m_CalloutScalers.Add(new CalloutScaler(callout));
		}

		/// <summary>
		/// Scales the graphic indicator manager and then every backed-up key frame under one
		/// display lock.
		/// </summary>
		private void ScaleKeyFrames(double scale, IEnumerable<KeyFrameScaler> keyframes)
		{
			Precondition.ArgumentRange((scale > 0), "scale");
			Invariant.ObjectNotNull(keyframes, "keyframes");

			LockDisplay();
			try
			{
				m_Context.GraphicIndicatorManager.Scale(scale);

				foreach (KeyFrameScaler scaler in keyframes)
				{
					Invariant.ObjectNotNull(scaler.KeyFrame, "frame.KeyFrame");
					scaler.Scale(scale);
				}
			}
			finally
			{
				UnlockDisplay();
			}
		}

		/// <summary>
		/// Clearing after restoring leaves the list empty, which the stop and resize paths read as
		/// nothing saved.
		/// </summary>
		private void RestoreKeyFrameData(IList<KeyFrameScaler> keyframes)
		{
			Precondition.ObjectNotNull(keyframes, "keyframes");

			foreach (KeyFrameScaler scaler in keyframes)
				scaler.RestoreData();

			keyframes.Clear();
		}

		/// <summary>
		/// One scaler is made for each key frame in the engine's current dictionary, replacing any
		/// earlier animation backup.
		/// </summary>
		private void BackUpAnimationData()
		{
			Invariant.ObjectNotNull(m_Mobilizer.AnimationController, "m_Mobilizer.AnimationController");
			Precondition.ObjectNotNull(m_Mobilizer.AnimationManager.Player.Engine.CurrentKeyFrameDictionary, "m_Mobilizer.AnimationManager.Player.Engine.CurrentKeyFrameDictionary");

			IKeyFrameDictionary animation = m_Mobilizer.AnimationManager.Player.Engine.CurrentKeyFrameDictionary;
			Invariant.ObjectNotNull(animation, "animation");

			m_AnimationKeyFrameScalers.Clear();

			foreach (KeyFrame keyFrame in animation.Values)
				m_AnimationKeyFrameScalers.Add(new KeyFrameScaler(keyFrame));
		}

		/// <summary>
		/// Backs up the task's start state from the task manager, then each step's start and end
		/// state where present. A state that is not a KeyFrame reaches the scaler constructor as
		/// null and fails its precondition.
		/// </summary>
		private void BackUpTaskData()
		{
			Invariant.ObjectNotNull(m_Mobilizer.TaskController, "m_Mobilizer.TaskController");
			Precondition.ObjectNotNull(m_Mobilizer.TaskController.CurrentTask, "m_Mobilizer.TaskController.CurrentTask");

			ITask task = m_Context.ActiveConfiguration.TaskDataManager.GetTask(m_Mobilizer.TaskController.CurrentTask.ID);

			m_TaskKeyFrameScalers.Clear();
			m_TaskKeyFrameScalers.Add(new KeyFrameScaler(m_Mobilizer.TaskManager.Tasks.GetValue(task.ID).StartState as KeyFrame));

			foreach (ITaskStep step in task.StepPlaylist)
			{
				if (step.StartState != null)
					m_TaskKeyFrameScalers.Add(new KeyFrameScaler(step.StartState as KeyFrame));

				if (step.EndState != null)
					m_TaskKeyFrameScalers.Add(new KeyFrameScaler(step.EndState as KeyFrame));
			}
		}

		#endregion

		#endregion
	}
}
