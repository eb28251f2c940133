/*
 * Reads the package thumbnail as an in-memory image, or returns null when the package has none.
 */
using System.Drawing;
using System.IO;
using RallaLia.Extensibility.N3DServices;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Extension.ARExporter.Tasks;

namespace RallaLia.PKM.Extension.ARExporter.General
{
    public sealed class ThumbnailLoader : ThumbnailPersistenceBase
    {
        public static Image LoadThumbnail(IFileFinder fileFinder)
        {
            if (fileFinder.FileExists(ThumbnailPath))
            {
                using (Stream stream = fileFinder.Folder.OpenFile(ThumbnailPath))
                using (Bitmap bitmap = new Bitmap(stream))
                {
                    // A Bitmap made from a stream needs that stream for its whole lifetime.
                    // Returning a copy lets both the stream and the first bitmap be disposed here.
                    return new Bitmap(bitmap);
                }
            }
            return null;
        }
    }
}
