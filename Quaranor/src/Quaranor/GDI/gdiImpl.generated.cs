/*
 * Implements a drawing surface over an ImageImpl for the GDI driver. BeginRender and EndRender
 * nest through m_renderCounter, and only the outermost pair takes the image's DC and gives it
 * back, so the image's own DC count rises by one per render session. Each draw reads the top of
 * m_states for origin, clip bounds and blend mode, and filling writes pixels straight into the
 * image's bits rather than through the DC. The alpha mask's implementation is cached in
 * m_currAlphaMask when a mask is set or a state is popped, and only when the driver reports
 * alpha-mask support. Release ends any open render session before dropping its references.
 */
using System.Runtime.ExceptionServices;
using Quaranor;
using Quaranor.Internal;

namespace Quaranor.GDI
{
    internal unsafe class SurfaceImpl : Surface
    {
        /// <summary>
        /// Depth of nested BeginRender calls; zero means no DC is held for this surface.
        /// </summary>
        private ulong m_renderCounter;

        private Driver m_driver;

        private DriverInfo m_info;

        private ImageImpl m_image;

        /// <summary>
        /// Implementation of the current alpha mask, or null; it stays null while m_info.AlphaMask
        /// is false.
        /// </summary>
        private ImageImpl m_currAlphaMask;

        private HDC__* m_dc;
        
        private void OnDispose()
        {
            Finalizer(true);
        }
        
        public override bool BeginRender()
        {
            HDC__* oldDc;
            
            {
                ulong oldDcRenderCounter = m_renderCounter;
                
                ulong newDcRenderCounter = oldDcRenderCounter + 1;
                
                m_renderCounter = newDcRenderCounter;
                
                // Only the first of nested calls needs a DC; inner calls return true without
                // checking the driver or image again.
                if (oldDcRenderCounter == 0)
                {
                    if (m_driver.IsValid)
                    {
                        if (m_image.IsValid)
                        {
                            oldDc = m_image.GetDC();
                            
                            m_dc = oldDc;
                            
                            if (oldDc == null)
                            {
                                // Each failure path undoes the increment, so a failed BeginRender
                                // needs no matching EndRender and leaves the counter at 0.
                                m_renderCounter = m_renderCounter - 1;
                                
                                return false;
                            }
                        }
                        else
                        {
                            m_renderCounter = m_renderCounter - 1;
                            
                            return false;
                        }
                    }
                    else
                    {
                        m_renderCounter = m_renderCounter - 1;
                        
                        return false;
                    }
                }
            }
            
            return true;
        }
        
        public override void EndRender()
        {
            {
                {
                    // An EndRender without a matching BeginRender is ignored, so the counter never
                    // wraps below zero.
                    if (m_renderCounter != 0)
                    {
                        {
                            ulong tmp_0 = --m_renderCounter;
                            
                            m_renderCounter = tmp_0;
                            
                            if (tmp_0 == 0)
                            {
                                // Only the last EndRender hands the DC back, matching the single
                                // GetDC taken in the outermost BeginRender.
                                m_image.ReleaseDC(m_dc);
                                
                                m_dc = null;
                            }
                        }
                    }
                }
            }
        }
        
        public override bool PopState()
        {
            ImageImpl tmp_0 = null;
            
            bool retVal = base.PopState();
            
            // After the base pops, the state now on top holds the mask to restore, so the cache is
            // updated to follow it.
            if (retVal && m_info.AlphaMask)
            {
                Surface.SurfaceState state = (Surface.SurfaceState)m_states.Peek();
                
                Image alphaMask = state.AlphaMask;
                
                if (alphaMask != null)
                {
                    tmp_0 = alphaMask.GetImpl();
                }
                else
                {
                    tmp_0 = null;
                }
                
                m_currAlphaMask = tmp_0;
            }
            
            return retVal;
        }
        
        public override Image AlphaMask { set { AlphaMask_set(value); } }
        
        internal override bool LockImpl(ref Rect2D Area, Internal.ImageData* Data)
        {
            Rect2D src = Area;
            
            Surface.SurfaceState state = (Surface.SurfaceState)m_states.Peek();
            
            // Area arrives in surface coordinates and is shifted by the state origin into image
            // coordinates before the image is locked.
            Rect2D dest = src.Translate(state.Origin);
            
            return m_image.LockImpl(ref dest, Data);
        }
        
