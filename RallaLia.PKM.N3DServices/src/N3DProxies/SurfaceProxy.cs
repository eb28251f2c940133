using System;
using RallaLia.Extensibility.N3D;
using RallaLia.PKM.Diagnostics;
using RallaLia.Extensibility;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
	/// <summary>
	/// Proxy to N3DAPP class Surface.
	/// </summary>
	/// <seealso cref="Quaranor.Surface"/>
	/// <seealso cref="RallaLia.Extensibility.N3D.ISurface"/>
	///
	/// <threadsafety static="true" instance="false"/>
	internal class SurfaceProxy : ProxyBase<Quaranor.Surface>, ISurface
	{
		#region ISurface Members

		/// <summary>
		/// Gets or sets the alpha mask.
		/// </summary>
		///
		/// <value>The alpha mask.</value>
		public IImage AlphaMask
		{
			// Each read builds a new ImageProxy around the engine's current mask, so two reads
			// give two distinct proxy objects over the same value.
			get
			{
				return new ImageProxy(m_WrappedObject.AlphaMask);
			}
			set
			{
				// Only proxies made by this layer carry an engine object; any other IImage
				// implementation, and null, fail this check before the cast below.
				Precondition.Check(value is ImageProxy, UnsupportedTypeMessage);
				m_WrappedObject.AlphaMask = (value as ImageProxy).WrappedObject;
			}
		}

		/// <summary>
		/// Gets or sets the SurfaceBlendMode mode.
		/// </summary>
		///
		/// <value>The blend mode.</value>
		public SurfaceBlendMode BlendMode
		{
			get
			{
				return (SurfaceBlendMode)m_WrappedObject.BlendMode;
			}
			set
			{
				m_WrappedObject.BlendMode = (Quaranor.SurfaceBlendMode)value;
			}
		}

		/// <summary>
		/// Gets the bounds.
		/// </summary>
		///
		/// <value>The bounds.</value>
		public IRect2D Bounds
		{
			get
			{
				return new Rect2DProxy(m_WrappedObject.Bounds);
			}
		}

		/// <summary>
		/// Gets or sets the clip bounds.
		/// </summary>
		///
		/// <value>The clip bounds.</value>
		public IRect2D ClipBounds
		{
			get
			{
				return new Rect2DProxy(m_WrappedObject.ClipBounds);
			}
			set
			{
				// A rectangle from another IRect2D implementation cannot be unwrapped, so it is
				// rejected here rather than failing as a null reference on the next line.
				Precondition.Check(value is Rect2DProxy, UnsupportedTypeMessage);
				m_WrappedObject.ClipBounds = (value as Rect2DProxy).WrappedObject;
			}
		}

		/// <summary>
		/// Gets the origin.
		/// </summary>
		///
		/// <value>The origin.</value>
		public IScreenPoint Origin
		{
			get
			{
				return new ScreenPointProxy(m_WrappedObject.Origin);
			}
		}

		/// <summary>
		/// Begin rendering.
		/// </summary>
		///
		/// <returns>True if reteval is successful, false otherwise.</returns>
		public bool BeginRender()
		{
			return m_WrappedObject.BeginRender();
		}

		/// <summary>
		/// Draw image.
		/// </summary>
		///
		/// <param name="src">Source image.</param>
		/// <param name="destArea">Destination bounds.</param>
		/// <param name="srcLocation">Source location.</param>
		public void DrawImage(IImage src, IRect2D destArea,
			IScreenPoint srcLocation)
		{
			// All three arguments are checked before any drawing call, so a mismatched argument
			// leaves the surface untouched.
			Precondition.Check(src is ImageProxy, UnsupportedTypeMessage);
			Precondition.Check(destArea is Rect2DProxy, UnsupportedTypeMessage);
			Precondition.Check(srcLocation is ScreenPointProxy, UnsupportedTypeMessage);

			m_WrappedObject.DrawImage((src as ImageProxy).WrappedObject,
				(destArea as Rect2DProxy).WrappedObject,
				(srcLocation as ScreenPointProxy).WrappedObject);
		}

		/// <summary>
		/// Draw image with scaling.
		/// </summary>
		///
		/// <param name="src">Source image.</param>
		/// <param name="destArea">Destination area.</param>
		/// <param name="srcArea">Source area.</param>
		public void DrawImageWithScaling(IImage src, IRect2D destArea,
			IRect2D srcArea)
		{
			Precondition.Check(src is ImageProxy, UnsupportedTypeMessage);
			Precondition.Check(destArea is Rect2DProxy, UnsupportedTypeMessage);
			Precondition.Check(srcArea is Rect2DProxy, UnsupportedTypeMessage);

			m_WrappedObject.DrawImageWithScaling((src as ImageProxy).WrappedObject,
				(destArea as Rect2DProxy).WrappedObject,
				(srcArea as Rect2DProxy).WrappedObject);
		}

		/// <summary>
		/// End rendering.
		/// </summary>
		public void EndRender()
		{
			m_WrappedObject.EndRender();
		}

		/// <summary>
		/// Fill rectangle.
		/// </summary>
		///
		/// <param name="color">The color.</param>
		/// <param name="destArea">The destination area.</param>
		public void FillRectangle(IColor color, IRect2D destArea)
		{
			Precondition.Check(color is ColorProxy, UnsupportedTypeMessage);
			Precondition.Check(destArea is Rect2DProxy, UnsupportedTypeMessage);

			m_WrappedObject.FillRectangle((color as ColorProxy).WrappedObject,
				(destArea as Rect2DProxy).WrappedObject);
		}

		/// <summary>
		/// Intersects the clip.
		/// </summary>
		///
		/// <param name="newClipArea">Area of the new clip.</param>
		///
		/// <returns>True if the call is successful, false otherwise.</returns>
		public bool IntersectClip(IRect2D newClipArea)
		{
			Precondition.Check(newClipArea is Rect2DProxy, UnsupportedTypeMessage);

			return m_WrappedObject.IntersectClip((newClipArea as Rect2DProxy).WrappedObject);
		}

		/// <summary>
		/// Locks.
		/// </summary>
		///
		/// <param name="Area">[in,out] The area.</param>
		/// <param name="Data">[out] The data buffer.</param>
		///
		/// <returns>True if the call is successful, false otherwise.</returns>
		public bool Lock(ref IRect2D Area, ref IImageData Data)
		{
			// The ref arguments must already be proxies, because the engine's results are written
			// back into those same proxy objects.
			Precondition.Check(Area is Rect2DProxy, UnsupportedTypeMessage);
			Precondition.Check(Data is ImageDataProxy, UnsupportedTypeMessage);

			Quaranor.Rect2D wpArea = (Area as Rect2DProxy).WrappedObject;
			Quaranor.ImageData wpData = (Data as ImageDataProxy).WrappedObject;
			// The engine works on local copies of the wrapped values and may replace them through
			// its own ref parameters.
			bool success = m_WrappedObject.Lock(ref wpArea, ref wpData);
			// The caller's proxies are updated only on success; on failure they keep the area and
			// data they had before the call.
			if (success)
			{
				(Area as Rect2DProxy).WrappedObject = wpArea;
				(Data as ImageDataProxy).WrappedObject = wpData;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Pops this object.
		/// </summary>
		///
		/// <returns>True if the call is successful, false otherwise.</returns>
		public bool PopState()
		{
			return m_WrappedObject.PopState();
		}

		/// <summary>
		/// Pushes the current state.
		/// </summary>
		public void PushState()
		{
			m_WrappedObject.PushState();
		}

		/// <summary>
		/// Translates the current state by the given offset.
		/// </summary>
		///
		/// <param name="offset">The offset.</param>
		public void Translate(IScreenPoint offset)
		{
			Precondition.Check(offset is ScreenPointProxy, UnsupportedTypeMessage);

			m_WrappedObject.Translate((offset as ScreenPointProxy).WrappedObject);
		}

		/// <summary>
		/// Unlocks.
		/// </summary>
		///
		/// <param name="data">The data.</param>
		public void Unlock(IImageData data)
		{
			Precondition.Check(data is ImageDataProxy, UnsupportedTypeMessage);

			// The engine takes the data by ref, but any change it makes to this local copy is not
			// stored back into the proxy.
			Quaranor.ImageData wpData = (data as ImageDataProxy).WrappedObject;
			m_WrappedObject.Unlock(ref wpData);
		}

		/// <summary>
		/// Disposes the object.
		/// </summary>
		public void Dispose()
		{
			// Disposing a proxy disposes the engine object it wraps, which other proxies over that
			// same object may still be using.
			if (m_WrappedObject != null)
			{
				m_WrappedObject.Dispose();
			}
		}

		#endregion

		#region Explicit Conversion Operators

		/// <summary>
		/// Convert this Surface to a SurfaceProxy.
		/// </summary>
		///
		/// <param name="surface"></param>
		///
		/// <returns>The value of the wrapped instance.</returns>
		public static explicit operator SurfaceProxy(Quaranor.Surface surface)
		{
			return new SurfaceProxy(surface);
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SurfaceProxy"/> class.
		/// </summary>
		///
		/// <param name="surface"></param>
		public SurfaceProxy(Quaranor.Surface surface)
			: base(surface)
		{
		}

		#endregion
	}
}
