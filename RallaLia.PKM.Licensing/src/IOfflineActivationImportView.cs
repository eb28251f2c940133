using System.Windows.Forms;

namespace RallaLia.PKM.Licensing
{
	/// <summary>
	/// Manager object representing the entry point for entering a new license.  This dialog does not 
	/// make any verifications, as it is used to verify the data before assigning it to the licensing 
	/// context in the licensing manager.
	/// </summary>
	public interface IOfflineActivationImportView
	{
		/// <summary>
		/// Code representing the new license that the user would like to enter.
		/// </summary>
		string LicenseCode { get; set; }

		/// <summary>
		/// Certificate provided for this license and computer.
		/// </summary>
		string Certificate { get; }

		/// <summary>
		/// Enables or disables the license code for editing.
		/// </summary>
		/// <param name="editable">Whether the license is editable.</param>
		void SetLicenseCodeEditable(bool editable);

		/// <summary>
		/// Displays the license manager interface for the user to validate their information 
		/// and visualize the current situation of the license.
		/// </summary>
		/// <returns>Result code indicating wheter the user confirmed of cancelled the operation.</returns>
		DialogResult ShowView();

		/// <summary>
		/// Clears any fields in display for their contents. This method is used before the form is reshown.
		/// </summary>
		void Reset();
	}
}
