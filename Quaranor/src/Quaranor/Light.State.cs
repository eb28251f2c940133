namespace Quaranor
{
	/// <summary>
	/// The light's own state: its direction and the intensity of each colour channel.
	/// </summary>
	public partial class Light
	{
		private Point3D m_Direction;
		private double m_IntensityRed;
		private double m_IntensityGrn;
		private double m_IntensityBlu;

		/// <summary>
		/// A white light, switched on, shining along the z axis.
		/// </summary>
		public Light()
		{
			m_Direction = new Point3D(0, 0, 1);
			m_IntensityRed = 1.0;
			m_IntensityGrn = 1.0;
			m_IntensityBlu = 1.0;
			m_On = true;
		}

		/// <summary>
		/// Turns the direction by angleDeg degrees about axis.
		/// </summary>
		public void AddRotation(Point3D axis, double angleDeg)
		{
			Matrix4x4 rotation = Matrix4x4.Rotation3D(axis.X_get(), axis.Y_get(), axis.Z_get(), angleDeg);
			Vector4 direction = new Vector4(m_Direction.X_get(), m_Direction.Y_get(), m_Direction.Z_get(), 0.0);
			Vector4 turned = rotation.Multiply(direction);
			Direction_set(new Point3D(turned.X, turned.Y, turned.Z));
		}

		internal Point3D Direction_get()
		{
			return m_Direction;
		}

		/// <summary>
		/// The direction is kept normalized; a zero vector stays zero.
		/// </summary>
		internal void Direction_set(Point3D value)
		{
			value.Normalize();
			m_Direction = value;
		}

		/// <summary>
		/// The mean of the three channels.
		/// </summary>
		internal double Intensity_get()
		{
			return (m_IntensityRed + m_IntensityGrn + m_IntensityBlu) / 3.0;
		}

		/// <summary>
		/// Sets all three channels to the same intensity.
		/// </summary>
		internal void Intensity_set(double value)
		{
			m_IntensityRed = value;
			m_IntensityGrn = value;
			m_IntensityBlu = value;
		}

		internal double Intensity_Red_get() => m_IntensityRed;

		internal void Intensity_Red_set(double value) => m_IntensityRed = value;

		internal double Intensity_Grn_get() => m_IntensityGrn;

		internal void Intensity_Grn_set(double value) => m_IntensityGrn = value;

		internal double Intensity_Blu_get() => m_IntensityBlu;

		internal void Intensity_Blu_set(double value) => m_IntensityBlu = value;
	}
}
