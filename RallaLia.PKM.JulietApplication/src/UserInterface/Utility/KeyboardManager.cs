using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Events;
using RallaLia.PKM.Framework.Events;

namespace RallaLia.PKM.JulietApplication.UserInterface.Utility
{
    /// <summary>
    /// Passes the keys pressed in a mode form to the workspace's listeners as KeyDown events
    /// before menus and controls see them; a key a listener handles goes no further.
    /// </summary>
    internal class KeyboardManager
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;

        private readonly object m_EventHubKey;
        private Message m_LastMessage;
        private bool m_LastResult;

        public KeyboardManager(object eventHubKey)
        {
            Precondition.ArgumentNotNull(eventHubKey, "eventHubKey");
            m_EventHubKey = eventHubKey;
        }

        /// <summary>
        /// True when a listener handled the key. A message seen twice in a row (the command-key
        /// and key-message paths both pass it here) is raised once.
        /// </summary>
        public bool FilterMessage(ref Message message)
        {
            if (message.Msg != WM_KEYDOWN && message.Msg != WM_SYSKEYDOWN)
            {
                return false;
            }
            if (message.HWnd == m_LastMessage.HWnd && message.Msg == m_LastMessage.Msg &&
                message.WParam == m_LastMessage.WParam && message.LParam == m_LastMessage.LParam)
            {
                return m_LastResult;
            }

            m_LastMessage = message;
            m_LastResult = false;
            EventHub hub = EventHubController.Instance[m_EventHubKey];
            if (hub != null)
            {
                Keys keys = (Keys)(int)message.WParam & Keys.KeyCode | Control.ModifierKeys;
                Form active = Form.ActiveForm;
                bool mainFormFocused = active != null && Application.OpenForms.Count > 0 && active == Application.OpenForms[0];
                KeyDown.Arguments arguments = new KeyDown.Arguments(new KeyDown.Arguments.Values(keys, mainFormFocused));
                hub.Events[typeof(KeyDown)].Invoke(this, arguments);
                m_LastResult = arguments.Handled;
            }
            return m_LastResult;
        }
    }
}
