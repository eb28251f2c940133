using System;

namespace Quaranor
{
	/// <summary>
	/// Access to the driver's pixels of an image.
	/// </summary>
	public partial class Image
	{
		/// <summary>
		/// The driver's image; an image already torn down cannot be used.
		/// </summary>
		private ImageImplBase Instance()
		{
			if (m_impl == null)
			{
				throw new ObjectDisposedException("Image");
			}
			return m_impl;
		}

		/// <summary>
		/// Gives direct access to the pixels of area through data; false when the driver refuses.
		/// </summary>
		public unsafe bool Lock(ref Rect2D area, ref ImageData data)
		{
			fixed (ImageData* p = &data)
			{
				return LockImpl(ref area, p);
			}
		}

		public unsafe void Unlock(ImageData data)
		{
			UnlockImpl(&data);
		}
	}

	public abstract partial class Surface
	{
		public unsafe bool Lock(ref Rect2D area, ref ImageData data)
		{
			fixed (ImageData* p = &data)
			{
				return LockImpl(ref area, p);
			}
		}

		public void Unlock(ref ImageData data)
		{
			UnlockImpl(ref data);
		}
	}

	public partial class ImageBackground
	{
		public ImageBackground(Client owner)
		{
			m_ownerClient = owner;
			m_items = new System.Collections.ArrayList();
		}
	}
}
