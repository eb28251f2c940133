/*
 * Abstract base for per-driver pixel storage. Derived classes supply the size, saving, locking and
 * surface creation. The base builds an inclusive Dimensions rectangle from Width_get and
 * Height_get, and sends explicit disposal to Finalizer(true). Image holds one and forwards its
 * calls here.
 */
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Quaranor
{
	/// <summary>
	/// Driver-specific pixel storage behind an Image.
	/// </summary>
	public abstract class ImageImplBase : IDisposable
	{
		public abstract Surface CreateSurface();

		public abstract void Save(Bitmap Dest, ref Rect2D SrcArea);

		[return: MarshalAs(UnmanagedType.U1)]
		public abstract unsafe bool LockImpl(ref Rect2D Area, ImageData* Data);

		public abstract unsafe void UnlockImpl(ImageData* data);

		public virtual int Width => Width_get();

		public virtual int Height => Height_get();

		internal abstract int Width_get();

		internal abstract int Height_get();

		internal abstract void Finalizer([MarshalAs(UnmanagedType.U1)] bool isDisposing);

		/// <summary>
		/// Bottom-right is inclusive. For example, Width 640 and Height 480 give (0,0)-(639,479).
		/// </summary>
		public Rect2D get_Dimensions()
		{
			Rect2D dimensions = default(Rect2D);
			ScreenPoint bottomRight = new ScreenPoint(Width_get() - 1, Height_get() - 1);
			ScreenPoint topLeft = new ScreenPoint(0, 0);
			dimensions = new Rect2D(topLeft, bottomRight);
			return dimensions;
		}

		private void FinalizeInstance()
		{
			Finalizer(isDisposing: true);
		}

		public ImageImplBase()
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Only the explicit path reaches Finalizer. Dispose(false) does nothing here, unlike
			// in Image and Surface.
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
