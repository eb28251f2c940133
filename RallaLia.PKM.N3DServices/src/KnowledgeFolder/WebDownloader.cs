using System;
using System.IO;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices.Source.Exceptions;

namespace RallaLia.PKM.N3DServices.KnowledgeFolder
{
	/// <summary>
	/// This class checks to see if a file to downloaded is already cached.  If
	/// it is, then it asks the webserver in the cached file is the same as the
	/// cached version (HTTP GET).
	/// </summary>
	internal class WebDownloader
	{
		/// <summary>
		/// Construct a WebDownloader from the client cookie.
		/// </summary>
		/// <param name="clientCookie">The client cookie for this session with the webserver.</param>
		public WebDownloader(string clientCookie)
		{
			Precondition.ArgumentNotNull(clientCookie, "clientCookie");
			m_ClientCookie = clientCookie;

			// Windows Vista and later report major version 6 or above. There the cache lives in a
			// "Low" subfolder of the Internet Cache folder; on older systems it sits directly in
			// it.
			string subCacheFolder = System.Environment.OSVersion.Version.Major >= VistaMajorVersion ? VistaRallaliaCache : RallaliaCache;

			// Get the "Temporary Internet Files" directory for this computer. Where the system has
			// none (Mono on Linux gives an empty path) the temp folder stands in, and the folder
			// names take this system's separator.
			string cacheRoot = System.Environment.GetFolderPath(System.Environment.SpecialFolder.InternetCache);
			if (cacheRoot.Length == 0)
				cacheRoot = TemporaryFile.LowPermissionApplicationDataPath;
			m_DownloadCache = new DownloadCache(System.IO.Path.Combine(cacheRoot, subCacheFolder.Replace('\\', System.IO.Path.DirectorySeparatorChar))); 
		}

	
		/// <summary>
		/// Gets the size of a file on the web.
		/// </summary>
		/// <param name="remoteFile">The address of the remote file we want to get the size of.</param>
		/// <returns>The size of the file.</returns>
		/// <remarks>This method might still do retrieval work in order to get the size of the file. The file
		/// size is not written to the cache.
		/// </remarks>
		public int GetFileSize(string remoteFile)
		{
			// Verify arguments
			Precondition.ArgumentNotNull(remoteFile, "remoteFile");
			// Must be an absolute URI; the System.Uri constructor below throws UriFormatException
			// for a relative one.
			Precondition.ArgumentNotEmpty(remoteFile, "remoteFile");
			Precondition.ObjectNotNull(m_DownloadCache, "m_DownloadCache");

			// WebFile class knows how to get us information about the file, which is what we want
			WebFile.WebFile webFile = new WebFile.WebFile();
					
			// Get the Uri
			System.Uri uri = new System.Uri(remoteFile);
			
			// Find if it is already cached and what the timestamp was on it
			int fileLength = webFile.GetFileLength(uri, GetCacheFile(remoteFile), GetCacheTimestamp(remoteFile), m_ClientCookie);

			// Ask for the file size.  Our data will at least hit the cached version
			// if the remote server verifies (304) that our cache entry is the same as
			// what is available on the web
			
			// Figure out if we have a 304 response
			if(webFile.TransferState == WebFile.WebFile.TransferStateEnum.NotModified)
			{
				//If the remote server says we're ok, then pull the file size 
				//version that we have stored in our cache
				Invariant.Check(m_DownloadCache.ContainsFile(remoteFile), "Cache doesn't contain file that was not modified");
				
				// A 304 response carries no body, so the length comes from the cached copy, whose
				// presence the check above requires.
				string localFile = m_DownloadCache.GetCachedFile(remoteFile);
				Invariant.ObjectNotNull(localFile, "localFile");
				
				FileInfo fi = new FileInfo(localFile);
				fileLength = (int) fi.Length;
			}
		
			// Post conditions
			Postcondition.Check(fileLength >= 0, "Failed to retrieve file size.");

			// Return the file length
			return fileLength;
		}
    
