namespace Quaranor
{
	/// <summary>
	/// Construction of a camera and the changes of its placement.
	/// </summary>
	public partial class Camera
	{
		/// <summary>
		/// A perspective camera at the origin looking along z with y up, scale 1 and no lights.
		/// </summary>
		public Camera()
		{
			m_Transform = new Matrix4x4(Identity.identity);
			m_InverseTransform = m_Transform;
			m_InverseTransformDirty = true;
			m_cameraType = CameraProjectionType.PERSPECTIVE;
			m_NearClip = 1.0f;
			m_FarClip = 100000.0f;
			m_projectionPlane = 1.0f;
			m_aspectRatio = 1.0f;
			m_verticalFieldOfView = 45.0f;
			m_cameraScale = new Point3D(1.0, 1.0, 1.0);
			m_maxScale = 1000.0;
			m_Filter = CameraFilterType.HIGHQUALITY;
			m_xrayBrightness = 1.0f;
			m_needUpdate = true;
		}

		internal void TransformationMatrix_set(ref Matrix4x4 value)
		{
			m_Transform = value;
			m_InverseTransformDirty = true;
			m_needUpdate = true;
		}

		public void AddRotation(Point3D axis, double angleDeg)
		{
			m_Transform.AddRotation(axis, angleDeg);
			m_InverseTransformDirty = true;
			m_needUpdate = true;
		}

		/// <summary>
		/// Multiplies the camera scale by zoomFactor.
		/// </summary>
		public void AddZoom(double zoomFactor)
		{
			m_cameraScale.MultiplyByScalar(zoomFactor);
			m_needUpdate = true;
		}

		/// <summary>
		/// Turns the camera, where it stands, to look at newPoint with its up side towards
		/// upVector (made square to the new direction).
		/// </summary>
		public void SetLookAt(Point3D newPoint, Point3D upVector)
		{
			Point3D location = m_Transform.Translation_get();
			Point3D direction = newPoint - location;
			direction.Normalize();
			Point3D right = Cross(upVector, direction);
			right.Normalize();
			Point3D up = Cross(direction, right);
			m_Transform = new Matrix4x4(
				new Vector4(right.X_get(), up.X_get(), direction.X_get(), location.X_get()),
				new Vector4(right.Y_get(), up.Y_get(), direction.Y_get(), location.Y_get()),
				new Vector4(right.Z_get(), up.Z_get(), direction.Z_get(), location.Z_get()),
				new Vector4(0.0, 0.0, 0.0, 1.0));
			m_InverseTransformDirty = true;
			m_needUpdate = true;
		}

		private static Point3D Cross(Point3D a, Point3D b)
		{
			return new Point3D(a.Y_get() * b.Z_get() - a.Z_get() * b.Y_get(), a.Z_get() * b.X_get() - a.X_get() * b.Z_get(), a.X_get() * b.Y_get() - a.Y_get() * b.X_get());
		}
	}
}
