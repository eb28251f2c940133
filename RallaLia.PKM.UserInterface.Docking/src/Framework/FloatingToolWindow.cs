using System;
using System.Windows.Forms;

namespace RallaLia.PKM.UserInterface.Docking.Framework
{
    /// <summary>
    /// Base of the floating tool windows. A double click on the title bar is reported through
    /// TitleBarDoubleClick (owners dock the window back) instead of maximizing the window.
    /// </summary>
    public class FloatingToolWindow : Form
    {
        public event EventHandler TitleBarDoubleClick;

        public FloatingToolWindow()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.Manual;
        }

        protected virtual void OnTitleBarDoubleClick(EventArgs e)
        {
            if (TitleBarDoubleClick != null)
            {
                TitleBarDoubleClick(this, e);
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == NativeWin32.WM_NCLBUTTONDBLCLK && m.WParam.ToInt32() == NativeWin32.HTCAPTION)
            {
                OnTitleBarDoubleClick(EventArgs.Empty);
                return;
            }
            base.WndProc(ref m);
        }
    }
}
