namespace RallaLia.PKM.JulietApplication.FileManager
{
	using System;
	using Quaranor;
	using RallaLia.PKM.Diagnostics;

	/// <summary>
	/// Knowledge Object specific implementation of a progress object to
	/// monitor ProducerFileSaver's saving process.
	/// </summary>
	internal class FileSaveProgressMonitor : BasicProgressMonitor
	{
		/// <summary>
		/// These fields shadow the base monitor's state; the members marked new hide the base ones,
		/// so only calls made through this type reach them.
		/// </summary>
		private bool m_Canceled;
		private int m_TotalSize;
		private int m_SavedBytes;

		/// <summary>
		/// Occurs when the progress changes.
		/// </summary>
		public new event FileSaveProgressHandler FileSaveProgressChanged;

		/// <summary>
		/// Does nothing.
		/// </summary>
		public FileSaveProgressMonitor()
			: base()
		{
		}
		/// <summary>
		/// Gets the interval at which progress should be reported.
		/// </summary>
		/// <returns>Interval value corresponding to 10 % of the fill data.</returns>
		/// <remarks>This method assumes that the total size has been reported.</remarks>
		public new int Interval()
		{
			// ReportSize must run first; with a total under 10 the integer division returns 0, so
			// a caller stepping by this interval has to cope with zero.
			Invariant.Check(m_TotalSize>0, "Invalid total size for Interval");
			return (m_TotalSize/10);
		}
		/// <summary>
		/// Notifies the progress monitor that the operation has been cancelled.
		/// </summary>
		public new void Cancel()
		{
			m_Canceled = true;
		}
		/// <summary>
		/// Resets the progress. This makes the monitor available for other stream'ed
		/// operation.
		/// </summary>
		public new void Reset()
		{
			m_Canceled = false;
			m_TotalSize = 0;
			m_SavedBytes = 0;
		}
		/// <summary>
		/// Determines whether this operation has been cancelled.
		/// </summary>
		/// <returns>Canceled status for the progress.</returns>
		public new bool IsCanceled()
		{
			return m_Canceled;
		}
		/// <summary>
		/// Reports the total size of the stream data.
		/// </summary>
		/// <param name="size">Total stream size in bytes.</param>
		public new void ReportSize(int size)
		{
			// The total size must be positive, because ReportProgress divides by it to get the
			// percentage.
			Precondition.ArgumentRange(size>0, "size in FileSaveProgressMonitor's ReportSize");
			m_TotalSize = size;
		}

		/// <summary>
		/// Reports the number of bytes processed since the last report.
		/// </summary>
		/// <param name="bytes">Number of bytes that has been processed.</param>
		public new void ReportProgress(int bytes)
		{
			Precondition.ArgumentRange(bytes>=0, "bytes in FileSaveProgressMonitor's ReportProgress");
			// Progress is cumulative: each call adds the bytes processed since the previous
			// report.
			m_SavedBytes += bytes;
			if (FileSaveProgressChanged != null)
			{
				// Example: 2500 of 10000 bytes saved gives 25. The cast truncates toward zero, and
				// the value passes 100 if more bytes are reported than the stated total.
				int percentComplete = (int)(100*((double)m_SavedBytes/(double)m_TotalSize));
				FileSaveProgressChanged(this, percentComplete);
			}

		}
		/// <summary>
		/// The delegate for a file save progress change.
		/// </summary>
		public delegate void FileSaveProgressHandler(object sender, int percentComplete);
	}
}
