/*
 * Interpolates between two transformation matrices and between two camera views for animation.
 * InterpolateMatrix4x4 splits each matrix into translation, per-axis scale and rotation. It blends
 * translation and scale linearly, and blends rotation by turning the start rotation about the
 * relative axis through a fraction of the relative angle. InterpolateCamera uses the camera itself
 * as a converter: it applies each view through the ChangeCameraProperties event, reads back the
 * camera transformation, blends the two matrices, sets the blend on the camera, and reads the
 * resulting view values. While it does this the display is locked and events are suppressed, and
 * afterwards the camera's original view is reapplied in a finally block.
 */
using System;
using RallaLia.PKM.N3DServices;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility.KnowledgeObject.Camera;
using RallaLia.PKM.Framework.ObjectManagement.CameraManagement;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;
using RallaLia.PKM.Framework.Utility;

namespace RallaLia.PKM.Framework.ObjectManagement.AnimationManagement.Engine
{
	/// <summary>
	/// Contains utility methods that allow to speedup development of animator engines.
	/// </summary>
	internal static class TweeningUtilities
	{

		/// <summary>
		/// Interpolates transformation between two given transformation matrices.
		/// </summary>
		public static IMatrix4x4 InterpolateMatrix4x4(IMatrix4x4 transform1, IMatrix4x4 transform2, double keypoint)
		{

			// Equal inputs return before the keypoint check, so an out-of-range keypoint is
			// accepted in that case; a clone is returned so the caller never receives its own
			// input object.
			if (transform1.Equals(transform2))
			{
				return transform1.Clone();
			}
			
			Precondition.Check(keypoint >= 0 && keypoint <= 1,
					"Illegal keypoint value for IntrepolateMatrix4x4."
				+ "Keypoint must be between 0 and 1.0.");

			// Clones are used because scale and translation are stripped from m1 and m2 in place
			// below.
			IMatrix4x4 m1 = transform1.Clone();
			IMatrix4x4 m2 = transform2.Clone();
	
			//PositionM
			IPoint3D m1_pos = m1.Translation;
			IPoint3D m2_pos = m2.Translation;
			// Translation delta, blended linearly at the end; e.g. x from 2 to 6 at keypoint 0.25
			// gives 2 + 4 * 0.25 = 3.
			double disvec_x = m2_pos.X - m1_pos.X;
			double disvec_y = m2_pos.Y - m1_pos.Y;
			double disvec_z = m2_pos.Z - m1_pos.Z;

			//ScaleM
			IPoint3D m1_sca = GetScaling(m1);
			IPoint3D m2_sca = GetScaling(m2);

            IPoint3D dis_sca = Subtract(m2_sca, m1_sca);

			// Per-axis linear blend of column lengths; e.g. scale 1 to 3 at keypoint 0.5 gives 2.
			IPoint3D desiredScaling = N3DFactory.PrimitivesFactory.CreatePoint3D(
				m1_sca.X + dis_sca.X * keypoint,
				m1_sca.Y + dis_sca.Y * keypoint,
				m1_sca.Z + dis_sca.Z * keypoint);

			// Reciprocal column lengths are applied to divide out each matrix's scale before the
			// rotation is extracted; a zero-length column gives an infinite double factor, not an
			// exception.
			IPoint3D inv_m1_sca = N3DFactory.PrimitivesFactory.CreatePoint3D(
				1 / m1_sca.X, 1 / m1_sca.Y, 1 / m1_sca.Z);
			m1.AddScaling(inv_m1_sca);

			inv_m1_sca = N3DFactory.PrimitivesFactory.CreatePoint3D(
				1 / m2_sca.X, 1 / m2_sca.Y, 1 / m2_sca.Z);
			m2.AddScaling(inv_m1_sca);
			
			// Clearing rows 0 to 2 of column 3 removes translation, so the inverse and product
			// below involve rotation only.
			m1.Set(0, 3, 0);
			m1.Set(1, 3, 0);
			m1.Set(2, 3, 0);

			m2.Set(0, 3, 0);
			m2.Set(1, 3, 0);
			m2.Set(2, 3, 0);			
			
			//RotateM
			IMatrix4x4 m1inv = m1.Inverse();
			AssertMatrixValidity(m1inv);
			m1inv.AddTransform(m2);
			AssertMatrixValidity(m1inv);
			
			// Convert 3x3 rotation matrix to axis angle representation
			IPoint3D axis = N3DFactory.PrimitivesFactory.CreatePoint3D(
					0, 0, 0);

			double angle = 0;
			// A rotation matrix has trace 1 + 2cos(angle), so this recovers the cosine; e.g.
			// identity has trace 3, cosa 1 and angle 0.
			double cosa = (m1inv.Get(0, 0) +
				m1inv.Get(1, 1) +
				m1inv.Get(2, 2) - 1) / 2.0;

			// Rounding can push cosa slightly outside [-1, 1], where Acos returns NaN.
			if (cosa > 1)
				cosa = 1;
			else
				if (cosa < -1)
					cosa = -1;

			double ang = System.Math.Acos(cosa);

			// AddRotation below receives this angle in degrees.
			angle = (ang * 180.0) / System.Math.PI;

			// Below about 0.005 radians the axis is ill-defined and the turn is negligible, so any
			// unit axis serves.
			if (System.Math.Abs(ang) < 0.005)
			{ 
				//Consider angle to be 0
				axis.Set(1, 0, 0);
			}
			else if (System.Math.PI - ang < 0.005)
			{
				// Near 180 degrees the antisymmetric part vanishes, so the axis is taken from the
				// symmetric part, which equals 2 * axis * axis^T - I at exactly 180 degrees.
				double xx = (m1inv.Get(0, 0) + 1) / 2.0;
				double yy = (m1inv.Get(1, 1) + 1) / 2.0;
				double zz = (m1inv.Get(2, 2) + 1) / 2.0;
				double xy = (m1inv.Get(0, 1) + m1inv.Get(1, 0)) / 4.0;
				double xz = (m1inv.Get(0, 2) + m1inv.Get(2, 0)) / 4.0;
				double yz = (m1inv.Get(1, 2) + m1inv.Get(2, 1)) / 4.0;
				// The largest diagonal term is used to avoid dividing by a tiny square root; e.g.
				// 180 degrees about z gives xx = 0, yy = 0, zz = 1, so az = 1 and the axis is (0,
				// 0, 1).
				if (xx >= yy && xx >= zz)
				{
					double ax = System.Math.Sqrt(xx);
					axis.Set(ax, xy / ax, xz / ax);
				}
				else if (yy >= zz)
				{
					double ay = System.Math.Sqrt(yy);
					axis.Set(xy / ay, ay, yz / ay);
				}
				else
				{
					double az = System.Math.Sqrt(zz);
					axis.Set(xz / az, yz / az, az);
				}
				// The antisymmetric part is 2 sin(angle) times the axis, and Acos never returns a
				// negative angle, so the axis is flipped to agree in sign with that part.
				IPoint3D anti = N3DFactory.PrimitivesFactory.CreatePoint3D(
					m1inv.Get(2, 1) - m1inv.Get(1, 2),
					m1inv.Get(0, 2) - m1inv.Get(2, 0),
					m1inv.Get(1, 0) - m1inv.Get(0, 1));
				if (Dot(axis, anti) < 0)
				{
					axis.Set(-axis.X, -axis.Y, -axis.Z);
				}
			}
			else
			{
				// General case: the antisymmetric part divided by 2 sin(angle) is the unit axis;
				// e.g. 90 degrees about z gives m10 - m01 = 1 - (-1) = 2, sin = 1, axis z = 1.
				axis.Set(
					m1inv.Get(2, 1) - m1inv.Get(1, 2),
					m1inv.Get(0, 2) - m1inv.Get(2, 0),
					m1inv.Get(1, 0) - m1inv.Get(0, 1));

				axis.X = axis.X / (2.0 * System.Math.Sin(ang));
				axis.Y = axis.Y / (2.0 * System.Math.Sin(ang));
				axis.Z = axis.Z / (2.0 * System.Math.Sin(ang));
			}

			// res is m1 itself, the stripped start rotation, not a copy; turning it by angle *
			// keypoint reaches the end rotation at keypoint 1.
			IMatrix4x4 res = m1;
			AssertMatrixValidity(res);
			res.AddRotation(axis, angle * keypoint);
			AssertMatrixValidity(res);

			//ScaleM
			IPoint3D m_sca = GetScaling(res);
            IPoint3D des_sca = N3DFactory.PrimitivesFactory.CreatePoint3D(
				desiredScaling.X / m_sca.X,
				desiredScaling.Y / m_sca.Y,
				desiredScaling.Z / m_sca.Z);

			res.AddScaling(des_sca);
			AssertMatrixValidity(res);

			//PositionM
			double resPosx = m1_pos.X + disvec_x * keypoint;
			double resPosy = m1_pos.Y + disvec_y * keypoint;
			double resPosz = m1_pos.Z + disvec_z * keypoint;
			
			res.Set(0, 3, resPosx);
			res.Set(1, 3, resPosy);
			res.Set(2, 3, resPosz);

			return res;
		}

