/*
 * Wraps a raw window handle as an IWin32Window for Windows Forms calls needing one.
 */
using System;
using System.Windows.Forms;

namespace RallaLia.PKM.Mobilizer.Host {
	internal class WindowWrapper : IWin32Window {
		public IntPtr Handle {
			get { return m_Handle; }
		}

		public WindowWrapper(IntPtr handle) {
			m_Handle = handle;
		}

		private IntPtr m_Handle;
	}
}
