using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace RallaLia.Extensibility.N3DServices
{
	/// <summary>
	/// A folder holding the files of a knowledge object.
	/// </summary>
	public interface IKnowledgeFolder
	{
		/// <summary>
		/// Get the path pointing to this folder.
		/// </summary>
		string Path { get; }

		/// <summary>
		/// Delete the specified subpath.
		/// </summary>
		/// <param name="subPath"></param>
		void Delete(string subPath);

		/// <summary>
		/// Return the sub folders in the specified subpath.
		/// </summary>
		/// <param name="subPath"></param>
		/// <returns></returns>
		ICollection<string> Directories(string subPath);

		/// <summary>
		/// Return the files in the specified subpath.
		/// </summary>
		/// <param name="subPath"></param>
		/// <returns></returns>
		ICollection<string> Files(string subPath);

		/// <summary>
		/// Return true if the specified subpath is a folder.
		/// </summary>
		/// <param name="subPath"></param>
		/// <returns></returns>
		bool IsDirectory(string subPath);

		/// <summary>
		/// Return true if the specified subpath is a file.
		/// </summary>
		/// <param name="subPath"></param>
		/// <returns></returns>
		bool IsFile(string subPath);

		/// <summary>
		/// Return the size of the file at the specified subpath.
		/// </summary>
		/// <param name="subPath"></param>
		/// <returns></returns>
		int FileSize(string subPath);

		/// <summary>
		/// Create a file at the specified subpath and return its stream.
		/// </summary>
		/// <param name="subPath"></param>
		/// <returns></returns>
		Stream CreateFile(string subPath);

		/// <summary>
		/// Open the file at the specified subpath and return its stream.
		/// </summary>
		/// <param name="subPath"></param>
		/// <returns></returns>
		Stream OpenFile(string subPath);

		/// <summary>
		/// Save the stream to the specified subpath.
		/// </summary>
		/// <param name="subPath"></param>
		/// <param name="streamToSave"></param>
		void SaveFile(string subPath, Stream streamToSave);

		/// <summary>
		/// Start accessing many files for reading.
		/// </summary>
		void StartMassAccessForReading();

		/// <summary>
		/// Start accessing many files for writing.
		/// </summary>
		void StartMassAccessForWriting();

		/// <summary>
		/// Stop accessing many files.
		/// </summary>
		/// <returns></returns>
		bool StopMassAccess();

		/// <summary>
		/// Return a hash over the files of this folder.
		/// </summary>
		/// <param name="excludedFiles"></param>
		/// <param name="includeSubFolders"></param>
		/// <returns></returns>
		uint HashFiles(IList excludedFiles, bool includeSubFolders);
	}
}