		private static void AssertMatrixValidity(IMatrix4x4 transform)
		{
		}

		/// <summary>
		/// Interpolates between two camera views trying to produce the smoothest possible animation.
		/// <para>
		/// This function modifies the camera object state during the execution. It restores original state
		/// before the return. That means, that it can not be called if camera's live state is considered 
		/// inconsistent.
		/// </para>
		/// </summary>
		public static CameraViewProperties InterpolateCamera(Camera camera, CameraViewProperties startCameraProperties, CameraViewProperties endCameraProperties, double keypoint)
		{
			// Both targets must be non-null because ViewsSimilar and the target blend read their
			// coordinates.
			Precondition.ObjectNotNull(camera, "camera");
			Precondition.ObjectNotNull(startCameraProperties.target, "startTarget");
			Precondition.ObjectNotNull(endCameraProperties.target, "endTarget");

			CameraViewProperties res = new CameraViewProperties();

			// For similar views a default result with a null target is returned before any locking
			// or camera change.
			if (ViewsSimilar(startCameraProperties, endCameraProperties))
			{
				res.target = null;
				return res;
			}

			// The hub is fetched before the try so the finally can unlock through it; locking and
			// suppressing events hide the temporary camera states set below.
			EventHub eventHub = EventHubController.Instance[camera.EventHubKey];
			eventHub.Events[typeof(LockDisplay)].Invoke(camera, null);
			camera.ShouldFireEvents = false;
			// Stays null if the snapshot fails, so the finally block reapplies a view only once
			// one exists.
			CameraViewProperties? restoreState = null;
			try
			{

			CameraViewProperties startState = CopyCameraViewProperties(camera.CurrentView);			
			restoreState = startState;
			// Each call drives the camera to a view and reads its matrix, so the end view is
			// applied first and then the start view.
			IMatrix4x4 endCameraTransform = GetCameraTransform(camera, endCameraProperties);
			IMatrix4x4 startCameraTransform = GetCameraTransform(camera, startCameraProperties);
			IMatrix4x4 interpolatedCameraTransform = InterpolateMatrix4x4(startCameraTransform, endCameraTransform, keypoint);			

			// The target is blended linearly and separately from the matrix blend; latitude,
			// longitude, rotation and zoom are read back from the camera only after both are set.
			camera.Transformation = interpolatedCameraTransform;
			
            camera.Target = N3DFactory.PrimitivesFactory.CreatePoint3D(
				keypoint * (endCameraProperties.target.X - startCameraProperties.target.X) + startCameraProperties.target.X,
				keypoint * (endCameraProperties.target.Y - startCameraProperties.target.Y) + startCameraProperties.target.Y,
				keypoint * (endCameraProperties.target.Z - startCameraProperties.target.Z) + startCameraProperties.target.Z);

			res.latitude = camera.Latitude;
			res.longitude = camera.Longitude;
			res.rotation = camera.Rotation;
			res.zoom = camera.Zoom;
			res.target = N3DFactory.PrimitivesFactory.CreatePoint3D(camera.Target.X, camera.Target.Y, camera.Target.Z);
			}
			finally
			{
				// The nested finally re-enables events and unlocks the display even if restoring
				// the view throws.
				try
				{
					if (restoreState != null)
					{
						ApplyCameraViewProperties(camera, restoreState.Value);
					}
				}
				finally
				{
					camera.ShouldFireEvents = true;
					eventHub.Events[typeof(UnlockDisplay)].Invoke(camera, null);
				}
			}

			return res;
		}

