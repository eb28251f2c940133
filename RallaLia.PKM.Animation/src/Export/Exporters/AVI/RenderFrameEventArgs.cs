/*
 * Carries one frame's drawing context to handlers: the frame's time in the animation, the frame
 * size, and the bitmap and Graphics to draw on. Every value is fixed at construction and exposed
 * only through read-only properties.
 */
using System;

using RallaLia.PKM.Diagnostics;

using System.Drawing;

namespace RallaLia.PKM.Animation.Export.Exporters.AVI
{
    /// <summary>
    /// Event Args for RenderFrame event, allows EXs 
    /// to render custom frames between animation updates
    /// if needed.
    /// </summary>
    public class RenderFrameEventArgs
    {
        private readonly TimeSpan m_FrameTime;

        private readonly int m_Width;
        private readonly int m_Height;

        /// <summary>
        /// These reference the caller's drawing surface; this class neither creates nor disposes
        /// them.
        /// </summary>
        private readonly Bitmap m_Bitmap;
        private readonly Graphics m_Graphics;

        /// <summary>
        /// Only graphics is null-checked. The bitmap may be null, and width and height are stored
        /// as given, without being compared to the bitmap's size.
        /// </summary>
        public RenderFrameEventArgs(TimeSpan frameTime, int width, int height, Bitmap bitmap, Graphics graphics)
        {
            Precondition.ArgumentNotNull(graphics, "graphics");

            m_FrameTime = frameTime;
            m_Width = width;
            m_Height = height;
            m_Bitmap = bitmap;
            m_Graphics = graphics;
        }

        public TimeSpan FrameTime
        {
            get { return m_FrameTime; }
        }

        public int Width
        {
            get { return m_Width; }
        }

        public int Height
        {
            get { return m_Height; }
        }

        public Bitmap Bitmap
        {
            get { return m_Bitmap; }
        }

        public Graphics Graphics
        {
            get { return m_Graphics; }
        }
    }
}
