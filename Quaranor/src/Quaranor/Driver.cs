/*
 * Declares two value types used by display drivers: DriverInfo, the requested display parameters,
 * and ImageData, a description of a raw pixel buffer. Every DriverInfo constructor assigns every
 * field, using zero for unspecified sizes or bit depth, false for unspecified alpha options and
 * null for the focus window, which can only be set afterwards through FullScreenFocus. ImageData
 * is a plain property bag around a native pointer with pitch, dimensions, bit depth, per-channel
 * masks and a flip flag; its setters store values without checking that they agree with one
 * another.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Drawing.Imaging;

namespace Quaranor
{
	/// <summary>
	/// Pixel SDK driver information passed to driver constructor.
	/// </summary>
	/// <remarks>
	/// Used to specify display parameters.
	/// </remarks>
	public struct DriverInfo
	{
		/// <summary>
		/// Maximum height of display driver buffer
		/// </summary>
		public int MaxHeight;
		/// <summary>
		/// Maximum width of display driver buffer
		/// </summary>
		public int MaxWidth;
		/// <summary>
		/// Interested bits per pixel
		/// </summary>
		public int BitDepth;
		/// <summary>
		/// Interested on alpha channel nessesary for transparental objects draw
		/// </summary>
		public bool AlphaBlend;
		/// <summary>
		/// Set only by the constructors that take the two alpha flags; the size-only and
		/// size-plus-depth constructors leave it false.
		/// </summary>
		public bool AlphaMask;
		/// <summary>
		/// Window reference reachable only through FullScreenFocus; every constructor starts it as
		/// null.
		/// </summary>
		IWin32Window m_FullScreenFocus;

		/// <summary>
		/// Each overload writes all six fields; this one leaves both sizes and the bit depth at
		/// zero.
		/// </summary>
		public DriverInfo([MarshalAs(UnmanagedType.U1)] bool alphaBlend, [MarshalAs(UnmanagedType.U1)] bool alphaMask)
		{
			this.MaxHeight = 0;
			this.MaxWidth = 0;
			this.BitDepth = 0;
			this.AlphaBlend = alphaBlend;
			this.AlphaMask = alphaMask;
			this.m_FullScreenFocus = null;
		}

		/// <summary>
		/// As above, but with explicit sizes and a bit depth of zero.
		/// </summary>
		public DriverInfo(int maxWidth, int maxHeight, [MarshalAs(UnmanagedType.U1)] bool alphaBlend, [MarshalAs(UnmanagedType.U1)] bool alphaMask)
		{
			this.MaxHeight = maxHeight;
			this.MaxWidth = maxWidth;
			this.BitDepth = 0;
			this.AlphaBlend = alphaBlend;
			this.AlphaMask = alphaMask;
			this.m_FullScreenFocus = null;
		}
		public DriverInfo(int maxWidth, int maxHeight, [MarshalAs(UnmanagedType.U1)] bool alphaBlend, [MarshalAs(UnmanagedType.U1)] bool alphaMask, int bitDepth)
		{
			this.MaxHeight = maxHeight;
			this.MaxWidth = maxWidth;
			this.BitDepth = bitDepth;
			this.AlphaBlend = alphaBlend;
			this.AlphaMask = alphaMask;
			this.m_FullScreenFocus = null;
		}

		/// <summary>
		/// Example: new DriverInfo(640, 480, 32) gives MaxWidth 640, MaxHeight 480, BitDepth 32 and
		/// both alpha flags false; arguments come width first even though height is assigned first.
		/// </summary>
		public DriverInfo(int maxWidth, int maxHeight, int bitDepth)
		{
			this.MaxHeight = maxHeight;
			this.MaxWidth = maxWidth;
			this.BitDepth = bitDepth;
			this.AlphaBlend = false;
			this.AlphaMask = false;
			this.m_FullScreenFocus = null;
		}

		public DriverInfo(int maxWidth, int maxHeight)
		{
			this.MaxHeight = maxHeight;
			this.MaxWidth = maxWidth;
			this.BitDepth = 0;
			this.AlphaBlend = false;
			this.AlphaMask = false;
			this.m_FullScreenFocus = null;
		}
		public IWin32Window FullScreenFocus
		{
			get
			{
				return m_FullScreenFocus;
			}
			set
			{
				m_FullScreenFocus = value;
			}
		}

	};

    /// <summary>
    /// default(ImageData) has a zero pointer and all-zero sizes and masks. Copying the struct
    /// copies the fields, but every copy's Bits holds the same address, so copies still refer to
    /// the same pixel memory.
    /// </summary>
    public struct ImageData
    {
        IntPtr m_Bits;
        int m_Pitch;
        int m_BitDepth;
        int m_Width;
        int m_Height;
        int m_RedMask;
        int m_GreenMask;
        int m_BlueMask;
        int m_AlphaMask;
        bool m_FlipH;

        public IntPtr Bits
        {
            get { return m_Bits; }
            set { m_Bits = value; }
        }
        public int Pitch
        {
            get { return m_Pitch; }
            set { m_Pitch = value; }
        }
        public int BitDepth
        {
            get { return m_BitDepth; }
            set { m_BitDepth = value; }
        }
        public int Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }
        public int Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }
        public int RedMask
        {
            get { return m_RedMask; }
            set { m_RedMask = value; }
        }
        public int GreenMask
        {
            get { return m_GreenMask; }
            set { m_GreenMask = value; }
        }
        public int BlueMask
        {
            get { return m_BlueMask; }
            set { m_BlueMask = value; }
        }
        public int AlphaMask
        {
            get { return m_AlphaMask; }
            set { m_AlphaMask = value; }
        }
        public bool FlipH
        {
            // The U1 attributes marshal FlipH as a one-byte boolean for interop callers.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_FlipH; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_FlipH = value; }
        }
    } 

}
