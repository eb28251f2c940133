/*
 * Mirrors a forward-only input stream into a temporary file as it is read, and on disposal moves
 * that file into the download cache at the location the cache assigns for the remote path and URI
 * file name. Callers either read through Read, which copies each chunk to the file, or call
 * CacheAllAndClose, which drains the rest of the input and then closes. Seeking, writing, length
 * and flushing are not supported.
 */
using System;
using System.IO;
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using RallaLia.Extensibility;
using Quaranor.DataProvider;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.KnowledgeFolder
{
    #region Class CachedInputStream

    /// <summary>  
    /// Writes an input stream to the file system and a cache.
    /// </summary>
    internal class CachedInputStream : Stream
    {
        /// <summary>
        /// 64 KiB scratch buffer, used only when CacheAllAndClose drains the remaining input.
        /// </summary>
        private static readonly int StreamBufferSize = 65536;

        private DownloadCache m_DownloadCache;
        private Stream m_InputStream;
        private Stream m_OutputStream;
        private string m_TempOutputFileName;
        private Uri m_RemoteUriForStream;
        private string m_RemotePath;

        #region Public Methods

        /// <summary>  
        /// Initializes a new instance of the CachedInputStream class.
        /// </summary>
        /// <param name="inputStream">
        /// The input stream to read from.
        /// </param>
        public CachedInputStream(Stream inputStream, Uri remoteUriForStream, string remotePath, DownloadCache downloadCache)
        {
            Precondition.ArgumentNotNull(inputStream, "inputStream");
            Precondition.ArgumentNotNull(remoteUriForStream, "remoteUriForStream");
            Precondition.ArgumentNotNull(downloadCache, "downloadCache");

            m_InputStream = inputStream;
            m_TempOutputFileName = TemporaryFile.CreateTempFile();
            // The temporary file is opened when the object is built, and FileMode.Create truncates
            // any content it already had.
            m_OutputStream = new FileStream(m_TempOutputFileName, FileMode.Create, FileAccess.Write);
            m_RemoteUriForStream = remoteUriForStream;
            m_RemotePath = remotePath;
            m_DownloadCache = downloadCache;
        }

        #region Stream Members

        public override bool CanRead
        {
            // Becomes false once Dispose has set the input stream to null.
            get { return (m_InputStream != null); }
        }
        public override bool CanSeek
        {
            get { return false; }
        }
        public override bool CanWrite
        {
            get { return false; }
        }
        public override void Flush()
        {
            throw new NotSupportedException("Method InputStreamWriter.Flush not supported.");
        }
        public override long Length
        {
            get { throw new NotSupportedException("Method InputStreamWriter.Length not supported."); }
        }
        public override long Position
        {
            get { return m_InputStream.Position; }
            set { throw new NotSupportedException("Setting InputStreamWriter.Position not supported."); }
        }
        public override int Read(byte[] buffer, int offset, int count)
        {
            var readCount = 0;

            readCount = m_InputStream.Read(buffer, offset, count);
            // Writes readCount bytes, not count, so a short read of 100 out of 4096 requested
            // bytes mirrors exactly 100 bytes. At end of stream readCount is 0 and nothing is
            // written.
            m_OutputStream.Write(buffer, offset, readCount);

            return readCount;
        }

        public void CacheAllAndClose()
        {
            var buffer = new byte[StreamBufferSize];
            // The loop body is empty because each Read call already copies its chunk into the
            // temporary file. The loop stops at the first call that returns 0.
            do
            {
            } while (Read(buffer, 0, buffer.Length) > 0);
            // Close goes through Dispose(true), which finishes the temporary file and moves it
            // into the cache.
            Close();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException("Method InputStreamWriter.Seek not supported.");
        }
        public override void SetLength(long value)
        {
            throw new NotSupportedException("Method InputStreamWriter.SetLength not supported.");
        }
        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException("Method InputStreamWriter.Write not supported.");
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// The fields are set to null once handled, so a repeated Dispose call skips every step,
        /// including a second move of the file.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Dispose the streams.
            if (m_InputStream != null)
            {
                m_InputStream.Close();
                m_InputStream = null;
            }
            if (m_OutputStream != null)
            {
                // The writer must be closed before File.Move, or the move would meet a file that
                // is still open for writing.
                m_OutputStream.Close();
                m_OutputStream = null;
            }
            if (m_TempOutputFileName != null)
            {
                // Move the file to the correct location in the file system.
                var localFile
                    = m_DownloadCache.AddFileWithoutCopy(m_RemotePath, Path.GetFileName(m_RemoteUriForStream.LocalPath));
                // The cache returns the target path, and the file name is the last segment of the
                // URI's LocalPath. For example, ".../parts/model.zmd" gives "model.zmd".
                File.Move(m_TempOutputFileName, localFile);
                m_TempOutputFileName = null;
            }

            base.Dispose(disposing);
        }

        #endregion

        #endregion
    }
    #endregion
}
