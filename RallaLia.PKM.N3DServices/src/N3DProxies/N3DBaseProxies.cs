/*
 * Wraps Quaranor driver, driver-info and dynamic-image objects so callers can use them through the
 * RallaLia.Extensibility.N3D interfaces. Each proxy holds one wrapped object from ProxyBase and
 * forwards its members to it. Outgoing values are wrapped in fresh proxies on each read. Incoming
 * interface arguments must be the matching proxy type so the Quaranor object can be unwrapped, and
 * that type test is handed to Precondition.Check before the call is forwarded.
 */
using System.Windows.Forms;
using System.Collections;

using Quaranor;

using RallaLia.Extensibility.N3D;
using RallaLia.Extensibility.Quaranor;
using RallaLia.PKM.N3DServices.Source.Proxies.Quaranor;
using RallaLia.PKM.Diagnostics;

namespace RallaLia.PKM.N3DServices.N3DProxies
{
	#region DriverInfoProxy

	internal class DriverInfoProxy : ProxyBase<DriverInfo>, IDriverInfo
	{
		#region IDriverInfo

		public bool AlphaBlend
		{
			get { return m_WrappedObject.AlphaBlend; }
			set { m_WrappedObject.AlphaBlend = value; }
		}

		public bool AlphaMask
		{
			get { return m_WrappedObject.AlphaMask; }
			set { m_WrappedObject.AlphaMask = value; }
		}

		public int BitDepth
		{
			get { return m_WrappedObject.BitDepth; }
			set { m_WrappedObject.BitDepth = value; }
		}

		public int MaxHeight
		{
			get { return m_WrappedObject.MaxHeight; }
			set { m_WrappedObject.MaxHeight = value; }
		}

		public int MaxWidth
		{
			get { return m_WrappedObject.MaxWidth; }
			set { m_WrappedObject.MaxWidth = value; }
		}

		#endregion

		#region operator DriverInfoProxy

		public static explicit operator DriverInfoProxy(DriverInfo attributeHandle)
		{
			return new DriverInfoProxy(attributeHandle);
		}

		#endregion

		#region ctor

		public DriverInfoProxy(DriverInfo info) : base(info) { }

		#endregion
	}

	#endregion

	#region DriverProxy

	internal class DriverProxy : ProxyBase<DriverBase>, IDriver
	{
		#region interface IDriver

		public IDriverInfo Info
		{
			// A new DriverInfoProxy is built on every read, so two reads give two different proxy
			// instances and cannot be compared by reference.
			get { return new DriverInfoProxy(m_WrappedObject.Info); }
		}

		public bool IsValid
		{
			get { return m_WrappedObject.IsValid; }
		}

		public string Name
		{
			get { return m_WrappedObject.Name; }
		}

		public ISurface CreateSurface()
		{
			// The surface returned by the driver is wrapped in a new SurfaceProxy, and no
			// reference to it is kept here.
			return new SurfaceProxy(m_WrappedObject.CreateSurface());
		}

		public bool UpdateScreen(IWin32Window screen)
		{
			// IWin32Window is a Windows Forms type, not a proxy, so it is passed on unchanged.
			return m_WrappedObject.UpdateScreen(screen);
		}

		public bool UpdateScreenArea(IWin32Window screen, IRect2D destArea, IRect2D srcArea)
		{
			// Both rectangles must be Rect2DProxy instances because only those expose the Quaranor
			// Rect2D used below. For any other IRect2D, the as cast on the next lines would yield
			// null.
			Precondition.Check(destArea is Rect2DProxy, UnsupportedTypeMessage);
			Precondition.Check(srcArea is Rect2DProxy, UnsupportedTypeMessage);
			return m_WrappedObject.UpdateScreenArea(screen, (destArea as Rect2DProxy).WrappedObject, (srcArea as Rect2DProxy).WrappedObject);
		}

		#endregion

		#region operator DriverProxy

		/// <summary>
		/// The explicit conversion builds a new proxy each time and never reuses an existing one.
		/// </summary>
		public static explicit operator DriverProxy(DriverBase driver)
		{
			return new DriverProxy(driver);
		}

		#endregion

		#region ctor

		public DriverProxy(DriverBase driver) : base(driver) { }

		#endregion
	}

	#endregion

	#region DynamicImageProxy

	internal class DynamicImageProxy : ProxyBase<DynamicImage>, IDynamicImage
	{
		#region interface IDynamicImage

		/// <summary>
		/// The ArrayList is passed through as is in both directions, and its items are neither
		/// wrapped nor checked.
		/// </summary>
		public ArrayList Manipulators
		{
			get { return m_WrappedObject.Manipulators; }
			set { m_WrappedObject.Manipulators = value; }
		}

		public IRect2D SourceArea
		{
			get { return new Rect2DProxy(m_WrappedObject.SourceArea); }
			set
			{
				// Only a Rect2DProxy can be unwrapped here, and the SourceImage setter below
				// follows the same rule with ImageProxy.
				Precondition.Check(value is Rect2DProxy, UnsupportedTypeMessage);
				m_WrappedObject.SourceArea = (value as Rect2DProxy).WrappedObject;
			}
		}

		public IImage SourceImage
		{
			get { return new ImageProxy(m_WrappedObject.SourceImage); }
			set
			{
				Precondition.Check(value is ImageProxy, UnsupportedTypeMessage);
				m_WrappedObject.SourceImage = (value as ImageProxy).WrappedObject;
			}
		}

		#endregion

		#region operator DynamicImageProxy

		public static explicit operator DynamicImageProxy(DynamicImage image)
		{
			return new DynamicImageProxy(image);
		}

		#endregion

		#region ctor

		public DynamicImageProxy(DynamicImage image) : base(image) { }

		#endregion
	}

	#endregion
}
