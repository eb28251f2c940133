/*
 * Keeps an off-screen 32-bit ARGB bitmap for freehand strokes, with one Graphics held open on it
 * in SourceCopy mode so that transparent fills erase pixels instead of blending with them. The
 * bitmap is built from a size, from encoded image bytes, or from a Base64 XML attribute, and can
 * be written back to that attribute as PNG. The Save overloads that copy into an IImage release
 * the Graphics first and rebuild it afterwards. Public members check on entry and exit that the
 * Graphics exists.
 */
namespace RallaLia.PKM.Framework.ObjectManagement.GraphicIndicatorManagement
{
    using System;
    using System.Xml;
    using System.IO;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Drawing2D;
    using RallaLia.Extensibility.N3D;
    using RallaLia.Extensibility.KnowledgeObject;
    using RallaLia.PKM.Diagnostics;
    using RallaLia.PKM.N3DServices;

    public class GraphicIndicator : ICloneable, IGraphicIndicator
    {
        /// <summary>
        /// The drawing surface; it is replaced only by a larger one through the SnapshotSize
        /// setter, and the Save overloads copy its pixels out.
        /// </summary>
        private Bitmap m_Snapshot = null;
        /// <summary>
        /// Must be non-null between calls, as AssertInvariants checks; each time it is recreated
        /// CompositingMode is set to SourceCopy again, because a new Graphics blends by default.
        /// </summary>
        private Graphics m_Graphics = null;
        /// <summary>
        /// Set by DrawLine, reset by Clear and Dispose, copied by Clone; ClearCircle leaves it
        /// unchanged.
        /// </summary>
        private bool m_DrawnOn = false;

        private const PixelFormat SNAPSHOT_PIXEL_FORMAT = PixelFormat.Format32bppArgb;

        public IRect2D SnapshotSize
        {
            get
            {
                this.AssertInvariants();

                // Reports the bitmap as a rectangle anchored at the origin.
                return N3DServices.N3DFactory.PrimitivesFactory.CreateRect2D(
                    0, 0, this.m_Snapshot.Size.Width, this.m_Snapshot.Height);
            }
            set
            {
                this.AssertInvariants();

                // Grows the bitmap only; a value that fits leaves it untouched. Each dimension
                // takes the larger of old and new, and the old image is drawn centred, e.g.
                // 800x600 set to 1000x500 yields 1000x600 with the old pixels at (100, 0).
                if (value.Width > this.m_Snapshot.Width ||
                    value.Height > this.m_Snapshot.Height)
                {
                    int newWidth = Math.Max(value.Width, this.m_Snapshot.Width);
                    int newHeight = Math.Max(value.Height, this.m_Snapshot.Height);

                    // The using block disposes the old bitmap only after it has been drawn into
                    // the new one.
                    using (Bitmap oldImage = this.m_Snapshot)
                    {
                        this.m_Snapshot = new Bitmap(newWidth, newHeight, SNAPSHOT_PIXEL_FORMAT);
                        // The old Graphics targets the old bitmap, so it has to be replaced before
                        // drawing into the new one.
                        this.m_Graphics.Dispose();
                        this.m_Graphics = Graphics.FromImage(this.m_Snapshot);
                        this.m_Graphics.CompositingMode = CompositingMode.SourceCopy;
                        this.m_Graphics.Clear(SNAPSHOT_BACKGROUND_COLOR);
                        this.m_Graphics.DrawImage(oldImage, (newWidth - oldImage.Width) / 2, (newHeight - oldImage.Height) / 2);
                    }
                }

                this.AssertInvariants();
            }
        }

        public Bitmap Snapshot
        {
            get
            {
                this.AssertInvariants();

                return this.m_Snapshot;
            }
        }

        public bool DrawnOn
        {
            get
            {
                return this.m_DrawnOn;
            }
            set
            {
                this.m_DrawnOn = value;
            }
        }

        public GraphicIndicator(int initialWidth, int initialHeight)
        {
            this.m_Snapshot = new Bitmap(initialWidth, initialHeight, SNAPSHOT_PIXEL_FORMAT);
            this.m_Graphics = Graphics.FromImage(this.m_Snapshot);
            this.m_Graphics.CompositingMode = CompositingMode.SourceCopy;
            this.m_Graphics.Clear(SNAPSHOT_BACKGROUND_COLOR);

            this.AssertInvariants();
        }

        public GraphicIndicator(System.Xml.XmlNode node)
            : this(System.Convert.FromBase64String(node.Attributes[XML_ATTRIBUTE_NAME].Value))
        {
        }

