using System;
using System.IO;

namespace RallaLia.PKM.JulietApplication.FileManager
{
    /// <summary>
    /// Checks whether the Producer may open a file the way it intends to.
    /// </summary>
    internal static class FileAccessTools
    {
        /// <summary>
        /// True when the file can be opened with the given access now: it exists, is not
        /// read-only for writing, and no other program holds it in a conflicting way; or it does
        /// not exist yet and its folder does. The file is not changed.
        /// </summary>
        public static bool CanAccessFile(string path, FileAccess access)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            if (!File.Exists(path))
            {
                // A file not made yet (Save As to a new name) can be written where its folder is.
                return Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(path)));
            }
            if ((access & FileAccess.Write) != 0 && (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0)
            {
                return false;
            }
            try
            {
                using (new FileStream(path, FileMode.Open, access, FileShare.ReadWrite))
                {
                    return true;
                }
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
