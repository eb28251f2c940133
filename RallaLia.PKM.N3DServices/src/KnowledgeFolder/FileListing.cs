using System.Collections.Generic;
using System.IO;
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using RallaLia.Extensibility;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.KnowledgeFolder
{
    #region Class FileListing

    /// <summary>
    /// Manipulates a file listing.
    /// </summary>
    internal abstract class FileListing
    {
        #region Protected Types

        #region FolderTableEntry

        /// <summary>
        /// One entry per folder in the listing; keys are names directly inside that folder and
        /// values are file sizes in bytes, where zero may mean the size has not been fetched yet.
        /// </summary>
        protected class FolderTableEntry
        {
            #region Public Fields

            /// <summary>
            /// Sub-folder names mapped to a placeholder; the value is always zero in the shown
            /// loaders.
            /// </summary>
            public Dictionary<string, int> Folders = new Dictionary<string, int>();
            public Dictionary<string, int> Files = new Dictionary<string, int>();

            #endregion
        }

        #endregion

        #endregion

        #region Protected Fields

        /// <summary>
        /// Keyed by folder path relative to the listing root, with the root itself under the empty
        /// string, so "a\b" is a key while "\a" or "a\" never match.
        /// </summary>
        protected Dictionary<string, FolderTableEntry> m_FolderTable =
            new Dictionary<string, FolderTableEntry>();

        #endregion

        #region Constructors

        protected FileListing()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Fills the folder table from the listing under remoteFolder and returns false when this
        /// listing format does not apply.
        /// </summary>
        public abstract bool Load(string remoteFolder);

        /// <summary>
        /// Lists the sub-folders in a specified folder.
        /// </summary>
        /// <param name="path">
        /// The folder to list folders for.
        /// </param>
        /// <returns>
        /// The collection of folders.
        /// </returns>
        public ICollection<string> GetFolders(string path)
        {
            ValidatePath(path);
            Precondition.Check(m_FolderTable.ContainsKey(path), "Folder path does not exist.");
            // The returned key collection is a live view of the table, so it reflects any later
            // reload.
            return m_FolderTable[path].Folders.Keys;
        }

        /// <summary>
        /// Lists the files in a specified folder.
        /// </summary>
        /// <param name="path">The folder to list the files for.</param>
        /// <returns>The collection of file names.</returns>
        public ICollection<string> GetFiles(string path)
        {
            ValidatePath(path);
            Precondition.Check(m_FolderTable.ContainsKey(path), "Folder path does not exist.");
            return m_FolderTable[path].Files.Keys;
        }

        /// <summary>
        /// Determines whether the given path refers to an existing directory.
        /// </summary>
        /// <param name="path">
        /// The request folder.
        /// </param>
        /// <returns>
        /// True if the given path refers to an existing directory.
        /// </returns>
        public bool FolderExists(string path)
        {
            ValidatePath(path);
            return m_FolderTable.ContainsKey(path);
        }

        /// <summary>
        /// Determines whether the given path refers to an existing file.
        /// </summary>
        /// <param name="path">
        /// The file path.
        /// </param>
        /// <returns>
        /// True if the given path refers to an existing file.
        /// </returns>
        public bool FileExists(string path)
        {
            ValidatePath(path);

            // ValidatePath lets the empty string through, so this separately rejects it, because
            // the root is a folder and never a file.
            Precondition.ArgumentNotEmpty(path, "path");

            var exists = false;

            // For a bare name such as "model.xml" the directory name is empty, which looks up the
            // root entry.
            string directoryName = Path.GetDirectoryName(path);
            if (FolderExists(directoryName))
            {
                FolderTableEntry tableEntry = m_FolderTable[directoryName];
                string fileName = Path.GetFileName(path);
                exists = tableEntry.Files.ContainsKey(fileName);
            }

            return exists;
        }

        /// <summary>
        /// Gets the file size for the given file.
        /// </summary>
        /// <param name="path">
        /// The file for which to get the size.
        /// </param>
        /// <returns>
        /// Returns the file size for the given file.
        /// </returns>
        public virtual int FileSize(string path)
        {
            // Unlike FileExists, a missing file or folder here fails the invariant check instead
            // of returning a value.
            ValidatePath(path);

            string parentFolder = Path.GetDirectoryName(path);
            Invariant.Check(FolderExists(parentFolder), "Parent folder does not exist");
            FolderTableEntry tableEntry = m_FolderTable[parentFolder];

            string fileName = Path.GetFileName(path);
            Invariant.Check(tableEntry.Files.ContainsKey(fileName), "File does not exist.");
            return tableEntry.Files[fileName];
        }

        protected void ValidatePath(string path)
        {
            Precondition.ArgumentNotNull(path, "path");
            // Both checks let the empty string through, since it names the root folder.
            Precondition.Argument(path.Length == 0 || path[0] != '\\', "Folder path must not include a leading file path separator");
            Precondition.Argument(path.Length == 0 || path[path.Length - 1] != '\\', "Folder path must not include a trailing file path separator");
        }
        #endregion

    }
    #endregion

}
