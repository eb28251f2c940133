using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Windows.Forms;

using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.ErrorManagement
{
    /// <summary>
    /// The form that displays the error info to the user.
    /// </summary>
    /// <threadsafety static="false" instance="false"/>
    internal partial class ErrorDisplayer : Form
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ErrorDisplayer class.
        /// </summary>
        /// <param name="errorMessage">The error message to be displayed to the user.</param>
        /// <param name="errorReport">The full error report of the error.</param> 
        /// <exception cref="RallaLia.PKM.Diagnostics.PreconditionException">
        /// errorMessage is null. (ArgumentNotNull)
        /// </exception>
        /// <exception cref="RallaLia.PKM.Diagnostics.PreconditionException">
        /// errorReport is null. (ArgumentNotNull)
        /// </exception>
        public ErrorDisplayer(string errorMessage, ErrorReport errorReport)
        {
            Precondition.ArgumentNotNull(errorMessage, "errorMessage");
            Precondition.ArgumentNotNull(errorReport, "errorReport");

            InitializeComponent();

            // An empty message keeps the designer default "Unspecified Error" so the bold label is
            // never blank. Null was already rejected above.
            if (errorMessage != string.Empty)
            {
                m_ErrorMessageLabel.Text = errorMessage;
            }

            // A list with no entries leaves the label's placeholder sentence in place, because
            // PopulateTexts only overwrites the text when it has something to show.
            PopulateTexts(errorReport.PossibleCauses, m_CausesLabel);
            PopulateTexts(errorReport.PotentialSolutions, m_SolutionsLabel);

            // The details are formatted once, here. The label starts hidden, but
            // GenerateReportText reads its Text anyway, so copied and emailed reports include the
            // details whether or not they are shown.
            m_ExceptionDetailsLabel.Text = string.Format(ExceptionDetailsFormat,
                errorReport.TargetException.GetType().FullName,
                errorReport.TargetException.Message,
                PopulateDictionary(errorReport.TargetException.Data),
                errorReport.TargetException.StackTrace);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Called when the show/hide details link is clicked.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event args detailing the event.</param>
        private void OnShowHideLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        { 
            // The label's visibility is the only show/hide state. The link text is derived from
            // it, so the two cannot drift apart.
            m_ExceptionDetailsLabel.Visible = !m_ExceptionDetailsLabel.Visible;
            m_ShowHideDetailsLink.Text = m_ExceptionDetailsLabel.Visible ? HideDetails : ShowDetails;

            // Hiding and reshowing the auto-scroll panel makes it lay out again, so its scroll
            // range follows the now taller or shorter results table.
            m_ErrorInfoPanel.Hide();
            m_ErrorInfoPanel.Show();
        }

        /// <summary>
        /// Called when the support link is clicked.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event args detailing the event.</param>
        private void OnSupportLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The length limit is checked against the escaped text, because that is what goes
                // into the URI. Escaping can grow the text: a space becomes "%20", which is three
                // characters.
                string escapedErrorReport = Uri.EscapeDataString(GenerateReportText());

                // When the escaped body is longer than MaxReportLength (1500), it is replaced by a
                // note asking the user to paste the clipboard copy. Only the body is escaped; the
                // address and subject are inserted as written.
                string emailCommand = string.Format(
                    EmailCommandFormat,
                    SupportEmailAddress,
                    SupportEmailSubject,
                    escapedErrorReport.Length > MaxReportLength
                    ? Uri.EscapeDataString(CopyErrorLogHere) : escapedErrorReport);

                // A mailto URI is handed to whatever program the shell has registered for that
                // scheme.
                Process.Start(emailCommand);
            }
            catch (Exception)
            {
                // Any failure, including having no registered mail handler, ends in this message
                // box, so no exception escapes the click handler.
                MessageBox.Show(SendEmailError, RallaLiaTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Called when the copy button is clicked.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event args detailing the event.</param>
        private void OnCopyBtnClick(object sender, EventArgs e)
        {
            // This is the same text the email body would carry before any length replacement.
            Clipboard.SetText(GenerateReportText());
        }

        /// <summary>
        /// Called when the close button is clicked.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event args detailing the event.</param>
        private void OnCloseBtnClick(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Generate the error report text based on the current texts in the labels.
        /// </summary>
        /// <returns>The error report text.</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "Designed code."),
        SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
            Justification = "Designed code.")]
        private string GenerateReportText()
        {
            // The text is read back from the labels rather than the report, so an empty list
            // contributes the placeholder sentence the user sees.
            return string.Format(ErrorContentFormat, 
                m_ErrorMessageLabel.Text,
                m_CausesLabel.Text,
                m_SolutionsLabel.Text,
                m_ExceptionDetailsLabel.Text);
        }

        /// <summary>
        /// Populate a set of texts to be in a form of bullet points into a newline-deliminated string 
        /// as the contents of a label.
        /// </summary>
        /// <param name="textsToPopulate">The set of texts to be populated.</param>   
        /// <param name="labelToPopulateTo">The label that displays the newline-deliminated contents of the set of texts.</param> 
        private void PopulateTexts(List<string> textsToPopulate, Label labelToPopulateTo)
        {
            string populateFinal = string.Empty;

            foreach(string textInList in textsToPopulate)
            {
                // A separator is added only between bullets. For example, items a, b and c give "-
                // a\r\n- b\r\n- c", with no trailing newline.
                populateFinal += (populateFinal == string.Empty ? string.Empty : NewLine) 
                    + string.Format(BulletFormFormat, textInList);
            }

            if (populateFinal != string.Empty)
            {
                labelToPopulateTo.Text = populateFinal;
            }
        }

        /// <summary>
        /// Populate an IDictionary to be in the form of newline-deliminated strings as the content of a label.
        /// </summary>
        /// <param name="dictionaryToPopulate">The IDictionary to be newline-deliminated into a string.</param>
        /// <returns>A newline-delimited string that concatenates all pairs of key-values in the IDictionary.</returns> 
        private string PopulateDictionary(IDictionary dictionaryToPopulate)
        {
            string populateFinal = string.Empty;

            foreach (object keyInList in dictionaryToPopulate.Keys)
            {
                // Each entry becomes "- key: value", using the value's string form.
                populateFinal += (populateFinal == string.Empty ? string.Empty : NewLine)
                    + string.Format(ExceptionDataEntryFormat, keyInList, dictionaryToPopulate[keyInList]);
            }

            // An exception that carries no data shows "None", so the section is never blank.
            return (populateFinal == string.Empty) ? None : populateFinal;
        }

        #endregion

        #region Messages And Formatters

        private static readonly string None = "None";
        private static readonly string ShowDetails = "Show Exception Details";
        private static readonly string HideDetails = "Hide Exception Details";
        private static readonly string NewLine = "\r\n";
        private static readonly string ExceptionDetailsFormat = "Exception Type:" + NewLine
            + "{0}" + NewLine + NewLine
            + "Exception Message:" + NewLine
            + "{1}" + NewLine + NewLine
            + "Exception Data:" + NewLine
            + "{2}" + NewLine + NewLine
            + "Stack Trace:" + NewLine
            + "{3}" + NewLine + NewLine
            + "--- End of log ---";
        private static readonly string EmailCommandFormat = "mailto:{0}?subject={1}&body={2}";
        private static readonly string SupportEmailAddress = "support@vendor.example";
        private static readonly string SupportEmailSubject = "RALLALIA Products Error Support";
        private static readonly string ErrorContentFormat = "Error Message:" + NewLine 
            + "{0}" + NewLine + NewLine
            + "Possible Causes:" + NewLine
            + "{1}" + NewLine + NewLine
            + "Tips / Recommendations:"+ NewLine
            + "{2}" + NewLine + NewLine
            + "{3}";
        private static readonly string BulletFormFormat = "- {0}";
        private static readonly string ExceptionDataEntryFormat = "- {0}: {1}";
        /// <summary>
        /// This limit counts characters of the escaped body, not of the raw report text.
        /// </summary>
        private static readonly int MaxReportLength = 1500;
        private static readonly string SendEmailError = "Default email client could not be opened.\n\n" +
            "Please manually open your email client to send the error content to our customer support at support@vendor.example.";
        private static readonly string RallaLiaTitle = "RALLALIA";
        private static readonly string CopyErrorLogHere = "Please use the \"Copy to Clipboard\" button to copy and paste the error details here.";

        #endregion

    }
}
