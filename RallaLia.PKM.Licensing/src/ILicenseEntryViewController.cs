using System.Windows.Forms;

namespace RallaLia.PKM.Licensing
{
    /// <summary>
    /// Controller for the licence entry dialog. LicenseCode holds what the user typed, and Reset
    /// clears the fields before the dialog is shown again.
    /// </summary>
    public interface ILicenseEntryViewController
    {
        /// <summary>
        /// Code representing the new license that the user would like to enter.
        /// </summary>
        string LicenseCode { get; }

        /// <summary>
        /// Displays the license manager interface for the user to validate their information 
        /// and visualize the current situation of the license.
        /// </summary>
        /// <returns>Result code indicating wheter the user confirmed of cancelled the operation.</returns>
        DialogResult Show();

        /// <summary>
        /// Clears any fields in display for their contents. This method is used before the form is reshown.
        /// </summary>
        void Reset();
    }
}
