using System;

using RallaLia.Extensibility.Producer;
using RallaLia.PKM.Framework.ObjectManagement;

namespace RallaLia.PKM.Licensing
{
    /// <summary>
    /// A helper class to be attached to session FileSaving event. This will consequently update the security information 
    /// context (if encrypted) to reflect the latest information, including the license code which can change in the same 
    /// save action if the user is reactivating a new license
    /// </summary>
    public class SecurityInfoUpdater
    {
        #region Private fields

        private readonly ISession m_Session;
        private readonly ILicenseServerChannel m_Server;

        #endregion // Private fields

        #region Construction

        /// <summary>
        /// Constructor for SecurityInfoUpdater, setting up the event handler, and setting the Session and ServerChannel
        /// </summary>
        /// <param name="session">the session for this instance</param>
        /// <param name="server">the licensing server to provide lincese code information</param>
        public SecurityInfoUpdater(ISession session, ILicenseServerChannel server)
        {
            // The handler is attached for the lifetime of this object and is never detached here.
            m_Session = session;
            m_Session.FileSaving += OnBeforeSaving;
            m_Server = server;
        }

        #endregion // Construction

        #region Private event handlers

        /// <summary>
        /// Runs before each save, so a licence code that changed during this session's save is
        /// written into the file's security information.
        /// </summary>
        private void OnBeforeSaving(object sender, EventArgs unused)
        {
            // An empty code means the driver query failed or no licence is installed; the file is
            // then saved without changing its encryption.
            string licenseCode = m_Server.GetLicenseCode();
            if (string.IsNullOrEmpty(licenseCode))
                return;

            RallaLia.PKM.Framework.ObjectManagement.SecurityManagement.SecurityInfo securityInfo = (m_Session.Context as KnowledgeObjectContext).SecurityInformation;

            // Only files already locked have their producer encryption updated with the current
            // licence code.
            if (securityInfo.Is3koLocked) // don't re-add license if in trial mode and file isn't encrypted
                securityInfo.UpdateProducerEncryption(licenseCode);
        }

        #endregion // Private event handlers
    }
}
