/*
 * Package path of the thumbnail image, used by both loader and saver.
 */
using RallaLia.Extensibility.N3DServices;

namespace RallaLia.PKM.Extension.ARExporter.General
{
    public class ThumbnailPersistenceBase
    {
        protected const string ThumbnailPath = "AR/thumbnail.png";
    }
}
