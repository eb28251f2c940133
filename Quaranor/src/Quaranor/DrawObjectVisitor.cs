/*
 * Draws each visited VPixelCube through a native renderer pointer given at construction, and
 * Process always returns true after rendering. Dispose releases nothing, so the renderer remains
 * owned by whoever passed it in.
 */
using Quaranor.Render;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Quaranor
{
    public class DrawObjectVisitor : TransformableVisitor, IVisitorMarker, IDisposable
    {
        unsafe Renderer* m_Renderer;

        public unsafe DrawObjectVisitor(Renderer* renderer)
        {
            m_Renderer = renderer;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe public virtual bool Process(VPixelCube vpc)
        {
            Module1.RenderVPixelCube(m_Renderer, ref vpc);
            return true;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
