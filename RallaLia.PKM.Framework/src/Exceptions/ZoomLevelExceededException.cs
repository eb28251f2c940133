using System;

namespace RallaLia.PKM.Framework.Exceptions
{
	/// <summary>
	/// Raised when the zoom level is exceeded.
	/// </summary>
	public class ZoomLevelExceededException : ApplicationException
	{
		/// <summary>
		/// This derives from ApplicationException, so the events that swallow ApplicationException
		/// also swallow this one if a listener throws it.
		/// </summary>
		public ZoomLevelExceededException()
		{
		}
	}
}
