using System;

namespace Quaranor.DataProvider
{
	internal class ZipfileIStream : IStream, IDisposable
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
			// Once disposed explicitly, the object must not also be finalized.
			GC.SuppressFinalize(this);
		}

		private unsafe boost.ZipArchive* m_archive;

		private int m_size;

		private int m_rest;

		private int m_readCount;

		private bool m_hasFailed;
	}
}
