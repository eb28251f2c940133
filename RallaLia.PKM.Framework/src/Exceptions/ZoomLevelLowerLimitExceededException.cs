using System;

namespace RallaLia.PKM.Framework.Exceptions
{
	/// <summary>
	/// Raised when the zoom level goes below its lower limit.
	/// </summary>
	public class ZoomLevelLowerLimitExceededException : ApplicationException
	{
		/// <summary>
		/// This derives from ApplicationException, so events that swallow that type hide this
		/// exception as well.
		/// </summary>
		public ZoomLevelLowerLimitExceededException()
		{
		}
	}
}
