using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Mobilizer.Host;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Mobilizer.FileLoading
{
	/// <summary>
	/// Fetches the files of a knowledge object given by URL into local files: file URLs are
	/// copied, HTTP, HTTPS and FTP addresses are downloaded through WebFile with the cookie of
	/// the page that hosts the control.
	/// </summary>
	internal class FileDownloader
	{
		private readonly Mobilizer m_MobilizerControl;
		private global::WebFile.WebFile m_CurrentDownload;
		private volatile bool m_IsCanceled;

		public FileDownloader(Mobilizer mobilizerControl)
		{
			Precondition.ArgumentNotNull(mobilizerControl, "mobilizerControl");
			m_MobilizerControl = mobilizerControl;
		}

		/// <summary>
		/// Downloads while the wait cursor shows. Returns the local path, or null when the file
		/// could not be fetched.
		/// </summary>
		public string DownloadWebFileWithUI(string remotePath, string localPath)
		{
			Cursor previous = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				return DownloadWebFileSilent(remotePath, localPath);
			}
			finally
			{
				Cursor.Current = previous;
			}
		}

		/// <summary>
		/// Fetches remotePath into localPath. Returns localPath, or null when the address is not
		/// a URL or the transfer failed.
		/// </summary>
		public string DownloadWebFileSilent(string remotePath, string localPath)
		{
			Precondition.ArgumentNotEmpty(remotePath, "remotePath");
			Precondition.ArgumentNotEmpty(localPath, "localPath");

			Uri address;
			if (!Uri.TryCreate(remotePath, UriKind.Absolute, out address))
			{
				return null;
			}

			try
			{
				if (address.IsFile)
				{
					File.Copy(address.LocalPath, localPath, true);
				}
				else
				{
					global::WebFile.WebFile download = new global::WebFile.WebFile();
					m_CurrentDownload = download;
					download.DownloadFileSynchronous(address, localPath, DateTime.MinValue, WebContainer.GetContainerCookie(m_MobilizerControl));
				}
			}
			catch (IOException)
			{
				return null;
			}
			catch (UnauthorizedAccessException)
			{
				return null;
			}
			finally
			{
				m_CurrentDownload = null;
			}
			return File.Exists(localPath) ? localPath : null;
		}

		/// <summary>
		/// Fetches the files on a worker thread, each to a new temporary file. The completion
		/// callback runs on the control's thread with a FilesDownloadResult whose AsyncState maps
		/// every requested address to its local file (null for a file that failed); the progress
		/// callback gets one result per finished file.
		/// </summary>
		public void DownloadWebFilesSilentAsynchronous(IList<string> files, AsyncCallback completionCallback, AsyncCallback progressCallback)
		{
			Precondition.ArgumentNotNull(files, "files");

			m_IsCanceled = false;
			List<string> requested = new List<string>(files);
			Thread worker = new Thread(delegate()
			{
				Dictionary<string, string> localFiles = new Dictionary<string, string>();
				foreach (string file in requested)
				{
					if (m_IsCanceled)
					{
						break;
					}
					string local = DownloadWebFileSilent(file, TemporaryFile.CreateTempFile());
					localFiles[file] = local;
					Notify(progressCallback, new FilesDownloadResult(localFiles, false));
				}
				Notify(completionCallback, new FilesDownloadResult(localFiles, !m_IsCanceled));
			});
			worker.IsBackground = true;
			worker.Start();
		}

		/// <summary>
		/// Stops the asynchronous download after the file being fetched.
		/// </summary>
		public void CancelAsynchronousFileDownload()
		{
			m_IsCanceled = true;
			global::WebFile.WebFile download = m_CurrentDownload;
			if (download != null)
			{
				download.CancelDownload();
			}
		}

		private void Notify(AsyncCallback callback, FilesDownloadResult result)
		{
			if (callback == null)
			{
				return;
			}
			if (m_MobilizerControl.IsHandleCreated && m_MobilizerControl.InvokeRequired)
			{
				m_MobilizerControl.BeginInvoke(callback, result);
			}
			else
			{
				callback(result);
			}
		}
	}

	/// <summary>
	/// Outcome of an asynchronous download: AsyncState is the IDictionary of address to local
	/// file; IsCompleted is false for a progress report or a canceled download.
	/// </summary>
	internal class FilesDownloadResult : IAsyncResult
	{
		private readonly IDictionary<string, string> m_LocalFiles;
		private readonly bool m_IsCompleted;

		public FilesDownloadResult(IDictionary<string, string> localFiles, bool isCompleted)
		{
			m_LocalFiles = new Dictionary<string, string>(localFiles);
			m_IsCompleted = isCompleted;
		}

		public object AsyncState { get { return m_LocalFiles; } }

		public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(m_IsCompleted); } }

		public bool CompletedSynchronously { get { return false; } }

		public bool IsCompleted { get { return m_IsCompleted; } }
	}
}
