using System.Windows.Forms;

namespace RallaLia.PKM.Licensing
{
    /// <summary>
    /// Controller for offline activation import. Used to obtain license code and certificate from user.
    /// </summary>
    public interface IOfflineActivationImportViewController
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
        /// Indicate whether license code is editable or not.
        /// </summary>
        /// <param name="editable">Whether the license is editable.</param>
        void SetLicenseCodeEditable(bool editable);

        /// <summary>
        /// Clears any fields in display for their contents. This method is used before the form is reshown.
        /// </summary>
        void Reset();

        /// <summary>
        /// Displays the license manager interface for the user to validate their information 
        /// and visualize the current situation of the license.
        /// </summary>
        /// <returns>Result code indicating wheter the user confirmed of cancelled the operation.</returns>
        DialogResult Show();
    }
}
