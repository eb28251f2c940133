/*
 * Animates the active camera orbiting around its current target until it faces a given point or
 * the center of a hierarchy node, over about two seconds driven by a Windows Forms timer.
 * OrbitToLookAt records the start latitude and longitude, computes the target angles relative to
 * the camera target, and starts the timer. Timer_Tick then interpolates between them and applies
 * each step between LockDisplay and UnlockDisplay events on the context's event hub. m_IsRunning
 * makes new requests no-ops until the last tick sets the exact target angles and raises
 * CameraOrbitCompleted, or a disposed context stops the timer without raising it.
 */
using System;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.Extensibility.N3D;
using ICamera = RallaLia.Extensibility.KnowledgeObject.Camera.ICamera;
using IViewport = RallaLia.Extensibility.KnowledgeObject.IViewport;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.N3DServices;
using RallaLia.PKM.Mobilizer.API.Hierarchy;
using RallaLia.Extensibility.KnowledgeObject.Hierarchy;

namespace RallaLia.PKM.Mobilizer.API.Camera
{
	internal class CameraRotator
	{
		public delegate void CameraOrbitCompletedDelegate(Object sender, EventArgs args);
		public event CameraOrbitCompletedDelegate CameraOrbitCompleted;

		/// <summary>
		/// With DURATION at 2000 ms, a 100 ms interval gives about 20 animation steps.
		/// </summary>
		private int MILLISECONDS_PER_FRAME = 100;
		private int DURATION = 2000;

		private System.Windows.Forms.Timer m_Timer;
		private DateTime m_StartTime;
		private double m_TargetLatitude;
		private double m_TargetLongitude;
		private double m_StartLatitude;
		private double m_StartLongitude;
		/// <summary>
		/// Cleared while a tick is processed and set again at its end; a tick that arrives while it
		/// is false does nothing.
		/// </summary>
		private bool m_HandlingTicks;
		private global::RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext m_Context;

		public void OrbitToLookAt(API.Hierarchy.HierarchyNodeProperties node, global::RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull(node, "node");
			Precondition.ArgumentNotNull(context, "context");

			IPoint3D targetPoint = null;
			// A branch node is aimed at its bounding box center; any other node must be a part
			// node, or the cast throws InvalidCastException.
			if(m_IsRunning == false)
			{
				if(node.Node is IHierarchyBranchNode)
				{
					targetPoint = ComputeLookAtCenter(node.Node as IHierarchyBranchNode);
				}
				else
				{
					targetPoint = ((IHierarchyPartNode)node.Node).Part.WorldTransform.Translation;
				}
				OrbitToLookAt(targetPoint, context);
			}
		}

		public void OrbitToLookAt(IPoint3D targetPoint, global::RallaLia.Extensibility.KnowledgeObject.IKnowledgeObjectContext context)
		{
			Precondition.ArgumentNotNull(targetPoint, "targetPoint");
			Precondition.ArgumentNotNull(context, "context");

			if(m_IsRunning == false)
			{
				m_IsRunning = true;
				// The previous timer is disposed so that only one timer feeds Timer_Tick.
				if(m_Timer != null)
					m_Timer.Dispose();

				m_Context = context;
				m_StartTime = DateTime.Now;

				ICamera camera = m_Context.ActiveViewport.ActiveCamera;

				// The target is copied before the first pan so the restoring pan below uses the
				// original coordinates.
				IPoint3D targetPosition = N3DFactory.PrimitivesFactory.CreatePoint3D(camera.Target.X,
					camera.Target.Y,
					camera.Target.Z);

				// Move camera position to origin
				camera.Pan(N3DFactory.PrimitivesFactory.CreatePoint3D(-targetPosition.X, -targetPosition.Y,
					-targetPosition.Z));

				// These angles are read while the target sits at the origin, so they are measured
				// about the target.
				m_StartLatitude = camera.Latitude;
				m_StartLongitude = camera.Longitude;

				// The look-at point is shifted into the same frame, relative to the camera target.
				SetTargetLatitudeAndLongitude(N3DFactory.PrimitivesFactory.CreatePoint3D(
					targetPoint.X - targetPosition.X, targetPoint.Y - targetPosition.Y,
					targetPoint.Z - targetPosition.Z));

				// Adjust longitude if negative
				if(m_StartLongitude < 0)
					m_StartLongitude += 360;
				// SetTargetLatitudeAndLongitude yields values in (-180, 180]; adding 360 once puts
				// negative values into [0, 360), so the wrap test in Timer_Tick compares values in
				// the same range.
				if(m_TargetLongitude < 0)
					m_TargetLongitude += 360;

				// Restore camera position
				camera.Pan(targetPosition);

				m_Timer = new System.Windows.Forms.Timer();
				m_Timer.Interval = MILLISECONDS_PER_FRAME;
				m_Timer.Tick += new EventHandler(Timer_Tick);
				m_HandlingTicks = true;
				m_Timer.Start();

			}
		}

