/*
 * Opens one named entry of a zip archive for reading by scanning SharpZipLib's forward-only
 * ZipInputStream until the entry names match.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace RallaLia.PKM.Extension.ARExporter.Utilities
{
    public sealed class StreamUtils
    {
        public static Stream OpenFileStream(string pathName, string subPath)
        {
            ZipInputStream s = new ZipInputStream(File.OpenRead(pathName));
            ZipEntry theEntry = FindEntry(subPath, s);
            if(theEntry == null) {
                s.Close();
                return null;
            }
            // The stream is left positioned at the matched entry, so reads return that entry's
            // bytes; the caller must close it.
            return s;
        }

        private static ZipEntry FindEntry(string subPath, ZipInputStream s)
        {
            ZipEntry entry;
            while((entry = s.GetNextEntry()) != null) {
                // Exact, case-sensitive comparison.
                if(entry.Name == subPath) {
                    return entry;
                }
            }
            return null;
        }
    }
}
