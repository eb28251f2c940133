/*
 * Wraps Quaranor image objects (background items, image backgrounds, raw image data and images)
 * behind the N3D extensibility interfaces by forwarding each member to the wrapped object.
 * ImageProxy and ImageBackgroundProxy also implement IDisposable and pass disposal on to what they
 * wrap. For image access, Lock fills an ImageDataProxy with the wrapped image's data, which
 * exposes Bits, Pitch, size and the colour masks, and Unlock takes an IImageData that must be an
 * ImageDataProxy. Outgoing values come back in new proxies on each read, and incoming interface
 * values must be the matching proxy type.
 */
using System;
using System.Collections;
using System.Drawing;

using Quaranor;

using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
	#region ImageBackgroundItemProxy

	internal class ImageBackgroundItemProxy : ProxyBase<ImageBackgroundItem>, IImageBackgroundItem
	{
		#region interface IImageBackgroundItem

		public IRect2D DestinationArea
		{
			get { return new Rect2DProxy(m_WrappedObject.DestinationArea); }
			set
			{
				Precondition.Check(value is Rect2DProxy, UnsupportedTypeMessage);
				m_WrappedObject.DestinationArea = (value as Rect2DProxy).WrappedObject;
			}
		}

		public IDynamicImage Image
		{
			get { return new DynamicImageProxy(m_WrappedObject.Image); }
			set
			{
				Precondition.Check(value is DynamicImageProxy, UnsupportedTypeMessage);
				m_WrappedObject.Image = (value as DynamicImageProxy).WrappedObject;
			}
		}

		#endregion

		#region operator ImageBackgroundItemProxy

		public static explicit operator ImageBackgroundItemProxy(ImageBackgroundItem item)
		{
			return new ImageBackgroundItemProxy(item);
		}

		#endregion

		#region ctor

		public ImageBackgroundItemProxy(ImageBackgroundItem item) : base(item) { }

		#endregion
	}

	#endregion

	#region ImageBackgroundProxy

	/// <summary>
	/// One wrapper serves IImageBackground, IColorBackground and IViewportBackground, so the same
	/// instance can be handed out under any of those interfaces.
	/// </summary>
	internal class ImageBackgroundProxy : ProxyBase<ImageBackground>, IImageBackground, IColorBackground, IViewportBackground, IDisposable
	{
		#region interface IImageBackground, IColorBackground, IViewportBackground

		public IColor BackColor
		{
			get { return new ColorProxy(m_WrappedObject.BackColor); }
			set
			{
				Precondition.Check(value is ColorProxy, UnsupportedTypeMessage);
				m_WrappedObject.BackColor = (value as ColorProxy).WrappedObject;
			}
		}

		public IImage Buffer
		{
			// Each read wraps the background's current Buffer in a new ImageProxy. Disposing that
			// proxy disposes the Image it wraps.
			get { return new ImageProxy(m_WrappedObject.Buffer); }
		}

		public bool IsValid
		{
			get { return m_WrappedObject.IsValid; }
		}

		/// <summary>
		/// Items and AddItem both work on the wrapped object's list, so entries added by AddItem
		/// are unwrapped ImageBackgroundItem objects rather than proxies.
		/// </summary>
		public ArrayList Items
		{
			get { return m_WrappedObject.Items; }
			set { m_WrappedObject.Items = value; }
		}

		public void Invalidate()
		{
			m_WrappedObject.Invalidate();
		}

		#endregion interface

		#region other members

		public void AddItem(IImageBackgroundItem item)
		{
			// The type test here goes to Invariant.Check rather than Precondition.Check. A
			// non-proxy item would make the as cast yield null before Add.
			Invariant.Check(item is ImageBackgroundItemProxy, UnsupportedTypeMessage);
			m_WrappedObject.Items.Add((item as ImageBackgroundItemProxy).WrappedObject);
		}

		public void ClearItems()
		{
			m_WrappedObject.Items.Clear();
		}

		/// <summary>
		/// Disposal is forwarded only when a wrapped object exists. The field is left set, so a
		/// second call disposes the wrapped background again.
		/// </summary>
		public void Dispose()
		{
			if (m_WrappedObject != null)
			{
				m_WrappedObject.Dispose();
			}
		}

		#endregion

		#region operator ImageBackgroundProxy

		public static explicit operator ImageBackgroundProxy(ImageBackground ib)
		{
			return new ImageBackgroundProxy(ib);
		}

		#endregion

		#region ctor
		
		public ImageBackgroundProxy(ImageBackground ib) : base(ib) { }
		
		#endregion
	}

	#endregion

	#region ImageDataProxy

	internal class ImageDataProxy : ProxyBase<ImageData>, IImageData
	{
		#region interface IImageData

		public int AlphaMask
		{
			get { return m_WrappedObject.AlphaMask; }
			set { m_WrappedObject.AlphaMask = value; }
		}

		public int BitDepth
		{
			get { return m_WrappedObject.BitDepth; }
			set { m_WrappedObject.BitDepth = value; }
		}

		/// <summary>
		/// Bits is a raw pointer passed through untouched, and nothing in this proxy frees the
		/// memory it points to.
		/// </summary>
		public IntPtr Bits
		{
			get { return m_WrappedObject.Bits; }
			set { m_WrappedObject.Bits = value; }
		}

		public int BlueMask
		{
			get { return m_WrappedObject.BlueMask; }
			set { m_WrappedObject.BlueMask = value; }
		}

		public bool FlipH
		{
			get { return m_WrappedObject.FlipH; }
			set { m_WrappedObject.FlipH = value; }
		}

		public int GreenMask
		{
			get { return m_WrappedObject.GreenMask; }
			set { m_WrappedObject.GreenMask = value; }
		}

		public int Height
		{
			get { return m_WrappedObject.Height; }
			set { m_WrappedObject.Height = value; }
		}

		public int Pitch
		{
			get { return m_WrappedObject.Pitch; }
			set { m_WrappedObject.Pitch = value; }
		}

		public int RedMask
		{
			get { return m_WrappedObject.RedMask; }
			set { m_WrappedObject.RedMask = value; }
		}

		public int Width
		{
			get { return m_WrappedObject.Width; }
			set { m_WrappedObject.Width = value; }
		}

		#endregion

		#region operator ImageDataProxy

		public static explicit operator ImageDataProxy(ImageData id)
		{
			return new ImageDataProxy(id);
		}

		#endregion

		#region ctor

		public ImageDataProxy(ImageData id) : base(id) { }

		#endregion
	}

	#endregion

	#region ImageProxy

	internal class ImageProxy : ProxyBase<Quaranor.Image>, RallaLia.Extensibility.N3D.IImage, IDisposable
	{
		#region interface IImage

		public IRect2D Dimensions
		{
			get { return new Rect2DProxy(m_WrappedObject.Dimensions); }
		}

		public int Height
		{
			get { return m_WrappedObject.Height; }
		}

		public int Width
		{
			get { return m_WrappedObject.Width; }
		}

		public ISurface CreateSurface()
		{
			return new SurfaceProxy(m_WrappedObject.CreateSurface());
		}

		/// <summary>
		/// Area and Data are ref parameters at both levels. Their Quaranor objects are unwrapped,
		/// passed by ref to the wrapped Lock, and then stored back into the same proxies. So if the
		/// wrapped Lock assigns a different Rect2D or ImageData, the caller sees it through the
		/// proxies it passed in, while the proxy references themselves stay the same.
		/// </summary>
		public bool Lock(ref IRect2D Area, ref IImageData Data)
		{
			Precondition.Check(Area is Rect2DProxy, UnsupportedTypeMessage);
			Precondition.Check(Data is ImageDataProxy, UnsupportedTypeMessage);

			Quaranor.Rect2D rect2D = (Area as Rect2DProxy).WrappedObject;
			Quaranor.ImageData imgData = (Data as ImageDataProxy).WrappedObject;

			bool ret = m_WrappedObject.Lock(ref rect2D, ref imgData);

			(Area as Rect2DProxy).WrappedObject = rect2D;
			(Data as ImageDataProxy).WrappedObject = imgData;
			
			// The wrapped result is returned only after both write-backs, which run whether Lock
			// returned true or false.
			return ret;
		}

		public void Save(Bitmap Dest)
		{
			m_WrappedObject.Save(Dest);
		}

		/// <summary>
		/// SrcArea must be a Rect2DProxy, while Dest is a System.Drawing Bitmap and is passed
		/// straight through.
		/// </summary>
		public void Save(Bitmap Dest, IRect2D SrcArea)
		{
			Precondition.Check(SrcArea is Rect2DProxy, UnsupportedTypeMessage);
			m_WrappedObject.Save(Dest, (SrcArea as Rect2DProxy).WrappedObject);
		}

		public void Unlock(IImageData data)
		{
			// The ImageData currently wrapped by the passed ImageDataProxy, normally the one Lock
			// filled, is what reaches the wrapped Unlock.
			Precondition.Check(data is ImageDataProxy, UnsupportedTypeMessage);
			m_WrappedObject.Unlock((data as ImageDataProxy).WrappedObject);
		}

		#endregion

		#region other members

		/// <summary>
		/// Follows the same pattern as ImageBackgroundProxy.Dispose: it is guarded by a null test
		/// and the field is not cleared.
		/// </summary>
		public void Dispose()
		{
			if (m_WrappedObject != null)
			{
				m_WrappedObject.Dispose();
			}
		}

		#endregion

		#region operator ImageProxy

		public static explicit operator ImageProxy(Quaranor.Image image)
		{
			return new ImageProxy(image);
		}

		#endregion

		#region ctor

		public ImageProxy(Quaranor.Image image) : base(image) { }

		#endregion
	}

	#endregion
}
