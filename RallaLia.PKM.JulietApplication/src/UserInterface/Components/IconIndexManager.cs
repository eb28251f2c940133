/*
 * Hands out positions in one shared 16x16 image list, one position per file type, so each picture
 * is loaded once. GetFileTypeIconIndex reduces a name to a type with TypeOf. The first time it
 * sees a type, it builds the picture with IconFor, appends it and records its position. Later
 * calls for the same type just return that recorded position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ImageList = System.Windows.Forms.ImageList;
using Images = RallaLia.PKM.JulietApplication.Resources.Images.ImageList;

namespace RallaLia.PKM.JulietApplication.UserInterface.Components
{
    /// <summary>
    /// One 16x16 icon per file type for the link list: web pages, programs and web addresses
    /// get their own icons, other files the icon of the file where it can be read, else a
    /// plain file icon. Each type is added to the image list once.
    /// </summary>
    internal class IconIndexManager
    {
        private readonly ImageList m_ImageList = new ImageList();
        /// <summary>
        /// Keys ignore case, so "A.PDF" and "b.pdf" share one entry; names without an extension
        /// share one entry with null or empty names.
        /// </summary>
        private readonly Dictionary<string, int> m_IndexByType = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        public IconIndexManager()
        {
            m_ImageList.ColorDepth = ColorDepth.Depth32Bit;
            m_ImageList.ImageSize = new Size(16, 16);
        }

        public ImageList ImageList
        {
            get { return m_ImageList; }
        }

        public int GetFileTypeIconIndex(string fileName)
        {
            string type = TypeOf(fileName);
            int index;
            if (!m_IndexByType.TryGetValue(type, out index))
            {
                m_ImageList.Images.Add(IconFor(type, fileName));
                // Add appends to the end, so the new picture's position is the last one.
                index = m_ImageList.Images.Count - 1;
                m_IndexByType.Add(type, index);
            }
            return index;
        }

        private static string TypeOf(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }
            if (fileName.Contains("://") || fileName.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
            {
                return "url";
            }
            return Path.GetExtension(fileName);
        }

        private static Image IconFor(string type, string fileName)
        {
            switch (type.ToLowerInvariant())
            {
                case "url":
                    return Images.UrlIcon_16x16;
                case ".htm":
                case ".html":
                    return Images.HtmlIcon_16x16;
                case ".exe":
                    return Images.ExeIcon_16x16;
            }
            try
            {
                // For an ordinary extension, the cached icon comes from the first file name asked
                // for. If that file does not exist, or extraction throws ArgumentException, the
                // plain file icon is cached for that extension instead.
                if (File.Exists(fileName))
                {
                    using (Icon icon = Icon.ExtractAssociatedIcon(fileName))
                    {
                        // The associated icon is scaled to the list's 16x16 size, and the using
                        // block disposes the icon after the copy is made.
                        return new Bitmap(icon.ToBitmap(), 16, 16);
                    }
                }
            }
            catch (ArgumentException)
            {
            }
            return Images.FileIcon_16x16_bmp;
        }
    }
}