		/// <summary>
		/// Copies every field; a non-null target becomes a new point, so changing the original
		/// point does not reach the copy, and a null target stays null.
		/// </summary>
		public static CameraViewProperties CopyCameraViewProperties(CameraViewProperties properties)
		{
			CameraViewProperties res = new CameraViewProperties();
			res.latitude = properties.latitude;
			res.longitude = properties.longitude;
			res.rotation = properties.rotation;
			res.viewId = properties.viewId;
			res.zoom = properties.zoom;
			if (properties.target != null)
			{
				res.target = N3DFactory.PrimitivesFactory.CreatePoint3D(properties.target.X, properties.target.Y, properties.target.Z);
			}
			else
			{
				res.target = null;
			}
			
			return res;
		}

		private static IMatrix4x4 GetCameraTransform(Camera camera, CameraViewProperties properties)
		{
			Precondition.ObjectNotNull(camera, "camera");
			ApplyCameraViewProperties(camera, properties);			
			// Cloned so the returned matrix is independent of later changes to the camera.
			return camera.Transformation.Clone();
		}

		private static void ApplyCameraViewProperties(Camera camera, CameraViewProperties properties)
		{
			Precondition.ObjectNotNull(camera, "camera");
			Precondition.ObjectNotNull(properties.target, "target");
			// A null viewId fits any camera; otherwise it must equal this camera's ID.
			Precondition.Check(properties.viewId == null || properties.viewId == camera.ID, "Camera and properties do not match.");

			EventHub eventHub = EventHubController.Instance[camera.EventHubKey];
			// The view is applied by raising ChangeCameraProperties rather than setting camera
			// members directly.
			eventHub.Events[typeof(ChangeCameraProperties)].Invoke(camera, new ChangeCameraProperties.Arguments(new ChangeCameraProperties.Arguments.Values(camera, properties)));
		}

