// Stand-in for the engine's native zip access (boost archive, ZipfileIStream/ZipfileOStream):
// the entries of a zip archive read and written with System.IO.Compression, the archive opened by
// its path on each call. Writes share the file for reading, as the engine did: the Producer holds the
// archive it works on open for reading (its lock) while it saves into it.
using System;
using System.Collections;
using System.IO;
using Compression = System.IO.Compression;

namespace Quaranor.DataProvider
{
	internal static class ZipStore
	{
		/// <summary>
		/// Entry name of a sub-path: '/' separated, no leading '/'.
		/// </summary>
		internal static string EntryName(string subPath)
		{
			return (subPath ?? string.Empty).Replace('\\', '/').TrimStart('/');
		}

		internal static Compression.ZipArchive OpenRead(string path)
		{
			return new Compression.ZipArchive(File.OpenRead(path), Compression.ZipArchiveMode.Read);
		}

		private static Compression.ZipArchiveEntry Find(Compression.ZipArchive archive, string name)
		{
			foreach (Compression.ZipArchiveEntry entry in archive.Entries)
			{
				if (string.Equals(EntryName(entry.FullName), name, StringComparison.OrdinalIgnoreCase))
				{
					return entry;
				}
			}
			return null;
		}

		/// <summary>
		/// Names of the directories (or files) directly under subPath.
		/// </summary>
		internal static IList List(string path, string subPath, bool directories)
		{
			ArrayList names = new ArrayList();
			string prefix = EntryName(subPath);
			if (prefix.Length > 0 && !prefix.EndsWith("/"))
			{
				prefix += "/";
			}
			using (Compression.ZipArchive archive = OpenRead(path))
			{
				foreach (Compression.ZipArchiveEntry entry in archive.Entries)
				{
					string name = EntryName(entry.FullName);
					if (!name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) || name.Length == prefix.Length)
					{
						continue;
					}
					string rest = name.Substring(prefix.Length);
					int slash = rest.IndexOf('/');
					string item = (slash < 0) ? rest : rest.Substring(0, slash);
					bool isDirectory = slash >= 0;
					if (isDirectory == directories && !names.Contains(item))
					{
						names.Add(item);
					}
				}
			}
			return names;
		}

		internal static bool IsFile(string path, string subPath)
		{
			string name = EntryName(subPath);
			if (name.Length == 0 || name.EndsWith("/") || !File.Exists(path))
			{
				return false;
			}
			using (Compression.ZipArchive archive = OpenRead(path))
			{
				return Find(archive, name) != null;
			}
		}

		internal static bool IsDirectory(string path, string subPath)
		{
			if (!File.Exists(path))
			{
				return false;
			}
			string prefix = EntryName(subPath).TrimEnd('/');
			if (prefix.Length == 0)
			{
				return true;
			}
			prefix += "/";
			using (Compression.ZipArchive archive = OpenRead(path))
			{
				foreach (Compression.ZipArchiveEntry entry in archive.Entries)
				{
					if (EntryName(entry.FullName).StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Uncompressed size of a file, 0 for one that is not there.
		/// </summary>
		internal static int Size(string path, string subPath)
		{
			using (Compression.ZipArchive archive = OpenRead(path))
			{
				Compression.ZipArchiveEntry entry = Find(archive, EntryName(subPath));
				return (entry == null) ? 0 : (int)entry.Length;
			}
		}

		/// <summary>
		/// The file's bytes behind an input stream, or null when it is not in the archive.
		/// </summary>
		internal static IStream Open(string path, string subPath)
		{
			using (Compression.ZipArchive archive = OpenRead(path))
			{
				Compression.ZipArchiveEntry entry = Find(archive, EntryName(subPath));
				if (entry == null)
				{
					return null;
				}
				MemoryStream data = new MemoryStream();
				using (Stream input = entry.Open())
				{
					input.CopyTo(data);
				}
				data.Position = 0;
				return new ZipfileIStream(data);
			}
		}

		internal static void Delete(string path, string subPath)
		{
			string name = EntryName(subPath);
			using (Compression.ZipArchive archive = new Compression.ZipArchive(File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read), Compression.ZipArchiveMode.Update))
			{
				Compression.ZipArchiveEntry entry = Find(archive, name);
				if (entry != null)
				{
					entry.Delete();
				}
			}
		}

		/// <summary>
		/// Puts data into the archive under subPath, replacing what was there; an archive that
		/// does not exist yet is created.
		/// </summary>
		internal static void Write(string path, string subPath, byte[] data, int length, bool store)
		{
			string name = EntryName(subPath);
			using (Compression.ZipArchive archive = new Compression.ZipArchive(File.Open(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read), Compression.ZipArchiveMode.Update))
			{
				Compression.ZipArchiveEntry old = Find(archive, name);
				if (old != null)
				{
					old.Delete();
				}
				Compression.ZipArchiveEntry entry = archive.CreateEntry(name, store ? Compression.CompressionLevel.NoCompression : Compression.CompressionLevel.Optimal);
				using (Stream output = entry.Open())
				{
					output.Write(data, 0, length);
				}
			}
		}

		/// <summary>
		/// Writes an archive with no entries at path.
		/// </summary>
		internal static void CreateEmpty(string path)
		{
			using (FileStream file = File.Create(path))
			using (new Compression.ZipArchive(file, Compression.ZipArchiveMode.Create))
			{
			}
		}
	}
}