		private void Timer_Tick(Object sender, EventArgs e)
		{
			// If the context, canvas, viewport or camera is gone, the orbit stops without raising
			// CameraOrbitCompleted.
			if (m_Context == null || m_Context.IsDisposed || 
				m_Context.RenderCanvas == null || m_Context.RenderCanvas.IsDisposed ||
				m_Context.ActiveViewport == null || m_Context.ActiveViewport.IsDisposed ||
				m_Context.ActiveViewport.ActiveCamera == null)
			{
				m_Timer.Stop();
				m_IsRunning = false;
				return;
			}
			// Progress uses wall-clock time, so late ticks skip ahead instead of slowing the
			// animation.
			TimeSpan timeSpan = DateTime.Now - m_StartTime;

			if(m_HandlingTicks)
			{
				ICamera camera = m_Context.ActiveViewport.ActiveCamera;
				IPoint3D cameraTarget = N3DFactory.PrimitivesFactory.CreatePoint3D(camera.Target.X, camera.Target.Y,
					camera.Target.Z);

				// The context must implement IEventAware, because its key selects the event hub
				// used for display locking.
				Invariant.Check((m_Context as IEventAware) != null, "Unsupported type");
				EventHub eventHub = EventHubController.Instance[(m_Context as IEventAware).EventHubKey];

				m_HandlingTicks = false;

				// The final tick applies the exact target angles. If no hub is found, the camera
				// is not moved, but the orbit still ends and the event fires.
				if(timeSpan.TotalMilliseconds >= DURATION)
				{
					if(eventHub != null)
					{
						eventHub.Events[typeof(LockDisplay)].Invoke(this, null);

						// Move camera position to origin
						camera.Pan(N3DFactory.PrimitivesFactory.CreatePoint3D(-cameraTarget.X, -cameraTarget.Y,
							-cameraTarget.Z));
						// Panning the target to the origin first makes the spherical coordinates
						// apply about the target; the order of arguments here is longitude, then
						// latitude.
						m_Context.ActiveViewport.ActiveCamera.SetSphericalCoordinates(m_TargetLongitude, m_TargetLatitude);
						// Restore camera position
						camera.Pan(cameraTarget);

						eventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
					}
					m_Timer.Stop();

					m_IsRunning = false;
					OnCameraOrbitCompleted();
				}
				else
				{
					// This value lies in [0, 1) on this branch.
					double percent = (double) timeSpan.TotalMilliseconds/DURATION;

					double latitude = m_StartLatitude + (m_TargetLatitude - m_StartLatitude)*percent;
					double longitude;
					// Longitude takes the shorter way around. For start 350 and target 10, the
					// else branch gives 350 + 20 * percent, which ends at 370, the same direction
					// as 10; for start 10 and target 350, it gives 10 - 20 * percent, which ends
					// at -10, the same as 350.
					if(Math.Abs(m_TargetLongitude - m_StartLongitude) < 180)
					{
						longitude = m_StartLongitude + (m_TargetLongitude - m_StartLongitude)*percent;
					}
					else
					{
						if(m_TargetLongitude > m_StartLongitude)
						{
							longitude = m_StartLongitude -
										((360 - m_TargetLongitude + m_StartLongitude)*percent);
						}
						else
						{
							longitude = m_StartLongitude +
										((m_TargetLongitude + (360 - m_StartLongitude))*percent);
						}
					}

					// Without a hub this step is skipped, but the timer keeps running.
					if(eventHub != null)
					{
						eventHub.Events[typeof(LockDisplay)].Invoke(this, null);

						// Move camera position to origin
						camera.Pan(N3DFactory.PrimitivesFactory.CreatePoint3D(-cameraTarget.X, -cameraTarget.Y,
							-cameraTarget.Z));
						m_Context.ActiveViewport.ActiveCamera.SetSphericalCoordinates(longitude, latitude);
						// Restore camera position
						camera.Pan(cameraTarget);

						eventHub.Events[typeof(UnlockDisplay)].Invoke(this, null);
					}
				}
				// Set handling back to true, all the above logic statements instantly lead to this one
				m_HandlingTicks = true;
			}
		}

