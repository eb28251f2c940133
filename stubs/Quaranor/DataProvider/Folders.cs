// Stand-in for the native halves of WindowsFolder and ZipfileFolder (their construction, file
// access through System.IO and mass access), and for the engine's HashUtility.
using System;
using System.Collections;
using System.IO;

namespace Quaranor.DataProvider
{
	public partial class WindowsFolder
	{
		public WindowsFolder()
		{
			m_Path = string.Empty;
		}

		public WindowsFolder(string path)
		{
			m_Path = path;
		}

		public override void Path_set(string value)
		{
			m_Path = value;
		}

		private string FullPath(string subPath)
		{
			return System.IO.Path.Combine(m_Path ?? string.Empty, ZipStore.EntryName(subPath).Replace('/', System.IO.Path.DirectorySeparatorChar));
		}

		/// <summary>
		/// Names of the folders in subPath; none when subPath is not there.
		/// </summary>
		public override IList Directories(string subPath)
		{
			ArrayList names = new ArrayList();
			if (!System.IO.Directory.Exists(FullPath(subPath)))
			{
				return names;
			}
			foreach (string dir in System.IO.Directory.GetDirectories(FullPath(subPath)))
			{
				names.Add(System.IO.Path.GetFileName(dir));
			}
			return names;
		}

		public override IList Files(string subPath)
		{
			ArrayList names = new ArrayList();
			if (!System.IO.Directory.Exists(FullPath(subPath)))
			{
				return names;
			}
			foreach (string file in System.IO.Directory.GetFiles(FullPath(subPath)))
			{
				names.Add(System.IO.Path.GetFileName(file));
			}
			return names;
		}

		/// <summary>
		/// The file for reading, or null when there is no such file.
		/// </summary>
		public override IStream Open(string subPath)
		{
			string file = FullPath(subPath);
			return File.Exists(file) ? new WinfileIStream(file) : null;
		}

		/// <summary>
		/// Creates the file (and the folders leading to it), replacing an existing one.
		/// </summary>
		public override OStream NewFile(string subPath)
		{
			string file = FullPath(subPath);
			try
			{
				System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
				return new WinfileOStream(file);
			}
			catch (IOException)
			{
				throw new Exceptions.CannotCreateFile();
			}
			catch (UnauthorizedAccessException)
			{
				throw new Exceptions.CannotCreateFile();
			}
		}

		public override void Delete(string subPath)
		{
			string path = FullPath(subPath);
			if (System.IO.Directory.Exists(path))
			{
				System.IO.Directory.Delete(path, true);
			}
			else
			{
				File.Delete(path);
			}
		}

		public override bool IsFile(string subPath)
		{
			return File.Exists(FullPath(subPath));
		}

		public override bool IsDirectory(string subPath)
		{
			return System.IO.Directory.Exists(FullPath(subPath));
		}

		public override int Size(string subPath)
		{
			string file = FullPath(subPath);
			return File.Exists(file) ? (int)new FileInfo(file).Length : 0;
		}

		public override void StartMassAccessForReading()
		{
		}

		public override void StartMassAccessForWriting()
		{
		}

		public override bool StopMassAccess()
		{
			return true;
		}
	}

	public partial class ZipfileFolder
	{
		public ZipfileFolder(string path)
			: this(path, false)
		{
		}

		/// <summary>
		/// The archive at path, created empty when there is none; with store set, new files go in
		/// uncompressed.
		/// </summary>
		public ZipfileFolder(string path, bool store)
		{
			m_Path = path;
			m_store = store;
			if (!File.Exists(path))
			{
				ZipStore.CreateEmpty(path);
			}
		}

		public override void Path_set(string value)
		{
			m_Path = value;
		}

		public override void StartMassAccessForReading()
		{
		}

		public override void StartMassAccessForWriting()
		{
		}

		public override bool StopMassAccess()
		{
			return true;
		}
	}

	/// <summary>
	/// Hash of file contents (32-bit FNV-1a).
	/// </summary>
	internal static class HashUtility
	{
		internal static unsafe uint hashBytes(byte* data, uint length)
		{
			uint hash = 2166136261;
			for (uint i = 0; i < length; i++)
			{
				hash = (hash ^ data[i]) * 16777619;
			}
			return hash;
		}
	}
}