        public GraphicIndicator(System.Xml.XPath.XPathNavigator node)
            : this(System.Convert.FromBase64String(node.GetAttribute(XML_ATTRIBUTE_NAME, string.Empty)))
        {
        }

        public GraphicIndicator(byte[] imageData)
        {
            using (MemoryStream memStream = new MemoryStream(imageData))
            {
                // The decoded image may have any pixel format; drawing it with SourceCopy into a
                // fresh 32bpp ARGB bitmap keeps its alpha values as they are.
                Bitmap bmpIn = new Bitmap(memStream);
                this.m_Snapshot = new Bitmap(bmpIn.Width, bmpIn.Height, SNAPSHOT_PIXEL_FORMAT);
                this.m_Graphics = Graphics.FromImage(this.m_Snapshot);
                this.m_Graphics.CompositingMode = CompositingMode.SourceCopy;
                this.m_Graphics.DrawImage(bmpIn, 0, 0);
                memStream.Close();
            }

            this.AssertInvariants();
        }

        public void Clear()
        {
            this.AssertInvariants();

            // Under SourceCopy this overwrites every pixel with full transparency.
            this.m_Graphics.Clear(System.Drawing.Color.Transparent);
            this.m_DrawnOn = false;

            this.AssertInvariants();
        }

        public void DrawLine(Point startPoint, Point endPoint, Pen pen)
        {
            this.AssertInvariants();

            // The pen's own line caps are not used; a filled circle of the pen's width at each end
            // rounds the stroke, so consecutive segments join without gaps.
            using (SolidBrush brush = new SolidBrush(pen.Color))
            {
                this.m_Graphics.FillEllipse(brush, System.Convert.ToSingle(startPoint.X) - pen.Width / 2.0f, System.Convert.ToSingle(startPoint.Y) - pen.Width / 2.0f, pen.Width, pen.Width);
                this.m_Graphics.DrawLine(pen, startPoint, endPoint);
                this.m_Graphics.FillEllipse(brush, System.Convert.ToSingle(endPoint.X) - pen.Width / 2.0f, System.Convert.ToSingle(endPoint.Y) - pen.Width / 2.0f, pen.Width, pen.Width);
            }

            this.m_DrawnOn = true;

            this.AssertInvariants();
        }

        public void ClearCircle(Point center, int radius)
        {
            this.AssertInvariants();

            // Under SourceCopy a transparent brush replaces the disc's pixels with transparency,
            // which is how erasing works; radius 10 at (50, 50) fills the ellipse bounded by (40,
            // 40, 20, 20).
            this.m_Graphics.FillEllipse(Brushes.Transparent, center.X - radius, center.Y - radius, 2 * radius, 2 * radius);

            this.AssertInvariants();
        }

        public void Save(XmlElement element)
        {
            this.AssertInvariants();

            using (MemoryStream memStream = new MemoryStream())
            {
                // PNG keeps the alpha channel, so a bitmap read back by the XML constructors keeps
                // its transparency.
                this.m_Snapshot.Save(memStream, ImageFormat.Png);

                XmlAttribute imageDataAttribute = element.OwnerDocument.CreateAttribute(XML_ATTRIBUTE_NAME);
                imageDataAttribute.Value = System.Convert.ToBase64String(memStream.GetBuffer());
                memStream.Close();
                element.Attributes.Append(imageDataAttribute);
            }

            this.AssertInvariants();
        }

        /// <summary>
        /// Copies srcArea of the bitmap, unscaled, to destOrigin in destImage, with the Graphics
        /// released for the duration of the copy.
        /// </summary>
        public void Save(IImage destImage, IScreenPoint destOrigin, IRect2D srcArea)
        {
            this.AssertInvariants();

            this.m_Graphics.Dispose();
            this.m_Graphics = null;
            Painting.Utilities.Copy(destImage, destOrigin, this.m_Snapshot, srcArea);
            this.m_Graphics = Graphics.FromImage(this.m_Snapshot);
            this.m_Graphics.CompositingMode = CompositingMode.SourceCopy;

            this.AssertInvariants();
        }