		/// <summary>
		/// Downloads a file from the web and stores it in the cache.
		/// </summary>
		/// <param name="remoteFile">The file we want to read from.</param>
		/// <returns>A read-only stream on that file.  Note that it might be
		/// the same stream on which this method is called.</returns>
		public Stream GetFile(string remoteFile)
		{
			// Verify arguments
			Precondition.ArgumentNotNull(remoteFile, "remoteFile");
			Precondition.ArgumentNotEmpty(remoteFile, "remoteFile");
			Precondition.ObjectNotNull(m_DownloadCache, "m_DownloadCache");

			try
			{
				// WebFile class knows how to get us a stream from an Http GET request
				WebFile.WebFile webFile = new WebFile.WebFile();
					
				// Get the Uri
				System.Uri uri = new System.Uri(remoteFile);
			
				// Find if it is already cached and what the timestamp was on it
				int fileLength = 0;
				// The cached path and timestamp are passed so WebFile can revalidate. With no
				// cache entry they are an empty path and DateTime.MinValue.
				System.IO.Stream webFileStream = webFile.GetResponse(uri, GetCacheFile(remoteFile), GetCacheTimestamp(remoteFile), ref fileLength, m_ClientCookie);
			
				// Dump the stream to the cache if necessary
				if(webFile.TransferState != WebFile.WebFile.TransferStateEnum.NotModified)
				{
					// Any state other than NotModified must come with a body stream to cache.
					Invariant.ObjectNotNull(webFileStream, "webFileStream");
					// Caching and the signature check both read from webFileStream, so they run
					// before it is closed.
					CacheStream(webFileStream, uri, remoteFile, m_DownloadCache);
					webFileStream.Close();
				}
			
				// After a 304 nothing is written, so this relies on the entry found earlier still
				// being present.
				Invariant.Check(m_DownloadCache.ContainsFile(remoteFile), "File could not be found in the cache.");

				/* 
				 * We'll open the file in a shared read mode.  This way
				 * we don't lock anyone out.  The cached file will only
				 * be locked while this thread of control is writing to
				 * it.  After that we may have several threads reading 
				 * from the cache -- but only as long as the file 
				 * doesn't need to be re-written.  For instance, it may
				 * be re-written if the user has moved it.
				 */
				return new FileStream( 
					m_DownloadCache.GetCachedFile(remoteFile),
					FileMode.Open,
					FileAccess.Read,
					FileShare.Read );
			} catch ( Exception ex ) {
				// Tags the exception with the remote path and, when one exists, the cached path;
				// throw; keeps the original stack trace.
				ex.Data.Add( RemoteFileExceptionDataKey, remoteFile );
				if ( m_DownloadCache.ContainsFile( remoteFile ) ) {
					ex.Data.Add( CachedFileExceptionDataKey, m_DownloadCache.GetCachedFile( remoteFile ) );
				}
				throw;
			}
		}


		/// <summary>
		/// Changing these strings changes the keys a handler must use to read the paths back from
		/// Exception.Data.
		/// </summary>
		static readonly string RemoteFileExceptionDataKey = "[WebDownloader] Remote File";
		static readonly string CachedFileExceptionDataKey = "[WebDownloader] Cached File";

		/// <summary>
		/// This is the file signature for an xml file. (String "<?xml".)
		/// </summary>
		static readonly byte[] XmlFileSignature = 
			new byte[] { 60, 63, 120, 109, 108 };

		/// <summary>
		/// This is the file signature for a zmd file.  (String "PK".)
		/// </summary>
		static readonly byte[] ZmdFileSignature =
			new byte[] { 80, 75 };

		/// <summary>
		/// This is the file signature for a ngn file.
		/// </summary>
		static readonly byte[] NgnFileSignature =
			new byte[] { 2, 113 };

		// Class constants
		static readonly string RallaliaCache = @"Content.RALLALIA\";
		/// <summary>
		/// Combined with the Internet Cache folder in the constructor; the trailing backslash stays
		/// in the combined path.
		/// </summary>
		static readonly string VistaRallaliaCache = @"Low\Content.RALLALIA\";
		static readonly int VistaMajorVersion = 6;

		/// <summary>
		/// Caches the stream in our local cache, keyed off the remote path given
		/// </summary>
		/// <param name="streamToCache">Stream to cache.</param>
		/// <param name="remoteUriForStream">Where the remote file we're caching came from.</param>
		/// <param name="remotePath">Path to the thing we're caching on the server.</param>
		/// <param name="downloadCache">Local cache where we cache things from the web.</param>
		void CacheStream( Stream streamToCache, Uri remoteUriForStream, string remotePath, DownloadCache downloadCache ) {
			// Run the preconditions...
			Precondition.ArgumentNotNull( streamToCache, "streamToCache" );
			Precondition.ArgumentNotNull( remoteUriForStream, "remoteUriForStream" );
			Precondition.ArgumentNotNull( remotePath, "remotePath" );
			Precondition.ArgumentNotEmpty( remotePath, "remotePath" );
			Precondition.ArgumentNotNull( downloadCache, "downloadCache" );

			// Perform the caching here...
			CachedInputStream cachedInputStream = new CachedInputStream( streamToCache, remoteUriForStream, remotePath, m_DownloadCache );
			// The signature is read through the cached stream before CacheAllAndClose is called; a
			// mismatch throws InvalidFileSignatureException, and CacheAllAndClose is not reached.
			ValidateFileContent( remoteUriForStream.AbsoluteUri, cachedInputStream );
			
			cachedInputStream.CacheAllAndClose();
		}


