/*
 * Routes every activation and licence-return prompt through two helpers: Ask, for Yes/No
 * questions, and Tell, for OK-only notices with an error or information icon. Each Display method
 * only picks a fixed text and, for errors, passes the caller's detail message along, so wording
 * lives in the constants and box layout lives in the helpers.
 */
using System.Windows.Forms;
using RallaLia.PKM.Extensibility.InversionOfControl;

namespace RallaLia.PKM.Licensing
{
    /// <summary>
    /// Asks and tells the user about activation and licence return through message boxes titled
    /// with the product name. A question returns true only for Yes.
    /// </summary>
    [Service]
    internal class NotificationManager : INotificationManager
    {
        private const string OfflineActivationRequest = "The license server cannot be reached. Do you want to activate the license offline with a certificate?";
        private const string ActivationError = "The license could not be activated.";
        /// <summary>
        /// Its second line, after the CRLF, tells the user that No closes the application, so a
        /// false result from DisplayInvalidLicenseError carries that meaning for the caller.
        /// </summary>
        private const string InvalidLicenseError = "No valid license was found on this computer. Do you want to open the License Manager to activate a license?\r\nChoose No to close the application.";
        private const string ReturnLicenseConfirmation = "Do you want to return the license of this computer? The application cannot be used on this computer until a license is activated again.";
        private const string DeactivationError = "The license could not be returned.";
        private const string OfflineDeactivationRequest = "The license server cannot be reached. Do you want to return the license offline with a certificate?";
        private const string OfflineDeactivationCompleted = "The license return certificate has been created. The return is complete once licensing support has received it.";

        public bool DisplayOfflineActivationRequest()
        {
            return Ask(OfflineActivationRequest);
        }

        public void DisplayActivationError(string message)
        {
            // The message may be null or empty; Tell then shows the generic sentence alone.
            Tell(ActivationError, message, MessageBoxIcon.Error);
        }

        public bool DisplayInvalidLicenseError()
        {
            return Ask(InvalidLicenseError);
        }

        public bool DisplayReturnLicenseConfirmation()
        {
            return Ask(ReturnLicenseConfirmation);
        }

        public void DisplayDeactivationError(string message)
        {
            Tell(DeactivationError, message, MessageBoxIcon.Error);
        }

        public bool DisplayOfflineDeactivationRequest()
        {
            return Ask(OfflineDeactivationRequest);
        }

        public void DisplayOfflineDeactivationCompleted()
        {
            // Passing null as the message makes Tell show the fixed text alone.
            Tell(OfflineDeactivationCompleted, null, MessageBoxIcon.Information);
        }

        private static bool Ask(string question)
        {
            return MessageBox.Show(question, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// A specific message, when there is one, follows the generic text on its own line.
        /// </summary>
        private static void Tell(string text, string message, MessageBoxIcon icon)
        {
            // For example, ActivationError with the message "timeout" becomes two lines, the
            // generic sentence and then "timeout"; a null or empty message gives the text alone,
            // without a trailing line break.
            string shown = string.IsNullOrEmpty(message) ? text : text + "\r\n" + message;
            MessageBox.Show(shown, Application.ProductName, MessageBoxButtons.OK, icon);
        }
    }
}
