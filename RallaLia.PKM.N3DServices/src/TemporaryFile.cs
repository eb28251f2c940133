namespace RallaLia.PKM.N3DServices
{
    using System;
    using System.IO;
    using RallaLia.PKM.Diagnostics;

    /// <summary>
    /// Represents a temporary file.
    /// </summary>
    public sealed class TemporaryFile
    {
        private static readonly string TempFileExtension = ".tmp";
        private static readonly string RallaLiaTempDirectory = "RALLALIA";

        /// <summary>
        /// The default folder is a subfolder of the system temp path.
        /// </summary>
        private static string m_CurrentTempDirectory = Path.Combine(LowPermissionApplicationDataPath, RallaLiaTempDirectory);

        private TemporaryFile()
        {
        }

        /// <summary>
        /// Gets or sets the current temporary folder.
        /// </summary>
        /// <value>The current temporary folder.</value>
        public static string CurrentTemporaryFolder
        {
            get
            {
                return m_CurrentTempDirectory;
            }

            set
            {
                // A new folder only affects file names made after this point; files already handed
                // out keep their old paths.
                m_CurrentTempDirectory = value;
            }
        }

        /// <summary>
        /// Gets the low permission application data path.
        /// </summary>
        /// <value>The low permission application data path.</value>
        public static string LowPermissionApplicationDataPath
        {
            get
            {
                // The system temp path, without any folder of this application added to it.
                return Path.GetTempPath();
            }
        }

        /// <summary>
        /// Creates an empty temp file and returns its path.
        /// </summary>
        /// <returns>The path to the temp file.</returns>
        public static string CreateTempFile()
        {
            return CreateTempFile(string.Empty);
        }

        /// <summary>
        /// Returns a temp file in the specified subpath.
        /// </summary>
        /// <param name="subPath">The subpath to create the temp file.</param>
        /// <returns>The path to the temp file.</returns>
        public static string CreateTempFile(string subPath)
        {
            string tempFilePath = GetTempFileName(subPath);

            string tempDirectoryPath = Path.GetDirectoryName(tempFilePath);
            // The folder is made on demand, because the current or sub folder may not exist yet.
            if (!Directory.Exists(tempDirectoryPath))
            {
                Directory.CreateDirectory(tempDirectoryPath);
            }

            // The file is closed at once; only its path is returned, and the caller opens it
            // again.
            FileStream file = File.Create(tempFilePath);
            file.Close();
            Postcondition.Check(File.Exists(tempFilePath), "File not created");

            return tempFilePath;
        }

        /// <summary>
        /// Returns a temp file name without creating the temp file.
        /// </summary>
        /// <returns>The path to the temporary file.</returns>
        public static string GetTempFileName()
        {
            return GetTempFileName(string.Empty);
        }

        /// <summary>
        /// Gets the temp file name in the subDirectory.
        /// </summary>
        /// <param name="subDirectory">The subdirectory.</param>
        /// <returns>The path to the temp file.</returns>
        public static string GetTempFileName(string subDirectory)
        {
            string tempDirectoryPath = CurrentTemporaryFolder;
            // Only an empty string skips the subfolder; a null argument is passed to Path.Combine.
            if (subDirectory != string.Empty)
            {
                tempDirectoryPath = Path.Combine(tempDirectoryPath, subDirectory);
            }

            // The folder is made here too, since callers create the file at the returned path.
            Directory.CreateDirectory(tempDirectoryPath);

            // A new GUID makes each name unique, so no existing file is overwritten in practice.
            string tempFilePath =
                Path.Combine(tempDirectoryPath, Guid.NewGuid().ToString() + TempFileExtension);

            return tempFilePath;
        }
    }

    /// <summary>
    /// A <see cref="FileStream"/> that will be deleted from the file system when it is disposed.
    /// </summary>
    public class TemporaryFileStream : FileStream
    {
        private string m_TemporaryFilePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="TemporaryFileStream"/> class.
        /// </summary>
        /// <param name="temporaryFilePath">The temporary file path.</param>
        /// <param name="fileMode">The <see cref="FileMode"/>to open the file at <paramref name="temporaryFilePath"/> with.</param>
        public TemporaryFileStream(string temporaryFilePath, FileMode fileMode) : base(temporaryFilePath, fileMode)
        {
            // These checks run only after the base constructor has already opened the file, so a
            // null or empty path fails there first.
            Precondition.ArgumentNotNull(temporaryFilePath, "temporaryFilePath");
            Precondition.ArgumentNotEmpty(temporaryFilePath, "temporaryFilePath");

            m_TemporaryFilePath = temporaryFilePath;
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // The stream is closed first, because an open handle would stop the file from being
            // deleted.
            base.Dispose(disposing);

            if (m_TemporaryFilePath != null)
            {
                // A failed delete is ignored, so dispose never throws and the file may remain on
                // disk.
                try
                {
                    File.Delete(m_TemporaryFilePath);
                }
                catch (Exception)
                {
                }

                // The path is cleared so that a second dispose does not try the delete again.
                m_TemporaryFilePath = null;
            }
        }
    }
}
