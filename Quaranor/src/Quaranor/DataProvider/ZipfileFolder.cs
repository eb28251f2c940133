using System;
using System.Collections;

namespace Quaranor.DataProvider
{
	/*!
	* @class ZipfileFolder
	* 
	* \ingroup kernel 
	* \sa Folder 
	* \brief a class for use of zipped files
	**/
	public partial class ZipfileFolder : Directory
	{
		/// <summary>
		/// Archive path passed to every Zip call along with the archive handle.
		/// </summary>
		private string m_Path;
		/// <summary>
		/// When true, new files are stored without compression.
		/// </summary>
		private bool m_store;  // TRUE->zip without compression.
		private unsafe ZipArchive* m_archive; // zipfile used to access archive file
		private ulong m_count; // number of open iostreams

		//! Get all directories in subPath
		unsafe public override IList Directories(string subPath)
		{
			string path = m_Path;
			// The leading 1 is passed for read queries and 0 for writes and deletes.
			return Module1.ZipDirectories(1, ref path, ref subPath, m_store, m_archive);
		}
		//| \brief Get files list of this folder

		unsafe public override IList Files(string subPath)
		{
			string path = m_Path;
			return Module1.ZipFiles(1, ref path, ref subPath, m_store, m_archive);
		}
		//!opens a InputStream on an input file for reading.
		unsafe public override IStream Open(string subPath)
		{
			string path = m_Path;
			return Module1.ZipOpen(1, ref path, ref subPath, m_store, m_archive);
		}
		//!creates a OutputStream on an input file for writing.
		unsafe public override OStream NewFile(string subPath)
		{
			string path = m_Path;
			return Module1.ZipNewFile(0, ref path, ref subPath, m_store, m_archive);
		}

		//! Remove an existing file
		unsafe public override void Delete(string subPath)
		{
			string path = m_Path;
			Module1.ZipDelete(0, ref path, ref subPath, m_store, m_archive);
		}
		//! Is subPath a file?

		unsafe public override bool IsFile(string subPath)
		{
			string path = m_Path;
			return Module1.ZipIsFile(1, ref path, ref subPath, m_store, m_archive);
		}
		//! Is subPath a directory?

		unsafe public override bool IsDirectory(string subPath)
		{
			string path = m_Path;
			return Module1.ZipIsDirectory(1, ref path, ref subPath, m_store, m_archive);
		}
		//////////////////////////////////////////////////////
		//IDirectory interface

		//!  Compute the hash of the file specified path
		unsafe public override uint HashFile(string subPath)
		{
			// Same as the folder version: bytes are read up to Size and only the count actually
			// read is hashed; an unopenable file yields 0.
			int result = 0;  // hash of the Stream
			byte* data;

			int size = Size(subPath);
			IStream file = Open(subPath);
			if (file != null)
			{
				// The block is freed before the stream is closed; both happen only when the file
				// opened.
				data = (byte*)Module1.AllocateMemoryBlock((ulong)size);
				int read = file.ReadRaw(data, size);
				result = (int)HashUtility.hashBytes(data, (uint)read);
				Module1.FreeExceptionBuffer(data);
				file.Close();
			}

			return (uint)result;
		}
		//! Compute the hash of all files and subfolders in the specified subPath.

		public override uint HashFiles(string subPath, IList excludeFiles, bool includeSubfolders)
		{
			// Sum of file hashes with uint wraparound, so order of listing does not change the
			// result.
			uint hash = 0; // the hash of all files in the directory
						   // Collect hash for all files in this directory
			IEnumerator files;
			for (files = Files(subPath).GetEnumerator(); files.MoveNext(); )
			{
				string filename = (string)files.Current;
				bool excluded = false;
				IEnumerator exclusions;
				// check if excludeFile lists actually contains file
				for (exclusions = excludeFiles.GetEnumerator(); exclusions.MoveNext(); )
				{
					string excludeFilename = (string)exclusions.Current;
					// if so skip this file
					if (String.Compare(filename, excludeFilename) == 0)
					{
						excluded = true;
						break;
					}
				}
				if (!excluded)
				{
					// otherwise generate path of file which we have to hash
					string hashingFfilename = subPath + filename;
					// and add the hash value
					hash += HashFile(hashingFfilename);
				}
			}

			if (includeSubfolders)
			{
				// Is a subdirectory also hashed.
				// Collect the list of subdirs
				IList dirs = Directories(subPath);

				for (IEnumerator dirit = dirs.GetEnumerator(); dirit.MoveNext(); )
				{
					string dir = (string)dirit.Current;
					string slash = "/";
					// Then build the path of the subdir
					hash += HashFiles(subPath + dir + slash, excludeFiles, true);
				}
			}
			return hash;
		}

		//! Size of a single file.
		unsafe public override int Size(string subPath)
		{
			string path = m_Path;
			return Module1.ZipSize(1, ref path, ref subPath, m_store, m_archive);
		}

		//!returns path of this File, needed for the Windows version of Kind I.
		public override string Path_get()
		{
			return m_Path;
		}
		//! Make an ofstream without compression
		unsafe public override OStream NewUncompressedFile(string subPath)
		{
			string path = m_Path;
			// Forces the store flag to true regardless of m_store, so this file is written
			// uncompressed.
			return Module1.ZipNewFile(0, ref path, ref subPath, true, m_archive);
		}
	} // class ZipfileFolder
}
