/*
 * Hands offline licence certificate text to the user, either by copying it to the clipboard or by
 * opening the default mail client with a prefilled activation or deactivation request.
 * CreateEmailWithDefaultClient first wraps the body with WrapLines. It then builds a mailto URI
 * from a fixed address, a subject picked by the activate flag and that body, and starts it as a
 * process. If anything throws, it shows an error box asking the user to contact support instead.
 * Neither public method keeps state between calls.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using RallaLia.PKM.Extensibility.InversionOfControl;

namespace RallaLia.PKM.Licensing
{
    [Service]
    internal class CommunicationsManager : ICommunicationsManager
    {
        /// <summary>
        /// Longest run of characters WrapLines leaves on one line; any longer line is cut into
        /// chunks of this size.
        /// </summary>
        private const int MaxLineLength = 100;
        private static readonly string EmailCommandFormat = "mailto:{0}?subject={1}&body={2}";
        private static readonly string ActivationEmailHeader = "Activation certificate request";
        private static readonly string DeactivationEmailHeader = "Deactivation certificate request";
        private static readonly string ManuallyActivateMessage = "The default email client cannot be opened. Please contact RALLALIA® \r\nSupport at licensing@support.example to have Producer activated.";
        private static readonly string ManuallyDeactivateMessage = "The default email client cannot be opened. Please contact RALLALIA® \r\nSupport at licensing@support.example to have Producer deactivated.";
        private static readonly string LineSplit = "\r\n";

        public void CopyEmailToClipboard(string email)
        {
            Clipboard.SetText(email);
        }

        public void CreateEmailWithDefaultClient(string email, bool activate)
        {
            try
            {
                // The whole formatted URI is escaped in one pass, so the subject and the wrapped
                // body, including their CRLF breaks, are encoded together with the address part.
                string mailToCommand = Uri.EscapeUriString(string.Format(EmailCommandFormat,
                    "licensing@support.example",
                    activate ? ActivationEmailHeader : DeactivationEmailHeader,
                    WrapLines(email)));

                // Starting a mailto URI as a process hands it to whatever the system has
                // registered for that scheme.
                Process.Start(mailToCommand);
            }
            catch (Exception)
            {
                // Any exception from building or starting the URI ends up here. The message
                // matches the activate flag so the user knows which request to make by hand.
                MessageBox.Show(activate ? ManuallyActivateMessage : ManuallyDeactivateMessage, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        //Wrap lines at a maximum length, so hyperlinks show up correctly in email editors.
        private static string WrapLines(string txt)
        {
            // split text into lines, preserving any existing line breaks
            var sb = new StringBuilder();

            // Splitting only on CRLF leaves a bare LF or CR inside its line, where it counts
            // toward that line's length.
            string[] lines = txt.Split(new[] { LineSplit }, StringSplitOptions.None);
            foreach (string line in lines)
            {
                if (line.Length <= MaxLineLength)
                {
                    // already short enough. Add it as-is
                    sb.Append(line);
                    // Every output line, the last one included, ends with CRLF. For example "abc"
                    // becomes "abc\r\n", and an empty input gives a single CRLF.
                    sb.Append(LineSplit);
                }
                else
                {
                    // split long line into several lines
                    int remaining = line.Length;
                    int pos = 0;
                    while (remaining > 0)
                    {
                        // Example: a 250-character line yields chunks of 100, 100 and 50
                        // characters, each followed by CRLF, with pos advancing 0, 100, 200.
                        int count = Math.Min(remaining, MaxLineLength);
                        sb.Append(line.Substring(pos, count));
                        sb.Append(LineSplit);
                        remaining -= count;
                        pos += count;
                    }
                }
            }

            return sb.ToString();
        }
    }
}
