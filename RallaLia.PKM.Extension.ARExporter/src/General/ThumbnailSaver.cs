/*
 * Copies an image file from disk into the package as its thumbnail, replacing any stored one; a
 * missing source file leaves the package unchanged.
 */
using System.IO;
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.PKM.Extension.ARExporter.General
{
    public sealed class ThumbnailSaver : ThumbnailPersistenceBase
    {
        public static void Save(string imagePathOnDisk, IFileFinder fileFinder)
        {
            if (File.Exists(imagePathOnDisk))
            {
                // Remove the existing thumbnail file
                if (fileFinder.FileExists(ThumbnailPath))
                {
                    fileFinder.Folder.Delete(ThumbnailPath);
                }

                using (FileStream fileStream = File.OpenRead(imagePathOnDisk))
                {
                    // The file's stream is passed on as it is; this method does no image
                    // conversion.
                    fileFinder.Folder.SaveFile(ThumbnailPath, fileStream);
                }  
            }
        }
    }
}
