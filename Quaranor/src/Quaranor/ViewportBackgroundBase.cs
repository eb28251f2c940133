/*
 * Serves as the base for viewport backgrounds, which subclasses draw onto a surface over the given
 * dimensions. By default a background is not solid and reports a default Color, and disposal does
 * nothing here.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Quaranor
{
	public abstract class ViewportBackgroundBase : IDisposable
	{
		internal abstract void Draw(Surface surface, ref Rect2D dimensions);

		[return: MarshalAs(UnmanagedType.U1)]
		internal virtual bool IsSolid()
		{
			return false;
		}

		internal virtual Color GetBackColor()
		{
			// A default Color is returned, matching the non-solid default of IsSolid.
			return default(Color);
		}

		public void Finalizer([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public ViewportBackgroundBase()
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
