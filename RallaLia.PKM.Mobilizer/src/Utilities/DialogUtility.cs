using System;
using System.Reflection;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Mobilizer.API.Extensibility;

namespace RallaLia.PKM.Mobilizer.Utilities
{
	/// <summary>
	/// The window the viewer's dialogs belong to: the form holding the control, or the control
	/// itself when it is hosted outside a form (for example in a browser).
	/// </summary>
	internal static class DialogUtility
	{
		public static IWin32Window GetParentWindow(Mobilizer viewer)
		{
			if (viewer == null)
			{
				return null;
			}
			Form form = viewer.FindForm();
			return form != null ? (IWin32Window)form : viewer;
		}

		public static IWin32Window GetParentWindow(ViewerHost host)
		{
			return host == null ? null : GetParentWindow(host.Viewer as Mobilizer);
		}
	}

	/// <summary>
	/// Creates a viewer dialog (whose constructors are private) centred on the viewer, with the
	/// window it is to be shown modal to.
	/// </summary>
	internal static class ModalDialogFactory<T> where T : Form
	{
		public static T PrepareModalDialog(Mobilizer viewer, out IWin32Window modalOwner, params object[] constructorArguments)
		{
			Precondition.ArgumentNotNull(viewer, "viewer");

			modalOwner = DialogUtility.GetParentWindow(viewer);
			T dialog = (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
				null, constructorArguments, null);
			dialog.StartPosition = FormStartPosition.CenterParent;
			dialog.ShowInTaskbar = false;
			return dialog;
		}

		public static T PrepareModalDialog(ViewerHost host, out IWin32Window modalOwner, params object[] constructorArguments)
		{
			Precondition.ArgumentNotNull(host, "host");
			return PrepareModalDialog((Mobilizer)host.Viewer, out modalOwner, constructorArguments);
		}
	}
}
