using System;
using System.Collections;
using System.IO;

namespace Quaranor.DataProvider
{
	/*!
	@class WindowsFolder
	@sa Folder class
	\brief a class for managing folders in a windows system
	*/
	public partial class WindowsFolder : Directory
	{
		/// <summary>
		/// Base path of this folder, returned by Path_get.
		/// </summary>
		private string m_Path; // Path for kind I

		//IDirectory interface 

		public override uint HashFile(string subPath)
		{
			unsafe
			{
				int result = 0;  // hash of the Stream
				byte* data;

				// Size is taken before opening, so the buffer holds at most that many bytes; only
				// the bytes actually read are hashed.
				int size = Size(subPath);
				IStream file = Open(subPath);
				// A file that cannot be opened contributes a hash of 0.
				if (file != null)
				{
					data = (byte*)Module1.AllocateMemoryBlock((ulong)size);
					int read = file.ReadRaw(data, size);
					result = (int)HashUtility.hashBytes(data, (uint)read);
					Module1.FreeExceptionBuffer(data);
					file.Close();
				}

				return (uint)result;
			}
		}

		public override uint HashFiles(string subPath, IList excludeFiles, bool includeSubfolders)
		{
			// File hashes are summed with unsigned wraparound, so the result does not depend on
			// file order.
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
		//IFolder Interface

		//! Return the path of this directory.
		public override string Path_get()
		{
			return m_Path;
		}

		//! Create file without compression
		public override OStream NewUncompressedFile(string subPath)
		{
			return NewFile(subPath);
		}
	} // class WindowsFolder
}
