using System.Collections;

namespace Quaranor.DataProvider
{
	/// <summary>
	/// A store of files and sub-directories (a folder on disk, a zip archive, a web folder),
	/// addressed by sub-paths with '/' between names and relative to Path.
	/// </summary>
	public abstract class Directory
	{
		/// <summary>
		/// Where the store lives (folder or archive path).
		/// </summary>
		public virtual string Path
		{
			get { return Path_get(); }
			set { Path_set(value); }
		}

		public abstract string Path_get();

		public abstract void Path_set(string value);

		/// <summary>
		/// Names of the directories directly under subPath.
		/// </summary>
		public abstract IList Directories(string subPath);

		/// <summary>
		/// Names of the files directly under subPath.
		/// </summary>
		public abstract IList Files(string subPath);

		public abstract IStream Open(string subPath);

		/// <summary>
		/// Creates (or empties) a file for writing.
		/// </summary>
		public abstract OStream NewFile(string subPath);

		public abstract OStream NewUncompressedFile(string subPath);

		public abstract void Delete(string subPath);

		public abstract bool IsFile(string subPath);

		public abstract bool IsDirectory(string subPath);

		/// <summary>
		/// Size of a file in bytes.
		/// </summary>
		public abstract int Size(string subPath);

		public abstract uint HashFile(string subPath);

		/// <summary>
		/// Hash of the files under subPath except excludeFiles, with the sub-directories when
		/// includeSubfolders is set.
		/// </summary>
		public abstract uint HashFiles(string subPath, IList excludeFiles, bool includeSubfolders);

		/// <summary>
		/// Announces many reads in a row until StopMassAccess.
		/// </summary>
		public abstract void StartMassAccessForReading();

		public abstract void StartMassAccessForWriting();

		public abstract bool StopMassAccess();
	}
}