		/// <summary>
		/// Maps degrees into [-180, 180]; e.g. 370 gives 10, -350 gives 10, and 190 gives -170.
		/// </summary>
		private static double EquivalentAngle(double angle)
		{
			if (System.Math.Abs(angle) <= 180)
			{
				return angle;
			}
			else
			{
				double mod = (angle % 360);
				if (mod < -180)
				{
					mod += 360;
				}
				else if (mod > 180)
				{
					mod -= 360;
				}
				return mod;
			}
		}

		private static IPoint3D Cross(IPoint3D a, IPoint3D b)
		{
			return N3DFactory.PrimitivesFactory.CreatePoint3D(a.Y * b.Z - a.Z * b.Y, 
			a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
		}

		private static double Dot(IPoint3D a, IPoint3D b)
		{
			return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
		}

		private static IPoint3D Scale(IPoint3D point, double scalar)
		{
			return N3DFactory.PrimitivesFactory.CreatePoint3D(
				scalar * point.X,
				scalar * point.Y,
				scalar * point.Z);
		}

		private static IPoint3D Add(IPoint3D left, IPoint3D right)
		{
			return N3DFactory.PrimitivesFactory.CreatePoint3D(
				left.X + right.X,
				left.Y + right.Y,
				left.Z + right.Z);
		}

		private static IPoint3D Subtract(IPoint3D left, IPoint3D right)
		{
			return N3DFactory.PrimitivesFactory.CreatePoint3D(
				left.X - right.X,
				left.Y - right.Y,
				left.Z - right.Z);
		}		

		/// <summary>
		/// Column lengths of the upper 3x3 block are the per-axis scale factors; e.g. columns (2,
		/// 0, 0), (0, 3, 0) and (0, 0, 1) give (2, 3, 1), and a negative scale comes out positive.
		/// </summary>
		private static IPoint3D GetScaling(IMatrix4x4 trnTransform)
		{
			Precondition.ObjectNotNull(trnTransform, "trnTransform");

			double m00 = trnTransform.Get(0, 0);
			double m10 = trnTransform.Get(1, 0);
			double m20 = trnTransform.Get(2, 0);

			double m01 = trnTransform.Get(0, 1);
			double m11 = trnTransform.Get(1, 1);
			double m21 = trnTransform.Get(2, 1);

			double m02 = trnTransform.Get(0, 2);
			double m12 = trnTransform.Get(1, 2);
			double m22 = trnTransform.Get(2, 2);

            double x = System.Math.Sqrt(m00 * m00 + m10 * m10 + m20 * m20);
			double y = System.Math.Sqrt(m01 * m01 + m11 * m11 + m21 * m21);
			double z = System.Math.Sqrt(m02 * m02 + m12 * m12 + m22 * m22);
						
			return N3DFactory.PrimitivesFactory.CreatePoint3D(x, y, z);
		}

		/// <summary>
		/// Views count as similar when every field matches exactly or when
		/// MathLibrary.IsMatrixSimilar accepts their transforms; both targets must be non-null.
		/// </summary>
		private static bool ViewsSimilar(CameraViewProperties view1, CameraViewProperties view2)
		{
			bool direct
			 = (
				   view1.latitude == view2.latitude &&
				   view1.longitude == view2.longitude &&
				   view1.rotation == view2.rotation &&
				   view1.zoom == view2.zoom &&
				   view1.target.X == view2.target.X &&
				   view1.target.Y == view2.target.Y &&
				   view1.target.Z == view2.target.Z
			   ) || (
				   MathLibrary.IsMatrixSimilar(
					   Camera.TransformFromView(view1),
					   Camera.TransformFromView(view2)
					   )
			   );

			return direct;
		}

	}
}
