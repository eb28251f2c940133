/*
 * Declares Win32 constants and user32.dll signatures for showing windows and handling hooks. A
 * hook is installed with SetWindowsHookEx and a HookProc callback, and removed with
 * UnhookWindowsHookEx. Win32 expects the callback to pass each event on through CallNextHookEx.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace RallaLia.PKM.UserInterface.Docking.Framework
{
    class NativeWin32
    {
        // constants
        internal static readonly int WH_MOUSE = 7;
        internal static readonly int SW_SHOWNOACTIVATE = 4;
        internal static readonly int WM_NCLBUTTONDBLCLK = 0xA3;
        internal static readonly int HTCAPTION = 2;

        internal static readonly int WM_MOVING = 534;

        internal static readonly int WS_EX_TOOLWINDOW = 0x80;

        // definitions
        internal delegate Int32 HookProc(int code, IntPtr wParam, IntPtr lParam);

        // functions
        [DllImport("user32.dll")]
        internal static extern bool ShowWindow(IntPtr hWnd, int showCommand);
        [DllImport("user32.dll")]
        internal static extern IntPtr SetWindowsHookEx(int hookType, HookProc handler, IntPtr hInstance, int threadId);
        [DllImport("user32.dll")]
        internal static extern int UnhookWindowsHookEx(IntPtr hookHandle);
        [DllImport("user32.dll")]
        internal static extern int CallNextHookEx(IntPtr hookHandle, int code, IntPtr wParam, IntPtr lParam);
    }
}
