/*
 * Copies a rectangle of a GDI+ bitmap into an engine image. It locks the matching region of the
 * image, wraps the locked memory in a Bitmap and draws straight into it. The image is unlocked in
 * finally, so it is released even when drawing throws.
 */
using System.Drawing;
using System.Drawing.Imaging;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.N3DServices;

namespace RallaLia.PKM.Framework.Painting
{
    /// <summary>
    /// Copies between GDI+ bitmaps and the 3D engine's images.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Draws srcArea of source into dest with its top-left corner at destOrigin. Nothing is
        /// copied when dest cannot be locked.
        /// </summary>
        public static void Copy(IImage dest, IScreenPoint destOrigin, Bitmap source, IRect2D srcArea)
        {
            Precondition.ArgumentNotNull(dest, "dest");
            Precondition.ArgumentNotNull(destOrigin, "destOrigin");
            Precondition.ArgumentNotNull(source, "source");
            Precondition.ArgumentNotNull(srcArea, "srcArea");

            // The destination has srcArea's size placed at destOrigin. For example, a 50x20
            // srcArea with destOrigin (100,40) gives a 50x20 rectangle at (100,40).
            IRect2D destArea = N3DFactory.PrimitivesFactory.CreateRect2D(
                destOrigin.X, destOrigin.Y, srcArea.Width, srcArea.Height);
            IImageData data = N3DFactory.WorkspaceFactory.CreateImageData();
            if (!dest.Lock(ref destArea, ref data))
                return;

            try
            {
                // Uses data.Pitch as the stride and data.Bits as the first scan line, so drawing
                // writes straight into the locked image memory as 32-bit ARGB.
                using (Bitmap target = new Bitmap(data.Width, data.Height, data.Pitch, PixelFormat.Format32bppArgb, data.Bits))
                using (Graphics graphics = Graphics.FromImage(target))
                {
                    // SourceCopy replaces the destination pixels, alpha included, instead of
                    // blending the source over them.
                    graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                    // Both rectangles are the same size, so there is no scaling. For example,
                    // srcArea Left 10, Top 5 puts source pixel (10,5) at target (0,0), which is
                    // destOrigin in dest.
                    graphics.DrawImage(source, new Rectangle(0, 0, srcArea.Width, srcArea.Height),
                        new Rectangle(srcArea.Left, srcArea.Top, srcArea.Width, srcArea.Height), GraphicsUnit.Pixel);
                }
            }
            finally
            {
                dest.Unlock(data);
            }
        }
    }
}
