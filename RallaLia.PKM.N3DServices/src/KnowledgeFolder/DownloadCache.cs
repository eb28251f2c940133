using System;
using System.IO;
using System.Collections;
using System.Xml;
using System.Security.Cryptography;
using System.Threading;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.KnowledgeFolder
{
	/// <summary>
	/// Handles Downloaded file caching  system.
	/// </summary>
	public class DownloadCache
	{
		#region Constants

		/// <summary>
		/// The index lives in the cache directory next to the cached files, so a cached file named
		/// like this would collide with it.
		/// </summary>
		private static readonly string CacheIndexFile			= "CacheIndex.xml";

		private static readonly string CacheFileRootName		= "Files";
		private static readonly string CacheFileTagName			= "File";
		private static readonly string CacheAddressAttributeName	= "Address";
		private static readonly string CacheLocalFileAttributeName	= "LocalFile";

		/// <summary>
		/// Lock retries wait 200 ms each, up to 300 tries, so a held index blocks a caller for
		/// about 60 seconds before giving up.
		/// </summary>
		private static readonly int TryLockInterval					= 200;
		private static readonly int MaxTryLockCount					= 300;

		#endregion

		#region Constructor

		/// <summary>
		/// Create download cache
		/// </summary>
		/// <param name="directory">
		/// Directory to cache index and files. 
		/// The directory must  have a trailing 
		/// directory separator character 
		/// (eg. c:\\TempFilesCache\\ )
		/// </param>
		public DownloadCache(string directory)
		{
			Precondition.ArgumentNotNull(directory, "directory");
			Precondition.ArgumentNotEmpty(directory, "directory");

			// Path.GetFileName returns empty only when the path ends in a separator, so this check
			// and the next both require the trailing backslash.
			Precondition.Check(Path.GetFileName(directory) == string.Empty, "Input directory should not be a file.");
			Precondition.Check( directory.EndsWith( @"\" ) || directory.EndsWith( Path.DirectorySeparatorChar.ToString() ), "Argument directory must have a trailing directory separator." );

			m_Directory	= directory;

			//check directory exists
			if (!Directory.Exists(m_Directory))
			{
				Directory.CreateDirectory(m_Directory);
			}
			string indexPath = CacheIndexPath;
			if( File.Exists( indexPath ) )
			{
				//Set content index file Hidden attribute
				
				File.SetAttributes( indexPath, File.GetAttributes( indexPath ) | FileAttributes.Hidden );
				// Without an index file the in-memory map stays empty and the first write creates
				// the index.
				PopulateCache();
			}
		}
		#endregion
		
		#region Properties

		/// <summary>
		/// Gets the directory where cached files are stored, including trailing slash.
		/// </summary>
		public string LocalDirectory
		{
			get { return m_Directory; }
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Add file to cache
		/// </summary>
		/// <param name="downloadAddress">Preferably the download URL</param>
		/// <param name="filePath">Full path to file</param>
		/// <returns>Full local path to file. If download not successful, result is null</returns>
		public string AddFile(string downloadAddress, string filePath)
		{
			Precondition.Check(File.Exists(filePath), "filePath does not exist");
			return AddFile(downloadAddress, filePath, Path.GetFileName(filePath));
		}

		/// <summary>
		/// Returns null when the index cannot be locked within the retry period; the file is then
		/// not copied.
		/// </summary>
		public string AddFile(string downloadAddress, string filePath, string suggestedFileName)
		{
			// Check preconditions
			Precondition.ArgumentNotNull(downloadAddress, "downloadAddress");
			Precondition.ArgumentNotEmpty(downloadAddress, "downloadAddress");
			Precondition.ArgumentNotNull(filePath, "filePath");
			Precondition.ArgumentNotEmpty(filePath, "filePath");
			Precondition.Check(File.Exists(filePath), "filePath does not exist");
			Precondition.ArgumentNotNull(suggestedFileName, "suggestedFileName");
			Precondition.ArgumentNotEmpty(suggestedFileName, "suggestedFileName");
			Precondition.Check(!Path.IsPathRooted(suggestedFileName), "suggestedFileName cannot be a full path");

			// Lock the index so no-one will write in the entry.
			// The using block will take care of unlocking.
			FileStream cacheFile = LockCache();

			// No file was locked
			if (cacheFile == null)
				return null;

			// The file lock is valid until the method releases.			
			using ( //Always release it
				FileStream reservation = cacheFile )
			{
				// If file record already exists => remove old record
				if (m_Cache.Contains(downloadAddress))
				{
					// An existing entry for the address is dropped first, deleting its old file,
					// so each address maps to one file only.
					DeleteFile(downloadAddress);
				}

				// Create filename
				string cacheFilename = CreateCacheFilename(suggestedFileName);

				string cacheFileFullPath = Path.Combine(m_Directory, cacheFilename);

				// CreateCacheFilename picked a name that did not exist, so this can only fail if
				// another process created the file meanwhile.
				Invariant.Check(!File.Exists(cacheFileFullPath), "Error creating cache pathname");

				// Copy it to the cache directory
				File.Copy(filePath, cacheFileFullPath);

				// Add the new item into the list
				Invariant.Check(!m_Cache.Contains(downloadAddress), "Previous entry not removed");
				m_Cache.Add(downloadAddress, cacheFilename);

				// Write a new index
				WriteCacheIndexFile(cacheFile);

				return cacheFileFullPath;
			}
		}

		/// <summary>
		/// Registers the address and reserves a name but writes no file; the caller must place the
		/// file at the returned path.
		/// </summary>
		public string AddFileWithoutCopy(string downloadAddress, string suggestedFileName)
		{
			// Check preconditions
			Precondition.ArgumentNotNull(downloadAddress, "downloadAddress");
			Precondition.ArgumentNotEmpty(downloadAddress, "downloadAddress");
			Precondition.ArgumentNotNull(suggestedFileName, "suggestedFileName");
			Precondition.ArgumentNotEmpty(suggestedFileName, "suggestedFileName");
			Precondition.Check(!Path.IsPathRooted(suggestedFileName), "suggestedFileName cannot be a full path");
		

			// Lock the index so no-one will write in the entry.
			FileStream cacheFile = LockCache();

			// No file was locked
			if (cacheFile == null)
				return null;

			// The file lock is valid until the method releases.			
			using ( //Always release it
				FileStream reservation = cacheFile )
			{
				// If file record already exists => remove old record
				if (m_Cache.Contains(downloadAddress))
				{
					DeleteFile(downloadAddress);
				}

				// Create filename
				string cacheFilename = CreateCacheFilename(suggestedFileName);

				string cacheFileFullPath = Path.Combine(m_Directory, cacheFilename);

				Invariant.Check(!File.Exists(cacheFileFullPath), "Error creating cache pathname");

				// Add the new item into the list
				Invariant.Check(!m_Cache.Contains(downloadAddress), "Previous entry not removed");
				m_Cache.Add(downloadAddress, cacheFilename);

				// Write a new index
				WriteCacheIndexFile(cacheFile);

				return cacheFileFullPath;
			}
		}

		public void RemoveFile(string downloadAddress)
		{
			Precondition.ArgumentNotNull(downloadAddress, "downloadAddress");
			Precondition.ObjectNotNull(m_Directory, "m_Directory");
			Precondition.ObjectNotNull(m_Cache, "m_Cache");

			// Lock the index so no-one will write in the entry.
			FileStream cacheFile = LockCache();

			// No file was locked
			if (cacheFile == null)
				return;

			// The file lock is valid until the method releases.			
			using( cacheFile )
			{
				if (m_Cache.Contains(downloadAddress))
				{
					DeleteFile(downloadAddress);
			
					// Write a new index
					WriteCacheIndexFile(cacheFile);
				}
			}
		}

		public bool ContainsFile(string downloadAddress)
		{
			Precondition.ArgumentNotNull(downloadAddress, "downloadAddress");
			Precondition.ObjectNotNull(m_Cache, "m_Cache");
			Precondition.ObjectNotNull(m_Directory, "m_Directory");

			if (m_Cache.Contains(downloadAddress))
			{
				//check the file actually exists
				string fullPath = Path.Combine(m_Directory, (string) m_Cache[downloadAddress]);
				if (!File.Exists(fullPath))
				{
					// A stale entry whose file is gone is removed and the index rewritten, so this
					// check can block on the index lock.
					RemoveFile(downloadAddress);
					return false;
				}
				return true;
			}
			return false;
		}

		public string GetCachedFile(string downloadAddress)
		{
			Precondition.ArgumentNotNull(downloadAddress, "downloadAddress");
			Precondition.ArgumentNotEmpty(downloadAddress, "downloadAddress");

			Precondition.ObjectNotNull(m_Directory, "m_Directory");

			if (ContainsFile(downloadAddress))
			{
				// ContainsFile may have removed a stale entry, so the map lookup is done only
				// after it returns true.
				return Path.Combine(m_Directory, (string) m_Cache[downloadAddress]);
			}

			return null;
		}

		/// <summary>
		/// Remove all cache items, including the directory
		/// </summary>
		public void Clear()
		{
			Precondition.ObjectNotNull(m_Cache, "m_Cache");

			// Lock the cache file
			FileStream cacheFile = LockCache();

			// If the lock failed
			if (cacheFile == null ) return;

			// The file lock is valid until the method releases.			
			using ( cacheFile )
			{
				// Remove all the items from the cache index
				foreach (DictionaryEntry cacheItem in new Hashtable(m_Cache))
				{
					// The loop walks a copy of the map because DeleteFile removes entries from
					// m_Cache while iterating.
					DeleteFile((string)cacheItem.Key);
				}

				WriteCacheIndexFile(cacheFile);
			}
		}

		#endregion

		#region Private methods

		private string CreateCacheFilename(string suggestedName)
		{
			if (!File.Exists(Path.Combine(m_Directory, suggestedName)) && !m_Cache.ContainsValue(suggestedName))
			{
				return suggestedName;
			}
			else
			{
				// Add a number after the first part of the filename
				string format = "{0}({1}).{2}";
				// Splits at the first dot only, so "a.tar.gz" becomes "a(1).tar.gz"; a name
				// without a dot gets a trailing dot, as in "a(1).".
				string[] parts = suggestedName.Split(new char[] {'.'}, 2);

				string namePart = parts[0];
				string extentionPart = string.Empty;

				if (parts.Length > 1)
				{
					extentionPart = parts[1];
				}

				// Find a filename that doesn't exist (this is REALLY slow...)
				for (int i = 1; i < int.MaxValue; i++)
				{
					string attempt = string.Format(format, namePart, i.ToString(), extentionPart);

					if (!File.Exists(Path.Combine(m_Directory, attempt)) && !m_Cache.ContainsValue(attempt))
					{
						return attempt;
					}
				}
				// Only reached if every numbered name up to int.MaxValue exists.
				return string.Empty;
			}
		}

		private void PopulateCache()
		{
			// Check the index exists
			Precondition.ObjectNotNull(m_Cache, "m_Cache");
			Precondition.Check( File.Exists(CacheIndexPath), "Index file doesn't exist");

			XmlTextReader reader = CreateIndexReader();
			Invariant.ObjectNotNull(reader, "reader");

			m_CacheDocument = new XmlDocument();
			try 
			{
				m_CacheDocument.Load(reader);
			}
			catch (XmlException)
			{
				//if there is an error, the document may be corrupt or the index may not be XML
				//destroy the index
				reader.Close();
				m_CacheDocument = null;
				// Delete the index
				try
				{
					// A corrupt index is deleted and the cache starts empty; the cached files stay
					// on disk unindexed.
					File.Delete(CacheIndexPath);					 
				}
				catch{}
				return;
			}
			reader.Close();
			
			XmlNodeList childNodes = m_CacheDocument.GetElementsByTagName(CacheFileTagName);

			for (int i = 0; i < childNodes.Count; i++)
			{
				XmlNode node = childNodes[i];
				XmlNode address = node.Attributes.GetNamedItem(CacheAddressAttributeName);
				XmlNode localFile = node.Attributes.GetNamedItem(CacheLocalFileAttributeName);

				// Elements missing either attribute are skipped, and the first entry wins for a
				// repeated address.
				if (address != null && localFile != null && !m_Cache.Contains(address.Value))
				{
					// Add to cache index
					m_Cache.Add(address.Value, localFile.Value);
				}
			}
		}
		/// <summary>
		/// Try to lock the index cache file.
		/// </summary>
		/// <returns>
		/// If error or file locked, method returns null.
		/// </returns>
		private FileStream LockCache()
		{
			bool locked = false;
			int triedCount = 0;

			while( !locked && triedCount < MaxTryLockCount )
			{
				

				try
				{
					// Write access with only read sharing keeps other writers out; readers opening
					// with ReadWrite sharing can still read.
					FileStream reservation = File.Open(CacheIndexPath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read );
					return ReloadCache(reservation);
				}
				catch(IOException)
				{
					triedCount++;
					// Only IOException is retried; other exceptions, such as access denied, leave
					// this method at once.
					Thread.Sleep( TryLockInterval );
				}
			}

			return null;
		}

		private FileStream ReloadCache(FileStream reservation)
		{
			try
			{
				m_Cache.Clear();
				m_CacheDocument = null;
				if (reservation.Length > 0)
				{
					PopulateCache();
				}
				return reservation;
			}
			catch
			{
				reservation.Close();
				throw;
			}
		}

		private void WriteCacheIndexFile(FileStream cacheFileStream)
		{
			Precondition.ArgumentNotNull(cacheFileStream, "cacheFileStream");
			Precondition.ObjectNotNull(m_Cache, "m_Cache");

			// Create document if it doesn't exist
			if (m_CacheDocument == null)
			{
				CreateEmptyIndexFile();
			}
			Invariant.ObjectNotNull(m_CacheDocument, "m_CacheDocument");
			// The stored document is reused, so it must hold exactly one root element to refill.
			Invariant.Check(m_CacheDocument.GetElementsByTagName(CacheFileRootName).Count == 1, "More than one root node");

			// Reset content to rewrite
			XmlNode rootNode = m_CacheDocument.GetElementsByTagName(CacheFileRootName)[0];
			rootNode.RemoveAll();

			// Insert cached file information
			foreach (DictionaryEntry cacheItem in m_Cache)
			{
				XmlAttribute addressAttribute = m_CacheDocument.CreateAttribute(CacheAddressAttributeName);
				addressAttribute.Value = (string)cacheItem.Key;
	
				XmlAttribute localFileAttribute = m_CacheDocument.CreateAttribute(CacheLocalFileAttributeName);
				localFileAttribute.Value = (string)cacheItem.Value;

				XmlElement fileElement = m_CacheDocument.CreateElement(CacheFileTagName);
				fileElement.Attributes.Append(addressAttribute);
				fileElement.Attributes.Append(localFileAttribute);
				rootNode.AppendChild(fileElement);
			}

			// Save document
			cacheFileStream.SetLength(0);
			XmlTextWriter writer = new XmlTextWriter(cacheFileStream, null);
			Invariant.ObjectNotNull(writer, "writer");
			m_CacheDocument.Save(writer);
			writer.Close();
			// Closing here releases the lock, so callers must not write to the stream after this
			// call.
			cacheFileStream.Close();
		}

		private void DeleteFile(string downloadAddress)
		{
			Precondition.ArgumentNotNull(downloadAddress, "downloadAddress");
			Precondition.ObjectNotNull(m_Directory, "m_Directory");
			Precondition.ObjectNotNull(m_Cache, "m_Cache");
			Precondition.Check(m_Cache.Contains(downloadAddress), "Cache doesn't have entry for input address");

			// Delete the file from the filesystem
			string cachedFileName = (string)m_Cache[downloadAddress];
			string cachedFilePath = Path.Combine(m_Directory, cachedFileName);

			try 
			{
				File.Delete(cachedFilePath);
			}
			catch (IOException) {}  
			catch (UnauthorizedAccessException) {}

			// Delete the cached file information
			m_Cache.Remove(downloadAddress);
		}

		private void CreateEmptyIndexFile()
		{
			m_CacheDocument = new XmlDocument();
			XmlNode node = m_CacheDocument.CreateNode(XmlNodeType.Element, CacheFileRootName, string.Empty);
			m_CacheDocument.AppendChild(node);
		}

		private XmlTextReader CreateIndexReader()
		{
			Precondition.Check( File.Exists(CacheIndexPath), "Index file does not exist");
			//Should create a file in Read Mode, share read and write
			FileStream fileStream = File.Open(CacheIndexPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			XmlTextReader reader = new XmlTextReader(fileStream);
			// No resolver is set, so external references in the index are not fetched while
			// loading.
			reader.XmlResolver = null;
			return reader;
		}

		#endregion

		#region Private properties
		private string CacheIndexPath
		{
			get
			{
				Precondition.ObjectNotNull(m_Directory, "m_Directory");
				Precondition.Check(m_Directory != string.Empty, "m_Directory");
				Precondition.Check(Directory.Exists(m_Directory), "Non existent directory");
				return Path.Combine(m_Directory, CacheIndexFile);				
			}
		}
		#endregion
		
		private string m_Directory;

		private Hashtable m_Cache = new Hashtable();

		private XmlDocument m_CacheDocument;


	}
}
