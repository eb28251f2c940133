/*
 * Defines the abstract rendering driver that concrete drivers implement, covering surface
 * creation, image creation and copying drawn content into a window. The public wrappers here take
 * rectangles by value and pass them on as the ref parameters of the internal abstract members.
 * Explicit disposal calls the subclass's Finalizer with true and then suppresses finalization.
 */
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Quaranor
{
	public abstract class DriverBase : IDisposable
	{
		public abstract Surface CreateSurface();

		internal abstract void Finalizer(bool isDisposing);

		internal abstract void Initialize(ref DriverInfo reqInfo);

		internal abstract void Release();

		[return: MarshalAs(UnmanagedType.U1)]
		internal abstract bool UpdateScreenImpl(IWin32Window screen, ref Rect2D destArea, ref Rect2D srcArea);

		internal abstract ImageImplBase CreateImage(Bitmap Src, ref Rect2D SrcArea);

		internal abstract ImageImplBase CreateImage(ImageImplBase Another, ref Rect2D SrcArea);

		internal abstract ImageImplBase CreateImage(int Width, int Height);

		[return: MarshalAs(UnmanagedType.U1)]
		internal abstract bool IsValid_get();

		internal abstract string Name_get();

		internal abstract DriverInfo Info_get();

		internal abstract int Rate_get();

		/// <summary>
		/// Copies srcArea of what was drawn to destArea of the window.
		/// </summary>
		public bool UpdateScreenArea(IWin32Window screen, Rect2D destArea, Rect2D srcArea)
		{
			// The rectangles are the caller's copies, so the implementation may change them
			// through ref without affecting the caller.
			return UpdateScreenImpl(screen, ref destArea, ref srcArea);
		}

		/// <summary>
		/// Copies what was drawn to the whole client area of the window.
		/// </summary>
		public bool UpdateScreen(IWin32Window screen)
		{
			Control control = Control.FromHandle(screen.Handle);
			// Control.FromHandle gives null when the handle belongs to no WinForms control in this
			// process, and then the client size is unknown, so nothing is copied.
			if (control == null)
			{
				return false;
			}
			// Width and height are reduced by one, so a 640x480 client area yields Rect2D(0, 0,
			// 639, 479).
			Rect2D area = new Rect2D(0, 0, control.ClientSize.Width - 1, control.ClientSize.Height - 1);
			// One rectangle is passed as both destination and source, so through ref any change
			// the implementation makes to one is seen in the other.
			return UpdateScreenImpl(screen, ref area, ref area);
		}

		public virtual bool IsValid
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return IsValid_get();
			}
		}

		public virtual string Name => Name_get();

		public virtual DriverInfo Info => Info_get();

		private void FinalizeInstance()
		{
			Finalizer(isDisposing: true);
		}

		internal virtual int Rate => Rate_get();

		public DriverBase()
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Only the disposing path reaches the subclass Finalizer, and a call with false does
			// nothing here.
			if (disposing)
			{
				FinalizeInstance();
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
