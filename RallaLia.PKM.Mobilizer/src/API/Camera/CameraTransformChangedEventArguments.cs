/*
 * Holds the camera transformation matrices from before and after a change; only the internal
 * constructor sets them, so instances come from within this assembly, and both are read-only.
 */
namespace RallaLia.PKM.Mobilizer.API.Camera
{
	public class CameraTransformChangedEventArguments
	{
		private TransformationMatrix m_OldTransform;
		public TransformationMatrix oldTransform
		{
			get { return m_OldTransform; }
		}
		private TransformationMatrix m_NewTransform;
		public TransformationMatrix newTransform
		{
			get { return m_NewTransform; }
		}

		internal CameraTransformChangedEventArguments(TransformationMatrix oldTransform,
			TransformationMatrix newTransform)
		{
			m_OldTransform = oldTransform;
			m_NewTransform = newTransform;
		}
	}
}
