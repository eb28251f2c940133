namespace RallaLia.PKM.Licensing
{
    /// <summary>
    /// Manager capable of performing communications on behalf of Knoweldge Modeler.  For example, we could take a task 
    /// that the user tried to do in the modeler, and email support about that event, etc.
    /// </summary>
    public interface ICommunicationsManager
    {
        /// <summary>
        /// Copies a body of text to the clipboard.
        /// </summary>
        /// <param name="email">Text to copy.</param>
        void CopyEmailToClipboard(string email);

        /// <summary>
        /// Creates an email in the user's current client, with the provided contents.
        /// </summary>
        /// <param name="email">Body of text for the email.</param>
        /// <param name="activate">Indicates if email is to be 'Activated', triggeing the method to use a different email address.</param>
        void CreateEmailWithDefaultClient(string email, bool activate);
    }
}
