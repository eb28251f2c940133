/*
 * Wraps a native renderer and a driver in a managed client. The constructor allocates a native
 * long counter, opens a Module1 scope and creates a Profile. Finalizer undoes this in reverse
 * order: it finalizes the viewports, uninitializes, destroys the renderer, disposes the profile,
 * closes the scope and frees the counter. Image and background factories forward to the current
 * driver or to Module1, and the properties delegate to _get/_set helpers. Initialized is true only
 * when a driver is set and reports itself valid.
 */
using Quaranor.Render;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Quaranor
{
    public partial class Client : IDisposable
    {
        /// <summary>
        /// Native renderer released with DestroyRenderer and then delete during Finalizer; a null
        /// value means there is nothing to release.
        /// </summary>
        private unsafe Renderer* m_renderer;
        /// <summary>
        /// Points to a single native long allocated in the constructor; Finalizer frees it last and
        /// sets the pointer to null.
        /// </summary>
        internal unsafe long* m_pUpdateScreenLocker;
        Rect2D mRecentUpdateArea;
        Profile m_profile;
        ViewportCollection m_ScreenManager;

        DriverBase m_driver;

        public Client()
        {
            unsafe
            {
                // Eight bytes hold the one long counter, which is zeroed after BeginScope and the
                // Profile are set up; Finalizer balances this with EndScope and delete.
                m_pUpdateScreenLocker = (long*)Module1.@new(8);
                m_driver = null;
                m_renderer = null;
                Module1.BeginScope();
                // Each Profile raises a shared static reference count, so this instance must go
                // through Finalizer for the shared profile items to be released.
                m_profile = new Profile();
                *m_pUpdateScreenLocker = 0;
            }
        }
        
        public void DeleteViewport(Viewport viewport)
        {
            m_ScreenManager.Remove(viewport);
        }

        public IList Viewports
        {
            get { return m_ScreenManager.IList; }
        }

        public bool Initialized
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return Initialized_get(); }
        }

        public DriverBase Driver
        {
            get { return Driver_get(); }
        }

        #region DriverControlling
        public Image CreateImage(int width, int height)
        {
            Image img;
            // Each call wraps the driver's result in a new managed Image, so repeated calls give
            // distinct Image objects.
            img = new Image(Driver_get().CreateImage(width, height));
            return img;
        }

        public Image CreateImageCopy(Image another, Rect2D srcArea)
        {
            Image img;
            // srcArea is a by-value parameter passed on by ref, so any change the driver makes to
            // it never reaches the caller's Rect2D.
            img = new Image(Driver_get().CreateImage(another.GetImpl(), ref srcArea));
            return img;
        }

        public Image CreateImageFromSystemImage(System.Drawing.Bitmap src, Rect2D srcArea)
        {
            Image img;
            img = new Image(Driver_get().CreateImage(src, ref srcArea));
            return img;
        }

        #endregion

        #region Screen updation
        public void UpdateScreen(IWin32Window screen)
        {
            Rect2D src;
            Rect2D frame;
            // Both rectangles are default Rect2D values, and UpdateScreenArea decides what default
            // source and frame areas mean.
            src = new Rect2D();
            frame = new Rect2D();

            UpdateScreenArea(screen, src, frame);
        }
        #endregion

        #region ColorBackground

        public ColorBackground CreateColorBackground(Color bgColor)
        {
            ColorBackground bg;
            // bgColor is a local copy passed by ref, so the caller's Color is unaffected by the
            // call.
            bg = Module1.NewColorBackground(ref bgColor);
            return bg;
        }

        #endregion

        #region TransparentBackground

        public TransparentBackground CreateTransparentBackground()
        {
            TransparentBackground bg;
            bg = Module1.NewTransparentBackground();
            return bg;
        }
        #endregion

        #region Updation Information
        public Rect2D GetRecentUpdateArea()
        {
            return mRecentUpdateArea;
        }
        #endregion

        #region Client Property

        public int RenderingNumThreads
        {
            get { return RenderingNumThreads_get(); }
            set { RenderingNumThreads_set(value); }
        }

        public bool DepthWrite
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return DepthWrite_get(); }
            [param: MarshalAs(UnmanagedType.U1)]
            set { DepthWrite_set(value); }
        }

        public bool RenderingStaticJobScheduling
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return RenderingStaticJobScheduling_get(); }
            [param: MarshalAs(UnmanagedType.U1)]
            set { RenderingStaticJobScheduling_set(value); }
        }

        public bool UseIntensities
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return UseIntensities_get(); }
            [param: MarshalAs(UnmanagedType.U1)]
            set { UseIntensities_set(value); }
        }

        #endregion

        #region profiler
        public Profile Profile
        {
            get { return m_profile; }
        }
        #endregion

        /// <summary>
        /// Parses s as hexadecimal into a 64-bit value and hands it to the renderer. Each character
        /// shifts n left four bits and adds that digit, so "1f" gives 0x1, then 0x10 + 15 = 31.
        /// Digits beyond the sixteenth push the earliest ones out of the top bits.
        /// </summary>
        unsafe public void SetActivationKey(string s)
        {
            ulong n;
            int loop_cond;
            int loop_ctr;
            char ch;

            loop_cond = s.Length;
            n = 0;

            for (loop_ctr = 0; loop_ctr < loop_cond; loop_ctr = loop_ctr + 1)
            {
                n = n << 4;

                // Lower-casing first lets 'A' to 'F' take the same branch as 'a' to 'f'.
                ch = (char)Module1.towlower(s[loop_ctr]);
                // Adding 65439 and casting to ushort wraps to ch - 97, so only 'a' to 'f' pass and
                // map to 10 to 15 through ch - 87 ('b' is 98 - 87 = 11). Any other character uses
                // ch - 48, so '7' gives 7, and a non-digit adds a value outside 0 to 15 with no
                // error.
                if (((ushort)(ch + 65439)) <= 5)
                    n = (ulong)(ch - 87) + n;
                else
                    n = (ulong)(ch - 48) + n;
            }
            Module1.SetRendererActivationKey(get_Renderer(), n);
        }

        ~Client()
        {
            Finalizer(true);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Order matters here. Viewports are finalized before Uninitialize and before the renderer
        /// is destroyed, and the renderer is freed before EndScope closes the constructor's scope.
        /// The renderer and profile are nulled after release, and isDisposing is never read.
        /// </summary>
        protected unsafe void Finalizer([MarshalAs(UnmanagedType.U1)] bool isDisposing)
        {
            Renderer* tmp_0;
            Profile tmp_1;
            IList viewports;
            IteratorAdapter iter;

            viewports = m_ScreenManager.IList;

            // Each viewport is finalized with false before any of the client's own resources go
            // away.
            for (iter = new IteratorAdapter(viewports); iter.MoveNext(); )
            {
                ((Viewport)iter.Current).Finalizer(false);
            }

            // Uninitialize runs only when Initialized_get sees a set, valid driver.
            if (Initialized_get())
                Uninitialize();
            tmp_0 = m_renderer;
            if (tmp_0 != (void*)0)
            {
                Module1.DestroyRenderer(tmp_0);
                Module1.delete((void*)tmp_0);
            }
            m_renderer = null;

            tmp_1 = m_profile;
            if (tmp_1 != null)
            {
                ((IDisposable)(tmp_1)).Dispose();
                m_profile = null;
            }

            Module1.EndScope();
            Module1.delete(m_pUpdateScreenLocker);
            m_pUpdateScreenLocker = null;
        }

        internal IList Viewports_get()
        {
            return m_ScreenManager.IList;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal bool Initialized_get()
        {
            bool b;
            int tmp_0;
            DriverBase tmp_1;
            tmp_1 = m_driver;
            // A null driver short-circuits before IsValid_get, so a client with no driver reports
            // false without calling into it.
            if (tmp_1 != null && tmp_1.IsValid_get())
                tmp_0 = 1;
            else
                tmp_0 = 0;
            b = tmp_0 != 0;
            return b;
        }

        internal Profile Profile_get()
        {
            return m_profile;
        }

        internal IList ReverseSort()
        {
            return m_ScreenManager.ReverseSort();
        }

        internal IList Sort()
        {
            return m_ScreenManager.Sort();
        }

        /// <summary>
        /// Both branches end in Finalizer(true), so explicit disposal and the other path perform
        /// the same teardown.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                this.DisposeManaged();
                return;
            }
            this.DisposeUnmanaged();
        }

        private void DisposeManaged()
        {
            Finalizer(true);
        }

        private void DisposeUnmanaged()
        {
            Finalizer(true);
        }
    }
}