		/// <summary>
		/// Converts a direction vector into longitude and latitude in degrees. For example, (1, 0,
		/// 1) gives atan(1) = 45, plus 90, so longitude 135, and latitude 0. When X is 0, longitude
		/// is 0 for Z &lt;= 0 and 180 otherwise; a vertical or zero vector gets latitude -90 or 90
		/// from the sign of Y.
		/// </summary>
		private void SetTargetLatitudeAndLongitude(IPoint3D target)
		{
			if(target.Z <= 0)
			{
				m_TargetLongitude = 0;
			}
			else
			{
				m_TargetLongitude = 180;
			}
			if(target.X != 0)
			{
				m_TargetLongitude = Math.Atan(Math.Abs(target.Z/target.X))/Math.PI*180;
				if(target.X < 0)
				{
					if(target.Z < 0)
					{
						m_TargetLongitude = -90 + m_TargetLongitude;
					}
					else
					{
						m_TargetLongitude = -90 - m_TargetLongitude;
					}
				}
				else
				{
					if(target.Z > 0)
					{
						m_TargetLongitude += 90;
					}
					else
					{
						m_TargetLongitude = 90 - m_TargetLongitude;
					}
				}
			}
			double lengthXZ = Math.Sqrt(target.X*target.X + target.Z*target.Z);
			if(lengthXZ != 0)
			{
				m_TargetLatitude = Math.Atan(Math.Abs(target.Y/lengthXZ))/Math.PI*180;
				if(target.Y < 0)
					m_TargetLatitude *= -1.0;
			}
			else
			{
				if(target.Y < 0)
				{
					m_TargetLatitude = -90;
				}
				else
				{
					m_TargetLatitude = 90;
				}
			}
		}

		/// <summary>
		/// Returns the midpoint of the node's world bounding box.
		/// </summary>
		private IPoint3D ComputeLookAtCenter(IHierarchyBranchNode branchNode)
		{
			ICube3D box = branchNode.WorldBoundingBox;
			return
				N3DFactory.PrimitivesFactory.CreatePoint3D((box.MaxPoint.X + box.MinPoint.X)/2.0,
					(box.MaxPoint.Y + box.MinPoint.Y)/2.0, (box.MaxPoint.Z + box.MinPoint.Z)/2.0);
		}

		private void OnCameraOrbitCompleted()
		{
			if (CameraOrbitCompleted != null)
			{
				CameraOrbitCompleted(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Set when an orbit starts and cleared only when it completes or its context is gone.
		/// </summary>
		private bool m_IsRunning;
	}
}
