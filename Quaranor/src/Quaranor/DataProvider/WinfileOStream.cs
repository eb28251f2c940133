using System;

namespace Quaranor.DataProvider
{
	internal class WinfileOStream : OStream, IDisposable
	{
		private void ReleaseManaged()
		{
		}

		/// <summary>
		/// True releases managed state; false is the finalizer path, where the runtime runs the base
		/// finalizer itself.
		/// </summary>
		protected virtual void Dispose(bool A_0)
		{
			if (A_0)
			{
				this.ReleaseManaged();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			// Suppress finalization so the finalizer path never runs after an explicit Dispose.
			GC.SuppressFinalize(this);
		}

		private unsafe NativeInterop.Record280Bytes* m_stream;
	}
}