        internal override void FillRectangleImpl(ref Color color, ref Rect2D destArea)
        {
            if (m_image.IsValid)
            {
                Surface.SurfaceState state = (Surface.SurfaceState)m_states.Peek();
                
                Rect2D tmpRect1 = destArea;
                
                Rect2D rect = tmpRect1.Translate(state.Origin);
                
                // The rectangle is moved into image coordinates and clipped; nothing is drawn if
                // the clipped area has no width or height.
                Rect2D intersect = state.ClipBounds.Intersection(rect);
                
                if (intersect.Width > 0 && intersect.Height > 0)
                {
                    {
                        bool alphaBlended = false;
                        
                        // Blending is used only when the driver supports it, the color is not
                        // fully opaque and the mode is over; an alpha of 255 always takes the
                        // plain fill path.
                        if (m_info.AlphaBlend && color.Alpha != 255 && state.BlendMode == SurfaceBlendMode.BlendModeOver)
                        {
                            alphaBlended = true;
                        }
                        
                        ImageImpl currAlphaMask = m_currAlphaMask;
                        
                        if (currAlphaMask != null)
                        {
                            Rect2D tmpRect3 = currAlphaMask.Dimensions;
                            
                            Rect2D amDest = tmpRect3.Translate(state.AmOrigin);
                            
                            // The fill is further limited to the area the mask covers, placed at
                            // the state's mask origin.
                            intersect = intersect.Intersection(amDest);
                            
                            if (intersect.Width > 0 && intersect.Height > 0)
                            {
                                if (alphaBlended)
                                {
                                    // Pitch is in bytes, so >> 2 turns it into 32-bit pixels per
                                    // row, e.g. 1024 bytes gives 256. Mask coordinates are the
                                    // fill position minus the mask origin: a fill at x 30 with
                                    // AmOrigin.X 10 reads mask column 20.
                                    Module1.BlendRectangleAlpha((uint*)m_image.GetBits(), m_image.GetPitch() >> 2, intersect.Left, intersect.Top, intersect.Width, intersect.Height, Color.PackA8R8G8B8(ref color), (uint*)m_currAlphaMask.GetBits(), m_currAlphaMask.GetPitch() >> 2, intersect.Left - state.AmOrigin.X, intersect.Top - state.AmOrigin.Y, m_image.Height, m_currAlphaMask.Height);
                                }
                                else
                                {
                                    Module1.FillRectangle32((uint*)m_image.GetBits(), m_image.GetPitch() >> 2, intersect.Left, intersect.Top, intersect.Width, intersect.Height, Color.PackA8R8G8B8(ref color), (uint*)m_currAlphaMask.GetBits(), m_currAlphaMask.GetPitch() >> 2, intersect.Left - state.AmOrigin.X, intersect.Top - state.AmOrigin.Y, m_image.Height, m_currAlphaMask.Height);
                                }
                            }
                        }
                        else
                        {
                            if (alphaBlended)
                            {
                                Module1.BlendRectangleAlpha((uint*)m_image.GetBits(), m_image.GetPitch() >> 2, intersect.Left, intersect.Top, intersect.Width, intersect.Height, Color.PackA8R8G8B8(ref color), m_image.Height);
                            }
                            else
                            {
                                DriverInfo tmpInfo45 = m_driver.Info;
                                
                                // Without blending or a mask, the driver's bit depth picks the
                                // pixel width: 32 writes uint pixels, and any other depth writes
                                // ushort pixels with the pitch halved.
                                if (tmpInfo45.BitDepth == 32)
                                {
                                    Module1.FillRectangle32((uint*)m_image.GetBits(), m_image.GetPitch() >> 2, intersect.Left, intersect.Top, intersect.Width, intersect.Height, Color.PackA8R8G8B8(ref color), m_image.Height);
                                }
                                else
                                {
                                    Module1.MaskRectangle16((ushort*)m_image.GetBits(), m_image.GetPitch() >> 1, intersect.Left, intersect.Top, intersect.Width, intersect.Height, Color.PackA8R8G8B8(ref color), m_image.Height);
                                }
                            }
                        }
                    }
                }
            }
        }
        
        internal override void AlphaMask_set(Image NewAlphaMask)
        {
            ImageImpl tmp_0 = null;
            
            base.AlphaMask_set(NewAlphaMask);
            
            if (m_info.AlphaMask)
            {
                // The base setter runs first; the cache is refreshed only when the driver supports
                // alpha masks, and a null mask clears it.
                if (NewAlphaMask != null)
                {
                    tmp_0 = NewAlphaMask.GetImpl();
                }
                else
                {
                    tmp_0 = null;
                }
                
                m_currAlphaMask = tmp_0;
            }
        }
        
        private void OnFinalize()
        {
            Finalizer(true);
        }
        
        public override void Finalizer(bool isDisposing)
        {
            ReleaseInternal();
        }
        
        private protected void ReleaseInternal()
        {
            // EndRender must run while m_image is still set, because the final call returns the DC
            // through it; the loop repeats until every nested BeginRender is unwound.
            if (m_renderCounter != 0)
            {
                do
                {
                    EndRender();
                }
                while (m_renderCounter != 0);
            }
            
            m_renderCounter = 0;
            
            m_driver = null;
            
            m_image = null;
            
            m_currAlphaMask = null;
            
            m_dc = null;
        }
        
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool A_0)
        {
            if (A_0)
            {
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
