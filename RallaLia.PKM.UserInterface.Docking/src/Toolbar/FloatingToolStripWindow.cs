/*
 * A floating tool window used to host a tool strip. It activates itself when one of its child
 * controls receives a left or right button press while the window does not contain focus.
 */
using System.Windows.Forms;
using RallaLia.PKM.UserInterface.Docking.Framework;

namespace RallaLia.PKM.UserInterface.Docking.Toolbar
{
    public class FloatingToolStripWindow : FloatingToolWindow
    {
        // Fields
        static readonly int WM_PARENTNOTIFY = 0x210;
        static readonly int WM_LBUTTONDOWN = 0x201;
        static readonly int WM_RBUTTONDOWN = 0x204;

        public FloatingToolStripWindow()
            : base()
        {
        }

        protected override void WndProc(ref Message m)
        {
            // WM_PARENTNOTIFY arrives when a child is clicked. If the window does not already
            // contain focus, a left or right press activates it. The message is always passed on
            // to the base handler.
            if (m.Msg == WM_PARENTNOTIFY && IsHandleCreated && !ContainsFocus)
            {
                if ((m.WParam.ToInt32() == WM_LBUTTONDOWN) || (m.WParam.ToInt32() == WM_RBUTTONDOWN))
                {
                    Activate();
                }
            }

            base.WndProc(ref m);
        }
    }
}
