using System;
using System.Windows.Forms;

using RallaLia.Extensibility.Events;

namespace RallaLia.PKM.Licensing
{
	/// <summary>
	/// Defines the behavior of an object charged with displaying the 'OfflineDeactivation' information
	/// to the user, in case the manual activation has proven to be necessary, when an infelicitous error 
	/// has occurred during the normal (server side) deactivation process.
	/// </summary>
    public interface IOfflineDeactivationView
    {
		/// <summary>
		/// Displays this information as a user interface element, in a Form object.
		/// </summary>
		/// <returns>Result code indicating wheter the user confirmed of cancelled the operation.</returns>
		DialogResult ShowView();

		/// <summary>
		/// Sets the license details to be displayed in the controls.
		/// </summary>
		/// <param name="deviceId">The device id of the computer</param>
		/// <param name="licenseCode">The license code describing the serial or hardware trial</param>
		/// <param name="certificate">The validation certificate which reads from the SHAFER api</param>
		void SetLicenseDetails(string deviceId, string licenseCode, string certificate);

		/// <summary>
		/// Event fired when the user clicks on the copy to clipboard button.
		/// </summary>
		event EventHandler<EventArgs<string>> CopyToClipboardRequested;
		/// <summary>
		/// Event fired when the user clicks on the create mail client button.
		/// </summary>
		event EventHandler<EventArgs<string>> CreateEmailRequested;
    }
}
