using System;

namespace RallaLia.PKM.Mobilizer.FileLoading {
	/// <summary>
	/// Exception which is thrown when the current configuration doesn't contain any parts.
	/// </summary>
	public class NoPartsInConfigurationException : ApplicationException {
		#region Constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		public NoPartsInConfigurationException() {}
		#endregion
	}
}