		#region Signature checking functions

		/// <summary>
		/// Reads up to signatureLength bytes from the current position; if the stream returns
		/// fewer, the trailing bytes stay zero.
		/// </summary>
		private byte[] GetFileSignature( CachedInputStream fileStream, int signatureLength ) {
			byte[] signature = new byte[signatureLength];
			
			fileStream.Read( signature, 0, signature.Length );
			
			return signature;
		}

		private bool AreSignaturesEqual( byte[] signatureToCheck, byte[] recognizedSignature ) {
			// Arrays of unequal length never match.
			if ( signatureToCheck.Length != recognizedSignature.Length ) {
				return false;
			}

			for ( int ii = 0; ii < recognizedSignature.Length; ii++ ) {
				if ( signatureToCheck[ii] != recognizedSignature[ii] ) {
					return false;
				}
			}

			return true;
		}

		#endregion Signature checking functions


		/// <summary>
		/// This method ensures that the the file has a valid signature for
		/// whatever file type we believe it to be.
		/// </summary>
		/// <param name="remoteFilePath">The file path for the file.</param>
		/// <param name="fileStream">The cached file stream.</param>
		private void ValidateFileContent(string remoteFilePath, CachedInputStream fileStream ) {
			// Determine the signature that we're expecting
			string extension = System.IO.Path.GetExtension( remoteFilePath ).ToLower();
			// The extension is taken from the absolute URI and lower-cased, so ".ZMD" matches too.
			// Only .zmd and .xml are checked; any other extension passes without reading the
			// stream.
			byte[] expectedSignature = null;
			switch( extension ) {
				case ZmdFileExtension:
					expectedSignature = ZmdFileSignature;
					break;
				case XmlFileExtension:
					expectedSignature = XmlFileSignature;
					break;
			}

			if ( expectedSignature != null && !AreSignaturesEqual( GetFileSignature( fileStream, expectedSignature.Length ), expectedSignature ) ) {
				throw new InvalidFileSignatureException( remoteFilePath );
			}
		}

		#region Cache Retrieval Methods
		/// <summary>
		/// Retrieve the cache file info for a given remote file.
		/// </summary>
		/// <param name="remoteFile">The file to retrieve cache file info for.</param>
		/// <returns>The path to the file.</returns>
		private string GetCacheFile(string remoteFile)
		{
			// Returns an empty string instead of null when the remote file has no cache entry.
			Precondition.ArgumentNotNull(remoteFile, "remoteFile");
			Precondition.ArgumentNotEmpty(remoteFile, "remoteFile");

			//Get the file info
			string cacheFile = m_DownloadCache.GetCachedFile(remoteFile);

			//Do a null check
			if(cacheFile == null)
				return string.Empty;

			return cacheFile;
		}

		/// <summary>
		/// Gets the cache time stamp for a given remote file.
		/// </summary>
		/// <param name="remoteFile">The remote file to retrieve timestamp information for.</param>
		/// <returns>A Datetime object representing the cache information for the file.</returns>
		private DateTime GetCacheTimestamp(string remoteFile)
		{
			Precondition.ArgumentNotNull(remoteFile, "remoteFile");
			Precondition.ArgumentNotEmpty(remoteFile, "remoteFile");
			Precondition.ObjectNotNull(m_DownloadCache, "m_DownloadCache");

			// DateTime.MinValue stands for no cached copy; otherwise the cached file's local
			// last-write time is used.
			DateTime cacheTimeStamp = DateTime.MinValue;

			if(m_DownloadCache.ContainsFile(remoteFile))
			{
				string cachedFile = m_DownloadCache.GetCachedFile(remoteFile);
				Invariant.ObjectNotNull(cachedFile, "cachedFile");
				cacheTimeStamp = File.GetLastWriteTime(cachedFile);
			}

			return cacheTimeStamp;
		}
		#endregion

		// Models file extension
		private const string ZmdFileExtension = ".zmd";

		// Model file extension -- NOTE: Still need to catch XmlFileExtension
		// for Transformables.xml files.
		private const string XmlFileExtension = ".xml";

		// Our client cookie
		private string m_ClientCookie;

		//Cache
		private DownloadCache m_DownloadCache;
	}
}
