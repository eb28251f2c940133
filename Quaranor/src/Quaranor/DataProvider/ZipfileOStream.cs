using System;

namespace Quaranor.DataProvider
{
	internal class ZipfileOStream : OStream, IDisposable
	{
		private void ReleaseManaged()
		{
		}

		public override bool HasFailed()
		{
			return this.m_hasFailed;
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

		private bool m_hasFailed;
	}
}