        /// <summary>
        /// Stretches srcArea of the bitmap onto destArea of destImage through a temporary bitmap of
        /// destArea's size.
        /// </summary>
        public void Save(IImage destImage, IRect2D destArea, IRect2D srcArea)
        {
            this.AssertInvariants();

            this.m_Graphics.Dispose();
            this.m_Graphics = null;

            RectangleF srcGdi = new RectangleF((float)srcArea.Left, (float)srcArea.Top, (float)srcArea.Width, (float)srcArea.Height);
            RectangleF dstGdi = new RectangleF((float)destArea.Left, (float)destArea.Top, (float)destArea.Width, (float)destArea.Height);
            // Maps the source rectangle onto the destination by giving where its top-left,
            // top-right and bottom-left corners land.
            Matrix transform = new Matrix(
                srcGdi,
                new PointF[] {
                    new PointF(dstGdi.Left, dstGdi.Top),
                    new PointF(dstGdi.Right, dstGdi.Top),
                    new PointF(dstGdi.Left, dstGdi.Bottom)
                });

            // Only the part of srcArea inside the bitmap is drawn; the rest of the temporary
            // bitmap stays transparent.
            RectangleF srcClipped = srcGdi;
            srcClipped.Intersect(new RectangleF(PointF.Empty, new SizeF((float)this.m_Snapshot.Width, (float)this.m_Snapshot.Height)));

            PointF[] tSrcPos = { srcClipped.Location };
            PointF[] tSrcSize = { srcClipped.Size.ToPointF() };

            // The position is transformed as a point and the size as a vector, so the size is
            // scaled but not shifted; srcArea (10, 10, 100, 50) onto destArea (0, 0, 200, 100)
            // with an 80-pixel-wide bitmap clips to (10, 10, 70, 50) and maps to (0, 0, 140, 100).
            transform.TransformPoints(tSrcPos);
            transform.TransformVectors(tSrcSize);

            RectangleF tSrc = new RectangleF(tSrcPos[0], new SizeF(tSrcSize[0].X, tSrcSize[0].Y));
            // Makes the target rectangle relative to the temporary bitmap, whose origin stands for
            // destArea's top-left corner.
            tSrc.Offset(-dstGdi.X, -dstGdi.Y);

            using (Bitmap tBmp = new Bitmap(destArea.Width, destArea.Height))
            {
                using (Graphics tG = Graphics.FromImage(tBmp))
                {
                    // Nearest-neighbour sampling keeps scaled pixels hard-edged instead of
                    // blending neighbours.
                    tG.InterpolationMode = InterpolationMode.NearestNeighbor;
                    tG.Clear(System.Drawing.Color.Transparent);
                    tG.DrawImage(this.m_Snapshot, Rectangle.Round(tSrc), Rectangle.Round(srcClipped), GraphicsUnit.Pixel);
                }

                // The whole temporary bitmap, transparent margin included, is copied to destArea's
                // top-left corner.
                Painting.Utilities.Copy(destImage, destArea.LeftTop, tBmp, N3DServices.N3DFactory.PrimitivesFactory.CreateRect2D(
                    0, 0, destArea.Width, destArea.Height));
            }

            this.m_Graphics = Graphics.FromImage(this.m_Snapshot);
            this.m_Graphics.CompositingMode = CompositingMode.SourceCopy;

            this.AssertInvariants();
        }

        #region ICloneable Members

        /// <summary>
        /// Copies the pixels into a new instance of the same size; the new Graphics uses
        /// SourceCopy, so transparency is reproduced as it is.
        /// </summary>
        public object Clone()
        {
            this.AssertInvariants();

            GraphicIndicator ret = new GraphicIndicator(this.m_Snapshot.Width, this.m_Snapshot.Height);
            ret.m_Graphics.DrawImage(this.m_Snapshot, 0, 0);
            ret.m_DrawnOn = this.m_DrawnOn;

            this.AssertInvariants();

            return ret;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases the Graphics and the bitmap; the fields keep their references.
        /// </summary>
        public void Dispose()
        {
            if (this.m_Graphics != null)
            {
                this.m_Graphics.Dispose();
            }

            if (this.m_Snapshot != null)
            {
                this.m_Snapshot.Dispose();
            }

            this.m_DrawnOn = false;
        }

        #endregion

        /// <summary>
        /// Called at the start and end of public members; fails when the Graphics is missing.
        /// </summary>
        private void AssertInvariants()
        {
            Invariant.Check(this.m_Graphics != null, "GraphicIndicator: The m_Graphics attribute cannot be null");
        }

        /// <summary>
        /// Fully transparent; used when the bitmap is created or grown.
        /// </summary>
        private static Color SNAPSHOT_BACKGROUND_COLOR = Color.FromArgb(0, 0, 0, 0);

        /// <summary>
        /// Name of the XML attribute that holds the Base64-encoded image.
        /// </summary>
        private const string XML_ATTRIBUTE_NAME = "image";
    }
}
