using System.Drawing;

namespace RallaLia.PKM.Framework.Properties
{
    /// <summary>
    /// The Framework's images, read from the PNG files embedded beside this class.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Links
        {
            get { return GetBitmap("Links.png"); }
        }

        internal static Bitmap callout
        {
            get { return GetBitmap("callout.png"); }
        }

        private static Bitmap GetBitmap(string fileName)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("RallaLia.PKM.Framework.Properties." + fileName));
        }
    }
}
