using System;
using System.IO;
using RallaLia.Extensibility;
using System.Net;
using Quaranor.DataProvider;
using System.Collections;
using RallaLia.Extensibility.N3DServices;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.KnowledgeFolder
{
    #region Class P3IStreamAdapter

    /// <summary>  
    /// Provides input from a <see cref="Stream"/> to Quaranor.
    /// </summary>
    public class P3IStreamAdapter : IStream
    {
        #region Fields

        /// <summary>  
        /// The stream to input from.
        /// </summary>
        private Stream m_InputStream;

        /// <summary>  
        /// Whether this stream has closed already.
        /// </summary>
        private bool m_Closed;

        /// <summary>  
        /// Indicates whether the stream has failed to input data.
        /// </summary>
        private bool m_HasFailed;

        /// <summary>  
        /// Total number of bytes read from the stream.
        /// </summary>
        private int m_TotalBytesRead;

        /// <summary>  
        /// Most recently read from the stream.
        /// </summary>
        private int m_LastReadCount;
        #endregion

        #region Methods

        /// <summary>
        /// Initializes a new instance of the P3IStreamAdapter class.
        /// </summary>
        /// <param name="inputStream">
        /// The stream to input from.
        /// </param>
        public P3IStreamAdapter(Stream inputStream)
        {
            Precondition.ArgumentNotNull(inputStream, "inputStream");
            m_InputStream = inputStream;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Closes the input <see cref="Stream"/>.
        /// </summary>
        public override void Close()
        {
            // Close the stream.
            m_InputStream.Close();
            // After close, Eof reports true and ReadRaw returns zero.
            m_Closed = true;
        }

        /// <summary>
        /// Tests for the end of the input <see cref="Stream"/>.
        /// </summary>
        /// <returns>
        /// Returns true if the input stream is closed.
        /// </returns>
        public override bool Eof()
        {
            // The end of the stream is only seen as closed, and that happens after a read that
            // returned fewer bytes than asked for.
            return m_Closed;
        }

        /// <summary>
        /// Tests that all I/O operations have completed successfully.
        /// </summary>
        /// <returns>
        /// Returns true if the stream has failed to input data, false otherwise.
        /// </returns>
        public override bool HasFailed()
        {
            return m_HasFailed;
        }

        /// <summary>
        /// Reads raw data directly into a buffer.
        /// </summary>
        /// <param name="bufPtr">
        /// The buffer to read data into.
        /// </param>
        /// <param name="count">
        /// The number of bytes to read.
        /// </param>
        /// <returns>
        /// The number of bytes read.
        /// </returns>
        public override unsafe int ReadRaw(byte* bufPtr, int count)
        {
            // Makes sure an input stream was set before reading.
            Precondition.ObjectNotNull(m_InputStream, "m_InputStream");

            if (m_Closed)
            {
                // Returns zero without touching the input once closed, so repeated reads at the
                // end are harmless.
                return 0;
            }

            // Read all the data in the stream.
            m_LastReadCount = 0;
            try
            {
                var managedBuffer = new byte[count];
                // Loops because Stream.Read can return fewer bytes than asked for before the end;
                // only a zero read means end of stream.
                while (m_LastReadCount != count)
                {
                    int readCountThisTime
                        = m_InputStream.Read(managedBuffer, m_LastReadCount, count - m_LastReadCount);
                    m_LastReadCount += readCountThisTime;
                    if (readCountThisTime == 0)
                    {
                        break;
                    }
                }
                // The native buffer is left untouched when nothing was read.
                if (m_LastReadCount != 0)
                {
                    // Copy the read data out.
                    Marshal.Copy(managedBuffer, 0, (IntPtr)bufPtr, m_LastReadCount);
                }
            }
            catch
            {
                // We do not expect this to fail, since we are dealing with local streams.
                m_HasFailed = true;
                // Nothing was copied into the native buffer, so report no bytes read.
                m_LastReadCount = 0;
            }

            // Keep track of how many total bytes read.
            m_TotalBytesRead += m_LastReadCount;

            // Clean up since we just incurred an end-of-stream condition.
            if (m_LastReadCount != count)
            {
                Close();
            }

            // Return how many were read.
            return m_LastReadCount;
        }

        /// <summary>
        /// Returns the number of bytes most recently read from the input stream.
        /// </summary>
        /// <returns>
        /// The number of bytes most recently read from the input stream.
        /// </returns>
        public override int ReadCount()
        {
            return m_LastReadCount;
        }

        /// <summary>
        /// Skips a designated number of bytes from the input <see cref="Stream"/>.
        /// </summary>
        /// <param name="count">
        /// The number of bytes to skip.
        /// </param>
        public override void Skip(int count)
        {
            // Unlike ReadRaw, skipping past a close is treated as a caller error.
            Precondition.Check(!m_Closed, "Stream is closed");
            m_LastReadCount = 0;
            try
            {
                // Skipped bytes are read into a throwaway buffer, since the input cannot seek.
                var dummyData = new byte[count];
                while (m_LastReadCount < count)
                {
                    int readCountThisTime = m_InputStream.Read(dummyData, m_LastReadCount, count - m_LastReadCount);
                    m_LastReadCount += readCountThisTime;
                    if (readCountThisTime == 0)
                    {
                        break;
                    }
                }
            }
            catch
            {
                // We do not expect this to fail, since we are dealing with local streams.
                m_HasFailed = true;
            }

            // Keep track of how many total bytes read.
            m_TotalBytesRead += m_LastReadCount;

            // Clean up since we just incurred an end-of-stream condition.
            if (m_LastReadCount < count)
            {
                Close();
            }
        }

        /// <summary>
        /// Gets the current stream position.
        /// </summary>
        /// <returns>
        /// The current byte position in the stream.
        /// </returns>
        public override int Tell()
        {
            // Counts bytes consumed through ReadRaw and Skip; a stream that does not start at zero
            // is not reflected.
            return m_TotalBytesRead;
        }

        #endregion
    }
    #endregion

    #region Class Directory

    /// <summary>
    /// Accesses a web server as though it were a file system.
    /// </summary>
    /// <remarks>
    /// Provides full read-only I/O functionality and rudimentary write functionality.
    /// </remarks>
    public class WebDirectory : Quaranor.DataProvider.Directory
    {
        #region Fields

        /// <summary>
        /// Asking for this name first tries the zipped TransformablesCompressed and falls back to
        /// this plain file only on a WebException.
        /// </summary>
        private static readonly string TransformablesXml = "Transformables.xml";
        private static readonly string TransformablesCompressed = "Transformables.zmd";

        private string m_Path;
        private FileListing m_FileListing;
        private WebDownloader m_WebDownloader;

        #region OpeningFileExceptionData

        /// <summary>
        /// Key under which Open stores the failing URI, or the first failure's Data, on exceptions
        /// it rethrows.
        /// </summary>
        private static readonly string OpeningFileExceptionDataKey = "[WebDirectory] Opening File";

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// The path to this file data provider.
        /// </summary>
        public override string Path
        {
            get { return Path_get(); }
            set { Path_set(value); }
        }

        public override string Path_get()
        {
            return m_Path;
        }
        public override void Path_set(string value)
        {
            // Setting the path reloads the listing in the format chosen at construction; m_Path
            // should end with "/" for Load to accept it.
            m_Path = value;
            m_FileListing.Load(m_Path);
        }

        #endregion

        #region Public Methods
        
        /// <summary>
        /// Deletes a file or subdirectory from this file data provider.
        /// </summary>
        /// <param name="subPath">
        /// The subpath to the file or directory to delete.
        /// </param>
        public override void Delete(string subPath)
        {
            throw new NotSupportedException("Method HttpDirectory.Delete is not supported.");
        }
        
        /// <summary>
        /// Retrieves a filtered list of subdirectories in this file data provider.
        /// </summary>
        /// <param name="subPath">
        /// The relative path to the folder to search.
        /// </param>
        public override IList Directories(string subPath)
        {
            // Copies the keys so callers get a list that does not change on a later reload.
            return new ArrayList(m_FileListing.GetFolders(subPath) as ICollection);
        }
        
        /// <summary>
        /// Retrieves a filtered list of files in this file data provider.
        /// </summary>
        /// <param name="subPath">
        /// The relative path to the folder to search.
        /// </param>
        public override IList Files(string subPath)
        {
            return new ArrayList(m_FileListing.GetFiles(subPath) as ICollection);
        }
        
        /// <summary>
        /// Tests a subdirectory within this file data provider for existence.
        /// </summary>
        /// <param name="subPath">
        /// The possible directory subpath to test.
        /// </param>
        public override bool IsDirectory(string subPath)
        {
            return m_FileListing.FolderExists(subPath);
        }
        
        /// <summary>
        /// Tests a file within this file data provider for existence.
        /// </summary>
        /// <param name="subPath">
        /// The possible file subpath to test.
        /// </param>
        public override bool IsFile(string subPath)
        {
            return m_FileListing.FileExists(subPath);
        }
        
        /// <summary>
        /// Gets or creates a named output stream within this directory.
        /// </summary>
        /// <param name="subPath">
        /// The file subpath of the stream.
        /// </param>
        /// <remarks>
        /// If the file does not exist in the directory a new empty file will be created.
        /// </remarks>
        /// <returns>
        /// Returns the resulting file stream.
        /// </returns>
        public override OStream NewFile(string subPath)
        {
            throw new NotSupportedException("Method HttpDirectory.NewFile is not supported.");
        }
        
        /// <summary>
        /// Gets or creates a named, uncompressed, output stream within this directory.
        /// </summary>
        /// <param name="subPath">
        /// The file subpath of the stream.
        /// </param>
        /// <remarks>
        /// If the file does not exist in the directory a new empty file will be created.
        /// </remarks>
        /// <returns>
        /// Returns the resulting file stream.
        /// </returns>
        public override OStream NewUncompressedFile(string subPath)
        {
            throw new NotSupportedException("Method HttpDirectory.NewUncompressedFile is not supported.");
        }

        /// <summary>
        /// Gets a named input stream within this directory.
        /// </summary>
        /// <param name="subPath">
        /// The file subpath of the stream.
        /// </param>
        /// <remarks>
        /// Returns the resulting file stream.
        /// </remarks>
        public override IStream Open(string subPath)
        {
            var firstException = false;
            WebException firstWebException = null;
            Uri uri = null;

            try
            {
                Stream inputStream = null;

                if (subPath == TransformablesXml)
                {
                    try
                    {
                        // Assume we have the new transformables file.
                        uri = new Uri(System.IO.Path.Combine(m_Path, TransformablesCompressed));
                        Stream fileStream = m_WebDownloader.GetFile(uri.AbsoluteUri);
                        inputStream = StreamUtil.OpenZippedStream(fileStream);
                    }
                    catch (WebException exception)
                    {
                        // If we fail, fall back to the old transformables file.
                        firstException = true;
                        // Kept so that, if the fallback also fails, the error reports the first
                        // failure's data instead of only the plain URI.
                        firstWebException = exception;
                        uri = new Uri(System.IO.Path.Combine(m_Path, subPath));
                        inputStream = m_WebDownloader.GetFile(uri.AbsoluteUri);
                    }
                }
                else
                {
                    uri = new Uri(System.IO.Path.Combine(m_Path, subPath));
                    inputStream = m_WebDownloader.GetFile(uri.AbsoluteUri);
                }

                // Opening a file does not check it against the listing; any name is requested from
                // the server.
                return new P3IStreamAdapter(inputStream);
            }
            catch (Exception exception)
            {
                // Note: We need to prioritize the .Data item from the first exception, since that exception pertains
                // to the file that tells us the URI we need to download, an information priority from the first item.
                // Good example of this priority are HTML errors, which we'd rather report to the
                // view model than the fact that we could not get to the URL to get the file denotion in the first
                // place.

                if (firstException)
                {
                    Invariant.ObjectNotNull(firstWebException, "webException");
                    // Exception.Data.Add throws if the key is already there, which here would hide
                    // the original exception.
                    exception.Data.Add(OpeningFileExceptionDataKey, firstWebException.Data);
                }
                else
                {
                    exception.Data.Add(OpeningFileExceptionDataKey, uri);
                }
                // A bare throw rethrows with the original stack trace.
                throw;
            }
        }
        /// <summary>
        /// Gets the size of a specific file within this directory.
        /// </summary>
        /// <param name="subPath">
        /// The file subpath.
        /// </param>
        /// <returns>
        /// The size of the file in bytes.
        /// </returns>
        public override int Size(string subPath)
        {
            Precondition.ArgumentNotNull(subPath, "subPath");
            Precondition.ArgumentNotEmpty(subPath, "subPath");
            // Checked first so a missing file gives this precondition message rather than the
            // invariant failure inside FileSize.
            Precondition.Check(m_FileListing.FileExists(subPath), "The file does not exist.");

            return m_FileListing.FileSize(subPath);
        }
        /// <summary>
        /// Perform start optimization work for extensive file access.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Some file data providers may be able to optimize for a large series of
        /// file accesses (reading or writing), typically performing some lazy work at
        /// the first open operation and retaining that state between opens.
        /// </para>
        /// <para>
        /// Use this function to suggest the optimization work when performing a block
        /// of time consuming file access.  Every call to this function should be
        /// matched by a call to <c>StopMassAccess</c>.
        /// </para>
        /// </remarks>
        public override void StartMassAccessForReading()
        {
        }
        /// <summary>
        /// Perform start optimization work for extensive file writing access.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Some file data providers may be able to optimize for a large series of
        /// file accesses (reading or writing), typically performing some lazy work at
        /// the first open operation and retaining that state between opens.
        /// </para>
        /// <para>
        /// Use this function to suggest the optimization work when performing a block
        /// of time consuming file writing access.  Every call to this function should be
        /// matched by a call to <c>StopMassAccess</c>.
        /// </para>
        /// </remarks>
        public override void StartMassAccessForWriting()
        {
        }
        /// <summary>
        /// Perform stop optimization work for extensive file access.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Some file data providers may be able to optimize for a large series of
        /// file accesses (reading or writing), typically performing some lazy work at
        /// the first open operation and retaining that state between opens.
        /// </para>
        /// <para>
        /// Use this function to suggest the optimization work when performing a block
        /// of time consuming file access.  Every call to this function should be
        /// matched by a call to <c>StartMassAccess</c>.
        /// </para>
        /// </remarks>
        public override bool StopMassAccess()
        {
            // There is no mass-access state to undo, so this always reports success.
            return true;
        }
        #endregion

        #region Internal Methods

        internal WebDirectory(string filePath, string clientCookie)
        {
            m_Path = filePath;
            m_WebDownloader = new WebDownloader(clientCookie);

            var isLoaded = false;
            try
            {
                // The older format is tried first; both a false return and any exception from it,
                // such as a missing configurationsList.xml, fall through to the newer format.
                m_FileListing = new FileListingV3(m_Path, m_WebDownloader);
                isLoaded = m_FileListing.Load(m_Path);
            }
            catch
            {
                isLoaded = false;
            }

            if (!isLoaded)
            {
                m_FileListing = new FileListingV4(m_WebDownloader);
                // Errors from the newer format are not caught and reach the caller.
                isLoaded = m_FileListing.Load(m_Path);
            }

            // Reached with false only if a loader returns false, since FileListingV4.Load either
            // returns true or throws.
            Invariant.Check(isLoaded, "Could not retrieve the file listing.");
        }
        #endregion

        public override uint HashFiles(string subPath, IList excludeFiles, bool includeSubfolders)
        {
            throw new NotSupportedException("Method HttpDirectory.HashFiles is not supported.");
        }

        public override uint HashFile(string subPath)
        {
            throw new NotSupportedException("Method HttpDirectory.HashFile is not supported.");
        }
    }
    #endregion
}
