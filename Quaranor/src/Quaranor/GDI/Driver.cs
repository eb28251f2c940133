/*
 * GDI-backed DriverBase implementation that owns a back buffer, a shared buffer and a DC cache in
 * native memory. IsValid depends only on the back buffer being present. Initialize forwards to
 * SetWorkingMode, while Release and both dispose paths end in ReleaseInternal, which disposes both
 * buffers, releases and frees the DC cache, and nulls each field so that a repeat call does
 * nothing. The update-screen locker is freed only on the explicit-dispose path through
 * DestroyDriver.
 */
using System;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Quaranor.GDI
{
	using Manipulators;
	using Utils;


	/// <summary>
	/// This class represents GDI based display driver for Pixel SDK
	/// </summary>
	internal class Driver : DriverBase
	{
		DriverInfo m_info;
		ImageImpl m_backBuffer;
		ImageImpl m_sharedBuffer;
		/// <summary>
		/// Native pointers: the DC cache is freed with Marshal.FreeHGlobal in ReleaseInternal, and
		/// the locker in DestroyDriver.
		/// </summary>
		private unsafe Utils.DCCache* m_dcCache;
		private unsafe long* m_pUpdateScreenLocker;

		private unsafe void DestroyDriver() /* destructor */
		{
			ReleaseInternal();
			// free locker
			Marshal.FreeHGlobal((IntPtr)m_pUpdateScreenLocker);
			// After this, a second DestroyDriver passes a zero pointer to FreeHGlobal, which does
			// nothing.
			m_pUpdateScreenLocker = null;
		}
		public override bool IsValid
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return IsValid_get(); }
		}
		public override string Name
		{
			get
			{
				return Name_get();
			}
		}
		public override DriverInfo Info
		{
			get
			{
				return Info_get();
			}
		}
		internal override void Initialize(ref DriverInfo reqInfo)
		{
			SetWorkingMode(ref reqInfo);
		}
		internal override void Release()
		{
			ReleaseInternal();
		}
		internal override int Rate
		{
			get
			{
				return Rate_get();
			}
		}
		internal ImageImpl GetBackBuffer()
		{
			return m_backBuffer;
		}
		internal ImageImpl GetSharedBuffer()
		{
			return m_sharedBuffer;
		}
		internal unsafe Utils.DCCache* GetDCCache()
		{
			return m_dcCache;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		internal override bool IsValid_get()
		{
			return null != m_backBuffer;
		}
		private void DriverDestructor()
		{
			Finalizer(true);
		}
		internal override void Finalizer([MarshalAs(UnmanagedType.U1)] bool isDisposing)
		{
			ReleaseInternal();
		}
		private unsafe void ReleaseInternal()
		{
			// The shared buffer is disposed before the back buffer; each field is nulled so
			// IsValid turns false and a repeat release skips it.
			if (null != m_sharedBuffer)
			{
				m_sharedBuffer.Dispose();
				m_sharedBuffer = null;
			}
			if (null != m_backBuffer)
			{
				m_backBuffer.Dispose();
				m_backBuffer = null;
			}
			if (m_dcCache != null)
			{
				// Release runs on the cache while its memory is still allocated, and only then is
				// that memory freed.
				m_dcCache->Release();
				Marshal.FreeHGlobal((IntPtr)m_dcCache);
			}
			// Assigned outside the if so the pointer is null after every call.
			m_dcCache = null;
		}
		private void DrawProfileInfo()
		{
		}
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			// Try/finally ensures the base Dispose runs even if driver cleanup throws.
			if (A_0)
			{
				try
				{
					DestroyDriver();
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
					Finalizer(true);
				}
				finally
				{
					base.Dispose(false);
				}

			}
		}
	}

} //namespace
