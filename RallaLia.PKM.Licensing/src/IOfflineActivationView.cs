using System;
using System.Windows.Forms;

using RallaLia.Extensibility.Events;

namespace RallaLia.PKM.Licensing
{
	/// <summary>
	/// Defines the behavior on an object (view) charged with displaying the information for the license activation validation code.
	/// </summary>
	public interface IOfflineActivationView
	{
		/// <summary>
		/// Event fired when the user clicks on the copy to clipboard button.
		/// </summary>
		event EventHandler<EventArgs<string>> CopyToClipboardRequested;
		/// <summary>
		/// Event fired when the user clicks on the create mail client button.
		/// </summary>
		event EventHandler<EventArgs<string>> CreateEmailRequested;

		/// <summary>
		/// Sets the license details to be displayed in the controls.
		/// </summary>
		/// <param name="deviceId">The device id of the computer</param>
		/// <param name="licenseCode">The license code describing the serial or hardware trial</param>
		/// <param name="certificate">The validation certificate which reads from the SHAFER api</param>
		void SetLicenseDetails(string deviceId, string licenseCode, string certificate);

		/// <summary>
		/// Displays the license manager interface for the user to validate their information 
		/// and visualize the current situation of the license.
		/// </summary>
		/// <returns>Result code indicating wheter the user confirmed of cancelled the operation.</returns>
		DialogResult ShowView();
	}
}
