/*
 * Entry point the Office host loads through COM. On connection it checks the host application
 * object, creates a WordAddIn or PowerPointAddIn and gives it the host object. It then forwards
 * the startup-complete and begin-shutdown notifications to that add-in. For any other host no
 * add-in is created and each forwarded call is skipped.
 */
using Extensibility;
using Microsoft.VisualBasic;
using System;
using System.Runtime.InteropServices;

namespace RallaLia.PKM.InsertExpress
{

    /// <summary>
    /// The host locates the add-in by this class id and ProgId, so changing either requires
    /// registering it again.
    /// </summary>
    [Guid("10F540E8-A413-4064-B407-FB8B1EEE8947"), ProgId("InsertExpress30.Connect")]
    public class Connect : IDTExtensibility2
    {
        private object m_ApplicationObject;
        private object m_AddInInstance;
        /// <summary>
        /// Stays null when the host is neither Word nor PowerPoint.
        /// </summary>
        private AddInBase m_AddIn;

        public Connect()
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
            if (!Information.IsNothing(m_AddIn))
            {
                m_AddIn.OnBeginShutdown(ref custom);
            }
        }

        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnStartupComplete(ref Array custom)
        {
            if (!Information.IsNothing(m_AddIn))
            {
                m_AddIn.OnStartupComplete(ref custom);
            }
        }

        public void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom)
        {
            // On host shutdown the host object is kept and no cleanup is forwarded from here.
            if (RemoveMode != ext_DisconnectMode.ext_dm_HostShutdown)
            {
                OnBeginShutdown(ref custom);
                m_ApplicationObject = null;
            }
        }

        public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
        {
            m_ApplicationObject = application;
            m_AddInInstance = addInInst;
            // Reset first, so a connection to an unsupported host does not keep an add-in from an
            // earlier connection.
            m_AddIn = null;
            if (m_ApplicationObject is Microsoft.Office.Interop.Word.Application)
            {
                m_AddIn = new WordAddIn();
            }
            else if (m_ApplicationObject is Microsoft.Office.Interop.PowerPoint.Application)
            {
                m_AddIn = new PowerPointAddIn();
            }
            if (!Information.IsNothing(m_AddIn))
            {
                // Assigned before any notification is forwarded, so the add-in already has the
                // host object when OnStartupComplete reaches it.
                m_AddIn.ApplicationObject = m_ApplicationObject;
            }

            // For example, when loaded from the add-ins dialog after the host has started, the
            // startup-complete notification has already passed, so it is raised here directly.
            if (connectMode != ext_ConnectMode.ext_cm_Startup)
            {
                OnStartupComplete(ref custom);
            }
        }
    }
}
