/*
 * Wraps a driver-specific image implementation and forwards size queries, saving, surface creation
 * and pixel locking to the object returned by Instance(). Finalizer disposes the implementation
 * and drops the reference to it.
 */
using System;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Quaranor
{
	public partial class Image : IDisposable
	{
		private ImageImplBase m_impl;

		internal Image(ImageImplBase impl)
		{
			m_impl = impl;
		}

		private void Destruct()
		{
			Finalizer(isDisposing: false);
		}

		public void Save(Bitmap Dest, Rect2D SrcArea)
		{
			Instance().Save(Dest, ref SrcArea);
		}

		public void Save(Bitmap Dest)
		{
			// The image's own Dimensions serve as the source area, so the whole image is saved.
			Rect2D Dimensions_get = Instance().get_Dimensions();
			Instance().Save(Dest, ref Dimensions_get);
		}

		public int Width => Width_get();

		public int Height => Height_get();

		public Rect2D Dimensions => Dimensions_get();

		public Surface CreateSurface()
		{
			return Instance().CreateSurface();
		}

		internal int Width_get()
		{
			return Instance().Width_get();
		}

		internal int Height_get()
		{
			return Instance().Height_get();
		}

		internal Rect2D Dimensions_get()
		{
			return Instance().get_Dimensions();
		}

		private void FinalizeInstance()
		{
			Finalizer(isDisposing: true);
		}

		public void Finalizer([MarshalAs(UnmanagedType.U1)] bool isDisposing)
		{
			IDisposable disposable = m_impl;
			if (disposable != null)
			{
				disposable.Dispose();
			}
			// With the reference cleared, a repeated Finalizer call skips Dispose, and GetImpl
			// returns null from then on.
			m_impl = null;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal unsafe bool LockImpl(ref Rect2D Area, ImageData* Data)
		{
			return Instance().LockImpl(ref Area, Data);
		}

		internal unsafe void UnlockImpl(ImageData* data)
		{
			Instance().UnlockImpl(data);
		}

		internal ImageImplBase GetImpl()
		{
			return m_impl;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both paths end in Finalizer, because Destruct passes false and FinalizeInstance
			// passes true, and Finalizer ignores the flag, so either way the implementation is
			// disposed.
			if (disposing)
			{
				Destruct();
				return;
			}
			FinalizeInstance();
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
