/*
 * Shared base for the Word and PowerPoint add-ins. It holds the host application object, the
 * Insert menu bar with the button to remove at shutdown, and a resource manager over the
 * InsertExpressStrings resources for localized text. Subclasses implement AddMobilizer. The click
 * handler shows a KOSelector dialog and passes its choices to AddMobilizer. Shutdown deletes the
 * button and resets the Insert menu.
 */
using Microsoft.Office.Core;
using System;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using Extensibility;
using Microsoft.VisualBasic;

namespace RallaLia.PKM.InsertExpress
{

    internal abstract partial class AddInBase : IDTExtensibility2
    {

        /// <summary>
        /// Set by Connect through ApplicationObject after construction, and cleared on
        /// disconnection.
        /// </summary>
        protected object m_ApplicationObject;
        protected CommandBar m_InsertMenu;
        protected CommandBarButton m_AddMobilizerButton;
        protected ResourceManager m_ResourceManager;

        public AddInBase() : base()
        {
            // The base name must match the embedded resource; a wrong name surfaces later as an
            // exception from GetString, not here.
            this.m_ResourceManager = new ResourceManager("RallaLia.PKM.InsertExpress.InsertExpressStrings", Assembly.GetExecutingAssembly());
        }

        public object ApplicationObject
        {
            get
            {
                return m_ApplicationObject;
            }
            set
            {
                m_ApplicationObject = value;
            }
        }

        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
            // The button is nulled after deletion so a second pass, such as OnDisconnection after
            // OnBeginShutdown, does not delete it twice; the menu reset repeats each time.
            if (!Information.IsNothing(m_AddMobilizerButton))
            {
                m_AddMobilizerButton.Delete();
                m_AddMobilizerButton = null;
            }
            if (!Information.IsNothing(m_InsertMenu))
            {
                m_InsertMenu.Reset();
            }
        }

        public void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom)
        {
        }

        public void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom)
        {
            // Cleanup runs here only for disconnect modes other than host shutdown; on host
            // shutdown it is left to OnBeginShutdown.
            if (RemoveMode != ext_DisconnectMode.ext_dm_HostShutdown)
            {
                OnBeginShutdown(ref custom);
            }
            m_ApplicationObject = null;
        }

        protected abstract void AddMobilizer(string fileName, string configuration, bool appendNotFoundMessage, bool Embed3ko);

        protected void DisplayError(string messageKey)
        {
            string message = m_ResourceManager.GetString(messageKey);
            string title = m_ResourceManager.GetString(ResourceKeys.MESSAGE_BOX_TITLE);

            // The non-short-circuit & evaluates both tests; the box appears only when both keys
            // resolve to strings, otherwise the error is dropped silently.
            if (!Information.IsNothing(message) & !Information.IsNothing(title))
            {
                MessageBox.Show(message,title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// If the dialog is cancelled nothing is inserted, and cancelDefault is left unchanged.
        /// </summary>
        private void AddMobilizerClickHandler(CommandBarButton ctrl, ref bool cancelDefault)
        {
            KOSelector selector = new KOSelector(m_ResourceManager);

            if (selector.ShowDialog() == DialogResult.OK)
            {
               AddMobilizer(selector.FileName, selector.Configuration,
                             selector.AppendNotFoundMessage, selector.Embed3ko);
            }
        }
    }
}
