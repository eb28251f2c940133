/*
 * Holds the camera scale before and after a change, set once by the internal constructor and
 * exposed read-only.
 */
namespace RallaLia.PKM.Mobilizer.API.Camera
{
	public class CameraScaleChangedEventArguments
	{
		private double m_OldScale;
		public double oldScale
		{
			get { return m_OldScale; }
		}
		private double m_NewScale;
		public double newScale
		{
			get { return m_NewScale; }
		}

		internal CameraScaleChangedEventArguments(double oldScale, double newScale)
		{
			m_OldScale = oldScale;
			m_NewScale = newScale;
		}
	}
}
