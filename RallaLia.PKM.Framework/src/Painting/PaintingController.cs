using System;
using RallaLia.PKM.Diagnostics;
using RallaLia.PKM.Framework.ObjectManagement;

namespace RallaLia.PKM.Framework.Painting
{
    /// <summary>
    /// Controls the paint operations of one render canvas: while the canvas' window is minimized
    /// nothing can be shown, so drawing is suspended until it is restored.
    /// </summary>
    public class PaintingController : IDisposable
    {
        private RenderCanvas m_Canvas;
        private bool m_Suspended;

        public PaintingController(RenderCanvas canvas)
        {
            Precondition.ArgumentNotNull(canvas, "canvas");
            m_Canvas = canvas;
            m_Canvas.Resize += OnCanvasResize;
        }

        private void OnCanvasResize(object sender, EventArgs e)
        {
            // A minimized window gives the canvas an empty client area.
            bool empty = m_Canvas.ClientSize.Width <= 0 || m_Canvas.ClientSize.Height <= 0;
            if (empty && !m_Suspended)
            {
                m_Suspended = true;
                m_Canvas.SuspendDrawing();
            }
            else if (!empty && m_Suspended)
            {
                m_Suspended = false;
                m_Canvas.ResumeDrawing();
            }
        }

        public void Dispose()
        {
            if (m_Canvas == null)
                return;

            m_Canvas.Resize -= OnCanvasResize;
            if (m_Suspended)
            {
                m_Suspended = false;
                m_Canvas.ResumeDrawing();
            }
            m_Canvas = null;
        }
    }
}
