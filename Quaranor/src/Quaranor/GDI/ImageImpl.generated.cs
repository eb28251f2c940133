/*
 * Wraps a GDI bitmap as an image: it holds the bitmap handle, its pixel pointer, pitch, depth and
 * size, and lends out a device context with the bitmap selected into it. GetDC counts callers in
 * m_dcRefCnt and takes a cached DC only on the first call, while ReleaseDC balances each call.
 * Disposal and finalization both run ReleaseInternal, which deletes the bitmap and then releases
 * the DC until the count is back to zero.
 */
using System.Runtime.ExceptionServices;
using Quaranor;
using Quaranor.Internal;

namespace Quaranor.GDI
{
    internal unsafe partial class ImageImpl : ImageImplBase
    {
        private Driver m_driver;

        private HBITMAP__* m_bitmap;

        private uint m_depth;

        private uint m_pitch;

        private bool m_locked;

        private uint m_width;

        private uint m_height;

        private byte* m_bits;

        private HDC__* m_dc;

        /// <summary>
        /// Number of outstanding GetDC calls; m_dc and m_oldBitmap are meaningful only while it is
        /// above zero.
        /// </summary>
        private ulong m_dcRefCnt;

        private HBITMAP__* m_oldBitmap;
        
        private void OnDispose()
        {
            ReleaseInternal();
        }
        
        public override Surface CreateSurface()
        {
            return Module1.CreateGDISurface(m_driver, this);
        }
        
        public override int Width { get { return Width_get(); } }
        
        public override int Height { get { return Height_get(); } }
        
        public override void UnlockImpl(Internal.ImageData* data)
        {
            // Unlocking an image that is not locked does nothing.
            if (m_locked)
            {
                m_locked = false;
            }
        }
        
        public HBITMAP__* GetBITMAP()
        {
            return m_bitmap;
        }
        
        public void* GetBits()
        {
            return m_bits;
        }
        
        public HDC__* GetDC()
        {
            {
                // Only the change from 0 to 1 acquires a DC, and later callers get the same m_dc,
                // so three GetDC calls need three ReleaseDC calls.
                ulong tmp_0 = ++m_dcRefCnt;
                
                if (tmp_0 == 1)
                {
                    HDC__* localDc = Module1.AcquireCachedDC(m_driver.GetDCCache());
                    
                    m_dc = localDc;
                    
                    // The bitmap that SelectObject replaces in the DC is kept in m_oldBitmap.
                    m_oldBitmap = (HBITMAP__*)Module1.SelectObject(localDc, m_bitmap);
                }
            }
            
            return m_dc;
        }
        
        public uint GetPitch()
        {
            return m_pitch;
        }
        
        internal override int Width_get()
        {
            return (int)m_width;
        }
        
        internal override int Height_get()
        {
            return (int)m_height;
        }
        
        private void OnFinalize()
        {
            Finalizer(true);
        }
        
        internal override void Finalizer(bool isDisposing)
        {
            ReleaseInternal();
        }
        
        private void ReleaseInternal()
        {
            {
                HBITMAP__* localBitmap = m_bitmap;
                
                if (localBitmap != null)
                {
                    Module1.DeleteObject(localBitmap);
                    
                    m_bitmap = null;
                }
            }
            
            // The loop ends only once ReleaseDC has brought m_dcRefCnt to zero, so every GetDC
            // that was never matched is released here.
            if (m_dcRefCnt != 0)
            {
                do
                {
                    ReleaseDC(m_dc);
                }
                while (m_dcRefCnt != 0);
            }
        }
        
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool A_0)
        {
            if (A_0)
            {
                // base.Dispose runs in finally, so base cleanup happens even when OnDispose
                // throws.
                try
                {
                    OnDispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    OnFinalize();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
